/*
 * Gathers CANopen parameter values from every sub-device of a system device and returns them as
 * XML text. The request XML lists Param elements with index and subIndex attributes, and each
 * becomes a CANopenParameter preset to "0" in one shared dictionary. That dictionary is handed to
 * each sub-device's GetParameters service, which overwrites the values it knows, so a later
 * sub-device wins for keys several hold. The filled entries are then written into a
 * GetParametersRet buffer.
 */
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Diagnostics;

using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;

using Tools.Collection;
using Tools.Xml;


namespace DefaultServiceCANopen
{
    public class SystemGetParameters : ParametersIndex
    {
        public SystemGetParameters(IServiceOwner owner) : base("SystemGetParameters", owner) { }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            object[] ret = null;

            Debug.Assert(arguments != null, "DefaultServiceCANopen : SystemGetParameters is called with null as parameter.");
            Debug.Assert(arguments.Length == 1, "DefaultServiceCANopen : SystemGetParameters is not called with 1 parameter.");
            
            this.deviceOwner = (SystemDeviceBrick)this.owner;
            if (deviceOwner.SubDevices == null || deviceOwner.SubDevices.Count == 0)
            {
                // With no sub-devices, the result is a one-element array holding null, not an XML
                // buffer.
                ret = new object[1];
            }
            else
            {
                DoubleDictionnary<uint, uint, CANopenParameter> parsedParameters = new DoubleDictionnary<uint, uint, CANopenParameter>();

                // we fill the dictionary with requested parameters

                XmlReader reader = Tools.Xml.Reading.CreateXmlReader((string)arguments[0], true, true, true);
                while (reader.ReadToFollowing("Param"))
                {
                    // A missing or non-decimal index or subIndex attribute makes uint.Parse throw.
                    uint index = uint.Parse(reader.GetAttribute("index"));
                    uint subIndex = uint.Parse(reader.GetAttribute("subIndex"));

                    // Entries that no sub-device recognises are reported with this "0"
                    // placeholder, so the caller cannot tell them apart from a real zero.
                    parsedParameters.Add(index, subIndex, new CANopenParameter(index, subIndex, "0"));
                }

                // we ask to all slaves if they can provide values for parameters
                foreach (IDeviceBrick device in deviceOwner.SubDevices.Values)
                {
                    if (device.SynchronousServiceExists("GetParameters"))
                    {
                        device.ExecuteSynchronousDeviceService("GetParameters", parsedParameters);
                    }
                }

                string outputBuffer = this.GenerateOutputBuffer(parsedParameters.Values);
                ret = new object[] { outputBuffer };
            }

            return ret;
        }
        /// <summary>
        /// Emits one Param element per entry, with index, subIndex and value attributes, in the
        /// dictionary's enumeration order.
        /// </summary>
        private string GenerateOutputBuffer(IEnumerable<CANopenParameter> parameters)
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, sb);

            Tools.Xml.Writing.StartBuffer(writer, "GetParametersRet", null);
            foreach (CANopenParameter parameter in parameters)
            {
                writer.WriteStartElement("Param");
                writer.WriteAttributeString("index", parameter.index.ToString());
                writer.WriteAttributeString("subIndex", parameter.subIndex.ToString());
                writer.WriteAttributeString("value", parameter.value);
                writer.WriteEndElement();
            }
            Tools.Xml.Writing.CloseBuffer(writer);

            return sb.ToString();
        }
    }
}
