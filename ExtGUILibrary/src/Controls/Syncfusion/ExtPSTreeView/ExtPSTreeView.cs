/*
 * Shows a hierarchy of parameter groups as a Syncfusion multi-select tree, pairing each tree node
 * with a TreeViewStructureNode that holds its selectable, multi-selection, drag, expanded and
 * selected state and its text and bitmap areas. UpdateByOwner walks a group hierarchy recursively
 * and registers each new node in three maps: owner to nodes, group id to node, and node to data
 * node. ReleaseByOwner removes an owner's nodes in reverse order. Tree events consult the data
 * nodes to allow or refuse selection, expansion, collapse and drag, and write the outcome back
 * into them. Area change events from the data nodes are marshalled to the UI thread to redraw
 * text, fonts and images; nodes are hidden by giving them zero height, and searches walk the leaf
 * nodes, resuming after the previous hit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using GUILibrary.Controls.Syncfusion;
using ExtGUILibrary.Common;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms.Tools;
using TreeNodeAdv = Syncfusion.Windows.Forms.Tools.TreeNodeAdv;
using Color = System.Drawing.Color;
using Font = System.Drawing.Font;
using FontStyle = System.Drawing.FontStyle;
using Image = System.Drawing.Image;
using Point = System.Drawing.Point;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    public class ExtPSTreeView : PSTreeView
    {
        #region fields
        /// <summary>
        /// Shared by the left and right image slots of every node; entry 0 is the resource image
        /// keyed "Empty.ico", which GetImageIndex returns when a bitmap cannot be loaded.
        /// </summary>
        private ImageList m_imageList;
        private System.ComponentModel.IContainer components;
        private bool m_bDisposed;
        /// <summary>
        /// Optional resolver that turns the configured bitmap paths into absolute paths; when null,
        /// the paths are used as given.
        /// </summary>
        private KernelGetFullAbsoluteBitmapsPath GetFullAbsoluteBitmapsPath;
        /// <summary>
        /// Group id of the last leaf examined by Search; together with m_currentSearchValue it lets
        /// the next call with the same text resume after that leaf.
        /// </summary>
        private string m_currentSearchNodeId = string.Empty;
        private string m_currentSearchValue = string.Empty;
        /// <summary>
        /// Owner id to the tree nodes that owner's UpdateByOwner calls created, in creation order
        /// (parents before their children); ReleaseByOwner relies on that order.
        /// </summary>
        private readonly Dictionary<string, IList<TreeNodeAdv>> m_treeViewNodeOwners = new Dictionary<string, IList<TreeNodeAdv>>();
        /// <summary>
        /// Group id to tree node, shared across all owners, so a group id already present is reused
        /// rather than created again for another owner.
        /// </summary>
        private readonly Dictionary<string, TreeNodeAdv> m_treeViewNodeControls = new Dictionary<string, TreeNodeAdv>();
        /// <summary>
        /// Tree node to its data node; event handlers ignore any tree node that is not a key here.
        /// </summary>
        private Dictionary<TreeNodeAdv, TreeViewStructureNode> m_dataNodes = new Dictionary<TreeNodeAdv, TreeViewStructureNode>();
        private Dictionary<string, StyleApplicationSetting> m_styleApplications = new Dictionary<string, StyleApplicationSetting>();
        /// <summary>
        /// Height each hidden node had before HideNode set it to zero, so unhiding can restore it.
        /// </summary>
        private Dictionary<TreeNodeAdv, int> m_hiddenNodeHeights = new Dictionary<TreeNodeAdv, int>();
        #endregion

        /// <summary>
        /// Applies the fixed tree behaviour (full-row, same-level multi-select, owner-drawn, drag
        /// and drop), hooks the tree events and optionally loads a zoomed background image.
        /// </summary>
        public ExtPSTreeView(KernelGetFullAbsoluteBitmapsPath getFullAbsoluteBitmapsPath,
                               string treeViewBackgroundImagePathName)
        {
            InitializeComponent();

            // One list on both sides means an index from GetImageIndex is valid in either
            // LeftImageIndices or RightImageIndices.
            LeftImageList = m_imageList;
            RightImageList = m_imageList;
            GetFullAbsoluteBitmapsPath = getFullAbsoluteBitmapsPath;

            FullRowSelect = true;
            // The built-in selection fill is transparent; the selected look comes instead from
            // each node's Background, set by SetLabelFont with the selection colour, and from the
            // fore colour chosen in BeforeNodePaint.
            SelectedNodeBackground = new BrushInfo(Color.Transparent);
            InactiveSelectedNodeBackground = SelectedNodeBackground;
            OwnerDrawNodes = true;
            KeepDragCapturePoint = true;
            AllowDrop = true;
            // Selection across different tree levels is not allowed; BeforeSelect narrows it
            // further per node.
            SelectionMode = TreeSelectionMode.MultiSelectSameLevel;

            BeforeSelect += ExtPSTreeView_BeforeSelect;
            AfterSelect += ExtPSTreeView_AfterSelect;
            BeforeExpand += ExtPSTreeView_BeforeExpand;
            AfterExpand += ExtPSTreeView_AfterExpand;
            BeforeCollapse += ExtPSTreeView_BeforeCollapse;
            AfterCollapse += ExtPSTreeView_AfterCollapse;
            Click += ExtPSTreeView_Click;
            ItemDrag += ExtPSTreeView_ItemDrag;
            BeforeNodePaint += ExtPSTreeView_BeforeNodePaint;

            if (GetFullAbsoluteBitmapsPath != null)
            {
                // Resolved before the File.Exists check so the check sees the absolute path.
                treeViewBackgroundImagePathName = GetFullAbsoluteBitmapsPath(treeViewBackgroundImagePathName);
            }

            // A missing, unreadable or invalid image file leaves the tree without a background
            // instead of failing construction.
            try
            {
                if (File.Exists(treeViewBackgroundImagePathName))
                {
                    BackgroundImage = Image.FromFile(treeViewBackgroundImagePathName);
                    BackgroundImageLayout = ImageLayout.Zoom;
                }
            }
            catch (OutOfMemoryException)
            {
                // aka: the background will not be shown
            }
            catch (FileNotFoundException)
            {
                // aka: the background will not be shown
            }
            catch (ArgumentException)
            {
                // aka: the background will not be shown
            }
        } // End of ExtPSTreeView Constructor

        /// <summary>
        /// Designer-style setup: loads the image list from resources and names its first entry,
        /// then configures the inherited help text, PSText and tool tip controls.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtPSTreeView));
            this.m_imageList = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // m_imageList
            // 
            this.m_imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_imageList.ImageStream")));
            this.m_imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.m_imageList.Images.SetKeyName(0, "Empty.ico");
            // 
            // helpText
            // 
            this.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.HelpTextControl.Location = new System.Drawing.Point(0, 0);
            this.HelpTextControl.Name = "helpText";
            this.HelpTextControl.Size = new System.Drawing.Size(49, 15);
            this.HelpTextControl.TabIndex = 0;
            this.HelpTextControl.Text = "help text";
            // 
            // PSText
            // 
            this.PSText.AttributeName = "";
            this.PSText.AttributeType = "";
            // 
            // toolTip
            // 
            this.ToolTipControl.BackColor = System.Drawing.SystemColors.Info;
            this.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ToolTipControl.Location = new System.Drawing.Point(0, 0);
            this.ToolTipControl.Name = "toolTip";
            this.ToolTipControl.Size = new System.Drawing.Size(41, 15);
            this.ToolTipControl.TabIndex = 1;
            this.ToolTipControl.Text = "toolTip";
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region private delegates
        /// <summary>
        /// Lets Dispose re-run itself on the UI thread through Invoke.
        /// </summary>
        private delegate void DisposeDelegate(bool disposing);

        /// <summary>
        /// Signature used to re-post area change notifications to the UI thread with BeginInvoke.
        /// </summary>
        private delegate void InvokeAreaValueChanged(object sender, AreaChangedEventArgs e);

        private delegate void InvokeAreaStyleChanged(object sender, AreaChangedEventArgs e);
        #endregion

        #region private methods
        /// <summary>
        /// On the disposing path, the event handlers are unhooked and the drag and owner-draw
        /// settings are reset once, guarded by m_bDisposed, before the base control is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposal is marshalled to the UI thread because it changes control properties and
            // unhooks events; the finalizer's path leaves them be, as it cannot wait for a UI thread
            // that may be gone.
            if (!disposing)
            {
                base.Dispose(false);
            }
            else if (InvokeRequired)
            {
                // Invoke is synchronous, so Dispose does not return until the UI thread has
                // finished the disposal.
                Invoke(new DisposeDelegate(Dispose), disposing);
            }
            else
            {
                if (!m_bDisposed)
                {
                    if (disposing)
                    {
                    }

                    BeforeSelect -= ExtPSTreeView_BeforeSelect;
                    AfterSelect -= ExtPSTreeView_AfterSelect;
                    BeforeExpand -= ExtPSTreeView_BeforeExpand;
                    AfterExpand -= ExtPSTreeView_AfterExpand;
                    BeforeCollapse -= ExtPSTreeView_BeforeCollapse;
                    AfterCollapse -= ExtPSTreeView_AfterCollapse;
                    Click -= ExtPSTreeView_Click;
                    ItemDrag -= ExtPSTreeView_ItemDrag;
                    BeforeNodePaint -= ExtPSTreeView_BeforeNodePaint;

                    OwnerDrawNodes = false;
                    KeepDragCapturePoint = false;
                    AllowDrop = false;
                    m_bDisposed = true;
                }
                base.Dispose(disposing);
            }
        }

        #region events
        /// <summary>
        /// For known nodes, skips the painting of zero-height (hidden) nodes by marking the paint
        /// handled. For selected nodes, it sets the text colour to the label style's font colour,
        /// falling back to the control's ForeColor.
        /// </summary>
        private void ExtPSTreeView_BeforeNodePaint(object sender, TreeNodeAdvPaintEventArgs e)
        {
            if (m_dataNodes.ContainsKey(e.Node))
            {
                if (e.Node.Height == 0)
                {
                    e.Handled = true;
                }

                if (e.Selected)
                {
                    StyleDefinitionSetting labelStyle = null;
                    // LabelIndex is negative when the node has no label area, in which case no
                    // style is looked up.
                    int labelIndex = m_dataNodes[e.Node].LabelIndex;
                    if (labelIndex >= 0)
                    {
                        labelStyle = m_dataNodes[e.Node].Areas[labelIndex].Style;
                    }

                    if (labelStyle != null)
                    {
                        e.ForeColor = labelStyle.FontColor;
                    }
                    else
                    {
                        e.ForeColor = ForeColor;
                    }
                }
            }
        }

        /// <summary>
        /// Starts a copy or move drag only when every dragged node is a known data node whose
        /// DragAllowed is true; one unknown or forbidden node cancels the whole drag.
        /// </summary>
        private void ExtPSTreeView_ItemDrag(object sender, ItemDragEventArgs e)
        {
            TreeNodeAdv[] draggedNodes = e.Item as TreeNodeAdv[];
            bool bDragAllowed = true;
            foreach (TreeNodeAdv draggedNode in draggedNodes)
            {
                if (!m_dataNodes.ContainsKey(draggedNode) || !m_dataNodes[draggedNode].DragAllowed)
                {
                    bDragAllowed = false;
                    break;
                }
            }
            if (bDragAllowed)
            {
                DragDropEffects result = DoDragDrop(draggedNodes, DragDropEffects.Copy | DragDropEffects.Move);
            }
        }

        /// <summary>
        /// Click only carries coordinates when it arrives as MouseEventArgs; other click sources
        /// are ignored.
        /// </summary>
        private void ExtPSTreeView_Click(object sender, EventArgs e)
        {
            MouseEventArgs me = e as MouseEventArgs;
            if (me != null)
            {
                Point pnt = new Point(me.X, me.Y);

                // Hit-tests the click point; clicks on empty space leave ClickedNode unchanged and
                // do not raise AfterClick.
                TreeNodeAdv curNode = GetNodeAtPoint(pnt, true, true);
                if (curNode != null)
                {
                    ClickedNode = curNode;
                    if (AfterClick != null)
                    {
                        AfterClick(this, new EventArgs());
                    }
                }
            }
        }

        /// <summary>
        /// Last node hit by a mouse click, read by AfterClick subscribers.
        /// </summary>
        public TreeNodeAdv ClickedNode { get; private set; }
        public event EventHandler AfterClick;

        /// <summary>
        /// A node that is not selectable (disabled through EnableNode) cannot be collapsed.
        /// </summary>
        private void ExtPSTreeView_BeforeCollapse(object sender, TreeViewAdvCancelableNodeEventArgs e)
        {
            if (m_dataNodes.ContainsKey(e.Node))
            {
                if (!m_dataNodes[e.Node].Selectable)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// A disabled node may still expand when its data node records it as expanded, so restoring
        /// saved state is not blocked; otherwise a disabled node stays collapsed.
        /// </summary>
        private void ExtPSTreeView_BeforeExpand(object sender, TreeViewAdvCancelableNodeEventArgs e)
        {
            if (m_dataNodes.ContainsKey(e.Node))
            {
                if (!m_dataNodes[e.Node].Selectable && !m_dataNodes[e.Node].Expanded)
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// Mirrors the collapse into the data node so the state survives the node being rebuilt.
        /// </summary>
        private void ExtPSTreeView_AfterCollapse(object sender, TreeViewAdvNodeEventArgs e)
        {
            if (m_dataNodes.ContainsKey(e.Node))
            {
                TreeViewStructureNode tvsNode = m_dataNodes[e.Node];
                tvsNode.Expanded = false;
            }
        }

        /// <summary>
        /// Records the expansion and then re-selects any descendants whose data node is marked
        /// Selected.
        /// </summary>
        private void ExtPSTreeView_AfterExpand(object sender, TreeViewAdvNodeEventArgs e)
        {
            if (m_dataNodes.ContainsKey(e.Node))
            {
                TreeViewStructureNode tvsNode = m_dataNodes[e.Node];
                tvsNode.Expanded = true;
                SelectChildNodes(e.Node);
            }
        }

        /// <summary>
        /// Refuses the new selection if any of its known nodes is not selectable, or if it holds
        /// more than one node and any of them disallows multi-selection. For example, two nodes
        /// where one has MultiSelection false are rejected, while that node alone is accepted.
        /// </summary>
        private void ExtPSTreeView_BeforeSelect(object sender, TreeViewAdvCancelableSelectionEventArgs args)
        {
            bool bRtn = true;
            bool bMultiSelection = true;
            foreach (TreeNodeAdv node in args.SelectedNodes)
            {
                if (m_dataNodes.ContainsKey(node))
                {
                    TreeViewStructureNode tvsNode = m_dataNodes[node];
                    if (!tvsNode.Selectable)
                    {
                        bRtn = false;
                    }
                    if (!tvsNode.MultiSelection)
                    {
                        bMultiSelection = false;
                    }
                }
            }
            if (!bMultiSelection && args.SelectedNodes.Count > 1)
            {
                bRtn = false;
            }

            if (bRtn)
            {
                // Runs before the selection changes, so this clears the Selected flag and restores
                // the unselected label look of the selection being replaced; AfterSelect then
                // marks the new one.
                SetSelectedNodes(false);
            }
            else
            {
                args.Cancel = true;
            }
        }

        private void ExtPSTreeView_AfterSelect(object sender, EventArgs e)
        {
            SetSelectedNodes(true);
        }

        /// <summary>
        /// Area notifications may come from another thread; BeginInvoke re-posts them to the UI
        /// thread without blocking the sender.
        /// </summary>
        void tvStructNode_AreaValueChanged(object sender, AreaChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeAreaValueChanged(tvStructNode_AreaValueChanged), sender, e);
            }
            else
            {
                TreeViewStructureNode node = (TreeViewStructureNode)sender;
                SetAreaContent(node, e.Area);
            }
        }

        /// <summary>
        /// Restyles a single area: bitmap areas get their image from the style, and text areas get
        /// their font and colours from it.
        /// </summary>
        void tvStructNode_AreaStyleChanged(object sender, AreaChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeAreaValueChanged(tvStructNode_AreaStyleChanged), sender, e);
            }
            else
            {
                TreeViewStructureNode node = (TreeViewStructureNode)sender;
                StyleDefinitionSetting style = e.Area.Style;
                if (e.Area.Type == eAreaType.Bitmap)
                {
                    SetAreaBitmap(node, e.Area, e.Area.Style);
                }
                else if (e.Area.Type == eAreaType.Text)
                {
                    SetLabelFont(node, e.Area, e.Area.Style);
                }
            }
        }
        #endregion

        #region configuration management

        /// <summary>
        /// Depth-first over the group's subgroups. An unseen group id gets a new tree node
        /// registered in the three maps, appended under rootChildren, and given its content,
        /// expansion and selection; a known id is reused as is. Either way, the walk recurses so
        /// new descendants of existing groups are added too.
        /// </summary>
        private void CreateAndUpdateNode(string ownerId, IGroup rootGroup, TreeNodeAdvCollection rootChildren)
        {
            Debug.Assert(rootGroup != null);
            // The owner's list must exist; UpdateByOwner creates it before calling in.
            Debug.Assert(m_treeViewNodeOwners.ContainsKey(ownerId));
            IList<TreeNodeAdv> treeViewNodes = m_treeViewNodeOwners[ownerId];

            IList<IGroup> subGroups = rootGroup.GetSubgroups();
            foreach (IGroup group in subGroups)
            {
                TreeNodeAdv tvNode = null;
                if (m_treeViewNodeControls.ContainsKey(group.Id))
                {
                    tvNode = m_treeViewNodeControls[group.Id];
                }
                else
                {
                    TreeViewStructureNode tvsNode = new TreeViewStructureNode(group.Id, group);
                    tvNode = new TreeNodeAdv();
                    tvNode.Tag = group.Id;

                    // m_treeViewNodeControls must also hold the node before SetNodeAreasContent
                    // runs, because the text and bitmap setters look the tree node up there by id.
                    m_dataNodes.Add(tvNode, tvsNode);

                    tvsNode.AreaValueChanged += tvStructNode_AreaValueChanged;
                    tvsNode.AreaStyleChanged += tvStructNode_AreaStyleChanged;

                    m_treeViewNodeControls.Add(group.Id, tvNode);
                    // Recorded only for the owner that created the node, so only that owner's
                    // ReleaseByOwner removes it.
                    treeViewNodes.Add(tvNode);
                    rootChildren.Add(tvNode);
                    SetNodeAreasContent(tvsNode);
                    // Applies the saved expansion, which raises the expand events above;
                    // BeforeExpand lets it through for disabled nodes because Expanded is already
                    // true.
                    tvNode.Expanded = tvsNode.Expanded;
                

                    if (tvsNode.Selected)
                    {
                        SelectedNode = tvNode;
                    }
                }

            

                CreateAndUpdateNode(ownerId, group, tvNode.Nodes);
            }
        }

        /// <summary>
        /// Registers the owner on first use and merges the group hierarchy into the tree's top
        /// level; a null group does nothing.
        /// </summary>
        public void UpdateByOwner(string ownerId, IGroup trVStructureGroup)
        {
            if (trVStructureGroup != null)
            {
                if (!m_treeViewNodeOwners.ContainsKey(ownerId))
                {
                   m_treeViewNodeOwners.Add(ownerId, new List<TreeNodeAdv>());
                }
                CreateAndUpdateNode(ownerId, trVStructureGroup, Nodes);
            }
        }
        public event NodeRegisterEventHandler NodeRegister;

        public event NodeUnregisterEventHandler NodeUnregister;

        public delegate void NodeRegisterEventHandler(ExtPSTreeView treeview, TreeNodeAdv subNode, IGroup configGroup);

        public delegate void NodeUnregisterEventHandler(string groupId);

        /// <summary>
        /// Raises NodeRegister for every existing node under the group, parent before children, but
        /// only if the owner is registered; nodes are matched by group id alone.
        /// </summary>
        public void scanAllNodes(string ownerId, IGroup trVStructureGroup)
        {
            if (trVStructureGroup != null)
            {
                if (m_treeViewNodeOwners.ContainsKey(ownerId))
                {
                    recursiveNodeScan(ownerId, trVStructureGroup, Nodes);
                }
            }
        }


        /// <summary>
        /// A subgroup without a tree node stops the walk for that branch, so its descendants are
        /// not reported.
        /// </summary>
        void recursiveNodeScan(string ownerId, IGroup rootGroup, TreeNodeAdvCollection rootChildren)
        {
            Debug.Assert(rootGroup != null);

            IList<IGroup> subGroups = rootGroup.GetSubgroups();
            foreach (IGroup group in subGroups)
            {
                if (m_treeViewNodeControls.ContainsKey(group.Id))
                {
                    TreeNodeAdv tvNode = m_treeViewNodeControls[group.Id];


                    if (NodeRegister != null)
                    {
                        NodeRegister(this, tvNode, group);
                    }
                    recursiveNodeScan(ownerId, group, tvNode.Nodes);
                }
            }
        }
        /// <summary>
        /// Clears the selection first, then removes the owner's nodes last-created first, so
        /// children go before their parents. For example, with the list [A, A1, B], the order is B,
        /// A1, A. Each removal raises NodeUnregister with the group id, releases and unhooks the
        /// data node, and detaches the tree node.
        /// </summary>
        public void ReleaseByOwner(string ownerId)
        {
            if (m_treeViewNodeOwners.ContainsKey(ownerId))
            {
                SelectedNode = null;
                IList<TreeNodeAdv> treeViewNodes = m_treeViewNodeOwners[ownerId];
                int nodesCount = treeViewNodes.Count;
                for (int i = nodesCount; i > 0; i--)
                {
                    TreeNodeAdv node = treeViewNodes[i - 1];
                    if (m_dataNodes.ContainsKey(node))
                    {
                        TreeViewStructureNode tvsNode = m_dataNodes[node];
                        if (NodeUnregister != null)
                        {
                            NodeUnregister((string)node.Tag);
                        }
                        tvsNode.Release();
                        tvsNode.AreaValueChanged -= tvStructNode_AreaValueChanged;
                        tvsNode.AreaStyleChanged -= tvStructNode_AreaStyleChanged;
                        m_dataNodes.Remove(node);
                        node.Parent.Nodes.Remove(node);
                    }
                    // The id is dropped even if the node had no data node, so a later
                    // UpdateByOwner creates it afresh.
                    m_treeViewNodeControls.Remove((string)node.Tag);
                }
                treeViewNodes.Clear();
                m_treeViewNodeOwners.Remove(ownerId);
            }
        }

        /// <summary>
        /// Keeps the whole setting map and hands each node-type application to the data node of the
        /// matching id; applications for unknown ids or other types are not applied here.
        /// </summary>
        public void UpdateStylesSettings(Dictionary<string, StyleApplicationSetting> styleApplications,
                                         IParametersManagerPort pmPort, string modelId)
        {
            m_styleApplications = styleApplications;
            foreach (StyleApplicationSetting styleApplication in styleApplications.Values)
            {
                if (styleApplication.Type == StyleApplicationSetting.eStyleApplicationType.NodeStyleApplication)
                {
                    if (m_treeViewNodeControls.ContainsKey(styleApplication.NodeId))
                    {
                        TreeNodeAdv treeNode = m_treeViewNodeControls[styleApplication.NodeId];
                        TreeViewStructureNode tvsNode = m_dataNodes[treeNode];
                        tvsNode.SetStyleApplication(styleApplication, pmPort, modelId);
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns a copy, so callers can change it without affecting the registry.
        /// </summary>
        public IList<string> NodeIdList
        {
            get { return new List<string>(m_treeViewNodeControls.Keys); }
        }

        public IList<TreeNodeAdv> NodeList
        {
            get { return new List<TreeNodeAdv>(m_treeViewNodeControls.Values); }
        }

        public bool SelectNode(string nodeId)
        {
            bool bRtn = false;
            if (m_treeViewNodeControls.ContainsKey(nodeId))
            {
                bRtn = SelectNode(m_treeViewNodeControls[nodeId]);
            }
            return bRtn;
        }

        /// <summary>
        /// If something is already selected and the node allows multi-selection, it is added to the
        /// selection; otherwise it replaces the selection. The result is read back from the
        /// control, so it reflects whether the node actually ended up selected.
        /// </summary>
        public bool SelectNode(TreeNodeAdv node)
        {
            bool bRtn = false;
            if (m_dataNodes.ContainsKey(node))
            {
                if (SelectedNodes.Count > 0 && m_dataNodes[node].MultiSelection)
                {
                    SelectedNodes.Add(node);
                    bRtn = SelectedNodes.Contains(node);
                }
                else
                {
                    SelectedNode = node;
                    bRtn = SelectedNode == node;
                }
            }
            return bRtn;
        }

        public bool EnableNode(string nodeId, bool bEnable)
        {
            bool bRtn = false;
            if (m_treeViewNodeControls.ContainsKey(nodeId))
            {
                bRtn = EnableNode(m_treeViewNodeControls[nodeId], bEnable);
            }
            return bRtn;
        }

        /// <summary>
        /// Sets the data node's Selectable flag, which the before-select, before-expand and
        /// before-collapse handlers consult; disabling also removes the node from the current
        /// selection.
        /// </summary>
        public bool EnableNode(TreeNodeAdv node, bool bEnable)
        {
            bool bRtn = false;
            if (m_dataNodes.ContainsKey(node))
            {
                m_dataNodes[node].Selectable = bEnable;
                if (!bEnable)
                {
                    if (m_dataNodes[node].MultiSelection && SelectedNodes.Contains(node))
                    {
                        SelectedNodes.Remove(node);
                    }
                    else if (!m_dataNodes[node].MultiSelection && SelectedNode == node)
                    {
                        SelectedNode = null;
                    }
                }
            }
            return bRtn;
        }

        public bool HideNode(string nodeId, bool bHide)
        {
            bool bRtn = false;
            if (m_treeViewNodeControls.ContainsKey(nodeId))
            {
                bRtn = HideNode(m_treeViewNodeControls[nodeId], bHide);
            }
            return bRtn;
        }

        /// <summary>
        /// Hiding stores the current height (only if above zero, so a second hide keeps the stored
        /// value) and sets it to 0. Unhiding restores a stored height, if any. For example, 20
        /// becomes 0 and then 20 again. The areas are redrawn afterwards because the text and
        /// bitmap setters blank hidden nodes.
        /// </summary>
        public bool HideNode(TreeNodeAdv node, bool bHide)
        {
            bool bRtn = false;
            if (m_dataNodes.ContainsKey(node))
            {
                if (bHide)
                {
                    // save the node height
                    if (node.Height > 0)
                    {
                        if (m_hiddenNodeHeights.ContainsKey(node))
                        {
                            m_hiddenNodeHeights[node] = node.Height;
                        }
                        else
                        {
                            m_hiddenNodeHeights.Add(node, node.Height);
                        }
                    }
                    node.Height = 0;
                }
                else // unhide
                {
                    if (m_hiddenNodeHeights.ContainsKey(node))
                    {
                        node.Height = m_hiddenNodeHeights[node];
                    }
                } 
                // Must come after the height change: the setters read Height to decide between
                // blanking the node and showing its content.
                SetNodeAreasContent(m_dataNodes[node]);
                if (bHide)
                {
                    if (m_dataNodes[node].MultiSelection && SelectedNodes.Contains(node))
                    {
                        SelectedNodes.Remove(node);
                    }
                    else if (!m_dataNodes[node].MultiSelection && SelectedNode == node)
                    {
                        SelectedNode = null;
                    }
                }
            }
            return bRtn;
        }

        /// <summary>
        /// Copies the selection state into the data nodes and redraws each label, so the selection
        /// back colour is applied or removed.
        /// </summary>
        private void SetSelectedNodes(bool bSelected)
        {
            if (SelectedNodes != null)
            {
                foreach (TreeNodeAdv selectedNode in SelectedNodes)
                {
                    if (m_dataNodes.ContainsKey(selectedNode))
                    {
                        TreeViewStructureNode tvsNode = m_dataNodes[selectedNode];
                        tvsNode.Selected = bSelected;
                        int labelIndex = tvsNode.LabelIndex;
                        if (labelIndex >= 0)
                        {
                            NodeArea labelArea = tvsNode.Areas[tvsNode.LabelIndex];
                            StyleDefinitionSetting style = labelArea.Style;
                            SetLabelFont(tvsNode, labelArea, style);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks all descendants, collapsed or not, adding to the selection each node whose data
        /// node says Selected but which the control has not yet selected.
        /// </summary>
        private void SelectChildNodes(TreeNodeAdv treeNode)
        {
            if (treeNode.HasChildren)
            {
                foreach (TreeNodeAdv childNode in treeNode.Nodes)
                {
                    if (m_dataNodes.ContainsKey(childNode))
                    {
                        TreeViewStructureNode tvsNode = m_dataNodes[childNode];
                        if (tvsNode.Selected && !childNode.IsSelected)
                        {
                            SelectedNodes.Add(childNode);
                        }
                    }
                    SelectChildNodes(childNode);
                }
            }
        }

        private void SetNodeAreasContent(TreeViewStructureNode node)
        {
            foreach (NodeArea area in node.Areas)
            {
                SetAreaContent(node, area);
            }
        }

        /// <summary>
        /// Text areas set the node text; bitmap areas use their value as the image path.
        /// </summary>
        private void SetAreaContent(TreeViewStructureNode parentNode, NodeArea area)
        {
            if (area.Type == eAreaType.Text)
            {
                SetAreaText(parentNode, area.Value);
            }
            else if (area.Type == eAreaType.Bitmap)
            {
                SetAreaBitmap(parentNode, area, area.Value);
            }
        }

        /// <summary>
        /// A node has a single Text, so when it has several text areas the last one processed wins;
        /// hidden nodes show no text.
        /// </summary>
        private void SetAreaText(TreeViewStructureNode parentNode, string textValue)
        {
            TreeNodeAdv treeNodeAdv = m_treeViewNodeControls[parentNode.Id];
            if (treeNodeAdv.Height == 0)
            {
                treeNodeAdv.Text = string.Empty;
            }
            else
            {
                treeNodeAdv.Text = textValue;
            }
        }

        /// <summary>
        /// Uses the style only if it is a text style with a font name and a positive size.
        /// Otherwise it falls back to the control's Font, ForeColor and BackColor. In both cases
        /// the back colour is adjusted while the node is selected.
        /// </summary>
        private void SetLabelFont(TreeViewStructureNode parentNode, NodeArea area, StyleDefinitionSetting style)
        {
            if (area.Type == eAreaType.Text)
            {
                if (style == null || style.Type != StyleDefinitionSetting.eStyleType.TextStyle ||
                    String.IsNullOrEmpty(style.FontName) || style.FontSize <= 0)
                {
                    Color backColor = BackColor;
                    if (parentNode.Selected)
                    {
                        backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
                    }
                    SetLabelFont(parentNode, Font, ForeColor, backColor);
                }
                else
                {
                    FontStyle fontStyle = FontStyle.Regular;
                    Color backColor = style.BackColor;
                    if (parentNode.Selected)
                    {
                        backColor = StyleDefinitionSetting._GetSelectionBackColor(backColor);
                    }
                    if (style.Bold)
                    {
                        // Bold and Italic are flags, so both can be combined onto Regular.
                        fontStyle = fontStyle | FontStyle.Bold;
                    }
                    if (style.Italic)
                    {
                        fontStyle = fontStyle | FontStyle.Italic;
                    }
                    SetLabelFont(parentNode, new Font(style.FontName, style.FontSize, fontStyle),
                                 style.FontColor, backColor);
                }
            }
        }

        /// <summary>
        /// Writes font, background brush and text colour onto the tree node registered for the data
        /// node's id.
        /// </summary>
        private void SetLabelFont(TreeViewStructureNode parentNode, Font font, Color textColor, Color backColor)
        {
            TreeNodeAdv treeNodeAdv = m_treeViewNodeControls[parentNode.Id];
            treeNodeAdv.Font = font;
            treeNodeAdv.Background = new BrushInfo(backColor);
            treeNodeAdv.TextColor = textColor;
        }

        /// <summary>
        /// Looks the image up by the unresolved path as its key and loads it only on a cache miss.
        /// The new image's index is the count before adding, so with entries 0 to 2 it becomes 3. A
        /// failed load returns 0 and caches nothing, so the next call tries the file again.
        /// </summary>
        private int GetImageIndex(string bitmapPath)
        {
            int imageIndex = 0;
            string imageKey = bitmapPath;
            if (!m_imageList.Images.ContainsKey(imageKey))
            {
                Image bitmap = null;
                if (GetFullAbsoluteBitmapsPath != null)
                {
                    bitmapPath = GetFullAbsoluteBitmapsPath(bitmapPath);
                }
                try
                {
                    bitmap = Image.FromFile(bitmapPath);
                }
                catch (OutOfMemoryException)
                {
                    // aka: the image will not be shown
                }
                catch (FileNotFoundException)
                {
                    // aka: the image will not be shown
                }
                catch (ArgumentException)
                {
                    // aka: the image will not be shown
                }
                if (bitmap != null)
                {
                    imageIndex = m_imageList.Images.Count;
                    m_imageList.Images.Add(imageKey, bitmap);
                }
            }
            else
            {
                imageIndex = m_imageList.Images.IndexOfKey(imageKey);
            }
            return imageIndex;
        }

        private void SetAreaBitmap(TreeViewStructureNode parentNode, NodeArea area, StyleDefinitionSetting style)
        {
            if (area.Type == eAreaType.Bitmap)
            {
                // A missing or non-bitmap style passes an empty path, which makes the string
                // overload fall back to the area's own value.
                if (style == null || style.Type != StyleDefinitionSetting.eStyleType.BmpStyle)  // no bitmap property definition
                {
                    SetAreaBitmap(parentNode, area, string.Empty);
                }
                else
                {
                    SetAreaBitmap(parentNode, area, style.BitmapPath);
                }
            }
        }

        /// <summary>
        /// Hidden nodes lose all their images. Otherwise the path resolves to an image index,
        /// falling back to the area's value when the path is empty or its index is 0. The index is
        /// then placed by the area's position relative to the label area.
        /// </summary>
        private void SetAreaBitmap(TreeViewStructureNode parentNode, NodeArea area, string bitmapPath)
        {
            int areaIndex;
            int bitmapIndex = 0;
            bool bBitmapDefault = false;
            string backupBitmapPath = bitmapPath;
            TreeNodeAdv treeNodeAdv = m_treeViewNodeControls[parentNode.Id];
            if (treeNodeAdv.Height == 0)
            {
                treeNodeAdv.ResetLeftImageIndices();
                treeNodeAdv.ResetRightImageIndices();
            }
            else
            {
                if (String.IsNullOrEmpty(bitmapPath))
                {
                    bitmapPath = area.Value;
                    bBitmapDefault = true;
                }
                bitmapIndex = GetImageIndex(bitmapPath);

                // Index 0 also results from a failed load, so a styled path that could not be
                // loaded is retried with the area's default value.
                if (bitmapIndex == 0 && !bBitmapDefault)
                {
                    bitmapIndex = GetImageIndex(area.Value);
                }
                areaIndex = parentNode.Areas.IndexOf(area);

                // Areas after the label go to the right images, counted from just after the label;
                // the rest go to the left images at their own position. For example, with
                // LabelIndex 2, area 4 goes to right slot 1 and area 1 to left slot 1. With no
                // label (-1), area 0 goes to right slot 0.
                if (areaIndex > parentNode.LabelIndex)
                {
                    int rightIndex = areaIndex - parentNode.LabelIndex - 1;
                    treeNodeAdv.RightImageIndices = _EnsureImageIndicesArraySize(treeNodeAdv.RightImageIndices, rightIndex + 1);
                    treeNodeAdv.RightImageIndices[rightIndex] = bitmapIndex;
                }
                else
                {
                    int leftIndex = areaIndex;
                    treeNodeAdv.LeftImageIndices = _EnsureImageIndicesArraySize(treeNodeAdv.LeftImageIndices, leftIndex + 1);
                    treeNodeAdv.LeftImageIndices[leftIndex] = bitmapIndex;
                }
            }
        } // End of SetAreaBitmap

        /// <summary>
        /// Returns an array with at least size + 1 slots for writing index size - 1 safely. When
        /// the current one is not longer than size, it is replaced by a new array of exactly size
        /// with the old entries copied. For example, length 1 and size 3 gives [old, 0, 0]; new
        /// slots hold 0, the first image.
        /// </summary>
        private static int[] _EnsureImageIndicesArraySize(int[] imageIndices, int size)
        {
            int[] imageIndices_MeReturn = imageIndices;

            if (imageIndices.Length <= size)
            {
                imageIndices_MeReturn = new int[size];

                if (imageIndices.Length != 0)
                {
                    imageIndices.CopyTo(imageIndices_MeReturn, 0);
                }
            }

            return imageIndices_MeReturn;
        } // End of _EnsureImageIndicesArraySize

        #region search management

        /// <summary>
        /// Searches only leaf nodes, in depth-first order, for a selectable one whose label
        /// contains the text ignoring case, and selects it. With the same text and a still-existing
        /// previous leaf, it resumes just after that leaf. For example, with leaves [a, b, c] and
        /// hits at a and c, successive calls select a, then c, then nothing (selection cleared),
        /// then a again.
        /// </summary>
        public bool Search(string dataValue)
        {
            bool bRtn = false;
            lock (this)
            {
                int nodeIndex;
                List<TreeNodeAdv> nodeList = null;
                // A changed search text or a vanished previous node restarts the search from the
                // first leaf.
                if (!m_treeViewNodeControls.ContainsKey(m_currentSearchNodeId) || m_currentSearchValue != dataValue)
                {
                    m_currentSearchValue = dataValue;
                    nodeIndex = GetNodeRecordList(Nodes, ref nodeList);
                }
                else
                {
                    nodeIndex = GetNodeRecordList(Nodes, m_currentSearchNodeId, ref nodeList) + 1;
                }

                for (int i = nodeIndex; i < nodeList.Count; i++)
                {
                    if (m_dataNodes.ContainsKey(nodeList[i]))
                    {
                        TreeViewStructureNode tvsNode = m_dataNodes[nodeList[i]];
                        // Updated on every leaf examined, not only on hits, so a search that finds
                        // nothing restarts from the top next time.
                        m_currentSearchNodeId = tvsNode.Id;
                        if (tvsNode.Selectable &&
                            tvsNode.Label.ToLower(CultureInfo.InvariantCulture).Contains(
                                dataValue.ToLower(CultureInfo.InvariantCulture)))
                        {
                            bRtn = true;
                            SetSelectedNode(new ArrayList {nodeList[i]}, SelectedNodes, TreeViewAdvAction.ByMouse, true, true);
                            break;
                        }
                    }
                }
            }
            if (!bRtn)
            {
                // Clearing the position and the selection makes a failed search visible and lets
                // the next call start over.
                m_currentSearchNodeId = string.Empty;
                SetSelectedNode(new ArrayList(), SelectedNodes, TreeViewAdvAction.ByMouse, true, true);
            }
            return bRtn;
        }

        /// <summary>
        /// Returns true whenever the id is known, without checking whether an expand handler
        /// refused the change.
        /// </summary>
        public bool Expand(string nodeId)
        {
            bool bRtn = false;
            if (m_treeViewNodeControls.ContainsKey(nodeId))
            {
                m_treeViewNodeControls[nodeId].Expanded = true;
                bRtn = true;
            }
            return bRtn;
        }

        public bool Collapse(string nodeId)
        {
            bool bRtn = false;
            if (m_treeViewNodeControls.ContainsKey(nodeId))
            {
                m_treeViewNodeControls[nodeId].Expanded = false;
                bRtn = true;
            }
            return bRtn;
        }

        private int GetNodeRecordList(TreeNodeAdvCollection treeNodes, ref List<TreeNodeAdv> nodeList)
        {
            return GetNodeRecordList(treeNodes, null, ref nodeList);
        }

        private int GetNodeRecordList(TreeNodeAdvCollection treeNodes, string nodeId, ref List<TreeNodeAdv> nodeList)
        {
            return GetNodeRecordList(treeNodes, nodeId, 0, ref nodeList);
        }

        /// <summary>
        /// Flattens the leaves under treeNodes into nodeList in depth-first order; nodes with
        /// children are recursed into but not added. It returns the position of the leaf whose Tag
        /// text equals nodeId, or the incoming nodeIndex (0 from the callers) when there is no such
        /// leaf or no id.
        /// </summary>
        private int GetNodeRecordList(TreeNodeAdvCollection treeNodes, string nodeId, int nodeIndex, ref List<TreeNodeAdv> nodeList)
        {
            if (nodeList == null)
            {
                nodeList = new List<TreeNodeAdv>();
            }
            foreach (TreeNodeAdv treeNode in treeNodes)
            {
                if (treeNode.HasChildren == false)
                {
                    nodeList.Add(treeNode);
                    if (!String.IsNullOrEmpty(nodeId) && treeNode.Tag.ToString() == nodeId)
                    {
                        nodeIndex = nodeList.IndexOf(treeNode);
                    }
                }
                else
                {
                    // The index is threaded through the recursion so a match found in any subtree
                    // is carried back up.
                    nodeIndex = GetNodeRecordList(treeNode.Nodes, nodeId, nodeIndex, ref nodeList);
                }
            }
            return nodeIndex;
        } // End of GetNodeRecordList
        #endregion

        #endregion
    }
}
