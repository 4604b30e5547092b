/*
 * Writes the first service argument into the DTM tag attribute of the owning system device's
 * extra-data parameters manager, and reports success as a string in a one-element result array.
 */
namespace RENLAVO.SysDev.System
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;

    [DefaultService(true)]
    internal class SetDtmTag : SynchronousService
    {
        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
        private string DTM_TAG = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

        public SetDtmTag(IServiceOwner serviceOwner)
            : base("SetDtmTag", serviceOwner)
        {
            systemDevice = serviceOwner as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
        }
        protected override object[] DoExecute(params object[] arguments)
        {
            string ret = string.Empty;

            Debug.Assert(systemDevice != null);
            Debug.Assert(arguments != null);
            // A first argument that is not a string becomes null through the as cast, and that
            // null is still passed on to ChangeFrom.
            string commercialReference = arguments[0] as string;

            ParametersManager.Valorizations.Attributes.IAttribute attribute = 
                systemDevice.extraDataParametersManager.GetAttribute(DTM_TAG);
            Debug.Assert(attribute != null); // New DTM tag not found...
            if (attribute != null)
            {
                attribute.ChangeFrom(this, commercialReference);
                Debug.WriteLine("DEV::SetDtmTag=" + commercialReference);
                ret = "true";
            }

            // The result is the string "true" on success and the empty string when the attribute
            // is missing, never "false", so callers must test for "true" and not for a failure
            // value.
            return new object[] { ret };
        }
    }
}
