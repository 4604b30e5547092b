using System.Collections.Generic;

namespace TeSysUDeviceServices.Upload
{
    /// <summary>
    /// Slot, system address and device id bytes, kept as a three-item object array buffer.
    /// </summary>
    public class DeviceId
    {

        byte slotId;
        /// <summary>
        /// Gets or sets the physical address.
        /// </summary>
        /// <value>The physical address.</value>
        public byte PhysicalAddress
        {
            get
            {
                return slotId;
            }
            set
            {
                slotId = value;

            }
        }
        
        byte systemAddress;
        /// <summary>
        /// Gets or sets the logical address.
        /// </summary>
        /// <value>The logical address.</value>
        public byte LogicalAddress
        {
            get
            {
                return systemAddress;
            }
            set
            {
                systemAddress = value;
            }
        }

        byte[] deviceIds;
        /// <summary>
        /// Gets or sets the device ids.
        /// </summary>
        /// <value>The device ids.</value>
        public byte[] DeviceIds
        {
            get
            {
                return deviceIds;
            }
            set
            {
                deviceIds = value;
            }
        }

        /// <summary>
        /// Converts to device Id to a buffer.
        /// </summary>
        /// <param name="buffer">The buffer.</param>
        public void FromBuffer(object[] buffer)
        {
            // buffer[0] and buffer[1] must be boxed bytes, or the unboxing casts throw.
            slotId = (byte)buffer[0];
            systemAddress = (byte)buffer[1];
            // Always three bytes; a longer source array makes CopyTo throw, and a shorter one
            // leaves the trailing bytes zero.
            deviceIds = new byte[3];
            byte[] deviceIdsBigEndian = (byte[])buffer[2];
            deviceIdsBigEndian.CopyTo(deviceIds, 0);
        }

        /// <summary>
        /// Converts the device ID to a buffer.
        /// </summary>
        /// <returns>device id converted into a buffer.</returns>
        public object[] ToBuffer()
        {
            object[] buffer = new object[3];
            buffer[0] = slotId;
            buffer[1] = systemAddress;
            // The ids are cloned so that changing the buffer does not change this instance.
            var clone = deviceIds.Clone();
            buffer[2] = clone;
            return buffer;
        }
    }
}
