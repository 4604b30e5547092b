/*
 * Passes a connection-info XML string straight to the owner's protocols manager. Decoding returns
 * the input array unchanged, executing forwards its first element to SetUserConnectionInfo, and
 * both execution and encoding yield a single empty string.
 */
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Service de connexion à l'appareil en direct
	/// </summary>
	class SetUserConnectionInfoService: InputService
    {
        public SetUserConnectionInfoService(DeviceBrick serviceOwner)
            : base("SetUserConnectionInfo", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return parameters;
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            // The single-parameter check runs only in debug builds; in release a missing element
            // throws, and a non-string element fails the cast.
            global::System.Diagnostics.Debug.Assert(parameters.Length == 1);

            string xmlUserConnectionInfo = (string)parameters[0];
            this.serviceOwner.ProtocolsManager.SetUserConnectionInfo(xmlUserConnectionInfo);

            return new object[] { "" };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            return new object[] { "" };
        }
    }
}
