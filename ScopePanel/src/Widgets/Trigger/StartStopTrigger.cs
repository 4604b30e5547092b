/*
 * Hosts two TriggerControl instances, one for the start trigger and one for the stop trigger, each
 * docked in its own group box, and acts as a single facade over them. Supported types, delays and
 * filters, the loading flag and per-trigger selections are passed to both children. The children's
 * data, delay and filter events are relayed upward, tagged with StartStop.Start or StartStop.Stop,
 * except while IsLoading is true. Trigger_TriggerSelectedEvent keeps the selection between the two
 * mutually exclusive, and SelectedTrigger reports which one is active.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;
using GUILibraryInterfaces.Architecture;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.Services;
using Syncfusion.Windows.Forms;

namespace ScopePanel.Widgets.Trigger
{
    [ToolboxItem(false)]
    public sealed partial class StartStopTrigger : UserControl, IUICulture
    {
        public StartStopTrigger(ArchitectureLayer.Architecture.IKernel kernel, TriggerParameterInfo startParameter, TriggerParameterInfo stopParameter, DeviceScopeAttributeMapping scopeAttributeMapping, ScopeParameterManagerService parameterManagerService)
        {
            
            // InitializeComponent must run first because it creates grpStart and grpStop, which
            // receive the two child controls below.
            InitializeComponent();

            startTriggerParameter = startParameter;
            stopTriggerParameter = stopParameter;

            startTrigger = new TriggerControl(kernel, startTriggerParameter, scopeAttributeMapping, parameterManagerService);
            stopTrigger = new TriggerControl(kernel, stopTriggerParameter, scopeAttributeMapping, parameterManagerService);
            

            // These Names are compared in Trigger_TriggerSelectedEvent to tell the children apart,
            // so renaming one means changing that comparison too.
            startTrigger.Name = "startTrigger";
            startTrigger.Dock = DockStyle.Fill;
            startTrigger.TrigView = TriggerType.Expert;
            startTrigger.IsSelected = true;
            startTrigger.DrawConditionLine = false;
            startTrigger.ShowConditionPanel = false;

            stopTrigger.Name = "stopTrigger";
            stopTrigger.Dock = DockStyle.Fill;
            stopTrigger.TrigView = TriggerType.Expert;
            stopTrigger.IsSelected = false;
            stopTrigger.DrawConditionLine = false;
            stopTrigger.ShowConditionPanel = false;

            grpStart.Controls.Add(startTrigger);
            grpStop.Controls.Add(stopTrigger);
            
            // The start child is marked selected again after both children are parented, so it is
            // the selected one when construction ends.
            startTrigger.IsSelected = true;

            startTrigger.ScopeAttributeMapping = scopeAttributeMapping;
            stopTrigger.ScopeAttributeMapping = scopeAttributeMapping;


            // Handlers are attached only after all the setup above, so nothing the children raise
            // while being configured is relayed. The same selection handler serves both children.
            startTrigger.TriggerSelected += new EventHandler(Trigger_TriggerSelectedEvent);
            stopTrigger.TriggerSelected += new EventHandler(Trigger_TriggerSelectedEvent);
            startTrigger.TriggerDataChanged += new EventHandler<TriggerInfoUpdatedEventArgs>(startTrigger_TriggerDataChanged);
            stopTrigger.TriggerDataChanged += new EventHandler<TriggerInfoUpdatedEventArgs>(stopTrigger_TriggerDataChanged);

            startTrigger.TriggerControlDelayChanged += new EventHandler(startTrigger_TriggerControlDelayChanged);
            stopTrigger.TriggerControlDelayChanged += new EventHandler(stopTrigger_TriggerControlDelayChanged);

            startTrigger.TriggerControlFilterChanged += new EventHandler(startTrigger_TriggerControlFilterChanged);
            stopTrigger.TriggerControlFilterChanged += new EventHandler(stopTrigger_TriggerControlFilterChanged);


        }

        private void stopTrigger_TriggerControlDelayChanged(object sender, EventArgs e)
        {
            // Passes the stop child as sender and its current SelectedDelay in the event args.
            // TriggerDelayChanged and TriggerFilterChanged start with an empty delegate, so their
            // null checks pass unless the field is cleared inside this class.
            if (IsLoading == true) return;

            if (this.TriggerDelayChanged != null)
                this.TriggerDelayChanged(stopTrigger, new TriggerDelayEventArgs(StartStop.Stop, stopTrigger.SelectedDelay));

        }

        void startTrigger_TriggerControlDelayChanged(object sender, EventArgs e)
        {
            if (IsLoading == true) return;

            if (this.TriggerDelayChanged != null)
                this.TriggerDelayChanged(startTrigger, new TriggerDelayEventArgs(StartStop.Start, startTrigger.SelectedDelay));

        }

        void stopTrigger_TriggerControlFilterChanged(object sender, EventArgs e)
        {
            if (IsLoading == true) return;

            if (this.TriggerFilterChanged != null)
                this.TriggerFilterChanged(stopTrigger, new TriggerFilterEventArgs(StartStop.Stop, stopTrigger.SelectedFilter));
        }

        void startTrigger_TriggerControlFilterChanged(object sender, EventArgs e)
        {
            if (IsLoading == true) return;
            if (this.TriggerFilterChanged != null)
                this.TriggerFilterChanged(startTrigger, new TriggerFilterEventArgs(StartStop.Start, startTrigger.SelectedFilter));
        }

        #region Properties

        public List<EnumDataObject> SupportedTriggerType
        {
            get
            {
                return supportedTriggerType;
            }
            set
            {
                supportedTriggerType = value;
                // The same list instance is handed to both children, so both offer the same
                // trigger types; the delay and filter setters below do the same.
                startTrigger.SupportedTriggerTypes = supportedTriggerType;
                stopTrigger.SupportedTriggerTypes = supportedTriggerType;
            }
        }
        public List<RateDuration> SupportedTriggerFilter
        {
            set
            {
                supportedTriggerFilter = value;
                startTrigger.SupportedTriggerFilter = supportedTriggerFilter;
                stopTrigger.SupportedTriggerFilter = supportedTriggerFilter;
                
            }
            get
            {
                return supportedTriggerFilter;
            }
        }
        public List<RateDuration> SupportedTriggerDelay
        {
            get
            {
                return supportedTriggerDelay;
            }
            set
            {
                supportedTriggerDelay = value;
                startTrigger.SupportedTriggerDelay = supportedTriggerDelay;
                stopTrigger.SupportedTriggerDelay = supportedTriggerDelay;
            }
        }
        /// <summary>
        /// Gives callers direct access to the child controls, bypassing the fan-out properties of
        /// this class.
        /// </summary>
        public TriggerControl StartTriggerControl
        {
            get
            {
                return startTrigger;
            }
        }

        public TriggerControl StopTriggerControl
        {
            get
            {
                return stopTrigger;
            }
        }

        /// <summary>
        /// Gets or Sets the Start Trigger of the form.
        /// </summary>
        public TriggerParameterInfo StartTriggerParameter
        {
            get { return startTriggerParameter; }
            set
            {
                startTriggerParameter = value;
                // A null parameter is stored and returned by the getter but not passed to the
                // child, which keeps its previous parameter.
                if (startTriggerParameter != null)
                {
                    startTrigger.TriggerParameter = startTriggerParameter;
                }
            }
        }

        /// <summary>
        /// Gets or Sets the Stop Trigger of the form.
        /// </summary>
        public TriggerParameterInfo StopTriggerParameter
        {
            get { return stopTriggerParameter; }
            set
            {
                stopTriggerParameter = value;
                if (stopTriggerParameter != null)
                {
                    stopTrigger.TriggerParameter = stopTriggerParameter;
                    // Unlike the start setter, assigning a stop parameter also returns the stop
                    // child to the Expert view.
                    stopTrigger.TrigView = TriggerType.Expert;
                }
            }
        }

        /// <summary>
        /// Gets or sets the IsLoading i.e., the control is currently loading 
        /// the trigger parameters
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
            set
            {
                // Both children receive the same flag. The relay handlers here check this class's
                // own flag, so setting it true before bulk updates and false afterwards keeps
                // those updates from being reported upward.
                isLoading = value;
                startTrigger.IsLoading = isLoading;
                stopTrigger.IsLoading = isLoading;
            }
        }

        /// <summary>
        /// Gets the value of the selected trigger type.
        /// </summary>
        public StartStop SelectedTrigger
        {
            get
            {
                // Reports Stop whenever the start child is not selected, including when neither
                // child is selected.
                return (this.startTrigger.IsSelected == true) ? StartStop.Start : StartStop.Stop;
            }
        }

        /// <summary>
        /// Gets or sets the selected stop delay
        /// </summary>
        public double SelectedStopDelay
        {
            get
            {
                // Returns 0 if the stop child is absent; otherwise the value comes straight from
                // that child, as in the other delay and filter properties.
                return this.stopTrigger != null ? stopTrigger.SelectedDelay : 0;
            }
            set
            {
                if (this.stopTrigger != null)
                    stopTrigger.SelectedDelay = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected start filter
        /// </summary>
        public double SelectedStartFilter
        {

            get
            {
                return this.startTrigger != null ? startTrigger.SelectedFilter : 0;
            }
            set
            {
                if (this.startTrigger != null)
                    startTrigger.SelectedFilter = value;
            }
        }
        /// <summary>
        /// Gets or sets the selected filter of the stop trigger
        /// </summary>
        public double SelectedStopFilter
        {
            get
            {
                return this.stopTrigger != null ? stopTrigger.SelectedFilter : 0;
            }
            set
            {
                if (this.stopTrigger != null)
                    stopTrigger.SelectedFilter = value;
            }
        }

        /// <summary>
        /// Gets or sets the selected start delay
        /// </summary>
        public double SelectedStartDelay
        {
            get
            {
                return this.startTrigger != null ? startTrigger.SelectedDelay : 0;
            }
            set
            {

                if (this.startTrigger != null)
                    startTrigger.SelectedDelay = value;
            }
        }

        #endregion
        #region Public events

        /// <summary>
        /// the event handler when the trigger informations got updated
        /// </summary>
        public event EventHandler<TriggerInfoUpdatedEventArgs> TriggerDataChanged;

        /// <summary>
        /// Occurs when the delay of the start or stop trigger changed.
        /// </summary>
        public event EventHandler<TriggerDelayEventArgs> TriggerDelayChanged = delegate { };

        /// <summary>
        /// Occurs when the filter of the start or stop trigger changed.
        /// </summary>
        public event EventHandler<TriggerFilterEventArgs> TriggerFilterChanged = delegate { };


        #endregion
        void stopTrigger_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            // Unlike the delay and filter relays, this one passes this control as sender. It
            // writes Type into the child's own args object rather than a copy, so the tag stays on
            // that object. TriggerDataChanged has no empty default handler, so this null check
            // prevents a NullReferenceException when nobody subscribes.
            if (IsLoading == true) return;

            if (this.TriggerDataChanged != null)
            {
                e.Type = StartStop.Stop;
                this.TriggerDataChanged(this, e);
            }
        }

        void startTrigger_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            if (IsLoading == true) return;

            if (this.TriggerDataChanged != null)
            {
                e.Type = StartStop.Start;
                this.TriggerDataChanged(this, e);
            }
        }

        #region Private Methods

        /// <summary>
        /// Handles TriggerEnabled event from DelayAndFilter Control
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Trigger_TriggerEnabled(object sender, EventArgs e)
        {
            // Copies the sender's Enable state to the other child. A sender named "Start" updates
            // the stop child, a sender with any other name updates the start child, and senders
            // that are not a TriggerControl are ignored.
            TriggerControl triggerControl = sender as TriggerControl;
            if (triggerControl != null)
            {
                if (triggerControl.Name.Equals("Start"))
                {
                    stopTrigger.Enable = triggerControl.Enable;
                }
                else
                {
                    startTrigger.Enable = triggerControl.Enable;
                }
            }
        }

        private void Trigger_TriggerSelectedEvent(object sender, EventArgs e)
        {
            // Keeps exactly one child selected. A sender named "startTrigger" selects start and
            // deselects stop, any other TriggerControl sender does the reverse, and other senders
            // change nothing.
            TriggerControl triggerControl = sender as TriggerControl;
            if (triggerControl != null)
            {
                if (triggerControl.Name.Equals("startTrigger"))
                {
                    startTrigger.IsSelected = true;
                    stopTrigger.IsSelected = false;
                }
                else
                {
                    startTrigger.IsSelected = false;
                    stopTrigger.IsSelected = true;
                }
            }
        }
        #endregion



        #region Variables

        private bool isLoading;

        private TriggerParameterInfo startTriggerParameter;
        private TriggerParameterInfo stopTriggerParameter;

        private TriggerControl startTrigger;
        private TriggerControl stopTrigger;

        private List<RateDuration> supportedTriggerDelay;
        private List<RateDuration> supportedTriggerFilter;
        private List<EnumDataObject> supportedTriggerType;
        #endregion


        #region IUICulture Members

        public void ChangeUICulture(CultureInfo newCulture)
        {
            // Resources come from StartStopTrigger's own resource file. The only direct child is
            // tableLayoutPanel1, so the group boxes and the trigger controls inside them are
            // reached through ChangeCulture. The "$this" entries are applied after all children.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StartStopTrigger));
            // cascade to all child controls.
            foreach (Control control in this.Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                if (control is IUICulture)
                    (control as IUICulture).ChangeUICulture(newCulture);
                ChangeCulture(control, resources, newCulture);
            }
            resources.ApplyResources(this, "$this", newCulture);
            
        }

        /// <summary>
        /// Walks every descendant of control1. A child that implements IUICulture localizes itself,
        /// and any other child gets this control's resources with errors swallowed. Recursion
        /// continues into every child regardless.
        /// </summary>
        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                    (control as IUICulture).ChangeUICulture(newCulture);
                else
                {
                    try
                    {
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch { }
                }
                ChangeCulture(control, resources, newCulture);
            }
        }

        #endregion
        #region "IUICulture Members"
        /// <summary>
        /// Suspends layout of this control only, not of its children; it is balanced by ResumeUI.
        /// </summary>
        public void SuspendUI() {
            this.SuspendLayout();
        }

        public void ResumeUI() {

            this.ResumeLayout();

        }
        #endregion

        /// <summary>
        /// Asks the start child and then the stop child to load their parameter info. Any data,
        /// delay or filter events they raise meanwhile are relayed unless IsLoading is set.
        /// </summary>
        public void LoadParameterInfo()
        {
            startTrigger.LoadParameterInfo();
            stopTrigger.LoadParameterInfo();
        }
        
    }
}
