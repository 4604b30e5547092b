/*
 * Implements Modbus Read Device Identification, function 43 with MEI type 0x0E. The request
 * carries the read device code and starts from object 0. The XML path sends the request as an
 * element and reads the reply attributes and IdentificationObject children. The native path walks
 * the raw list of objects. Both return seven elements: connection id, read device code, conformity
 * level, more follows, next object id, object count and a list of [id, value] string pairs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.Xml;
using System.IO;

using RENLAVO.ProtMgr.Communication;
using RENLAVO.ModbusProtocol;
using ArchitectureLayer.Architecture;
using ArchitectureLayer;

using Tools.Xml;
using Tools;


namespace RENLAVO.ModbusProtocol.Requests
{
	class ZallanexIdentification : SimpleRequestFoMB
    {
        public const string READ_DEVICE_ID_CODE_ATT = "readDeviceIdCode";

		private const byte	    REQUEST_CODE = 43; //0x2B;
		private const byte	    Device_Identification_Code = 0x0E;
		private const string	REQUEST_ID = "ZALLANEX_IDENTIFICATION";

		private string			currentConnectionId;

		public ZallanexIdentification( IKernel kernel, ModbusProtocol protocol )
			:
			base(REQUEST_ID, kernel, protocol)
		{}

		public override string EncodeInPS3Format(object[] arguments)
		{
			Debug.Assert(arguments.Length == 3);

			string connectionId		    = Utilities.ConvertIntoString(arguments[0]);
			byte readDeviceCode			= Utilities.ConvertIntoByte(arguments[1]);
			// The starting object id is fixed at "00", as the native frame fixes byte 4 at zero.
			string objectId			    = "00";
            int timeout                 = Utilities.ConvertIntoInt(arguments[2]);

            StringBuilder response = new StringBuilder();

            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, response);

            Tools.Xml.Writing.StartBuffer(writer, "MBReadDeviceIdentificationRequest");
            writer.WriteAttributeString("connectionId", connectionId);
            writer.WriteAttributeString("readDeviceCode", readDeviceCode.ToString());
            writer.WriteAttributeString("objectId", objectId);
            writer.WriteAttributeString("timeOut", timeout.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            return response.ToString();
		}

        public override object[] DecodeFromPS3Format(string response)
		{
            object[] responseVector = null;

            string schemaReadId = null;

            schemaReadId = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBReadDeviceIdentificationResponse.xsd");

            // Treatement of the provided response by the modbus layer
            System.Xml.XmlReaderSettings settingsReadId = this.kernel.FilesManager.BuildXmlReaderSettings(schemaReadId, null);

			System.IO.StringReader strReadId = new System.IO.StringReader(response);
			XmlReader xmlReaderReadId = XmlReader.Create(strReadId, settingsReadId);

            // Any exception while reading, including a schema failure, is caught here and leaves
            // the result null.
            try
            {
                xmlReaderReadId.ReadToFollowing("MBReadDeviceIdentificationResponse");

                string responseConnectionId = xmlReaderReadId.GetAttribute("connectionId");

                string responseReadDeviceIdCodeStr = xmlReaderReadId.GetAttribute(READ_DEVICE_ID_CODE_ATT);
                byte responseReadDeviceIdCode = Utilities.ConvertIntoByte(responseReadDeviceIdCodeStr);

                string conformityLevelStr = xmlReaderReadId.GetAttribute("conformityLevel");
                byte conformityLevel = Utilities.ConvertIntoByte(conformityLevelStr);

                string moreFollowsStr = xmlReaderReadId.GetAttribute("moreFollows");
                bool moreFollows = false;
                // Only the exact text "1" counts as true.
                if (moreFollowsStr == "1")
                {
                    moreFollows = true;
                }

                string nextObjectId = xmlReaderReadId.GetAttribute("nextObjectId");

                string numberOfObjectsStr = xmlReaderReadId.GetAttribute("numberOfObjects");
                byte numberOfObjects = Utilities.ConvertIntoByte(numberOfObjectsStr);

                List<string[]> identificationObjects = new List<string[]>();

                // Every later IdentificationObject start element adds one pair, and its
                // objectValue text goes through ConvertBytesTabToString.
                while (xmlReaderReadId.Read())
                {
                    if (xmlReaderReadId.IsStartElement() && xmlReaderReadId.Name == "IdentificationObject")
                    {
                        string[] objs = new string[2];
                        objs[0] = xmlReaderReadId.GetAttribute("objectId");
                        string strData = xmlReaderReadId.GetAttribute("objectValue");
                        objs[1] = Utilities.ConvertBytesTabToString(strData);
                        identificationObjects.Add(objs);
                    }
                }

                // Element 5 is the count reported by the reply, not the number of objects actually
                // collected.
                responseVector = new object[7];

                responseVector[0] = responseConnectionId;
                responseVector[1] = responseReadDeviceIdCode;
                responseVector[2] = conformityLevel;
                responseVector[3] = moreFollows;
                responseVector[4] = nextObjectId;
                responseVector[5] = numberOfObjects;
                responseVector[6] = identificationObjects;
            }
            catch
            {
                Debug.WriteLine("Modbus Response ZallanexIdentification buffer is not valid");
            }
            return responseVector;
		}
		
		public override byte[] EncodeInNativeFormat(params System.Object[] arguments)
		{
			Debug.Assert(arguments.Length == 3);

			this.currentConnectionId	= Utilities.ConvertIntoString(arguments[0]);
			byte readDeviceCode         = Utilities.ConvertIntoByte(arguments[1]);

			byte activeAddress			= this.mbProtocol.GetMbAddress(this.currentConnectionId);

			byte[] toBeSent		= new byte[5];

			// The frame is address, 43, 0x0E, read device code, object id 0.
			toBeSent[0] = activeAddress;
			toBeSent[1] = REQUEST_CODE;
			toBeSent[2] = Device_Identification_Code;
			toBeSent[3] = readDeviceCode;
			toBeSent[4] = 0x00;

			return toBeSent;
		}

		public override object[] DecodeNativeFormat(byte[] response)
		{
			Debug.Assert(response.Length > 7);

			// With Debug.Assert compiled out, a reply of eight bytes or fewer still returns null
			// here.
			if (response.Length <= 7)
			{
				return null;
			}

			object[] parameters = null;
			byte activeCode = response[1];
			if (activeCode == REQUEST_CODE)
			{
				// The reply layout is [0] address, [1] 43, [2] MEI type, [3] read device code, [4]
				// conformity level, [5] more follows, [6] next object id, [7] object count. The
				// objects follow from byte 8, each as id, length, value.
				byte result = response[3];
				byte conformityLevel   = response[4];
                // Convert.ToBoolean treats any nonzero byte as true.
                bool moreFollows = Convert.ToBoolean(response[5]);
				
				byte[] dataTab	= new byte[1];
                dataTab[0] = response[6];

				// The next object id becomes a one-byte hex string.
				string nextObjId   = Utilities.ConvertBytesTabToStringHex(dataTab);

				byte objNumber = response[7];
				int idIndex	   = 8;
				int sizeIndex  = 9;
				int dataIndex  = 10;

				byte[] id	  = new byte[1];
				byte objSize;
				List<string[]> objData = new List<string[]>((int)objNumber);

				byte[] data	   = null;

				for(byte i = 0; i < objNumber; i++)
				{
					// If the list ends before an object's length byte, the whole reply is rejected
					// with null.
					if (sizeIndex >= response.Length)
					{
						return null;
					}

					id[0] = response[idIndex];
					objSize = response[sizeIndex];

					// An object whose value runs past the end of the reply also gives null.
					if (dataIndex + objSize > response.Length)
					{
						return null;
					}

					data = new byte[Convert.ToInt16(objSize)];
					Array.Copy(response, dataIndex, data, 0, objSize);
                    string[] identificationObject = new string[2];
					identificationObject[0] = Utilities.ConvertBytesTabToStringHex(id);
                    // The value bytes are written as hex and then passed through
                    // ConvertBytesTabToString, the same helper the XML path uses on objectValue.
                    identificationObject[1] = Utilities.ConvertBytesTabToStringHex(data);
                    identificationObject[1] = Utilities.ConvertBytesTabToString(identificationObject[1]);

                    objData.Add(identificationObject);

					// Each step skips the id byte, the length byte and the value. An object at 8
					// with length 5 holds its data at 10 to 14, so the next id is at 15, its
					// length at 16 and its data from 17.
					idIndex	 += objSize + 2;
					sizeIndex += objSize + 2;
					dataIndex = sizeIndex + 1;
				}

                parameters = new object[] { this.currentConnectionId, result, conformityLevel, moreFollows, nextObjId, objNumber, objData };
            }
			else
			{
                // Modbus erreurs are not returned, but PhysicalLayerErrorException is raised !
                // Therefore we never get here !
			}

			// When the function code is not 43, parameters is still null and null is returned.
			return parameters;
		}
	}
}
