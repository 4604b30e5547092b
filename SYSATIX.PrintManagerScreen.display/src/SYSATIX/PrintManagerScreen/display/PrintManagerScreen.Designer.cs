using System.Diagnostics;
using System.Globalization;

using SYSATIX.PrintManager.Services;

namespace SYSATIX.PrintManagerScreen.display
{
	partial class PrintManagerScreen
	{
		/// <summary>Constant attached to the top-level control identification.</summary>
		private const string _ControlName = "PrintManagerUserInterfaceScreen";

		/// <summary>Layout panel column count.</summary>
		private const int _LayoutPanelColumnsCount = 1;
		/// <summary>Layout panel child identification.</summary>
		private const string _LayoutPanelName = "PrintManagerUserInterfaceLayoutPanel";
		/// <summary>Layout panel row count.</summary>
		private const int _LayoutPanelRowsCount = 1;

		/// <summary>Print datas tree-view control default height, in DPI.</summary>
		private const int _PrintableDatasTreeViewDefaultHeight = 1000;
		/// <summary>Print datas tree-view control default width, in DPI.</summary>
		private const int _PrintableDatasTreeViewDefaultWidth = 600;
		/// <summary>Print datas tree-view control default X position, in layout panel cell.</summary>
		private const int _PrintableDatasTreeViewDefaultX = 0;
		/// <summary>Print datas tree-view control default Y position, in layout panel cell.</summary>
		private const int _PrintableDatasTreeViewDefaultY = 0;
		/// <summary>Printable datas tree-view component index in the layout panel.</summary>
		private const int _PrintableDatasTreeViewLayoutPanelColumnIndex = 0;
		/// <summary>Printable datas tree-view component index in the layout panel.</summary>
		private const int _PrintableDatasTreeViewLayoutPanelRowIndex = 0;
		/// <summary>Print datas tree-view identification.</summary>
		private const string _PrintableDatasTreeViewName = "PrintableDatasTreeView";

		/// <summary>the layout panel containing all of the controls displayed (TableLayoutPanel).</summary>
		private System.Windows.Forms.TableLayoutPanel layoutPanel;
		/// <summary>Pointer to the PrintableDataSetContextManager service object.</summary>
		private PrintManager.Services.PrintableDataSetContextManager printableDataSetContextManager;
		/// <summary>Tree-view containing all of theavailable print datas.</summary>
		private System.Windows.Forms.TreeView printableDatasTreeView;

		// Error messages
		protected const string _ErrorMsgNoPrintableDataSetContextManager = "{0}-{1} : no PrintableDataSetContextManager available.";

		// Function names.
		protected const string _FunctionNameBuildLayout = "BuildLayout";

		// Parameter names.
		protected const string _ParameterNameMyPrintableDataSetManager = "myPrintableDataSetManager";

		/// <summary>Constant attached to the service object containing all the datas to be displayed.</summary>
		public readonly string printableDataSetContextManagerProperty = "PrintableDataSetContextManager";

		/// <summary>Private class storing and giving access onto the selection linkage between a tree-view node and a print data element.</summary>
		private class PrintableDatasTreeViewNodeData
		{
			/// <summary>Constructor used to build the object.</summary>
			public PrintableDatasTreeViewNodeData(PrintableDataElement myElement, System.Windows.Forms.TreeNode myElementTreeNode)
			{
				Debug.Assert(myElement != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableDatasTreeViewNodeData, _ParameterNameMyElement));
				Debug.Assert(myElementTreeNode != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableDatasTreeViewNodeData, _ParameterNameMyElementTreeNode));

				printableDataElement = myElement;
				treeNode = myElementTreeNode;
			}

			/// <summary>Read-only access to the member.</summary>
			public PrintableDataElement MyPrintableDataElement { get { return printableDataElement; } }

			/// <summary>Update the tree-node selection state from the print data element selection state, and display the modification.</summary>
			public void UpdateTreeNodeFromPrintableDataElementSelectedState(PrintableDataElement changedElement, bool isSelected)
			{
				Debug.Assert(((object)changedElement == (object)printableDataElement), string.Format(CultureInfo.InvariantCulture, _ErrorMsgInvalidPrintableDataElement, GetType().FullName, _FunctionNameUpdateTreeNodeFromPrintableDataElementSelectedState, _ParameterNameChangedElement, changedElement, printableDataElement));

				// Skip setup, prevent cycling events.
				if (treeNode.Checked != isSelected)
				{
					// Update the tree-view node selection state from the print dataset element.
					treeNode.Checked = isSelected;
				}
			}

			// Error messages
			protected const string _ErrorMsgInvalidPrintableDataElement = "{0}-{1} : the given printable data element (parameter \"{2}\") is not the one managed by this instance : \"{3}\" is not valid, \"{4}\" is expected.";
			protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

			// Function names.
			protected const string _FunctionNamePrintableDatasTreeViewNodeData = "PrintableDatasTreeViewNodeData";
			protected const string _FunctionNameUpdateTreeNodeFromPrintableDataElementSelectedState = "UpdateTreeNodeFromPrintableDataElementSelectedState";

			// Paramater names.
			protected const string _ParameterNameChangedElement = "changedElement";
			protected const string _ParameterNameMyElement = "myElement";
			protected const string _ParameterNameMyElementTreeNode = "myElementTreeNode";

			readonly PrintableDataElement printableDataElement;
			readonly System.Windows.Forms.TreeNode treeNode;
		}
	}
}
