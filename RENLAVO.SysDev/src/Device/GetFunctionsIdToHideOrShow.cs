using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.Device
{
    /// <summary>
    /// "GetFunctionsIdToHideOrShow" of a device whose services change none of its functions:
    /// [0] the function ids to show, [1] those to hide, both empty. Product services replace it.
    /// </summary>
    [DefaultService(true)]
    public class GetFunctionsIdToHideOrShow : SynchronousService
    {
        public GetFunctionsIdToHideOrShow(DeviceBrick serviceOwner)
            : base("GetFunctionsIdToHideOrShow", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { new string[0], new string[0] };
        }
    }
}
