/*
 * Builds a device lock request on the private function code 69 (0x45) and decodes its reply. Both
 * encoders read the same ten arguments. Both call BuildPrivateContent, which packs the lock
 * options into one flag byte inside a nine-byte body. The XML path passes that body, the
 * connection id and the timeout to ModbusProtocol.EncodePrivateRequest. The native path puts the
 * slave address in front of the body. The decoders return either [true, sender id] or [false, code
 * byte]. They differ only by a one-byte offset, because a native reply starts with the address.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	internal class LockDevice : SimpleRequestFoMB
    {
		private const string	REQUEST_ID				= "LOCK_DEVICE";
		protected const byte	REQUEST_NUMBER			= 69;//0x45;
		private string			currentConnectionId;

		public LockDevice(IKernel kernel, ModbusProtocol protocolOwner)
			:
			base(LockDevice.REQUEST_ID, kernel, protocolOwner)
		{}

		public override string EncodeInPS3Format(object[] arguments)
		{
			// The arguments are connection id, sender id, configuration, writing-command lock,
			// writing-ref lock, W-params lock, RW-params lock, ask lock, disable parameter
			// consistency and timeout.
			Debug.Assert(arguments.Length == 10);

            string connectionId              = (string)arguments[0];
            ushort senderId                  = Convert.ToUInt16(arguments[1]);
            // Convert.ToByte throws OverflowException for a configuration above 255, before the
            // value is widened to ushort.
            ushort currentconfiguration      = Convert.ToByte(arguments[2]);
            bool LockWritingCommand          = (bool)arguments[3];
            bool lockWritingRef              = (bool)arguments[4];
            bool lockWParams                 = (bool)arguments[5];
            bool lockRWParams                = (bool)arguments[6];
            bool askLock                     = (bool)arguments[7];
            bool disableParamConsistency     = (bool)arguments[8];
            int timeOut                      = Convert.ToInt32(arguments[9]);

            // The flags are passed in the parameter order of BuildPrivateContent, which puts
            // disableParamConsistency before askLock even though the argument array has them the
            // other way round.
            byte[] content = BuildPrivateContent(
                                                senderId,
                                                currentconfiguration,
                                                LockWritingCommand,
                                                lockWritingRef,
                                                lockWParams,
                                                lockRWParams,
                                                disableParamConsistency,
                                                askLock
                                            );

            return ModbusProtocol.EncodePrivateRequest(connectionId, content, timeOut);
            
        }
        /// <summary>
        /// Build bytes for the content of the modbus interface
        /// </summary>
        private static byte[] BuildPrivateContent(ushort senderId, ushort currentconfiguration, bool LockWritingCommand, bool lockWritingRef, bool lockWParams, bool lockRWParams, bool disableParamConsistency, bool askLock)
        {
            
            
            // Bits 0 to 4 carry the writing-command, writing-ref, W-params, RW-params and
            // disable-consistency flags, and bit 6 carries ask lock. With writing command and ask
            // lock set, the byte becomes 0x01 | 0x40 | 0x80 = 0xC1.
            byte lockByte = 0;

            if (LockWritingCommand)
            {
                lockByte |= (byte)(1);
            }
            if (lockWritingRef)
            {
                lockByte |= (byte)(1 << 1);
            }
            if (lockWParams)
            {
                lockByte |= (byte)(1 << 2);
            }
            if (lockRWParams)
            {

                lockByte |= (byte)(1 << 3);
            }
            if (disableParamConsistency)
            {

                lockByte |= (byte)(1 << 4);
            }
            //Bit 5 is reserved
            if (askLock)
            {
                lockByte |= (byte)(1 << 6);
            }
            //Bit 7 is mandatory and only transmit at from toward device
            lockByte |= (byte)(1 << 7);


            // The body is [0] function 69, [1..3] zero, [4..5] sender id with the high byte first,
            // [6] flag byte, [7] configuration, [8] zero.
            byte[] writeFamilyRequest = new byte[9];
            writeFamilyRequest[0] = REQUEST_NUMBER;
            writeFamilyRequest[1] = 0x00;
            writeFamilyRequest[2] = 0x00;
            writeFamilyRequest[3] = 0x00;
            writeFamilyRequest[4] = Utilities.GetMostSignificantByte(senderId);
            writeFamilyRequest[5] = Utilities.GetLeastSignificantByte(senderId);
            writeFamilyRequest[6] = lockByte;
            writeFamilyRequest[7] = Convert.ToByte(currentconfiguration);
            writeFamilyRequest[8] = 0;
            return writeFamilyRequest;
        }

        public override object[] DecodeFromPS3Format(string response)
		{
            
            // A null from DecodePrivateRequest is passed straight back to the caller.
            byte[] decodeResponse = ModbusProtocol.DecodePrivateRequest(response);
            if (decodeResponse == null)
            {
                return null;
            }

			Debug.Assert(decodeResponse.Length > 2);

			// In the unwrapped body the function code is at index 0, because there is no address
			// byte.
			byte requestType = decodeResponse[0];

            object[] writeValidatedAndConfigNumber = new object[2];
            if (requestType == REQUEST_NUMBER)
            {
                writeValidatedAndConfigNumber[0] = true;

               System.Diagnostics.Debug.Assert(decodeResponse.Length == 8);
                
                // The sender id is read from bytes 4 and 5, the same place it was written in the
                // request body.
                ushort senderId = (ushort)(((ushort)decodeResponse[4] << 8) | (ushort)decodeResponse[5]);
                writeValidatedAndConfigNumber[1] = senderId;
            }
            else
            {
                writeValidatedAndConfigNumber[0] = false;
                // On a different function code, the byte after it is returned as the second
                // element.
                writeValidatedAndConfigNumber[1] = decodeResponse[1];
            }

            // The value returned by the second information is the value of the error response (see modbus specification modbus_application_protocol_v1_1b.pdf)
            return writeValidatedAndConfigNumber;
        }

		public override byte[] EncodeInNativeFormat(params System.Object[] arguments)
        {
            this.currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
            // The slave address comes from the protocol's table for this connection id, which
            // ConnectRequest filled in.
            byte activeAddress = this.mbProtocol.GetMbAddress(this.currentConnectionId);
            string connectionId = (string)arguments[0];
            ushort senderId = Convert.ToUInt16(arguments[1]);
            ushort currentconfiguration = Convert.ToByte(arguments[2]);
            bool LockWritingCommand = (bool)arguments[3];
            bool lockWritingRef = (bool)arguments[4];
            bool lockWParams = (bool)arguments[5];
            bool lockRWParams = (bool)arguments[6];
            bool askLock = (bool)arguments[7];
            bool disableParamConsistency = (bool)arguments[8];
            int timeOut = Convert.ToInt32(arguments[9]);


            byte[] content = BuildPrivateContent(
                                                senderId,
                                                currentconfiguration,
                                                LockWritingCommand,
                                                lockWritingRef,
                                                lockWParams,
                                                lockRWParams,
                                                disableParamConsistency,
                                                askLock
                                            );
            // The frame is the address plus the nine-byte body, ten bytes in all. For address 1 it
            // starts 01 45 00 00 00.
            byte[] lockRequest = new byte[10];
            lockRequest[0] = activeAddress;
            content.CopyTo(lockRequest, 1);


			return lockRequest;
        }

        public override object[] DecodeNativeFormat(byte[] response)
		{
            // A null or empty reply returns null here rather than a failure pair.
            if (response == null || response.Length == 0)
            {
                return null;
            }

			Debug.Assert(response.Length > 2);

			// In a native reply the function code is at index 1, after the address.
			byte requestType = response[1];

            object[] writeValidatedAndConfigNumber = new object[2];
            if (requestType == REQUEST_NUMBER)
            {
                writeValidatedAndConfigNumber[0] = true;

                System.Diagnostics.Debug.Assert(response.Length == 9);
                
                // The sender id is one byte further along than in the XML body, at bytes 5 and 6.
                ushort senderId = (ushort)(((ushort)response[5] << 8) | (ushort)response[6]);
                writeValidatedAndConfigNumber[1] = senderId;
            }
            else
            {
                writeValidatedAndConfigNumber[0] = false;
                // The code byte is at index 2. The base class has already routed replies with the
                // exception bit set to SetCurrentError.
                writeValidatedAndConfigNumber[1] = response[2];
            }

            // The value returned by the second information is the value of the error response (see modbus specification modbus_application_protocol_v1_1b.pdf)
            return writeValidatedAndConfigNumber;
        }
    }
}
