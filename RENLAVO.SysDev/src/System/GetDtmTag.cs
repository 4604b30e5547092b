/*
 * Reads the DTM tag attribute from the owning system device's extra-data parameters manager and
 * returns its string value, wrapped in a one-element result array.
 */
namespace RENLAVO.SysDev.System
{
    using global::System.Diagnostics;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;

    [DefaultService(true)]
    internal class GetDtmTag : SynchronousService
    {
        private RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice;
        private string DTM_TAG = "MDL#Environment|CFG#ProjectInformation|ATB#DtmTag";

        public GetDtmTag(IServiceOwner serviceOwner)
            : base("GetDtmTag", serviceOwner)
        {
            // The owner is cast with as, so an owner that is not a SystemDeviceBrick leaves
            // systemDevice null, and only the assert in DoExecute catches this in debug builds.
            systemDevice = serviceOwner as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
        }
        protected override object[] DoExecute(params object[] arguments)
        {
            string ret = string.Empty;

            Debug.Assert(systemDevice != null);

            ParametersManager.Valorizations.Attributes.IAttribute attribute =
                systemDevice.extraDataParametersManager.GetAttribute(DTM_TAG);
            Debug.Assert(attribute != null); // New DTM tag not found...
            if (attribute != null)
            {
                ret = attribute.AsString();
                Debug.WriteLine("DEV::GetDtmTag=" + ret);
            }

            // When the attribute is missing, the result is the empty string rather than null.
            return new object[] { ret };
        }
    }
}
