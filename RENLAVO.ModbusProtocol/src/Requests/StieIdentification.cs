/*
 * Builds a one-byte private identification request and turns the device's reply into manufacturer,
 * product, reference and version strings. EncodeInPS3Format stores the connection id in a field,
 * and DecodeFromPS3Format puts that id at the head of its result, so decoding relies on an earlier
 * encode on the same instance. The native-format methods throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	#region Class StieIdentification
	internal class StieIdentification : SimpleRequestFoMB
	{
		//--- Constants declaration -------------------------------------------------------------
		public const string READ_DEVICE_ID_CODE_ATT	= "readDeviceIdCode";

		/// <summary>
		/// This is the only payload byte sent. A reply whose first byte equals it is parsed as an
		/// identification, and any other first byte is parsed as an error reply.
		/// </summary>
		private const byte REQUEST_CODE				= 0x41;
		private const string REQUEST_ID				= "STIE_IDENTIFICATION";
		//------------------------------------------------------------------ End of Constants

		private string	currentConnectionId;

		public StieIdentification(IKernel kernel, ModbusProtocol protocol) :
			base(REQUEST_ID, kernel, protocol)
		{}

		public override string EncodeInPS3Format(object[] arguments)
		{
			Debug.Assert(arguments.Length == 3);

			string connectionId	= (string)arguments[0];
			byte iDCode			= Utilities.ConvertIntoByte(arguments[1]);
			int timeout			= (int)arguments[2];
			// The id is kept here because DecodeFromPS3Format receives only the response string
			// and still has to return the connection id.
			currentConnectionId = connectionId;

			byte[] arg = new byte[] { REQUEST_CODE };
			return ModbusProtocol.EncodePrivateRequest(connectionId, arg, timeout);
		}

		public override object[] DecodeFromPS3Format(string response)
		{
			byte[] arg = ModbusProtocol.DecodePrivateRequest(response);
			Debug.Assert(arg.Length > 3);

			/*
				Normal response structure :
				- IDCode					: 1 byte (0x41)
				- manufacturerName size		: 1 byte
				- manufacturerName			: size bytes
				- productName size			: 1 byte
				- productName				: size bytes
				- deviceID					: 11 bytes
				- productMajorRevisionLevel	: 1 byte
				- productMinorRevisionLevel	: 1 byte
				- serviceCodes1				: 1 byte
			*/
			
			object[] toReturn = null;
			if (arg[0] == REQUEST_CODE)
			{	
				Debug.Assert(arg.Length == 43);
				// A byte index is enough because the asserted 43-byte reply is 1 code byte, 2 size
				// bytes, 11 reference bytes and 3 trailing bytes, which leaves 26 name bytes. For
				// example, a 10-character manufacturer leaves 16 for the product.
				byte index = 1;
				byte size = arg[index++];
				string manufacturerName = "";
				// Each byte becomes one char of the same value, so the names are read as
				// single-byte text.
				for (int i = 0; i < size; i++)
					manufacturerName += ((char)arg[index++]).ToString();

				byte nameSize = arg[index++];
				string productName = "";
				for (int i = 0; i < nameSize; i++)
					productName += ((char)arg[index++]).ToString();

				string referenceName = "";
				// The reference always takes exactly 11 bytes and has no length prefix.
				for (int i = 0; i < 11; i++)
					referenceName += ((char)arg[index++]).ToString();

				byte productMajorRevisionLevel	= arg[index++];
				byte productMinorRevisionLevel	= arg[index++];
				byte serviceCodes1				= arg[index++];
				// The major revision and serviceCodes1 are joined around "IE" as two-digit hex, so
				// 0x02 and 0x0A give "02IE0A".
				string version = productMajorRevisionLevel.ToString("X2") + "IE" + serviceCodes1.ToString("X2");

				System.Diagnostics.Debug.WriteLine("Identification answer");
				System.Diagnostics.Debug.WriteLine("   Manufacturer : " + manufacturerName);
				System.Diagnostics.Debug.WriteLine("   Product Name : " + productName);
				System.Diagnostics.Debug.WriteLine("   Reference : " + referenceName);
				System.Diagnostics.Debug.WriteLine("   Version : " + version);
				
				List<string[]> buildingData = new List<string[]>();
				buildingData.Add(new string[]{"0", manufacturerName});
				buildingData.Add(new string[]{"1", productName});
				buildingData.Add(new string[]{"2", referenceName});
				buildingData.Add(new string[]{"3", version});

				// A normal reply gives seven elements: the stored connection id, the constants 1,
				// 2, 0 and 0, the entry count (4), and the key/value list.
				toReturn = new object[]{
											currentConnectionId,
											1,
											2,
											0,
											0,
											buildingData.Count,
											buildingData
										};
			}
			else
			{
			/*
				Invalid response structure :
				- reservation PDU : 2 bytes
				- exceptionCode : 1 byte
				- safetyCode : 1 byte
				- errorCode : 2 bytes
				- extendedErrorCode : 4 bytes
			*/
				Debug.Assert(arg.Length == 10);
				// Both codes are read big-endian, so bytes 0x01 0x02 give an errorCode of 258.
				ushort errorCode		= (ushort)((arg[4] << 8) | arg[5]);
				uint extendedErrorCode	= (uint)((arg[6] << 24) | (arg[7] << 16) | (arg[8] << 8) | arg[9]);
				// The error result has three elements, against seven for an identification, and
				// its first element is true.
				toReturn = new object[] { true, errorCode, extendedErrorCode };
			}
			return toReturn;
		}

		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			throw new NotSupportedException();
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			throw new NotSupportedException();
		}
	}
	#endregion
}
