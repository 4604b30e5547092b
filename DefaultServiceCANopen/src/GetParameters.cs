/*
 * Fills in the values of requested CANopen entries from this device's parameter tree. The caller
 * passes a two-key dictionary of CANopenParameter objects. Entries found in the inherited index
 * get their value field overwritten with the parameter's Value attribute as a string, and others
 * keep what they had. Results travel back through those shared objects, so the returned array is
 * empty.
 */
using ArchitectureLayer.Services;

using Tools.Collection;

using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using RENLAVO.SysDev.Architecture;

namespace DefaultServiceCANopen
{
    public class GetParameters : ParametersIndex
    {
        private const string SERVICE_ID = "GetParameters";

        public GetParameters(IServiceOwner serviceOwner)
            :   base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            DoubleDictionnary<uint, uint, CANopenParameter> parametersDictionary
                = (DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];
                        
            foreach (CANopenParameter parameter in parametersDictionary.Values)
            {
                if (this.indexDictionary.ContainsKeys(parameter.index, parameter.subIndex))
                {
                    IParameter foundParameter = this.indexDictionary[parameter.index, parameter.subIndex];
                    string value = foundParameter.GetAttribute("Value").AsString();
                    parameter.value = value;
                }
            }

            return new object[] { };
        }
    }
}
