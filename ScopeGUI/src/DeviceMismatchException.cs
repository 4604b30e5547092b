/*
 * Exception that carries a device name and a string of used devices, both stored as the
 * constructor receives them and replaceable later through the two properties.
 */
using System;

namespace ScopeGUI
{
    public class DeviceMismatchException : Exception
    {
        private string deviceName;
        private string usedDevices;

        public DeviceMismatchException(string device, string usedDevices)
        {
            deviceName = device;
            this.usedDevices = usedDevices;
        }

        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        public string UsedDevices
        {
            get { return usedDevices; }
            set { usedDevices = value; }
        }
    }
}
