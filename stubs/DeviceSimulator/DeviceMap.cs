// Stand-in for a device behind the FDT channel: its memory, the holding registers, CANopen
// objects, identification objects and IOC objects that DeviceMap.xml lists. A write changes it, a
// read returns it; nothing is kept past the process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace DeviceSimulator
{
    public class DeviceMap
    {
        public const string FILE_NAME = "DeviceMap.xml";

        public readonly Dictionary<int, ushort> Registers = new Dictionary<int, ushort>();
        public readonly Dictionary<int, byte[]> Objects = new Dictionary<int, byte[]>();
        public readonly SortedDictionary<byte, string> Identification = new SortedDictionary<byte, string>();
        public readonly Dictionary<uint, byte[]> IocObjects = new Dictionary<uint, byte[]>();

        /// <summary>
        /// The bus the channel offers: ModbusSerial, ModbusTCP or CANopen.
        /// </summary>
        public string Protocol = "ModbusSerial";

        /// <summary>
        /// The system address that the IOC board gives in its connection response.
        /// </summary>
        public byte IocAddress = 0x10;

        /// <summary>
        /// The map of DeviceMap.xml beside this assembly (where it was loaded from, shadow copy or not).
        /// </summary>
        public static DeviceMap Load()
        {
            return ForDevice(null);
        }

        /// <summary>
        /// The map of DeviceMap.xml beside this assembly, with the entries of its section for that device (a
        /// &lt;Device name="..."&gt; element, e.g. the DTM's name) after the common ones.
        /// </summary>
        public static DeviceMap ForDevice(string device)
        {
            return Load(Path.Combine(Path.GetDirectoryName(new Uri(typeof(DeviceMap).Assembly.CodeBase).LocalPath), FILE_NAME), device);
        }

        public static DeviceMap Load(string path, string device = null)
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            DeviceMap map = new DeviceMap();
            XmlElement root = document.DocumentElement;
            if (root.HasAttribute("protocol")) map.Protocol = root.GetAttribute("protocol");
            if (root.HasAttribute("iocAddress")) map.IocAddress = (byte)Number(root.GetAttribute("iocAddress"));
            List<XmlNode> nodes = new List<XmlNode>();
            foreach (XmlNode node in root.ChildNodes) nodes.Add(node);
            foreach (XmlElement section in root.SelectNodes("Device[@name='" + device + "']")) foreach (XmlNode node in section.ChildNodes) nodes.Add(node);
            foreach (XmlNode node in nodes)
            {
                XmlElement entry = node as XmlElement;
                if (entry == null) continue;
                switch (entry.Name)
                {
                    case "Registers":
                        int start = (int)Number(entry.GetAttribute("address"));
                        for (int i = 0; i < (int)Number(entry.GetAttribute("count")); i++) map.Registers[start + i] = (ushort)Number(entry.GetAttribute("value"));
                        break;
                    case "Register":
                        map.Registers[(int)Number(entry.GetAttribute("address"))] = (ushort)Number(entry.GetAttribute("value"));
                        break;
                    case "Identification":
                        map.Identification[(byte)Number(entry.GetAttribute("id"))] = entry.GetAttribute("value");
                        break;
                    case "Object":
                        map.Objects[ObjectKey(Number(entry.GetAttribute("index")), Number(entry.GetAttribute("subIndex")))] = Hex.Bytes(entry.GetAttribute("value"));
                        break;
                    case "IocObject":
                        map.IocObjects[(uint)Number(entry.GetAttribute("ref"))] = Hex.Bytes(entry.GetAttribute("value"));
                        break;
                }
            }
            return map;
        }

        public static int ObjectKey(long index, long subIndex)
        {
            return (int)(index << 8 | subIndex);
        }

        /// <summary>
        /// A decimal number, or a hexadecimal one after 0x.
        /// </summary>
        public static long Number(string text)
        {
            text = text.Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? long.Parse(text.Substring(2), NumberStyles.HexNumber, CultureInfo.InvariantCulture)
                : long.Parse(text, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Bytes as the FDT messages carry them: two hexadecimal digits each.
    /// </summary>
    public static class Hex
    {
        public static string Text(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", "");
        }

        public static byte[] Bytes(string text)
        {
            text = text ?? "";
            byte[] bytes = new byte[text.Length / 2];
            for (int i = 0; i < bytes.Length; i++) bytes[i] = byte.Parse(text.Substring(2 * i, 2), NumberStyles.HexNumber);
            return bytes;
        }
    }
}
