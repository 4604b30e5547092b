/*
 * Copies identification read from the connected device into the topology parameters.
 * UpdateTopologyData runs only under one of two protocol IDs. It picks the Temp or Current
 * configuration paths from the inherited IsTopologyMatch flag and stores them in three path
 * fields. It then connects and has the three Get helpers read the base, control-unit and module
 * values and write each one with ChangeFrom. The helpers build their paths from those fields, so
 * they must run after the paths are chosen.
 */
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Attributes;
using TeSysUUtilities;
using System.Collections;
using TeSysUCANOpenSystemServices;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysUCANOpenSystemServices.Identification
{
    [DefaultServiceAttribute(true)]
    class TeSysUUpdateTopologyFromPhysical : UpdateTopologyFromPhysical 
    {
        #region INVARIANTS
        #region PATHS
        /// <summary>
        /// Each identification group has a Current and a Temp prefix; UpdateTopologyData selects
        /// one set for all three writes.
        /// </summary>
        private const string PATH_CURRENT_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Current|PRM#BASE_Identification|";
        private const string PATH_TEMP_BASE_IDENTIFICATION = "MDL#Topology|CFG#BASE_Temp|PRM#BASE_Identification|";


        private const string ATTRIBUTE_BASE_REFERENCE = "ATB#BASE_CommercialReference";

        private const string PATH_CURRENT_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|";
        private const string PATH_TEMP_CONTROLUNIT_IDENTIFICATION = "MDL#Topology|CFG#CONTROLUNIT_Temp|PRM#CONTROLUNIT_Identification|";

        private const string ATTRIBUTE_CONTROLUNIT_REFERENCE = "ATB#CONTROLUNIT_CommercialReference";
        private const string ATTRIBUTE_CONTROLUNIT_VERSION = "ATB#CONTROLUNIT_FirmwareVersion";

        private const string PATH_CURRENT_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|";
        private const string PATH_TEMP_MODULE_IDENTIFICATION = "MDL#Topology|CFG#MODULE_Temp|PRM#MODULE_Identification|";


        private const string ATTRIBUTE_MODULE_REFERENCE = "ATB#MODULE_CommercialReference";

        #endregion PATHS

        #region COMMON
        private const string TRANSFERTYPE = "segment";
        #endregion COMMON

        #region PROTOCOLS ID MANAGEMENT
        private const string CANOPEN_ID = "5acf9421-8950-4d76-845d-0dba019a4944";
        private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";

        #endregion PROTOCOLS ID MANAGEMENT

        #region POSSIBLE VALUES
        private const string INVARIANT_EMPTY_ITEM = "empty";
        private const string CONTROLLER_LUCA = "LUCA";
        private const string CONTROLLER_LUCB = "LUCB";
        #endregion POSSIBLE VALUES
        #endregion INVARIANTS

        #region PRIVATE FIELDS
        # region CONFIGURATIONS PATH
        /// <summary>
        /// These stay empty until UpdateTopologyData sets them. The Get helpers append attribute
        /// names to them, so they rely on that call coming first.
        /// </summary>
        private string pathOfBaseIdentification = "";
        private string pathOfControlUnitIdentification = "";
        private string pathOfModuleIdentification = "";
        #endregion CONFIGURATIONS PATH

        #endregion PRIVATE FIELDS


        #region CONSTRUCTORS
        public TeSysUUpdateTopologyFromPhysical(IDeviceBrick serviceOwner)
            : base("UpdateTopologyFromPhysical", serviceOwner)
        {

        }
        #endregion CONSTRUCTORS

        #region METHODS
        public override bool UpdateTopologyData(object[] updateTopoArguments)
        {
            bool success = false;

            // read for CANO and MODBUS protocols
            if ((this.protocolsManager.GetActiveProtocol() != CANOPEN_ID)
                && (this.protocolsManager.GetActiveProtocol() !=
                MODBUS_ID))
            {
                return false;
            }

            bool fromCurrentConfiguration = false;
            // When the topology does not match, values go to the Temp configurations; otherwise
            // they overwrite the Current ones.
            fromCurrentConfiguration = !this.IsTopologyMatch;

            if (fromCurrentConfiguration)
            {
                this.pathOfBaseIdentification = PATH_TEMP_BASE_IDENTIFICATION;
                this.pathOfControlUnitIdentification = PATH_TEMP_CONTROLUNIT_IDENTIFICATION;
                this.pathOfModuleIdentification = PATH_TEMP_MODULE_IDENTIFICATION;

            }
            else
            {
                this.pathOfBaseIdentification = PATH_CURRENT_BASE_IDENTIFICATION;
                this.pathOfControlUnitIdentification = PATH_CURRENT_CONTROLUNIT_IDENTIFICATION;
                this.pathOfModuleIdentification = PATH_CURRENT_MODULE_IDENTIFICATION;

            }

            // A failed creation or connection skips all reads and writes, yet the method still
            // returns true; only the protocol check yields false.
            IReadWriteUtils readWriteUtils = ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
            if (readWriteUtils != null)
            {
                if (readWriteUtils.ConnectToDevice())
                {
                    // Write order is the base reference, then the control-unit reference and
                    // firmware version, then the module reference.
                    GetBaseReference(readWriteUtils);

                    GetControlUnitInformation(readWriteUtils);
                    GetModuleInformation(readWriteUtils);
                    readWriteUtils.DisconnectFromDevice();
                }
            }

            success = true;
            return success;
        }

        private enum CUTYPE
        {
            STANDARD = 2, // "/5" CONTROL UNIT
            ADVANCED = 4, // "/6" CONTROL UNIT
            MULTIFUNCTIONAL = 16// "/8" CONTROL UNIT
        }

        private void GetControlUnitInformation(IReadWriteUtils readWriteUtils)
        {
            string cCReference = INVARIANT_EMPTY_ITEM;
            string productVersion = INVARIANT_EMPTY_ITEM;

            readWriteUtils.GetControlUnitType();
            ArrayList controllerInfo = readWriteUtils.ReadControllerInfo();
            // Index 0 holds the reference and index 1 the firmware version. Fewer than two items
            // throws ArgumentOutOfRangeException.
            cCReference = controllerInfo[0].ToString();
            productVersion = controllerInfo[1].ToString();

            // Each write passes this service to ChangeFrom together with the new value.
            parametersManager.GetAttribute(this.pathOfControlUnitIdentification + ATTRIBUTE_CONTROLUNIT_REFERENCE).ChangeFrom(this, cCReference);
            parametersManager.GetAttribute(this.pathOfControlUnitIdentification + ATTRIBUTE_CONTROLUNIT_VERSION).ChangeFrom(this, productVersion);
        }

        private void GetModuleInformation(IReadWriteUtils readWriteUtils)
        {
            string moduleCCReference = INVARIANT_EMPTY_ITEM;
            moduleCCReference = readWriteUtils.ReadCommunicationInfo();
            // The module reference is written with whatever ReadCommunicationInfo returns, which
            // replaces the initial marker.
            parametersManager.GetAttribute(this.pathOfModuleIdentification + ATTRIBUTE_MODULE_REFERENCE).ChangeFrom(this, moduleCCReference);

        }

        /// <summary>
        /// Big-endian pair: {0x01, 0x2C} gives 0x012C, which is 300; only the first two bytes are
        /// used.
        /// </summary>
        public int ConvertToInt(byte[] inTwoBytePassword)
        {
            int highByte = inTwoBytePassword[0];
            int lowByte = inTwoBytePassword[1];

            highByte = highByte << 8;
            return highByte + lowByte;
        }

        private void GetBaseReference(IReadWriteUtils readWriteUtils)
        {
            string ccReference = INVARIANT_EMPTY_ITEM;
            ccReference = readWriteUtils.ReadBaseInfo();
            parametersManager.GetAttribute(this.pathOfBaseIdentification + ATTRIBUTE_BASE_REFERENCE).ChangeFrom(this, ccReference);
        }

        /// <summary>
        /// Each nibble of the word becomes one hex digit: 0x1203 splits into 0x12 and 0x03 and is
        /// formatted as "V1.2IE03".
        /// </summary>
        private string FormatVersionToString(ushort productVersionCoupled)
        {
            byte actualVersion = GetMostSignificantByte(productVersionCoupled);
            byte actualSubVersion = GetLeastSignificantByte(productVersionCoupled);

            byte actual1 = (byte)((actualVersion >> 4) & 0x0F);
            byte actual2 = (byte)(actualVersion & 0x0F);
            byte actualSub1 = (byte)((actualSubVersion >> 4) & 0x0F);
            byte actualSub2 = (byte)(actualSubVersion & 0x0F);

            return "V" + actual1.ToString("X") + "." + actual2.ToString("X") + "IE" + actualSub1.ToString("X") + actualSub2.ToString("X");
        }

        #region BITWISE OPERATIONS
        /// <summary>
        /// For 0x0A0B, the low byte is 0x0B and the high byte 0x0A; bits above 15 are discarded.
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
        /// Odd-length input drops the last byte: the four bytes {0x00, 0x01, 0x02, 0x03} give the
        /// words 0x0001 and 0x0203.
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
        /// (0x12, 0x34) gives 0x1234, because the first byte is shifted into the high position.
        /// </summary>
        protected static ushort GetWord(byte firstByte, byte secondByte)
        {
            return (ushort)((firstByte << 8) | secondByte);
        }

        #endregion BITWISE OPERATIONS

        #endregion METHODS
    }
}
