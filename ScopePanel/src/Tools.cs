/*
 * Builds a text-only tool strip whose buttons each forward a click to the ScopePanel container or
 * to the scope control in its trace widget, and exposes pass-through properties so outside code
 * can set each button's enabled and checked state. The constructor creates every button through
 * Add, so the order of those calls is the order on the strip. The click lambdas read ScopePanel
 * only when clicked, so it must be set before the user can press a button; a null value then
 * throws. Most toggle buttons never flip their own mark and change only through the matching
 * Checked property.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using ScopeGUI;

namespace ScopePanel
{
    /// <summary>
    /// The scope panel's tool bar: scope type, widget toggles, configuration and trace files, comments, image copy,
    /// FFT settings and the graph's tools. Each button hands its job to the scope panel or to its graph; the panel
    /// and the graph set the buttons' enabled and checked states.
    /// </summary>
    [ToolboxItem(false)]
    public class Tools : ToolStrip
    {
        /// <summary>
        /// Kept as fields so the pass-through properties and the click lambdas can reach each
        /// button after construction.
        /// </summary>
        private readonly ToolStripButton slowScope, fastScope, channel, trigger, settings, capture;
        private readonly ToolStripButton openConfig, saveConfig, saveAll, import, export, addComment, copyTrace, fftSettings;
        private readonly ToolStripButton switchFft, zoomArea, zoomIn, zoomOut, autoScale, pan, cursor, legend, deleteAllTrace;
        private readonly ToolStripButton traceDataPersisted;

        /// <summary>
        /// Each event starts with an empty delegate, so raising it from the lambdas never needs a
        /// null check, even with no subscribers.
        /// </summary>
        public event EventHandler<EventArgs> SlowScopeCheckedChangedEvent = delegate { };
        public event EventHandler<EventArgs> FastScopeCheckedChangedEvent = delegate { };
        public event EventHandler<EventArgs> SlowScopeClickEvent = delegate { };
        public event EventHandler<EventArgs> FastScopeClickEvent = delegate { };

        public Tools()
        {
            GripStyle = ToolStripGripStyle.Hidden;
            // The Slow and Fast clicks and check changes are re-raised with this tool strip as
            // sender rather than the button.
            slowScope = Add("Slow", (s, e) => SlowScopeClickEvent(this, e));
            fastScope = Add("Fast", (s, e) => FastScopeClickEvent(this, e));
            slowScope.CheckedChanged += (s, e) => SlowScopeCheckedChangedEvent(this, e);
            fastScope.CheckedChanged += (s, e) => FastScopeCheckedChangedEvent(this, e);
            Items.Add(new ToolStripSeparator());
            // The lambda captures the field and reads channel.Checked at click time, after the
            // constructor has assigned it. Checked is not changed here: an unchecked button passes
            // true, and the mark changes only through ChannelChecked.
            channel = Add("Channels", (s, e) => ScopePanel.ToggleWidget(WidgetType.Channel, !channel.Checked));
            trigger = Add("Trigger", (s, e) => ScopePanel.ToggleWidget(WidgetType.Trigger, !trigger.Checked));
            settings = Add("Settings", (s, e) => ScopePanel.ToggleWidget(WidgetType.Settings, !settings.Checked));
            capture = Add("Capture", (s, e) => ScopePanel.ToggleWidget(WidgetType.CaptureData, !capture.Checked));
            Items.Add(new ToolStripSeparator());
            openConfig = Add("Open", (s, e) => ScopePanel.OpenScopeConfiguration());
            saveConfig = Add("Save", (s, e) => ScopePanel.SaveScopeConfiguration());
            saveAll = Add("Save all", (s, e) => ScopePanel.SaveAll());
            import = Add("Import", (s, e) => ScopePanel.ImportScopeTrace());
            export = Add("Export", (s, e) => ScopePanel.ExportScopeTrace());
            addComment = Add("Comment", (s, e) => ScopePanel.AddTraceComment());
            copyTrace = Add("Copy", (s, e) => ScopePanel.SaveCopyTraceImage());
            fftSettings = Add("FFT settings", (s, e) => ScopePanel.GetFftConfiguration());
            traceDataPersisted = Add("Persist", (s, e) =>
            {
                // The mark is flipped first, so the call receives the new state: an unchecked
                // button becomes checked and passes true.
                traceDataPersisted.Checked = !traceDataPersisted.Checked;
                ScopePanel.SetTraceDataPersistanceState(traceDataPersisted.Checked);
            });
            Items.Add(new ToolStripSeparator());
            switchFft = Add("FFT", (s, e) =>
            {
                // This button also flips its own mark before the call is made.
                switchFft.Checked = !switchFft.Checked;
                ScopePanel.SwitchFFT(!switchFft.Checked);
            });
            zoomArea = Add("Zoom area", (s, e) => ScopePanel.TraceWidget.ScopeControl.ZoomArea());
            zoomIn = Add("Zoom in", (s, e) => ScopePanel.TraceWidget.ScopeControl.ZoomIn());
            zoomOut = Add("Zoom out", (s, e) => ScopePanel.TraceWidget.ScopeControl.ZoomOut());
            autoScale = Add("Auto scale", (s, e) => ScopePanel.TraceWidget.ScopeControl.AutoScale());
            // Like the widget toggles, these pass the opposite of the current mark without
            // changing it; PanChecked, CursorChecked and LegendChecked set the mark.
            pan = Add("Pan", (s, e) => ScopePanel.TraceWidget.ScopeControl.Pan(!pan.Checked));
            cursor = Add("Cursor", (s, e) => ScopePanel.TraceWidget.ScopeControl.ShowCursors(!cursor.Checked));
            legend = Add("Legend", (s, e) => ScopePanel.TraceWidget.ScopeControl.ShowLegend(!legend.Checked));
            deleteAllTrace = Add("Delete traces", (s, e) => ScopePanel.DeleteAllTraces());
        }

        /// <summary>
        /// Creates a text-only button, wires the click handler and appends it to Items, so buttons
        /// appear in call order among the separators added directly.
        /// </summary>
        private ToolStripButton Add(string text, EventHandler click)
        {
            ToolStripButton button = new ToolStripButton(text);
            button.DisplayStyle = ToolStripItemDisplayStyle.Text;
            button.Click += click;
            Items.Add(button);
            return button;
        }

        public ScopePanelContainer ScopePanel { get; set; }

        /// <summary>
        /// Setting a Checked value from code raises no Click, so it never calls back into the
        /// panel; SlowScopeChecked and FastScopeChecked do raise CheckedChanged when the value
        /// changes, and so their re-raised events.
        /// </summary>
        public bool SlowScopeChecked { get { return slowScope.Checked; } set { slowScope.Checked = value; } }
        public bool FastScopeChecked { get { return fastScope.Checked; } set { fastScope.Checked = value; } }
        public bool SlowScopeEnabled { get { return slowScope.Enabled; } set { slowScope.Enabled = value; } }
        public bool FastScopeEnabled { get { return fastScope.Enabled; } set { fastScope.Enabled = value; } }
        public bool ChannelChecked { get { return channel.Checked; } set { channel.Checked = value; } }
        public bool TriggerChecked { get { return trigger.Checked; } set { trigger.Checked = value; } }
        public bool SettingsChecked { get { return settings.Checked; } set { settings.Checked = value; } }
        public bool CaptureChecked { get { return capture.Checked; } set { capture.Checked = value; } }
        public bool CaptureEnabled { get { return capture.Enabled; } set { capture.Enabled = value; } }
        public bool OpenConfigEnabled { get { return openConfig.Enabled; } set { openConfig.Enabled = value; } }
        public bool SaveConfigEnabled { get { return saveConfig.Enabled; } set { saveConfig.Enabled = value; } }
        public bool SaveAllEnabled { get { return saveAll.Enabled; } set { saveAll.Enabled = value; } }
        public bool ImportEnabled { get { return import.Enabled; } set { import.Enabled = value; } }
        public bool ExportEnabled { get { return export.Enabled; } set { export.Enabled = value; } }
        public bool AddCommentEnabled { get { return addComment.Enabled; } set { addComment.Enabled = value; } }
        public bool CopyTraceEnabled { get { return copyTrace.Enabled; } set { copyTrace.Enabled = value; } }
        public bool FFTSettingsEnabled { get { return fftSettings.Enabled; } set { fftSettings.Enabled = value; } }
        public bool SwitchFftEnabled { get { return switchFft.Enabled; } set { switchFft.Enabled = value; } }
        public bool SwitchFftChecked { get { return switchFft.Checked; } set { switchFft.Checked = value; } }
        public bool ZooomAreaEnabled { get { return zoomArea.Enabled; } set { zoomArea.Enabled = value; } }
        public bool ZooomAreaChecked { get { return zoomArea.Checked; } set { zoomArea.Checked = value; } }
        public bool ZooomInEnabled { get { return zoomIn.Enabled; } set { zoomIn.Enabled = value; } }
        public bool ZooomOutEnabled { get { return zoomOut.Enabled; } set { zoomOut.Enabled = value; } }
        public bool AutoScaleEnabled { get { return autoScale.Enabled; } set { autoScale.Enabled = value; } }
        public bool PanEnabled { get { return pan.Enabled; } set { pan.Enabled = value; } }
        public bool PanChecked { get { return pan.Checked; } set { pan.Checked = value; } }
        public bool CursorEnabled { get { return cursor.Enabled; } set { cursor.Enabled = value; } }
        public bool CursorChecked { get { return cursor.Checked; } set { cursor.Checked = value; } }
        public bool LegendEnabled { get { return legend.Enabled; } set { legend.Enabled = value; } }
        public bool LegendChecked { get { return legend.Checked; } set { legend.Checked = value; } }
        public bool DeleteAllTraceEnabled { get { return deleteAllTrace.Enabled; } set { deleteAllTrace.Enabled = value; } }

        /// <summary>
        /// The trace-data persistence button is shown only for devices that keep trace data.
        /// </summary>
        public void SetToolBarButtonVisibility(bool traceDataPersistenceSupported)
        {
            // Hiding the button leaves its Checked state as it is.
            traceDataPersisted.Visible = traceDataPersistenceSupported;
        }

        public void InitializeTraceDataPersistedToolBarItem(bool isTraceDataPersisted)
        {
            // Sets only the mark; since no Click occurs, SetTraceDataPersistanceState is not
            // called, unlike on a user click.
            traceDataPersisted.Checked = isTraceDataPersisted;
        }
    }
}
