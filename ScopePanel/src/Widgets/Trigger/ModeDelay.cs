/*
 * Presents the trigger mode, delay and filter as three drop-down lists, each bound to a copy of a
 * list the caller supplies, and exposes the current choices as typed properties. When the user
 * commits a choice, the matching TriggerModeChanged, TriggerDelayChanged or TriggerFilterChanged
 * event is raised. Choices made through the property setters raise nothing, because
 * SelectionChangeCommitted fires only for user actions. ShowDelay hides or shows the delay and
 * filter rows and resizes the control, and ChangeUICulture re-applies localized resources down the
 * whole child tree.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ScopePanel.CommonControls;
using ScopeGUI.Architecture.ScopeModel;
using GUILibraryInterfaces.Architecture;
using ScopeGUI.Controller;
using ScopeGUI;

namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// The mode delay value.
    /// </summary>
    
    [ToolboxItem(false)]
    public sealed partial class ModeDelay : UserControl, IUICulture
    {
        public ModeDelay()
        {
            InitializeComponent();
            // The handlers are wired after InitializeComponent because the combo boxes must exist
            // first. SelectionChangeCommitted is used so that programmatic selection changes are
            // not echoed back as events.
            cmbMode.SelectionChangeCommitted += new EventHandler(cmbMode_SelectionChangeCommitted);
            cmbDelay.SelectionChangeCommitted += new EventHandler(cmbDelay_SelectionChangeCommitted);
            cmbFilter.SelectionChangeCommitted += new EventHandler(cmbFilter_SelectionChangeCommitted);
        }

        #region Variables

        private List<EnumDataObject> supportedModes;
        /// <summary>
        /// Cached mode selection, refreshed when the mode list is bound, when the setter accepts a
        /// value and when the user commits a choice; delay and filter have no cache and are read
        /// straight from their combo boxes.
        /// </summary>
        private EnumDataObject selectedTriggerMode;

        private bool showDelay;
        private List<RateDuration> supportedTriggerDelay;

        private List<RateDuration> supportedTriggerFilters;

        private bool loading = false;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value indicating whether want to show the trigger delay. 
        /// default is false. 
        /// Changes have to be effective immediately.
        /// </summary>
        public bool ShowDelay
        {
            get { return showDelay; }
            set
            {
                showDelay = value;
                this.cmbDelay.Visible = showDelay;
                this.cmbFilter.Visible = showDelay;
                this.lblFilter.Visible = showDelay;
                this.lblDelay.Visible = showDelay;
                // The height is 55 pixels with all rows shown and 27 with only the mode row.
                this.Height = showDelay ? 55 : 27;
                this.Refresh();
            }
        }

        /// <summary>
        /// Supported trigger modes. 
        /// </summary>
        public List<EnumDataObject> SupportedTriggerModes
        {
            get { return supportedModes; }
            set
            {
                supportedModes = value;
                // Clearing DataSource first detaches the old binding so the new list and the
                // DisplayMember and ValueMember settings are applied fresh. The combo binds to a
                // copy, so later edits to the caller's list are not shown, and a null list makes
                // the List copy constructor throw ArgumentNullException.
                this.cmbMode.DataSource = null;
                cmbMode.DataSource = new List<EnumDataObject>(supportedModes);
                cmbMode.DisplayMember = "Label";
                cmbMode.ValueMember = "Id";
                // After rebinding, the cache takes whatever the combo now reports as selected,
                // which is null for an empty list; no TriggerModeChanged is raised.
                selectedTriggerMode = cmbMode.SelectedItem as EnumDataObject;
                this.Refresh();
            }
        }

     
        public List<RateDuration> SupportedTriggerDelay
        {
            get { return supportedTriggerDelay; }
            set
            {
                supportedTriggerDelay = value;
                this.cmbDelay.DataSource = null;
                // Same copy-and-rebind as the mode list; items show Label and report Value.
                this.cmbDelay.DataSource = new List<RateDuration>(supportedTriggerDelay);
                this.cmbDelay.DisplayMember = "Label";
                this.cmbDelay.ValueMember = "Value";
                this.Refresh();
            }
        }

     
        
        public List<RateDuration> SupportedTriggerFilter
        {
            set
            {
                supportedTriggerFilters = value;
                this.cmbFilter.DataSource = null;
                cmbFilter.DataSource = new List<RateDuration>(supportedTriggerFilters);
                cmbFilter.DisplayMember = "Label";
                cmbFilter.ValueMember = "Value";
                this.Refresh();
            }
            get
            {
                return supportedTriggerFilters;
            }
        }

        /// <summary>
        /// Get or sets the selected trigger mode. 
        /// when setting this property, only valid trigger modes could be selected. 
        /// otherwise, no changes made.
        /// </summary>
        public EnumDataObject SelectedTriggerMode
        {
            get { return selectedTriggerMode; }
            set
            {
                // The value must be among the bound items according to Items.Contains; anything
                // else leaves both the cache and the combo unchanged. Setting SelectedItem here
                // raises no TriggerModeChanged.
                if (this.cmbMode.Items.Contains(value))
                {
                    selectedTriggerMode = value;
                    this.cmbMode.SelectedItem = selectedTriggerMode;
                }
            }
        }

        public double SelectedTriggerDelay
        {
            get
            {
                RateDuration selectedItem = this.cmbDelay.SelectedItem as RateDuration;
                // Returns 0 when nothing is selected, so an empty selection cannot be told apart
                // from an item whose Value is 0.
                return selectedItem != null ? selectedItem.Value : 0;

            }
            set
            {
                // Selects the first item whose Value equals the number exactly. With items 0.001
                // and 0.01, setting 0.01 selects the second; setting 0.02 matches nothing and
                // keeps the current selection. No TriggerDelayChanged is raised.
                foreach (object item in cmbDelay.Items)
                {
                    RateDuration rd = item as RateDuration;
                    if (rd != null)
                    {
                        if (rd.Value == value)
                        {
                            cmbDelay.SelectedItem = item;
                            break;
                        }
                    }
                }
              

                this.Refresh();

            }
        }

        public double SelectedTriggerFilter
        {
            get
            {
                RateDuration selectedItem = this.cmbFilter.SelectedItem as RateDuration;
                return selectedItem != null ? selectedItem.Value : 0;

            }
            set
            {
                // Same exact-match search over the filter items; an unmatched value leaves the
                // filter selection as it was.
                foreach (object item in cmbFilter.Items)
                {
                    RateDuration rd = item as RateDuration;
                    if (rd != null)
                    {
                        if (rd.Value == value)
                        {
                            cmbFilter.SelectedItem = item;
                            break;
                        }
                    }
                }


                this.Refresh();

            }
        }
        #endregion

        #region Public events

        /// <summary>
        /// occurs when the trigger mode changed. 
        /// </summary>
        public event EventHandler TriggerModeChanged;


        #endregion

        /// <summary>
        /// Occurs when the trigger delay changed.
        /// </summary>
        public event EventHandler TriggerDelayChanged;

        /// <summary>
        /// Handles the SelectionChangeCommitted event of the cmbDelay control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event instance containing the event data.</param>
        private void cmbDelay_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The combo box, not this control, is passed on as sender; subscribers read the new
            // value through SelectedTriggerDelay.
            if (this.TriggerDelayChanged != null)
                TriggerDelayChanged(sender, e);
            this.Refresh();
        }

        /// <summary>
        /// Handles the SelectionChangeCommitted event of the cmbMode control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event instance containing the event data.</param>
        private void cmbMode_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The cache is updated before the event so that handlers reading SelectedTriggerMode
            // already see the committed mode.
            selectedTriggerMode = this.cmbMode.SelectedItem as EnumDataObject;
            if (this.TriggerModeChanged != null)
                TriggerModeChanged(sender, e);
            this.Refresh();
        }

        /// <summary>
        /// Handles the SelectionChangeCommitted event of the cmbFilter control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The {@link EventArgs} instance containing the event data.</param>
        private void cmbFilter_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.TriggerFilterChanged != null)
                TriggerFilterChanged(sender, e);
            this.Refresh();
        }

        /// <summary>
        /// Note: This event will be fired when the filter is updated.
        /// </summary>
        public event EventHandler TriggerFilterChanged;

        #region IUICulture Members

        public void ChangeUICulture(System.Globalization.CultureInfo newCulture) {
            // Resources are looked up under this control's runtime type and each child's Name.
            // Each direct child gets resources first, then runs its own ChangeUICulture if it
            // implements IUICulture, and then its descendants are handled by ChangeCulture. The
            // "$this" entries for the control itself are applied last.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(this.GetType());
            // cascade to all child controls.
            foreach (Control control in this.Controls) {
                resources.ApplyResources(control, control.Name, newCulture);
                if (control is IUICulture)
                    (control as IUICulture).ChangeUICulture(newCulture);
                ChangeCulture(control, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Walks every descendant of control1. A child that implements IUICulture localizes itself,
        /// and any other child gets this control's resources with exceptions ignored. The walk
        /// still descends into every child, IUICulture ones included.
        /// </summary>
        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, System.Globalization.CultureInfo newCulture) {
            foreach (Control control in control1.Controls) {
                if (control is IUICulture)
                    (control as IUICulture).ChangeUICulture(newCulture);
                else {
                    try {
                        resources.ApplyResources(control, control.Name, newCulture);
                    } catch {
                    }
                }
                ChangeCulture(control, resources, newCulture);
            }
        }


        #endregion

        /// <summary>
        /// Layout stays suspended until ResumeUI, whose ResumeLayout call also performs any pending
        /// layout.
        /// </summary>
        public void SuspendUI() {
            this.SuspendLayout();
        }

        public void ResumeUI() {
            this.ResumeLayout();
        }


    }
}
