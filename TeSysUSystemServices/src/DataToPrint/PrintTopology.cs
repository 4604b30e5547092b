/*
 * Produces the printable topology report of a TeSys U device by overriding the rows, brand image
 * and drive picture of the GetTopologyTableToPrint service. DoExecute either takes a configuration
 * and a title from the caller and builds the XML table directly, or falls back to the base
 * behaviour. TopologyDescriptors reads identification parameters from m_topologyConfig into three
 * titled sections. DriveImagePath builds a picture name from the control unit and module
 * commercial references, looks it up among 24 bundled pictures, and falls back to a generic drive
 * image when there is no match. The picture list is filled once, in the constructor.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using ParametersManager.Valorizations.Attributes;
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using ArchitectureLayer.Architecture.Attributes;

namespace TeSysUSystemServices.DataToPrint
{
	public class PrintTopology : GetTopologyTableToPrint
	{
		#region Constants
		/// <summary>
		/// Fallback picture returned by DriveImagePath when no bundled name matches or the
		/// references cannot be read; like the other image paths, it is relative.
		/// </summary>
		private const string DRIVE_IMAGE_PATH = "TeSysU\\TeSysU.png";
		private const string BRAND_IMAGE_PATH = "TeSysU\\BrandLogoForPrinting.gif";
		/// <summary>
		/// Put in front of a matched picture name, so LUCA+LULC07.png is returned as
		/// TeSysU\LUCA+LULC07.png.
		/// </summary>
		private const string TESYSU_DIR_PATH = "TeSysU\\";

		/// <summary>
		/// The Identification top sub panel
		/// </summary>
		private const string _PANEL_TOPOLOGY_INFORMATION = @"DeviceView.TabsPanel.TopologyPanel.TopologyInformationPanel";

		/// <summary>
		/// Color to paint tile rectangle
		/// </summary>
		private const string _COLOR_LIGHTGRAY = "#C0C0C0";


		/// <summary>
		/// Color to paint alternate Rows
		/// </summary>
		private const string _COLOR_LIGHTLIGHTGRAY = "#F0F0F0";

		/// <summary>
		/// This row label is used as-is in every culture, unlike the other row labels, which are
		/// looked up in the resources.
		/// </summary>
		private const string LABEL_SOFTWARE_RELEASE = "TeSys U Software Version";
		#endregion
		#region Parameters Path

		/// <summary>
		/// Immutable pair of a descriptor string and its unit; both have private setters, so only
		/// the constructor sets them.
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
				this.Descriptor = descriptor;
				this.Unit = unit;
			}
		}

		/// <summary>
		/// The same object as the base service owner, kept so that DriveImagePath can read the
		/// references through its ParametersManager.
		/// </summary>
		private readonly IDeviceBrick deviceBrick;

		/// <summary>
		/// Read by DriveImagePath: the first four characters of the control unit reference and the
		/// whole module reference make up the picture name.
		/// </summary>
		private const string CONTROLUNIT_COMMERCIALREFERENCE_PATH = @"MDL#Topology|CFG#CONTROLUNIT_Current|PRM#CONTROLUNIT_Identification|ATB#CONTROLUNIT_CommercialReference";
		private const string TOPOLOGY_MODULE_COMMERCIALREFERENCE_PATH = @"MDL#Topology|CFG#MODULE_Current|PRM#MODULE_Identification|ATB#MODULE_CommercialReference";

		/// <summary>
		/// Overwritten on every read of DriveImagePath; they stay empty until the first read.
		/// </summary>
		private string _controlUnitName = string.Empty;
		private string _networkPortName = string.Empty;

		/// <summary>
		/// Names follow the pattern controller prefix, plus, module reference; some extensions are
		/// upper case, which does not matter because matching uses Contains on the name part only.
		/// </summary>
		private const string IMAGEPATH_LUCA_EMPTY = "LUCA+empty.png";
		private const string IMAGEPATH_LUCA_LULC07 = "LUCA+LULC07.png";
		private const string IMAGEPATH_LUCA_LULC08 = "LUCA+LULC08.png";
		private const string IMAGEPATH_LUCA_LULC09 = "LUCA+LULC09.png";
		private const string IMAGEPATH_LUCA_LUFC14 = "LUCA+LUFC14.PNG";
		private const string IMAGEPATH_LUCA_LULC15 = "LUCA+LULC15.PNG";
		private const string IMAGEPATH_LUCA_LULC031 = "LUCA+LULC031.png";
		private const string IMAGEPATH_LUCA_LULC033 = "LUCA+LULC033.png";
		private const string IMAGEPATH_LUCB_EMPTY = "LUCB+empty.png";
		private const string IMAGEPATH_LUCB_LUFC14 = "LUCB+LUFC14.PNG";
		private const string IMAGEPATH_LUCB_LULC07 = "LUCB+LULC07.png";
		private const string IMAGEPATH_LUCB_LULC08 = "LUCB+LULC08.png";
		private const string IMAGEPATH_LUCB_LULC09 = "LUCB+LULC09.png";
		private const string IMAGEPATH_LUCB_LULC15 = "LUCB+LULC15.PNG";
		private const string IMAGEPATH_LUCB_LULC031 = "LUCB+LULC031.png";
		private const string IMAGEPATH_LUCB_LULC033 = "LUCB+LULC033.png";
		private const string IMAGEPATH_LUCM_EMPTY = "LUCM+empty.png";
		private const string IMAGEPATH_LUCM_LUFC14 = "LUCM+LUFC14.PNG";
		private const string IMAGEPATH_LUCM_LULC07 = "LUCM+LULC07.png";
		private const string IMAGEPATH_LUCM_LULC08 = "LUCM+LULC08.png";
		private const string IMAGEPATH_LUCM_LULC09 = "LUCM+LULC09.png";
		private const string IMAGEPATH_LUCM_LULC15 = "LUCM+LULC15.PNG";
		private const string IMAGEPATH_LUCM_LULC031 = "LUCM+LULC031.png";
		private const string IMAGEPATH_LUCM_LULC033 = "LUCM+LULC033.png";
		/// <summary>
		/// Filled in the constructor and only read afterwards; its order decides which entry wins
		/// when a composed name appears in several entries.
		/// </summary>
		private List<string> _allDeviceImagePath = new List<string>();
		#endregion

		#region Ctor
		public PrintTopology(IDeviceBrick serviceOwner)
			: base(serviceOwner)
		{
			this.deviceBrick = serviceOwner;
			// Must run here, since DriveImagePath scans this list and would otherwise always
			// return the default picture.
			SetAllDeviceImagePath();
		}
		#endregion

		#region Select TopologyDescriptors

		/// <summary>
		/// With two or more arguments, the first must be an IConfiguration and the second a string,
		/// or the casts throw; entries past index 1 are ignored. With null or fewer arguments, the
		/// base service runs unchanged.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{
			string returnedXmlString = string.Empty;

			// As we can't use parameter manager with the super user, we have to 
			// pass the parameters from the host device.
			if (arguments != null && arguments.Length > 1)
			{
				this.m_topologyConfig = (ParametersManager.Valorizations.Configurations.IConfiguration)arguments[0];
				this.m_title = (string)arguments[1];
				// Both fields are assigned before GetXmlDataTable is called; TopologyDescriptors
				// reads its configuration from m_topologyConfig.
				returnedXmlString = this.GetXmlDataTable();
				return new object[] { returnedXmlString };
			}
			else
				return base.DoExecute(arguments);
		}

		/// <summary>
		/// Builds a new list of 14 rows on each read: three sections, each opened by an upper-cased
		/// header with an empty value. Labels are resource strings in the current UI culture.
		/// </summary>
		protected override IList<TopologyDescriptor> TopologyDescriptors
		{
			get
			{
				try
				{
					List<TopologyDescriptor> topoDescriptorList = null;

					// Any exception while reading the four parameters or their attributes is
					// caught below, so the property returns null rather than a partial list.
					ParametersManager.Valorizations.Parameters.IParameter baseConfAttribute =
						this.m_topologyConfig.GetSubConfiguration("BASE_Current").GetParameter("BASE_Identification");

					ParametersManager.Valorizations.Parameters.IParameter controlUnitConfAttribute =
						this.m_topologyConfig.GetSubConfiguration("CONTROLUNIT_Current").GetParameter("CONTROLUNIT_Identification");

					ParametersManager.Valorizations.Parameters.IParameter moduleConfAttribute =
						this.m_topologyConfig.GetSubConfiguration("MODULE_Current").GetParameter("MODULE_Identification");

					ParametersManager.Valorizations.Parameters.IParameter deviceInformationConfAttribute =
						this.m_topologyConfig.GetSubConfiguration("DEVICE_INFORMATION_Current").GetParameter("DEVICE_INFORMATION_Identification");

					topoDescriptorList = new List<TopologyDescriptor>();

					// Header row: upper-cased label, empty value and the light gray tile color.
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_CHAR", Thread.CurrentThread.CurrentUICulture).ToUpper(), string.Empty, _COLOR_LIGHTGRAY));
					// Data rows alternate colors: this one uses the light-light gray, and the next
					// uses the two-argument constructor with no color.
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_BASE", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_Base")).AsString(), _COLOR_LIGHTLIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_ControlUnit")).AsString()));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_IRANGE", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_CurrentRange")).AsString(), _COLOR_LIGHTLIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_PHNBR", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_PhasesNumber")).AsString()));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_MCLASS", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_MotorClass")).AsString(), _COLOR_LIGHTLIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("CHARACID_NETWORK", Thread.CurrentThread.CurrentUICulture), ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_NetworkProtocol")).AsString()));
					// The second section takes commercial references from the base, control unit
					// and module configurations instead of the device information parameter.
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_STRUCT", Thread.CurrentThread.CurrentUICulture).ToUpper(), string.Empty, _COLOR_LIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_BASE", Thread.CurrentThread.CurrentUICulture), ((IAttribute)baseConfAttribute.GetAttribute("BASE_CommercialReference")).AsString(), _COLOR_LIGHTLIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", Thread.CurrentThread.CurrentUICulture), ((IAttribute)controlUnitConfAttribute.GetAttribute("CONTROLUNIT_CommercialReference")).AsString()));
					// The label is the control unit resource text followed by the literal '
					// version'.
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_CONTROLUNIT", Thread.CurrentThread.CurrentUICulture) + " version", ((IAttribute)controlUnitConfAttribute.GetAttribute("CONTROLUNIT_FirmwareVersion")).AsString(), _COLOR_LIGHTLIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("SLOTID_MODULE", Thread.CurrentThread.CurrentUICulture), ((IAttribute)moduleConfAttribute.GetAttribute("MODULE_CommercialReference")).AsString()));
					// The third section has a single row, the software version, labelled with
					// LABEL_SOFTWARE_RELEASE.
					topoDescriptorList.Add(new TopologyDescriptor(TeSysUResources.Properties.Resources.ResourceManager.GetString("F1_SW", Thread.CurrentThread.CurrentUICulture).ToUpper(), string.Empty, _COLOR_LIGHTGRAY));
					topoDescriptorList.Add(new TopologyDescriptor(LABEL_SOFTWARE_RELEASE, ((IAttribute)deviceInformationConfAttribute.GetAttribute("DEVICE_INFORMATION_TeSysUSoftwareVersion")).AsString(), _COLOR_LIGHTLIGHTGRAY));

					return topoDescriptorList;
				}
				catch
				{
					return null;
				}
			}
		}
		#endregion

		#region Select brandImage

		/// <summary>
		/// Always the same relative GIF path, whatever the device.
		/// </summary>
		protected override string BrandImagePath
		{
			get { return BRAND_IMAGE_PATH; }
		}

		/// <summary>
		/// Example: a control unit reference beginning with LUCB and a module reference LULC08 give
		/// LUCB+LULC08, which is found in LUCB+LULC08.png, so TeSysU\LUCB+LULC08.png is returned.
		/// </summary>
		protected override string DriveImagePath
		{
			get
			{
				string imagePathFromGateway;

				try
				{
					_controlUnitName = deviceBrick.ParametersManager.GetAttribute(CONTROLUNIT_COMMERCIALREFERENCE_PATH).AsString();
					_networkPortName = deviceBrick.ParametersManager.GetAttribute(TOPOLOGY_MODULE_COMMERCIALREFERENCE_PATH).AsString();

					// A control unit reference shorter than four characters makes Substring throw,
					// and a null attribute or value throws on use; the catch turns both into the
					// default drive picture.
					string finalImagePath = _controlUnitName.Substring(0, 4) + "+" + _networkPortName;

					// The first entry that contains the composed name wins: a module reference
					// LULC03 gives LUCA+LULC03, which is already found in LUCA+LULC031.png.
					foreach (string imagePath in this._allDeviceImagePath)
					{
						if (imagePath.Contains(finalImagePath))
						{
							imagePathFromGateway = TESYSU_DIR_PATH + imagePath;
							return imagePathFromGateway;
						}
					}

					// No entry contains the composed name, for example with an unlisted controller
					// prefix, so the generic drive picture is returned.
					imagePathFromGateway = DRIVE_IMAGE_PATH;
					return imagePathFromGateway;
				}
				catch
				{
					imagePathFromGateway = DRIVE_IMAGE_PATH;
					return imagePathFromGateway;
				}
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Adds the 24 picture names grouped by prefix LUCA, LUCB, then LUCM; within each group
		/// LUFC14 comes before LULC07.
		/// </summary>
		private void SetAllDeviceImagePath()
		{
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_EMPTY);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LUFC14);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC07);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC08);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC09);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC15);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC031);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCA_LULC033);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_EMPTY);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LUFC14);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC07);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC08);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC09);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC15);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC031);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCB_LULC033);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_EMPTY);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LUFC14);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC07);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC08);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC09);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC15);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC031);
			this._allDeviceImagePath.Add(IMAGEPATH_LUCM_LULC033);
		}

		#endregion
	}
}
