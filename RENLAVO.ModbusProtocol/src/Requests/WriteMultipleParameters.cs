/*
 * Writes a run of consecutive holding registers over two paths. The PS3 path puts connection id,
 * start address, values and timeout in attributes of one XML element and reads only
 * communicationId back from a reply validated against success and error schemas. The native path
 * builds a raw function 0x10 frame and parses the reply's echoed start address and quantity. Both
 * encoders store the connection id in a field that DecodeNativeFormat returns later, so decoding
 * depends on a preceding encode on the same instance.
 */
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	#region WriteMultipleParameters
	/// <summary>
	/// A request for Write Multiple Holding Register (Function 0x10).
	/// Ref: Technical Specification of a Modbus Industrial Communication System Version 200.012
	/// Chapter 9.10
	/// </summary>
	internal class WriteMultipleParameters : SimpleRequestFoMB
	{
		public const string REQUEST_ID	= "WRITE_MULTIPLE_PARAMETERS";
		private const byte REQUEST_CODE = 0x10;

		private string currentConnectionId;

		public WriteMultipleParameters(IKernel kernel, ModbusProtocol protocol) :
			base(REQUEST_ID, kernel, protocol)
		{}

		#region Method EncodeInPS3Format
		public override string EncodeInPS3Format(object[] arguments)
		{
			/*
				Request definition :
					arguments[0] : connection Id
					arguments[1] : startAddress (ushort)
					arguments[2] : values (IList<string>)
					arguments[3] : timeout
			*/
			Debug.Assert(arguments.Length == 4);

			XmlElement root			= Utilities.CreateRootXmlElement("MBWriteMultipleRegistersRequest");
			currentConnectionId		= Utilities.ConvertIntoString(arguments[0]);
			ushort startAddress		= Utilities.ConvertIntoUShort(arguments[1]);
			IList<string> values	= (IList<string>)arguments[2];
			// The whole value list becomes one attribute string.
			string valueString		= Utilities.ConvertStringValuesIntoUShort(values);
			int timeout				= Utilities.ConvertIntoInt(arguments[3]);

			root.SetAttribute("communicationId", currentConnectionId);
			root.SetAttribute("startAddress", startAddress.ToString());
			root.SetAttribute("value", valueString);
            root.SetAttribute("timeOut", timeout.ToString());

			// The whole owning XmlDocument is serialized, not only the element.
			return root.OwnerDocument.InnerXml;
		}
		#endregion

		#region Method DecodeFromPS3Format
		public override object[] DecodeFromPS3Format(string response)
		{
			// Passing both schemas lets either a success or an error reply validate. The result is
			// the communicationId in both cases.
			string successResponseSchemaPath = kernel.GetFullAbsoluteDataPath(null,
				@".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBWriteMultipleRegistersResponse.xsd");
			string errorResponseSchemaPath = kernel.GetFullAbsoluteDataPath(null,
				@".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBErrorResponse.xsd");

			XmlNode root = Utilities.GetRootNodeFromXmlBuffer(kernel, response,
				new string[] { successResponseSchemaPath, errorResponseSchemaPath });
			// A reply without communicationId makes the indexer return null, and reading Value
			// then throws.
			string connectionId = root.Attributes["communicationId"].Value;
			return new object[] { connectionId };
		}
		#endregion
		
		#region Method EncodeInNativeFormat
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			/*
				Request definition :
					arguments[0] : connection Id
					arguments[1] : startAddress (ushort)
					arguments[2] : values (IList<string>)
			*/
			
			currentConnectionId			= Utilities.ConvertIntoString(arguments[0]);
			ushort startAddress			= Utilities.ConvertIntoUShort(arguments[1]);
			IList<string> values		= (IList<string>)arguments[2];

			byte destAddress = mbProtocol.GetMbAddress(currentConnectionId);

			// The frame is 7 header bytes (address, function, start hi/lo, count hi/lo, byte
			// count) plus two bytes per register. Three values give 13 bytes with a byte count of
			// 6.
			byte[] mbReqBytes = new byte[7 + (values.Count * 2)];
			mbReqBytes[0] = destAddress;
			mbReqBytes[1] = REQUEST_CODE;
			mbReqBytes[2] = Utilities.GetMostSignificantByte(startAddress);
			mbReqBytes[3] = Utilities.GetLeastSignificantByte(startAddress);
			mbReqBytes[4] = Utilities.GetMostSignificantByte((ushort)values.Count);
			mbReqBytes[5] = Utilities.GetLeastSignificantByte((ushort)values.Count);
			// The byte count is twice the register count and is cast to one byte for position 6.
			ushort quantity				= (ushort)(values.Count * 2);
			mbReqBytes[6] = (byte)quantity;
			byte index					= 7;
			byte[] valuesTab			= Utilities.ConvertStringsIntoBytesTab(values);
			// The register bytes start right after the 7-byte header and fill the two bytes per
			// value reserved above.
			System.Array.Copy(valuesTab, 0, mbReqBytes,index, valuesTab.Length);
			
			return mbReqBytes;
		}
		
		#endregion

		#region Method DecodeNativeFormat
		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 1);
			byte requestNumber = response[1];
			object[] toReturn = null;

			if (requestNumber == REQUEST_CODE)
			{
				// Only a 6-byte echo (address, function, start, quantity) is decoded. A reply with
				// the right function code but another length returns null.
				if (response.Length == 6)
				{
					ushort index	= (ushort)((response[2] << 8) | response[3]);
					ushort quantity	= (ushort)((response[4] << 8) | response[5]);

					toReturn = new object[] { currentConnectionId, index, quantity };
				}
			}
			else
			{
				// In a Modbus exception reply, byte 1 is the function code with its high bit set
				// and byte 2 is the exception code. Both are returned as they are.
				toReturn = new object[] { response[1], response[2] };
			}

			return toReturn;
		}
		#endregion
	}
	#endregion
}
