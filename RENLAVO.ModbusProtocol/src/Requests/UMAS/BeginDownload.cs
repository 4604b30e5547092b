using System;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests.UMAS
{
	/// <summary>
	/// Begin download request (0x5A, sub-code 0x30); fields must be set with Intialize before
	/// Execute, since the encoders take no arguments.
	/// </summary>
	internal class BeginDownload : SimpleRequestFoMB
	{	
		//--- Constants declaration -------------------------------------------------------------
		private const string			BEGIN_DOWNLOAD		= "BeginDownload";

		public const byte				UMAS_REQUEST		= 0x5A;
		public const byte				BEGIN_DL_SUB_CODE	= 0x30;
		private const byte				SUCCESS_RESPONSE_CODE	= 0xFE;
		//------------------------------------------------------------------ End of Constants
		
		#region Constructor
		public BeginDownload(IKernel kernel, ModbusProtocol protocolOwner) : 
			base(BEGIN_DOWNLOAD, kernel, protocolOwner)
		{
		}
		#endregion

		#region Attributes
		private string	connectionId;
		private ushort	reservationId;
		private byte	identity1;
		private byte	identity2;
		private byte	typeInfo;
		private byte	subTypeInfo;
		private byte	version;
		private byte	subVersion;
		private int		timeout;
		#endregion
		
		/// <summary>
		/// Stores everything the encoders use, so the instance is bound to one download start.
		/// </summary>
		public void Intialize(string connectionId, ushort reservationId,
			byte identity1, byte identity2, byte typeInfo, byte subTypeInfo,
			byte version, byte subVersion, int timeout)
		{
			this.connectionId	= connectionId;
			this.reservationId	= reservationId;
			this.identity1		= identity1;
			this.identity2		= identity2;
			this.typeInfo		= typeInfo;
			this.subTypeInfo	= subTypeInfo;
			this.version		= version;
			this.subVersion		= subVersion;
			this.timeout		= timeout;
		}

		#region Method EncodeInPS3Format
		/// <summary>
		/// Encode the BEGIN DOWNLOAD request in a string.
		/// </summary>
		/// <param name="arguments">Nothing for this request.</param>
		public override string EncodeInPS3Format(object[] arguments)
		{
			Debug.Assert(arguments.Length == 0);

			// Private frame: 0x5A, reservation id (2), sub-code, then six identity, type and
			// version bytes.
			byte[] toSend = new byte[10];
			toSend[0]	= UMAS_REQUEST;

			toSend[1] = Utilities.GetMostSignificantByte(reservationId);
			toSend[2] = Utilities.GetLeastSignificantByte(reservationId);

			toSend[3] = BEGIN_DL_SUB_CODE;

			toSend[4] = identity1;
			toSend[5] = identity2;
			toSend[6] = typeInfo;
			toSend[7] = subTypeInfo;
			toSend[8] = version;
			toSend[9] = subVersion;
			
			return ModbusProtocol.EncodePrivateRequest(connectionId, toSend, timeout);
		}
		#endregion

		#region Method DecodeFromPS3Format
		/// <summary>
		/// Decode the response received from the DLL.
		/// </summary>
		/// <param name="response">The string representing the response.</param>
		/// <returns>Two objects : a success flag and the download reference or the error code.</returns>
		public override object[] DecodeFromPS3Format(string response)
		{
			byte[] arg = ModbusProtocol.DecodePrivateRequest(response);
			Debug.Assert(arg.Length > 3);

			/*
				Byte 1-2 : reservation code
				Byte 3: return code
				Byte 4-5 : download reference, or error code on failure
			*/

			object[] toReturn = null;

			// 0xFE means success; bytes 4-5 are the download reference on success and the error
			// code otherwise, both 6 bytes long.
			byte returnCode = arg[3];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				Debug.Assert(arg.Length == 6);
				ushort route_pLC		= (ushort)((arg[4] << 8) | arg[5]);
				toReturn = new object[] { true, route_pLC };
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
			Debug.Assert(arguments.Length == 0);

			byte destAddress = mbProtocol.GetMbAddress(connectionId);

			// Same fields as the private frame, preceded by the slave address, giving 11 bytes.
			byte[] mbReqBytes = new byte[11];
			mbReqBytes[0] = destAddress;
			mbReqBytes[1] = UMAS_REQUEST;

			mbReqBytes[2] = Utilities.GetMostSignificantByte(reservationId);
			mbReqBytes[3] = Utilities.GetLeastSignificantByte(reservationId);

			mbReqBytes[4] = BEGIN_DL_SUB_CODE;
			mbReqBytes[5] = identity1;
			mbReqBytes[6] = identity2;
			mbReqBytes[7] = typeInfo;
			mbReqBytes[8] = subTypeInfo;
			mbReqBytes[9] = version;
			mbReqBytes[10] = subVersion;

			return mbReqBytes;
		}
		#endregion

		#region Method DecodeNativeFormat
		/// <summary>
		/// Decode the response in native format.
		/// </summary>
		/// <param name="response">The response</param>
		/// <returns>A boolean and the download reference or the error code.</returns>
		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 4);

			/*
				Byte 0 : deviceId
				Byte 2-3 = Reservation Code
				Byte 4 : return code
				Byte 5-6 : download reference, or error code on failure
			*/
			object[] toReturn = null;
			
			// Offsets are one higher than the private reply because of the address byte.
			byte returnCode = response[4];
			if (returnCode == SUCCESS_RESPONSE_CODE)
			{
				Debug.Assert(response.Length == 7);
				ushort route_pLC	= (ushort)((response[5] << 8) | response[6]);
				toReturn = new object[] { true, route_pLC };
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
