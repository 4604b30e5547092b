/*
 * Reads and writes single device registers for a parameter, using a Modbus or CANopen accessor
 * built from the SystemDevice brick that is found at construction. Each public read, write, upload
 * or download first gets the parameter's address from its attributes: mbAddress for Modbus, or
 * COIndex and COSubIndex for CANopen. It then calls the matching register access on the shared
 * readWriteUtils. Upload copies a register into the parameter's Value attribute, and download
 * sends the first two bytes of Value to the register. The services built on this class call
 * Connect before these methods and Disconnect after them.
 */
using System;
using System.Collections.Generic;

using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.ProtMgr.Architecture;

using TeSysUUtilities;

namespace TeSysUCANOpenDeviceServices.Common
{
    public class ServicesTools
    {
        /// <summary>
        /// Path to access SystemDevice brick
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysU#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        /// <summary>
        /// The name of the Value variable
        /// </summary>
        private const string VAR_VALUE = "Value";
        /// <summary>
        /// Modbus attribute that contain the register address for SalveID = 0
        /// </summary>
        private const string MODBUS_ADDRESS = "mbAddress";
        /// <summary>
        /// Attribute that store the COIndex position
        /// </summary>
        private const string ATTRIBUTE_COINDEX = "COIndex";
        /// <summary>
        /// Attribute that store the COSubIndex position
        /// </summary>
        private const string ATTRIBUTE_COSUBINDEX = "COSubIndex";

        /// <summary>
        /// The readwrite utils that allow us to read and write register on the product
        /// </summary>
        private readonly TeSysUUtilities.IReadWriteUtils readWriteUtils;
        /// <summary>
        /// Class to access to the different model depending on the device state
        /// </summary>
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Looks up the SystemDevice brick through the owner's kernel. When the brick is not found,
        /// readWriteUtils stays null, every register method below returns false, Connect returns
        /// false and Disconnect does nothing.
        /// </summary>
        public ServicesTools(IDeviceBrick serviceOwner)
        {
            systemDevice = serviceOwner.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
            if (systemDevice != null)
            {
                // The factory decides which accessor type is built. The methods below only act on
                // ModbusReadWriteUtils and CANOpenReadWriteUtils, which they tell apart with 'is'
                // checks.
                readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            }
        }

        /// <summary>
        /// Returns the accessor's connection result, or false when there is no accessor.
        /// </summary>
        public bool Connect()
        {
            bool bRes = false;
            if (readWriteUtils != null)
            {
                bRes = readWriteUtils.ConnectToDevice();
            }
            return bRes;
        }

        public void Disconnect()
        {
            if (readWriteUtils != null)
            {
                readWriteUtils.DisconnectFromDevice();
            }
        }

        /// <summary>
        /// Passes its arguments unchanged to WriteParameter.
        /// </summary>
        public bool WriteFunction(IParameter param, ushort value)
        {
            return WriteParameter(param,value);
        }

        /// <summary>
        /// Writes one 16-bit value to the register that param addresses. The address lookup runs
        /// first. If the lookup fails or there is no accessor, the method returns false without any
        /// bus access; otherwise it returns the accessor's write result.
        /// </summary>
        public bool WriteParameter(IParameter param, ushort value)
        {
            bool bRes = true;
            ushort index = 0;
            ushort subIndex = 0;
            ushort addr = 0;

            if (readWriteUtils is CANOpenReadWriteUtils)
            {
                // A missing address attribute makes bRes false, and the register access below is
                // then skipped.
                bRes &= giveCOAdressFromParameter(param, ref index, ref subIndex);
            }
            else if (readWriteUtils is ModbusReadWriteUtils)
            {
                bRes &= GetModbusAddressForParameter(param, ref addr);
            }
            if (readWriteUtils != null && bRes)
            {
                // Only the address variables filled for this transport above are used; the ones
                // for the other transport stay 0.
                if (readWriteUtils is ModbusReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.WriteRegister(value, addr);
                }
                else if (readWriteUtils is CANOpenReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.WriteRegister(value, index, subIndex);
                }
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }

        public bool WriteMultipleParameters(IParameter param, IList<ushort> values)
        {
            return WriteParameter(param,values[0]);
        }

        /// <summary>
        /// Passes its arguments unchanged to ReadParameter.
        /// </summary>
        public bool ReadFunction(IParameter param, ref ushort value)
        {
            return ReadParameter(param,ref value);
        }

        /// <summary>
        /// Reads one 16-bit register for param into value. The result is true only when both the
        /// address lookup and the accessor's read succeed, and it is false when there is no
        /// accessor.
        /// </summary>
        public bool ReadParameter(IParameter param, ref ushort value)
        {
            bool bRes = true;
            ushort coIndex = 0;
            ushort subIndex = 0;
            ushort mbAddr = 0;

            if (readWriteUtils is ModbusReadWriteUtils)
            {
                bRes &= GetModbusAddressForParameter(param, ref mbAddr);
            }
            else if (readWriteUtils is CANOpenReadWriteUtils)
            {
                bRes &= giveCOAdressFromParameter(param, ref coIndex, ref subIndex);
            }

            if (readWriteUtils != null)
            {
                if (readWriteUtils is CANOpenReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.ReadRegister(ref value, coIndex, subIndex);
                }
                else if (readWriteUtils is ModbusReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.ReadRegister(ref value, mbAddr);
                }
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Upload a parameter
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool UploadOneParameter(IParameter param)
        {
            string valueToWrite;
            bool bRes = true;

            ushort coIndex = 0;
            ushort subIndex = 0;
            ushort mbAddr = 0;

            // The address is looked up by transport, as in ReadParameter; coIndex, subIndex and
            // mbAddr stay 0 for the transport that is not in use.
            if (readWriteUtils is CANOpenReadWriteUtils)
            {
                bRes &= giveCOAdressFromParameter(param, ref coIndex, ref subIndex);
            }
            else if (readWriteUtils is ModbusReadWriteUtils)
            {
                bRes &= GetModbusAddressForParameter(param, ref mbAddr);
            }

            IAttribute value = param.GetAttribute(VAR_VALUE);
            ushort res = 0;

            if (readWriteUtils != null)
            {
                if (readWriteUtils is CANOpenReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.ReadRegister(ref res, coIndex, subIndex);
                }
                else if (readWriteUtils is ModbusReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.ReadRegister(ref res, mbAddr);
                }
            }
            else
            {
                bRes = false;
            }

            // check if we don't have any exception
            if (bRes == true)
            {
                // The register content is turned into unsigned decimal text before it is applied
                // to Value, so a register holding 0x0102 gives "258". ChangeFromString receives
                // systemDevice along with the text.
                valueToWrite = res.ToString();
                try
                {
                    value.ChangeFromString(systemDevice, valueToWrite);
                }
                catch (Exception)
                {
                    // An exception from ChangeFromString is reported as a false result and does
                    // not propagate.
                    bRes = false;
                }
            }

            return bRes;
        }

        /// <summary>
        /// Download a parameter
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public bool DownloadOneParameter(IParameter param)
        {
            bool bRes = true;
            ushort COIndex = 0;
            ushort subIndex = 0;
            ushort mbAddr = 0;

            if (readWriteUtils is ModbusReadWriteUtils)
            {
                bRes &= GetModbusAddressForParameter(param, ref mbAddr);
            }
            else if (readWriteUtils is CANOpenReadWriteUtils)
            {
                bRes &= giveCOAdressFromParameter(param, ref COIndex, ref subIndex);
            }
            else
            {
                // If the accessor is of neither known type, or there is none, the download fails
                // before any write.
                bRes = false;
            }

            IAttribute valueAtt = param.GetAttribute(VAR_VALUE);
            // Takes the first two bytes of Value in the machine's byte order, so on a
            // little-endian host the bytes 0x02, 0x01 give 258. BitConverter throws if fewer than
            // two bytes are returned, and nothing here catches that exception.
            ushort value = BitConverter.ToUInt16(valueAtt.AsBytes(), 0);


            // A failed address lookup skips the write completely and the method returns false.
            if (readWriteUtils != null && bRes)
            {
                if (readWriteUtils is ModbusReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.WriteRegister(value, mbAddr);
                }
                else if (readWriteUtils is CANOpenReadWriteUtils)
                {
                    bRes = bRes & readWriteUtils.WriteRegister(value, COIndex, subIndex);
                }
            }
            else
            {
                bRes = false;
            }

            return bRes;
        }

        /// <summary>
        /// Fills index and subIndex from the COIndex and COSubIndex attributes. An absent attribute
        /// leaves its ref value unchanged, and every caller here passes 0. The unboxing casts throw
        /// InvalidCastException unless AsObject returns exactly a boxed ushort; a boxed int, for
        /// example, would fail.
        /// </summary>
        private bool giveCOAdressFromParameter(IParameter param, ref ushort index, ref ushort subIndex)
        {
            bool bRes = false;

            IAttribute coIndexAtt = param.GetAttribute(ATTRIBUTE_COINDEX);
            if (coIndexAtt != null)
            {
                bRes = true;
                object res = coIndexAtt.AsObject();
                index = (ushort)res;
            }

            IAttribute coSubIndexAtt = param.GetAttribute(ATTRIBUTE_COSUBINDEX);
            if (coSubIndexAtt != null)
            {
                bRes = true;
                object res = coSubIndexAtt.AsObject();
                subIndex = (ushort)res;
            }
            else
            {
                bRes = false;
            }
            return bRes;
        }

        /// <summary>
        /// Fills addr from the mbAddress attribute and returns true. When the attribute is absent
        /// it returns false and leaves addr untouched. As above, the cast needs exactly a boxed
        /// ushort.
        /// </summary>
        private bool GetModbusAddressForParameter(IParameter param, ref ushort addr)
        {
            bool bRes = false;
            IAttribute mbAddressAtt = param.GetAttribute(MODBUS_ADDRESS);
            if (mbAddressAtt != null)
            {
                bRes = true;
                object res = mbAddressAtt.AsObject();
                addr = (ushort)res;
            }
            return bRes;
        }
    }
}
