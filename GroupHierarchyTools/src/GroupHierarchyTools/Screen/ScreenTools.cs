/*
 * Turns a device group hierarchy XML string into a WinForms TreeNode tree, and turns that tree
 * back into XML. BuildHierarchyTreeNode runs a device reader whose registered child readers build
 * one node data object and one TreeNode for each DeviceGroupHierarchy or Group element. A shared
 * reader context keeps a stack of device ids, so each group takes the id of the device element
 * that encloses it. When the device data provider returns a label text, the node shows it and
 * subscribes to its changes, and DestroyHierarchyTreeNode is what removes those subscriptions.
 * Checkbox clicks reach the node data through the AfterCheck handler that InitializeTreeView
 * attaches, and GetHierarchyXml writes the node data out through GroupHierarchyXmlWriterDefault.
 */
using System;
using System.Xml;
using System.Text;
using System.Diagnostics;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;

using Tools;
using Tools.Xml;
using GroupHierarchyTools.Tools;

namespace GroupHierarchyTools.Screen
{
    /// <summary>
    /// This class defines some tools to manage device and group hierarchy using the sreen format
    /// </summary>
    public class ScreenTools
    {
        #region Members

        /// <summary>
        /// Read when a reader is created and again when nodes are destroyed, so it should be the
        /// same provider at build and destroy time; otherwise the unsubscription goes to a provider
        /// that never received the subscription.
        /// </summary>
        private       IHierarchyDeviceDataProvidersProvider hierarchyDeviceDataProvidersProvider            = null;
        /// <summary>
        /// Initial StringBuilder capacity for GetHierarchyXml; longer documents just make the
        /// builder grow.
        /// </summary>
        private const int                                   _HierarchyStringDefaultLength                  = 4096;

        /// <summary>
        /// One writer shared by every GetHierarchyXml call; its BuilSelectedOnly flag is
        /// overwritten on each call and keeps the last value.
        /// </summary>
        private readonly GroupHierarchyXmlWriterDefault     hierarchyXmlWriter                             = new GroupHierarchyXmlWriterDefault();

        #region XML file format

        public const  string                                _CurrentXmlVersion                              = "1.0.0.0";
        /// <summary>
        /// These names must match the private constants in GroupHierarchyXmlWriterDefault, or XML
        /// from GetHierarchyXml can no longer be read back by BuildHierarchyTreeNode.
        /// </summary>
        public const  string                                _DeviceXmlNodeName                              = "DeviceGroupHierarchy";
        public const  string                                _GroupXmlNodeName                               = "Group";
        public const  string                                _GroupIdXmlAttributeName                        = "groupId";
        public const  string                                _VersionXmlAttributeName                        = "version";
        public const  string                                _LabelXmlAttributeName                          = "label";
        public const  string                                _SelectedXmlAttributeName                       = "selected";

        #endregion XML file format

        #region Messages

        protected const string                              _FunctionNameBuildFactorySettingsTreeView       = "BuildFactorySettingsTreeView";
        protected const string                              _ErrorMsgNoFactorySettingsHierarchyToDisplay    = "{0}-{1} : no factory settings hierarchy to display.";

        #endregion Messages

        #endregion Members

        #region Constructor / Destructor

        public ScreenTools()
        {
        }

        #endregion Constructor / Destructor

        #region Properties

        /// <summary>
        /// Optional; when null, nodes take their label straight from the XML and never subscribe to
        /// label changes.
        /// </summary>
        public IHierarchyDeviceDataProvidersProvider HierarchyDeviceDataProvidersProvider
        {
            get       { return hierarchyDeviceDataProvidersProvider; }
            set       { hierarchyDeviceDataProvidersProvider = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Attaches the static check handler; calling this twice on the same tree view attaches it
        /// twice.
        /// </summary>
        public void InitializeTreeView(TreeView treeView)
        {
            if( treeView != null )
            {
                treeView.AfterCheck += new TreeViewEventHandler(_HierarchyTreeViewItemChecked);
            }
        }

        /// <summary>
        /// A new delegate for the same static method compares equal to the attached one, so this
        /// removes one earlier subscription.
        /// </summary>
        public void ReleaseTreeView(TreeView treeView)
        {
            if( treeView != null )
            {
                treeView.AfterCheck -= new TreeViewEventHandler(_HierarchyTreeViewItemChecked);
            }
        }

        /// <summary>
        /// Returns null for a null or empty string; otherwise returns the TreeNode of the first
        /// DeviceGroupHierarchy element, with its whole subtree attached below it and its Tag
        /// holding the node data.
        /// </summary>
        public TreeNode BuildHierarchyTreeNode(String groupHierarchy)
        {
            TreeNode htvnd = null;
            if( String.IsNullOrEmpty(groupHierarchy) == false )
            {
                XmlReader xmlReader = global::Tools.Xml.Reading.CreateXmlReader(groupHierarchy, true, true, null);

                // Skips any prolog or outer elements so the device reader starts on the first
                // DeviceGroupHierarchy element.
                xmlReader.ReadToFollowing(_DeviceXmlNodeName);

                CustomNodeReader deviceHierarchyReader = CreateDeviceXmlReader();
                deviceHierarchyReader.Initialize();

                // The device reader's EndRead hands back its node data, which by then has every
                // child node added and every child TreeNode attached.
                HierarchyTreeViewNodeData data = (HierarchyTreeViewNodeData)deviceHierarchyReader.Read(xmlReader);
                htvnd = data.TreeViewNode;

                deviceHierarchyReader.Release();
            }

            return htvnd;
        }

        /// <summary>
        /// Virtual so a subclass can plug in another reader; each call builds a fresh context with
        /// an empty device id stack and the current provider.
        /// </summary>
        protected virtual CustomNodeReader CreateDeviceXmlReader()
        {
            ScreenToolsHierarchyXmlReaderContextBase readerContext = new ScreenToolsHierarchyXmlReaderContextBase(hierarchyDeviceDataProvidersProvider);

            return new ScreenToolsDeviceHierarchyXmlReaderDefault(readerContext);
        }

        /// <summary>
        /// Only acts on a TreeNode whose Tag is the label-aware node data built here; any other tag
        /// or a null node is ignored.
        /// </summary>
        public void DestroyHierarchyTreeNode(TreeNode hierarchyTreeNode)
        {
            if( hierarchyTreeNode != null )
            {
                if( hierarchyTreeNode.Tag is HierarchyNodeDataBase )
                {
                    DestroyHierarchyNode((HierarchyNodeDataBase) hierarchyTreeNode.Tag);
                }
            }
        }

        /// <summary>
        /// Depth first: each node clears its Tag and drops its label subscription, then its
        /// children are destroyed, and only then are its own children detached.
        /// </summary>
        protected virtual void DestroyHierarchyNode(HierarchyNodeDataBase hierarchyNode)
        {
            // The Tag link is cut first; the check handler casts the Tag, so it must not be given
            // a destroyed node.
            hierarchyNode.TreeViewNode.Tag = null;
            if( hierarchyDeviceDataProvidersProvider != null )
            {
                IHierarchyDeviceDataProvider hdp = hierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(hierarchyNode.DeviceId);
                if( (hdp != null) &&
                    hierarchyNode.HasSubscribeToLabelChange )
                {
                    // A new delegate on the same node's handler compares equal to the one given at
                    // subscription time, which lets the provider match it.
                    hdp.UnSubscribeToLabelValueChanged(hierarchyNode.LabelId, new HierarchyLabelValueChangedDelegate(hierarchyNode.LabelChangedHandler));
                    hierarchyNode.HasSubscribeToLabelChange = false;
                }
            }

            IList<IHierarchyNodeData> childs = hierarchyNode.Childs;
            int count = childs.Count;
            for( int c = 0; c < count; ++c )
            {
                DestroyHierarchyNode((HierarchyNodeDataBase) childs[c]);
            }

            // Detaching goes through RemoveChild, which also updates this node's selected child
            // bookkeeping and takes each child TreeNode out of this node's Nodes.
            hierarchyNode.RemoveChilds();
        }

        /// <summary>
        /// Returns null when the tree node or its tag is missing, or when nothing was written; with
        /// buildSelectedOnly the unselected branches are left out.
        /// </summary>
        public String GetHierarchyXml(TreeNode hierarchyTreeNode, bool buildSelectedOnly)
        {
            String xdoc = null;

            if( hierarchyTreeNode != null )
            {
                hierarchyXmlWriter.BuilSelectedOnly = buildSelectedOnly;
                if( hierarchyTreeNode.Tag != null )
                {
                    if( hierarchyTreeNode.Tag is HierarchyTreeViewNodeData )
                    {
                        StringBuilder stringBuilder = new StringBuilder(_HierarchyStringDefaultLength);
                        XmlWriter xmlWriter = global::Tools.Xml.Writing.CreateXmlWriter(true, true, stringBuilder);

                        xmlWriter.WriteStartDocument();
                        hierarchyXmlWriter.BuildSelectedFactorySettingsXmlNode(xmlWriter, (HierarchyTreeViewNodeData)hierarchyTreeNode.Tag);
                        WriteState xs = xmlWriter.WriteState;

                        // WriteStartDocument alone leaves the writer in Prolog; e.g. an unselected
                        // root with buildSelectedOnly true writes no element, so the state stays
                        // Prolog and the method returns null rather than an empty document.
                        if( xs != WriteState.Prolog )
                        {
                            xmlWriter.WriteEndDocument();
                            xmlWriter.Flush();
                            xmlWriter.Close();
                            xdoc = stringBuilder.ToString();
                        }
                        else
                        {
                            xmlWriter.Close();
                        }
                    }
                }
            }

            return xdoc;
        }

        #endregion Methods

        #region Event handlers

        /// <summary>
        /// Static because it needs no instance state: it finds the node data through the TreeNode's
        /// Tag.
        /// </summary>
        public static void _HierarchyTreeViewItemChecked(object sender, TreeViewEventArgs eventDatas)
        {
            // WinForms reports checks set from code as TreeViewAction.Unknown; skipping them keeps
            // the Checked updates that the node data makes from feeding back into the selection
            // logic.
            if( eventDatas.Action != TreeViewAction.Unknown )
            {
                TreeNode hierarchyTreeNode = eventDatas.Node;
                HierarchyTreeViewNodeData nodeData = (HierarchyTreeViewNodeData) hierarchyTreeNode.Tag;

                // The IsSelected setter runs the propagation: descendants get the same state and
                // ancestors are re-evaluated, and each changed node then updates its own Checked
                // box.
                nodeData.IsSelected = hierarchyTreeNode.Checked;
            }
        }

        #endregion Event handlers

        #region Internal classes

        /// <summary>
        /// Node data that also remembers its device id and label id, so that a label subscription
        /// can be undone in DestroyHierarchyNode.
        /// </summary>
        public class HierarchyNodeDataBase : HierarchyTreeViewNodeData, IDeviceNodeData
        {
            #region Members

            private readonly string deviceId                      = null;
            private readonly string labelId                       = null;
            /// <summary>
            /// Set by the reader when it subscribes and cleared on unsubscription, so the provider
            /// is only asked to unsubscribe what was subscribed.
            /// </summary>
            private          bool   hasSubscribeToLabelChange     = false;

            #endregion Members

            #region Constructor / Destructor

            public HierarchyNodeDataBase(HierarchyNodeType nodeType, TreeNode myTreeNode, string myDeviceId, string myLabelId) : base(nodeType, myTreeNode)
            {
                deviceId = myDeviceId;
                labelId  = myLabelId;
            }

            #endregion Constructor / Destructor

            #region Properties

            public String LabelId
            {
                get  { return labelId; }
            }

            public bool HasSubscribeToLabelChange
            {
                get  { return hasSubscribeToLabelChange; }
                set  { hasSubscribeToLabelChange = value; }
            }

            #endregion Properties

            #region Methods

            #region IDeviceNodeData Members

            public string DeviceId
            {
                get  { return deviceId; }
            }

            #endregion

            /// <summary>
            /// Given to the provider as the label change callback; only the displayed text changes,
            /// not MyLabel, so the XML written later keeps the earlier label.
            /// </summary>
            public void LabelChangedHandler(String theDeviceId, String theLabelId, String theLabelValue)
            {
                base.TreeViewNode.Text = theLabelValue;
            }

            #endregion Methods
        }

        public class DeviceHierarchyNodeData : HierarchyNodeDataBase
        {
            #region Constructor / Destructor

            public DeviceHierarchyNodeData(TreeNode myTreeNode, String myDeviceId, String myLabelId) : base(HierarchyNodeType.Device, myTreeNode, myDeviceId, myLabelId)
            {
            }

            #endregion Constructor / Destructor
        }

        /// <summary>
        /// Group node data; its device id is the one of the enclosing device element, taken from
        /// the reader context.
        /// </summary>
        public class GroupHierarchyNodeData : HierarchyNodeDataBase, IGroupNodeData
        {
            #region Members

            private string groupId = null;

            #endregion Members

            #region Constructor / Destructor

            public GroupHierarchyNodeData(TreeNode myTreeNode, String myDeviceId, String myGroupId, String myLabelId) : base(HierarchyNodeType.Group, myTreeNode, myDeviceId, myLabelId)
            {
                groupId = myGroupId;
            }

            #endregion Constructor / Destructor
            
            #region Properties

            #region IGroupNodeData Members

            public string GroupId
            {
                get  { return groupId; }
            }

            #endregion

            #endregion Properties
        }

        #region Reader classes

        /// <summary>
        /// State shared by every reader of one BuildHierarchyTreeNode run: the provider, plus the
        /// device ids of the device elements still open.
        /// </summary>
        protected class ScreenToolsHierarchyXmlReaderContextBase : HierarchyXmlReaderContextBase
        {
            #region Members

            private readonly IHierarchyDeviceDataProvidersProvider    hierarchyDeviceDataProvidersProvider     = null;
            /// <summary>
            /// A device reader pushes its id in ReadRoot and pops it in EndRead, so the top is
            /// always the innermost open device.
            /// </summary>
            private readonly Stack<String>                            deviceIds                                = new Stack<String>();

            #endregion Members

            #region Constructor / Destructor

            public ScreenToolsHierarchyXmlReaderContextBase(IHierarchyDeviceDataProvidersProvider myHierarchyDeviceDataProvidersProvider)
            {
                hierarchyDeviceDataProvidersProvider = myHierarchyDeviceDataProvidersProvider;
            }

            #endregion Constructor / Destructor
            
            #region Properties

            public IHierarchyDeviceDataProvidersProvider HierarchyDeviceDataProvidersProvider
            {
                get  { return hierarchyDeviceDataProvidersProvider; }
            }

            #endregion Properties

            #region Methods

            public void SetCurrentDeviceId(String deviceId)
            {
                deviceIds.Push(deviceId);
            }

            public void RemoveCurrentDeviceId()
            {
                deviceIds.Pop();
            }

            /// <summary>
            /// Peek throws InvalidOperationException on an empty stack, so a group reader needs an
            /// enclosing device reader.
            /// </summary>
            public String CurrentDeviceId
            {
                get  { return deviceIds.Peek(); }
            }

            #endregion Methods
        }
        /// <summary>
        /// Reads one DeviceGroupHierarchy element into a TreeNode plus node data, adds each child's
        /// result, and returns the node data from EndRead.
        /// </summary>
        protected abstract class ScreenToolsDeviceHierarchyXmlReaderBase<DeviceNodeDataType, ReaderContextType> : DeviceHierarchyXmlReaderBase<ReaderContextType>
                                                                                                                  where DeviceNodeDataType : DeviceHierarchyNodeData
                                                                                                                  where ReaderContextType : ScreenToolsHierarchyXmlReaderContextBase
        {
            #region Members

            private TreeNode       treeViewNode     = null;
            private DeviceNodeDataType hierarchyNodeData     = default(DeviceNodeDataType);
            private string         labelText        = null;

            #endregion Members

            #region Constructor / Destructor

            protected ScreenToolsDeviceHierarchyXmlReaderBase(ReaderContextType myContext) : base(myContext)
            {
                HasChilds = true;
            }

            #endregion Constructor / Destructor

            #region Properties

            protected TreeNode TreeViewNode
            {
                get       { return treeViewNode; }
                set       { treeViewNode = value; }
            }
            protected DeviceNodeDataType HierarchyNodeData
            {
                get       { return hierarchyNodeData; }
                set       { hierarchyNodeData = value; }
            }
            protected string MyLabelText
            {
                get { return labelText; }
            }
            #endregion Properties

            #region Methods

            /// <summary>
            /// The values used below come from the inherited DeviceId, MyLabel and IsSelected
            /// members, which are used after the base read.
            /// </summary>
            protected override void ReadRoot()
            {
                base.ReadRoot();

                IHierarchyDeviceDataProvider hdp = null;
                if( Context.HierarchyDeviceDataProvidersProvider != null )
                {
                    hdp = Context.HierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(DeviceId);
                }

                // Pushed before any child is read so that groups inside this device find its id as
                // CurrentDeviceId.
                Context.SetCurrentDeviceId(DeviceId);

                String hdpText = null;
                if( hdp != null )
                {   // get the latest value
                    hdpText = hdp.GetLabel(MyLabel);
                }

                // MyLabel serves as the label id; e.g. label "L1" with provider text "Pump A"
                // shows "Pump A", while an empty or null provider text, or no provider, shows
                // "L1".
                bool useHdpText = String.IsNullOrEmpty(hdpText) == false;
                if( useHdpText == false )
                {
                    labelText = MyLabel;
                }
                else
                {
                    labelText = hdpText;
                }

                // The TreeNode and labelText must exist before CreateDeviceNodeData runs, because
                // the node data constructor stores the TreeNode and sets its Tag, and the default
                // reader copies MyLabelText.
                treeViewNode               = new TreeNode(labelText);
                treeViewNode.Checked       = IsSelected;

                hierarchyNodeData            = CreateDeviceNodeData();
                hierarchyNodeData.IsSelected = IsSelected;

                // A subscription is made only when the provider text is used, which keeps
                // HasSubscribeToLabelChange in step with what DestroyHierarchyNode undoes.
                if( (hdp  != null)  &&
                    useHdpText   )
                {
                    hdp.SubscribeToLabelValueChanged(MyLabel, new HierarchyLabelValueChangedDelegate(hierarchyNodeData.LabelChangedHandler));
                    hierarchyNodeData.HasSubscribeToLabelChange = true;
                }
            }

            protected abstract DeviceNodeDataType CreateDeviceNodeData();

            /// <summary>
            /// Each child's result goes through AddChild, which attaches the child TreeNode and may
            /// change this node's selection from the child's state.
            /// </summary>
            protected override void ChildEndRead(CustomNodeReader.IReaderProvider readerProvider, object childEndReadData)
            {
                Debug.Assert(childEndReadData != null, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : null is not allowed for parameter : \"{2}\".",
                                                                                                this.GetType().FullName, "ChildEndRead", "childEndReadData"));
                hierarchyNodeData.AddChild((HierarchyTreeViewNodeData) childEndReadData);
            }

            /// <summary>
            /// Pops the id pushed in ReadRoot so that siblings after a nested device see the outer
            /// device id again.
            /// </summary>
            protected override object EndRead()
            {
                Context.RemoveCurrentDeviceId();
                return hierarchyNodeData;
            }

            #endregion Methods
        }

        #region Readers default

        /// <summary>
        /// Device elements may contain both nested DeviceGroupHierarchy elements and Group
        /// elements.
        /// </summary>
        protected class ScreenToolsDeviceHierarchyXmlReaderDefault : ScreenToolsDeviceHierarchyXmlReaderBase<DeviceHierarchyNodeData, ScreenToolsHierarchyXmlReaderContextBase>
        {
            #region Constructor / Destructor

            public ScreenToolsDeviceHierarchyXmlReaderDefault(ScreenToolsHierarchyXmlReaderContextBase myContext) : base(myContext)
            {
            }

            #endregion Constructor / Destructor

            #region Methods

            /// <summary>
            /// Child elements are matched by name; the device provider makes the same reader type
            /// again, so devices can nest to any depth.
            /// </summary>
            public override void Initialize()
            {
                DeviceHierarchyXmlReaderProvider deviveXmlReaderProvider = new DeviceHierarchyXmlReaderProvider(Context);

                deviveXmlReaderProvider.NodeName           = ScreenTools._DeviceXmlNodeName;
                deviveXmlReaderProvider.MustCheckNodeName  = true;

                RegisterChildReader(deviveXmlReaderProvider);

                ScreenToolsGroupHierarchyXmlReaderDefault.GroupHierarchyXmlReaderProvider
                groupXmlReaderProvider = new ScreenToolsGroupHierarchyXmlReaderDefault.GroupHierarchyXmlReaderProvider(Context);

                groupXmlReaderProvider.NodeName = ScreenTools._GroupXmlNodeName;
                groupXmlReaderProvider.MustCheckNodeName = true;

                RegisterChildReader(groupXmlReaderProvider);
            }

            /// <summary>
            /// The label id kept for subscriptions is the XML label, while MyLabel on the data
            /// holds the text actually displayed.
            /// </summary>
            protected override DeviceHierarchyNodeData CreateDeviceNodeData()
            {
                DeviceHierarchyNodeData dnd = new DeviceHierarchyNodeData(TreeViewNode, DeviceId, MyLabel);
                dnd.MyLabel = MyLabelText;
                return dnd;
            }

            #endregion Methods

            #region Readers

            /// <summary>
            /// Creates a ScreenToolsDeviceHierarchyXmlReaderDefault bound to the shared context for
            /// each nested device element.
            /// </summary>
            public class DeviceHierarchyXmlReaderProvider : ContextualDynamicReaderProviderBase<ScreenToolsHierarchyXmlReaderContextBase>
            {
                public DeviceHierarchyXmlReaderProvider(ScreenToolsHierarchyXmlReaderContextBase loadingContext) : base(loadingContext)
                {
                    AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    return new ScreenToolsDeviceHierarchyXmlReaderDefault(ReaderContext);
                }
            }

            #endregion Readers
        }

        /// <summary>
        /// Mirrors the device reader, but pushes no device id and reads labels through the id of
        /// the enclosing device.
        /// </summary>
        protected abstract class ScreenToolsGroupHierarchyXmlReaderBase<GroupNodeDataType, ReaderContextType> : GroupHierarchyXmlReaderBase<ReaderContextType>
                                                                                                                where GroupNodeDataType : GroupHierarchyNodeData
                                                                                                                where ReaderContextType : ScreenToolsHierarchyXmlReaderContextBase
        {
            #region Members

            protected const string _ErrorMsgCanNotFindLabel = "{0}-{1} : can not find the label for the label id \"{2}\".";

            private TreeNode      treeViewNode     = null;
            private GroupNodeDataType hierarchyNodeData     = default(GroupNodeDataType);
            private string        labelText        = null;

            #endregion Members

            #region Constructor / Destructor

            protected ScreenToolsGroupHierarchyXmlReaderBase(ReaderContextType myContext) : base(myContext)
            {
                HasChilds = true;
            }

            #endregion Constructor / Destructor

            #region Properties

            protected TreeNode TreeViewNode
            {
                get       { return treeViewNode; }
                set       { treeViewNode = value; }
            }
            protected GroupNodeDataType HierarchyNodeData
            {
                get       { return hierarchyNodeData; }
                set       { hierarchyNodeData = value; }
            }
            protected string MyLabelText
            {
                get { return labelText; }
            }
            #endregion Properties

            #region Methods

            protected override void ReadRoot()
            {
                base.ReadRoot();

                IHierarchyDeviceDataProvider hdp = null;
                if( Context.HierarchyDeviceDataProvidersProvider != null )
                {
                    // The top of the context stack, i.e. the innermost open device element.
                    hdp = Context.HierarchyDeviceDataProvidersProvider.GetDeviceDataProvider(Context.CurrentDeviceId);
                }

                String hdpText = null;
                if( hdp != null )
                {   // get the latest value
                    hdpText = hdp.GetLabel(MyLabel);
                }

                bool useHdpText = String.IsNullOrEmpty(hdpText) == false;
                if( useHdpText == false )
                {
                    labelText = MyLabel;
                }
                else
                {
                    labelText = hdpText;
                }

                treeViewNode               = new TreeNode(labelText);
                treeViewNode.Checked       = IsSelected;

                hierarchyNodeData            = CreateGroupNodeData();
                hierarchyNodeData.IsSelected = IsSelected;

                if( (hdp  != null)  &&
                    useHdpText   )
                {
                    hdp.SubscribeToLabelValueChanged(MyLabel, new HierarchyLabelValueChangedDelegate(hierarchyNodeData.LabelChangedHandler));
                    hierarchyNodeData.HasSubscribeToLabelChange = true;
                }
            }

            protected abstract GroupNodeDataType CreateGroupNodeData();

            protected override void ChildEndRead(CustomNodeReader.IReaderProvider readerProvider, object childEndReadData)
            {
                Debug.Assert(childEndReadData != null, String.Format(CultureInfo.InvariantCulture, "{0}-{1} : null is not allowed for parameter : \"{2}\".",
                                                                                                this.GetType().FullName, "ChildEndRead", "childEndReadData"));
                hierarchyNodeData.AddChild((HierarchyTreeViewNodeData) childEndReadData);
            }

            /// <summary>
            /// Nothing to pop here, since ReadRoot pushed nothing.
            /// </summary>
            protected override object EndRead()
            {
                return hierarchyNodeData;
            }

            #endregion Methods
        }

        protected class ScreenToolsGroupHierarchyXmlReaderDefault : ScreenToolsGroupHierarchyXmlReaderBase<GroupHierarchyNodeData, ScreenToolsHierarchyXmlReaderContextBase>
        {
            #region Constructor / Destructor

            public ScreenToolsGroupHierarchyXmlReaderDefault(ScreenToolsHierarchyXmlReaderContextBase myContext) : base(myContext)
            {
            }

            #endregion

            #region Methods

            /// <summary>
            /// Only Group children are registered, so a group can hold subgroups but not devices.
            /// </summary>
            public override void Initialize()
            {
                GroupHierarchyXmlReaderProvider groupXmlReaderProvider = new GroupHierarchyXmlReaderProvider(Context);

                groupXmlReaderProvider.NodeName          = ScreenTools._GroupXmlNodeName;
                groupXmlReaderProvider.MustCheckNodeName = true;

                base.RegisterChildReader(groupXmlReaderProvider);
            }

            protected override GroupHierarchyNodeData CreateGroupNodeData()
            {
                // A group's device id is not read from its own element but inherited from the
                // enclosing device.
                GroupHierarchyNodeData gnd = new GroupHierarchyNodeData(TreeViewNode, Context.CurrentDeviceId, GroupId, MyLabel);
                gnd.MyLabel = MyLabelText;
                return gnd;
            }


            #endregion Methods

            #region Readers

            public class GroupHierarchyXmlReaderProvider : ContextualDynamicReaderProviderBase<ScreenToolsHierarchyXmlReaderContextBase>
            {
                public GroupHierarchyXmlReaderProvider(ScreenToolsHierarchyXmlReaderContextBase loadingContext) : base(loadingContext)
                {
                    AllowPersistentReader = true;
                }

                protected override CustomNodeReader CreateReader()
                {
                    return new ScreenToolsGroupHierarchyXmlReaderDefault(ReaderContext);
                }
            }

            #endregion Readers
        }
        #endregion Readers default

        #endregion Reader classes

        #endregion Internal classes
    }

    /// <summary>
    /// Node data bound one to one to a TreeNode: it mirrors child adds and removes into the
    /// TreeNode's Nodes, and mirrors its selected state into Checked.
    /// </summary>
    [DebuggerDisplay("Node Name = {TreeViewNode.Text}")]
    public class HierarchyTreeViewNodeData : HierarchyNodeDataBase
    {
        #region Members

        private readonly TreeNode treeViewNode = null;

        #endregion Members

        #region Constructor / Destructor

        public HierarchyTreeViewNodeData(HierarchyNodeType myNodeType, TreeNode myTreeNode) : base(myNodeType)
        {
            treeViewNode = myTreeNode;
            // The back link through Tag is what the check handler, GetHierarchyXml and
            // DestroyHierarchyTreeNode use to find the node data; the constructor throws if
            // myTreeNode is null.
            treeViewNode.Tag = this;
        }

        #endregion Constructor / Destructor

        #region Properties

        public TreeNode TreeViewNode
        {
            get  { return treeViewNode; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Called by AddChild after the child is in Childs, so the TreeNode tree follows the data
        /// tree.
        /// </summary>
        protected override void ChildAdded(IHierarchyNodeData child)
        {
            if( child is HierarchyTreeViewNodeData )
            {
                TreeNode childTreeViewNode = ((HierarchyTreeViewNodeData) child).treeViewNode;
                if( (treeViewNode != null) &&
                    (childTreeViewNode != null) )
                {
                    treeViewNode.Nodes.Add(childTreeViewNode);
                }
            }
        }

        protected override void ChildRemoved(IHierarchyNodeData child)
        {
            if( child is HierarchyTreeViewNodeData )
            {
                TreeNode childTreeViewNode = ((HierarchyTreeViewNodeData) child).treeViewNode;
                if( (treeViewNode != null) &&
                    (childTreeViewNode != null) )
                {
                    treeViewNode.Nodes.Remove(childTreeViewNode);
                }
            }
        }

        /// <summary>
        /// Checked is written only when it differs from IsSelected, so no redundant check change is
        /// made.
        /// </summary>
        protected override void SelectedStateChanged(IHierarchyNodeData changeSourceElement)
        {
            if( treeViewNode != null )
            {
                if( treeViewNode.Checked != IsSelected )
                {
                    treeViewNode.Checked = IsSelected;
                }
            }
        }

        #endregion Methods
    }
}
