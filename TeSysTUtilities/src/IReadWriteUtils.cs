/*
 * Declares the register-level contract for talking to a connected device: connecting and
 * disconnecting, single register reads and writes, block transfers and information queries. Single
 * register methods pass data as ushort values.
 */
using System.Collections;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

namespace TeSysTUtilities
{
    /// <summary>
    /// Register level read and write access to a connected device. Each bool method returns whether
    /// the operation succeeded, and read methods pass the value out through the ref argument.
    /// </summary>
    public interface IReadWriteUtils
    {
        /// <summary>
        /// This and GetConnectionStatus are the only members that receive the system device; the
        /// others act on whatever target the implementation holds.
        /// </summary>
        bool CanLaunchDownload(SystemDeviceBrick systemDevice);

        bool ConnectToDevice();

        /// <summary>
        /// Which register is meant comes from the untyped regInfo arguments, whose layout each
        /// implementation defines.
        /// </summary>
        bool ReadRegister(ref ushort registerData, params object[] regInfo);

        bool WriteRegister(ushort registerData, params object[] regInfo);
        
        bool ReadResetModeRegister(ref ushort registerData);

        bool ReadStatusRegister(ref ushort registerData);

        bool ReadChannelRegister(ref ushort registerData);

        bool ReadConfigRegister(ref ushort registerData);

        bool WriteConfigRegister(ushort registerData);

        bool ReadTokenRegister(ref ushort registerData);

        bool ReadLogicMemSpaceRegister(ref ushort registerData);

        bool WriteWindowTypeRegister(ushort registerData);

        bool WriteOffsetRegister(ushort registerData);             

        bool WriteTokenRegister(ushort registerData);

        /// <summary>
        /// Block reads return their data directly as a ushort array and have no bool success
        /// result.
        /// </summary>
        ushort[] ReadProgramDetailsBlock();

        ushort[] ReadProgramBlock();

        bool WriteProgramBlock(ushort[] codes);

        bool TransferToFrame(ushort[] data);

        bool ReleaseToken(ushort[] data);

        bool WriteCommandRegister1(ushort registerData);

        bool WriteCommandRegister2(ushort registerData);

        /// <summary>
        /// Date registers come as four numbered pairs of read and write methods.
        /// </summary>
        bool ReadDateRegister1(ref ushort registerData);

        bool ReadDateRegister2(ref ushort registerData);

        bool ReadDateRegister3(ref ushort registerData);

        bool ReadDateRegister4(ref ushort registerData);

        bool WriteDateRegister1(ushort registerData);

        bool WriteDateRegister2(ushort registerData);

        bool WriteDateRegister3(ushort registerData);

        bool WriteDateRegister4(ushort registerData);
        
        /// <summary>
        /// These queries return an untyped ArrayList, so callers must know which element types the
        /// implementation adds.
        /// </summary>
        ArrayList ReadControllerInfo();

        ArrayList ReadNetworkInfo();

        ArrayList ReadExpansionInfo();

        ArrayList ReadExpandInfo();
        
        ArrayList ReadApplicationInfo();

        bool DisconnectFromDevice();

        /// <summary>
        /// Command register 3 is the only command register with a read method,
        /// ReadCommandRegister3.
        /// </summary>
        bool WriteCommandRegister3(ushort registerData);

        /// <summary>
        /// Writing takes two values, while ReadMagelisRegister returns one.
        /// </summary>
        bool WriteMagelisRegister(ushort registerData1, ushort registerData2);

        bool ReadMagelisRegister(ref ushort registerData);

        /// <summary>
        /// This is the only read that names its register by a string address.
        /// </summary>
        bool ReadRemoteLocalRegister(string registerAdd, ref ushort registerData);

        bool GetConnectionStatus(SystemDeviceBrick systemDevice);

        bool ReadFaultResetRegister(ref ushort registerData);

        bool WriteFaultResetRegister(ushort registerData);

        bool ReadCommandRegister3(ref ushort registerData);
        
        bool ReadPasswordRegister(ref ushort registerData);        
        
        bool WritePasswordRegister(ushort registerData);

    }

}
