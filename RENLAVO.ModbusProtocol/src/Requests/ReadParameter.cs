/*
 * Reads Modbus holding registers with function 0x03. The XML path writes the connection id, start
 * address, quantity and timeout, then reads the connection id and value attributes back from the
 * schema-checked reply. The native path sends address, function, start and quantity, each word
 * high byte first. It returns the register bytes as a hex string, paired with the connection id
 * stored at encode time.
 */
using System.Text;
using System.Diagnostics;
using System.Xml;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

using Tools.Xml;


namespace RENLAVO.ModbusProtocol.Requests
{
	class ReadParameter : SimpleRequestFoMB
	{
		private const byte			REQUEST_CODE = 0x03;

		private const string		REQUEST_ID = "READ_PARAMETER";

		private string				currentConnectionId;

		public ReadParameter( IKernel kernel, ModbusProtocol protocol )
			:
			base(ReadParameter.REQUEST_ID, kernel, protocol)
		{}

		public override string EncodeInPS3Format(object[] arguments)
		{
			string connectionId		= Utilities.ConvertIntoString(arguments[0]);
			ushort startAddress		= Utilities.ConvertIntoUShort(arguments[1]);
			ushort quantity			= Utilities.ConvertIntoUShort(arguments[2]);
			int timeout				= Utilities.ConvertIntoInt(arguments[3]);

            StringBuilder response = new StringBuilder();

            // The request element is written straight into the StringBuilder, which is returned
            // once the buffer is closed.
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, response);

            Tools.Xml.Writing.StartBuffer(writer, "MBReadHoldingRegistersRequest");
            writer.WriteAttributeString("connectionId", connectionId);
			writer.WriteAttributeString("startAddress",  startAddress.ToString());
            writer.WriteAttributeString("quantity", quantity.ToString());
			writer.WriteAttributeString("timeOut",  timeout.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            return response.ToString();
		}

		public override object[] DecodeFromPS3Format(string response)
		{
			// A null or empty reply gives null, not an empty array.
			if ((response == null) || (response.Length == 0))
			{
				return null;
			}

			string schemaReadParam = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBReadHoldingRegistersResponse.xsd");

			// Treatment of the provided response by the modbus layer
            System.Xml.XmlReaderSettings settingsReadParam = this.kernel.FilesManager.BuildXmlReaderSettings(schemaReadParam, null);

			System.IO.StringReader strReadParam = new System.IO.StringReader(response);
			XmlReader xmlReaderReadParam = XmlReader.Create(strReadParam, settingsReadParam);
			// Both attributes are read from the response element. XmlReader.GetAttribute returns
			// null for a missing attribute, and that null is passed on.
			xmlReaderReadParam.ReadToFollowing("MBReadHoldingRegistersResponse");

            string responseConnectionId = xmlReaderReadParam.GetAttribute("connectionId");

            string encodedValue = xmlReaderReadParam.GetAttribute("value");

            return new object[] { responseConnectionId, encodedValue };
		}

		public override byte[] EncodeInNativeFormat(params object[] arguments)
		{
			this.currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
			ushort startAddress		 = Utilities.ConvertIntoUShort(arguments[1]);
			ushort quantity			 = Utilities.ConvertIntoUShort(arguments[2]);

			byte activeAddress			= this.mbProtocol.GetMbAddress(this.currentConnectionId);

			// For start 100 and quantity 2 the frame is addr, 03, 00, 64, 00, 02.
			byte[] toBeSent		= new byte[6];

			toBeSent[0] = activeAddress;
			toBeSent[1] = ReadParameter.REQUEST_CODE;
			toBeSent[2] = Utilities.GetMostSignificantByte (startAddress);
			toBeSent[3] = Utilities.GetLeastSignificantByte(startAddress);
			toBeSent[4] = Utilities.GetMostSignificantByte (quantity);
			toBeSent[5] = Utilities.GetLeastSignificantByte(quantity);

			return toBeSent;
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 1);

			byte activeCode = response[1];

            object[] parameters = null;

			if (activeCode == REQUEST_CODE)
			{
				parameters = new object[2];

				// Byte 2 is the byte count that follows, two per register, so two registers give
				// 4.
				ushort length = response[2];

				// A reply shorter than the three header bytes plus the count gives null. Extra
				// trailing bytes are ignored.
				if (response.Length < 3 + length)
				{
					return null;
				}

				byte[] regs = new byte[length];
				int index = 3;
				
				for (int i = 0 ; i < length ; i++, index ++)
				{
					regs[i] = response[index];
				}
				
				// The register bytes go out as one hex string, in the order they arrived.
				string result = Utilities.ConvertBytesTabToStringHex(regs);
				
				parameters[0] = this.currentConnectionId;
				parameters[1] = result;
			}
			else
			{
				// A reply with a different function code gives an empty array.
				parameters = new object[0];
			}

			return parameters;
		}
	}
}
