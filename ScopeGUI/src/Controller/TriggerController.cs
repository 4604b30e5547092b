/*
 * Builds a selection tree of the device's trigger parameters and edits the trigger conditions of
 * the active scope. GetParameterList walks the root device model and its sub-models recursively,
 * files each parameter under a device node and config nodes taken from its Splitter-separated
 * path, and then prunes empty leaves three levels down. GetStartStopTriggerParameter walks the
 * same models but collects a flat list instead of a tree. Most editing methods change
 * ActiveScope.Triggers.ActiveTrigger (a condition list, a delay, a filter or the mode) and then
 * call ConfigureScopeService so the scope picks up the change, while RemoveAllParameters does not
 * reconfigure. Whether the mode Id is "StartStop" decides which condition lists ModifyParameter
 * and UpdateTrigger touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ScopeGUI.IView;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Controller
{
    /// <summary>
    /// Same tree building as SettingsController but over trigger parameters. It also edits trigger
    /// conditions, where TriggerList[0] is the start condition and TriggerList[1] is the stop
    /// condition.
    /// </summary>
    public class TriggerController : Controller<ITriggerView>
    {
        /// <summary>
        /// Used only to feed the view in OnViewSet and ReloadData.
        /// </summary>
        private readonly ScopeData.TriggerData triggerData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        private readonly TraceController traceController;

        /// <summary>
        /// The path loop tests these tags in order MDL, CFGMAIN, CFG, PRM, so CFGMAIN must be
        /// checked before CFG, because "CFG#Main" also contains "CFG" and would otherwise create a
        /// "Main" config node.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        /// <summary>
        /// Separates the segments of ParameterInfo.Path, for example "MDL#Pump|CFG#Gain|PRM#x"
        /// splits into three segments.
        /// </summary>
        private const char SPLITTER = '|';



        /// <summary>
        /// Note servicesManager, the base field, is used for the configuration, so the base
        /// constructor must have stored serviceManager first.
        /// </summary>
        public TriggerController(ScopeData.TriggerData triggerData, TraceController trController, ServiceManager serviceManager)
            : base(serviceManager)
        {
            this.triggerData = triggerData;
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = servicesManager.GetService<IScopeConfiguration>();
            traceController = trController;
        }



        /// <summary>
        /// The view gets its data before base.OnViewSet runs, so anything in the base that relies
        /// on loaded data sees it.
        /// </summary>
        protected override void OnViewSet()
        {
            View.LoadData(triggerData, iScopeConfiguration);
            base.OnViewSet();
        }

        #region Select Parameter From Device
        /// <summary>
        /// A new tree is built on every call, so changes in the device models show up the next time
        /// it is requested.
        /// </summary>
        public TreeNode GetParameterList()
        {

            return GetParameterListFromDevice();
        }

        /// <summary>
        /// The root starts unnamed and takes the root model's DeviceLabel inside
        /// LoadTriggerParameter, and pruning runs only after the whole tree has been built.
        /// </summary>
        private TreeNode GetParameterListFromDevice()
        {
            TreeNode parameterTreeNode = new TreeNode();
            LoadTriggerParameter(iDeviceParameterService.RootDeviceModel, parameterTreeNode);
            RemoveEmtyConfigNode(parameterTreeNode);
            return parameterTreeNode;
        }

        /// <summary>
        /// Building the tree has a side effect: every TriggerParameterInfo found has both HighLevel
        /// and LowLevel reset to its current DisplayValue, so levels set earlier on those objects
        /// are overwritten each time the list is loaded.
        /// </summary>
        private void LoadTriggerParameter(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;

            TreeNode deviceParamNode = new TreeNode();

            foreach (ParameterInfo item in iDeviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                // Non-trigger entries are still listed. Only TriggerParameterInfo items get both
                // levels seeded from the current display value.
                TriggerParameterInfo triggerParameter = item as TriggerParameterInfo;
                if (triggerParameter != null)
                {
                    triggerParameter.HighLevel = item.DisplayValue;
                    triggerParameter.LowLevel = item.DisplayValue;
                }
                // configNode falls back to the device node for each parameter, so a PRM segment
                // with no CFG segment before it lands directly under the device node.
                TreeNode configNode = deviceParamNode;
                string[] paramPath = item.Path.Split(SPLITTER);

                foreach (string path in paramPath)
                {
                    // Here the tags have no '#', so the match is looser. Substring(4) still
                    // assumes a four-character prefix such as "MDL#".
                    if (path.Contains(MDL))
                    {
                        deviceParamNode.Text = path.Substring(4, path.Length - 4);
                    }
                    else if (path.Contains(CFGMAIN))
                    {
                        continue;
                    }
                    else if (path.Contains(CFG))
                    {
                        // For example "CFG#Limits" gives a config node "Limits", and later
                        // parameters with the same group reuse it.
                        configNode = AddConfig(deviceParamNode, path.Substring(4, path.Length - 4));
                    }
                    else if (path.Contains(PRM))
                    {
                        // For example, parts "Speed" and "Motor 1" give "Speed : Motor 1", while
                        // an empty part 1 gives just "Speed".
                        string captionText = item.ParameterCaption(0);
                        captionText += string.IsNullOrEmpty(item.ParameterCaption(1)) ? "" : " : " + item.ParameterCaption(1);
                        TreeNode parameterNode = new TreeNode(captionText);
                        // RemoveEmtyConfigNode keeps a leaf only if its Tag is a ParameterInfo, so
                        // this Tag is what protects parameter nodes from pruning.
                        parameterNode.Tag = item;
                        configNode.Nodes.Add(parameterNode);
                    }
                }
            }
            // A model with no trigger parameters adds no empty device node of its own.
            if (deviceParamNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(deviceParamNode);
            }

            foreach (IDeviceModel iDeviceSubModel in iDeviceModel.DeviceModels)
            {
                // The sub-model node is created with the label and then gets the same text again
                // when the recursive call sets parent.Text.
                TreeNode subModelNode = new TreeNode(iDeviceSubModel.DeviceLabel);
                parent.Nodes.Add(subModelNode);
                LoadTriggerParameter(iDeviceSubModel, subModelNode);
            }
        }

        /// <summary>
        /// Finds the child whose text exactly and case-sensitively equals the name, or creates and
        /// appends one, so "Gain" and "gain" become two separate nodes.
        /// </summary>
        private TreeNode AddConfig(TreeNode deviceParameterNode, string path)
        {
            foreach (TreeNode subConfigNode in deviceParameterNode.Nodes)
            {
                if (subConfigNode.Text.Equals(path))
                {
                    return subConfigNode;
                }
            }
            TreeNode configNode = new TreeNode(path);
            deviceParameterNode.Nodes.Add(configNode);
            return configNode;
        }

        /// <summary>
        /// Only the third level below the root is checked, and deeper leaves are left alone.
        /// Candidates are collected first and removed afterwards, because removing from a
        /// TreeNodeCollection during its own foreach throws.
        /// </summary>
        private void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            Dictionary<TreeNode, TreeNode> treeNodeList = new Dictionary<TreeNode, TreeNode>();

            foreach (TreeNode deviceNode in rootNode.Nodes)
            {
                foreach (TreeNode configNode in deviceNode.Nodes)
                {
                    foreach (TreeNode subConfigNode in configNode.Nodes)
                    {
                        // Unlike the settings tree, which tests Tag == null, this tests for a
                        // ParameterInfo Tag, so a leaf whose Tag holds some other object is also
                        // removed.
                        if (subConfigNode.Nodes.Count == 0 && !(subConfigNode.Tag is ParameterInfo))
                        {
                            // Each node sits in one collection only, so this check just keeps Add
                            // from throwing on a duplicate key.
                            if (!treeNodeList.ContainsKey(subConfigNode))
                            {
                                treeNodeList.Add(subConfigNode, configNode);
                            }
                        }
                    }
                }
            }
            // Each removal uses the parent recorded as the value, because the key node has to be
            // removed from its own parent's collection.
            foreach (KeyValuePair<TreeNode, TreeNode> item in treeNodeList)
            {
                item.Value.Nodes.Remove(item.Key);
            }
        }

        /// <summary>
        /// Both getters return whatever the Triggers object builds, and nothing is copied or
        /// filtered here.
        /// </summary>
        public List<ParameterInfo> GetSelectedParameters()
        {
            return iScopeConfiguration.ActiveScope.Triggers.GetSelectedParameterList();
        }

        public List<ParameterInfo> GetSelectedStartStopParameters()
        {
            return iScopeConfiguration.ActiveScope.Triggers.GetSelectedStartStopParameterList();
        }

        public bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            // A single parameter always goes to the start condition list.
            bool result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo);
            // The scope is reconfigured even when AddParameter returns false.
            ConfigureScopeService();
            return result;
        }

        /// <summary>
        /// The first parameter goes to the start list and the second to the stop list, each at
        /// position 0. It always returns true.
        /// </summary>
        public bool AddParameter(TriggerParameterInfo parameterInfo1, TriggerParameterInfo parameterInfo2)
        {
            // The single | evaluates both null checks, and the exception names parameterInfo1 even
            // when only parameterInfo2 is null.
            if (parameterInfo1 == null | parameterInfo2 == null)
            {
                throw new ArgumentNullException("parameterInfo1");
            }
            // The results of both AddParameter calls are discarded, which is why the method can
            // only return true.
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].AddParameter(parameterInfo1,0);
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].AddParameter(parameterInfo2,0);
            
            ConfigureScopeService();
            return true;
        }

        /// <summary>
        /// The scope is reconfigured whether or not the removal succeeded.
        /// </summary>
        public bool RemoveParameter(TriggerParameterInfo parameterInfo, TriggersList triggerList)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }
            // TriggersList is cast to an index, so its values must match the TriggerList
            // positions.
            bool result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggerList].RemoveParameter(parameterInfo);
            ConfigureScopeService();
            return result;
        }

        public bool ModifyParameter(TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            // The exception names newParameter even when only oldParameter is null.
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }
            // The result starts false so that |= can collect results, for example start false and
            // stop true gives true.
            bool result = false;
            // In StartStop mode every condition list is tried, and the result is true if any of
            // them changed. Otherwise only the start list is used.
            if(iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                foreach (ScopeGUI.Architecture.ScopeModel.TriggerData item in iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList)
                {
                    // Compound |= does not short-circuit, so ModifyParameter runs on every list
                    // even after one of them has returned true.
                    result |= item.ModifyParameter(oldParameter, newParameter);
                }
            }
            else
            {
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }
            ConfigureScopeService();
            return result;
        }

        /// <summary>
        /// Start maps to index 0, and any other value maps to index 1.
        /// </summary>
        public bool ModifyParameter(StartStop startStop, TriggerParameterInfo oldParameter, TriggerParameterInfo newParameter)
        {
            // As in the other overload, both checks run and the exception always names
            // newParameter.
            if (oldParameter == null | newParameter == null)
            {
                throw new ArgumentNullException("newParameter");
            }
            bool result;
            if(startStop == StartStop.Start)
            {
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].ModifyParameter(oldParameter, newParameter);
            }
            else
            {
                result = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].ModifyParameter(oldParameter, newParameter);
            }
            ConfigureScopeService();
            return result;
        }

        /// <summary>
        /// Stores which trigger type is shown and pushes it to the scope at once.
        /// </summary>
        public void SetTriggerView(TriggerType triggerType)
        {
            iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay = triggerType;
            ConfigureScopeService();
        }

        /// <summary>
        /// Setting a mode whose Id is "StartStop" changes how ModifyParameter and both
        /// UpdateTrigger overloads choose their lists and set links.
        /// </summary>
        public void SetTriggerMode(EnumDataObject mode)
        {
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = mode;
            ConfigureScopeService();
        }

        /// <summary>
        /// These overloads touch only the start condition. Use the StartStop overloads to reach the
        /// stop condition.
        /// </summary>
        public void SetTriggerDelay(double selectedDelay)
        {
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = selectedDelay;
            ConfigureScopeService();
        }

        public void SetTriggerFilter(double selectedFilter)
        {
            iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = selectedFilter;
            ConfigureScopeService();
        }

        #endregion
        /// <summary>
        /// Pushes the same data as OnViewSet without calling the base, so the view can refresh
        /// after outside changes.
        /// </summary>
        public void ReloadData()
        {
            View.LoadData(triggerData, iScopeConfiguration);
        }

        /// <summary>
        /// Returns the first two unique trigger parameters found depth-first. With only one it
        /// returns an empty list, because GetRange(0, 0) has no items. With none it returns the
        /// empty list.
        /// </summary>
        public List<TriggerParameterInfo> GetStartStopTriggerParameter()
        {
            // Filled in depth-first order, with the root's own parameters first and then each
            // sub-model's, so the first two found become start and stop.
            List<TriggerParameterInfo> paramList = new List<TriggerParameterInfo>();
            LoadTriggerParameter(iDeviceParameterService.RootDeviceModel, paramList);
            if(paramList.Count >= 2)
            {
                return paramList.GetRange(0, 2);
            }
            else if(paramList.Count == 1)
            {
                return paramList.GetRange(0, 0);
            }
            else
            return paramList;
        }

        /// <summary>
        /// Entries that are not TriggerParameterInfo are skipped. Contains keeps each instance only
        /// once when models share it.
        /// </summary>
        private void LoadTriggerParameter(IDeviceModel deviceModel, List<TriggerParameterInfo> list)
        {
            // Unlike the tree builder, this walk does not reset HighLevel and LowLevel.
            foreach (ParameterInfo entry in deviceModel.ActiveScopeSettings.Triggers.TriggerParameters)
            {
                TriggerParameterInfo item = entry as TriggerParameterInfo;
                if (item != null && !list.Contains(item))
                {
                    list.Add(item);
                }
            }
            foreach (IDeviceModel subDeviceModel in deviceModel.DeviceModels)
            {
                LoadTriggerParameter(subDeviceModel, list);
            }
        }

        /// <summary>
        /// Start maps to index 0, and any other StartStop value maps to index 1.
        /// </summary>
        public void SetTriggerDelay(StartStop startStop, double delay)
        {
            if(startStop == StartStop.Start)
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay = delay;
            }
            else
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay = delay;
            }
            ConfigureScopeService();
        }

        /// <summary>
        /// Index choice works the same way as in SetTriggerDelay.
        /// </summary>
        public void SetTriggerFilter(StartStop startStop, double filter)
        {
            if (startStop == StartStop.Start)
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter = filter;
            }
            else
            {
                iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter = filter;
            }
            ConfigureScopeService();
        }

        #region Update

        /// <summary>
        /// Copies the state, levels and link from parameter onto each condition in the chosen list
        /// with the same path and device. Conditions with an empty path or device are skipped,
        /// including ones cleared by RemoveAllParameters.
        /// </summary>
        public void UpdateTrigger(TriggerParameterInfo parameter, TriggersList triggersList)
        {
            if(parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }
            // A triggersList value outside the TriggerList range makes the indexer throw before
            // any condition changes.
            List<TriggerCondition> list = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[(int)triggersList].Conditions;
            foreach (TriggerCondition item in list)
            {
                // Conditions without a device or path never match, so they keep their old state.
                if(string.IsNullOrEmpty(item.ParameterDeviceName)|| string.IsNullOrEmpty(item.ParameterPath))
                {
                    continue;
                }
                // Matching needs an exact, case-sensitive equality on both path and device name,
                // and every condition that matches is updated, not only the first.
                if (item.ParameterPath.Equals(parameter.Path) && item.ParameterDeviceName.Equals(parameter.DeviceName))
                {
                    item.Enabled = parameter.Enabled;
                    item.Type = parameter.Type;
                    // Value1 receives the high level and Value2 the low level.
                    item.Value1 = parameter.HighLevel;
                    item.Value2 = parameter.LowLevel;
                    // StartStop conditions are never linked, and a null link also means unlinked.
                    if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop"
                        || parameter.ConditionLinkWithNext == null)
                    {
                        item.Linked = false;
                    }
                    else
                    {
                        // LinkType is set only together with Linked, so an unlinked condition
                        // keeps whatever LinkType it held before.
                        item.Linked = true;
                        item.LinkType = parameter.ConditionLinkWithNext;
                    }
                }
            }
            ConfigureScopeService();
        }

        /// <summary>
        /// Acts only in StartStop mode. LinkType is copied but Linked is left alone. The scope is
        /// reconfigured even when nothing changed.
        /// </summary>
        public void UpdateTrigger(StartStop startStop, TriggerParameterInfo parameter)
        {
            // Outside StartStop mode no condition is changed, but the scope is still reconfigured
            // below.
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                if(startStop == StartStop.Start)
                {
                    // The Start branch updates the start list at index 0, and the other branch
                    // does the same on the stop list at index 1.
                    List<TriggerCondition> list = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions;
                    foreach (TriggerCondition item in list)
                    {
                        if (string.IsNullOrEmpty(item.ParameterDeviceName) || string.IsNullOrEmpty(item.ParameterPath))
                        {
                            continue;
                        }
                        if (item.ParameterPath.Equals(parameter.Path) && item.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            item.Enabled = parameter.Enabled;
                            item.LinkType = parameter.ConditionLinkWithNext;
                            item.Type = parameter.Type;
                            item.Value1 = parameter.HighLevel;
                            item.Value2 = parameter.LowLevel;
                        }
                    }
                }
                else
                {
                    List<TriggerCondition> list = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions;
                    foreach (TriggerCondition item in list)
                    {
                        if (string.IsNullOrEmpty(item.ParameterDeviceName) || string.IsNullOrEmpty(item.ParameterPath))
                        {
                            continue;
                        }
                        if (item.ParameterPath.Equals(parameter.Path) && item.ParameterDeviceName.Equals(parameter.DeviceName))
                        {
                            item.Enabled = parameter.Enabled;
                            item.LinkType = parameter.ConditionLinkWithNext;
                            item.Type = parameter.Type;
                            item.Value1 = parameter.HighLevel;
                            item.Value2 = parameter.LowLevel;
                        }
                    }
                }
            }
            // Runs whatever the mode, so the scope is pushed even when nothing was updated.
            ConfigureScopeService();
        }
        #endregion

        /// <summary>
        /// Clears only the parameter path, which makes the update methods skip these conditions.
        /// The conditions stay in the lists, and the scope service is not reconfigured here.
        /// </summary>
        public void RemoveAllParameters()
        {
            // Walks every condition list, start and stop alike.
            List<ScopeGUI.Architecture.ScopeModel.TriggerData> list = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList;
            foreach (ScopeGUI.Architecture.ScopeModel.TriggerData item in list)
            {
                foreach (TriggerCondition condition in item.Conditions)
                {
                    // Only the path is cleared, and the device name, levels and link settings are
                    // kept on the condition.
                    condition.ParameterPath = String.Empty;
                }
            }
        }
    }
}
