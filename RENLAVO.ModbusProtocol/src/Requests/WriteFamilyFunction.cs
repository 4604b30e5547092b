using System;
using System.Diagnostics;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	#region WriteFamilyFunction class
	/// <summary>
	/// Base for the 0x45 write datagram; subclasses choose only the type bits put in the message
	/// identifier.
	/// </summary>
	internal abstract class WriteFamilyFunction : SimpleRequestFoMB
	{
		protected const byte REQUEST_NUMBER	= 0x45;

		protected abstract FamilyFunction GetRequestType();

		public WriteFamilyFunction(string id, IKernel kernel, ModbusProtocol protocol) : 
			base(id, kernel, protocol)
		{
		}

		#region Method WriteFamilyFunctionEncoding
		/// <summary>
		/// Builds the frame without the slave address, for the private request path that addresses
		/// the device itself.
		/// </summary>
		private byte[] WriteFamilyFunctionEncoding(FamilyFunction type, ushort senderIdentifier,
			ushort identifier, ushort startParameter, byte parametersCount, ushort[] parameters)
		{
			/*
				Byte 0 : Request number (0x45)
				Byte 1-2 : Message identifier
				Byte 3 : 0
				Byte 4-5 : Sender identifier (MSB + LSB)
				Byte 6-7 : Start parameter index (MSB + LSB)
				Byte 8 : Parameters count
				Byte 9... : Parameters list (2 bytes steps)
			*/

			// First step : generate the identifier to send.
			ushort messageIdentifier = 0;
			// Without a known type the bits stay 0, leaving a message identifier with no type.
			ushort typeApplicationBits = 0;
			switch (type)
			{
				case FamilyFunction.Family:
					typeApplicationBits = 0x0003; // 11 in binary
					break;
				case FamilyFunction.Function:
					typeApplicationBits = 0x0004; // 100 in binary
					break;
			}

			messageIdentifier |= typeApplicationBits;	// Bits 0-2
			// The 7-bit identifier goes to bits 6-12; e.g. type Function with identifier 5 gives
			// 0x0004 | 0x0140 = 0x0144. Higher bits are shifted out of the ushort.
			identifier <<= 6;
			messageIdentifier |= identifier;			// Bits 6-12

			// Length follows the array, not parametersCount; both must agree or the device sees a
			// count that does not match the data.
			byte[] toReturn	= new byte[9 + (parameters.Length * 2)];
			toReturn[0]				= REQUEST_NUMBER;
			toReturn[1]				= Utilities.GetMostSignificantByte(messageIdentifier);
			toReturn[2]				= Utilities.GetLeastSignificantByte(messageIdentifier);
			toReturn[3]				= 0;
			toReturn[4]				= Utilities.GetMostSignificantByte(senderIdentifier);
			toReturn[5]				= Utilities.GetLeastSignificantByte(senderIdentifier);
			toReturn[6]				= Utilities.GetMostSignificantByte(startParameter);
			toReturn[7]				= Utilities.GetLeastSignificantByte(startParameter);
			toReturn[8]				= parametersCount;

			int index = 9;
			foreach (ushort param in parameters)
			{
				toReturn[index]		= Utilities.GetMostSignificantByte(param);
				toReturn[index + 1]	= Utilities.GetLeastSignificantByte(param);
				index				+= 2;
			}

			return toReturn;
		}
		#endregion

		#region Method EncodeInPS3Format
		public override string EncodeInPS3Format(object[] arguments)
		{
			/*
				Request definition :
					string connectionId
					ushort senderIdentifier
					ushort identifier (7 bits)
					ushort startParameter
					byte parametersCount
					ushort[] parametersArray
					int timeout
			*/
			string connectionId			= (string)arguments[0];
			ushort senderIdentifier		= Utilities.ConvertIntoUShort(arguments[1]);
			ushort identifier			= Utilities.ConvertIntoUShort(arguments[2]);
			ushort startParameter		= Utilities.ConvertIntoUShort(arguments[3]);
			byte parametersCount		= Utilities.ConvertIntoByte(arguments[4]);
			ushort[] parameters			= (ushort[])arguments[5];
			int timeout					= (int)arguments[6];

			byte[] toSend				= WriteFamilyFunctionEncoding(GetRequestType(),
				senderIdentifier, identifier, startParameter, parametersCount, parameters);
			return ModbusProtocol.EncodePrivateRequest(connectionId, toSend, timeout);
		}
		#endregion

		#region Method DecodeFromPS3Format
		public override object[] DecodeFromPS3Format(string response)
		{
			byte[] arg = ModbusProtocol.DecodePrivateRequest(response);
			Debug.Assert(arg.Length > 1);
			
			/*
				Byte 0 : Request Number (0x45)
				Byte 4-5 : SenderIdentifier
				Byte 6 : countParameter
			*/

			object[] toReturn	= null;
			byte requestNumber	= arg[0];
			// The success reply is 7 bytes holding the sender identifier at 4-5 and the count at
			// 6.
			if (requestNumber == REQUEST_NUMBER)
			{
				Debug.Assert(arg.Length == 7);
				toReturn	= new object[3];
				toReturn[0]	= true;
				toReturn[1]	= (ushort)((arg[4] << 8) | arg[5]);
				byte payload = arg[6];
				toReturn[2] = payload;
			}
			else
			{
				toReturn	= new object[2];
				toReturn[0]	= false;
				// On failure only byte 1 is returned, after a false flag.
				toReturn[1]	= arg[1];
			}

			return toReturn;
		}
		#endregion

		#region Method EncodeInNativeFormat
		/// <summary>
		/// Same layout as the private encoding shifted by one byte for the leading slave address;
		/// the two must be kept in step.
		/// </summary>
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			/*
				Request definition :
					string connectionId
					ushort senderIdentifier
					ushort identifier (7 bits)
					ushort startParameter
					byte parametersCount
					ushort[] parametersArray
			*/
			string connectionId		= (string)arguments[0];
			ushort senderIdentifier	= Utilities.ConvertIntoUShort(arguments[1]);
			ushort identifier		= Utilities.ConvertIntoUShort(arguments[2]);
			ushort startParameter	= Utilities.ConvertIntoUShort(arguments[3]);
			byte parametersCount	= Utilities.ConvertIntoByte(arguments[4]);
			ushort[] parameters		= (ushort[])arguments[5];
			
			byte destAddress		= mbProtocol.GetMbAddress(connectionId);

			/*
				Byte 0 : destination address - factory serial line address
				Byte 1 : Request number (0x45)
				Byte 2-3 : Message identifier
				Byte 4 : 0
				Byte 5-6 : Sender identifier (MSB + LSB)
				Byte 7-8 : Start parameter index (MSB + LSB)
				Byte 9 : Parameters count
				Byte 10... : Parameters list (2 bytes steps)
			*/

			// First step : generate the identifier to send.
			ushort messageIdentifier = 0;
			ushort typeApplicationBits = 0;
			switch (GetRequestType())
			{
				case FamilyFunction.Family:
					typeApplicationBits = 0x0003; // 11 in binary
					break;
				case FamilyFunction.Function:
					typeApplicationBits = 0x0004; // 100 in binary
					break;
			}

			messageIdentifier |= typeApplicationBits;	// Bits 0-2
			identifier <<= 6;
			messageIdentifier |= identifier;			// Bits 6-12

			// Ten header bytes here against nine in the private form, because of the address byte.
			byte[] toReturn	= new byte[10 + (parameters.Length * 2)];
			toReturn[0]				= destAddress;
			toReturn[1]				= REQUEST_NUMBER;
			toReturn[2]				= Utilities.GetMostSignificantByte(messageIdentifier);
			toReturn[3]				= Utilities.GetLeastSignificantByte(messageIdentifier);
			toReturn[4]				= 0;
			toReturn[5]				= Utilities.GetMostSignificantByte(senderIdentifier);
			toReturn[6]				= Utilities.GetLeastSignificantByte(senderIdentifier);
			toReturn[7]				= Utilities.GetMostSignificantByte(startParameter);
			toReturn[8]				= Utilities.GetLeastSignificantByte(startParameter);
			toReturn[9]				= parametersCount;

			int index = 10;
			foreach (ushort param in parameters)
			{
				toReturn[index]		= Utilities.GetMostSignificantByte(param);
				toReturn[index + 1]	= Utilities.GetLeastSignificantByte(param);
				index				+= 2;
			}

			return toReturn;
		}
		#endregion

		#region Method DecodeNativeFormat
		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 1);
			
			/*
				Byte 0 : destination address - factory serial line address
				Byte 1 : Request Number (0x45)
				Byte 5-6 : Sender identifier
				Byte 7 : countParameter
			*/
			byte requestNumber = response[1];
			object[] toReturn = null;
			// Offsets are one higher than in DecodeFromPS3Format because byte 0 is the slave
			// address.
			if (requestNumber == REQUEST_NUMBER)
			{
				Debug.Assert(response.Length == 8);
				toReturn	= new object[3];
				toReturn[0]	= true;
				toReturn[1]	= (ushort)((response[5] << 8) | response[6]);
				byte payload = response[7];
				toReturn[2] = payload;
			}
			else
			{
				toReturn	= new object[2];
				toReturn[0]	= false;
				// The failure code is taken from byte 2, the byte after the function code.
				toReturn[1]	= response[2];
			}

			return toReturn;
		}
		#endregion
	}
	#endregion
}
