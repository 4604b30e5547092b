/*
 * Encodes and decodes Modbus function 0x08 (diagnostics) with a 16-bit subfunction and a data
 * string. The XML path writes the subfunction as four hex digits and reads back the id, the
 * subfunction and optional data. The native path builds address, function, subfunction (high byte
 * first) and the data bytes. It stores the connection id and data length so the reply can be
 * checked and labelled. A native decode therefore relies on the encode that came before it on the
 * same instance.
 */
using System;
using System.Text;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

using RENLAVO.ProtMgr.Communication;

using ArchitectureLayer.Architecture;

namespace RENLAVO.ModbusProtocol.Requests
{
    internal class Diagnostics : SimpleRequestFoMB
    {
        public const string REQUEST_ID = "DIAGNOSTICS";
        private const byte REQUEST_CODE = 0x08;

        private string currentConnectionId;
        private int dataLength;

        public Diagnostics(IKernel kernel, ModbusProtocol protocol)
            : base(Diagnostics.REQUEST_ID, kernel, protocol)
        { }

        public override string EncodeInPS3Format(object[] arguments)
        {
            // The four arguments are connection id, subfunction, data string and timeout, in that
            // order.
            Debug.Assert(arguments.Length == 4);

            XmlElement root = Utilities.CreateRootXmlElement("MBDiagnosticsRequest");

            this.currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
            ushort subFunction = Utilities.ConvertIntoUShort(arguments[1]);
            string data = Utilities.ConvertIntoString(arguments[2]);
            int timeout = Utilities.ConvertIntoInt(arguments[3]);

            root.SetAttribute("communicationId", this.currentConnectionId);
            // The format "X4" writes subfunction 10 as "000A", which is the hex form that
            // DecodeFromPS3Format parses back.
            root.SetAttribute("subFunction", subFunction.ToString("X4"));
            root.SetAttribute("data", data);
            root.SetAttribute("timeOut", timeout.ToString());

            return root.OwnerDocument.InnerXml;
        }

        public override object[] DecodeFromPS3Format(string response)
        {
            string schemaConnect = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBDiagnosticsResponse.xsd");
            string schemaError = this.kernel.GetFullAbsoluteDataPath(null, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\External\Comm\59629a40-285f-11db-a98b-0800200c9a66\MBErrorResponse.xsd");

            XmlNode root = Utilities.GetRootNodeFromXmlBuffer(kernel, response, schemaConnect, schemaError);

            string responseCommunicationId = root.Attributes["communicationId"].Value;
            string responseSubFunction = root.Attributes["subFunction"].Value;
            // The subfunction is parsed as hex, so "000A" becomes 10.
            ushort responseSubFunctionNumber = UInt16.Parse(responseSubFunction, NumberStyles.HexNumber);
            XmlAttribute dataAttribute = root.Attributes["data"];

            string responseData;
            if (dataAttribute != null)
            {
                responseData = dataAttribute.Value;

                // When the data attribute is present it is converted to bytes and written out
                // again as a hex string. When it is absent the result is an empty string.
                byte[] responseValueStream = Utilities.GetBytes(responseData);
                responseData = Utilities.ConvertBytesTabToStringHex(responseValueStream);
            }
            else
            {
                responseData = string.Empty;
            }

            return new object[] { responseCommunicationId, responseSubFunctionNumber, responseData };
        }

        public override byte[] EncodeInNativeFormat(params System.Object[] arguments)
        {
            this.currentConnectionId = Utilities.ConvertIntoString(arguments[0]);
            ushort subFunction = Utilities.ConvertIntoUShort(arguments[1]);
            string data = Utilities.ConvertIntoString(arguments[2]);
            Utilities.ConvertIntoInt(arguments[3]);

            byte[] binData = Utilities.GetBytes(data);

            byte activeAddress = this.mbProtocol.GetMbAddress(this.currentConnectionId);
            // The frame is four header bytes plus the data. Two data bytes give a six-byte frame.
            byte[] toBeSent = new byte[4 + binData.Length];

            toBeSent[0] = activeAddress;
            toBeSent[1] = REQUEST_CODE;
            // The subfunction is split high byte first, so 0x0001 is sent as 0x00, 0x01.
            toBeSent[2] = Utilities.GetMostSignificantByte(subFunction);
            toBeSent[3] = Utilities.GetLeastSignificantByte(subFunction);

            Array.Copy(binData, 0, toBeSent, 4, binData.Length);

            // The length is kept because a good reply echoes the request and must be exactly this
            // many data bytes plus four.
            this.dataLength = binData.Length;

            return toBeSent;
        }

        public override object[] DecodeNativeFormat(byte[] response)
        {
            Debug.Assert(response.Length > 1);

            byte activeCode = response[1];

            object[] parameters = null;

            if (activeCode == REQUEST_CODE)
            {
                // A reply of any other length leaves parameters null, and null is returned.
                if (response.Length == this.dataLength + 4)
                {
                    // This rebuilds the subfunction from bytes 2 and 3, high byte first.
                    ushort subFunction = (ushort)(((ushort)response[2] << 8) | (ushort)response[3]);

                    byte[] data = new byte[this.dataLength];
                    Array.Copy(response, 4, data, 0, this.dataLength);

                    string stringInHex = Utilities.ConvertBytesTabToStringHex(data);

                    parameters = new object[] { this.currentConnectionId, subFunction, stringInHex };
                }
            }
            else
            {
                // When the function code differs, the function byte and the byte after it are
                // returned as a two-element array.
                parameters = new object[] { response[1], response[2] };
            }

            return parameters;
        }
    }
}
