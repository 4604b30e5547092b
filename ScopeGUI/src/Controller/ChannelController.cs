/*
 * Connects a channel view and the shared trace view to the scope configuration. The constructor
 * gets the configuration and device-parameter services from the service manager and subscribes to
 * five configuration events. The handlers forward these events to the trace controller's view
 * until Release detaches them. Public methods edit ActiveScope.Channels and, at the same position
 * i, ChannelLinkList, so both lists are assumed to stay index-aligned, and a channel whose
 * DeviceName and ParameterPath are empty counts as free. Traces are taken from and returned to the
 * configuration's pool through GetFreeTrace and SetFreeTraceByName, and most edits end with
 * ConfigureScopeService to push the new setup to the scope.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ChannelData = ScopeGUI.Architecture.ScopeModel.ChannelData;

namespace ScopeGUI.Controller
{
    public class ChannelController : Controller<IView.IChannelView>
    {
        /// <summary>
        /// Handed to the view's LoadData in OnViewSet and ReloadData; not otherwise read here.
        /// </summary>
        private readonly ScopeData.ChannelData channelData;
        private readonly IDeviceParameterService iDeviceParameterService;
        private readonly IScopeConfiguration iScopeConfiguration;
        /// <summary>
        /// Owner of the trace view; the event handlers and most public methods reach the chart
        /// through traceController.View.
        /// </summary>
        private readonly TraceController traceController;
        /// <summary>
        /// Markers searched for inside each path segment by LoadChannelParameters; CFGMAIN must be
        /// tested before CFG because any segment containing it also contains CFG.
        /// </summary>
        private const string CFG = "CFG";
        private const string CFGMAIN = "CFG#Main";
        private const string MDL = "MDL";
        private const string PRM = "PRM";
        private const char SPLITTER = '|';

        /// <summary>
        /// Point count used only by SetTraceSampling to turn the sampling rate into a window
        /// length; the 180 default is replaced in the constructor by Acquisition.WindowPoints.
        /// </summary>
        private double windowPoints = 180;

        public ChannelController(ScopeData.ChannelData channelData, TraceController traceController, ServiceManager serviceManager) : base(serviceManager)
        {
            this.channelData = channelData;
            this.traceController = traceController;
            this.servicesManager = serviceManager;
            iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();
            iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();

            windowPoints = iScopeConfiguration.Acquisition.WindowPoints;

            // These handlers forward configuration events to the trace view until Release.
            iScopeConfiguration.TraceDataUpdated += iScopeConfiguration_TraceDataUpdated;
            iScopeConfiguration.TraceDataPointsCleared += iScopeConfiguration_TraceDataPointsCleared;
            iScopeConfiguration.KeepTraceChanged += iScopeConfiguration_KeepTraceChanged;
            iScopeConfiguration.TraceImported += iScopeConfiguration_TraceImported;
            iScopeConfiguration.TraceRemoved += iScopeConfiguration_TraceRemoved;
        }

        /// <summary>
        /// Lets go of the configuration's events as the scope screen is released.
        /// </summary>
        public void Release()
        {
            // Each -= matches a += in the constructor; a controller that is never released stays
            // referenced by the configuration's event lists and keeps driving the trace view.
            iScopeConfiguration.TraceDataUpdated -= iScopeConfiguration_TraceDataUpdated;
            iScopeConfiguration.TraceDataPointsCleared -= iScopeConfiguration_TraceDataPointsCleared;
            iScopeConfiguration.KeepTraceChanged -= iScopeConfiguration_KeepTraceChanged;
            iScopeConfiguration.TraceImported -= iScopeConfiguration_TraceImported;
            iScopeConfiguration.TraceRemoved -= iScopeConfiguration_TraceRemoved;
        }

        /// <summary>
        /// The other handlers dereference traceController.View directly, so they need a view set
        /// before their events fire; this one ignores the event when either the controller or its
        /// view is null.
        /// </summary>
        private void iScopeConfiguration_TraceRemoved(object sender, TraceRemovedEventArgs e)
        {
            if (traceController != null && traceController.View != null)
            {
                traceController.View.RemoveChannel(e.TraceId);
            }
        }

        /// <summary>
        /// The imported trace arrives as the sender rather than in the event args; a sender that is
        /// not a TraceData is ignored.
        /// </summary>
        private void iScopeConfiguration_TraceImported(object sender, System.EventArgs e)
        {
            TraceData traceData = sender as TraceData;
            if (traceData != null)
            {
                traceController.View.AddChannel(traceData);
            }
        }

        private void iScopeConfiguration_KeepTraceChanged(object sender, KeepTraceChangedEventArgs e)
        {
            traceController.View.UpdateChannel(e.ChannelInfoData, e.KeepTraceActive);
        }

        private void iScopeConfiguration_TraceDataUpdated(object sender, TraceDataUpdateEventArgs e)
        {
            traceController.View.UpdateTrace(e.TraceId, e.Data);
        }

        /// <summary>
        /// Clears points only for the sender's trace Id, unlike the no-argument ClearDataPoints
        /// used by SetTraceDisplayMode.
        /// </summary>
        private void iScopeConfiguration_TraceDataPointsCleared(object sender, System.EventArgs e)
        {
            TraceData traceData = sender as TraceData;
            if (traceData != null)
            {
                traceController.View.ClearDataPoints(traceData.Id);
            }
        }

        /// <summary>
        /// LoadData runs while the base View setter holds Loading true, so any
        /// ConfigureScopeService call reached during loading does nothing.
        /// </summary>
        protected override void OnViewSet()
        {
            View.LoadData(channelData, iScopeConfiguration);

            base.OnViewSet();
        }

        public TreeNode GetParameterList()
        {
            return GetParameterListFromDevice();
        }

        /// <summary>
        /// Builds the tree from the root device model and then prunes it; the returned root's Text
        /// is the root device label.
        /// </summary>
        private TreeNode GetParameterListFromDevice()
        {
            TreeNode deviceParameterNode = new TreeNode();
            LoadChannelParameters(iDeviceParameterService.RootDeviceModel, deviceParameterNode);
            // remove nodes with no parameter registered
            RemoveEmtyConfigNode(deviceParameterNode);
            return deviceParameterNode;
        }

        /// <summary>
        /// Recursive. Each device's node gets, as its first child, a config node named from the MDL
        /// segment that holds one group per distinct CFG name, each group holding parameter leaves
        /// tagged with their ChannelParameterInfo; sub-device nodes follow as siblings and are
        /// filled the same way. The config node is attached only if it got at least one child.
        /// </summary>
        private static void LoadChannelParameters(IDeviceModel iDeviceModel, TreeNode parent)
        {
            parent.Text = iDeviceModel.DeviceLabel;
            TreeNode configTreeNode = new TreeNode();

            // The config node is shared by all parameters of this device, so groups of the same
            // name from different paths merge.
            foreach (ChannelParameterInfo channelParameterInfo in iDeviceModel.ActiveScopeSettings.Channels.ChannelParameters)
            {
                // node restarts at the shared config node for each parameter, so a group chosen by
                // one path's CFG segment never carries over to the next path.
                TreeNode node = configTreeNode;

                // The path is split on '|'. Keys are handled in order, so a PRM key is added to
                // the config node made by the most recent CFG key. If a PRM key comes before any
                // CFG key, it goes into the group node.
                string[] keys = channelParameterInfo.Path.Split(SPLITTER);
                foreach (string key in keys)
                {
                    // Matching segments are expected to start with a four-character prefix that
                    // Substring(4) strips, e.g. "MDL#Pump" gives "Pump"; a matching segment
                    // shorter than four characters makes Substring throw
                    // ArgumentOutOfRangeException.
                    if (key.Contains(MDL))
                    {
                        // The text is overwritten for every parameter that has an MDL segment, so
                        // the last one processed names the config node.
                        configTreeNode.Text = key.Substring(4, (key.Length - 4));
                        continue;
                    }

                    // Tested before CFG since "CFG#Main" also contains "CFG"; such a segment adds
                    // no group, so the current node stays as it was.
                    if (key.Contains(CFGMAIN))
                    {
                        continue;
                    }

                    if (key.Contains(CFG))
                    {
                        // AddConfig reuses an existing child with the same name, so parameters
                        // from several paths share one group.
                        node = AddConfig(configTreeNode, key.Substring(4, (key.Length - 4)));
                    }
                    else if (key.Contains(PRM))
                    {
                        // Leaf text is caption 0, plus " : " and caption 1 when that is non-empty,
                        // e.g. "Speed" and "rpm" give "Speed : rpm".
                        string nodeText = channelParameterInfo.ParameterCaption(0);
                        nodeText += (string.IsNullOrEmpty(channelParameterInfo.ParameterCaption(1))) ? "" : " : " + channelParameterInfo.ParameterCaption(1);

                        TreeNode deviceParameterNode = new TreeNode(nodeText);
                        // A non-null Tag marks a parameter leaf, which RemoveEmtyConfigNode never
                        // removes.
                        deviceParameterNode.Tag = channelParameterInfo;
                        node.Nodes.Add(deviceParameterNode);
                    }
                }
            }

            if (configTreeNode.Nodes.Count > 0)
            {
                parent.Nodes.Add(configTreeNode);
            }

            foreach (IDeviceModel iDeviceModelSub in iDeviceModel.DeviceModels)
            {
                // The sub-device node is attached before it is filled; the recursive call sets its
                // Text again to the same label.
                TreeNode node = new TreeNode(iDeviceModelSub.DeviceLabel);
                parent.Nodes.Add(node);

                LoadChannelParameters(iDeviceModelSub, node);
            }
        }

        /// <summary>
        /// Linear search by exact, case-sensitive text among direct children only; returns the
        /// first match or a newly appended node.
        /// </summary>
        private static TreeNode AddConfig(TreeNode deviceParameterNode, string configName)
        {
            // Check if already exist.
            foreach (TreeNode curTreeNode in deviceParameterNode.Nodes) // Iterate on Config
            {
                if (curTreeNode.Text.Equals(configName)) return curTreeNode;
            }
            TreeNode node = new TreeNode(configName);
            deviceParameterNode.Nodes.Add(node);
            return node;
        }

        /// <summary>
        /// Removal is postponed until all walking is done, because removing from a
        /// TreeNodeCollection while iterating it with foreach would throw. Only nodes on the third
        /// level that hold no parameter are checked.
        /// </summary>
        private static void RemoveEmtyConfigNode(TreeNode rootNode)
        {
            // List to store found nodes to remove
            Dictionary<TreeNode, TreeNode> treeNodeToRemoveDictionary = new Dictionary<TreeNode, TreeNode>();
            // rootTreeNode is builded with three level [Device][Config][Parameter]
            foreach (TreeNode deviceTreeNode in rootNode.Nodes) // Iterate on device
            {
                // Iterate on Config
                foreach (TreeNode configTreeNode in deviceTreeNode.Nodes)
                {
                    // Iterate on Parameters
                    foreach (TreeNode parameterTreeNode in configTreeNode.Nodes)
                    {
                        // If node has no child node, add the couple node,parent into the list of nodes to be removed
                        if (parameterTreeNode.Nodes.Count == 0 && parameterTreeNode.Tag == null)
                        {
                            // Each node is reached once by the walk, so the key check only guards
                            // Add against a duplicate-key exception.
                            if (!treeNodeToRemoveDictionary.ContainsKey(parameterTreeNode))
                            {
                                treeNodeToRemoveDictionary.Add(parameterTreeNode, configTreeNode);
                            }
                        }
                    }
                }
            }
            // remove the nodes
            foreach (KeyValuePair<TreeNode, TreeNode> keyValePair in treeNodeToRemoveDictionary)
            {
                // Value is the parent stored with each node, so the node is removed from the
                // collection that holds it.
                keyValePair.Value.Nodes.Remove(keyValePair.Key);
            }
        }

        public List<ParameterInfo> GetSelectedParameters()
        {
            // Holds the parameter of every occupied channel in ActiveScope.Channels order; empty
            // channels are skipped, so the list can be shorter than the channel count.
            List<ParameterInfo> selectedParameters = new List<ParameterInfo>();
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null)
                {
                    selectedParameters.Add(channel.ChannelParamInfo);
                }
            }

            return selectedParameters;
        }

        public bool AddParameter(ChannelParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            // i is advanced for every channel in the second loop, occupied or not, so it stays the
            // ChannelLinkList index of the same slot.
            int i = 0;
            // Check for existing parameter
            foreach (ChannelInfo info in iScopeConfiguration.ActiveScope.Channels)
            {
                if (info.ChannelParamInfo != null)
                {
                    // A parameter is identified by Path plus DeviceName; one that is already on a
                    // channel makes the method return false with nothing changed.
                    if (info.ChannelParamInfo.Path.Equals(parameterInfo.Path) && info.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                    {
                        return false;
                    }
                }
            }

            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                // The first channel with empty DeviceName and ParameterPath is taken;
                // RemoveParameter resets a channel to exactly this state.
                if (string.IsNullOrEmpty(channel.DeviceName) && string.IsNullOrEmpty(channel.ParameterPath))
                {
                    channel.DeviceName = parameterInfo.DeviceName;
                    channel.ParameterPath = parameterInfo.Path;
                    channel.ChannelParamInfo = parameterInfo;
                    // Slot 1 gets the parameter and a trace from the free pool; with KeepTrace on,
                    // slots 2 to 4 each take another free trace, so one add can use four pool
                    // entries.
                    iScopeConfiguration.ChannelLinkList[i].ActiveTrace = 1;
                    iScopeConfiguration.ChannelLinkList[i].AddTraceData(1, parameterInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);

                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }

                    // The view is told only after all slots are filled, and then the scope is
                    // reconfigured.
                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[i]);
                    ConfigureScopeService();

                    return true;
                }

                ++i;
            }

            // Reached when no channel is free.
            return false;
        }

        public bool ModifyParameter(ChannelParameterInfo oldParameterInfo, ChannelParameterInfo newParameterInfo)
        {
            if (oldParameterInfo == null | newParameterInfo == null)
            {
                throw new ArgumentNullException("oldParameterInfo");
            }

            int i = 0;
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                // Empty channels still advance i so it keeps matching the ChannelLinkList index.
                if (channel.ChannelParamInfo == null)
                {
                    ++i;
                    continue;
                }

                if (channel.ChannelParamInfo.Path.Equals(oldParameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(oldParameterInfo.DeviceName))
                {
                    channel.DeviceName = newParameterInfo.DeviceName;
                    channel.ParameterPath = newParameterInfo.Path;
                    channel.ChannelParamInfo = newParameterInfo;
                    // The old traces leave the view before their Ids go back to the pool, and
                    // every non-null slot is freed before GetFreeTrace is called again, so the new
                    // parameter can reuse those traces.
                    traceController.View.RemoveChannel(iScopeConfiguration.ChannelLinkList[i]);

                    iScopeConfiguration.ChannelLinkList[i].ActiveTrace = 0;
                    foreach (TraceData traceData in iScopeConfiguration.ChannelLinkList[i].Traces)
                    {
                        if (traceData != null)
                        {
                            iScopeConfiguration.SetFreeTraceByName(traceData.TraceId);
                        }
                    }
                    // ActiveTrace is 0 while the slots are freed and set to 1 before slot 1 is
                    // refilled, the same state AddParameter leaves.
                    iScopeConfiguration.ChannelLinkList[i].ActiveTrace = 1;
                    iScopeConfiguration.ChannelLinkList[i].AddTraceData(1, newParameterInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);

                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }

                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[i]);
                    ConfigureScopeService();
                    return true;
                }
                ++i;
            }
            return false;
        }

        public bool RemoveParameter(ChannelParameterInfo parameterInfo)
        {
            if (parameterInfo == null)
            {
                throw new ArgumentNullException("parameterInfo");
            }

            int i = 0;
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo == null)
                {
                    ++i;
                    continue;
                }

                if (channel.ChannelParamInfo.Path.Equals(parameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    // Empty strings make this channel free again for AddParameter's IsNullOrEmpty
                    // test.
                    channel.DeviceName = string.Empty;
                    channel.ParameterPath = string.Empty;
                    channel.ChannelParamInfo = null;
                    // Unlike ModifyParameter, the channel is not added back to the view; the
                    // link's Traces list is left in place and only the Ids go back to the pool.
                    traceController.View.RemoveChannel(iScopeConfiguration.ChannelLinkList[i]);

                    iScopeConfiguration.ChannelLinkList[i].ActiveTrace = 0;
                    // The trace in slot 0 is returned to the free pool here, and the keep-trace slots
                    // too while KeepTrace is on; otherwise they hold traces already freed, which
                    // another channel may have taken since.
                    int slotCount = iScopeConfiguration.Acquisition.KeepTrace ? iScopeConfiguration.ChannelLinkList[i].Traces.Count : 1;
                    for (int slot = 0; slot < slotCount; slot++)
                    {
                        TraceData traceData = iScopeConfiguration.ChannelLinkList[i].Traces[slot];
                        if (traceData != null)
                        {
                            iScopeConfiguration.SetFreeTraceByName(traceData.TraceId);
                        }
                    }

                    ConfigureScopeService();
                    return true;
                }

                ++i;
            }
            return false;
        }

        /// <summary>
        /// Removes the trace with this Id from every channel link that holds it; i counts null
        /// slots too, so it is the slot's position in Traces.
        /// </summary>
        public void RemoveTrace(string traceId)
        {
            // An empty Id is rejected the same way as a null one.
            if (string.IsNullOrEmpty(traceId))
            {
                throw new ArgumentNullException("traceId");
            }

            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                int i = 0;
                foreach (TraceData traceData in channelData.Traces)
                {
                    if (traceData != null)
                        if (traceData.Id.Equals(traceId))
                            channelData.RemoveTraceData(i);
                    ++i;
                }
            }
        }

        /// <summary>
        /// There is no break, so every link whose parameter matches is toggled in the view,
        /// addressed by the link's Id.
        /// </summary>
        public void ChangeTraceSelection(string path, string deviceName, bool isSelected)
        {
            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                if (channelData.ChannelParamInfo != null)
                {
                    if (channelData.ChannelParamInfo.Path.Equals(path) && channelData.ChannelParamInfo.DeviceName.Equals(deviceName))
                    {
                        traceController.View.ChangeTraceSelection(channelData.Id, isSelected);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the duration, then recomputes the view's time axis and the acquired traces'
        /// descriptions; SetSamplingRate follows the same order.
        /// </summary>
        public void SetSamplingDuration(double selectedDuration)
        {
            iScopeConfiguration.ActiveScope.Sampling.Duration = selectedDuration;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        public void SetSamplingRate(double selectedSamplingRate)
        {
            iScopeConfiguration.ActiveScope.Sampling.Rate = selectedSamplingRate;
            SetTraceSampling();
            SetTraceConfigDescription();
        }

        private void SetTraceConfigDescription()
        {
            foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
            {
                if (traceData != null)
                {
                    if (traceData.Type == TraceType.Acquired)
                    {
                        // Each acquired trace gets "duration$rate", e.g. Duration 2000 and Rate 10
                        // give "2000$10"; ConfigureScopeService runs once per acquired trace, and
                        // not at all when none is acquired.
                        traceData.ConfigDescription = string.Format("{0}${1}", iScopeConfiguration.ActiveScope.Sampling.Duration, iScopeConfiguration.ActiveScope.Sampling.Rate);
                        ConfigureScopeService();
                    }
                }
            }
        }

        /// <summary>
        /// A Duration of -1 means unset: the duration then becomes 50 times Rate, and values are
        /// divided by 1000 before they reach the view, e.g. Rate 20 with Duration -1 gives 1000 and
        /// sends 1.0.
        /// </summary>
        private void SetTraceSampling()
        {
            double duration;
            if (iScopeConfiguration.ActiveScope.Sampling.Duration == -1)
            {
                duration = (50 * iScopeConfiguration.ActiveScope.Sampling.Rate);
            }
            else
            {
                duration = iScopeConfiguration.ActiveScope.Sampling.Duration;
            }
            duration = duration / 1000;

            // FastScope takes a single duration; other scope types take a sample interval and a
            // window length.
            if (iScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
            {
                traceController.View.SetTraceSampling(duration);
            }
            else
            {
                // Rate divided by 1000, times the window points, e.g. Rate 20 and 180 points give
                // 0.02 * 180 = 3.6.
                double sampleInterval = (iScopeConfiguration.ActiveScope.Sampling.Rate / 1000) * windowPoints;
                double windowwDuration;
                // With Duration unset the window equals the sample interval; otherwise it is
                // Duration/1000, e.g. 5000 gives 5.
                if (iScopeConfiguration.ActiveScope.Sampling.Duration == -1)
                {
                    windowwDuration = sampleInterval;
                }
                else
                {
                    windowwDuration = (iScopeConfiguration.ActiveScope.Sampling.Duration / 1000);
                }
                traceController.View.SetTraceSamplingWindow(sampleInterval, windowwDuration);
            }
        }

        public void SetSamplingLevel(string selectedSamplingLevel)
        {
            // Only the preset label is stored before reconfiguring; the trace view's axes are left
            // unchanged.
            iScopeConfiguration.ActiveScope.Sampling.PresetRate = selectedSamplingLevel;
            ConfigureScopeService();
        }

        public void SetTraceDisplayMode(TraceDisplayType selectedDisplayMode)
        {
            // Returning early when the mode is unchanged avoids clearing and refilling every
            // trace.
            if (iScopeConfiguration.ActiveDisplayType == selectedDisplayMode)
            {
                return;
            }

            Debug.WriteLine("Scope::ChannelController::SetTraceDisplayMode");
            iScopeConfiguration.ActiveDisplayType = selectedDisplayMode;
            traceController.View.DisplayType = selectedDisplayMode;
            // The clear and refill happen between BeginUpdate and EndUpdate, and AutoScale runs
            // only after EndUpdate, on the data pushed in the new mode.
            traceController.View.BeginUpdate();
            traceController.View.ClearDataPoints();

            foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
            {
                // Entries here are dereferenced without a null check, so TraceDataList must hold
                // no nulls when the mode changes.
                if (traceData.Type == TraceType.None)
                {
                    continue;
                }
                traceController.View.UpdateTraceData(traceData.Id, traceData.Data);
            }

            traceController.View.EndUpdate();
            traceController.View.AutoScale();
        }

        /// <summary>
        /// Colors the first matching channel in three places: the ChannelInfo's parameter, the
        /// parameter of the link at the same index, and the view's trace addressed by that link's
        /// Id; the break stops after one match.
        /// </summary>
        public void SetChannelColor(string path, string deviceName, Color channelColor)
        {
            int i = 0;

            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if(channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    channel.ChannelParamInfo.ChannelColor = channelColor;
                    iScopeConfiguration.ChannelLinkList[i].ChannelParamInfo.ChannelColor = channelColor;
                    traceController.View.ChangeTraceColor(iScopeConfiguration.ChannelLinkList[i].Id, channelColor);
                    break;
                }
                ++i;
            }
        }

        /// <summary>
        /// This overload updates the ChannelInfo's parameter and the view, but not the parameter
        /// held by the ChannelLinkList entry.
        /// </summary>
        public void SetChannelColor(ChannelParameterInfo parameterInfo, Color channelColor)
        {
            int i = 0;

            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(parameterInfo.Path) && channel.ChannelParamInfo.DeviceName.Equals(parameterInfo.DeviceName))
                {
                    channel.ChannelParamInfo.ChannelColor = channelColor;
                    traceController.View.ChangeTraceColor(iScopeConfiguration.ChannelLinkList[i].Id, channelColor);
                    break;
                }
                ++i;
            }
        }

        public void SetChannelEnable(string path, string deviceName, bool enabled)
        {
            int i = 0;
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null)
                {
                    if (channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                    {
                        channel.ChannelParamInfo.ChannelEnabled = enabled;
                        iScopeConfiguration.ChannelLinkList[i].ChannelParamInfo.ChannelEnabled = enabled;
                        // The value shown is read back from the link's parameter after it is set,
                        // so the view follows what the link holds.
                        traceController.View.ShowTrace(iScopeConfiguration.ChannelLinkList[i].Id, iScopeConfiguration.ChannelLinkList[i].ChannelParamInfo.ChannelEnabled);
                        break;
                    }
                }
                ++i;
            }
        }

        /// <summary>
        /// Returns the first matching channel's parameter, or null when no occupied channel
        /// matches.
        /// </summary>
        public ChannelParameterInfo GetParameter(string path, string deviceName)
        {
            foreach (ChannelInfo channel in iScopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    return channel.ChannelParamInfo;
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the View setter, this runs with Loading false, so a ConfigureScopeService call
        /// reached during LoadData is not suppressed.
        /// </summary>
        public void ReloadData()
        {
            View.LoadData(channelData, iScopeConfiguration);
        }

        /// <summary>
        /// Sets the comment on the active trace of the first link holding this parameter; nothing
        /// happens when no link matches.
        /// </summary>
        public void AddComment(ChannelParameterInfo parameter, string comment)
        {
            foreach (ChannelData channelData in iScopeConfiguration.ChannelLinkList)
            {
                if (channelData.ChannelParamInfo != null && channelData.ChannelParamInfo.Path.Equals(parameter.Path) && channelData.ChannelParamInfo.DeviceName.Equals(parameter.DeviceName))
                {
                    channelData.ActiveTraceData.Comments = comment;
                    break;
                }
            }
        }

        /// <summary>
        /// Matches on TraceData.Id across the whole trace list; entries are dereferenced without a
        /// null check.
        /// </summary>
        public void AddComment(string traceId, string comment)
        {
            foreach (TraceData traceData in iScopeConfiguration.TraceDataList)
            {
                if (traceData.Id.Equals(traceId))
                {
                    traceData.Comments = comment;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the first matching link's ActiveTraceData, or null when no link matches; null
        /// links are skipped.
        /// </summary>
        public TraceData GetTraceData(string path, string deviceName)
        {
            foreach (ChannelData channel in iScopeConfiguration.ChannelLinkList)
            {
                if (channel != null && channel.ChannelParamInfo != null && channel.ChannelParamInfo.Path.Equals(path) && channel.ChannelParamInfo.DeviceName.Equals(deviceName))
                {
                    return channel.ActiveTraceData;
                }
            }
            return null;
        }

        /// <summary>
        /// Each occupied channel matching the given channel's parameter has slot 1 of its link
        /// refilled, with no early exit. The TraceDataList entry at that same index picks the
        /// source: Acquired reuses GetUsedTrace(i), anything else takes a free trace, and
        /// keep-trace slots 2 to 4 are each filled only while that entry is not Acquired.
        /// </summary>
        public void AddChannelInfoToTrace(ChannelInfo channel)
        {
            // channel.ChannelParamInfo must be non-null, since it is dereferenced for every
            // occupied channel.
            int i = 0;
            foreach (ChannelInfo info in iScopeConfiguration.ActiveScope.Channels)
            {
                if (info.ChannelParamInfo == null)
                {
                    ++i;
                    continue;
                }

                if (info.ChannelParamInfo.Path.Equals(channel.ChannelParamInfo.Path) && info.ChannelParamInfo.DeviceName.Equals(channel.ChannelParamInfo.DeviceName))
                {
                    iScopeConfiguration.ChannelLinkList[i].ActiveTrace = 1;

                    if (iScopeConfiguration.TraceDataList[i].Type != TraceType.Acquired)
                    {
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(1, info.ChannelParamInfo, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                    }
                    else
                    {
                        iScopeConfiguration.ChannelLinkList[i].AddTraceData(1, info.ChannelParamInfo, iScopeConfiguration.GetUsedTrace(i), iScopeConfiguration);
                    }

                    if (iScopeConfiguration.Acquisition.KeepTrace)
                    {
                        if (iScopeConfiguration.TraceDataList[i].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[i].AddTraceData(2, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }
                        if (iScopeConfiguration.TraceDataList[i].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[i].AddTraceData(3, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }
                        if (iScopeConfiguration.TraceDataList[i].Type != TraceType.Acquired)
                        {
                            iScopeConfiguration.ChannelLinkList[i].AddTraceData(4, iScopeConfiguration.GetFreeTrace(), iScopeConfiguration);
                        }
                    }
                    traceController.View.AddChannel(iScopeConfiguration.ChannelLinkList[i]);
                    ConfigureScopeService();
                }

                ++i;
            }
        }
    }
}
