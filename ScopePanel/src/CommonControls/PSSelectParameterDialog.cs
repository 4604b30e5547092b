/*
 * Shows a parameter tree in a dialog and returns the leaf parameters the user picks. SetUserData
 * receives a source tree, the parameters already in use, a WidgetType and a selection limit. It
 * copies the tree into tVParameter and grays the parameters already in use.
 * TVParameter_BeforeSelect then refuses grayed nodes, branch nodes and selections over the limit.
 * A search box collects matching nodes into nodeList, and Find Next or Enter steps through them.
 * Add/Select or a double click writes the selected nodes' tags to Result[0] as { "OK", list },
 * Cancel writes { "Cancel" }, and both then close the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;
using GUILibrary.Controls.Syncfusion;
using GUILibraryInterfaces;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.Architecture;
using ArchitectureLayer.Architecture;
using ScopeGUI;
using Syncfusion.Windows.Forms;
using ScopeGUI.Services;
using RENLAVO.FM;
using ScopePanel.Properties;

namespace ScopePanel.CommonControls
{
    [ToolboxItem(false)]
    public sealed class PSSelectParameterDialog : PSDialogBoxGeneric
    {
        #region Variable Declaration

        /// <summary>
        /// Source tree passed in userData[0]; LoadTree copies its Text and Tag values into
        /// tVParameter.
        /// </summary>
        TreeNode parameterList;

        /// <summary>
        /// Parameters passed in userData[1]; matching leaves are grayed so they can't be picked
        /// again.
        /// </summary>
        List<ParameterInfo> existingParameters;

        readonly ToolTip toolTip = new ToolTip();

        /// <summary>
        /// Nodes matching the current search text, in depth-first tree order; rebuilt when the text
        /// changes and cleared when the dialog closes.
        /// </summary>
        List<TreeNodeAdv> nodeList = new List<TreeNodeAdv>();
        /// <summary>
        /// Filled by ValidateDialog and handed back in Result.
        /// </summary>
        List<ParameterInfo> selectedParameters = new List<ParameterInfo>();
        /// <summary>
        /// Marks a node whose parameter is in existingParameters; TVParameter_BeforeSelect compares
        /// TextColor against this value, so changing it here changes both the marking and the
        /// blocking.
        /// </summary>
        readonly Color _selectedNodeColor = Color.Gray;
        /// <summary>
        /// Chooses which ParameterInfo subtype ValidateDialog casts each selected tag to.
        /// </summary>
        WidgetType widgetType;
        /// <summary>
        /// Upper bound on selected nodes; -1 means no limit in both TVParameter_BeforeSelect and
        /// ValidateDialog.
        /// </summary>
        int maxParameterAllowed;
        /// <summary>
        /// Index in nodeList of the match the next Find Next shows; wraps to 0 after the last.
        /// </summary>
        int parameterCount;
        /// <summary>
        /// Set by every text change so the next search rebuilds nodeList instead of stepping
        /// through old hits.
        /// </summary>
        bool searchTextChanged = false;
        PSTreeView tVParameter;
        Button btnFindNext;
        TextBox tbSearch;
        Button btnCancel;
        Button btnAddOrSelect;
        private Label label1;
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region Constructor

        public PSSelectParameterDialog()
            : base()
        {
            InitializeComponent();

            // Enter in the search box runs the same search as the Find Next button, and a double
            // click on the tree acts like the Add/Select button.
            tbSearch.KeyDown += TbSearch_KeyDown;
            tVParameter.DoubleClick += TVParameter_DoubleClick;

            // Sets the localized title and the Find Next tooltip.
            SetLanguage();
        }

        /// <summary>
        /// override the dispose methods
        /// </summary>
        public override void Unload()
        {
            Debug.WriteLine("Dispose::PSSelectParameetreDialog::UnLoad");

            //Dispose the fields
            selectedParameters = null;
            nodeList = null;
            parameterList = null;
            existingParameters = null;
            base.Unload();
        }

        void TVParameter_DoubleClick(object sender, EventArgs e)
        {
            try
            {
                // Only with a selected node does the double click go through OnButtonClick as if
                // Add/Select was pressed, which stores the selection and closes the dialog; any
                // exception from that path is swallowed.
                if (tVParameter.SelectedNode != null)
                {
                    OnButtonClick(btnAddOrSelect, EventArgs.Empty);
                }
            }
            catch
            {
                // ignored
            }
        }

        void TbSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // Null sender and args are fine because BtnFindNext_Click ignores both.
                BtnFindNext_Click(null, null);
            }
        }

        /// <summary>
        /// This method will be called by other parts of the code to set any immediate data for the PSDialogBox
        /// </summary>
        /// <param name="userData"></param>
        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);

            // if null do nothing
            if (userData == null)
            {
                return;
            }

            // Restarts match stepping at the first hit for the new tree.
            parameterCount = 0;

            // userData is read by position: [0] source tree, [1] existing parameters, [2] a boxed
            // WidgetType and [3] a boxed int limit; it needs at least four elements, and the
            // unboxing casts throw InvalidCastException on other types.
            parameterList = userData[0] as TreeNode;

            existingParameters = userData[1] as List<ParameterInfo>;

            widgetType = (WidgetType)userData[2];

            // Assigning through the property also sets the tree's selection mode and the button
            // caption.
            MaxParameterAllowed = (int)userData[3];

            // The tree must be built before existing parameters can be grayed in it.
            LoadTree(parameterList);

            if (existingParameters != null)
                SetExistingParametersInTree();
            // If the box held text, clearing it raises TbSearchText_TextChanged, which disables
            // Find Next and marks the search for a rebuild.
            tbSearch.Text = string.Empty;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// handles all button clicks
        /// </summary>
        /// <param name="sender">The button that was clicked causing this method to be invoked</param>
        /// <param name="e">an EventArgs detailing the arguments raised</param>
        private void OnButtonClick(object sender, EventArgs e)
        {
            // cast so that we can check the type
            Button button = sender as Button;

            // Both buttons end up here; each writes its outcome to Result[0] before the dialog
            // closes, and any other sender closes without writing one.
            if (button == btnAddOrSelect)
            {
                ValidateDialog();
            }
            else if (button == btnCancel)
            {
                CancelDialog();
            }

            // Search hits are dropped so the next search starts fresh.
            nodeList.Clear();
            CloseDialogBox();

        }

        /// <summary>
        /// This method validates all the fields on the dialog box.
        /// </summary>
        private void ValidateDialog()
        {
            // Starts empty each time so repeated validation doesn't accumulate entries.
            selectedParameters.Clear();
            foreach (TreeNodeAdv node in tVParameter.SelectedNodes)
            {
                // A WidgetType other than these four adds nothing for the node.
                switch (widgetType)
                {
                    case WidgetType.Channel: selectedParameters.Add((ChannelParameterInfo)(node.Tag as ChannelParameterInfo));
                        break;
                    case WidgetType.CaptureData: selectedParameters.Add((CaptureDataParameterInfo)(node.Tag as CaptureDataParameterInfo));
                        break;
                    case WidgetType.Settings: selectedParameters.Add((SettingParameterInfo)(node.Tag as SettingParameterInfo));
                        break;
                   case WidgetType.Trigger: selectedParameters.Add((TriggerParameterInfo)(node.Tag as TriggerParameterInfo));
                        break;
                }

                // With a limit of 2 and three selected nodes, the third is never added: the count
                // reaches 2 after the second node and the loop stops.
                if (MaxParameterAllowed != -1)
                {
                    if (selectedParameters.Count >= MaxParameterAllowed)
                    {
                        break;
                    }
                }

            }

            ((object[])Result)[0] = new object[] { "OK", selectedParameters };
        }

        /// <summary>
        /// This method cancels the form
        /// Stores a "Cancel" value in the UserData property
        /// </summary>
        private void CancelDialog()
        {
            ((object[])Result)[0] = new object[] { "Cancel"};
        }

        private int MaxParameterAllowed
        {
            get
            {
                return maxParameterAllowed;
            }
            set
            {
                maxParameterAllowed = value;
                // Multi-select is set for every limit; the count itself is enforced in
                // TVParameter_BeforeSelect and ValidateDialog.
                tVParameter.SelectionMode = TreeSelectionMode.MultiSelectAll;
                // Only a limit of exactly 1 gets the Select caption; any other value, including
                // -1, gets Add.
                if (value == 1)
                {
                    btnAddOrSelect.Text = Resources.Command_Parameter_Select;

                }
                else
                {
                    btnAddOrSelect.Text = Resources.Command_Parameter_Add;
                }
            }
        }

        private void SetExistingParametersInTree()
        {
            // Each existing parameter is looked up under every top-level node; LoadTree leaves a
            // single root there.
            foreach (ParameterInfo existingItem in existingParameters)
            {
                foreach (TreeNodeAdv node in tVParameter.Nodes)
                {
                    SetExistingParametersInTree(node, existingItem.Id,
                                                      existingItem.DeviceName);
                }
            }
        }

        /// <summary>
        /// Matches on both Id and DeviceName using case-sensitive Equals.
        /// </summary>
        private void SetExistingParametersInTree(TreeNodeAdv parent, string id,string model)
        {
            foreach (TreeNodeAdv child in parent.Nodes)
            {
                // Tagged nodes are compared; only untagged nodes are descended into, so children
                // of a tagged node are never searched.
                if (child.Tag != null)
                {
                    ParameterInfo parameterInfo = child.Tag as ParameterInfo;
                    if (parameterInfo != null && parameterInfo.Id.Equals(id) && parameterInfo.DeviceName.Equals(model))
                    {
                        child.TextColor = _selectedNodeColor;
                        // The return ends only this level of the recursion after the first match;
                        // callers at higher levels keep scanning their remaining children.
                        return;
                    }
                }
                else
                {
                    SetExistingParametersInTree(child, id,model);
                }
            }
        }

        /// <summary>
        /// find the text that the user has entered in the text box
        /// </summary>
        /// <param name="sender">the button that was clicked</param>
        /// <param name="e">an EventArgs detailing the arguments raised</param>
        private void BtnFindNext_Click(object sender, EventArgs e)
        {
            FindByText();
        }

        /// <summary>
        /// This method find the text by searching the TreeView.
        /// Searching performed in the Parameter part only.
        /// </summary>
        private void FindByText()
        {
            var childrenNodes = tVParameter.Nodes;

            // After the text changes, previous hits are discarded and the index reset before the
            // tree is searched again.
            if (searchTextChanged)
            {
                if (nodeList.Count > 0)
                {
                    if (parameterCount - 1 < 0)
                    {
                        parameterCount = 0;
                        nodeList.Clear();
                    }
                    else
                    {
                        parameterCount = 0;
                        nodeList.Clear();
                    }
                }

            }

            // First press after a text change: collect every match, then show the first one, or
            // turn the text red when nothing matches.
            if ((parameterCount == 0) && (searchTextChanged))
            {
                if (nodeList.Count == 0)
                {
                    // FindNodes tests only the children of each top-level node, so the root
                    // created by LoadTree is never itself a match.
                    foreach (TreeNodeAdv node in childrenNodes)
                    {
                        FindNodes(node);
                    }

                    if (nodeList.Count > 0)
                    {
                        tbSearch.ForeColor = Color.Black;

                        // Selecting, activating, expanding the branch and scrolling together make
                        // the hit visible and highlighted.
                        nodeList[parameterCount].TreeView.SelectedNode = nodeList[parameterCount];
                        nodeList[parameterCount].TreeView.ActiveNode = nodeList[parameterCount];

                        _ExpandCurrentNode(nodeList[parameterCount]);

                        nodeList[parameterCount].TreeView.EnsureVisible(nodeList[parameterCount].TreeView.ActiveNode);
                    }
                    else
                    {
                        tbSearch.ForeColor = Color.Red;
                    }
                }

                // The index is reset here and advanced at the end, so the next press shows the
                // second hit.
                searchTextChanged = false;
                parameterCount = 0;
            }
            else
            {
                // Later presses with unchanged text show nodeList[parameterCount]; with no hits
                // nothing changes.
                if (nodeList.Count > 0)
                {
                    nodeList[parameterCount].TreeView.SelectedNode = nodeList[parameterCount];
                    nodeList[parameterCount].TreeView.ActiveNode = nodeList[parameterCount];


                    _ExpandCurrentNode(nodeList[parameterCount]);

                    nodeList[parameterCount].TreeView.EnsureVisible(nodeList[parameterCount].TreeView.ActiveNode);

                }
            }
            // Advances with wraparound: with 3 hits the presses show indexes 0, 1, 2, then 0
            // again; with 1 hit the same node is shown every time.
            if ((nodeList.Count - 1) > parameterCount)
                parameterCount++;
            else
                parameterCount = 0;
        }

        internal static void _ExpandCurrentNode(TreeNodeAdv node)
        {
            // A node already on screen needs no expansion.
            if (node.IsVisible) return;

            // The empty loop walks node up to its topmost ancestor.
            for (; node.Parent != null; node = node.Parent)
            {
            }

            // Expanding everything below that ancestor opens the path to the original node, along
            // with all its sibling branches.
            node.ExpandAll();
        }

        /// <summary>
        /// This method compare the text with text in the trees nodes
        /// </summary>
        /// <param name="treeNode">TreeNodeAdv</param>
        private void FindNodes(TreeNodeAdv treeNode)
        {
            // Depth-first, so nodeList follows tree order; every descendant is searched whether
            // tagged or not.
            foreach (TreeNodeAdv node in treeNode.Nodes)
            {
                if (node.Tag != null)
                {
                    ParameterInfo nodeInfo = node.Tag as ParameterInfo;
                    // An exact case-insensitive match or a substring match adds the node once, so
                    // a search for "ab" finds both "AB" and "xaby"; the substring check lowercases
                    // both sides with the current culture.
                    int compareValue = string.Compare(nodeInfo.Id, tbSearch.Text, StringComparison.CurrentCultureIgnoreCase);

                    if (compareValue == 0)
                    {
                        nodeList.Add(node);
                    }
                    else if (nodeInfo.Id.ToLower().Contains(tbSearch.Text.ToLower()))
                    {
                        nodeList.Add(node);
                    }
                }
                FindNodes(node);
            }
        }

        /// <summary>
        /// Resets the search state when the user changes the search text
        /// </summary>
        /// <param name="sender">the object that cause this method to be invoked</param>
        /// <param name="e">an EventArgs detailing the arguments raised</param>
        private void TbSearchText_TextChanged(object sender, EventArgs e)
        {
            // Clears the red no-match color while the user edits.
            tbSearch.ForeColor = Color.Black;
            // Find Next is usable only with non-empty text.
            btnFindNext.Enabled = !string.IsNullOrEmpty(tbSearch.Text);
            searchTextChanged = true;
        }

        /// <summary>
        /// This method handles the event on the parameter tree.
        /// The structure of the parameter is the part of the root, channel, capturedata, and
        /// setting tree.
        /// </summary>
        /// <param name="sender">the object that raised this event</param>
        /// <param name="args">Arguments to be passed to the handler if the <see cref="TreeViewAdv.BeforeSelect"/> event is raised</param>
        private void TVParameter_BeforeSelect(object sender, TreeViewAdvCancelableSelectionEventArgs args)
        {
            // Cancels when the proposed selection exceeds the limit: with a limit of 2, a third
            // node in args.SelectedNodes cancels the whole change.
            if (maxParameterAllowed != -1)
            {
                if (args.SelectedNodes.Count > maxParameterAllowed)
                {
                    args.Cancel = true;
                }
            }

            // Any branch node or grayed existing parameter in the proposed selection also cancels
            // it, so only new leaves can be selected.
            foreach (TreeNodeAdv node in args.SelectedNodes)
            {

                if (node.HasChildren)
                {
                    args.Cancel = true;
                }
                else if (node.TextColor == _selectedNodeColor)
                {
                    args.Cancel = true;
                }
            }
        }

        #endregion

        /// <summary>
        /// Load the tree
        /// </summary>
        /// <param name="parameterTree">The tree view</param>
        private void LoadTree(TreeNode parameterTree)
        {
            // The source root's text goes onto one new TreeNodeAdv root, which becomes the tree's
            // only top-level node, and the whole tree is shown expanded.
            tVParameter.Nodes.Clear();
            TreeNodeAdv root = new TreeNodeAdv();
            LoadTree(parameterTree, root);
            tVParameter.Nodes.Add(root);
            tVParameter.ExpandAll();
        }

        /// <summary>
        /// Load the tree
        /// </summary>
        /// <param name="parameterTree">The tree view</param>
        /// <param name="parent">The node</param>
        private static void LoadTree(TreeNode parameterTree, TreeNodeAdv parent)
        {
            // Recursively mirrors each child with its Text and the same Tag reference, keeping the
            // order of the source nodes.
            parent.Text = parameterTree.Text;
            foreach (TreeNode item in parameterTree.Nodes)
            {
                TreeNodeAdv node = new TreeNodeAdv(item.Text);
                node.Tag = item.Tag;
                parent.Nodes.Add(node);
                LoadTree(item, node);
            }
        }

        private void SetLanguage()
        {
            Title = Resources.Title_Select_Scope_Parameter_Dialog;
            toolTip.SetToolTip(btnFindNext, Resources.Tooltip_Command_Find_Next);
        }

        public override void ChangeUICulture(CultureInfo newCulture)
        {
            // Title and tooltip come from the project resources; everything else comes from this
            // form's own resource set.
            SetLanguage();
            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (Control c in Controls)
            {
                // Each direct child gets its resources for the new culture, then updates itself if
                // it implements IUICulture, and then ChangeCulture covers its nested controls.
                resources.ApplyResources(c, c.Name, newCulture);
                {
                    var control = c as IUICulture;
                    if (control != null) control.ChangeUICulture(newCulture);
                }
                ChangeCulture(c, resources, newCulture);
            }
            // The form's own entry is applied last, after all controls.
            resources.ApplyResources(this, "$this", newCulture);
        }

        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            // Recursive walk applying resources to every nested control by name; it doesn't call
            // IUICulture on nested controls.
            foreach (Control c in control1.Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                ChangeCulture(c, resources, newCulture);
            }
        }

        public override void SuspendUI()
        {
            SuspendLayout();
        }

        public override void ResumeUI()
        {
            ResumeLayout();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Draws a one-pixel etched line across the full width, 10 pixels above the button row,
            // separating the buttons from the tree.
            ControlPaint.DrawBorder3D(e.Graphics, 0, btnAddOrSelect.Top - 10, Width, 1, Border3DStyle.Etched, Border3DSide.Top);
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            TreeNodeAdvStyleInfo treeNodeAdvStyleInfo1 = new TreeNodeAdvStyleInfo();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PSSelectParameterDialog));
            tVParameter = new PSTreeView();
            btnFindNext = new Button();
            tbSearch = new TextBox();
            btnCancel = new Button();
            btnAddOrSelect = new Button();
            label1 = new Label();
            ((ISupportInitialize)tVParameter).BeginInit();
            SuspendLayout();
            // 
            // tVParameter
            // 
            treeNodeAdvStyleInfo1.EnsureDefaultOptionedChild = true;
            tVParameter.BaseStylePairs.AddRange(new StyleNamePair[] {
            new StyleNamePair("Standard", treeNodeAdvStyleInfo1)});
            // 
            // 
            // 
            tVParameter.HelpTextControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tVParameter.HelpTextControl.Location = (Point)resources.GetObject("tVParameter.HelpTextControl.Location");
            tVParameter.HelpTextControl.Name = "helpText";
            tVParameter.HelpTextControl.Size = (Size)resources.GetObject("tVParameter.HelpTextControl.Size");
            tVParameter.HelpTextControl.TabIndex = (int)resources.GetObject("tVParameter.HelpTextControl.TabIndex");
            tVParameter.HelpTextControl.Text = resources.GetString("tVParameter.HelpTextControl.Text");
            resources.ApplyResources(tVParameter, "tVParameter");
            tVParameter.Name = "tVParameter";
            // 
            // 
            // 
            tVParameter.ToolTipControl.BackColor = SystemColors.Info;
            tVParameter.ToolTipControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            tVParameter.ToolTipControl.Location = (Point)resources.GetObject("tVParameter.ToolTipControl.Location");
            tVParameter.ToolTipControl.Name = "toolTip";
            tVParameter.ToolTipControl.Size = (Size)resources.GetObject("tVParameter.ToolTipControl.Size");
            tVParameter.ToolTipControl.TabIndex = (int)resources.GetObject("tVParameter.ToolTipControl.TabIndex");
            tVParameter.ToolTipControl.Text = resources.GetString("tVParameter.ToolTipControl.Text");
            tVParameter.BeforeSelect += new TreeNodeAdvBeforeSelectEventHandler(TVParameter_BeforeSelect);
            // 
            // btnFindNext
            // 
            resources.ApplyResources(btnFindNext, "btnFindNext");
            btnFindNext.Image = Resources.find_next;
            btnFindNext.Name = "btnFindNext";
            btnFindNext.UseVisualStyleBackColor = true;
            btnFindNext.Click += new EventHandler(BtnFindNext_Click);
            // 
            // tbSearch
            // 
            resources.ApplyResources(tbSearch, "tbSearch");
            tbSearch.Name = "tbSearch";
            tbSearch.TextChanged += new EventHandler(TbSearchText_TextChanged);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnCancel, "btnCancel");
            btnCancel.Name = "btnCancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(OnButtonClick);
            // 
            // btnAddOrSelect
            // 
            btnAddOrSelect.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(btnAddOrSelect, "btnAddOrSelect");
            btnAddOrSelect.Name = "btnAddOrSelect";
            btnAddOrSelect.UseVisualStyleBackColor = true;
            btnAddOrSelect.Click += new EventHandler(OnButtonClick);
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // PSSelectParameterDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(label1);
            Controls.Add(btnCancel);
            Controls.Add(btnAddOrSelect);
            Controls.Add(tVParameter);
            Controls.Add(btnFindNext);
            Controls.Add(tbSearch);
            Name = "PSSelectParameterDialog";
            PSBackColor.AttributeName = "";
            PSBackColor.AttributeType = "";
            PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            PSVisible.AttributeName = "";
            PSVisible.AttributeType = "";
            PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            ((ISupportInitialize)tVParameter).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
