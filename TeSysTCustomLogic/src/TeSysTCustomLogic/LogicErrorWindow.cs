/*
 * Fills a details list inside dockable content from a LogicErrorList. Each item's Tag keeps its
 * LogicError so a double-click can hand back the original object. SetDataSource always clears
 * first, so it replaces the list rather than adding to it. Display shows the window through the
 * dock manager given at construction.
 */
using System;
using System.Windows.Forms;
using TeSysTCustomLogic.LogicFunctions;
using Zallanex.Windows.Forms.Docker;

namespace TeSysTCustomLogic
{
    /// <summary>
    /// Window that lists the errors of a compile, by line; double-clicking one raises OnErrorSelected with it.
    /// </summary>
    public class LogicErrorWindow : Content
    {
        private readonly DockManager dockManager;
        private readonly ListView errorList = new ListView();

        public event ErrorListViewDoubleClicked OnErrorSelected;

        public LogicErrorWindow(DockManager dockManager)
        {
            this.dockManager = dockManager;
            Text = "Errors";
            errorList.Dock = DockStyle.Fill;
            errorList.View = View.Details;
            errorList.FullRowSelect = true;
            errorList.Columns.Add("Line", 50);
            errorList.Columns.Add("Description", 500);
            errorList.DoubleClick += ErrorList_DoubleClick;
            Controls.Add(errorList);
        }

        public void SetDataSource(LogicErrorList errors)
        {
            Clear();
            foreach (LogicError error in errors)
            {
                ListViewItem item = new ListViewItem((error.Index + 1).ToString());
                item.SubItems.Add(error.Description);
                item.Tag = error;
                errorList.Items.Add(item);
            }
        }

        public void Display(bool show)
        {
            if (show)
                Show(dockManager);
            else
                Hide();
        }

        public void Clear()
        {
            errorList.Items.Clear();
        }

        private void ErrorList_DoubleClick(object sender, EventArgs e)
        {
            // Only the first selected item is reported. Nothing is raised when nothing is selected
            // or no handler is attached.
            if (errorList.SelectedItems.Count != 0 && OnErrorSelected != null)
                OnErrorSelected(new LogicErrorEventArgs((LogicError)errorList.SelectedItems[0].Tag));
        }
    }
}
