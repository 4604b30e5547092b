/*
 * Input service that returns the device description stored in GetDeviceInfo.xml under the owner's
 * data path, with the "{rootPath}" placeholder replaced by the absolute bin path. Decoding and
 * execution carry no data; all the work happens in EncodeResult.
 */
using System;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    [DefaultService(true)]
    public class GetDeviceInfoService : InputService
    {
        public GetDeviceInfoService(DeviceBrick serviceOwner)
            : base("GetDeviceInfo", serviceOwner)
        {
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return new object[0];
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            return parameters;
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            string fileName = kernel.GetFullAbsoluteDataPath((ArchitectureLayer.Architecture.IArchitectureElement)this.serviceOwner, "GetDeviceInfo.xml");
            string res = null;

            if (kernel != null)
            {
                res = kernel.FilesManager.BuildStringReader(fileName);
            }

            // string.Replace replaces every occurrence of the placeholder, not just the first.
            res = res.Replace("{rootPath}", kernel.GetFullAbsoluteBinPath(""));
            return new object[] { res };
        }
    }
}
