/*
 * Gives the device services one object for reaching the TeSysT device. The constructor finds the
 * system device brick and builds a register reader-writer on it. Each read or write method first
 * resolves the parameter's register index and subindex from its COIndex and COSubIndex attributes,
 * then accesses that register with a 16-bit value. Upload copies a register into the parameter's
 * Value attribute, and Download sends the Value attribute to the register. Callers call Connect
 * before transfers and Disconnect afterwards, as the services here do.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using TeSysTUtilities;

namespace TeSysTCANOpenDeviceServices.Common
{
    public class ServicesTools
    {
        readonly IReadWriteUtils readWriteUtils;
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        SystemDeviceBrick systemDevice;
        /// <summary>
        /// When no brick is found at SYSTEMDEVICE_PATH, readWriteUtils stays null: Connect then
        /// reports false, Disconnect does nothing, and the read, write, upload and download methods
        /// report false.
        /// </summary>
        public ServicesTools(IDeviceBrick serviceOwner)
        {
            systemDevice = serviceOwner.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            if (systemDevice != null)
                readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
        }
        /// <summary>
        /// Returns whether the device connection was opened, and also false when no reader-writer
        /// exists.
        /// </summary>
        public bool Connect()
        {
            bool isConnected = false;
            if (readWriteUtils != null)
                isConnected = readWriteUtils.ConnectToDevice();
            return isConnected;
        }
        public void Disconnect()
        {
            if (readWriteUtils != null)
                readWriteUtils.DisconnectFromDevice();
        }
        public bool WriteFunction(IParameter param, UInt16 value)
        {
            return WriteParameter(param, value);
        }
        public bool WriteParameter(IParameter param, UInt16 value)
        {
            bool success = true;
            UInt16 index = 0;
            UInt16 subIndex = 0;
            // The register access is attempted only after a successful address lookup; otherwise
            // the result is false.
            success &= giveCOAdressFromParameter(param, ref index, ref subIndex);
            if (success && readWriteUtils != null)
                success &= readWriteUtils.WriteRegister(value, index, subIndex);
            else
                success = false;
            return success;
        }
        /// <summary>
        /// Only the first element of values is written, to the parameter's single register.
        /// </summary>
        public bool WriteMultipleParameters(IParameter param,IList<UInt16> values  )
        {
            return WriteParameter(param, values[0]);
        }
        public bool ReadFunction(IParameter param, ref UInt16 value)
        {
            return ReadParameter(param, ref value);
        }

        public bool ReadParameter(IParameter param, ref UInt16 value)
        {
            bool success = true;
            UInt16 index = 0;
            UInt16 subIndex = 0;
            success &= giveCOAdressFromParameter(param, ref index, ref subIndex);
            if (readWriteUtils != null)
                success &= readWriteUtils.ReadRegister(ref value, index, subIndex);
            else
                success = false;
            return success;
        }
        /// <summary>
        /// Reads the register as an unsigned 16-bit number and hands its decimal text to the Value
        /// attribute, so 4660 becomes "4660". An exception thrown while the attribute takes that
        /// text is caught and reported as false.
        /// </summary>
        public bool UploadOneParameter(IParameter param)
        {
            bool success = true;
            string regValue;
            UInt16 index = 0;
            UInt16 subIndex = 0;
            success &= giveCOAdressFromParameter(param, ref index, ref subIndex);
            IAttribute valueAtt = param.GetAttribute("Value");
            UInt16 registerValue = 0;
            if (readWriteUtils != null)
                success &= readWriteUtils.ReadRegister(ref registerValue, index, subIndex);
            else
                success = false;
            if (success)
            {
                regValue = registerValue.ToString();
                try
                {
                    valueAtt.ChangeFromString(systemDevice, regValue);
                }
                catch (Exception)
                {
                    success = false;
                }
            }
            return success;
        }
        /// <summary>
        /// BitConverter turns the Value attribute's bytes into the register value by reading the
        /// first two bytes in the machine's byte order. On a little-endian machine {0x34, 0x12}
        /// gives 0x1234 (4660). An array with fewer than two bytes makes BitConverter throw.
        /// </summary>
        public bool DownloadOneParameter(IParameter param)
        {
            bool success = true;
            UInt16 index = 0;
            UInt16 subIndex = 0;
            success &= giveCOAdressFromParameter(param, ref index, ref subIndex);
            UInt16 registerValue = BitConverter.ToUInt16(param.GetAttribute("Value").AsBytes(), 0);
            if (readWriteUtils != null)
                success &= readWriteUtils.WriteRegister(registerValue, index, subIndex);
            else
                success = false;
            return success;
        }

        /// <summary>
        /// Both attribute objects are unboxed straight to UInt16, so each must hold a boxed UInt16;
        /// any other type, even Int32, throws InvalidCastException. A missing COSubIndex attribute
        /// makes the lookup return false.
        /// </summary>
        private bool giveCOAdressFromParameter(IParameter param, ref UInt16 index, ref UInt16 subIndex)
        {
            bool success = false;
            IAttribute indexAttribute = param.GetAttribute("COIndex");
            if (indexAttribute != null)
            {
                success = true;
                object readResult = indexAttribute.AsObject();
                index = (UInt16)readResult;
            }
            IAttribute subIndexAttribute = param.GetAttribute("COSubIndex");
            if (subIndexAttribute != null)
            {
                success = true;
                object readResult = subIndexAttribute.AsObject();
                subIndex = (UInt16)readResult;
            }
            else
                success = false;
            return success;
        }
    }
}
