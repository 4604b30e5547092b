using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using RENLAVO.SystemProtocol;
using Xunit;

namespace ProtocolsManager.Tests
{
    /// <summary>
    /// The "IOC" system protocol chained above Modbus SL: its frames travel in private 0x42
    /// requests, and the device's answers come back on the next poll.
    /// </summary>
    public class SystemProtocolTests : ArchitectureTest
    {
        public SystemProtocolTests() : base(new IocDevice())
        {
            port.RemoveProtocolChains("<ChainsToRemove><Chain physProtocolId=\"" + MODBUS_SL + "\" /></ChainsToRemove>");
            port.AddProtocolChains("<Chains><Chain><Protocol id=\"IOC\" /><Protocol id=\"" + MODBUS_SL + "\" /></Chain></Chains>");
            port.SetWorkingPhysicalProtocol(MODBUS_SL);
        }

        private IocDevice Ioc { get { return (IocDevice)device; } }

        private object[] ReadObject()
        {
            return port.ExecuteCommunicationService("IocReadObject", (uint)0x01020304, (byte)1, (byte)2, (byte)0, (byte)0, "Test");
        }

        [Fact]
        public void ObjectIsReadAfterTheBoardGivesItsAddress()
        {
            Assert.Equal(new object[] { true, IocDevice.ADDRESS }, port.Connect());
            Assert.Equal("IOC", port.GetActiveProtocol());
            Assert.Equal(new byte[] { 0x42, 0x01, 0x80, 0x80, 0 }, Ioc.Sent()[0]);
            Assert.Equal(new byte[] { 20, 0x00, 0xFF, 0x3F, 0xC0 }, Ioc.Sent().First(f => f.Length > 5).Skip(4).Take(5));

            object[] read = ReadObject();
            Assert.True((bool)read[0]);
            Assert.Equal(new byte[] { 0x12, 0x34 }, (byte[])read[1]);
            byte[] request = Ioc.Sent().Last(f => f.Length > 5 && f[7] == 0x06);
            Assert.Equal(new byte[] { 0x00, IocDevice.ADDRESS, 0x06 }, request.Skip(5).Take(3));
            Assert.Equal(new byte[] { 0, 1, 2, 1, 2, 3, 4 }, request.Skip(13));

            Assert.Equal(new object[] { true, null }, port.Disconnect());
            lock (device.Requests) Assert.Contains(device.Requests, r => r.StartsWith("<MBDisconnectRequest"));
            kernel.PrepareToRelease();
        }

        [Fact]
        public void SilentBoardPutsTheProtocolInTimeout()
        {
            port.Connect();
            device.Silent = true;

            Assert.Null(ReadObject());
            Assert.True(port.IsInTimeout());
            Assert.Null(ReadObject());
            port.Disconnect();
            kernel.PrepareToRelease();
        }

        [Fact]
        public void BoardAnsweringTheSecondAddressRequestIsConnected()
        {
            Ioc.UnansweredAddressRequests = 1;

            Assert.Equal(new object[] { true, IocDevice.ADDRESS }, port.Connect());
            Assert.True((bool)ReadObject()[0]);
            Assert.Equal(new object[] { true, null }, port.Disconnect());
            kernel.PrepareToRelease();
        }

        /// <summary>
        /// A board behind the slave: it answers each private 0x42 frame with the answer it holds
        /// from the frames before (or an empty frame), echoing the sequence number it received.
        /// </summary>
        private class IocDevice : FakeDevice
        {
            public new const byte ADDRESS = 0x10;
            private readonly List<byte[]> frames = new List<byte[]>();
            private readonly Queue<byte[]> answers = new Queue<byte[]>();
            private byte sequence;
            /// <summary>
            /// How many address requests the board leaves unanswered before it answers.
            /// </summary>
            public int UnansweredAddressRequests;

            /// <summary>
            /// The private frames received so far; the polling thread keeps adding to them.
            /// </summary>
            public byte[][] Sent()
            {
                lock (answers) return frames.ToArray();
            }

            protected override byte[] Private(byte[] request)
            {
                lock (answers)
                {
                    frames.Add(request);
                    byte[] answer = answers.Count > 0 ? answers.Dequeue() : new byte[0];
                    if (request[4] > 0) Answer(request.Skip(5).ToArray());
                    byte[] frame = new byte[] { 0x42, 0x01, sequence++, (byte)(request[2] & 0x7F), (byte)answer.Length };
                    return frame.Concat(answer).ToArray();
                }
            }

            private void Answer(byte[] request)
            {
                byte[] data = null;
                if (request[2] == 0x3F)
                {
                    if (request[8] == 0x01 && UnansweredAddressRequests-- > 0) return;
                    data = request[8] == 0x01 ? new byte[] { 0x02, ADDRESS, 0, 0, 0 } : new byte[] { (byte)(request[8] == 0x05 ? 0x06 : request[8]) };
                }
                else if (request[2] == 0x06)
                {
                    data = new byte[] { 0x12, 0x34 };
                }
                if (data != null)
                {
                    byte[] header = { request[1], request[0], (byte)(request[2] | 0x80), request[3], request[4], request[5], (byte)(8 + data.Length), request[7] };
                    answers.Enqueue(header.Concat(data).ToArray());
                }
            }
        }
    }

    /// <summary>
    /// The system protocol's five socket slots: with all five held, a new action takes the first
    /// slot left unused past the timeout.
    /// </summary>
    public class SocketIdsManagementTests
    {
        [Fact]
        public void TimedOutSlotIsReclaimedBehindAnActiveFirstSlot()
        {
            SocketIdsManagement sockets = new SocketIdsManagement();
            foreach (string action in new[] { "A", "B", "C", "D", "E" }) sockets.OpenSocket(action, false);
            Thread.Sleep(5100);

            Assert.Equal(0x40, sockets.OpenSocket("A", false));
            Assert.Equal(0x41, sockets.OpenSocket("F", false));
        }
    }
}
