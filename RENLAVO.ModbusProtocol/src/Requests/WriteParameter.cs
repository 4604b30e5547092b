/*
 * Writes one holding register, either as an XML request with connection id, address, hex value and
 * timeout, or as a raw 6-byte function 0x06 frame. The PS3 decode returns only communicationId
 * from a reply that validates against the success or error schema. The native decode returns the
 * connection id stored by the last encode on this instance when the function code matches, and an
 * empty array otherwise.
 */
using System.Xml;
using System.Diagnostics;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	#region WriteParameter
	/// <summary>
	/// A request for Write Single Holding Register (Function 0x06).
	/// Ref: Technical Specification of a Modbus Industrial Communication System Version 200.012
	/// Chapter 9.9
	/// </summary>
	internal class WriteParameter : SimpleRequestFoMB
	{
		public const string REQUEST_ID				= "WRITE_PARAMETER";
		private const byte REQUEST_CODE				= 0x06;

		private string	currentConnectionId;

		public WriteParameter(IKernel kernel, ModbusProtocol protocol) : 
			base(REQUEST_ID, kernel, protocol)
		{}

		#region Method EncodeInPS3Format
		public override string EncodeInPS3Format(object[] arguments)
		{
			/*
				Request definition :
					arguments[0] : connection Id
					arguments[1] : address (ushort)
					arguments[2] : value (string, Hex presentation)
					arguments[3] : timeout
				*/
			Debug.Assert(arguments.Length == 4);

			XmlElement root = Utilities.CreateRootXmlElement("MBWriteSingleRegisterRequest");
			currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
			ushort address = Utilities.ConvertIntoUShort(arguments[1]);
			string values = Utilities.ConvertIntoString(arguments[2]);
			int timeout = Utilities.ConvertIntoInt(arguments[3]);

			root.SetAttribute("communicationId", currentConnectionId);
			root.SetAttribute("address", address.ToString());
			// The value string is copied unchanged, so the receiver sees the hex text as the
			// caller gave it.
			root.SetAttribute("value", values);
			root.SetAttribute("timeOut", timeout.ToString());

			return root.OwnerDocument.InnerXml;
		}
		#endregion

		#region Method DecodeFromPS3Format
		public override object[] DecodeFromPS3Format(string response)
		{
			string successResponseSchemaPath = kernel.GetFullAbsoluteDataPath(null,
				@".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBWriteSingleRegisterResponse.xsd");
			string errorResponseSchemaPath = kernel.GetFullAbsoluteDataPath(null,
				@".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBErrorResponse.xsd");

			XmlNode root = Utilities.GetRootNodeFromXmlBuffer(kernel, response,
				new string[] { successResponseSchemaPath, errorResponseSchemaPath });
			// If communicationId is missing, the indexer returns null and reading Value throws.
			string connectionId = root.Attributes["communicationId"].Value;
			return new object[] { connectionId };
		}
		#endregion
		
		#region Method EncodeInNativeFormat
		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			/*
				Request definition :
					arguments[0] : connectionId	(string)
					arguments[1] : address		(ushort)
					arguments[2] : value		(string, Hex presentation)
			*/
			currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
			ushort address		= Utilities.ConvertIntoUShort(arguments[1]);

			byte destAddress = mbProtocol.GetMbAddress(currentConnectionId);
			// The frame is address, function code, address hi/lo and value hi/lo.
			byte[] mbReqBytes = new byte[6];

			mbReqBytes[0] = destAddress;
			mbReqBytes[1] = REQUEST_CODE;
			mbReqBytes[2] = Utilities.GetMostSignificantByte(address);
			mbReqBytes[3] = Utilities.GetLeastSignificantByte(address);
            // The text is parsed as hex, so "1A2F" gives 0x1A2F and the bytes 0x1A, 0x2F. Non-hex
            // text throws FormatException, and anything above FFFF throws OverflowException.
            ushort value = ushort.Parse((string)arguments[2], System.Globalization.NumberStyles.HexNumber);
			mbReqBytes[4] = Utilities.GetMostSignificantByte(value);
			mbReqBytes[5] = Utilities.GetLeastSignificantByte(value);

			return mbReqBytes;
		}

		#endregion

		#region Method DecodeNativeFormat
		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 1);
			byte requestNumber = response[1];
			object[] toReturn = null;

			// Any reply whose byte 1 is 0x06 counts as success. The echoed address and value are
			// not compared with what was sent.
			if (requestNumber == REQUEST_CODE)
			{
				toReturn = new object[] { currentConnectionId };
			}
			else
			{
				// The empty array marks failure, and no exception code is taken from the reply.
				toReturn = new object[0];
			}

			return toReturn;
		}
		#endregion
	}
	#endregion
}
