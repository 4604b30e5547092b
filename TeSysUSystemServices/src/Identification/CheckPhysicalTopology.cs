/*
 * Checks the device at the other end of a connection against the configured topology. DoExecute
 * opens a connection through IReadWriteUtils. When the system device already has sub-devices, it
 * compares the physical topology read from the device with the selected values from the Current
 * configurations. Otherwise it checks each physical value against the SupportedValues list of the
 * matching attribute. The physical and selected lists are shared fields, both ordered as base
 * reference, controller reference, controller firmware version and module reference. The result is
 * a pair of flags, and a warning is raised through the kernel on failure.
 */
namespace TeSysUSystemServices.Identification
{
    #region "Using directives"

    using System;
    using System.Collections;
    using ArchitectureLayer.Architecture.Attributes;
    using ArchitectureLayer.Services;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.ProtMgr.Architecture;
    using TeSysUUtilities;

    #endregion
    /// <summary>
    /// 
    ///   C L A S S   D E S C R I P T I O N 
    /// ====================================
    /// <para>
    /// This Service "CheckPhysicalTopology" is a Download Service
    /// Command specified in the topology transfer chapter of the mobylis specification (TR24028)            
    /// </para>
    /// <para>
    /// This command introduces the possibility for the client (SoMove) to get
    /// the physical topology from the device for the following reasons:
    /// * to interpret the topology before downloading it (see:export then import).
    /// * to get a feedback on a continuous base about the physical topology.
    /// </para>
    /// ===  L I B R A R Y   I N F O    =========================
    /// <para>
    /// Name of the library      : TeSysUSystemServices.dll
    /// </para>
    /// <para>
    /// Name of the namespace : tesysusystemservices
    /// </para>
    /// </summary>
    [DefaultServiceAttribute(true)]
    internal class CheckPhysicalTopology : SynchronousService
    {

        #region Constants
        private const string SERVICE_ID = "CheckPhysicalTopology";
        /// <summary>
        /// A physical base or controller reference equal to this text fails the supported-values
        /// check.
        /// </summary>
        private const string INVARIANT_EMPTY_ITEM = "empty";
        /// <summary>
        /// A physical controller reference equal to either of these takes the shorter check, which
        /// tests only the base and module references.
        /// </summary>
        private const string CONTROLLER_LUCA = "LUCA";
        private const string CONTROLLER_LUCB = "LUCB";
        private const string SUPPORTED_VALUES_PROPERTY = "SupportedValues";
        private const string PATH_CURRENT_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Current|PRM#BASE_Identification|";
        private const string ATTRIBUTE_BASE_REFERENCE = "ATB#BASE_CommercialReference";
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        private const string PATH_CURRENT_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|";
        private const string ATTRIBUTE_CONTROLUNIT_REFERENCE = "ATB#CONTROLUNIT_CommercialReference";
        private const string ATTRIBUTE_CONTROLUNIT_VERSION = "ATB#CONTROLUNIT_FirmwareVersion";
        private const string PATH_CURRENT_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|";
        private const string ATTRIBUTE_MODULE_REFERENCE = "ATB#MODULE_CommercialReference";
        #endregion

        #region Attributes
        
        readonly SystemDeviceBrick systemDevice;
        protected readonly IParametersManagerPort parametersManager;
        protected readonly IProtocolsManagerPort protocolsManager;
        
        private string msConnectionId;

        /// <summary>
        /// Both lists are cleared and refilled on each check. Index 0 is the base reference, 1 the
        /// controller reference, 2 the firmware version and 3 the module reference.
        /// </summary>
        private ArrayList alSelecetedTopology = new ArrayList();
        private ArrayList alPhysicalTopology = new ArrayList();
        private readonly int msconnectionTimeOut = 30000;
        private readonly int miTimeOut = 30000;
        private readonly string _ReadServiceId = "READ_PARAMETER";
       
        #endregion

        #region Constructor
        /// <summary>
        /// 
        /// </summary>
        /// <param name="serviceOwner"></param>
        public CheckPhysicalTopology(IDeviceBrick serviceOwner) : base(SERVICE_ID, (IServiceOwner)serviceOwner)
        {
            // The cast throws InvalidCastException when the owner is not a SystemDeviceBrick.
            systemDevice = (SystemDeviceBrick)serviceOwner;
            parametersManager = systemDevice.ParametersManager;
            protocolsManager = systemDevice.protocolsManager;
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params object[] arguments)
        {

            bool deviceSupported = false;
            bool downloadSameTopology = false;

            // The outer connection stays open for the whole check. The finally block disconnects
            // it even when the check throws.
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                try
                {
                    // Existing sub-devices mean a topology is already selected.
                    // downloadSameTopology is set to true on this path whatever the comparison
                    // result.
                    if (systemDevice.SubDevices.Count != 0)
                    {
                        downloadSameTopology = true;

                        deviceSupported = CompareSelectedToPhysicalTopology();



                    }
                    else
                    {
                        deviceSupported = IsDeviceSupported();
                    }

                    // A negative result only raises a warning. The flags are still returned
                    // normally.
                    if (!deviceSupported)
                    {
                        this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, TeSysUResources.Properties.Resources.ResourceManager.GetString("REPORT_COMPATIBILITYNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
                    }
                }

                finally
                {
                    readWriteUtils.DisconnectFromDevice();
                }
            }

            else
            {
                // When no connection can be made, both returned flags are false.
                deviceSupported = false;
                this.kernel.ServicesManager.NotifyError(ErrorLevel.Warning, TeSysUResources.Properties.Resources.ResourceManager.GetString("REPORT_CONNECTNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }

            // Element 0 tells whether the device is supported or matches. Element 1 tells whether
            // the selected-topology path was taken.
            return new object[] { deviceSupported, downloadSameTopology };
        }

        private bool CompareSelectedToPhysicalTopology()
        {
            alPhysicalTopology.Clear();

            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

            // If this connection fails, the physical list stays empty while the selected list gets
            // four entries, so the count check below returns false.
            if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
            {
                ReadPhysicalBaseReference(readWriteUtils);
                ReadPhysicalControlUnitInformation(readWriteUtils);
                ReadPhysicalModuleInformation(readWriteUtils);

                readWriteUtils.DisconnectFromDevice();
            }

            alSelecetedTopology.Clear();

            ReadSelectedBaseReference();
            ReadSelectedControlUnitInformation();
            ReadSelectedModuleInformation();


            /* Comparing selected and physical topology each attribute of topology */

            if (alPhysicalTopology.Count == alSelecetedTopology.Count)
            {
                // Entries are compared by position, ignoring case. For example, "ABC" read from
                // the device matches "abc" selected.
                for (int i = 0; i < alPhysicalTopology.Count; i++)
                {
                    /*true denotes comparison ignores case*/
                    if (String.Compare(alPhysicalTopology[i].ToString(), alSelecetedTopology[i].ToString(), true) != 0)
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private void ReadSelectedBaseReference()
        {
            // Selected values come from the Current configurations in the same order as the
            // physical reads, so the indexes line up.
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_BASE_IDENTIFICATION + ATTRIBUTE_BASE_REFERENCE).AsString());
        }

        private void ReadSelectedControlUnitInformation()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_REFERENCE).AsString());
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_VERSION).AsString());
        }

        private void ReadSelectedModuleInformation()
        {
            alSelecetedTopology.Add(parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE).AsString());
        }

        private void ReadPhysicalBaseReference(IReadWriteUtils readWriteUtils)
        {
            string boardConnectionStatusInfo = string.Empty;

            boardConnectionStatusInfo = readWriteUtils.ReadBaseInfo();

            alPhysicalTopology.Add(boardConnectionStatusInfo);
        }

        private void ReadPhysicalControlUnitInformation(IReadWriteUtils readWriteUtils)
        {
            string controllerConnectionStatusInfo = string.Empty;
            string controllerFirmwareVersion = string.Empty;

            // ReadControllerInfo is expected to return the controller reference at [0] and the
            // firmware version at [1].
            ArrayList controllerInfo = readWriteUtils.ReadControllerInfo();

            controllerConnectionStatusInfo = controllerInfo[0].ToString();
            controllerFirmwareVersion = controllerInfo[1].ToString();

            alPhysicalTopology.Add(controllerConnectionStatusInfo);
            alPhysicalTopology.Add(controllerFirmwareVersion);
        }

        private void ReadPhysicalModuleInformation(IReadWriteUtils readWriteUtils)
        {
            string communicationModuleConnectionStatusinfo = string.Empty;

            communicationModuleConnectionStatusinfo = readWriteUtils.ReadCommunicationInfo();

            alPhysicalTopology.Add(communicationModuleConnectionStatusinfo);
        }
        /// <summary>
        /// Joins two bytes with the first as the high byte. For example, {0x12, 0x34} gives 0x1200
        /// + 0x34 = 4660. Bytes after the second are ignored.
        /// </summary>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            int msbyte = inTwoBytePassword[0];
            int lsbyte = inTwoBytePassword[1];
            msbyte = msbyte << 8;
            return msbyte + lsbyte;

        }
        /// <summary>
        /// Check Whether the Device is supported/not
        /// </summary>
        /// <returns></returns>
        private bool IsDeviceSupported()
        {
            bool result = false;

            try
            {
                alPhysicalTopology.Clear();

                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

                if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
                {
                    ReadPhysicalBaseReference(readWriteUtils);
                    ReadPhysicalControlUnitInformation(readWriteUtils);
                    ReadPhysicalModuleInformation(readWriteUtils);

                    readWriteUtils.DisconnectFromDevice();
                }

                // The SupportedValues property holds the list of references accepted for the base.
                IExtendedAttribute extAttributte = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_BASE_IDENTIFICATION + ATTRIBUTE_BASE_REFERENCE);
                ListOfStringsAttribute suppValueProperty = (ListOfStringsAttribute)extAttributte.GetProperty(SUPPORTED_VALUES_PROPERTY);
                IList ilSupValue = suppValueProperty.AsList();

                bool IsControllerLucClicked = false;

                // Index 1 of the physical list is the controller reference.
                if (alPhysicalTopology[1].ToString() == CONTROLLER_LUCA || alPhysicalTopology[1].ToString() == CONTROLLER_LUCB)
                {
                    IsControllerLucClicked = true;
                }

                if (IsControllerLucClicked == true)
                {
                    if (ilSupValue.Contains(alPhysicalTopology[0]))
                    {
                        extAttributte = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE);
                        suppValueProperty = (ListOfStringsAttribute)extAttributte.GetProperty(SUPPORTED_VALUES_PROPERTY);
                        ilSupValue = suppValueProperty.AsList();

                        // On the shorter path, index 3 (the module reference) must be in the
                        // module's supported list. The firmware version is not checked here.
                        if (ilSupValue.Contains(alPhysicalTopology[3]))
                        {
                            result = true;
                        }

                    }
                }
                else
                {
                    // On the full path, each step must pass before the next: base, then controller
                    // reference, then firmware at index 2, then module at index 3. Any failure
                    // leaves the result false.
                    if ((alPhysicalTopology[0].ToString() != INVARIANT_EMPTY_ITEM) && (ilSupValue.Contains(alPhysicalTopology[0])))
                    {
                        extAttributte = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_REFERENCE);
                        suppValueProperty = (ListOfStringsAttribute)extAttributte.GetProperty(SUPPORTED_VALUES_PROPERTY);
                        ilSupValue = suppValueProperty.AsList();

                        if (alPhysicalTopology[1].ToString() != INVARIANT_EMPTY_ITEM && ilSupValue.Contains(alPhysicalTopology[1]))
                        {
                            extAttributte = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_VERSION);
                            suppValueProperty = (ListOfStringsAttribute)extAttributte.GetProperty(SUPPORTED_VALUES_PROPERTY);
                            ilSupValue = suppValueProperty.AsList();

                            if (ilSupValue.Contains(alPhysicalTopology[2]))
                            {
                                extAttributte = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE);
                                suppValueProperty = (ListOfStringsAttribute)extAttributte.GetProperty(SUPPORTED_VALUES_PROPERTY);
                                ilSupValue = suppValueProperty.AsList();

                                if (ilSupValue.Contains(alPhysicalTopology[3]))
                                {
                                    result = true;
                                }

                            }
                        }
                    }
                }
            }
            catch (System.Exception)
            {

                // Any exception gives false. This includes indexing an empty physical list after a
                // failed connection.
                result = false;
            }

            return result;
        }
       
        public static byte GetLeastSignificantByte(uint code)
        {
            // Keeps the low 8 bits. For example, 0x1234 gives 0x34.
            return (byte)(code & 0xFF);
        }

        public static byte GetMostSignificantByte(uint code)
        {
            // Takes bits 8 to 15. For example, 0x1234 gives 0x12.
            return (byte)((code >> 8) & 0xFF);
        }


        private ushort[] ByteToShort(byte[] bytesArray)
        {
            // Bytes are paired in order. With an odd length the last byte is dropped, so 5 bytes
            // give 2 words.
            int arrayLength = (bytesArray.Length / 2);
            ushort[] shortsArray = new ushort[arrayLength];

            for (int i = 0; i < arrayLength; i++)
            {
                shortsArray[i] = GetWord(bytesArray[i * 2], bytesArray[i * 2 + 1]);
            }
            return shortsArray;
        }

        protected static ushort GetWord(byte firstByte, byte secondByte)
        {
            // The first byte becomes the high byte. For example, GetWord(0x12, 0x34) gives 0x1234.
            return (ushort)((firstByte << 8) | secondByte);
        }

        #endregion
    }
}
