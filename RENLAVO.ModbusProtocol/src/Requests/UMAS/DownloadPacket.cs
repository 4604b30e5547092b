/*
 * Builds and reads a download packet request in two forms: the private-request string form and the
 * native byte form, which starts with the connection's Modbus address. Initialize stores the
 * values that every encode reads. Encode and Decode hold the frame layout, and the four public
 * overrides only wrap them.
 */
using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	/// <summary>
	/// Download packet request (0x5A, sub-code 0x31, between begin 0x30 and end 0x32): sends one
	/// sub-buffer of the download opened by BeginDownload.
	/// </summary>
	internal class DownloadPacket : SimpleRequestFoMB
	{
		public const byte				UMAS_REQUEST			= 0x5A;
		public const byte				DOWNLOAD_PACKET_SUB_CODE	= 0x31;
		private const byte				SUCCESS_RESPONSE_CODE	= 0xFE;

		/// <summary>
		/// These fields hold the current download's values from Initialize onwards, so one instance
		/// serves one download at a time.
		/// </summary>
		private string	connectionId;
		private ushort	reservationId;
		private ushort	downloadReference;
		private int		timeout;

		public DownloadPacket(IKernel kernel, ModbusProtocol protocolOwner) :
			base("DownloadPacket", kernel, protocolOwner)
		{
		}

		/// <summary>
		/// Must run before Execute(packetIndex, data).
		/// </summary>
		public void Initialize(string connectionId, ushort reservationId, ushort downloadReference, int timeout)
		{
			this.connectionId		= connectionId;
			this.reservationId		= reservationId;
			this.downloadReference	= downloadReference;
			this.timeout			= timeout;
		}

		/// <summary>
		/// Frame: 0x5A, reservation (2), 0x31, download reference (2), packet index (2), data.
		/// </summary>
		private byte[] Encode(object[] arguments)
		{
			Debug.Assert(arguments.Length == 2);
			// The casts need exactly a boxed ushort and a byte array; an index boxed as an int
			// throws InvalidCastException.
			ushort packetIndex	= (ushort)arguments[0];
			byte[] data			= (byte[])arguments[1];
			// Eight header bytes come before the data, so 100 data bytes give a 108-byte frame.
			byte[] toSend		= new byte[8 + data.Length];
			toSend[0] = UMAS_REQUEST;
			// Each 16-bit value is written high byte first, so a reservation of 0x1234 gives 0x12
			// and then 0x34.
			toSend[1] = Utilities.GetMostSignificantByte(reservationId);
			toSend[2] = Utilities.GetLeastSignificantByte(reservationId);
			toSend[3] = DOWNLOAD_PACKET_SUB_CODE;
			toSend[4] = Utilities.GetMostSignificantByte(downloadReference);
			toSend[5] = Utilities.GetLeastSignificantByte(downloadReference);
			toSend[6] = Utilities.GetMostSignificantByte(packetIndex);
			toSend[7] = Utilities.GetLeastSignificantByte(packetIndex);
			data.CopyTo(toSend, 8);
			return toSend;
		}

		/// <summary>
		/// An accepted packet gives { true, false } (no resend); otherwise { false, error code }.
		/// </summary>
		private static object[] Decode(byte[] reply, int returnCodeIndex)
		{
			if (reply[returnCodeIndex] == SUCCESS_RESPONSE_CODE)
			{
				return new object[] { true, false };
			}
			Debug.Assert(reply.Length == returnCodeIndex + 3);
			// The error code is read high byte first from the two bytes after the return code, so
			// bytes 0x01 and 0x02 give 258.
			return new object[] { false, (ushort)((reply[returnCodeIndex + 1] << 8) | reply[returnCodeIndex + 2]) };
		}

		public override string EncodeInPS3Format(object[] arguments)
		{
			return ModbusProtocol.EncodePrivateRequest(connectionId, Encode(arguments), timeout);
		}

		public override object[] DecodeFromPS3Format(string response)
		{
			// The return code is at index 3 here, one before the native form's index 4, because
			// the native reply has one more leading byte.
			return Decode(ModbusProtocol.DecodePrivateRequest(response), 3);
		}

		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			byte[] toSend = Encode(arguments);
			byte[] mbReqBytes = new byte[toSend.Length + 1];
			// The connection's Modbus address takes byte 0, so the frame starts at byte 1.
			mbReqBytes[0] = mbProtocol.GetMbAddress(connectionId);
			toSend.CopyTo(mbReqBytes, 1);
			return mbReqBytes;
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			return Decode(response, 4);
		}
	}
}
