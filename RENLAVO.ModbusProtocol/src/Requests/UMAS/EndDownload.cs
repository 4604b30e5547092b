using System;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	/// <summary>
	/// End download request, sent after the last packet with the session and last packet number.
	/// </summary>
	internal class EndDownload : SimpleRequestFoMB
	{	
		//--- Constants declaration -------------------------------------------------------------
		public const byte				UMAS_REQUEST		= 0x5A;
		/// <summary>
		/// Sub-code 0x32 closes a download even though the name says upload.
		/// </summary>
		public const byte				END_UP_SUB_CODE		= 0x32;
		private const byte				SUCCESS_RESPONSE_CODE	= 0xFE;
		//------------------------------------------------------------------ End of Constants
		
		#region Constructor
		private const string END_DOWNLOAD = "EndDownload";

		public EndDownload(IKernel kernel, ModbusProtocol protocolOwner) : 
			base(END_DOWNLOAD, kernel, protocolOwner)
		{
		}
		#endregion

		#region Attributes
		private string	connectionId;
		private ushort	reservationId;
		private ushort	sessionNumber;
		private ushort	lastSentPacket;
		private int		timeout;
		#endregion
		
		/// <summary>
		/// Must run before Execute; the encoders read only these fields.
		/// </summary>
		public void Initialize(string connectionId, ushort reservationId,
			ushort sessionNumber, ushort lastSentPacket, int timeout)
		{
			this.connectionId	= connectionId;
			this.reservationId	= reservationId;
			this.sessionNumber	= sessionNumber;
			this.lastSentPacket	= lastSentPacket;
			this.timeout		= timeout;
		}
		
		#region Method EncodeInPS3Format
		/// <summary>
		/// Encode the END DOWNLOAD request in a string.
		/// </summary>
		/// <param name="arguments">Nothing for this request.</param>
		public override string EncodeInPS3Format(object[] arguments)
		{
			Debug.Assert(arguments.Length == 0);

			// Frame: 0x5A, reservation (2), 0x32, session number (2), last sent packet (2).
			byte[] toSend = new byte[8];
			toSend[0]	= UMAS_REQUEST;
			toSend[1]	= Utilities.GetMostSignificantByte(reservationId);
			toSend[2]	= Utilities.GetLeastSignificantByte(reservationId);

			toSend[3] = END_UP_SUB_CODE;
			toSend[4] = Utilities.GetMostSignificantByte(sessionNumber);
			toSend[5] = Utilities.GetLeastSignificantByte(sessionNumber);
			toSend[6] = Utilities.GetMostSignificantByte(lastSentPacket);
			toSend[7] = Utilities.GetLeastSignificantByte(lastSentPacket);
			return ModbusProtocol.EncodePrivateRequest(connectionId, toSend, timeout);
		}
		#endregion

		#region Method DecodeFromPS3Format
		/// <summary>
		/// Decode the response received from the DLL.
		/// </summary>
		/// <param name="response">The string representing the response.</param>
		/// <returns>A success flag, followed by the error code on failure.</returns>
		public override object[] DecodeFromPS3Format(string response)
		{
			byte[] arg = ModbusProtocol.DecodePrivateRequest(response);
			Debug.Assert(arg.Length > 3);

			/*
				Byte 1-2 : reservation code
				Byte 3: return code
				Byte 4-5 : error code (only on failure)
			*/

			object[] toReturn = null;

			byte returnCode = arg[3];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				// A success reply stops at the return code; only a failure adds a 2-byte error.
				Debug.Assert(arg.Length == 4);
				toReturn = new object[] { true };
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
		/// <param name="arguments">Nothing for this request.</param>
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			// The arguments are ignored; all fields come from Initialize.
			byte destAddress = mbProtocol.GetMbAddress(connectionId);

			byte[] mbReqBytes = new byte[9];
			mbReqBytes[0] = destAddress;
			mbReqBytes[1] = UMAS_REQUEST;

			mbReqBytes[2] = Utilities.GetMostSignificantByte(reservationId);
			mbReqBytes[3] = Utilities.GetLeastSignificantByte(reservationId);

			mbReqBytes[4] = END_UP_SUB_CODE;
			mbReqBytes[5] = Utilities.GetMostSignificantByte(sessionNumber);
			mbReqBytes[6] = Utilities.GetLeastSignificantByte(sessionNumber);
			mbReqBytes[7] = Utilities.GetMostSignificantByte(lastSentPacket);
			mbReqBytes[8] = Utilities.GetLeastSignificantByte(lastSentPacket);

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
				Byte 5-6 : error code (only on failure)
			*/
			object[] toReturn = null;
			
			byte returnCode = response[4];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				Debug.Assert(response.Length == 5);
				toReturn = new object[] { true };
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
