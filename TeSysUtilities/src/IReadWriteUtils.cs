using System.Collections;
using RENLAVO.SysDev.Architecture;

namespace TeSysUUtilities
{
    /// <summary>
    /// Read Write Utits interface
    /// </summary>
    public interface IReadWriteUtils
    {
        /// <summary>
        /// Check if the system device can launch download.
        /// </summary>
        /// <returns>true if the system device can be launch download otherwise false</returns>
        bool CanLaunchDownload(SystemDeviceBrick systemDevice);

        /// <summary>
        /// End the launch download progress
        /// </summary>
        void EndLaunchDownload();

        /// <summary>
        /// Read the regsiter
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <param name="regInfo">The register infos</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadRegister(ref ushort registerData, params object[] regInfo);

        /// <summary>
        /// Write the regsiter
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <param name="regInfo">The register infos</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteRegister(ushort registerData, params object[] regInfo);
        
        /// <summary>
        /// Connect to the device
        /// </summary>
        /// <returns>True if connection is succeed, otherwise false</returns>
        bool ConnectToDevice();

        /// <summary>
        /// Read the reset mode register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadResetModeRegister(ref ushort registerData);

        /// <summary>
        /// Read the status register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadStatusRegister(ref ushort registerData);

        /// <summary>
        /// Read the channel register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadChannelRegister(ref ushort registerData);

        /// <summary>
        /// Read the config register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadConfigRegister(ref ushort registerData);

        /// <summary>
        /// Read the fault register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadFaultRegister(ref ushort registerData);

        /// <summary>
        /// Read the control test register 
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadControlTestRegister(ref ushort registerData);

        /// <summary>
        /// Read the language test register 
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadLanguageTestRegister(ref ushort registerData);

        /// <summary>
        /// Read the password register 
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadPasswordRegister(ref ushort registerData);

        /// <summary>
        /// Write the language test register 
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteLanguageTestRegister(ushort registerData);

        /// <summary>
        /// Write the config register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteConfigRegister(ushort registerData);
        
        /// <summary>
        /// Read the token register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadTokenRegister(ref ushort registerData);

        /// <summary>
        /// Read the logic memory space register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadLogicMemSpaceRegister(ref ushort registerData);

        /// <summary>
        /// Write the window type register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteWindowTypeRegister(ushort registerData);

        /// <summary>
        /// Write the offset register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteOffsetRegister(ushort registerData);

        /// <summary>
        /// Write the token register
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteTokenRegister(ushort registerData);

        /// <summary>
        /// Read program details block
        /// </summary>
        /// <returns>Data of program details block</returns>
        ushort[] ReadProgramDetailsBlock();
        
        /// <summary>
        /// Read program block
        /// </summary>
        /// <returns>Data of program block</returns>
        ushort[] ReadProgramBlock();

        /// <summary>
        /// Write program block
        /// </summary>
        /// <param name="codes">The codes to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteProgramBlock(ushort[] codes);

        /// <summary>
        /// Transfer to frame
        /// </summary>
        /// <param name="data">The data to write to controller</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool TransferToFrame(ushort[] data);
        
        /// <summary>
        /// Rrelease token
        /// </summary>
        /// <param name="data">The data to write to controller</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReleaseToken(ushort[] data);

        /// <summary>
        /// Write the Command register1
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteCommandRegister1(ushort registerData);

        /// <summary>
        /// Write the Command register2
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteCommandRegister2(ushort registerData);

        /// <summary>
        /// Write the Command register3
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteCommandRegister3(ushort registerData);

        /// <summary>
        /// Read the date register 1
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadDateRegister1(ref ushort registerData);

        /// <summary>
        /// Read the date register 2
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadDateRegister2(ref ushort registerData);

        /// <summary>
        /// Read the date register 3
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadDateRegister3(ref ushort registerData);

        /// <summary>
        /// Read the date register 4
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadDateRegister4(ref ushort registerData);

        /// <summary>
        /// Write the date register 1
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteDateRegister1(ushort registerData);

        /// <summary>
        /// Write the date register 2
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteDateRegister2(ushort registerData);

        /// <summary>
        /// Write the date register 3
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteDateRegister3(ushort registerData);

        /// <summary>
        /// Write the date register 4
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteDateRegister4(ushort registerData);

        /// <summary>
        /// Read the network firmware version register
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadNetworkFirmwareVersionRegister(ref ushort registerData);

        /// <summary>
        /// Disconnect form the device 
        /// </summary>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool DisconnectFromDevice();

        /// <summary>
        /// Read base info
        /// </summary>
        /// <returns>Base info string</returns>
        string ReadBaseInfo();

        /// <summary>
        /// Read controller info
        /// </summary>
        /// <returns>ArrayList with controller info</returns>
        ArrayList ReadControllerInfo();
        
        /// <summary>
        /// Read communication model
        /// </summary>
        /// <returns>String with communication card model</returns>
        string ReadCommunicationInfo();

        /// <summary>
        /// Get control unit type
        /// </summary>
        /// <returns>The control unit type</returns>
        int GetControlUnitType();

        /// <summary>
        /// Get connection status
        /// </summary>
        /// <param name="systemDevice">system device</param>
        /// <returns>True if get connection status succeed, otherwise false</returns>
        bool GetConnectionStatus(SystemDeviceBrick systemDevice);

        /// <summary>
        /// Read the fault reset register 
        /// </summary>
        /// <param name="registerData">The return value</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool ReadFaultResetRegister(ref ushort registerData);

        /// <summary>
        /// Write the fault reset register 
        /// </summary>
        /// <param name="registerData">The register data to write</param>
        /// <returns>True if operation is succeed, otherwise false</returns>
        bool WriteFaultResetRegister(ushort registerData);
    }
}
