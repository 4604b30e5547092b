/*
 * Defines a function service that passes the same identifier as both its service id and function
 * model id to the base FunctionService, and keeps its owner typed as a DeviceBrick.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace UserFunction1
{
    public class UserFunction1Service : FunctionService
    {
        public const string _FunctionModelId = "UserFunction1";
        public const string _ServiceId = "UserFunction1";

        private const string PARAMID_A1FV = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_A1FV|ATB#Value";
        private readonly DeviceBrick deviceBrick;

        protected delegate bool ChangeFromDelegate(object sender, object value);
        protected delegate ParametersManager.Valorizations.Attributes.IAttribute GetAttributeDelegate(string attributePath);

        public UserFunction1Service(IArchitectureElement serviceOwner) : base(_ServiceId, _FunctionModelId, serviceOwner)
        {
            // The owner must be a DeviceBrick: any other IArchitectureElement makes this cast
            // throw InvalidCastException, so construction fails.
            deviceBrick = (DeviceBrick)serviceOwner;
        }
    }
}
