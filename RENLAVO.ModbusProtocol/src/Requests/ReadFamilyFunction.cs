/*
 * Shared base for the family and function read requests on private function code 69. A subclass
 * only picks the variant through GetRequestType. That choice sets type value 1 or 2 in the low
 * bits of a 16-bit word, with the identifier shifted six bits left above it. The XML path builds a
 * nine-byte body, wraps it with ModbusProtocol.EncodePrivateRequest, and parses the unwrapped
 * reply in ReadFamilyFunctionDecoding. The native path builds the same bytes behind the slave
 * address and parses the reply in DecodeNativeFormat, one offset later. A successful result is
 * [true, sender id, count, ushort[] values].
 */
using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;


using Tools.Xml;
using Tools;


namespace RENLAVO.ModbusProtocol.Requests {
	abstract class ReadFamilyFunction : SimpleRequestFoMB
	{
		abstract protected FamilyFunction GetRequestType();

		protected const byte REQUEST_NUMBER			= 69;//0x45;
        protected ReadFamilyFunction(string id, IKernel kernel, ModbusProtocol protocolOwner)
            :
            base(id, kernel, protocolOwner)
        {
        }

		public override string EncodeInPS3Format(object[] arguments)
		{
			// The six arguments are connection id, sender id, identifier, start parameter index,
			// parameter count and timeout.
			System.Diagnostics.Debug.Assert(arguments.Length == 6);

			string			connectionId		= Utilities.ConvertIntoString(arguments[0]);
			ushort			senderId			= Utilities.ConvertIntoUShort(arguments[1]);
			ushort			identifier			= Utilities.ConvertIntoUShort(arguments[2]);
			ushort			parameterIndex		= Utilities.ConvertIntoUShort(arguments[3]);
			byte			parametersCount		= Utilities.ConvertIntoByte(arguments[4]);
			// The timeout is unboxed directly, so it must be a boxed int; any other type throws
			// InvalidCastException.
			int				timeout				= (int)arguments[5];

			byte[]			content				= this.ReadFamilyFunctionEncoding(this.GetRequestType(), senderId, identifier, parameterIndex, parametersCount);

			return ModbusProtocol.EncodePrivateRequest(connectionId, content, timeout);
		}

        public override object[] DecodeFromPS3Format(string response)
		{
			byte[]			decodeResponse			= ModbusProtocol.DecodePrivateRequest(response);

			return this.ReadFamilyFunctionDecoding(decodeResponse);

		}


        public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
            System.Diagnostics.Debug.Assert(arguments.Length == 6);

            string connectionId             = Utilities.ConvertIntoString( arguments[0] );
            ushort senderIdentifier			= Utilities.ConvertIntoUShort( arguments[1] );
			ushort identifier				= Utilities.ConvertIntoUShort( arguments[2] );
			ushort parameterIndex			= Utilities.ConvertIntoUShort( arguments[3] );
			byte parametersCount			= Utilities.ConvertIntoByte( arguments[4] );
			// timeOut is processed in CustomSyncSendPrivateFrameAndGetResponse

			ushort typeAndIdentifier					= 0x0000;
			ushort familyOrFunctionType					= 0x0000;

			// A type that matches neither case leaves the type bits at zero.
			switch(this.GetRequestType())
			{
				case FamilyFunction.Family:
					{
						familyOrFunctionType = 0x0001;

						break;
					}
				case FamilyFunction.Function:
					{
						familyOrFunctionType = 0x0002;

						break;
					}
			}

			typeAndIdentifier	|= familyOrFunctionType;

			// The compound shift keeps only 16 bits, so identifier bits above bit 9 are dropped.
			// For Family with identifier 5: 5 << 6 = 0x0140, OR 1 gives 0x0141.
			identifier <<= 6;

			typeAndIdentifier	|= identifier;

			// The frame is [0] address, [1] 69, [2..3] type-and-identifier word, [4] zero, [5..6]
			// sender id, [7..8] start index, [9] count. All words are sent high byte first.
			byte[] toBeSent		= new byte[10];
			byte activeAddress	= this.mbProtocol.GetMbAddress( connectionId );
			
			toBeSent[0]			= activeAddress;
			toBeSent[1]			= REQUEST_NUMBER;
			toBeSent[2]			= Utilities.GetMostSignificantByte(typeAndIdentifier);
			toBeSent[3]			= Utilities.GetLeastSignificantByte(typeAndIdentifier);
			toBeSent[4]			= 0x00;

			toBeSent[5]			= Utilities.GetMostSignificantByte(senderIdentifier);
			toBeSent[6]			= Utilities.GetLeastSignificantByte(senderIdentifier);

			toBeSent[7]			= Utilities.GetMostSignificantByte(parameterIndex);
			toBeSent[8]			= Utilities.GetLeastSignificantByte(parameterIndex);

			toBeSent[9]			= parametersCount;

            return toBeSent;
        }


		public override object[] DecodeNativeFormat(byte[] response)
		{
			System.Diagnostics.Debug.Assert(response.Length > 1);

			byte requestType = response[1];

            object[] ret;

			if (requestType == REQUEST_NUMBER)
			{	
				// The count is at index 7, and the reply must hold eight header bytes plus two
				// bytes per value. A count of 3 needs at least 14 bytes; anything shorter returns
				// null.
				if (response.Length < 8 || response.Length < 8 + (2 * response[7]))
				{
					return null;
				}

				ret					= new object[4];
				ret[0]				= true;
				// The sender id is rebuilt from bytes 5 and 6, high byte first.
				ret[1]				= (ushort)(((ushort)response[5] << 8) | (ushort)response[6]);
				byte numberOfValues	= response[7];
				ret[2]				= numberOfValues;
				ushort[] values		= new ushort[numberOfValues];
				ret[3]				= values;

				System.Diagnostics.Debug.Assert(response.Length == 8 + (2 * numberOfValues));

				int dataOffset = 8;
				for (int i = 0; i < numberOfValues; i++)
				{
					// Each value is two bytes, high byte first, starting at offset 8.
					values[i]	= (ushort)(((ushort)response[dataOffset] << 8) | (ushort)response[dataOffset + 1]);

					dataOffset += 2;
				}
			}
			else
			{
				// Modbus erreurs are not returned, but PhysicalLayerErrorException is raised !
				// Therefore we never get here !

				ret				= new object[2];
				ret[0]			= false;
				// The byte after the function code is returned as the failure detail.
				ret[1]			= response[2];
			}

			return ret;
		}
		

		/// <summary>
		/// This produces the same layout as the native frame without the address byte, so every
		/// field sits one index lower.
		/// </summary>
		private byte[] ReadFamilyFunctionEncoding(FamilyFunction type, ushort senderIdentifier, ushort identifier, ushort startParameter, byte parametersCount)
		{
			ushort			typeAndIdentifier			= 0x0000;
			ushort			familyOrFunctionType			= 0x0000;

			switch(type)
			{
				case FamilyFunction.Family:
					{
						familyOrFunctionType = 0x0001;

						break;
					}

				case FamilyFunction.Function:
					{
						familyOrFunctionType = 0x0002;

						break;
					}
			}

			typeAndIdentifier |= familyOrFunctionType;

			identifier <<= 6;
			typeAndIdentifier |= identifier;

			byte[]	writeFamilyRequest	= new byte[9];

			writeFamilyRequest[0]	= REQUEST_NUMBER;
			writeFamilyRequest[1]	= Utilities.GetMostSignificantByte( typeAndIdentifier );
			writeFamilyRequest[2]	= Utilities.GetLeastSignificantByte( typeAndIdentifier );
			writeFamilyRequest[3]	= 0x00;

			writeFamilyRequest[4]	= Utilities.GetMostSignificantByte( senderIdentifier );
			writeFamilyRequest[5]	= Utilities.GetLeastSignificantByte( senderIdentifier );
 
			writeFamilyRequest[6]	= Utilities.GetMostSignificantByte( startParameter );
			writeFamilyRequest[7]	= Utilities.GetLeastSignificantByte( startParameter );

			writeFamilyRequest[8]	= parametersCount;

			return writeFamilyRequest;
		}

		private object[] ReadFamilyFunctionDecoding(byte[] valuesResult)
		{
			System.Diagnostics.Debug.Assert(valuesResult.Length > 1);

			byte requestType = valuesResult[0];

            object[] applicationResponse;

            if (requestType == REQUEST_NUMBER)
            {	
				// In the unwrapped body the count is at index 6 and the values start at 7. A count
				// of 2 needs at least 11 bytes.
				if (valuesResult.Length < 7 || valuesResult.Length < 7 + (2 * valuesResult[6]))
				{
					return null;
				}

				applicationResponse					= new object[4];
				applicationResponse[0]				= true;
				// The sender id is at bytes 4 and 5 here, one less than in the native reply.
				applicationResponse[1]				= (ushort)(((ushort)valuesResult[4] << 8) | (ushort)valuesResult[5]);
				byte numberOfValues	= valuesResult[6];
				applicationResponse[2]				= numberOfValues;
				ushort[] values		= new ushort[numberOfValues];
				applicationResponse[3]				= values;

				System.Diagnostics.Debug.Assert(valuesResult.Length == 7 + (2 * numberOfValues));

				int dataOffset = 7;
				for (int i = 0; i < numberOfValues; i++)
				{
					values[i]	= (ushort)(((ushort)valuesResult[dataOffset] << 8) | (ushort)valuesResult[dataOffset + 1]);

					dataOffset += 2;
				}
			}
			else
			{
				applicationResponse				= new object[2];
				applicationResponse[0]			= false;
				// For a different function code the result is [false, byte at index 1].
				applicationResponse[1]			= valuesResult[1];
			}

			return applicationResponse;
		}
	}
}
