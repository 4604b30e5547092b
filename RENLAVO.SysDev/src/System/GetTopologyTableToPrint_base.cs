namespace RENLAVO.SysDev.System
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Globalization;
    using global::System.IO;
    using global::System.Text;
    using global::System.Xml;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using RENLAVO.SysDev.Architecture;
    using RENLAVO.SysDev.Device;
    using ParametersManager.Valorizations.Configurations;

    /// <summary>
    /// Retrieves the topology table to print.
    /// The table is sent in an XML format such as: <br/>
    /// &lt;TopologyTable driveImagePath="ImagePath"&gt; <br/>
    /// &lt;TopologyInfo id="0" label="LabelOfTopology1" value="Module Libre" /&gt; <br/>
    /// &lt;TopologyInfo id="1" label="LabelOfTopology2" value="2" /&gt; <br/>
    /// &lt;TopologyInfo id="2" label="LabelOfTopology3" value="Activé" /&gt; <br/>
    /// &lt;TopologyInfo id="3" label="LabelOfTopology4" value="1 X10 Modulation" /&gt; <br/>
    /// &lt;TopologyInfo id="4" label="LabelOfTopology5" value="7" /&gt; <br/>
    /// &lt;/TopologyTable&gt; <br/>
    /// </summary>
    public abstract class GetTopologyTableToPrint : SynchronousService
    {
        #region Constants
        private const string _SERVICE_ID = "SystemGetTopologyTableToPrint";
        protected const string _XMLELEMENT_TOPOLOGYTABLE = "TopologyTable";
        protected const string _XMLELEMENT_TOPOLOGYINFO = "TopologyInfo";
        protected const string _XMLELEMENTATTRIB_ID = "id";
        protected const string _XMLELEMENTATTRIB_DESC = "descriptor";
        protected const string _XMLELEMENTATTRIB_VALUE = "value";
        protected const string _XMLELEMENTATTRIB_BGCOLOR = "bgcolor";
        protected const string _XMLELEMENTATTRIB_DRIVEIMG = "driveImagePath";
        protected const string _XMLELEMENTATTRIB_BRANDIMG = "brandImagePath";
        #endregion Constants

        #region Members
        /// <summary>
        /// The owner is kept, while image paths are resolved through the kernel.
        /// </summary>
        private readonly IDeviceBrick m_deviceBrick;

        protected IConfiguration m_topologyConfig;

        protected string m_title = string.Empty;
        #endregion Members

        #region Constructor
        public GetTopologyTableToPrint(IDeviceBrick serviceOwner)
            : base(_SERVICE_ID, serviceOwner)
        {
            m_deviceBrick = serviceOwner;
        }

        /// <summary>
        /// Returns an description table to print corresponding to the configuration handled by architecture elements
        /// (device / profile)
        /// </summary>
        /// <returns>XML description table.</returns>
        private string GetXmlEmptyDataTable()
        {
            StringBuilder result = new StringBuilder();
            StringWriter sw = new StringWriter(result);
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);

            xmlWriter.WriteStartElement(_XMLELEMENT_TOPOLOGYTABLE);
            xmlWriter.WriteEndElement();

            return result.ToString();
        }        
        #endregion Constructor

        #region Methods
        /// <summary>
        /// Subclasses override these hooks; null descriptors produce a table with no rows, and null
        /// or empty image paths leave the attribute out.
        /// </summary>
        protected virtual IList<TopologyDescriptor> TopologyDescriptors
        {
            get { return null; }
        }

        protected virtual string BrandImagePath
        {
            get { return null; }
        }

        protected virtual string DriveImagePath
        {
            get { return null; }
        }

        /// <summary>
        /// Returns an description table to print corresponding to the configuration handled by architecture elements
        /// (device / profile)
        /// </summary>
        /// <returns>XML description table.</returns>
        protected virtual string GetXmlDataTable()
        {
            StringBuilder result = new StringBuilder();
            StringWriter sw = new StringWriter(result);
            XmlTextWriter xmlWriter = new XmlTextWriter(sw);

            string brandImagePath = this.BrandImagePath;
            string driveImagePath = this.DriveImagePath;
            IList<TopologyDescriptor> topologyTableDescriptors = this.TopologyDescriptors;
            // Row ids are positions in descriptor order, 0, 1, 2…, written in invariant culture.
            int current = 0;

            xmlWriter.WriteStartElement(_XMLELEMENT_TOPOLOGYTABLE);
            if (!String.IsNullOrEmpty(driveImagePath))
            {
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_DRIVEIMG, kernel.GetFullAbsoluteBitmapsPath(driveImagePath));
            }
            if (!String.IsNullOrEmpty(brandImagePath))
            {
                xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BRANDIMG, kernel.GetFullAbsoluteBitmapsPath(brandImagePath));
            }

            if (null != topologyTableDescriptors)
            {
                foreach (TopologyDescriptor topologyDescriptor in topologyTableDescriptors)
                {
                    xmlWriter.WriteStartElement(_XMLELEMENT_TOPOLOGYINFO);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_ID ,  current.ToString(CultureInfo.InvariantCulture));
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_DESC, topologyDescriptor.Label);
                    xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_VALUE, topologyDescriptor.Value);
                    // The background color is written only when set, so the two-argument
                    // constructor leaves it out.
                    if (null != topologyDescriptor.BackgroundColor)
                    {
                        xmlWriter.WriteAttributeString(_XMLELEMENTATTRIB_BGCOLOR, topologyDescriptor.BackgroundColor);
                    }
                    xmlWriter.WriteEndElement();
                    current++;
                }
            }

            // Nothing flushes the XmlTextWriter before reading the buffer, so the text depends on
            // what it has already pushed to the StringWriter.
            xmlWriter.WriteEndElement();

            return result.ToString();
        }
        #endregion Methods

        #region Overrides
        /// <summary>
        /// Executes the service.
        /// </summary>
        /// <param name="arguments"> @li [0] Boolean true if the total of active modules should be set into XML, false otherwise
        ///                          @li [1] Name of the profile
        /// </param>
        /// <returns> Returns an XML string.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            string results = GetXmlEmptyDataTable();
            // Expects [0] an IConfiguration and [1] a title string; a bad type throws an
            // InvalidCastException.
            if (null != arguments && arguments.Length > 1)
            {
                m_topologyConfig = (IConfiguration)arguments[0];
                m_title = (string)arguments[1];

                if(null != m_topologyConfig)
                {
                    results = GetXmlDataTable();
                }
            }

            // The result is a string array, not an object array, holding one XML string.
            return new string[] { results };
        }
        #endregion Overrides
    }

    /// <summary>
    /// One printable row: label and value, plus an optional background color.
    /// </summary>
    public class TopologyDescriptor
    {        
        public TopologyDescriptor(string label, string value)
        {
            this.Label  = label;
            this.Value  = value;
            this.BackgroundColor = null;
        }

        public TopologyDescriptor(string label, string value, string bkgColor)
            : this(label, value)
        {
            this.BackgroundColor = bkgColor;
        }

        public string Label { get; private set; }

        public string Value { get; private set; }

        public string BackgroundColor { get; private set; }
    }
}
