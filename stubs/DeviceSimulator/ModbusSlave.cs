// Stand-in for a device's Modbus slave: answers a request's function code and data (the PDU,
// without slave address or check) from the device map: read holding registers (0x03), write
// single (0x06) and multiple (0x10) registers, diagnostics (0x08, echoed), read device
// identification (0x2B/0x0E), the private identification (0x41) and the private frames (0x42)
// that carry the IOC system protocol. Anything else, or an address the map lacks, gets the
// Modbus exception reply.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceSimulator
{
    public class ModbusSlave
    {
        private const byte ILLEGAL_FUNCTION = 1;
        private const byte ILLEGAL_DATA_ADDRESS = 2;
        private const byte ILLEGAL_DATA_VALUE = 3;

        private readonly DeviceMap map;
        private readonly IocBoard ioc;

        /// <summary>
        /// The custom-logic memory, where the map has its registers: a write that reaches its token register
        /// runs the token's command.
        /// </summary>
        public readonly LogicMemory Logic;

        public ModbusSlave(DeviceMap map)
        {
            this.map = map;
            ioc = new IocBoard(map);
            if (Mapped(LogicMemory.FREE_SPACE, LogicMemory.WINDOW + LogicMemory.BLOCK_SIZE - LogicMemory.FREE_SPACE))
            {
                Logic = new LogicMemory(address => map.Registers[address], (address, value) => map.Registers[address] = value);
            }
        }

        public byte[] Answer(byte[] pdu)
        {
            if (pdu.Length == 0) return Exception(0, ILLEGAL_FUNCTION);
            lock (map)
            {
                switch (pdu[0])
                {
                    case 0x03: return ReadRegisters(pdu);
                    case 0x06: return WriteRegister(pdu);
                    case 0x10: return WriteRegisters(pdu);
                    case 0x08: return pdu.Length >= 3 ? (byte[])pdu.Clone() : Exception(pdu[0], ILLEGAL_DATA_VALUE);
                    case 0x2B: return pdu.Length >= 4 && pdu[1] == 0x0E ? Identify(pdu[2], pdu[3]) : Exception(pdu[0], ILLEGAL_FUNCTION);
                    case 0x41: return PrivateIdentification();
                    case 0x42: return ioc.Answer(pdu) ?? Exception(pdu[0], ILLEGAL_DATA_VALUE);
                }
                return Exception(pdu[0], ILLEGAL_FUNCTION);
            }
        }

        public static byte[] Exception(byte function, byte code)
        {
            return new byte[] { (byte)(function | 0x80), code };
        }

        private static int Word(byte[] pdu, int index)
        {
            return pdu[index] << 8 | pdu[index + 1];
        }

        private bool Mapped(int start, int quantity)
        {
            for (int i = start; i < start + quantity; i++)
            {
                if (!map.Registers.ContainsKey(i)) return false;
            }
            return true;
        }

        private byte[] ReadRegisters(byte[] pdu)
        {
            if (pdu.Length < 5) return Exception(pdu[0], ILLEGAL_DATA_VALUE);
            int start = Word(pdu, 1), quantity = Word(pdu, 3);
            if (quantity < 1 || quantity > 125) return Exception(pdu[0], ILLEGAL_DATA_VALUE);
            if (!Mapped(start, quantity)) return Exception(pdu[0], ILLEGAL_DATA_ADDRESS);
            List<byte> reply = new List<byte> { pdu[0], (byte)(2 * quantity) };
            for (int i = start; i < start + quantity; i++)
            {
                reply.Add((byte)(map.Registers[i] >> 8));
                reply.Add((byte)map.Registers[i]);
            }
            return reply.ToArray();
        }

        private byte[] WriteRegister(byte[] pdu)
        {
            if (pdu.Length < 5) return Exception(pdu[0], ILLEGAL_DATA_VALUE);
            if (!Mapped(Word(pdu, 1), 1)) return Exception(pdu[0], ILLEGAL_DATA_ADDRESS);
            map.Registers[Word(pdu, 1)] = (ushort)Word(pdu, 3);
            Logic?.Written(Word(pdu, 1), 1);
            return pdu.Take(5).ToArray();
        }

        private byte[] WriteRegisters(byte[] pdu)
        {
            if (pdu.Length < 6) return Exception(pdu[0], ILLEGAL_DATA_VALUE);
            int start = Word(pdu, 1), quantity = Word(pdu, 3);
            if (quantity < 1 || quantity > 123 || pdu[5] != 2 * quantity || pdu.Length < 6 + 2 * quantity) return Exception(pdu[0], ILLEGAL_DATA_VALUE);
            if (!Mapped(start, quantity)) return Exception(pdu[0], ILLEGAL_DATA_ADDRESS);
            for (int i = 0; i < quantity; i++)
            {
                map.Registers[start + i] = (ushort)Word(pdu, 6 + 2 * i);
            }
            Logic?.Written(start, quantity);
            return pdu.Take(5).ToArray();
        }

        /// <summary>
        /// Read device identification: the basic (1), regular (2) or extended (3) objects from
        /// objectId on, or the one object asked (4).
        /// </summary>
        private byte[] Identify(byte readDeviceIdCode, byte objectId)
        {
            if (readDeviceIdCode < 1 || readDeviceIdCode > 4) return Exception(0x2B, ILLEGAL_DATA_VALUE);
            int last = readDeviceIdCode == 1 ? 2 : readDeviceIdCode == 2 ? 0x7F : 0xFF;
            List<KeyValuePair<byte, string>> objects = map.Identification
                .Where(o => readDeviceIdCode == 4 ? o.Key == objectId : o.Key >= objectId && o.Key <= last).ToList();
            if (objects.Count == 0) return Exception(0x2B, ILLEGAL_DATA_ADDRESS);
            List<byte> reply = new List<byte> { 0x2B, 0x0E, readDeviceIdCode, 0x83, 0, 0, (byte)objects.Count };
            foreach (KeyValuePair<byte, string> o in objects)
            {
                byte[] value = Encoding.ASCII.GetBytes(o.Value);
                reply.Add(o.Key);
                reply.Add((byte)value.Length);
                reply.AddRange(value);
            }
            return reply.ToArray();
        }

        /// <summary>
        /// The private identification 0x41: vendor name (object 0) and product name (object 4),
        /// each after its length, the reference (object 1) on 11 characters, the revision
        /// (object 2, "major.minor") and a service code.
        /// </summary>
        private byte[] PrivateIdentification()
        {
            List<byte> reply = new List<byte> { 0x41 };
            foreach (byte id in new byte[] { 0, 4 })
            {
                byte[] name = Encoding.ASCII.GetBytes(IdentificationObject(id));
                reply.Add((byte)name.Length);
                reply.AddRange(name);
            }
            reply.AddRange(Encoding.ASCII.GetBytes(IdentificationObject(1).PadRight(11).Substring(0, 11)));
            string[] revision = new string(IdentificationObject(2).Where(c => char.IsDigit(c) || c == '.').ToArray()).Split('.');
            reply.Add(RevisionPart(revision, 0));
            reply.Add(RevisionPart(revision, 1));
            reply.Add(0);
            return reply.ToArray();
        }

        private string IdentificationObject(byte id)
        {
            string value;
            return map.Identification.TryGetValue(id, out value) ? value : "";
        }

        private static byte RevisionPart(string[] parts, int index)
        {
            byte part;
            return index < parts.Length && byte.TryParse(parts[index], out part) ? part : (byte)0;
        }
    }
}
