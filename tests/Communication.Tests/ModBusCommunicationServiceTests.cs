/*
 * Checks that a Modbus service from the factory, never opened, returns false both for a read and
 * for a close.
 */
using Communication;
using Xunit;

namespace Communication.Tests
{
    public class ModBusCommunicationServiceTests
    {
        [Fact]
        public void ReadOnAClosedPortFailsWithoutSending()
        {
            var values = new int[1];
            ICommunication comm = CommunicationFactory.Instance.GetCommunicationService("Modbus");
            Assert.False(comm.Read(1, 0, 1, ref values));
            Assert.False(comm.CloseConnection());
        }
    }
}
