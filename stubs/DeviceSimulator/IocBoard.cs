// Stand-in for a device's IOC system-protocol board, reached in the Modbus private frames 0x42
// (0x42, 0x01, sequence, acknowledge, size, IOC frame). It answers each private frame with the
// IOC answer it holds from the frames before (or none), acknowledging the sequence received. It
// serves the connection service (0x3F: address request, heartbeat, disconnection) and reads
// (0x06) and writes (0x07) of the map's IOC objects; another service, or an object the map
// lacks, is answered without the response bit.
using System.Collections.Generic;
using System.Linq;

namespace DeviceSimulator
{
    internal class IocBoard
    {
        private const int HEADER_SIZE = 8;
        private const byte RESPONSE_BIT = 0x80;

        private readonly DeviceMap map;
        private readonly Queue<byte[]> answers = new Queue<byte[]>();
        private byte sequence;

        public IocBoard(DeviceMap map)
        {
            this.map = map;
        }

        /// <summary>
        /// The private frame answering one 0x42 request, or null when the request is malformed.
        /// </summary>
        public byte[] Answer(byte[] request)
        {
            if (request.Length < 5 || request[1] != 0x01 || request.Length < 5 + request[4]) return null;
            byte[] answer = answers.Count > 0 ? answers.Dequeue() : new byte[0];
            if (request[4] > 0)
            {
                answers.Enqueue(Serve(request.Skip(5).Take(request[4]).ToArray()));
            }
            byte[] frame = new byte[] { 0x42, 0x01, sequence, (byte)(request[2] & 0x7F), (byte)answer.Length };
            sequence = (byte)((sequence + 1) & 0x7F);
            return frame.Concat(answer).ToArray();
        }

        /// <summary>
        /// Answers one IOC frame: destination, source, service, socket, transaction, version,
        /// length, port, then the service's data.
        /// </summary>
        private byte[] Serve(byte[] frame)
        {
            if (frame.Length < HEADER_SIZE) return new byte[0];
            byte[] data = null;
            switch (frame[2])
            {
                case 0x3F:
                    byte subCode = frame.Length > HEADER_SIZE ? frame[HEADER_SIZE] : (byte)0;
                    data = subCode == 0x01 ? new byte[] { 0x02, map.IocAddress, 0, 0, 0 } : new byte[] { subCode == 0x05 ? (byte)0x06 : subCode };
                    break;
                case 0x06:
                    if (frame.Length >= HEADER_SIZE + 7) map.IocObjects.TryGetValue(Reference(frame), out data);
                    break;
                case 0x07:
                    int count = frame.Length > HEADER_SIZE + 1 ? frame[HEADER_SIZE + 1] : 0;
                    if (frame.Length >= HEADER_SIZE + 7 + 2 * count && map.IocObjects.ContainsKey(Reference(frame)))
                    {
                        map.IocObjects[Reference(frame)] = frame.Skip(HEADER_SIZE + 7).Take(2 * count).ToArray();
                        data = new byte[] { (byte)(count >> 8), (byte)count };
                    }
                    break;
            }
            byte service = data == null ? frame[2] : (byte)(frame[2] | RESPONSE_BIT);
            data = data ?? new byte[0];
            byte[] header = { frame[1], frame[0], service, frame[3], frame[4], frame[5], (byte)(HEADER_SIZE + data.Length), frame[7] };
            return header.Concat(data).ToArray();
        }

        private static uint Reference(byte[] frame)
        {
            int i = HEADER_SIZE + 3;
            return (uint)(frame[i] << 24 | frame[i + 1] << 16 | frame[i + 2] << 8 | frame[i + 3]);
        }
    }
}
