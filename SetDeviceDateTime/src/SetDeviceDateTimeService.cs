/*
 * Asks the user to confirm, then writes the PC's current local date and time into four device date
 * registers, one decimal digit per nibble. ExecuteFunction finds the system device brick by path,
 * shows an OK/Cancel dialog through that brick's function manager, opens a connection through a
 * read/write utility, and then reads each register, overwrites chosen nibbles and writes it back.
 * The write results are combined into m_bResult, which is shown as a success dialog and returned.
 * Any exception along the way turns the result into false.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using RENLAVO.FM;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using TeSysTUtilities;

namespace SetDeviceDateTime
{
    /// <summary>
    /// The owner passed to the constructor must also be an IDeviceBrick, because the cast there
    /// throws otherwise.
    /// </summary>
    class SetDeviceDateTimeService : FunctionService
    {
        #region - Private Constants -

        /// <summary>
        /// The service id and the functional model id are both handed to the base constructor.
        /// </summary>
        private const string _ServiceId = "SetDeviceDateTime";
        private const string _functionalModelId = "SetDeviceDateTime";

        #endregion

        #region -CST-

        /// <summary>
        /// Constructeur
        /// </summary>
        public SetDeviceDateTimeService(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
            : base(_ServiceId, _functionalModelId, serviceOwner)
        {
            // Création du brick de l'équipement
            deviceBrick = (IDeviceBrick)serviceOwner;
            // Sets the inherited model id field to the same value given to the base constructor.
            functionModelId = _functionalModelId;
        }

        #endregion

        #region -Méthodes Publiques-

        /// <summary>
        /// Redéfinition de la méthode BeforeRun
        /// </summary>
        public override bool BeforeRun(params Object[] arguments)
        {
            // No precondition is checked here, and the arguments are ignored, so execution always
            // proceeds to ExecuteFunction.
            m_bResult = true;
            return m_bResult;
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// Set Date Time on the device.
        /// </summary>
        /// <returns>True if all ok</returns>
        protected override bool ExecuteFunction()
        {
            // The result is reset on each run so an earlier failure does not carry over.
            m_bResult = true;
            try
            {
                // The dialogs and the device connection both go through this looked-up system
                // device, not through the owner brick.
                SystemDeviceBrick systemDeviceBrick = this.deviceBrick.Kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);

                // Dialog texts are looked up in the current UI culture of the calling thread.
                MsgConf myMsgConf = new MsgConf(MsgIco.Question, MsgStyle.OkCancel, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("MENUID_SETTIME", System.Threading.Thread.CurrentThread.CurrentUICulture));
                List<String> arrayMsgCom = new List<string>();
                arrayMsgCom.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("ASK_SETTIME", System.Threading.Thread.CurrentThread.CurrentUICulture));

                // On Cancel the method returns before any connection is opened or any register is
                // touched.
                if (((DeviceBrick)systemDeviceBrick).FunctionManager.DisplayMessageDialogBox(myMsgConf, arrayMsgCom) == MsgBt.Cancel)
                    return false;


                            string tmp = string.Empty;
                            ushort TU_tmp;
                            ushort TZ_tmp;
                            ushort TH_tmp;
                            ushort TC_tmp;

                            // Now is read only once, so all six fields come from the same instant.
                            // dtdevice and dt hold the same value.
                            DateTime dt = System.DateTime.Now;
                            DateTime dtdevice = dt;
                            ushort regValue = 0;

                            // The tens and units digits come from the decimal string, for example
                            // 45 seconds gives "45", so tens is 4 and units is 5, while 7 gives
                            // "7", so tens is 0 and units is 7.
                            tmp = dtdevice.Second.ToString();

                            if (tmp.Length == 2)
                            {
                                TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                                TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            }
                            else
                            {
                                TZ_tmp = 0;
                                if (tmp.Length > 1)
                                    TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                                else
                                    TU_tmp = ushort.Parse(tmp.Substring(0, 1));
                            }
                            ushort value;
                            // If no utility can be created, the method fails before connecting.
                            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDeviceBrick);
                            if (readWriteUtils == null)
                                return false;
                            // The connection must be open before the reads and writes below. It is
                            // closed only after the last write.
                            readWriteUtils.ConnectToDevice();
                            // The register is read first so that nibbles not set here keep the
                            // device's current contents. regValue is reused by every later read.
                            readWriteUtils.ReadDateRegister1(ref regValue);
                            // Seconds go into nibble positions 3 (tens) and 2 (units) of register
                            // 1.
                            value = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(regValue, TZ_tmp, 3), TU_tmp, 2);
                            if(value <= 65535) 
                                m_bResult = readWriteUtils.WriteDateRegister1( value );

                            tmp = dtdevice.Minute.ToString(); // registre 2
                            if (tmp.Trim().Length == 2)
                            {
                                TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                                TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            }
                            else
                            {
                                TZ_tmp = 0;
                                TU_tmp = ushort.Parse(tmp.Substring(0, 1));
                            }
                            // Register 2 holds minutes in nibbles 1 and 0 and hours in nibbles 3
                            // and 2. midValue keeps the minutes until the hour is added.
                            readWriteUtils.ReadDateRegister2(ref regValue);
                            ushort midValue = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(regValue, TZ_tmp, 1), TU_tmp, 0);

                            tmp = dtdevice.Hour.ToString();
                            if (tmp.Trim().Length == 2)
                            {
                                TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                                TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            }
                            else
                            {
                                TZ_tmp = 0;
                                TU_tmp = ushort.Parse(tmp.Substring(0, 1));
                            }
                            // For example, 9:30 packs hour digits 0 and 9 into nibbles 3 and 2 on
                            // top of 3 and 0 already in nibbles 1 and 0, and the whole value is
                            // then written in one call.
                            value = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(midValue, TZ_tmp, 3), TU_tmp, 2);
                            if (value <= 65535)
                                m_bResult &= readWriteUtils.WriteDateRegister2(value);

                            // The date fields come from dt, which is the same snapshot as
                            // dtdevice.
                            tmp = dt.Day.ToString();
                            if (tmp.Trim().Length == 2)
                            {
                                TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                                TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            }
                            else
                            {
                                TZ_tmp = 0;
                                TU_tmp = ushort.Parse(tmp.Substring(0, 1));
                            }
                            readWriteUtils.ReadDateRegister3(ref regValue);
                            // Register 3 keeps the day in nibbles 1 and 0. For day 5 these are 0
                            // and 5.
                            ushort midValue2 = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(regValue, TZ_tmp, 1), TU_tmp, 0);

                            tmp = dt.Month.ToString();
                            if (tmp.Trim().Length == 2)
                            {
                                TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                                TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            }
                            else
                            {
                                TZ_tmp = 0;
                                TU_tmp = ushort.Parse(tmp.Substring(0, 1));
                            }
                            // The month goes into nibbles 3 and 2, so month 12 gives 1 and 2
                            // there.
                            value = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(midValue2, TZ_tmp, 3), TU_tmp, 2);
                            if (value <= 65535)
                                m_bResult &= readWriteUtils.WriteDateRegister3( value);

                            // The year is split into four digits by position. A year string
                            // shorter than four characters would throw here and end in the catch
                            // block with a false result.
                            tmp = dt.Year.ToString();
                            TZ_tmp = ushort.Parse(tmp.Substring(0, 1));
                            TU_tmp = ushort.Parse(tmp.Substring(1, 1));
                            TH_tmp = ushort.Parse(tmp.Substring(2, 1));
                            TC_tmp = ushort.Parse(tmp.Substring(3, 1));
                            readWriteUtils.ReadDateRegister4(ref regValue);
                            // The first year digit goes into nibble 3 and the last into nibble 0.
                            // All four nibble positions used here are overwritten, unlike the
                            // other registers, where part of the value read is kept.
                            value = RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(RegisterUtilities.SetNibble(regValue, TZ_tmp, 3), TU_tmp, 2), TH_tmp, 1), TC_tmp, 0);

                            if (value <= 65535)
                                m_bResult &= readWriteUtils.WriteDateRegister4(value);
                            // The connection is closed after the fourth write and before the
                            // result dialog is shown.
                            readWriteUtils.DisconnectFromDevice();

                            // The confirmation dialog appears only if every write reported
                            // success. On failure no message is shown here, and the caller
                            // receives false.
                            if (m_bResult)
                            {
                                // Ecriture réussie
                                myMsgConf = new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, TeSysTResources.Properties.Resources.ResourceManager.GetString("MENUID_SETTIME", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                List<String> arrayMsg = new List<string>();
                                arrayMsg.Add(TeSysTResources.Properties.Resources.ResourceManager.GetString("REPORT_SETTIMEOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
                                ((DeviceBrick)systemDeviceBrick).FunctionManager.DisplayMessageDialogBox(myMsgConf, arrayMsg);
                            }
                
            }
            catch (Exception)
            {
                // Failures in the lookup, the casts, the parsing or device access all end here as
                // a false result, and the exception itself is discarded.
                m_bResult = false;
            }
            // The return value is true only if the user confirmed and all four register writes
            // succeeded.
            return m_bResult;
        }



        #endregion

        #region - Private Constants -

        /// <summary>
        /// Modbus Guid
        /// </summary>
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        /// <summary>
        /// CANopen Guid
        /// </summary>
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        /// <summary>
        /// Path to system device
        /// </summary>
        private const string SYSTEMDEVICE_PATH = @"TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";

        #endregion

        #region - Private Attributes -

        /// <summary>
        /// Device brick
        /// </summary>
        private readonly IDeviceBrick deviceBrick;

        /// <summary>
        /// Function result
        /// </summary>
        private bool m_bResult;


        #endregion
    }
}
