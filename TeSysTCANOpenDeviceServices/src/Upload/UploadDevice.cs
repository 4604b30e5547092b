/*
 * Reads the model's ModbusSL_UploadDevice parameters from the device through TransferService,
 * which walks the group and its subgroups and calls ProcessTransfer for each parameter. Each call
 * first sends a progress event. It then skips parameters whose Value is marked Hidden and uploads
 * the rest into their Value attribute with ServicesTools.
 */
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using TeSysTCANOpenDeviceServices.Common;

namespace TeSysTCANOpenDeviceServices.Upload
{
    [DefaultServiceAttribute(true)]
    public class UploadDevice : TransferService
    {
        private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
        private const string UPLOAD_GROUP_ID = "ModbusSL_UploadDevice";
        private const string HIDDENPROPERTYNAME = "Hidden";

        private ushort i;

        public UploadDevice(DeviceBrick serviceOwner)
            : base(UPLOAD_DEVICE_SERVICE_ID, serviceOwner, UPLOAD_GROUP_ID)
        {
            device = serviceOwner;
            // The progress XML must exist before the first NotifyProgress call, because that call
            // writes into its attributes.
            CreateProgress();
            i = 0;
            progressTitle = TeSysTResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFD2PC", Thread.CurrentThread.CurrentUICulture);
        }

        protected override bool ProcessTransfer(IParameter param, IGroup currentGroup)
        {
            string title = progressTitle;
            // total counts only the direct parameters of the group being walked, while i keeps
            // counting across calls. With 4 parameters and i at 2 the event reports 50, and once i
            // reaches total it reports 100.
            int total = currentGroup.GetParameters().Count;
            NotifyProgress(title, (uint)total, i++);
            // First we test if the parameter is a hidden parameter which means
            // it does not exist on the device.
            // In that case we don't need to try to read it on device
            IAttribute hiddenAttribute = param.GetAttribute("Value").GetProperty(HIDDENPROPERTYNAME);
            if (hiddenAttribute != null && hiddenAttribute.AsBoolean())
                return true;
            return communicationTools.UploadOneParameter(param);
        }
        protected override bool ProcessFinalTasksIfAny()
        {
            return true;
        }

    }
}
