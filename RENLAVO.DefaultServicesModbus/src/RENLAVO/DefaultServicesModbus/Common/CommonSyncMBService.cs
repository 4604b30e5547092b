/*
 * Base for synchronous Modbus services that holds the transfer settings and converts between
 * attribute values and register contents as hex strings. Subclasses call ReadTransferConfig before
 * transferring. The protected WriteOneAttribute formats the value as hex, reverses its blocks when
 * little-endian is set and writes one 16-bit register at a time from the given address. The static
 * ReadAsHexString does the reverse and is also used by DefaultGroupSynchro's polling loop.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using System.IO;
using System.Xml;
using Tools.Xml;
using ParametersManager.Descriptors.DataTypes;
using System.Diagnostics;
using System.Text;

namespace RENLAVO.DefaultServicesModbus.Common
{
	public abstract class CommonSyncMBService : SynchronousService
	{
		/// <summary>
		/// Null until ReadTransferConfig runs; the protected WriteOneAttribute substitutes the
		/// defaults in that case.
		/// </summary>
		protected TransferConfig transferConfiguration;
		private bool configFileRead;

		protected CommonSyncMBService( string serviceId, IServiceOwner serviceOwner)
			: base( serviceId, serviceOwner)
		{
			configFileRead = false;
		}
		/// <summary>
		/// Loads "ModbusTransferConfig" at most once per instance. If the file is missing,
		/// transferConfiguration takes 2-byte blocks in big-endian order, as WriteOneAttribute does
		/// without it, and the file is tried again on the next call. Malformed or missing attributes
		/// make the Parse calls throw.
		/// </summary>
		protected void ReadTransferConfig( IKernel kernel)
		{
		if( !configFileRead)
			{
				string fileFullPath = kernel.GetFullAbsoluteBinPath("./protocols/ModbusProtocol.config");
				if(File.Exists(fileFullPath))
				{
					XmlReader reader = Reading.CreateXmlReaderFromFile(fileFullPath,true,true);
					reader.ReadToFollowing("ModbusTransferConfig");
					string blockSizeAsStr = reader.GetAttribute("blockSize");
					string littleEndianAsStr = reader.GetAttribute("littleEndian");
					transferConfiguration = new TransferConfig();
					transferConfiguration.blockSize = ushort.Parse( blockSizeAsStr);
					transferConfiguration.littleEndian = bool.Parse( littleEndianAsStr);
					configFileRead = true;
					reader.Close();
				}
				else
				{
					transferConfiguration = new TransferConfig();
				}
			}
		}
		protected bool WriteOneAttribute( IProtocolsManagerPort protocolManager, IAttribute toWriteInDevice, ushort address,string connectionId)
		{
			TransferConfig config;
			if( transferConfiguration == null)
			{
				config = new TransferConfig();
				config.blockSize = 0x0002;
				config.littleEndian = false;
			}
			else
			{
				config = transferConfiguration;
			}
			return WriteOneAttribute( protocolManager, toWriteInDevice, address,connectionId, config);
		}
		/// <summary>
		/// The value is parsed as a long; one that is not a whole number is not written and gives
		/// false. 32-bit types become 8 hex digits (two registers) and all others 4 hex digits (one
		/// register). For example 300 gives "0000012C" as a 32-bit value and "012C" otherwise.
		/// </summary>
		private bool WriteOneAttribute( IProtocolsManagerPort protocolManager, IAttribute toWriteInDevice, ushort address,string connectionId, TransferConfig config)
		{
		Debug.Assert( toWriteInDevice != null);

		IDataType dataType = toWriteInDevice.DataType;
		bool globalRes = true;
		long valueToWrite;
		if( !long.TryParse( toWriteInDevice.AsObject().ToString(), out valueToWrite))
		{
			return false;
		}

		string hexValue= null;
		if ( dataType.GetType() ==  typeof(UInt32Type)
			|| dataType.GetType() == typeof(Int32Type))
		{
			// Masking keeps the low 32 or 16 bits in two's complement, so -1 gives "FFFFFFFF" or
			// "FFFF". As a 16-bit value, 70000 becomes "1170".
			hexValue = (valueToWrite & 0xFFFFFFFF).ToString("X8");
		}
		else
		{
			hexValue = (valueToWrite & 0xFFFF).ToString("X4");
		}
		
		string actuateTable=null;
		// With 2-byte blocks "0000012C" is sent as "012C0000", while a 16-bit "012C" is a single
		// block and stays as it is.
		if( config.littleEndian)
		{
			actuateTable = FromBigToLittleEndian( hexValue, config.blockSize);
		}
		else
		{
			actuateTable = hexValue;
		}
		globalRes = Transfer( actuateTable, protocolManager, connectionId, address);
		
		return globalRes;
		}

		/// <summary>
		/// Walks from the end of the string and reverses the order of blocks of blockByteSize bytes
		/// (2 hex digits per byte), keeping each block's digits in order. The length is expected to
		/// be a multiple of the block width.
		/// </summary>
		private string FromBigToLittleEndian( string bigHexValue, ushort blockByteSize)
		{
			int hexByteNbrPerBlock = blockByteSize * 2;
			StringBuilder sb = new StringBuilder( bigHexValue.Length);
			for( int i = bigHexValue.Length - hexByteNbrPerBlock; i >= 0; i -= hexByteNbrPerBlock)
			{
				sb.Append( bigHexValue.Substring( i, hexByteNbrPerBlock));
			}
			return sb.ToString();
		}
		/// <summary>
		/// Sends one WRITE_PARAMETER per 4-digit chunk to consecutive addresses: "012C0000" at 100
		/// writes "012C" to 100 and "0000" to 101. A null reply or one without exactly one element
		/// stops the loop and returns false; chunks already sent stay written.
		/// </summary>
		private bool Transfer( string toTransfer, IProtocolsManagerPort protocolManager, string connectionId, ushort startAddress)
		{
			bool res = true;
			System.Diagnostics.Debug.Assert( toTransfer.Length % 4 == 0);
			string atomicBytes=null;
			for( int i = 0; i < toTransfer.Length; i+= 4)
			{
				atomicBytes = toTransfer.Substring( i, 4);
				object[] resActuate = protocolManager.ExecuteCommunicationService("WRITE_PARAMETER",new object[] {connectionId,startAddress,atomicBytes, 30000});
				startAddress++;
				if( resActuate == null || resActuate.Length != 1)
				{
					res = false;
					break;
				}
			}
			return res;
		}

		/// <summary>
		/// Prepends each byte's two hex digits, so the last byte comes first: {0x2C, 0x01} gives
		/// "012C". A single byte is padded, so {0x05} gives "0005", and an empty array gives "".
		/// </summary>
		internal static string ConvertBytesTabToStringHex( byte[] tab)
		{
			StringBuilder hexStr = new StringBuilder( tab.Length * 2);
			foreach( byte b in tab)
			{
				hexStr.Insert( 0, b.ToString("X2"));
			}
			if( hexStr.Length == 2)
			{
				hexStr.Insert( 0, "00");
			}
			return hexStr.ToString();
		}

		/// <summary>
		/// Expects a two-element READ_PARAMETER reply whose second element is the hex string; any
		/// other reply returns null. In little-endian mode blocks of atomicBytesLength bytes are
		/// reversed: 2 registers, 2-byte blocks and "012C0000" give "0000012C". The block count
		/// comes from registersNumber, so the reply must hold 4 hex digits per register.
		/// </summary>
		public static string ReadAsHexString( IProtocolsManagerPort protocolManager,string connectionId, ushort startAdd, ushort registersNumber, bool littleEndian, ushort atomicBytesLength)
		{
			string finalHexValue = null;
			object[] resObjects;
			resObjects = protocolManager.ExecuteCommunicationService( "READ_PARAMETER", new object[] { connectionId, startAdd, registersNumber, 30000});
			if( resObjects != null && resObjects.Length == 2)
			{
				string hexValue = (string)resObjects[ 1];
				if( littleEndian)
				{
					int atomicBytesNbr = 0;
					Debug.Assert( hexValue.Length % atomicBytesLength == 0);
					atomicBytesNbr = (( registersNumber * 2) / atomicBytesLength);
					string[] tmpHex = new string[ atomicBytesNbr];
					int j = 0;
					int tmpHexLength = ( atomicBytesLength * 2);
					int i = atomicBytesNbr - 1;
					while( j < hexValue.Length)
					{
						tmpHex[ i] = hexValue.Substring( j, tmpHexLength);
						j += tmpHexLength;
						i--;
					}
					finalHexValue = string.Concat( tmpHex);
				}
				else
				{
					finalHexValue = hexValue;
				}
			}
			return finalHexValue;
		}
	}
	/// <summary>
	/// A new instance holds the default used without the config file: 2-byte blocks in big-endian order.
	/// </summary>
	public class TransferConfig
	{
		public ushort blockSize = 0x0002;
		public bool littleEndian = false;
	}
}
