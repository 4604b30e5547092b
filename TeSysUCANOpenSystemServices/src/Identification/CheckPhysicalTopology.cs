/*
 * Checks whether the connected product matches the configuration. DoExecute picks one of two
 * checks. When sub-devices are present, it reads base, control-unit and module identification from
 * the device and compares them item by item with the selected topology held in the parameters
 * manager. When there are none, it checks each physical item against the supported-values lists of
 * the same attributes. Both paths fill the shared alPhysicalTopology list in the order base
 * reference, control-unit reference, control-unit firmware version, module reference. A failed
 * check raises a connection-level error notification.
 */
using System.Linq;
using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using RENLAVO.ProtMgr.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.System;
using System.Collections;
using TeSysUUtilities;
using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using TeSysUResources;



namespace TeSysUCANOpenSystemServices.Identification
{

    [DefaultServiceAttribute(true)]
    class CheckPhysicalTopology : SynchronousService 
    {
        #region Const


        private const string SERVICE_ID = "CheckPhysicalTopology";

        /// <summary>
        /// Physical items equal to this text fail the full check in IsDeviceSupported.
        /// </summary>
        private const string INVARIANT_EMPTY_ITEM = "empty";
        /// <summary>
        /// Control-unit references that take the shorter check in IsDeviceSupported, where only the
        /// base and module references are tested.
        /// </summary>
        private const string CONTROLLER_LUCA = "LUCA";
        private const string CONTROLLER_LUCB = "LUCB";
        #endregion Const
        
        #region Private FIELDS
        private readonly SystemDeviceBrick systemDevice;
        /// <summary>
        /// Property of an extended attribute that holds its list of accepted values, read as a
        /// ListOfStringsAttribute.
        /// </summary>
        private const string SUPPORTED_VALUES_PROPERTY = "SupportedValues";
        protected readonly IParametersManagerPort parametersManager;
        protected readonly IProtocolsManagerPort protocolsManager;
        #endregion private FIELDS

        #region PATHES
        /// <summary>
        /// Attribute paths are built by appending an ATB# name to one of these PRM# prefixes.
        /// </summary>
        private const string PATH_CURRENT_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Current|PRM#BASE_Identification|";
        private const string ATTRIBUTE_BASE_REFERENCE = "ATB#BASE_CommercialReference";

        #endregion PATHES

        #region COMMON
        private const string TRANSFERTYPE = "segment";
        #endregion COMMON

        #region PROTOCOLS ID MANAGEMENT
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";

        #endregion PROTOCOLS ID MANAGEMENT

        #region PATHES
        private const string PATH_CURRENT_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|";

        private const string ATTRIBUTE_CONTROLUNIT_REFERENCE = "ATB#CONTROLUNIT_CommercialReference";
        private const string ATTRIBUTE_CONTROLUNIT_VERSION = "ATB#CONTROLUNIT_FirmwareVersion";

        #endregion PATHES

        #region PATHES
        private const string PATH_CURRENT_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|";

        private const string ATTRIBUTE_MODULE_REFERENCE = "ATB#MODULE_CommercialReference";

        #endregion PATHES

        #region PRIVATE VARIABLES
        /// <summary>
        /// Instance state shared by the read helpers. Each check clears the list it fills before
        /// refilling it, so repeated executions do not accumulate items.
        /// </summary>
        private ArrayList alSelecetedTopology = new ArrayList();
        private ArrayList alPhysicalTopology = new ArrayList();
        #endregion PRIVATE VARIABLES

        #region CONSTRUCTORS
        public CheckPhysicalTopology(IDeviceBrick serviceOwner)
    : base(SERVICE_ID, serviceOwner)
        {
            // The owner must be a SystemDeviceBrick, or this cast throws InvalidCastException.
            // Both managers are taken from it once, here.
            systemDevice = (SystemDeviceBrick)serviceOwner;
            parametersManager = systemDevice.ParametersManager;
            protocolsManager = systemDevice.protocolsManager;
        }
        #endregion CONSTRUCTORS

        #region METHODS
        protected override object[] DoExecute(params object[] arguments)
        {
            string productID = "";
            bool isSuccess = false;
            bool isSubDeviceExisted = false;
            productID = parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE).AsString();

            // SubDevices must not be null here. This branch also sets the second returned value,
            // which is true whenever the owner has any sub-devices.
            if (systemDevice.SubDevices.Count != 0)
            {
                isSubDeviceExisted = true;
                /*Compare web topology and physical topology*/
                isSuccess = CompareSelectedToPhysicalTopology();
            }
            else
            {
                isSuccess = this.IsDeviceSupported();
            }

            if (!isSuccess)
            {
                // The message text is looked up in the resource strings for the current thread's
                // UI culture.
                this.kernel.ServicesManager.NotifyError(ErrorLevel.CONNECTION, TeSysUResources.Properties.Resources.ResourceManager.GetString("REPORT_COMPATIBILITYNOK", System.Threading.Thread.CurrentThread.CurrentUICulture));
            }
            // Callers receive two items: whether the check passed, and whether it ran in
            // sub-device mode.
            return new object[2] { isSuccess, isSubDeviceExisted };
        }

        private bool CompareSelectedToPhysicalTopology()
        {
            // Physical reading needs a successful connection. If creation or connection fails, the
            // physical list stays empty, the count check fails against the four selected items,
            // and the method returns false.
            alPhysicalTopology.Clear();

            // lecture de la topologie du produit
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

            if (readWriteUtils != null)
            {
                if (readWriteUtils.ConnectToDevice())
                {
                    // Read order fixes the list positions: index 0 is the base, 1 and 2 are the
                    // control-unit reference and version, and 3 is the module.
                    ReadPhysicalBaseReference(readWriteUtils);
                    ReadPhysicalControlUnitInformation(readWriteUtils);
                    ReadPhysicalModuleInformation(readWriteUtils);
                    readWriteUtils.DisconnectFromDevice();
                }
            }
            // lecture de la topologie du Web Service
            alSelecetedTopology.Clear();

            ReadSelectedBaseReference();
            ReadSelectedControlUnitInformation();
            ReadSelectedModuleInformation();
            // Lists of different lengths never match; lists of equal length are compared position
            // by position.
            if (alPhysicalTopology.Count == alSelecetedTopology.Count)
            {
                for (int index = 0; index < alPhysicalTopology.Count; index++)
                {
                    // The comparison ignores case, so "abc" and "ABC" count as equal; the first
                    // mismatch returns false.
                    if (string.Compare(alPhysicalTopology[index].ToString(), alSelecetedTopology[index].ToString(), true) != 0)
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

        private void ReadPhysicalControlUnitInformation(IReadWriteUtils readWriteUtils)
        {
            string cCReference = string.Empty;
            string productVersion = string.Empty;

            // The returned list is read as reference at index 0 and firmware version at index 1. A
            // list with fewer than two items throws ArgumentOutOfRangeException.
            ArrayList controllerInfo = readWriteUtils.ReadControllerInfo();
            cCReference = controllerInfo[0].ToString();
            productVersion = controllerInfo[1].ToString();

            alPhysicalTopology.Add(cCReference);
            alPhysicalTopology.Add(productVersion);

        }
        private void ReadPhysicalModuleInformation(IReadWriteUtils readWriteUtils)
        {
            string moduleCCReference = string.Empty;
            moduleCCReference = readWriteUtils.ReadCommunicationInfo();

            alPhysicalTopology.Add(moduleCCReference);
        }

        /// <summary>
        /// Joins two bytes big-endian: {0x12, 0x34} gives 0x1234, which is 4660. The array needs at
        /// least two items, and extra items are ignored.
        /// </summary>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            int highByte = inTwoBytePassword[0];
            int lowByte = inTwoBytePassword[1];

            highByte = highByte << 8;
            return highByte + lowByte;
        }

        private void ReadPhysicalBaseReference(IReadWriteUtils readWriteUtils)
        {
            string ccReference = INVARIANT_EMPTY_ITEM;
            ccReference = readWriteUtils.ReadBaseInfo();
            alPhysicalTopology.Add(ccReference);

        }

        /// <summary>
        /// Checks the physical items against the supported-values lists only, without the selected
        /// topology. Any exception, including the index error thrown when the device could not be
        /// read and the list is empty, makes it return false.
        /// </summary>
        private bool IsDeviceSupported()
        {
            bool supported = false;

            try
            {
                alPhysicalTopology.Clear();

                // lecture de la topologie du produit

                IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);

                if (readWriteUtils != null)
                {
                    if (readWriteUtils.ConnectToDevice())
                    {
                        ReadPhysicalBaseReference(readWriteUtils);
                        ReadPhysicalControlUnitInformation(readWriteUtils);
                        ReadPhysicalModuleInformation(readWriteUtils);
                        readWriteUtils.DisconnectFromDevice();
                    }
                }
                
                IExtendedAttribute extendAttribute = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_BASE_IDENTIFICATION + ATTRIBUTE_BASE_REFERENCE);
                ListOfStringsAttribute myBaseReference = (ListOfStringsAttribute)extendAttribute.GetProperty(SUPPORTED_VALUES_PROPERTY);
                IList baseReferenceValues = myBaseReference.AsList();


                bool isLucab = false;
                // Index 1 is the control-unit reference. For LUCA or LUCB, the control-unit
                // reference and firmware version are not checked.
                if ((string)alPhysicalTopology[1] == CONTROLLER_LUCA ||
                                            (string)alPhysicalTopology[1] == CONTROLLER_LUCB )
                {
                    isLucab = true;
                }


                if (isLucab)
                {

                    if (baseReferenceValues.Contains(alPhysicalTopology[0]))
                    {
                        extendAttribute = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE);
                        myBaseReference = (ListOfStringsAttribute)extendAttribute.GetProperty(SUPPORTED_VALUES_PROPERTY);

                        IList moduleReferenceValues = myBaseReference.AsList();
                        if (moduleReferenceValues.Contains(alPhysicalTopology[3]))
                        {
                            supported = true;
                        }

                    }
                }
                else
                {
                    // Full chain: the base, control-unit reference, firmware version and module
                    // must each appear in their attribute's supported values. The first miss
                    // leaves supported false.
                    if (alPhysicalTopology[0].ToString() != INVARIANT_EMPTY_ITEM)
                    {
                        if (baseReferenceValues.Contains(alPhysicalTopology[0]))
                        {
                            extendAttribute = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_REFERENCE);
                            myBaseReference = (ListOfStringsAttribute)extendAttribute.GetProperty(SUPPORTED_VALUES_PROPERTY);
                            IList cUReferenceValues = myBaseReference.AsList();
                            if (alPhysicalTopology[1].ToString() != INVARIANT_EMPTY_ITEM)
                            {
                                if (cUReferenceValues.Contains(alPhysicalTopology[1]))
                                {
                                    extendAttribute = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_CONTROLUNIT_IDENTIFICATION + ATTRIBUTE_CONTROLUNIT_VERSION);
                                    myBaseReference = (ListOfStringsAttribute)extendAttribute.GetProperty(SUPPORTED_VALUES_PROPERTY);
                                    IList cUVersionValues = myBaseReference.AsList();
                                    if (cUVersionValues.Contains(alPhysicalTopology[2]))
                                    {
                                        extendAttribute = (IExtendedAttribute)parametersManager.GetAttribute(PATH_CURRENT_MODULE_IDENTIFICATION + ATTRIBUTE_MODULE_REFERENCE);
                                        myBaseReference = (ListOfStringsAttribute)extendAttribute.GetProperty(SUPPORTED_VALUES_PROPERTY);

                                        IList moduleReferenceValues = myBaseReference.AsList();
                                        if (moduleReferenceValues.Contains(alPhysicalTopology[3]))
                                        {
                                            supported = true;
                                        }
                                    }

                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                supported = false;
            }
            return supported;
        }


        #region BITWISE OPERATIONS
        /// <summary>
        /// For 0x1234, GetLeastSignificantByte gives 0x34 and GetMostSignificantByte gives 0x12;
        /// bits above 15 are dropped.
        /// </summary>
        public static byte GetLeastSignificantByte(uint code)
        {
            return (byte)(code & 0x000000FF);
        }

        public static byte GetMostSignificantByte(uint code)
        {
            return (byte)((byte)(code >> 8) & 0xFF);
        }




        /// <summary>
        /// Pairs bytes into big-endian words. An odd trailing byte is dropped, so {0x01, 0x02,
        /// 0x03} gives the single word 0x0102.
        /// </summary>
        private ushort[] ByteToShort(byte[] bytesArray)
        {
            int nbOfData = bytesArray.Length / 2;

            ushort[] data = new ushort[nbOfData];

            for (int i = 0; i < nbOfData; ++i)
            {
                data[i] = GetWord(bytesArray[i * 2], bytesArray[i * 2 + 1]);
            }
            return data;
        }

        /// <summary>
        /// The first byte becomes the high byte: (0xAB, 0xCD) gives 0xABCD.
        /// </summary>
        protected static ushort GetWord(byte firstByte, byte secondByte)
        {
            return (ushort)((firstByte << 8) | secondByte);
        }

        #endregion BITWISE OPERATIONS

        #endregion METHODS
    }
}
