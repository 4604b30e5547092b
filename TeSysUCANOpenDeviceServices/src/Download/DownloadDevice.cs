/*
 * Download service that writes each parameter of the ModbusSL_DownloadDevice group and its
 * subgroups to the device, one register per parameter, through the TransferService group walk.
 * Progress is published before each write using a counter held by this instance, and no further
 * work follows the transfer.
 */
using System;
using System.Text;

using ArchitectureLayer.Services;
using TeSysUCANOpenDeviceServices.Common;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;

using TeSysUUtilities;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations.Groups;
using System.Threading;

namespace TeSysUCANOpenDeviceServices.Download
{
    [DefaultService(true)]
    public class DownloadDevice : TransferService
    {
        private const string DOWNLOAD_DEVICE_SERVICE_ID = "DownloadDevice";
        private const string DOWNLOAD_GROUP_ID = "ModbusSL_DownloadDevice";

        private ushort i;

        public DownloadDevice(DeviceBrick serviceOwner)
            : base(DOWNLOAD_DEVICE_SERVICE_ID,
                        serviceOwner,
                        DOWNLOAD_GROUP_ID)
        {
            device = serviceOwner;
            CreateProgress();
            i = 0;
            progressTitle = TeSysUResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFPC2D", Thread.CurrentThread.CurrentUICulture);
        }

        protected override bool ProcessTransfer(IParameter param, IGroup currentGroup)
        {
            // The counter is passed before it is incremented, so the first parameter reports 0
            // percent. NotifyProgress reports 100 once the counter reaches the current group's
            // parameter count.
            NotifyProgress( progressTitle,
                            (uint)currentGroup.GetParameters().Count,
                            i++);
            return communicationTools.DownloadOneParameter(param);
        }

        protected override bool ProcessFinalTasksIfAny()
        {
            return true;
        }
    }
}
