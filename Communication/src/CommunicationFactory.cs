/*
 * Hands out protocol services through one shared factory instance, created on first access. Asking
 * for "Modbus" builds and stores a new ModBusCommunicationService on every call; any other name
 * returns the service stored by the last such call, or null before one exists.
 */
namespace Communication
{
    public class CommunicationFactory
    {
        private const string _ModbusProtocolName = "Modbus";
        private ICommunication comm;
        
        private static CommunicationFactory instance;
        public static CommunicationFactory Instance
        {
            get
            {
                instance = instance ?? (instance = new CommunicationFactory());
                return instance;
            }
        }
        
        public ICommunication GetCommunicationService(string protocolName)
        {
            if (protocolName == _ModbusProtocolName)
            {
                this.comm = new ModBusCommunicationService();
            }
            return this.comm;
        }
    }
}
