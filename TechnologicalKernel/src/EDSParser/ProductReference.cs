/*
 * Plain holder for the [DeviceInfo] facts of one device, written through the EDSFile Set and Add
 * methods and read back through EDSFile.ProductReference. No value is checked. Strings start as
 * null, numbers as 0 and flags as false until something sets them.
 */
using System.Collections.Generic;

namespace EDSParser
{
    /// <summary>
    /// This class contains all the information on the CANopen devices.
    /// </summary>
    internal class ProductReference
	{
		private string vendorName;
		private uint vendorNumber;
		private string productName;
		private uint productNumber;
		private uint revisionNumber;
		/// <summary>
		/// Created empty in the constructor so AddSupportedBaudrates can append straight away. Baud
		/// rates are kept in file order, and a repeated BaudRate_ key adds a duplicate entry.
		/// </summary>
		private List<uint> supportedBaudrates;
		private bool simpleBootUpMaster;
		private bool simpleBootUpSlave;
		private uint granularity;
		private bool dynamicChannelsSupported;
		private bool groupMessaging;
		private ushort nrOfRXPDO;
		private ushort nrOfTXPDO;
		private bool lssSupported;

		public ProductReference()
		{
			supportedBaudrates = new List<uint>();
		}

		public string VendorName
		{
			get
			{
				return vendorName;
			}
			set
			{
				vendorName = value;
			}
		}

		public uint VendorNumber
		{
			get
			{
				return vendorNumber;
			}
			set
			{
				vendorNumber = value;
			}
		}

		public string ProductName
		{
			get
			{
				return productName;
			}
			set
			{
				productName = value;
			}
		}

		public uint ProductNumber
		{
			get
			{
				return productNumber;
			}
			set
			{
				productNumber = value;

			}
		}

		public uint RevisionNumber
		{
			get
			{
				return revisionNumber;
			}
			set
			{
				revisionNumber = value;
			}
		}

		public List<uint> SupportedBaudrates
		{
			get
			{
				return supportedBaudrates;
			}
			// Replacing the list detaches the old one; later AddSupportedBaudrates calls append to
			// whichever list was assigned last.
			set
			{
				supportedBaudrates = value;
			}
		}

		public bool SimpleBootUpMaster
		{
			get
			{
				return simpleBootUpMaster;
			}
			set
			{
				simpleBootUpMaster = value;
			}
		}

		public bool SimpleBootUpSlave
		{
			get
			{
				return simpleBootUpSlave;
			}
			set
			{
				simpleBootUpSlave = value;
			}
		}

		public uint Granularity
		{
			get
			{
				return granularity;
			}
			set
			{
				granularity = value;
			}
		}

		public bool DynamicChannelsSupported
		{
			get
			{
				return dynamicChannelsSupported;
			}
			set
			{
				dynamicChannelsSupported = value;
			}
		}

		public bool GroupMessaging
		{
			get
			{
				return groupMessaging;
			}
			set
			{
				groupMessaging = value;
			}
		}

		/// <summary>
		/// Set through SetNrOfRXPDO and SetNrOfTXPDO. ParseDeviceInfo reads no PDO count keys, so
		/// after Parse alone both counts stay 0.
		/// </summary>
		public ushort NrOfRXPDO
		{
			get
			{
				return nrOfRXPDO;
			}
			set
			{
				nrOfRXPDO = value;
			}
		}

		public ushort NrOfTXPDO
		{
			get
			{
				return nrOfTXPDO;
			}
			set
			{
				nrOfTXPDO = value;
			}
		}

		public bool LssSupported
		{
			get
			{
				return lssSupported;
			}
			set
			{
				lssSupported = value;
			}
		}
	}
}
