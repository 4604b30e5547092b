/*
 * Writes one parameter from the device's "ModbusSL_DownloadDevice" groups to the device over
 * Modbus, with the parameter passed as the first argument. The constructor indexes those
 * parameters by id. DoExecute redirects a bit parameter ("id.n") to its parent register, connects,
 * writes either a struct of consecutive "_R" registers through WriteStructParam or a single
 * register through WriteParam, and then disconnects. A whole execution runs under one static lock,
 * and each register write also takes the protocol lock. A failed ordinary write is reported to the
 * user in a message box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.DefaultServicesModbus.Common;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;
using TeSysTUtilities;
using System.Text;
using System.Globalization;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

namespace TeSysTDeviceServices.WriteSynchronizedParameter
{
    [DefaultServiceAttribute(true)]
    public class WriteSynchronizedParameter : CommonSyncMBService
    {
        private const string SERVICE_ID = "WriteSynchronizedParameter";
        private const string MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const int TIME_OUT = 30000;
        private static readonly object syncRoot = new object();
        private readonly IDeviceBrick device;
        private readonly IProtocolsManagerPort protocolManager;
        /// <summary>
        /// Keyed by parameter id across all models; Add throws if two models share an id.
        /// </summary>
        private Dictionary<string, IParameter> toUploadDownload;
        private string connectionId;

        private const string MODBUS_ADRESS = "mbAddress";
        private const string REGACCESS_ATT = "RegAccess";
        private const string STRUCT_NAME_ATTRIBUTE = "StructName";
        private const string STRUCT_SIZE_ATTRIBUTE = "RegSize";
        private const string STRUCTPARAMSUFFIX = "_R";

        

        public WriteSynchronizedParameter(IDeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            this.toUploadDownload = new Dictionary<string, IParameter>();
            this.device = serviceOwner;

            foreach (var model in this.device.ParametersManager.GetModels())
            {
                var parent = model.GetGroup("ModbusSL_DownloadDevice");
                if (parent != null)
                {
                    foreach (var param in parent.GetParameters())
                    {
                        this.toUploadDownload.Add(param.Id, param);
                    }
                }
            }

            this.protocolManager = this.device.ProtocolsManager;
        }

        #region convertToBitValue

        private string ConvertToBitValue(string paramID)
        {
            // An id without a dot gives an empty string.
            string retValue = "";

            if (paramID.Contains("."))
            {
                int value = -1;
                // The text after the first dot is taken as the bit number, so "00540.3" gives
                // "Bit3"; if it does not parse, TryParse leaves 0 and the result is "Bit0".
                int.TryParse(paramID.Split('.')[1], out value);

                retValue = "Bit" + value.ToString();
            }
            return retValue;
        }
        #endregion

        #region DoExecute
        protected override object[] DoExecute(params object[] arguments)
        {
            // Disconnect takes this same lock while it is already held here; .NET monitors are
            // reentrant, so the nested lock does not block.
            lock (syncRoot)
            {
                if (arguments == null)
                {
                    return null;
                }
                IParameter param = (IParameter)arguments[0];
                bool result = false;
                if (param.Id.Contains("."))
                {
                    IExtendedAttribute mappedBit = param.GetAttribute("MappedValue");
                    IExtendedAttribute mappedVal = param.GetAttribute("Value");
                    string bitVal = ConvertToBitValue(param.Id);

                    // MappedValue is set from Value only when its attribute id differs from the
                    // bit name derived from the parameter id.
                    if (mappedBit.Id != bitVal)
                    {
                        param.GetAttribute("MappedValue").ChangeFrom(this, param.GetAttribute("Value").AsObject());
                    }
                    // The part before the first dot names the register parameter that is actually
                    // written. If that id is not indexed, false is returned before any connection
                    // is made.
                    string parentId = param.Id.Substring(0, param.Id.IndexOf('.'));
                    if (toUploadDownload.ContainsKey(parentId))
                    {
                        param = toUploadDownload[parentId];
                    }
                    else
                    {
                       return new object[] { false };
                    }
                }

                this.ReadTransferConfig(this.kernel);
                // Connect yields no id on any protocol but serial Modbus, so the service then
                // writes nothing and returns false.
                this.Connect();

                if (this.connectionId != null)
                {
                    // A "StructName" attribute marks a parameter whose value spans a run of "_R"
                    // registers rather than one register.
                    if (param.GetAttribute(STRUCT_NAME_ATTRIBUTE) != null)
                    {
                        result = WriteStructParam(param);
                        Logger.Instance.LogMessage(this, @"Write Param Id : " + param.Id + " Value : ", DateTime.Now);
                    }
                    else
                    {
                        result = WriteParam(param);
                        Logger.Instance.LogMessage(this, @"Write Param Id : " + param.Id + " Value : ", DateTime.Now);
                    }
                }

                // Runs even when no connection was made, since Disconnect checks for an id itself.
                this.Disconnect();
                return new object[] { result };
            }
        }

        #endregion

        #region Write Struct
        private bool WriteStructParam(IParameter structParam)
        {
            bool result = false;
            try
            {
                IExtendedAttribute regSizeaAtt = structParam.GetAttribute(STRUCT_SIZE_ATTRIBUTE);
                int structArraySize = 0;
                // A missing or unparsable "RegSize" leaves the size at 0, so the result stays
                // false and the loop never runs.
                int.TryParse(regSizeaAtt.AsString(), System.Globalization.NumberStyles.Integer, CultureInfo.InvariantCulture, out structArraySize);

                if (structArraySize != 0)
                {
                    result = true;
                }

                // Zero-padding to the id's own length keeps leading zeros. For example, id "03100"
                // uses format "D5", and i = 1 gives "03101_R".
                string diplayFormat = "D" + structParam.Id.Length.ToString();
                int id = 0;
                // For a non-numeric id nothing is written, yet the result is still true whenever
                // the size was non-zero.
                if (Int32.TryParse(structParam.Id, out id))
                {
                    for (int i = 0; i < structArraySize; i++)
                    {
                        string structArrayParamID = (id + i).ToString(diplayFormat, CultureInfo.InvariantCulture) + STRUCTPARAMSUFFIX;
                        // Member ids that are not indexed are skipped and do not lower the result.
                        if (toUploadDownload.ContainsKey(structArrayParamID))
                        {
                            result &= WriteParam(toUploadDownload[structArrayParamID]);
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Instance.LogMessage(this, e.Message, DateTime.Now);
                return result;
            }
        }

        private bool WriteParam(IParameter param)
        {
            bool result = false;

            try
            {
                ushort regAddr = ushort.Parse(param.GetAttribute(MODBUS_ADRESS).AsString(), CultureInfo.InvariantCulture);
                var label = param.GetAttribute("Mnemo").AsString();

                // Parameters with address 0 and mnemonic "03100" or "03096" have no register of
                // their own. Instead they set the "_R" pair of registers to the values their value
                // selects (1: 30 and 33920, else 3 and 3392) and write those to the fixed
                // addresses below.
                if (regAddr == 0 && label == "03100")
                {
                    var parent = param.Parent as IConfiguration;
                    var baudRate = param.GetAttribute("Value").AsString();


                    var bitrateIntegerPart = parent.GetParameter("03100_R");
                    // ChangeFrom stores the new values on the "_R" parameters before the writes
                    // read them back through their attributes.
                    bitrateIntegerPart.GetAttribute("Value").ChangeFrom(this, baudRate == "1" ? 30 : 3);

                    var bitrateFractionPart = parent.GetParameter("03101_R");
                    bitrateFractionPart.GetAttribute("Value").ChangeFrom(this, baudRate == "1" ? 33920 : 3392);


                    //Standard write
                    var bitrateIntegerPartAtt = bitrateIntegerPart.GetAttribute("Value");
                    var bitrateFractionPartAtt = bitrateFractionPart.GetAttribute("Value");
                    if (this.protocolManager.LockProtocol())
                    {

                        try
                        {
                            result = this.WriteOneAttribute(this.protocolManager, bitrateIntegerPartAtt, 3100, this.connectionId);

                            result = this.WriteOneAttribute(this.protocolManager, bitrateFractionPartAtt, 3101, this.connectionId);
                        }
                        finally
                        {
                            // The protocol lock is released in finally, so it is freed even when a
                            // write throws.
                            this.protocolManager.ReleaseProtocolLock();
                        }
                    }

                }
                else if (regAddr == 0 && label == "03096")
                {

                    var parent = param.Parent as IConfiguration;
                    var timeOut = param.GetAttribute("Value").AsString();

                    var timeIntegerPart = parent.GetParameter("03096_R");
                    // Same scheme as the "03100" case, with the pair "03096_R"/"03097_R" written
                    // to registers 3096 and 3097.
                    timeIntegerPart.GetAttribute("Value").ChangeFrom(this, timeOut == "1" ? 30 : 3);

                    var bitrateFractionPart = parent.GetParameter("03097_R");
                    bitrateFractionPart.GetAttribute("Value").ChangeFrom(this, timeOut == "1" ? 33920 : 3392);


                    //Standard write

                    var timeIntegerPartAtt = timeIntegerPart.GetAttribute("Value");
                    var bitrateFractionPartAtt = bitrateFractionPart.GetAttribute("Value");
                    if (this.protocolManager.LockProtocol())
                    {

                        try
                        {
                            result = this.WriteOneAttribute(this.protocolManager, timeIntegerPartAtt, 3096, this.connectionId);

                            result = this.WriteOneAttribute(this.protocolManager, bitrateFractionPartAtt, 3097, this.connectionId);
                        }
                        finally
                        {
                            this.protocolManager.ReleaseProtocolLock();
                        }
                    }
                }
                //Standard write
                else
                {
                    var attribute = param.GetAttribute("Value");
                    
                    if (this.protocolManager.LockProtocol())
                    {
                        try
                        {
                            result = this.WriteOneAttribute(this.protocolManager, attribute, regAddr, this.connectionId);
                        }
                        finally
                        {
                            this.protocolManager.ReleaseProtocolLock();
                        }
                        // The message box appears only after a write that ran and failed; if the
                        // lock was not obtained, false is returned without a message.
                        if (!result)
                        {
                            StringBuilder errorMessage = new StringBuilder();
                            // Mnemonic "00540" gets its own operating-mode message; every other
                            // failed write gets the general one.
                            if ((label == "00540"))
                            {
                                

                                errorMessage.AppendLine("Illegal Operating Mode selected.");
                                errorMessage.AppendLine("Please select a standard Operating Mode (1-10) or a Custom Logic value which corresponds to a Custom Logic file already loaded to device");

                            }
                            else
                            {
                                errorMessage.AppendLine("Modbus Write Exception. Please check valid values and try again.");
                                    
                                
                            }
                            MessageBox.Show(errorMessage.ToString(), "Error", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                            return false;
                        }
                    }
                }

                return result;
            }
            catch (Exception e)
            {
                Logger.Instance.LogMessage(this, e.Message, DateTime.Now);
                return result;
            }
        }
        #endregion

        #region Connect
        private void Connect()
        {
            object[] result = null;

            if (this.protocolManager.GetWorkingPhysicalProtocol() == MODBUS_SL_ID)
            {
                var userParams = this.protocolManager.GetUserConnectionInfoAsObjects();
                // The slave address is the first user connection value cast to a byte; no
                // connection is attempted on any other protocol.
                result = this.protocolManager.Connect(new object[] { (byte)userParams[0], TIME_OUT });
            }

            if (result != null && result.Length != 0)
            {
                this.connectionId = (string)result[0];
            }

            else
            {
                this.connectionId = null;
            }
        } 
        #endregion
        #region Disconnect
        private void Disconnect()
        {
            lock (syncRoot)
            {
                if (this.connectionId != null && !string.IsNullOrEmpty(this.connectionId))
                {
                    this.protocolManager.Disconnect(new object[] { this.connectionId, TIME_OUT });
                }
            }

            // The id is cleared after every disconnect, so the next execution has to connect
            // again.
            this.connectionId = null;
        }
        #endregion
        #region CanWriteParam
        private bool CanWriteParam(IExtendedAttribute regAccessAtt)
        {
            bool canWriteParam = true;
            if (regAccessAtt != null)
            {
                string displayAccess = regAccessAtt.AsDisplayedValue();
            }
            return canWriteParam;
        } 
        #endregion
    }
}
