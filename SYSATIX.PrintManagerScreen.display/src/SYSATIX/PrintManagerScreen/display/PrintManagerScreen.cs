using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;

using GUILibraryInterfaces.DialogBox;
using SYSATIX.PrintManager.Services;

namespace SYSATIX.PrintManagerScreen.display
{
	/// <summary>Screen class managing the print management screen.</summary>
	internal partial class PrintManagerScreen : GUILibraryInterfaces.DialogBox.PSDialogBoxStandard
	{
		/// <summary>Initializes a new instance of the PrintManagerScreen class.</summary>
		public PrintManagerScreen()
		{
			// Runs before Initialize, so the Name set in Initialize replaces the designer name
			// "PrintManagerScreen" and becomes the name the screen is declared and scripted under.
			InitializeComponent();
			// Builds layoutPanel and printableDatasTreeView; BuildLayout and DestroyLayout use
			// both without null checks, so this must run in the constructor.
			Initialize();
			// Force the dialog box type to be a dialog box.
			DialogBoxStyle = DialogBoxStyle.Ok;
		}

		/// <summary>Build the control layout.</summary>
		private void Initialize()
		{
			SuspendLayout();

			// Build the screen name, to be used to declare it into the forms hierarchy and also to refer to it into the script template.
			Name = _ControlName;
			// Build the layout panel.
			layoutPanel = new System.Windows.Forms.TableLayoutPanel();
			layoutPanel.SuspendLayout();
			layoutPanel.Name = _LayoutPanelName;
			layoutPanel.Dock = DockStyle.Fill;
			layoutPanel.AutoSize = true;
			layoutPanel.ColumnCount = _LayoutPanelColumnsCount;
			layoutPanel.RowCount = _LayoutPanelRowsCount;
			// Build the print datas tree-view.
			printableDatasTreeView = new System.Windows.Forms.TreeView();
			printableDatasTreeView.SuspendLayout();
			// Caps AutoSize growth at 600 by 1000 pixels; beyond that the tree scrolls instead of
			// pushing the panel wider.
			printableDatasTreeView.MaximumSize = new System.Drawing.Size(_PrintableDatasTreeViewDefaultWidth, _PrintableDatasTreeViewDefaultHeight);
			printableDatasTreeView.Location = new System.Drawing.Point(_PrintableDatasTreeViewDefaultX, _PrintableDatasTreeViewDefaultY);
			printableDatasTreeView.Name = _PrintableDatasTreeViewName;
			// Automatize : no initial size, identical to the ones of the panel and stick to parent size.
			printableDatasTreeView.AutoSize = true;
			printableDatasTreeView.Dock = DockStyle.Fill;

			// Activate tree-view CheckBoxes.
			printableDatasTreeView.CheckBoxes = true;

			// Set our up-chain notification handler.
			printableDatasTreeView.AfterCheck += _PrintableDatasTreeViewItemSelection;

			// Add the print datas tree-view to the list of layout panel.
			layoutPanel.Controls.Add(printableDatasTreeView, _PrintableDatasTreeViewLayoutPanelColumnIndex, _PrintableDatasTreeViewLayoutPanelRowIndex);

			// Add the layout panel to the list of the screen controls.
			Controls.Add(layoutPanel);

			printableDatasTreeView.ResumeLayout();
			layoutPanel.ResumeLayout();

			// Resumes with a layout pass, so the docked tree is sized to the panel right away.
			ResumeLayout();
		}

		/// <summary>Build the displayed tree-view for the activated context content.</summary>
		protected void BuildPrintableDatasTreeView()
		{
			// With no activated context the tree stays empty; ExpandAll below then does nothing.
			PrintableDataSetContext activatedContext = printableDataSetContextManager.ActivatedContext;
			if (activatedContext != null)
			{
				// Get the root print datas set list.
				var printableDataSetList = activatedContext.RootPrintableDataSetList;
				// Browse them.
				int printableDataSetListCount = printableDataSetList.Count;
				// A set that is disabled, has no printable data, or has a missing or disabled root
				// group yields null and gets no root node.
				for (int printableDataSetIndex = 0; printableDataSetIndex < printableDataSetListCount; ++printableDataSetIndex)
				{
					// Get this set.
					PrintableDataSet printableDataSet = printableDataSetList[printableDataSetIndex];
					// Build the tree-view items contained by this print datas set and all of its dependencies.
					TreeNode print_datas_tree_view_node = _BuildPrintableDataSetTreeViewNodes(printableDataSet);
					// Skip setup, no print datas required.
					if (print_datas_tree_view_node != null)
					{
						// Insert the tree-view item for this set as a root items of this tree-view.
						printableDatasTreeView.Nodes.Add(print_datas_tree_view_node);
					}
				}
			}
			printableDatasTreeView.ExpandAll();
		}

		/// <summary>Release the content of the print datas tree-view.</summary>
		protected void ReleasePrintableDatasTreeView()
		{
			// Removes only the nodes. Each element keeps its selectedStateChangedEvent handler,
			// which still holds a reference to its removed node.
			printableDatasTreeView.Nodes.Clear();
		}

		/// <summary>Recursively build a tree-node hierarchy to store all of the print datas managed by the given print datas set.</summary>
		/// <param name="printableDataSet">The print datas set object for which the the tree-view nodes must be built.</param>
		protected static TreeNode _BuildPrintableDataSetTreeViewNodes(PrintableDataSet printableDataSet)
		{
			// Create and initialize returned object.
			TreeNode print_datas_tree_view_nodes = null;
			// Skip setup, exclude non-selectable setup.
			if (printableDataSet.IsEnabled && printableDataSet.HasPrintableDatas)
			{
				// Get the root print data element of this set.
				PrintableDataGroup printableDataGroup = printableDataSet.RootPrintableDataElement;
				// Check the disponibility o the root node.
				if (printableDataGroup != null)
				{
					// Skip setup, disable non-selectable node (see PrintableDataElement.ParentStateChange event handling).
					if (printableDataGroup.IsEnabled)
					{
						// Build the tree-view items set for this set root node.
						print_datas_tree_view_nodes = _BuildPrintableDataTreeViewNodes(printableDataGroup);
					}
				}
			}
			// Return the built datas.
			return print_datas_tree_view_nodes;
		}

		/// <summary>Recursively build a tree-node hierarchy to store all of the print datas managed by the given print data element.</summary>
		/// <param name="printableDataElement">The print data element object for which the the tree-view nodes must be built.</param>
		protected static TreeNode _BuildPrintableDataTreeViewNodes(PrintableDataElement printableDataElement)
		{
			// Create and initialize returned object.
			TreeNode print_data_tree_view_nodes = null;
			// Skip setup, exclude non-selectable setup or disabled elements.
			if (printableDataElement.IsEnabled && printableDataElement.Owner.IsEnabled)
			{
				// Fill the returned object with this element title.
				print_data_tree_view_nodes = new TreeNode(printableDataElement.Title);
				// Build a private object for storing into the tree-node
				PrintableDatasTreeViewNodeData printableDatasTreeViewNodeData = new PrintableDatasTreeViewNodeData(printableDataElement, print_data_tree_view_nodes);
				// Attach those data to the node.
				print_data_tree_view_nodes.Tag = printableDatasTreeViewNodeData;
				// Set the selection state of this element.
				print_data_tree_view_nodes.Checked = printableDataElement.IsSelected;

				// Setup an up-chain notification handler in order to update the checkbox state as a down-chain action.
				printableDataElement.selectedStateChangedEvent += printableDatasTreeViewNodeData.UpdateTreeNodeFromPrintableDataElementSelectedState;

				// Get the list of child elements for this element.
				var childs = printableDataElement.Childs;
				// Browse them recursively.
				int childsCount = childs.Count;
				// A child is skipped when it is disabled or its owner has no printable data. The
				// recursive call also returns null when the owner is disabled, and the check below
				// drops that case.
				for (int childIndex = 0; childIndex < childsCount; ++childIndex)
				{
					// Get the element of this child.
					PrintableDataElement printableDataChildElement = childs[childIndex];
					// Skip setup, exclude non-selectable setup or disabled child element.
					if (printableDataChildElement.IsEnabled && (printableDataChildElement.Owner.HasPrintableDatas))
					{
						// Build the tree-view items set for this child node element.
						TreeNode childTreeViewNodes = _BuildPrintableDataTreeViewNodes(printableDataChildElement);
						// A null child result means that whole subtree is hidden, even if some of
						// its descendants are enabled.
						if (childTreeViewNodes != null)
						{
							// Insert the tree-view item for this child element into the list of child items of this tree-view node.
							print_data_tree_view_nodes.Nodes.Add(childTreeViewNodes);
						}
					}
				}
			}
			// Return the built datas.
			return print_data_tree_view_nodes;
		}

		private void InitializeComponent()
		{
            // Initialize the screen instance.
            this.SuspendLayout();
            // 
            // PrintManagerScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoSize = true;
            this.Name = "PrintManagerScreen";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.Size = new System.Drawing.Size(1097, 622);
            this.ResumeLayout(false);
		}

		/// <summary>Up-chain the selection state from this tree-view onto its related print datatset element owned datas.</summary>
		private static void _PrintableDatasTreeViewItemSelection(object sender, TreeViewEventArgs eventDatas)
		{
			// Skip setup, exclude check changes made by code.
			if (eventDatas.Action != TreeViewAction.Unknown)
			{
				// Get the tree node that as changed.
				TreeNode treeNode = eventDatas.Node;
				// Get the private object storing the data handling node and the print data element.
				PrintableDatasTreeViewNodeData printableDatasTreeViewNodeData = (PrintableDatasTreeViewNodeData)treeNode.Tag;
				// Up-chain the change onto the data handling element.
				printableDatasTreeViewNodeData.MyPrintableDataElement.IsSelected = treeNode.Checked;
			}
		}

		/// <summary>Building the layout prior to be able to display it.</summary>
		public override void BuildLayout(string context)
		{
			// Must come first: the PrintableDataSetContextManager property read below is only
			// available once the base layout has been built.
			base.BuildLayout(context);	// Used to get a pointer to the PrintableDataSetContextManager service object.

			// Get the PrintableDataSetContextManager service object in order to manage the different print contexts.
			printableDataSetContextManager = (PrintableDataSetContextManager)this.GetPropertyValue(printableDataSetContextManagerProperty);
			// The assertion exists only in Debug builds. In Release a null manager reaches
			// BuildPrintableDatasTreeView and fails there when ActivatedContext is read.
			Debug.Assert(printableDataSetContextManager != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoPrintableDataSetContextManager, GetType().FullName, _FunctionNameBuildLayout));

			// Layout is suspended from the outer control inward and resumed from the inner control
			// outward, so that adding the nodes triggers a single layout pass.
			SuspendLayout();
			layoutPanel.SuspendLayout();
			printableDatasTreeView.SuspendLayout();

			// Nodes are appended to what the tree already holds. The tree must be empty first, as
			// left by the constructor or by DestroyLayout; otherwise every root appears twice.
			BuildPrintableDatasTreeView();

			printableDatasTreeView.ResumeLayout();
			layoutPanel.ResumeLayout();
			ResumeLayout();
		}

		/// <summary>Destroying the layout prior to be able to use another one.</summary>
		public override void DestroyLayout()
		{
			SuspendLayout();
			layoutPanel.SuspendLayout();
			printableDatasTreeView.SuspendLayout();

			ReleasePrintableDatasTreeView();

			printableDatasTreeView.ResumeLayout();
			layoutPanel.ResumeLayout();
			ResumeLayout();


			// The base teardown runs last, once the tree's own nodes have been cleared.
			base.DestroyLayout();
		}
	}
}
