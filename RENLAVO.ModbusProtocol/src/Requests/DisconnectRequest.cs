/*
 * Handles the disconnect exchange. It sends no native frame: encoding removes the connection id
 * from the owning protocol, tells the protocol it has disconnected and returns null. The id is
 * kept so that the overridden DecodeFromNativeFormat can hand it back without the base class
 * checking the frame. The XML path builds a request with the id and a timeout, and on a non-empty
 * reply it removes the id the reply names.
 */
using System;
using System.Diagnostics;
using System.Xml;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
	internal class DisconnectRequest : SimpleRequestFoMB
	{
		const string REQUEST_ID = "Disconnect";
		
		private string				currentConnectionId;
		
		public DisconnectRequest(ModbusProtocol owner, IKernel kernel)
			:
			base( DisconnectRequest.REQUEST_ID, kernel, owner )
		{
			// The id starts empty, so a native decode before any encode returns "".
			currentConnectionId = "";
		}


		public override byte[] EncodeInNativeFormat(params System.Object[] arguments)
		{
			this.currentConnectionId = Utilities.ConvertIntoString(arguments[0]);


			Debug.Assert(this.currentConnectionId != null);
			Debug.Assert(this.currentConnectionId != string.Empty);

			// Removal and notification happen while encoding, before any reply could arrive.
			this.mbProtocol.RemoveConnectionId(this.currentConnectionId);
			this.mbProtocol.OnDisconnectedWhenEncapsulated();

			// A null frame means there are no bytes to send.
			return null;
			
		}

		/// <summary>
		/// This override skips the base check, so a null or short reply does not record an error.
		/// It always returns the stored id.
		/// </summary>
		public  override object[] DecodeFromNativeFormat(byte[] response)
		{
			return new object[]{this.currentConnectionId};
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			return null;
		}
		
		public  override string EncodeInPS3Format(object[] arguments)
		{
            XmlElement root = Utilities.CreateRootXmlElement("MBDisconnectRequest");

            string connectionId = Utilities.ConvertIntoString(arguments[0]);
            int		timeout		= Utilities.ConvertIntoInt(arguments[1]);
			
            root.SetAttribute("connectionId", connectionId);
			root.SetAttribute("timeOut",  timeout.ToString());

			return root.OwnerDocument.InnerXml;
		}

        public override object[] DecodeFromPS3Format(string response)
		{
			string connectionId;

			// A null or empty reply removes nothing and returns an empty id.
			if ((response != string.Empty) && (response != null))
			{
                string schemaConnect = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBDisconnectResponse.xsd");
                string schemaError = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBErrorResponse.xsd");
                
                XmlNode root = Utilities.GetRootNodeFromXmlBuffer(kernel, response, schemaConnect, schemaError);

				connectionId = root.Attributes["connectionId"].Value;

				this.mbProtocol.RemoveConnectionId(connectionId);
			}
			else
			{
				connectionId = string.Empty;
			}

            return new object[] { connectionId };
		}
	}
}
