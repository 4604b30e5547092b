using System;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	/// <summary>
	/// Begin upload request (0x5A, sub-code 0x33); unlike the download, all fields come from the
	/// arguments, plus a 2-byte buffer size.
	/// </summary>
	internal class BeginUpload : SimpleRequestFoMB
	{
		//--- Constants declaration -------------------------------------------------------------
		private const string			BEGIN_UPLOAD		= "BeginUpload";

		public const byte				UMAS_REQUEST		= 0x5A;
		public const byte				BEGIN_UP_SUB_CODE	= 0x33;
		private const byte				SUCCESS_RESPONSE_CODE	= 0xFE;
		//------------------------------------------------------------------ End of Constants

		#region Constructor
		public BeginUpload(IKernel kernel, ModbusProtocol protocolOwner) : 
			base(BEGIN_UPLOAD, kernel, protocolOwner)
		{
		}
		#endregion

		#region Method EncodeInPS3Format
		/// <summary>
		/// Encode the BEGIN UPLOAD request in a string.
		/// </summary>
		/// <param name="arguments">Connection id, reservation id, identity, type, version, buffer size and timeout.</param>
		public override string EncodeInPS3Format(object[] arguments)
		{
			Debug.Assert(arguments.Length == 10);

			string connectionId	= (string)arguments[0];
			// The casts are unboxing, so each argument must already be of that exact type; an int
			// passed for a ushort throws.
			ushort reservationId = (ushort)arguments[1];
			byte identity1 = (byte)arguments[2];
			byte identity2 = (byte)arguments[3];
			byte typeInfo = (byte)arguments[4];
			byte subTypeInfo = (byte)arguments[5];
			byte version = (byte)arguments[6];
			byte subVersion = (byte)arguments[7];
			ushort bufSize = (ushort)arguments[8];
			int timeout = (int)arguments[9];

			byte[] arg = new byte[12];
			arg[0] = UMAS_REQUEST;

			arg[1] = Utilities.GetMostSignificantByte(reservationId);
			arg[2] = Utilities.GetLeastSignificantByte(reservationId);

			arg[3] = BEGIN_UP_SUB_CODE;

			arg[4] = identity1;
			arg[5] = identity2;
			arg[6] = typeInfo;
			arg[7] = subTypeInfo;
			arg[8] = version;
			arg[9] = subVersion;
			
			arg[10] = Utilities.GetMostSignificantByte(bufSize);
			arg[11] = Utilities.GetLeastSignificantByte(bufSize);

			return ModbusProtocol.EncodePrivateRequest(connectionId, arg, timeout);
		}
		#endregion

		#region Method DecodeFromPS3Format
		/// <summary>
		/// Decode the response received from the DLL.
		/// </summary>
		/// <param name="response">The string representing the response.</param>
		/// <returns>A success flag, then the session number and project reference, or the error code.</returns>
		public override object[] DecodeFromPS3Format(string response)
		{
			byte[] arg = ModbusProtocol.DecodePrivateRequest(response);
			Debug.Assert(arg.Length > 3);

			/*
				Byte 1-2 : reservation code
				Byte 3: return code
				Byte 4-5 : session number, or error code on failure
				Byte 6-9 : checksumCode
			*/

			object[] toReturn = null;

			byte returnCode = arg[3];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				// On success a 10-byte reply adds a 4-byte big-endian project reference after the
				// session number; a failure reply is 6 bytes.
				Debug.Assert(arg.Length == 10);
				ushort sessionNumber	= (ushort)((arg[4] << 8) | arg[5]);
				// Casting each byte to uint before the shift keeps bit 31 from passing through a
				// negative int.
				uint csProjectRef		= ((uint)arg[6] << 24) | ((uint)arg[7] << 16) | ((uint)arg[8] << 8) | (uint)arg[9];
				toReturn = new object[] { true, sessionNumber, csProjectRef };
			}
			else
			{
				Debug.Assert(arg.Length == 6);
				ushort error		= (ushort)((arg[4] << 8) | arg[5]);
				toReturn = new object[] { false, error };
			}

			return toReturn;
		}
		#endregion

		#region Method EncodeInNativeFormat
		/// <summary>
		/// Encode the request in native format.
		/// </summary>
		/// <param name="arguments">Connection id, reservation id, identity, type, version, buffer size and timeout.</param>
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			Debug.Assert(arguments.Length == 10);

			string connectionId	= (string)arguments[0];
			ushort reservationId = (ushort)arguments[1];
			byte identity1 = (byte)arguments[2];
			byte identity2 = (byte)arguments[3];
			byte typeInfo = (byte)arguments[4];
			byte subTypeInfo = (byte)arguments[5];
			byte version = (byte)arguments[6];
			byte subVersion = (byte)arguments[7];
			ushort bufSize = (ushort)arguments[8];

			byte destAddress = mbProtocol.GetMbAddress(connectionId);

			// 13 bytes: slave address, 0x5A, reservation, 0x33, six info bytes, buffer size.
			byte[] mbReqBytes = new byte[13];
			mbReqBytes[0] = destAddress;
			mbReqBytes[1] = UMAS_REQUEST;

			mbReqBytes[2] = Utilities.GetMostSignificantByte(reservationId);
			mbReqBytes[3] = Utilities.GetLeastSignificantByte(reservationId);

			mbReqBytes[4] = BEGIN_UP_SUB_CODE;
			mbReqBytes[5] = identity1;
			mbReqBytes[6] = identity2;
			mbReqBytes[7] = typeInfo;
			mbReqBytes[8] = subTypeInfo;
			mbReqBytes[9] = version;
			mbReqBytes[10] = subVersion;

			mbReqBytes[11] = Utilities.GetMostSignificantByte(bufSize);
			mbReqBytes[12] = Utilities.GetLeastSignificantByte(bufSize);

			return mbReqBytes;
		}
		#endregion

		#region Method DecodeNativeFormat
		/// <summary>
		/// Decode the response in native format.
		/// </summary>
		/// <param name="response">The response</param>
		/// <returns>A boolean and some information about errors.</returns>
		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 4);

			/*
				Byte 0 : deviceId
				Byte 2-3 = Reservation Code
				Byte 4 : return code
				Byte 5-6 : session number, or error code on failure
				Byte 7-10 : checksumCode
			*/
			object[] toReturn = null;
			
			byte returnCode = response[4];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				Debug.Assert(response.Length == 11);
				ushort sessionNumber	= (ushort)((response[5] << 8) | response[6]);
				// Here the shift is done in int and cast after; the resulting bits match the
				// private path.
				uint csProjectRef		= (uint)((response[7] << 24) | (response[8] << 16) | (response[9] << 8) | response[10]);
				toReturn = new object[] { true, sessionNumber, csProjectRef };
			}
			else
			{
				Debug.Assert(response.Length == 7);
				ushort error		= (ushort)((response[5] << 8) | response[6]);
				toReturn = new object[] { false, error };
			}

			return toReturn;
		}
		#endregion
	}
}
