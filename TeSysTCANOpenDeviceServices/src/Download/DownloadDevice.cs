/*
 * Writes the model's ModbusSL_DownloadDevice parameters to the device through TransferService,
 * which walks the group and its subgroups and calls ProcessTransfer for each parameter. Each call
 * first sends a progress event. It then skips parameters whose Value is marked Hidden and
 * downloads the rest with ServicesTools.
 */
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using TeSysTCANOpenDeviceServices.Common;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace TeSysTCANOpenDeviceServices.Download
{
    [DefaultServiceAttribute(true)]
    public class DownloadDevice : TransferService
    {
        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        private const string DOWNLOAD_GROUP_ID = "ModbusSL_DownloadDevice";
        private const string HIDDENPROPERTYNAME = "Hidden";

        private ushort i;

        public DownloadDevice(DeviceBrick serviceOwner)
            : base(DOWNLOAD_DEVICE_SERVICE_ID, serviceOwner, DOWNLOAD_GROUP_ID)
        {
            device = serviceOwner;
            // The progress XML must exist before the first NotifyProgress call, because that call
            // writes into its attributes.
            CreateProgress();
            i = 0;
            progressTitle = TeSysTResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture);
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
            // In that case we don't need to try to write it on device
            IAttribute hiddenAttribute = param.GetAttribute("Value").GetProperty(HIDDENPROPERTYNAME);
            if (hiddenAttribute != null && hiddenAttribute.AsBoolean())
                return true;
            return communicationTools.DownloadOneParameter(param);
        }
        protected override bool ProcessFinalTasksIfAny()
        {
            return true;
        }
     
    }
}
