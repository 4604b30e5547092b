/*
 * Holds the result of reading one EDS file: the [FileInfo] values, a ProductReference filled from
 * [DeviceInfo], and the object dictionary of CANIndex entries keyed by index. EDSParser creates an
 * empty instance and fills it through the property setters, the Set and Add methods and the live
 * ObjectsDictionary. ProcessChannelXml later reads the dictionary back through ObjectsDictionary
 * and GetCANobject.
 */
using System.Collections.Generic;
using EDSParser.EDS;

namespace EDSParser
{
    /// <summary>
    ///  Encapsulates a read EDS file content 
    /// </summary>
    internal class EDSFile
	{
		private string fileName;
		private ushort fileVersion;
		private ushort fileRevision;
		private string description;
        private string edsVersionSpecification;
		/// <summary>
		/// Created once in the constructor and never replaced; the Set and Add methods below write
		/// into this one instance rather than building a new reference.
		/// </summary>
		private readonly ProductReference productReference;
        /// <summary>
        /// Sorted by index, so enumeration runs in ascending index order; ProcessChannelXml depends
        /// on that order to walk the PDO mapping ranges.
        /// </summary>
        private SortedDictionary<uint, CANIndex> objectsDictionary;

		public EDSFile()
		{
			description = string.Empty;
			edsVersionSpecification = string.Empty;
			fileName = string.Empty;
			fileRevision = 0;
			fileVersion = 0;
			objectsDictionary = new SortedDictionary<uint, CANIndex>();
			productReference = new ProductReference();
		}

		public string FileName
		{
			get { return fileName; }
			set { fileName = value; }
		}

		public ushort FileVersion
		{
			get { return fileVersion; }
			set { fileVersion = value; }
		}

        public string EdsVersionSpecification{ get; set; }
      
		public ushort FileRevision
		{
			get { return fileRevision; }
			set { fileRevision = value; }
		}

		public string Description
		{
			get { return description; }
			set { description = value; }
		}

		public ProductReference ProductReference
		{
			get { return productReference; }
		}

		/// <summary>
		/// Returns the field itself, not a copy, so EDSParser adds indexes to it directly.
		/// </summary>
		public SortedDictionary<uint, CANIndex> ObjectsDictionary
		{
			get { return objectsDictionary; }
		}
        
        /// <summary>
        /// Throws KeyNotFoundException when the index was never parsed. SubIndex 0 of an index
        /// without an explicit sub 0 entry yields the CANIndex itself, e.g. for a plain [1000]
        /// section.
        /// </summary>
        public CANobject GetCANobject(uint index, uint subIndex)
        {
            return objectsDictionary[index].GetCANobject(subIndex);
        }

    	public void SetVendorName(string vendorName)
		{
			productReference.VendorName = vendorName;
		}

		public void SetVendorNumber(uint vendorNumber)
		{
			productReference.VendorNumber = vendorNumber;
		}

		public void SetProductName(string productName)
		{
			productReference.ProductName = productName;
		}

		public void SetProductNumber(uint productNumber)
		{
			productReference.ProductNumber = productNumber;
		}

		public void SetRevisionNumber(uint revisionNumber)
		{
			productReference.RevisionNumber = revisionNumber;
		}

		public void AddSupportedBaudrates(uint baudrate)
		{
			productReference.SupportedBaudrates.Add(baudrate);
		}

		public void SetSimpleBootUpMaster(bool simpleBootUpMaster)
		{
			productReference.SimpleBootUpMaster = simpleBootUpMaster;
		}

		public void SetSimpleBootUpSlave(bool simpleBootUpSlave)
		{
			productReference.SimpleBootUpSlave = simpleBootUpSlave;
		}

		public void SetGranularity(uint granularity)
		{
			productReference.Granularity = granularity;
		}

		public void SetDynamicChannelsSupported(bool supportsDynamicChannels)
		{
			productReference.DynamicChannelsSupported = supportsDynamicChannels;
		}

		public void SetGroupMessaging(bool groupMessaging)
		{
			productReference.GroupMessaging = groupMessaging;
		}

		public void SetNrOfRXPDO(ushort number)
		{
			productReference.NrOfRXPDO = number;
		}

		public void SetNrOfTXPDO(ushort number)
		{
			productReference.NrOfTXPDO = number;
		}

		public void SetLssSupported(bool lssSupported)
		{
			productReference.LssSupported = lssSupported;
		}
	}
}
