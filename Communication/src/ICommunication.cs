/*
 * Contract a protocol service implements: open and close a connection, read and write register
 * blocks (with a read-back variant), send S-record bulk writes and custom function-code frames,
 * and read or clear the exception-register list.
 */
namespace Communication
{
    public interface ICommunication
    {
        bool OpenConnection(ICommunicationParameters commParams);
        bool CloseConnection();
        bool Write(byte address, ushort start, ushort registers, int[] values);
        bool Read(byte address, ushort start, ushort registers, ref int[] values);
        bool SWrite(byte address, ushort start, ushort sRecordCount, byte[,] sRecord);
        bool WriteAndVerify(byte address, ushort start, ushort registers, int[] values);
        ushort[] ReadAllExceptionRegisters(ref ushort[] regs);
        bool LTMCURead(byte funCode, byte slaveAddress, byte[] buff, ref byte[] resValue);
        bool LTMCUWrite(byte funCode, byte slaveAddr, byte[] buff, byte[] resValue);
        void ClearAllExceptionRegisters();

    }
}
