/*
 * Writes requested values into this device's parameters. Each CANopenParameter in the caller's
 * two-key dictionary whose index and sub-index are known locally has its text applied to the
 * parameter's Value attribute, with this service passed as the change source. Unknown keys are
 * ignored, and an empty array is returned.
 */
using System.Diagnostics;

using ArchitectureLayer.Services;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

using Tools.Collection;

using RENLAVO.SysDev.Architecture;

namespace DefaultServiceCANopen
{
    public class SetParameters : ParametersIndex
    {
        private const string SERVICE_ID = "SetParameters";

        public SetParameters(IServiceOwner serviceOwner)
            :   base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            // These checks run only in debug builds; in release, a null or empty argument list
            // fails at the indexing below instead.
            Debug.Assert(arguments != null, "SetParameters : Arguments cannot be null.");
            Debug.Assert(arguments.Length != 0, "SetParameters : Arguments cannot be empty.");

            uint parameterIndex;
            uint parameterSubIndex;
            IAttribute parameterAttribute;

            DoubleDictionnary<uint, uint, CANopenParameter> dictionary = (DoubleDictionnary<uint, uint, CANopenParameter>)arguments[0];

            foreach (CANopenParameter parameter in dictionary.Values)
            {
                parameterIndex = parameter.index;
                parameterSubIndex = parameter.subIndex;

                if (this.indexDictionary.ContainsKeys(parameterIndex, parameterSubIndex))
                {
                    parameterAttribute = this.indexDictionary[parameterIndex, parameterSubIndex].GetAttribute("Value");
                    // The change also fires the Value handler attached in ParametersIndex, raising
                    // the parameter change event.
                    parameterAttribute.ChangeFromString(this, parameter.value);
                }
            }

            return new object[] { };
        }
    }
}
