/*
 * Produces the print data for a TeSysT device: a topology table as XML plus the brand and product
 * picture paths. DoExecute takes a configuration and a title, stores them in the inherited fields
 * and asks the base class for the XML table; the overridden TopologyDescriptors builds the rows
 * from that configuration. DriveImagePath instead reads the controller and expansion references
 * from the device's own parameters manager. It reduces them to a family code and an expansion
 * prefix, then looks the pair up in the picture list that the constructor fills once. Failures
 * give a null row list or the default picture instead of an exception.
 */
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;

using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;

using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

using TeSysTResources.Properties;

namespace TeSysTSystemServices.DataToPrint
{
    /// <summary>
    /// Builds the printable topology table and chooses the product picture from the current
    /// controller and expansion references.
    /// </summary>
    public class PrintTopology : GetTopologyTableToPrint
    {
        /// <summary>
        /// Holds a descriptor text and its unit; both are set only through the constructor, and
        /// UnitSeparator is a single space.
        /// </summary>
        internal class ValueSetting
        {
            public const string UnitSeparator = " ";
            public string Descriptor
            {
                get;
                private set;
            }
            public string Unit
            {
                get;
                private set;
            }
            public ValueSetting(string descriptor, string unit)
            {
                Descriptor = descriptor;
                Unit = unit;
            }
        }

        #region Constants
        /// <summary>
        /// Relative picture paths under the TeSysT folder; the drive picture is the fallback when
        /// no specific controller and expansion picture is found.
        /// </summary>
        private const string _DRIVE_IMAGE_PATH = "TeSysT\\TeSysT.png";
        private const string _BRAND_IMAGE_PATH = "TeSysT\\BrandLogoForPrinting.gif";
        private const string _PANEL_TOPOLOGY_INFORMATION = "DeviceView.TabsPanel.TopologyPanel.TopologyInformationPanel";

        /// <summary>
        /// Hex RGB colours: the darker gray shades section header rows and the lighter one every
        /// other data row.
        /// </summary>
        private const string _COLOR_LIGHTGRAY = "#C0C0C0";
        private const string _COLOR_LIGHTLIGHTGRAY = "#F0F0F0";

        /// <summary>
        /// Label of the software version row, used as is rather than through the localized
        /// resources like the other row labels.
        /// </summary>
        private const string SOFTWARE_VERSION_TEXT = "Tesys T Software Version";
        private readonly IDeviceBrick deviceBrick;
        #endregion

        /// <summary>
        /// Working values of DriveImagePath; each read overwrites both before using them, so
        /// nothing carries over from one call to the next.
        /// </summary>
        private string _controlUnitName = string.Empty;
        private string _expansionName = string.Empty;

        /// <summary>
        /// Picture file names searched by DriveImagePath; filled by the constructor and not changed
        /// afterwards.
        /// </summary>
        private List<string> _allDeviceImagePath = new List<string>();

        #region ShowContextualHelp Members
        public PrintTopology(IDeviceBrick serviceOwner)
            : base(serviceOwner)
        {
            // Product Image
            deviceBrick = serviceOwner;
            // The list is filled here, so every later read of DriveImagePath has the full set of
            // names to search.
            SetAllDeviceImagePath();
        }

        /// <summary>
        /// With a configuration and a title, returns the table as XML in a one-element array;
        /// otherwise the base behaviour applies.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            string xmlString = string.Empty;

            // With fewer than two arguments, including null, the call goes to the base
            // implementation; arguments beyond the second are ignored, and the first two must be
            // an IConfiguration and a string or the casts throw.
            if (arguments != null && arguments.Length > 1)
            {
                // Both values are stored in the inherited fields before GetXmlDataTable runs;
                // TopologyDescriptors reads m_topologyConfig.
                m_topologyConfig = (IConfiguration)arguments[0];
                m_title = (string)arguments[1];
                xmlString = GetXmlDataTable();

                return new object[] { xmlString };
            }
            return base.DoExecute(arguments);
        }

        /// <summary>
        /// Rows come in three sections (characteristics, structure, software), each opened by a
        /// header row in light gray. Any missing sub-configuration or attribute makes the whole
        /// list null.
        /// </summary>
        protected override IList<TopologyDescriptor> TopologyDescriptors
        {
            get
            {
                try
                {
                    // Each lookup chains on the previous result, so a null m_topologyConfig or a
                    // missing sub-configuration or parameter throws and lands in the catch.
                    IParameter currControllerPara = m_topologyConfig.GetSubConfiguration("CONTROLLER_Current").GetParameter("CONTROLLER_Identification");

                    IParameter currExpansionPara = m_topologyConfig.GetSubConfiguration("EXPANSION_Current").GetParameter("EXPANSION_Identification");

                    IParameter currDeviceInformationPara = m_topologyConfig.GetSubConfiguration("DEVICE_INFORMATION_Current").GetParameter("DEVICE_INFORMATION_Identification");

                    // Thirteen rows: three headers with an empty value, five characteristics, four
                    // structure rows (controller and expansion references, each followed by its
                    // firmware version) and one software row. Shaded and unshaded rows alternate
                    // within each section.
                    return new List<TopologyDescriptor>() {
                        new TopologyDescriptor(Resources.ResourceManager.GetString("F1_CHAR", Thread.CurrentThread.CurrentUICulture), "", _COLOR_LIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("CHARACID_IRANGE", Thread.CurrentThread.CurrentUICulture), currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_CurrentRange").AsString(), _COLOR_LIGHTLIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("CHARACID_VCTRL", Thread.CurrentThread.CurrentUICulture), currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_ControlVoltage").AsString()),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("CHARACID_NETWORK", Thread.CurrentThread.CurrentUICulture), currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_NetworkProtocol").AsString(), _COLOR_LIGHTLIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("CHARACID_VMEASURE", Thread.CurrentThread.CurrentUICulture), currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_VoltageMeasurement").AsString()),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("CHARACID_EXPIO", Thread.CurrentThread.CurrentUICulture), currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_ExpansionI/O").AsString(), _COLOR_LIGHTLIGHTGRAY),

                        new TopologyDescriptor(Resources.ResourceManager.GetString("F1_STRUCT", Thread.CurrentThread.CurrentUICulture), "", _COLOR_LIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("SLOTID_CONTROLLER", Thread.CurrentThread.CurrentUICulture), currControllerPara.GetAttribute("CONTROLLER_CommercialReference").AsString(), _COLOR_LIGHTLIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("TCOL_VER", Thread.CurrentThread.CurrentUICulture), currControllerPara.GetAttribute("CONTROLLER_FirmwareVersion").AsString()),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("SLOTID_EXPANSION", Thread.CurrentThread.CurrentUICulture), currExpansionPara.GetAttribute("EXPANSION_CommercialReference").AsString(),_COLOR_LIGHTLIGHTGRAY),
                        new TopologyDescriptor(Resources.ResourceManager.GetString("TCOL_VER", Thread.CurrentThread.CurrentUICulture), currExpansionPara.GetAttribute("EXPANSION_FirmwareVersion").AsString()),
            
                        new TopologyDescriptor(Resources.ResourceManager.GetString("F1_SW", Thread.CurrentThread.CurrentUICulture), "", _COLOR_LIGHTGRAY),
                        new TopologyDescriptor(SOFTWARE_VERSION_TEXT, currDeviceInformationPara.GetAttribute("DEVICE_INFORMATION_TeSysTSoftwareVersion").AsString(), _COLOR_LIGHTLIGHTGRAY)
                    };
                }
                catch
                {
                    // Any exception, including a failed resource lookup, gives null rather than a
                    // partial list.
                    return null;
                }
            }
        }
        #endregion

        protected override string BrandImagePath
        {
            get { return _BRAND_IMAGE_PATH; }
        }

        /// <summary>
        /// Falls back to the generic TeSysT picture when no listed picture matches or when a lookup
        /// throws.
        /// </summary>
        protected override string DriveImagePath
        {
            get
            {
                try
                {
                    // Both references come from the device's parameters manager, not from the
                    // configuration passed to DoExecute, so the picture can differ from the
                    // table's contents.
                    _controlUnitName = deviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#CONTROLLER_Current|PRM#CONTROLLER_Identification|ATB#CONTROLLER_CommercialReference").AsString();
                    _expansionName = deviceBrick.ParametersManager.GetAttribute("MDL#Topology|CFG#EXPANSION_Current|PRM#EXPANSION_Identification|ATB#EXPANSION_CommercialReference").AsString();

                    string UIPicStringFormat = string.Empty;
                    // The checks are independent ifs, so a later match overrides an earlier one;
                    // for example, "CBD" containing an E still ends as LTMRCO.
                    if (_controlUnitName.Contains("E"))
                    {
                        _controlUnitName = "LTMRET";
                    }
                    if (_controlUnitName.Contains("CBD") || _controlUnitName.Contains("MFM"))
                    {
                        _controlUnitName = "LTMRCO";
                    }
                    if (_controlUnitName.Contains("MBD") || _controlUnitName.Contains("CFM"))
                    {
                        _controlUnitName = "LTMRMB";
                    }
                    if (_controlUnitName.Contains("PBD") || _controlUnitName.Contains("PFM"))
                    {
                        _controlUnitName = "LTMRPB";
                    }
                    // A reference that matches none of these checks keeps its full text, which
                    // then matches no listed picture and gives the default.
                    if (_controlUnitName.Contains("DBD") || _controlUnitName.Contains("DFM"))
                    {
                        _controlUnitName = "LTMRDN";
                    }

                    // Equals is case-sensitive, so only the exact text "empty" selects the
                    // no-expansion picture; for example "LTMR08MBD" with "empty" gives
                    // "LTMRMB+NO_Expansion".
                    if (_expansionName.Equals("empty"))
                    {
                        UIPicStringFormat = _controlUnitName + "+NO_Expansion" ;
                    }
                    else
                    {
                        // Takes the first 7 characters of the expansion reference, such as
                        // "LTMEV40" from a longer reference. A reference shorter than 7 throws and
                        // falls back to the default picture.
                        UIPicStringFormat = _controlUnitName + "+" + _expansionName.Substring(0, 7);
                    }

                    // A substring match against the known file names; the first hit wins.
                    foreach (string items in _allDeviceImagePath)
                    {
                        // For controller "LTMR08MBD" and expansion "LTMEV40FM" the pattern is
                        // "LTMRMB+LTMEV40", which is contained in "LTMRMB+LTMEV40.png", so the
                        // result is "TeSysT\\LTMRMB+LTMEV40.png".
                        if (items.Contains(UIPicStringFormat))
                        {
                            return "TeSysT\\" + items;
                        }
                    }

                    // Reached when the built pattern is part of no listed name.
                    return _DRIVE_IMAGE_PATH;

                }
                catch
                {
                    // Covers a null attribute, a null reference text and a too-short expansion
                    // reference alike.
                    return _DRIVE_IMAGE_PATH;
                }
            }
        }

        /// <summary>
        /// The known controller and expansion picture combinations; a new picture file has to be
        /// added here to be found.
        /// </summary>
        private void SetAllDeviceImagePath()
        {
            // Add all device picture path
            _allDeviceImagePath.Add("LTMRCO+LTMEV40.png");
            // Names are a family code, a plus sign, then either the seven-character expansion
            // prefix or NO_Expansion, the same shape as the pattern DriveImagePath builds; five
            // families each have two pictures.
            _allDeviceImagePath.Add("LTMRCO+NO_Expansion.png");
            _allDeviceImagePath.Add("LTMRDN+LTMEV40.png");
            _allDeviceImagePath.Add("LTMRDN+NO_Expansion.png");
            _allDeviceImagePath.Add("LTMRET+LTMEV40.png");
            _allDeviceImagePath.Add("LTMRET+NO_Expansion.png");
            _allDeviceImagePath.Add("LTMRMB+LTMEV40.png");
            _allDeviceImagePath.Add("LTMRMB+NO_Expansion.png");
            _allDeviceImagePath.Add("LTMRPB+LTMEV40.png");
            _allDeviceImagePath.Add("LTMRPB+NO_Expansion.png");
        }
    }
}
