/*
 * Builds the device parameter tree for the settings view and forwards parameter edits to the
 * active scope's settings. GetParameterList walks the root device model recursively. It turns each
 * configurable parameter's '|'-separated path into tree nodes, then prunes empty leaves three
 * levels down. The add, remove, modify and set methods validate their arguments and delegate to
 * iScopeConfiguration.ActiveScope.SettingsData, and all but GetParameter then call
 * ConfigureScopeService. Add and remove also refresh trace parameter settings before that. The
 * settingsData given to the constructor is only handed to the view; edits go through the active
 * scope instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ScopeGUI.ScopeData;
using ScopeGUI.Architecture;
using System.Windows.Forms;
using ScopeGUI.Services;
using ScopeGUI.IView;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Controller
{
    public class SettingsController : Controller<ISettingsView>
    {
        private readonly ScopeData.SettingsData settingsData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        /// <summary>
        /// Segment markers in a parameter path; MDL#, CFG# and PRM# are each four characters long,
        /// which the Substring(4, ...) calls in LoadSettingsParameters rely on when stripping them.
        /// </summary>
        private const string CFG = "CFG#";
        /// <summary>
        /// Any segment containing this also contains CFG, so LoadSettingsParameters must test it
        /// before CFG to skip such segments.
        /// </summary>
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL#";
        private const string PRM = "PRM#";
        private const char Splitter = '|';



        public SettingsController(ScopeData.SettingsData settingsData, ServiceManager servicesManager) : base(servicesManager)
        {
            this.settingsData = settingsData;
            iDeviceParameterService = servicesManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
        }

        protected override void OnViewSet()
        {
            View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
            base.OnViewSet();
        }

        
        #region Select Parameter From Device
        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        private TreeNode GetParameterListFromDevice()
        {
            TreeNode parameterTreeNode = new TreeNode();
            // The root node's text becomes the root device's label, and its children are filled in
            // recursively.
            LoadSettingsParameters(iDeviceParameterService.RootDeviceModel, parameterTreeNode);
            RemoveEmtyConfigNode(parameterTreeNode);
            return parameterTreeNode;
        }

        /// <summary>
        /// Fills parent with one node for this device's own parameters and one node per sub-model,
        /// recursing into each. Example: path 'MDL#Drive|CFG#Limits|PRM#Max' names the parameter
        /// node 'Drive', finds or adds config 'Limits' beneath it, and puts 'Max' there; with
        /// 'CFG#Main' in place of 'CFG#Limits', the parameter goes straight under 'Drive'.
        /// </summary>
        private void LoadSettingsParameters(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;

            TreeNode deviceParamNode = new TreeNode();

            foreach (ParameterInfo item in iDeviceModel.ActiveScopeSettings.ConfigurableParameters)
            {
                // Reset for each parameter, so one without a CFG segment lands directly under the
                // device node; configs are always children of deviceParamNode and never nested
                // inside each other.
                TreeNode configNode = deviceParamNode;
                string[] paramPath = item.Path.Split(Splitter);

                foreach (string path in paramPath)
                {
                    if (path.Contains(MDL))
                    {
                        // Drops the four-character marker; every MDL segment writes the same
                        // node's text, so the last one read wins.
                        deviceParamNode.Text = path.Substring(4, path.Length - 4);
                    }
                    else if (path.Contains(CFGMAIN))
                    {
                        continue;
                    }
                    else if (path.Contains(CFG))
                    {
                        configNode = AddConfig(deviceParamNode, path.Substring(4, path.Length - 4));
                    }
                    else if (path.Contains(PRM))
                    {
                        // Joins the first and second captions with ' : ' only when the second is
                        // non-empty, e.g. 'Max' and 'Axis 1' give 'Max : Axis 1'.
                        string captionText = item.ParameterCaption(0);
                        captionText += string.IsNullOrEmpty(item.ParameterCaption(1)) ? "" : " : " + item.ParameterCaption(1);
                        TreeNode parameterNode = new TreeNode(captionText);
                        // A non-null Tag marks a parameter leaf, which RemoveEmtyConfigNode never
                        // removes.
                        parameterNode.Tag = item;
                        configNode.Nodes.Add(parameterNode);
                    }
                }
            }
            // A device with no configurable parameters gets no parameter node, but its sub-models
            // are still listed below.
            if (deviceParamNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(deviceParamNode);
            }

            foreach (IDeviceModel iDeviceSubModel in iDeviceModel.DeviceModels)
            {
                // Sub-model nodes are added even if they end up empty; the recursive call sets the
                // same label again.
                TreeNode subModelNode = new TreeNode(iDeviceSubModel.DeviceLabel);
                parent.Nodes.Add(subModelNode);
                LoadSettingsParameters(iDeviceSubModel, subModelNode);
            }
        }

        /// <summary>
        /// Returns the child of deviceParameterNode whose text equals configName, creating and appending it
        /// if none exists. The match is an exact, case-sensitive comparison.
        /// </summary>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string configName)
        {
            foreach (TreeNode subConfigNode in deviceParameterNode.Nodes)
            {
                if (subConfigNode.Text.Equals(configName))
                {
                    return subConfigNode;
                }
            }
            TreeNode configNode = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(configNode);
            return configNode;
        }

        /// <summary>
        /// Looks exactly three levels below the root and removes leaf nodes found there that hold
        /// no parameter. Nodes are collected first and removed afterwards, because removing from a
        /// TreeNodeCollection while a foreach runs over it throws.
        /// </summary>
        private void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // Maps each node to remove onto its parent, so the removal can run after the walk has
            // finished.
            Dictionary<TreeNode, TreeNode> treeNodeList = new Dictionary<TreeNode, TreeNode>();

            foreach (TreeNode deviceNode in rootNode.Nodes)
            {
                foreach (TreeNode configNode in deviceNode.Nodes)
                {
                    foreach (TreeNode subConfigNode in configNode.Nodes)
                    {
                        // At this depth sit a sub-model's config nodes and the parameters under
                        // the root device's configs; only untagged, childless nodes are dropped,
                        // and empty nodes at other depths stay.
                        if (subConfigNode.Nodes.Count == 0 && subConfigNode.Tag == null)
                        {
                            if (!treeNodeList.ContainsKey(subConfigNode))
                            {
                                treeNodeList.Add(subConfigNode, configNode);
                            }
                        }
                    }
                }
            }
            foreach (KeyValuePair<TreeNode, TreeNode> item in treeNodeList)
            {
                item.Value.Nodes.Remove(item.Key);
            }
        }

       public List<ParameterInfo> GetSelectedParameters()
       {
           // Reads from the active scope rather than from the settingsData field.
           return iScopeConfiguration.ActiveScope.SettingsData.ParameterList;
       }

       public bool AddParameter(SettingParameterInfo parameterInfo)
       {
           if (parameterInfo == null)
           {
               throw new ArgumentNullException("parameterInfo");
           }
           bool result = iScopeConfiguration.ActiveScope.SettingsData.AddParameter(parameterInfo);
           // Trace parameter settings are refreshed before the scope service is reconfigured; the
           // bool from SettingsData is returned unchanged.
           iScopeConfiguration.UpdateTraceDataParameterSettings();
           ConfigureScopeService();
           return result;
       }

       public bool RemoveParameter(SettingParameterInfo parameterInfo)
       {
           if (parameterInfo == null)
           {
               throw new ArgumentNullException("parameterInfo");
           }
           bool result = iScopeConfiguration.ActiveScope.SettingsData.RemoveParameter(parameterInfo);
           // Same order as AddParameter: update the settings, refresh trace parameter settings,
           // then reconfigure.
           iScopeConfiguration.UpdateTraceDataParameterSettings();
           ConfigureScopeService();
           return result;
       }

       public SettingParameterInfo GetParameter(string path, string deviceName)
       {
           // Either argument being null or empty raises ArgumentNullException naming path.
           if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
           {
               throw new ArgumentNullException("path");
           }
           return iScopeConfiguration.ActiveScope.SettingsData.GetParameter(path, deviceName);
       }

       public bool ModifyParameter(SettingParameterInfo oldParameter, SettingParameterInfo newParameter)
       {
           // Throws if either argument is null; both operands of | are evaluated.
           if (oldParameter == null | newParameter == null)
           {
               throw new ArgumentNullException("oldParameter");
           }
           // Unlike AddParameter and RemoveParameter, no trace parameter refresh happens here.
           bool result = iScopeConfiguration.ActiveScope.SettingsData.ModifyParameter(oldParameter, newParameter);
           ConfigureScopeService();
           return result;
       }

       public void SetParameter(string path, string deviceName, string parameterValue)
       {
           if (string.IsNullOrEmpty(path) || string.IsNullOrEmpty(deviceName))
           {
               throw new ArgumentNullException("path");
           }
           // An unknown path and device pair finds nothing, and the call then returns without
           // error.
           SettingParameterInfo parameter = GetParameter(path, deviceName);
           if (parameter != null)
           {
               // The value is written onto the found object and pushed back through
               // SetParameterValue in the overload below, which also reconfigures the scope
               // service.
               parameter.UserValue = parameterValue;
               SetParameter(parameter);
           }
       }

       public void SetParameter(SettingParameterInfo parameterInfo)
       {
           if (parameterInfo == null)
           {
               throw new ArgumentNullException("parameterInfo");
           }
           iScopeConfiguration.ActiveScope.SettingsData.SetParameterValue(parameterInfo);
           ConfigureScopeService();
       }

       #endregion
       public void ReloadData()
       {
           // Repeats the load done in OnViewSet, without calling the base hook again.
           View.LoadData(settingsData, iScopeConfiguration, servicesManager.GetService<DeviceScopeAttributeMapping>());
       }
        
    }
}
