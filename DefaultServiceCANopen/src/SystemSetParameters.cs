/*
 * Forwards a system-level write request to every sub-device offering SetParameters. The request
 * XML's Param elements, each with a decimal index and subIndex and a text value, are parsed into
 * one dictionary of CANopenParameter objects. The same dictionary is passed to each sub-device,
 * which applies only the keys it indexes. An empty array is returned.
 */
using System.Xml;

using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;

using Tools.Collection;
using Tools.Xml;


namespace DefaultServiceCANopen
{
    public class SystemSetParameters : ParametersIndex
    {
        public SystemSetParameters(IServiceOwner serviceOwner)
            : base("SystemSetParameters", serviceOwner) { }

        protected override object[] InternalDoExecute(params object[] arguments)
        {
            DoubleDictionnary<uint, uint, CANopenParameter> parsedParameters = new DoubleDictionnary<uint, uint, CANopenParameter>();

            XmlReader reader = Tools.Xml.Reading.CreateXmlReader((string)arguments[0], true, true, true);
            while (reader.ReadToFollowing("Param"))
            {
                uint index = uint.Parse(reader.GetAttribute("index"));
                uint subIndex = uint.Parse(reader.GetAttribute("subIndex"));
                string value = reader.GetAttribute("value");

                CANopenParameter parameter = new CANopenParameter(index, subIndex, value);
                parsedParameters.Add(index, subIndex, parameter);
            }

            // Every capable sub-device receives every entry, so a key held by several sub-devices
            // is written on all of them.
            foreach (IDeviceBrick device in deviceOwner.SubDevices.Values)
            {
                if (device.SynchronousServiceExists("SetParameters"))
                {
                    device.ExecuteSynchronousDeviceService("SetParameters", parsedParameters);
                }
            }

            return new object[] { };
        }
    }
}
