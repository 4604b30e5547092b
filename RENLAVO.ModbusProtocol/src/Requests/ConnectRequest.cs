/*
 * Builds the connect exchange in two forms and parses the replies. The native form is a Modbus
 * frame that reads one holding register: slave address, function 0x03, start register 0, quantity
 * 1. The XML form is a request element that carries the address and a timeout. Both decoders
 * register a connection id with the owning protocol under the address stored by the last encode,
 * so each decode must follow its own encode on the same instance.
 */
using System;
using System.Diagnostics;
using System.Xml;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;


namespace RENLAVO.ModbusProtocol.Requests
{
	internal class ConnectRequest : SimpleRequestFoMB
	{
		const string REQUEST_ID = "Connect";
		const byte READ_REQUEST_ID = 0x03;

		private string  currentConnectionId;
		private byte	currentModbusAddress;

		public ConnectRequest(IKernel kernel, ModbusProtocol owner)
			:
			base(ConnectRequest.REQUEST_ID, kernel, owner)
		{
			currentModbusAddress = 0x00;
		}

		public override byte[] EncodeInNativeFormat(params System.Object[] arguments)
		{
			// A new GUID is made on every native encode, but it becomes a registered connection
			// only if the reply echoes function 0x03.
			this.currentConnectionId	= System.Guid.NewGuid().ToString();
			this.currentModbusAddress	= Utilities.ConvertIntoByte(arguments[0]);

			// The frame is address, function 3, start 0x0000 and quantity 0x0001. For address 5 it
			// is 05 03 00 00 00 01.
			byte[] toBeSent = { this.currentModbusAddress, ConnectRequest.READ_REQUEST_ID, 0x00, 0x00, 0x00, 0x01 };
			
			return toBeSent;
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 1);

			object[] parameters = null;

			// The base class has already turned away exception replies and replies of two bytes or
			// fewer, so only the echoed function code is checked here.
			if (response[1] == ConnectRequest.READ_REQUEST_ID)
			{
				this.mbProtocol.AddConnectionId((string)this.currentConnectionId, this.currentModbusAddress);

				parameters = new object[] { this.currentConnectionId };
			}
			else
			{
				// A reply with a different function code registers nothing and gives an empty
				// array.
				parameters = new object[0];
			}

			return parameters;
		}


		public override string EncodeInPS3Format(object[] arguments)
		{
            XmlElement root = Utilities.CreateRootXmlElement("MBConnectRequest");

			byte address	= Utilities.ConvertIntoByte(arguments[0]);
			
            // The address is stored because the XML reply only returns an id, and
            // DecodeFromPS3Format binds that id to this address.
            this.currentModbusAddress		= address;

			int timeout	= Utilities.ConvertIntoInt(arguments[1]);

			root.SetAttribute("address",  address.ToString());
			root.SetAttribute("timeOut",  timeout.ToString());

			return root.OwnerDocument.InnerXml;
		}

		public override object[] DecodeFromPS3Format(string response)
		{
			string connectionId;

			// A null or empty reply gives a one-element array holding an empty id, and nothing is
			// registered.
			if ((response != string.Empty) && (response != null))
			{
                string schemaConnect = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBConnectResponse.xsd");
                string schemaError = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBErrorResponse.xsd");

                XmlNode root = Utilities.GetRootNodeFromXmlBuffer(kernel, response, schemaConnect, schemaError);
				
				connectionId = root.Attributes["connectionId"].Value;

				Debug.Assert(connectionId != null);
				Debug.Assert(connectionId != string.Empty);

				this.mbProtocol.AddConnectionId(connectionId, this.currentModbusAddress);
			}
			else
			{
				connectionId = string.Empty;

			}

            return new object[] { connectionId };
		}
	}
}
