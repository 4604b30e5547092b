/*
 * Holds the port name and line settings that OpenConnection casts its argument to and applies
 * before opening.
 */
using System.IO.Ports;


namespace Communication
{
    public class ModBusConnectionParameters:ICommunicationParameters
    {
        public string PortName{ get; set; }
        public int BaudRate { get; set; }
        public int Databits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }

    }
}
