/*
 * Multi-panel host: a sorted list box names each child command panel by its title, and selecting
 * an entry moves that panel's control into the right-hand panel, docked to fill it. One child
 * control is hosted at a time; its own dock style is saved when it is added and restored when it
 * is removed. BuildLayout lays out child containers, refills the list and selects the first entry,
 * which hosts that panel through SelectedIndexChanged. DestroyLayout undoes this in reverse. The
 * list box is disabled while the panel is active, and control changes are marshalled to the UI
 * thread with Invoke.
 */
using GUILibraryInterfaces.BaseClassContainer;
using System.Collections.Generic;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Panels.Generic
{
    public partial class MultiCommandPanelStandard : MultiCommandPanelBase
    {
        public MultiCommandPanelStandard()
        {
            InitializeComponent();
            // The list starts disabled if the panel is already active, matching
            // OnActivatedChanged.
            commandPanelsListBox.Enabled = !IsActive;
        }

        private void RemoveCurrentCommandPanel()
        {
                // When called off the UI thread, the method re-runs itself on the control's thread
                // through Invoke.
                if (this.InvokeRequired)
                {
                    this.Invoke(new SetVoidDelegate(RemoveCurrentCommandPanel));
                }
                else
                {
                    if (currentCommandPanelControl != null)
                    {
                        // The control is disabled, detached and given back its saved dock style;
                        // the field is then cleared, so a second call does nothing.
                        currentCommandPanelControl.Enabled = false;
                        commandPanelsPanel.Controls.Remove(currentCommandPanelControl);
                        currentCommandPanelControl.Dock = currentCommandPanelControlOriginalDockStyle;
                        currentCommandPanelControl = null;
                    }
                }
        }

        private void SetCurrentCommandPanel(ICommandPanel commandPanel)
        {            
                if (this.InvokeRequired)
                {
                    this.Invoke(new SetCommandPanelDelegate(SetCurrentCommandPanel), new object[] { commandPanel });
                }
                else
                {
                    if (commandPanel != null)
                    {
                        // The command panel is enabled even if it exposes no control to host.
                        commandPanel.Enabled = true;
                        Control control = commandPanel.CommandPanelControl;
                        if (control != null)
                        {
                            // saves the control's dock style
                            currentCommandPanelControlOriginalDockStyle = control.Dock;

                            // inserts the command panel's control into our control
                            commandPanelsPanel.Controls.Add(control);

                            // docks section control with our control
                            control.Dock = DockStyle.Fill;

                            // saves the command panel's control
                            currentCommandPanelControl = control;
                       }
                    }
                }
        }
        protected override void OnActivatedChanged()
        {
            // Switching panels is blocked while this panel is active.
            commandPanelsListBox.Enabled = !IsActive;
            base.OnActivatedChanged();
        }

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            IList<ICommandPanel> commandPanels = CommandPanels;

            // Children that are themselves panel containers build their layouts before their
            // entries are listed.
            foreach (ICommandPanel commandPanel in commandPanels)
            {
                IPanelContainer c = commandPanel as IPanelContainer;
                if (c != null)
                {
                    c.BuildLayout(context);
                }
            }

            // Detach the previously hosted control before the list is cleared and rebuilt.
            RemoveCurrentCommandPanel();

            commandPanelsListBox.Items.Clear();

            commandPanelsListBox.BeginUpdate();
            foreach (ICommandPanel commandPanel in commandPanels)
            {
                commandPanelsListBox.Items.Add(new CommandPanelItem(commandPanel, commandPanelsListBox));
            }
            commandPanelsListBox.EndUpdate();

            if (commandPanels.Count > 0)
            {
                // The list is sorted by title (CommandPanelItem.ToString), so index 0 is the first
                // title in sort order, not the first element of CommandPanels. Setting it raises
                // SelectedIndexChanged, which hosts that panel.
                commandPanelsListBox.SelectedIndex = 0;
            }
        }

        public override void DestroyLayout()
        {
            // Reverse of BuildLayout: the hosted control is detached and the entries dropped
            // before child layouts are destroyed and the base runs.
            RemoveCurrentCommandPanel();

            commandPanelsListBox.Items.Clear();

            IList<ICommandPanel> commandPanels = CommandPanels;
            foreach (ICommandPanel commandPanel in commandPanels)
            {
                IPanelContainer c = commandPanel as IPanelContainer;
                if (c != null)
                {
                    c.DestroyLayout();
                }
            }

            base.DestroyLayout();
        }

        void commandPanelsListBox_SelectedIndexChanged(object sender, System.EventArgs eventArguments)
        {
            // The old control is always removed first, so a selection that yields no
            // CommandPanelItem leaves the host panel empty.
            RemoveCurrentCommandPanel();

            CommandPanelItem commandPanelItem = commandPanelsListBox.SelectedItem as CommandPanelItem;
            if (commandPanelItem != null)
            {
                ICommandPanel commandPanel = commandPanelItem.CommandPanel;
                SetCurrentCommandPanel(commandPanel);
            }
        }

        /// <summary>
        /// Delegates used with Invoke to re-run methods on the UI thread.
        /// </summary>
        protected delegate void SetVoidDelegate();
        protected delegate void SetCommandPanelDelegate(ICommandPanel commandPanel);
        protected delegate void SetTextDelegate(string text);

        /// <summary>
        /// The hosted control, null when none is shown; its own dock style is kept beside it so it
        /// can be restored on removal.
        /// </summary>
        private Control currentCommandPanelControl = null;
        private DockStyle currentCommandPanelControlOriginalDockStyle = DockStyle.None;

        /// <summary>
        /// List entry wrapping one command panel; ToString supplies the text shown, and the
        /// TitleChanged subscription keeps that text current.
        /// </summary>
        private class CommandPanelItem
        {
            public CommandPanelItem(ICommandPanel commandPanel, ListBox listBox)
            {
                this.commandPanel = commandPanel;
                this.listBox = listBox;

                this.commandPanel.TitleChanged += TitleChangeHandler;
            }

            /// <summary>
            /// Drops the TitleChanged subscription when the entry is finalized.
            /// </summary>
            ~CommandPanelItem()
            {
                commandPanel.TitleChanged -= TitleChangeHandler;
            }

            public ICommandPanel CommandPanel
            {
                get
                {
                    return commandPanel;
                }
            }

            public override string ToString()
            {
                return commandPanel.Title;
            }

            /// <summary>
            /// Command name change handler. This is called whenever a command name changes
            /// through the command explorer.
            /// </summary>
            /// <param name="title">the new name of the command</param>
            public void TitleChangeHandler(string title)
            {
                // TitleChanged may be raised off the UI thread, so the call is re-run on the list
                // box's thread.
                if (listBox.InvokeRequired)
                {
                    listBox.Invoke(new SetTextDelegate(TitleChangeHandler), new object[] { title });
                }
                else
                {
                    // Re-adding the entries re-reads ToString and shows the new title, re-sorted
                    // when the list is sorted; the selected entry is selected again after the sort.
                    if (listBox.Sorted)
                    {
                        object selectedItem = listBox.SelectedItem;
                        listBox.Sorted = false;
                        listBox.Sorted = true;
                        listBox.SelectedItem = selectedItem;
                    }
                    else
                    {
                        // IndexOf returns -1 once this entry has been removed from the list, e.g.
                        // after Items.Clear, and then nothing is written.
                        int index = listBox.Items.IndexOf(this);
                        if (index >= 0)
                        {
                            listBox.Items[index] = this;
                        }
                    }
                }
            }

            private readonly ICommandPanel commandPanel = null;
            private readonly ListBox listBox = null;
        }
    }
}
