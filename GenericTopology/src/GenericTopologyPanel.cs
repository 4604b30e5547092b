/*
 * Builds a topology editor panel from a parameter model. On layout it creates one TopologyControl,
 * reads the "System_Temp" configuration of the "Topology" model, and walks it recursively. Each
 * configuration becomes a SettingsGroup, and each extended attribute becomes a ParameterItem bound
 * by attribute path. Change notifications from the control set the OK button and are passed on
 * through TopologyDataChanged. Unload unlinks the control and removes the handler before the base
 * unload runs.
 */
namespace GenericTopology
{
	using GUIDeviceLibrary.TopologyPanel;
	using GUIDeviceLibrary.TopologyPanel.TopologyControl;
	using GUILibraryInterfaces.BaseClassContainer;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using ParametersManager.Valorizations.Model;
	using ParametersManager.Valorizations.Configurations;
	using ParametersManager.Valorizations;
	using ParametersManager.Valorizations.Parameters;
	using ParametersManager.Valorizations.Attributes;
	
	
	public class GenericTopologyPanel : TopologyPanel
	{
		/// <summary>
		/// Null until BuildLayout runs InitializeTopologyPanel, and stays null if
		/// BuildTopologyControl returns null.
		/// </summary>
		protected ITopologyControl topologyControl = null;
		
		public GenericTopologyPanel() : base()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Size = new Size(740, 370);
		}

		public override void BuildLayout(string context)
		{
			// The context argument is not passed on; the base always receives an empty string.
			base.BuildLayout("");
			
			InitializeTopologyPanel();
			
			if (topologyControl != null)
			{
				System.Diagnostics.Debug.Assert(topologyControl != null);
				topologyControl.topologyAsChangedHandler += new TopologyControlAsChangedHandler(OnTopologyHasChanged);
				topologyControl.LinkTopologyInterface(true, this);
				
				Control topologyPanel = topologyControl as Control;
				// The panel is resized to reach the control's right edge and its bottom plus the
				// action strip, replacing the size set in BuildTopologyControl.
				Width = topologyPanel.Left + topologyPanel.Width;
				Height = topologyPanel.Bottom + this.panelTopologyActions.Height;
				Refresh();
			}
		}

		protected void InitializeTopologyPanel()
		{
			// Only the first call builds the control; later calls keep the existing one.
			if (topologyControl == null)
			{
				topologyControl = this.BuildTopologyControl();
				(topologyControl as TopologyControl).SetKernel(this.kernel);
				topologyControl.SetTopologyMode(this.currentTopologyMode);
			}
		}

		public override void Unload()
		{
			if (topologyControl != null)
			{
				topologyControl.LinkTopologyInterface(false, this);
				// A new delegate with the same target and method compares equal, so this removes
				// the handler added in BuildLayout.
				topologyControl.topologyAsChangedHandler -= new TopologyControlAsChangedHandler(OnTopologyHasChanged);
				(topologyControl as PanelContainer).Unload();
			}
			base.Unload();
		}

		public override void DestroyLayout()
		{
			base.DestroyLayout();
		}

		public override event GUIDeviceLibrary.TopologyPanel.TopologyDataChangedDelegate TopologyDataChanged;
		/// <summary>
		/// The flag says whether the topology can be applied; the OK button follows it before
		/// listeners are told.
		/// </summary>
		private void OnTopologyHasChanged(bool topologyCanBeApplyed)
		{
			this.psButtonOK.Enabled = topologyCanBeApplyed;
			
			if (TopologyDataChanged != null)
				TopologyDataChanged(topologyCanBeApplyed);
		}
		
		
		protected virtual ITopologyControl BuildTopologyControl()
		{
			TopologyControl topologyControl = new TopologyControl();
			this.Controls.Add(topologyControl);
			
			IModel topologyModel = base.TopologyPM.GetModel("Topology");
			// Produces "System_Temp".
			string configurationName = BuildSystemConfigurationName("Temp");
			IConfiguration topConfiguration = topologyModel.GetConfiguration(configurationName);

			SettingsGroup topSettingsGroup = new SettingsGroup();
			
			string deviceName = GetDeviceName(topConfiguration);
			topSettingsGroup.GroupBoxControl.Text = deviceName;
			topologyControl.DeviceTypeLabel.Text = deviceName;
			
			topologyControl.DeviceSettingsCollection.Add(topSettingsGroup);
			
			//Build Sub Configuration Panel
			AddDevices(topConfiguration, topSettingsGroup, deviceName);																				
			
			topologyControl.UpdatePanel();
			// Only a first size; BuildLayout recomputes it afterwards.
			this.Size = topologyControl.Size;
			
			return topologyControl;
		}
		
		private void AddDevices(IConfiguration parentConfiguration, SettingsGroup parentSettingsGroup, string parentDeviceName)
		{
			foreach(IParameter parameter in parentConfiguration.GetParameters())
			{	
				Dictionary<string, IExtendedAttribute> extendedAttributesList = parameter.GetAttributes();
				
				if(extendedAttributesList != null)
				{
					foreach(IExtendedAttribute extendedAttribute in extendedAttributesList.Values)
					{
						ParameterItem parameterItem = new ParameterItem();
						// Drops the parent device name and one separator character, so id
						// "Pump_Speed" under parent "Pump" gives "Speed". An id no longer than the
						// name plus one throws.
						parameterItem.LabelControl.Text = extendedAttribute.Id.Substring(parentDeviceName.Length+1);
						
						// The item list is bound to the path of the attribute's "SupportedValues"
						// property, and the selection to the attribute's own path.
						parameterItem.EditComboBoxControl.PSItems.AttributeName		= extendedAttribute.GetProperty("SupportedValues").Path;
						parameterItem.EditComboBoxControl.PSSelectedItem.AttributeName	= extendedAttribute.Path;

						parentSettingsGroup.ParameterItemsList.Add(parameterItem);
					}
				}
			}

			// Recursion depth follows the nesting of sub-configurations, and each child group is
			// attached to its parent's group.
			foreach(IConfiguration childConfiguration in parentConfiguration.GetSubConfigurations())
			{
				SettingsGroup childSettingsGroup = new SettingsGroup();
				
				string deviceName = GetDeviceName(childConfiguration);

				childSettingsGroup.GroupBoxControl.Text = deviceName;
				parentSettingsGroup.SubSettingsGroupsCollection.Add(childSettingsGroup);
				
				AddDevices(childConfiguration, childSettingsGroup, deviceName);																				
			}
		}
		
		private string GetDeviceName(IConfiguration configuration)
		{
			// Determinate the index of '_' Start temp.
			int index = configuration.Id.Length - "_".Length - "Temp".Length;
			// Cuts the last five characters without checking them, so "Pump_Temp" (length 9) gives
			// index 4 and "Pump". Ids shorter than five characters throw.
			return configuration.Id.Substring(0, index);
		}
		
		private string BuildSystemConfigurationName(string configurationType)
		{
			return "System" + "_" + configurationType;
		}
		
		/// <summary>
		/// Applies the "$this" resources while layout is suspended.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GenericTopologyPanel));
			this.SuspendLayout();
			// 
			// GenericTopologyPanel
			// 
			this.Name = "GenericTopologyPanel";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
		}		
	}
}
