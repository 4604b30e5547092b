/*
 * Refreshes the topology identification of a TeSys U device from the physical product, only when
 * Modbus is the active protocol. UpdateTopologyData chooses the Temp or Current configuration
 * paths, depending on whether the stored topology matches, and keeps them in fields. It then
 * connects through a read/write helper, reads the base, control unit and module references in that
 * order, writes each into its attribute, and disconnects. The remaining helpers convert between
 * bytes, 16-bit words and a version string.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using System;
using System.Collections;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysUSystemServices.Identification
{
	/// <summary>
	/// Passes the id UpdateTopologyFromPhysical to the base constructor; the product-specific reads
	/// are in the UpdateTopologyData override.
	/// </summary>
	[DefaultServiceAttribute(true)]
	public class TeSysUUpdateTopologyFromPhysical : RENLAVO.SysDev.System.UpdateTopologyFromPhysical
	{
		#region Enums

		private enum CUTYPE
		{

			STANDARD = 0x2,			
			ADVANCED = 0x04,
			MULTIFUNCTIONAL = 0x10
		}
		#endregion

		#region Fields

		/// <summary>
		/// Each part has a Current and a Temp parameter path ending in a separator, to which an
		/// ATB# attribute name is appended.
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

		private string msconnectionId;
		/// <summary>
		/// Compared with the identifier returned by GetActiveProtocol; with any other protocol,
		/// UpdateTopologyData returns false without reading.
		/// </summary>
		private const string MODBUS_ID = "59629a40-285f-11db-a98b-0800200c9a66";
		private readonly string _ReadServiceId = "READ_PARAMETER";
		private readonly string msconnectionTimeOut = "30000";

        /// <summary>
        /// Starting value of the read strings; each is replaced by the value read before anything
        /// is written.
        /// </summary>
        private const string INVARIANT_EMPTY_ITEM = "empty";

		private const string CONTROLLER_LUCA = "LUCA";
		private const string CONTROLLER_LUCB = "LUCB";

		/// <summary>
		/// Set on each UpdateTopologyData call before the Get methods run; those methods only
		/// append an attribute name to these paths.
		/// </summary>
		private string pathOfBaseIdentification = "";
		private string pathOfControlUnitIdentification = "";
		private string pathOfModuleIdentification = "";
		#endregion

		#region ctor

		public TeSysUUpdateTopologyFromPhysical(IDeviceBrick serviceOwner)
			: base("UpdateTopologyFromPhysical", serviceOwner)
		{}        
		#endregion

		#region Overriden methods

        /// <summary>
        /// Once the protocol check passes, the result is true even when the helper is null or the
        /// connection fails, in which case nothing is written.
        /// </summary>
        public override bool UpdateTopologyData(object[] updateTopoArguments)
        {
            bool result = false;

            // This service only runs when the active protocol is Modbus
            if (protocolsManager.GetActiveProtocol() != MODBUS_ID)
                return false;

			// When the stored topology does not match, the values read go into the Temp
			// configurations and Current is left as it is; on a match they are written straight
			// into Current.
			bool readInCurrentCfg = !this.IsTopologyMatch;

			if (readInCurrentCfg)
			{
				pathOfBaseIdentification = PATH_TEMP_BASE_IDENTIFICATION;
				pathOfControlUnitIdentification = PATH_TEMP_CONTROLUNIT_IDENTIFICATION;
				pathOfModuleIdentification = PATH_TEMP_MODULE_IDENTIFICATION;
			}
			else
			{
				pathOfBaseIdentification = PATH_CURRENT_BASE_IDENTIFICATION;
				pathOfControlUnitIdentification = PATH_CURRENT_CONTROLUNIT_IDENTIFICATION;
				pathOfModuleIdentification = PATH_CURRENT_MODULE_IDENTIFICATION;
			}

            // A new helper is created for each update; the connection, every read and the
            // disconnection all go through it.
            TeSysUUtilities.IReadWriteUtils readWriteUtils = TeSysUUtilities.ReadWriteUtilsInstantiator.CreateRelInstance(systemDevice);
			if (readWriteUtils != null && readWriteUtils.ConnectToDevice())
			{
				// Base reference
				GetBaseReference(readWriteUtils);

				// Control unit information : version and reference
				GetControlUnitInformation(readWriteUtils);

				// Module reference
				GetModuleInformation(readWriteUtils);

				// Disconnect the connection
				readWriteUtils.DisconnectFromDevice();
			}

			result = true;
            return result;
        }

		/// <summary>
		/// ReadControllerInfo must return at least two items, reference first and firmware version
		/// second; with fewer, the ArrayList indexer throws.
		/// </summary>
		private void GetControlUnitInformation(TeSysUUtilities.IReadWriteUtils readWriteUtils)
		{
			String controllerRef = INVARIANT_EMPTY_ITEM;
			String controllerVersion = INVARIANT_EMPTY_ITEM;

			int controlUnitType = readWriteUtils.GetControlUnitType();

            ArrayList info = readWriteUtils.ReadControllerInfo();
            controllerRef = info[0].ToString();
            controllerVersion = info[1].ToString();

			// The reference is written before the version, each with this service as the change
			// source.
			parametersManager.GetAttribute(pathOfControlUnitIdentification + ATTRIBUTE_CONTROLUNIT_REFERENCE).ChangeFrom(this, controllerRef);
			parametersManager.GetAttribute(pathOfControlUnitIdentification + ATTRIBUTE_CONTROLUNIT_VERSION).ChangeFrom(this, controllerVersion);
		}

		private void GetModuleInformation(TeSysUUtilities.IReadWriteUtils readWriteUtils)
		{
			String moduleRef = INVARIANT_EMPTY_ITEM;

			moduleRef = readWriteUtils.ReadCommunicationInfo();

			this.parametersManager.GetAttribute(pathOfModuleIdentification + ATTRIBUTE_MODULE_REFERENCE).ChangeFrom(this, moduleRef);
		}


		/// <summary>
		/// Convert a two byte array into an integer
		/// </summary>
		/// <param name="inTwoBytePassword">The two byte array containing the password</param>
		/// <returns>The corresponding integer value</returns>
		public int ConvertToInt(byte[] inTwoBytePassword)
		{
			// Big-endian: {0x01, 0x02} gives 0x0100 + 0x02 = 258. Arrays shorter than two bytes
			// throw, and extra bytes are ignored.
			int upper = inTwoBytePassword[0];
			int lower = inTwoBytePassword[1];

			upper = upper << 8;
			return upper + lower;
		}

		private void GetBaseReference(TeSysUUtilities.IReadWriteUtils readWriteUtils)
        {
			String baseRef = INVARIANT_EMPTY_ITEM;
			baseRef = readWriteUtils.ReadBaseInfo();

	        this.parametersManager.GetAttribute(pathOfBaseIdentification + ATTRIBUTE_BASE_REFERENCE).ChangeFrom(this, baseRef);
        }

		/// <summary>
		/// Each nibble is printed as one hex digit with no padding: 0x3204 gives V3.2IE04, and
		/// 0x1A0B gives V1.AIE0B.
		/// </summary>
		private string FormatVersionToString(ushort productVersionCoupled)
		{
			byte highByte = GetMostSignificantByte(productVersionCoupled);
			byte lowByte = GetLeastSignificantByte(productVersionCoupled);

			// Computation of  V03.02IE04

			byte V = (byte)(highByte >> 4 & 0x0F);		// V_
			byte R = (byte)(highByte& 0x0F);				// _R
			byte A = (byte)(lowByte >> 4 & 0x0F);		// _V
			byte Z = (byte)(lowByte & 0x0F);			// _Z

			return "V" + V.ToString("X") + "." + R.ToString("X") + "IE" + A.ToString("X") + Z.ToString("X");
		}

		/// <summary>
		/// Retrieves the least significant byte from the given code parameter
		/// </summary>
		public static byte GetLeastSignificantByte(uint code)
		{
			// Keeps bits 0 to 7 only, so 0x3204 gives 0x04.
			return (byte)(code & 0xFF);
		}

		/// <summary>
		/// Retrieves the most significant byte from the given code parameter
		/// </summary>
		public static byte GetMostSignificantByte(uint code)
		{
			// Keeps bits 8 to 15 only: 0x12345678 shifts to 0x123456, and the cast to byte leaves
			// 0x56.
			return (byte)((byte)(code >> 8) & 0xFF);
		}

		/// <summary>
		/// Pairs bytes into big-endian words; an odd trailing byte is dropped, so {0x12, 0x34,
		/// 0x56} gives the single word 0x1234.
		/// </summary>
		private ushort[] ByteToShort(byte[] bytesArray)
		{
			int size = bytesArray.Length / 2;
			ushort[] shortArray = new ushort[size];

			for (int i = 0; i < size; i++)
				shortArray[i] = GetWord(bytesArray[i * 2], bytesArray[i * 2 + 1]);

			return shortArray;
		}

		/// <summary>
		/// firstByte becomes the high byte: (0xAB, 0xCD) gives 0xABCD.
		/// </summary>
		protected static ushort GetWord(byte firstByte, byte secondByte)
		{
			return (ushort)(firstByte << 8 | secondByte);
		}
		#endregion
	}
}
