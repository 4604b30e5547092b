using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;

namespace ScopeGUI.Controller
{
	/// <summary>
	/// Controller for data capture feature
	/// </summary>
	public class CaptureDataController : Controller<ICaptureView>
	{
		private readonly ScopeData.CaptureData captureData;
		private readonly IDeviceParameterService iDeviceParameterService;
		private readonly IScopeConfiguration iScopeConfiguration;

		private const string CFG = "CFG";
		private const string CFGMAIN = "CFG#Main";
		private const string MDL = "MDL";
		private const string PRM = "PRM";
		private const char SPLITTER = '|';

		/// <summary>
		/// Default constructor
		/// </summary>
		public CaptureDataController( ScopeData.CaptureData captureData, ServiceManager servicesManager )
		    : base( servicesManager )
		{
			this.captureData = captureData;

			iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
			iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
		}

		protected override void OnViewSet()
		{
			// The view is loaded before the base hook runs, so base handling sees a view that
			// already holds data.
			View.LoadData( captureData, iScopeConfiguration );
			base.OnViewSet();
		}

		/// <summary>
		/// Gets the Parameter information of the device
		/// </summary>
		public TreeNode GetParameterList()
		{
			return GetParameterListFromDevice();
		}

		/// <summary>
		/// List of supported parameter(s) from the Active device
		/// </summary>
		/// <returns>Tree comprises of parameters supported by device</returns>
		private TreeNode GetParameterListFromDevice()
		{
			TreeNode currentDeviceNode = new TreeNode();
			LoadDataCaptureparameter( iDeviceParameterService.RootDeviceModel, currentDeviceNode );
			// Runs after the whole tree is built, because a config node only turns out to be empty
			// once every path has been processed.
			RemoveEmtyConfigNode( currentDeviceNode );
			return currentDeviceNode;
		}

		private void LoadDataCaptureparameter( IDeviceModel iDeviceModel, TreeNode parent )
		{
			// The root node takes its label from the device; each child device gets its own node
			// and is filled recursively.
			parent.Text = iDeviceModel.DeviceLabel;
			TreeNode dataCaptureNode = new TreeNode();
			// Each path is split on '|' and its segments are handled in order: MDL names the
			// capture node, CFG picks or creates a group, PRM adds the leaf.
			foreach( CaptureDataParameterInfo item in iDeviceModel.ActiveScopeSettings.DataCapture.CaptureDataParameters )
			{
				// If a PRM segment comes before any CFG segment, the leaf goes into the capture
				// node itself.
				TreeNode finalAttributeNode = dataCaptureNode;
				string[] dataPath = item.Path.Split( SPLITTER );
				foreach( string path in dataPath )
				{
					// Segments are matched with Contains, so "CFG#Main" must be tested before
					// "CFG", and any segment holding "MDL" is taken as the model name.
					if( path.Contains( MDL ) )
					{
						// Drops the first four characters, which assumes a three-letter tag plus
						// one separator, e.g. "MDL#Pump" gives "Pump".
						dataCaptureNode.Text = path.Substring( 4, path.Length - 4 );
						continue;
					}
					else if( path.Contains( CFGMAIN ) )
					{
						continue;
					}
					else if( path.Contains( CFG ) )
					{
						finalAttributeNode = AddConfig( dataCaptureNode, path.Substring( 4, path.Length - 4 ) );
					}
					else if( path.Contains( PRM ) )
					{
						string parameterName = item.ParameterCaption( 0 );
						parameterName += string.IsNullOrEmpty( item.ParameterCaption( 1 ) ) ? "" : " : " + item.ParameterCaption( 1 );
						TreeNode attributeNode = new TreeNode( parameterName );
						attributeNode.Tag = item;
						finalAttributeNode.Nodes.Add( attributeNode );
						continue;
					}
				}
			}
			// A device with no capture parameters gets no capture node, but its child devices are
			// still added.
			if( dataCaptureNode.Nodes.Count > 0 )
			{
				parent.Nodes.Add( dataCaptureNode );
			}

			foreach( IDeviceModel dm in iDeviceModel.DeviceModels )
			{
				TreeNode node = new TreeNode( dm.DeviceLabel );
				parent.Nodes.Add( node );
				LoadDataCaptureparameter( dm, node );
			}

		}

		private TreeNode AddConfig( TreeNode deviceParameterNode, string nodeName )
		{
			// Text comparison is ordinal and case-sensitive, so group names differing only in case
			// become separate groups.
			foreach( TreeNode item in deviceParameterNode.Nodes )
			{
				if( item.Text.Equals( nodeName ) )
				{
					return item;
				}
			}
			TreeNode configNode = new TreeNode( nodeName );
			deviceParameterNode.Nodes.Add( configNode );
			return configNode;
		}

		private void RemoveEmtyConfigNode( TreeNode rootNode )
		{
			// Removals are collected first, because removing nodes while enumerating Nodes would
			// invalidate the enumeration.
			Dictionary<TreeNode, TreeNode> removelist = new Dictionary<TreeNode, TreeNode>();

			// Only looks two levels below the root children, so empty groups under nested child
			// devices are not removed.
			foreach( TreeNode device in rootNode.Nodes )
			{
				foreach( TreeNode dataCaptureNode in device.Nodes )
				{
					foreach( TreeNode configNode in dataCaptureNode.Nodes )
					{
						if( configNode.Nodes.Count == 0 && configNode.Tag == null )
						{
							if( !removelist.ContainsKey( configNode ) )
							{
								removelist.Add( configNode, dataCaptureNode );
							}
						}
					}
				}
			}
			foreach( KeyValuePair<TreeNode, TreeNode> element in removelist )
			{
				element.Value.Nodes.Remove( element.Key );
			}
		}

		/// <summary>
		/// Gets the list of configured parameters
		/// </summary>
		public List<ParameterInfo> GetSelectedParameters()
		{
			return iScopeConfiguration.ActiveScope.Capture.ParametersList;
		}

		/// <summary>
		/// Add a parameter
		/// </summary>
		/// <param name="parameterInfo">Parameter to be added</param>
		/// <returns>true if operation is succesful, false otherwise</returns>
		public bool AddParameter( CaptureDataParameterInfo parameterInfo )
		{
			if( parameterInfo == null )
			{
				throw new ArgumentNullException( "parameterInfo" );
			}

			//For parameters are needed to set system as enable capture
			if( iScopeConfiguration.ActiveScope.Capture.ParametersList.Count == 0 )
			{
				iScopeConfiguration.ActiveScope.Capture.CaptureEnable = true;
			}

			bool ret = iScopeConfiguration.ActiveScope.Capture.AddParameter( parameterInfo );
			// The scope service is reconfigured after every change, whether or not the change
			// succeeded.
			ConfigureScopeService();
			return ret;
		}

		/// <summary>
		/// Remove a parameter
		/// </summary>
		/// <param name="parameterInfo">Parameter to be removed</param>
		/// <returns>true if operation is succesful, false otherwise</returns>
		public bool RemoveParameter( CaptureDataParameterInfo parameterInfo )
		{
			if( parameterInfo == null )
			{
				throw new ArgumentNullException( "parameterInfo" );
			}

			bool ret = iScopeConfiguration.ActiveScope.Capture.RemoveParameter( parameterInfo );
			ConfigureScopeService();
			return ret;
		}

		/// <summary>
		/// Returns the parameter info of the instance
		/// </summary>
		/// <param name="path">Parameter path</param>
		/// <param name="deviceName">Device name</param>
		/// <returns>Parameter info</returns>
		public CaptureDataParameterInfo GetParameter( string path, string deviceName )
		{
			// Either argument being null or empty throws, always naming "path".
			if( String.IsNullOrEmpty( path ) || String.IsNullOrEmpty( deviceName ) )
			{
				throw new ArgumentNullException( "path" );
			}
			return iScopeConfiguration.ActiveScope.Capture.GetParameter( path, deviceName );
		}

		/// <summary>
		/// Modify the Parameter
		/// </summary>
		/// <param name="newParameterInfo">New paramater to be updated</param>
		/// <returns>true is task is successful, false otherwise</returns>
		public bool ModifyParameter( CaptureDataParameterInfo oldParameterInfo, CaptureDataParameterInfo newParameterInfo )
		{
			// The non-short-circuit | evaluates both checks; either one null throws, always naming
			// "oldParameterInfo".
			if( oldParameterInfo == null | newParameterInfo == null )
			{
				throw new ArgumentNullException( "oldParameterInfo" );
			}

			bool ret = iScopeConfiguration.ActiveScope.Capture.ModifyParameter( oldParameterInfo, newParameterInfo );
			ConfigureScopeService();
			return ret;
		}

		/// <summary>
		/// Trigger events forcebly to load contents of the data capture form
		/// </summary>
		public void ReloadData()
		{
			View.LoadData( captureData, iScopeConfiguration );
		}
	}
}
