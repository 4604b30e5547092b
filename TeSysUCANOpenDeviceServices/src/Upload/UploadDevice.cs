/*
 * Upload service that reads each parameter of the ModbusSL_UploadDevice group and its subgroups
 * from the device into the parameter model, through the TransferService group walk. Progress is
 * published before each read, and no further work follows the transfer.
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

namespace TeSysUCANOpenDeviceServices.Upload
{
    [DefaultService(true)]
    public class UploadDevice : TransferService
    {
        private const string UPLOAD_DEVICE_SERVICE_ID = "UploadDevice";
        private const string UPLOAD_GROUP_ID = "ModbusSL_UploadDevice";

        private ushort i;

        public UploadDevice(DeviceBrick serviceOwner)
            : base(UPLOAD_DEVICE_SERVICE_ID,
                        serviceOwner,
                        UPLOAD_GROUP_ID)
        {
            device = serviceOwner;
            CreateProgress();
            i = 0;
            progressTitle = TeSysUResources.Properties.Resources.ResourceManager.GetString("PROGRESS_TRANSFD2PC", Thread.CurrentThread.CurrentUICulture);
        }

        protected override bool ProcessTransfer(IParameter param, IGroup currentGroup)
        {
            // The counter is passed before it is incremented. In a first group of ten parameters,
            // for example, the third parameter reports 2 * 100 / 10 = 20 percent.
            NotifyProgress( progressTitle,
                            (uint)currentGroup.GetParameters().Count,
                            i++);
            return communicationTools.UploadOneParameter(param);
        }

        protected override bool ProcessFinalTasksIfAny()
        {
            return true;
        }
    }
}
