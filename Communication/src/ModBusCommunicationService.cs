/*
 * Moves register data over a serial port using Modbus RTU framing: each request is built into a
 * byte array, closed with a CRC-16 stored low byte first, and written to the port, and the reply,
 * whose length is fixed in advance, is accepted only if its own CRC matches. OpenConnection must
 * succeed first, since every transfer returns false on a closed port. Write, SWrite and Read use
 * function codes 0x10 and 0x03 at _address and resend once on a CRC mismatch; WriteAndVerify
 * chains Write and Read. LTMCURead and LTMCUWrite send other codes to NodeID through the shared
 * message and response fields, with up to two resends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Ports;
using System.Threading;
using System.Diagnostics;
using log4net;

namespace Communication
{
    public class ModBusCommunicationService:ICommunication
    {
        /// <summary>
        /// One port per service instance; OpenConnection configures it, and each transfer method
        /// checks IsOpen before using it.
        /// </summary>
        private SerialPort serialPort = new SerialPort();

        /// <summary>
        /// Byte 0 of every 0x10/0x03 frame; Write, SWrite and Read overwrite it with their address
        /// argument before building, so this default lasts only until the first transfer.
        /// </summary>
        private byte _address = 0xF8;    // default for all
        /// <summary>
        /// Start registers of writes whose send timed out, stored in order at index counter;
        /// ReadAllExceptionRegisters hands out this array and ClearAllExceptionRegisters zeros it.
        /// </summary>
        private ushort[] excepRegister = new ushort[400];
        private static readonly ILog Logger = LogManager.GetLogger(typeof(ModBusCommunicationService));
        /// <summary>
        /// Next free slot in excepRegister; only Write's timeout handler changes it, by
        /// incrementing it.
        /// </summary>
        int counter = 0;

        /// <summary>
        /// Slave address written into byte 0 of every LTMCURead and LTMCUWrite frame; the nodeID
        /// arguments of those methods appear only in log text.
        /// </summary>
        public byte NodeID = 0x21;
        // Modbus valid function code
        const byte LTMCULanguageRead = 0x5B;      // 91
        /// <summary>
        /// LTMCURead handles LanguageRead, DeviceId and ModbusSLConnect; LTMCUWrite handles
        /// LanguageWrite and LanguageErase.
        /// </summary>
        const byte LTMCULanguageWrite = 0x5A;      // 90
        const byte LTMCULanguageErase = 0x7D;      // 125
        const byte LTMCUDeviceId = 0x2B;           // 43
        const byte LTMCUModbusSLConnect = 0x7E;     // 126
        /// <summary>
        /// Shared by LTMCURead and LTMCUWrite: their switch sizes both arrays, then the send and
        /// retry code uses them. Write, SWrite and Read declare locals with the same names, so they
        /// never touch these fields.
        /// </summary>
        byte[] response;
        byte[] message;
        /// <summary>
        /// Returns true only when the port was open and reports closed after Close; on a port that
        /// is already closed it logs and returns false instead of throwing.
        /// </summary>
        public bool CloseConnection()
        {
            bool status = false;
            if (serialPort.IsOpen)
            {
                serialPort.Close();
                if (serialPort.IsOpen != true)
                {
                    Logger.Info(serialPort.PortName + " closed successfully");
                    status = true;
                }
                else {
                    Logger.Info(serialPort.PortName + " close Error");
                }
            }
            else
            {
                Logger.Info(serialPort.PortName + " is not open");
            }

            return status;
        }

        /// <summary>
        /// Casts commParams to ModBusConnectionParameters, so any other ICommunicationParameters
        /// type throws InvalidCastException here. Settings are applied only while the port is
        /// closed; on an open port nothing changes and false is returned, so changing settings
        /// needs CloseConnection first.
        /// </summary>
        public bool OpenConnection(ICommunicationParameters commParams)
        {
            bool status = false;
            
            ModBusConnectionParameters parameters = (ModBusConnectionParameters) commParams;

            if (serialPort.IsOpen != true)
            {
                //set serial port parameters
                serialPort.PortName = parameters.PortName;
                serialPort.BaudRate = parameters.BaudRate;
                serialPort.DataBits = parameters.Databits;
                serialPort.Parity = parameters.Parity;
                serialPort.StopBits = parameters.StopBits;
                // Each ReadByte waits up to 3000 ms, and GetResponse turns that timeout into a
                // null reply; a send that cannot finish in 9000 ms throws TimeoutException, which
                // each transfer method catches.
                serialPort.ReadTimeout = 3000;
                serialPort.WriteTimeout = 9000;
                
                // RTS stays asserted and DTR off for the whole session, with no flow control;
                // ReceivedBytesThreshold affects only the DataReceived event, which this class
                // does not subscribe to.
                serialPort.RtsEnable = true;
                serialPort.DtrEnable = false;
                serialPort.Handshake = Handshake.None;
                serialPort.ReceivedBytesThreshold = 1;

                                
                try
                {
                    serialPort.Open();
                    Logger.Info(parameters.PortName + " opened successfully");
                    status = true;
                }
                catch (UnauthorizedAccessException uae)
                {
                    status = false;
                    Logger.Error("Unauthorized Access Exception: Error opening " + parameters.PortName + ": " + uae.Message);
                }
                catch (Exception e)
                {
                    status = false;
                    Logger.Error("General Exception: Error opening " + parameters.PortName+": "+e.Message);
                }

            }
            else
            {
                Logger.Info(parameters.PortName+" already opened");
            }

            return status;
        }
        
        /// <summary>
        /// Computes the Modbus CRC-16 (start value 0xFFFF, reflected polynomial 0xA001) over every
        /// byte except the last two, which are the CRC slots, so callers pass the whole frame with
        /// that room already reserved. CRC must have at least two elements.
        /// </summary>
        void GetCRC(byte[] message, ref byte[] CRC)
        {
            //Function to calculate CRC
            ushort CRCFull = 0xFFFF;
            // CRCHigh and CRCLow only mirror the bytes written into CRC; the array is the output.
            byte CRCHigh = 0xFF, CRCLow = 0xFF;

            for (int i = 0; i < (message.Length) - 2; i++)
            {
                CRCFull = (ushort)(CRCFull ^ message[i]);

                for (int j = 0; j < 8; j++)
                {
                    // Worked start for first byte 0x01: 0xFFFF ^ 0x01 = 0xFFFE; bit 0 is clear, so
                    // the shift gives 0x7FFF; bit 0 is now set, so the shift gives 0x3FFF and the
                    // XOR gives 0x9FFE.
                    ushort CRCLSB = (ushort)(CRCFull & 0x0001);
                    // The mask keeps bit 15 clear after the shift, before the conditional XOR with
                    // 0xA001.
                    CRCFull = (ushort)((CRCFull >> 1) & 0x7FFF);
                    if (CRCLSB == 1)
		            {
                        CRCFull = (ushort)(CRCFull ^ 0xA001);
		            }
                }
            }
            // Low byte goes to CRC[0] because Modbus RTU sends the CRC low byte first;
            // BuildMessage and CheckResponse both depend on this order.
            CRC[1] = CRCHigh = (byte)((CRCFull >> 8) & 0xFF);
            CRC[0] = CRCLow = (byte)(CRCFull & 0xFF);
        }

        /// <summary>
        /// Fills bytes 0-5 with _address, the function code, start and count (each high byte
        /// first), then writes the CRC into the last two bytes. The CRC covers every byte before
        /// those two, so message must already have its final length and any payload past index 5
        /// must already be in place. Example: address 0x01, code 0x03, start 0x0010, count 2 gives
        /// 01 03 00 10 00 02 followed by the CRC.
        /// </summary>
        void BuildMessage(byte type, ushort start, ushort registers, ref byte[] message)
        {
            byte[] CRC = new byte[2];
            message[0] = _address;
            message[1] = type;
            message[2] = (byte)(start >> 8);
            message[3] = (byte)start;
            message[4] = (byte)(registers >> 8);
            message[5] = (byte)registers;
            GetCRC(message, ref CRC);
            message[message.Length -2] = CRC[0];
            message[message.Length -1] = CRC[1];
        }

        /// <summary>
        /// Recomputes the CRC over all but the last two reply bytes and accepts the reply only if
        /// both stored bytes match, low byte first; no other field of the reply is examined.
        /// </summary>
        private bool CheckResponse(byte[] response)
        {
            bool status;
            byte[] CRC = new byte[2];
            GetCRC(response, ref CRC);
            if ((CRC[0] == response[response.Length - 2]) && (CRC[1] == response[response.Length - 1]))
            {
                status = true;
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Reads exactly response.Length bytes, each ReadByte waiting up to ReadTimeout, so the
        /// caller must size the array to the expected reply. A shorter reply times out, and any
        /// bytes beyond the expected length stay buffered until the next transfer discards them.
        /// </summary>
        private void GetResponse(ref byte[] response)
        {
            try
            {
                for (int i = 0; i < response.Length; i++)
                {
                    response[i] = (byte)serialPort.ReadByte();
                }
            }
            catch (Exception)
            {
                // Any exception, a read timeout included, replaces the caller's array with null
                // through the ref parameter; this null is how every caller detects a missing or
                // short reply. On success the same array is filled in place.
                response = null; 
            }
        }

        //********************************Write operation************************************
        public bool Write(byte address, ushort start, ushort registers, int[] values)
        { 
            // Sends a function 0x10 write of registers values starting at start. Returns true only
            // when a reply with a valid CRC arrives, on the first send or on one resend after 100
            // ms. A null reply, a second bad CRC, a send timeout or a closed port gives false.
            Logger.Info("******************Write register " + start + " starts ************************");
            // Kept in the shared field because BuildMessage takes the address from there, not from
            // an argument.
            _address = address;
            bool status = false;
            if (serialPort.IsOpen)
            {
                // Drains bytes the device sent earlier so they cannot be read as the start of this
                // reply.
                serialPort.ReadExisting();    //flush serial buffer
            }
            //check if port is open
            if (serialPort.IsOpen)
            {
                Logger.Info("Write - Serial port is open and port name is: " + serialPort.PortName);
                // Clears both driver buffers so leftovers from an earlier exchange do not mix with
                // this one.
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                // Frame is 7 header bytes (address, code, start, count, byte count), plus 2 per
                // register, plus 2 CRC bytes; for registers = 2 that is 13 bytes. A 0x10 reply
                // echoes address, code, start and count plus the CRC, which is why 8 bytes are
                // expected.
                byte[] message = new byte[9 + 2 * registers];
                byte[] response = new byte[8];
                message[6] = (byte)(registers * 2);
                List<string> valueList = new List<string>();
                for (int i = 0; i < registers; i++)
                {
                    // values must hold at least registers items, and only the low 16 bits of each
                    // int are sent, high byte first, so 300 (0x012C) goes out as 01 2C.
                    message[7 + 2 * i] = (byte)(values[i] >> 8);
                    message[8 + 2 * i] = (byte)(values[i]);
                    valueList.Add(values[i].ToString());
                }
                Logger.Debug(string.Format("Write message length = ({0}), values = [{1}].", valueList.Count, string.Join(", ", valueList)));

                //Build complete message modbus
                BuildMessage(0x10, start, registers, ref message);
                // BuildMessage runs after the payload loop so its CRC covers the data bytes; in
                // the other order the CRC would not match the frame that is sent.
                Logger.Debug("Write - Build outgoing modbus message - Write(248," + start + "," + registers + " )");

                // Only TimeoutException is caught. GetResponse absorbs read errors, so this
                // exception comes from one of the serialPort.Write calls exceeding WriteTimeout.
                try
                {
                    //write message
                    serialPort.Write(message, 0, message.Length);
                    Logger.Debug("Write - Send message success and length is: " + message.Length);
                    //get response data
                    GetResponse(ref response);
                    Logger.Debug("Write - Response received(248," + start + "," + registers + " )");
                    //Check if response is null
                    if (response != null)
                    {
                        //check if we received the proper response
                        if (CheckResponse(response))
                        {
                            Logger.Debug("Write - Response is proper and CRC success");

                            Logger.Info("Write register " + start + " successful");
                            status = true;
                        }
                        else
                        {
                            //Retry Logic for 1 more attempt
                            System.Threading.Thread.Sleep(100);
                            // A single resend of the same frame, made only after a CRC mismatch;
                            // the second reply reuses the same buffer and alone decides the
                            // result.
                            serialPort.Write(message, 0, message.Length);
                            Logger.Debug("Write - Send message success and length is: " + message.Length);
                            GetResponse(ref response);
                            Logger.Debug("Write - Response received(248," + start + "," + registers + " )");
                            Logger.Info("Write error due to CRC error and register is " + start);
                            // If response is null then don't even perform CRC check
                            if (response != null)
                            {
                                if (CheckResponse(response))
                                {
                                    Logger.Debug("Write - Response is proper and CRC success");

                                    Logger.Info("2nd Attempt: Write register " + start + " successful");
                                    status = true;
                                }
                                else
                                {
                                    Logger.Info("2nd Attempt: Write register " + start + " error");
                                    status = false;
                                }
                            }
                            else
                            {
                                Logger.Error("Write:Response is null while writing registers " + start);
                                status = false;
                            }
                        }
                    }
                    else
                    {
                        // A missing or short first reply is not retried.
                        Logger.Error("Write:Response is null while writing registers " + start);
                        status = false;
                    }
                }
                catch (TimeoutException TMoutexp)
                {
                    Logger.Error("Error in Write event: " + TMoutexp.Message);
                    // Values are logged as concatenated hex of the first registers items, so {1,
                    // 300} prints as 0112C; for more than 255 registers nothing is listed.
                    Logger.Debug("Exception while Write register: " + start + " And Values are: " + logRegister(values, registers));
                    // Start of this timed-out write goes to the next excepRegister slot.
                    excepRegister[counter] = start;
                    counter++;
                    status = false;
                }
            }
            else
            {
                Logger.Debug("Write - Serial port not open and port name is: " + serialPort.PortName);
                Logger.Info("Write error due to port not open and port name is: " + serialPort.PortName + " And register no is: " + start);
                status = false;
            }
            Logger.Info("******************Write register " + start + " ends ************************");
            return status;
        }

        //********************************Bulk Write operation (Used for page program only)************************************
        public bool SWrite(byte address, ushort start, ushort sRecordCount, byte[,] sRecord)
        {
            // Sends S-record rows as one function 0x10 write. Each row supplies 24 raw bytes,
            // counted as 12 registers and copied into the frame unchanged. Success follows Write's
            // rules (a valid CRC on the first reply or on one resend after 100 ms), but a
            // timed-out send is only logged here and not recorded in excepRegister.
            Logger.Info("******************S-Write register " + start + " starts ************************");
            _address = address;
            bool status = false;
            //check if port is open
            if (serialPort.IsOpen)
            {
                Logger.Info("S-Write - Serial port is open and port name is: " + serialPort.PortName);
                int i = 0;
                int j = 0;
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                // Frame is 9 bytes plus 24 per row; for sRecordCount = 2 that is 57 bytes, with
                // the payload at indices 7-54 and the CRC at 55-56. sRecord needs at least
                // sRecordCount rows of 24 columns.
                byte[] message = new byte[9 + 2 * (sRecordCount * 12)];
                byte[] response = new byte[8];
                // The byte-count field is 24 per row, while the register count in bytes 4-5 is 12
                // per row.
                message[6] = (byte)((sRecordCount * 12) * 2);
                j = 0;
                // Row j, column i lands at message[24*j + 7 + i]; the hex string is built per row
                // only for the debug log.
                for (; j <= sRecordCount - 1; j++)
                {
                    string sRecVal = "For sRecord[" + j + "], S-Write values are : ";
                    for (i = 0; i <= 23; i++)
                    {
                        sRecVal = sRecVal + sRecord[j, i].ToString("x2") + ' ';
                        message[(j * 24) + 7 + i] = sRecord[j, i];
                    }
                    Logger.Debug(sRecVal);
                }
                //Build complete message modbus
                BuildMessage(0x10, start, (ushort)(sRecordCount * 12), ref message);
                // sRecordCount * 12 registers matches the two bytes per register in each 24-byte
                // row.
                Logger.Debug("S-Write - Build outgoing modbus message - S-Write(248," + start + "," + sRecordCount + " )");

                try
                {
                    //write message
                    serialPort.Write(message, 0, message.Length);
                    Logger.Debug("S-Write - Send message success and length is: " + message.Length);
                    //get response data
                    GetResponse(ref response);
                    Logger.Debug("S-Write - Response received(248," + start + "," + sRecordCount + " )");
                    //Check if response is null
                    if (response != null)
                    {
                        //check if we received the proper response
                        if (CheckResponse(response))
                        {
                            Logger.Debug("S-Write - Response is proper and CRC success");

                            Logger.Info("S-Write register " + start + " successful");
                            status = true;
                        }
                        else
                        {


                            //Retry Logic for 1 more attempt
                            System.Threading.Thread.Sleep(100);
                            // Resent only after a CRC mismatch; if the resent reply is null,
                            // status stays false and nothing is logged.
                            serialPort.Write(message, 0, message.Length);
                            Logger.Debug("S-Write - Send message success and length is: " + message.Length);
                            GetResponse(ref response);
                            Logger.Debug("S-Write - Response received(248," + start + "," + sRecordCount + " )");
                            // If response is null then don't even perform CRC check
                            if (response != null)
                            {
                                if (CheckResponse(response))
                                {
                                    Logger.Debug("S-Write - Response is proper and CRC success");

                                    Logger.Info("2nd Attempt: S-Write register " + start + " successful");
                                    status = true;
                                }
                                else
                                {
                                    
                                    Logger.Info("2nd Attempt: S-Write error due to CRC error and register is " + start);
                                    status = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Logger.Error("SWrite:Response is null while writing registers " + start);
                        status = false;
                    }
                }
                catch (TimeoutException TMoutexp)
                {
                    // The exception comes from a send that exceeded WriteTimeout.
                    Logger.Error("Error in S-Write event: " + TMoutexp.Message);
                    status = false;
                }
            }
            else
            {
                Logger.Info("S-Write - Serial port not open and port name is: " + serialPort.PortName);
                status = false;
            }
            Logger.Info("******************S-Write register " + start + " Ends ************************");
            return status;
        }

        //********************************Read operation************************************
        public bool Read(byte address, ushort start, ushort registers, ref int[] values)
        {
            // Sends a function 0x03 read of registers values from start into values. The request
            // is always 8 bytes. The expected reply is address, code, byte count, 2 bytes per
            // register and the CRC, so 5 + 2 * registers bytes; a shorter reply times out in
            // GetResponse and yields false.
            Logger.Debug("*********************Read register " + start + " starts ******************************"); 
            _address = address;
            bool status = false;

            //check if port is open
            if (serialPort.IsOpen)
            {
                Logger.Debug("Read - Serial port open and port name is: " + serialPort.PortName);
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                byte[] message = new byte[8];
                // For registers = 3 the reply must be exactly 11 bytes, since this length alone
                // decides how many bytes GetResponse waits for.
                byte[] response = new byte[5 + 2 * registers];

                //Build complete message modbus
                BuildMessage(0x03, start, registers, ref message);
                // No payload here, so the 8-byte frame is the six header bytes plus the CRC.
                Logger.Debug("Read - Build outgoing modbus message - Read(248," + start + "," + registers + " )");

                try
                {
                    //write message
                    serialPort.Write(message, 0, message.Length);
                    Logger.Debug("Read - Send message success and length is " + message.Length);
                    //get response data
                    GetResponse(ref response);
                    Logger.Debug("Read - Response received(248," + start + "," + registers + " )");

                    if (response != null)
                    {
                        //check if we received the proper response
                        if (CheckResponse(response))
                        {
                            Logger.Debug("Read - Response is proper and CRC success");
                            // Decodes each register high byte first from the data after the 3-byte
                            // header, so bytes 0x01 0x2C give 300. values must hold at least
                            // registers items, response[2] is not consulted, and with registers =
                            // 0 the loop does not run.
                            for (int i = 0; i < (response.Length - 5) / 2; i++)
                            {
                                values[i] = response[2 * i + 3];
                                values[i] = values[i] << 8;
                                values[i] += response[2 * i + 4];
                            }
                            Logger.Info("Read register " + start + " successful");
                            status = true;
                        }
                        else
                        {
                            //Retry Logic for 1 more attempt
                            System.Threading.Thread.Sleep(100);
                            // Second attempt after 100 ms, made only on a CRC mismatch; a null
                            // reply here leaves status false without a log entry.
                            serialPort.Write(message, 0, message.Length);
                            Logger.Debug("Read - Send message success and length is " + message.Length);
                            GetResponse(ref response);
                            Logger.Debug("Read - Response received(248," + start + "," + registers + " )");
                            if (response != null)
                            {
                                if (CheckResponse(response))
                                {
                                    Logger.Debug("Read - Response is proper and CRC success");
                                    for (int i = 0; i < (response.Length - 5) / 2; i++)
                                    {
                                        values[i] = response[2 * i + 3];
                                        values[i] = values[i] << 8;
                                        values[i] += response[2 * i + 4];
                                    }
                                    Logger.Info("2nd Attempt: Read register " + start + " successful");
                                    status = true;
                                }
                                else
                                {
                                    Logger.Info("2nd Attempt: Read error due to CRC error and register is " + start.ToString("x2"));
                                    status = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A missing or short first reply is not retried.
                        Logger.Error("Read:Response is null while reading registers " + start);

                        status = false;
                    }
                }
                catch (TimeoutException TMoutexp)
                {
                    Logger.Error("Error in read register " + start + " " + TMoutexp.Message);
                    status = false;
                }
            }
            else
            {
                Logger.Debug("Read - Serial port not open and port name is: " + serialPort.PortName);
                Logger.Info("Read error due to port not open and port name is: " + serialPort.PortName + " And register no is: " + start);
                status = false;
            }

            Logger.Debug("*********************Read register " + start + " ends ******************************");
            return status;
        }
        /// <summary>
        /// Returns true only if Write and Read both succeed and every read-back value equals the
        /// written one. Read runs even when Write has failed, and the comparison stops at the first
        /// mismatch. Since only 16 bits are sent and read back as 0-65535, writing -1 reads back
        /// 65535 and fails verification; writing {5, 7} and reading {5, 6} logs index 1 and returns
        /// false.
        /// </summary>
        public bool WriteAndVerify(byte address, ushort start, ushort registers, int[] values)
        {
            Logger.Debug("******************WriteAndVerify register " + start + " starts ************************");
            bool status = true;
            int i;
            int[] readBack = new int[registers];// Returns true if the WR is successful; otherwise false
            bool writeStatus = Write(address, start, registers, values);
            bool readStatus = Read(address, start, registers, ref readBack);
            if ((writeStatus) && (readStatus))
            {
                for (i = 0; i < registers; i++)
                {
                    if (readBack[i] != values[i])
                    {
                        Logger.Info("WriteAndVerify - verification error for register: " + i + " Expected: " + values[i] + " Actual: " + readBack[i]);
                        status = false;
                        break;
                    }
                }
            }
            else
            {
                status = false;
            }
            return status;
        }

        /// <summary>
        /// Hex text of the first numberOfReg values, each with at least two digits; an empty string
        /// when numberOfReg exceeds 255.
        /// </summary>
        private string logRegister(int[] dataBuffer, int numberOfReg)
        {
            string resultString = string.Empty;
            if (numberOfReg <= 255)
            {
                for (int index = 0; index < numberOfReg; index++)
                {
                    resultString = resultString + dataBuffer[index].ToString("X2");
                }
            }
            return resultString;
        }
        /// <summary>
        /// Assigns the internal array itself to regs and returns it, so the caller holds the live
        /// buffer: later timeouts and ClearAllExceptionRegisters change what the caller sees, and
        /// unused slots read 0.
        /// </summary>
        public ushort[] ReadAllExceptionRegisters(ref ushort[] regs)
        {
            return (regs = excepRegister);
        }

        /// <summary>
        /// Zeros all 400 slots in place; counter keeps its value, so the next timed-out write goes
        /// to the slot after the last one used.
        /// </summary>
        public void ClearAllExceptionRegisters()
        {
            Array.Clear(excepRegister, 0, excepRegister.Length);
            Logger.Info("Exception registers array cleared");
        }

        //**************************************APP Control*****************************************************/
        // LTMCURead - function code 0x5B, 0x2B, 0x7E
        public bool LTMCURead(byte funCode, byte nodeID, byte[] buff, ref byte[] resValue)
        {
            // Sends one of three request frames, chosen by funCode, to NodeID and copies the whole
            // CRC-checked reply, CRC bytes included, into resValue. At most three sends are made,
            // each retry coming after 100 ms and only when the previous reply arrived with a bad
            // CRC; a null reply at any stage, a send timeout or a closed port returns false.
            Logger.Info("***** Read language for Node ID" + nodeID + " with Function code " + funCode + " starts *****");
            bool status = false;

            //check if port is open
            if (serialPort.IsOpen)
            {
                Logger.Debug("LTMCURead: Serial port open and port name is: " + serialPort.PortName);
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                byte[] CRC = new byte[2];
                // LTMCU Language Read
                switch (funCode)
                {
                    // Frame is NodeID, code, buff[0], buff[1] and the CRC (6 bytes); buff[1] also
                    // fixes the reply length: 0x03 expects 8 bytes, 0x02 expects 10, and any other
                    // value expects 7.
                    case LTMCULanguageRead:
                        message = new byte[6];
                        message[0] = NodeID;
                        message[1] = LTMCULanguageRead;
                        message[2] = buff[0];
                        if (buff[1] == 0x03)
                        {
                            response = new byte[8];
                        }
                        else if (buff[1] == 0x02)
                        {
                            response = new byte[10];
                        }
                        else
                        {
                            response = new byte[7];
                        }
                        // Set after the reply size is chosen but before GetCRC, because the CRC
                        // must cover this byte.
                        message[3] = buff[1];
                        GetCRC(message, ref CRC);
                        message[message.Length - 2] = CRC[0];
                        message[message.Length - 1] = CRC[1];
                        break;
                    // Carries buff[0..2] in a 7-byte frame and expects a 14-byte reply, so buff
                    // needs at least three items.
                    case LTMCUDeviceId:
                        message = new byte[7];
                        response = new byte[14];
                        message[0] = NodeID;
                        message[1] = LTMCUDeviceId;
                        message[2] = buff[0];
                        message[3] = buff[1];
                        message[4] = buff[2];
                        GetCRC(message, ref CRC);
                        message[message.Length - 2] = CRC[0];
                        message[message.Length - 1] = CRC[1];
                        break;
                    // One data byte from buff, a 5-byte frame and a 5-byte reply.
                    case LTMCUModbusSLConnect:
                        message = new byte[5];
                        response = new byte[5];
                        message[0] = NodeID;
                        message[1] = LTMCUModbusSLConnect;
                        message[2] = buff[0];
                        GetCRC(message, ref CRC);
                        message[message.Length - 2] = CRC[0];
                        message[message.Length - 1] = CRC[1];
                        break;
                }
                
                // When funCode matches no case, message and response still hold what the previous
                // LTMCURead or LTMCUWrite call left in them, and that frame is what gets sent.
                try
                {
                    //write message
                    serialPort.Write(message, 0, message.Length);
                    for (int i = 0; i < message.Length; i++)
                    {
                        Logger.Debug("LTMCURead: message sent " + message[i]);
                    }
                    //get response data
                    GetResponse(ref response);
                    Logger.Debug("LTMCURead: Write message length is: " + message.Length);
                    //Check if response is null
                    if (response != null)
                    {
                        //log response
                        for (int i = 0; i < response.Length; i++)
                        {
                            Logger.Debug("LTMCURead: response " + response[i]);
                        }
                        //check if we received the proper response
                        if (CheckResponse(response))
                        {
                            Logger.Debug("LTMCURead: Response is proper and CRC success");
                            // Copies the reply into resValue, which must be at least as long
                            // as the reply, CRC included.
                            for (int i = 0; i < response.Length; i++)
                            {
                                resValue[i] = response[i];
                            }
                            Logger.Info("LTMCURead: 1st Attempt Read Function code " + funCode + " successful");
                            status = true;
                        }
                        else
                        {
                            //Retry Logic for 1 more attempt
                            System.Threading.Thread.Sleep(100);
                            // Second send; if this reply also fails the CRC, one more send follows
                            // after another 100 ms.
                            serialPort.Write(message, 0, message.Length);
                            Logger.Info("LTMCURead: 1st Attempt CRC error for reading Function code " + funCode);
                            GetResponse(ref response);
                            if (response != null)
                            {
                               if (CheckResponse(response))
                               {
                                   Logger.Debug("LTMCURead: Response is proper and CRC success");
                                   for (int i = 0; i < response.Length; i++)
                                   {
                                       resValue[i] = response[i];
                                   }
                                   Logger.Info("2nd Attempt: Function code " + funCode + " successful");
                                   status = true;
                               }
                               else
                               {
                                    //Retry Logic for 1 more attempt
                                    System.Threading.Thread.Sleep(100);
                                    // Third and last send; its result is final.
                                    serialPort.Write(message, 0, message.Length);
                                    Logger.Info("LTMCURead: 2nd Attempt CRC error for reading Function code " + funCode);
                                    GetResponse(ref response);
                                    if (response != null)
                                    {
                                        if (CheckResponse(response))
                                        {
                                            Logger.Debug("LTMCURead: Response is proper and CRC success");
                                            for (int i = 0; i < response.Length; i++)
                                            {
                                                resValue[i] = response[i];
                                            }
                                            Logger.Info("LTMCURead: 3rd Attempt Read Function code " + funCode + " successful");
                                            status = true;
                                        }
                                        else
                                        {
                                            Logger.Info("LTMCURead: 3rd Attempt CRC error for reading Function code " + funCode);
                                            status = false;
                                        }
                                    }
                                    else
                                    {
                                        Logger.Error("LTMCURead:Response is null while reading Function Code: " + funCode);
                                        status = false;
                                    }
                                }
                            }
                            else
                            {
                                Logger.Error("LTMCURead:Response is null while reading Function Code: " + funCode);
                                status = false;
                            }
                        }
                    }
                    else
                    {
                        Logger.Error("LTMCURead:Response is null while reading Function Code: " + funCode);
                        status = false;
                    }
                }
                catch (TimeoutException TMoutexp)
                {
                    Logger.Error("LTMCURead: Error: " + TMoutexp.Message + "while Reading Function Code: " + funCode);
                    status = false;
                }
            }
            else
            {
                Logger.Info("LTMCURead: Read error due to port not open and port name is: " + serialPort.PortName);
                status = false;
            }

            Logger.Debug("***** Read language for Node ID" + nodeID + " with Function code " + funCode + " ends *****");
            return status;
        }
        //LTMCUWrite - function code "0x5A", 0x7D
        public bool LTMCUWrite(byte funCode, byte nodeID, byte[] buff, byte[] resValue)
        {
            // Sends a language write (0x5A) or erase (0x7D) frame to NodeID and copies every reply
            // byte except the last into resValue, so resValue needs at least 4 items for a write
            // and 5 for an erase. Retries follow LTMCURead: at most three sends, each retry only
            // after a bad CRC.
            Logger.Debug("***** Write Language for Node ID" + nodeID + " with Function code " + funCode + " starts *****");
            bool status = false;
            //check if port is open
            if (serialPort.IsOpen)
            {
                serialPort.DiscardOutBuffer();
                serialPort.DiscardInBuffer();
                byte[] CRC = new byte[2];
                switch (funCode)
                {
                    case LTMCULanguageWrite:
                        response = new byte[5];
                        
                        // Frame is NodeID, code, all of buff, then the CRC; a 3-byte buff gives 7
                        // bytes, with buff at indices 2-4 and the CRC at 5-6. The inner loop makes
                        // one pass per i, so it sets message[i] = buff[i - 2]; an empty buff gives
                        // a 4-byte frame with no data.
                        message = new byte[buff.Length+4];
                        
                        for (int i = 2; i < message.Length - 2; i++)
                        {
                            for (int j = (i-2); j < buff.Length; j++)
                            {
                                message[i] = buff[j];
                                break;
                            }
                        }
                        // The header goes in before GetCRC because the CRC covers it; the copy
                        // above starts at index 2 and leaves these bytes alone.
                        message[0] = NodeID;
                        message[1] = LTMCULanguageWrite;
                        GetCRC(message, ref CRC);
                        message[message.Length - 2] = CRC[0];
                        message[message.Length - 1] = CRC[1];
                        break;

                    // Carries only buff[0] and expects a 6-byte reply.
                    case LTMCULanguageErase:
                        message = new byte[5];
                        response = new byte[6];
                        message[0] = NodeID;
                        message[1] = LTMCULanguageErase;
                        message[2] = buff[0];
                        GetCRC(message, ref CRC);
                        message[message.Length - 2] = CRC[0];
                        message[message.Length - 1] = CRC[1];
                        break;
                }
                
                
                // Here too, an unmatched funCode sends whatever message and response the previous
                // LTMCU call left.
                try
                {
                    //write message
                    serialPort.Write(message, 0, message.Length);
                    //get response data
                    GetResponse(ref response);
                    Logger.Debug("LTMCUWrite: Write message length is: " + message.Length);
                    //Check if response is null
                    if (response != null)
                    {
                        //check if we received the proper response
                        if (CheckResponse(response))
                        {
                            Logger.Debug("LTMCUWrite: Response is proper and CRC success");
                            // Stops one short of the reply length, so the first CRC byte is copied
                            // and the last one is not.
                            for (int i = 0; i < response.Length-1; i++)
                            {
                                resValue[i] = response[i];
                            }
                            Logger.Info("LTMCUWrite: 1st Attempt Write Function code " + funCode + " successful");
                            status = true;
                        }
                        else
                        {
                            //Retry Logic for 1 more attempt
                            System.Threading.Thread.Sleep(100);
                            // Second send after 100 ms, made only on a CRC mismatch; a further bad
                            // CRC leads to a third and final send.
                            serialPort.Write(message, 0, message.Length);
                            Logger.Info("LTMCUWrite: 1st Attempt CRC error for writing Function code " + funCode);
                            GetResponse(ref response);
                            if (response != null)
                            {
                                if (CheckResponse(response))
                                {
                                    Logger.Debug("LTMCUWrite: Response is proper and CRC success");
                                    for (int i = 0; i < response.Length-1; i++)
                                    {
                                        resValue[i] = response[i];
                                    }
                                    Logger.Info("LTMCUWrite: 2nd Attempt Function code " + funCode + " successful");
                                    status = true;
                                }
                                else
                                {
                                    //Retry Logic for 1 more attempt
                                    System.Threading.Thread.Sleep(100);
                                    // Final attempt; a null or bad reply here ends with false.
                                    serialPort.Write(message, 0, message.Length);
                                    Logger.Info("LTMCUWrite: 2nd Attempt CRC error for reading Function code " + funCode);
                                    GetResponse(ref response);
                                    if (response != null)
                                    {
                                        if (CheckResponse(response))
                                        {
                                            Logger.Debug("LTMCUWrite: Response is proper and CRC success");
                                            for (int i = 0; i < response.Length-1; i++)
                                            {
                                                resValue[i] = response[i];
                                            }
                                            Logger.Info("LTMCUWrite: 3rd Attempt Write Function code " + funCode + " successful");
                                            status = true;
                                        }
                                        else
                                        {
                                            Logger.Info("LTMCUWrite: 3rd Attempt CRC error for writing Function code " + funCode);
                                            status = false;
                                        }
                                    }
                                    else
                                    {
                                        Logger.Error("LTMCUWrite:Response is null while writing Function Code: " + funCode);
                                        status = false;
                                    }
                                }
                            }
                            else
                            {
                                Logger.Error("LTMCUWrite:Response is null while writing Function Code: " + funCode);
                                status = false;
                            }
                        }
                    }
                    else
                    {
                        Logger.Error("LTMCUWrite:Response is null while writing Function Code: " + funCode);
                        status = false;
                    }
                }
                catch (TimeoutException TMoutexp)
                {
                    Logger.Error("LTMCUWrite: Error: " + TMoutexp.Message + "while writing Function Code: " + funCode);
                    status = false;
                }
            }
            else
            {
                Logger.Info("LTMCUWrite: Write error due to port not open and port name is: " + serialPort.PortName);
                status = false;
            }
            Logger.Debug("***** Write Language for Node ID" + nodeID + " with Function code " + funCode + " ends *****");
            return status;
        }

    }
}
