/*
 * Hosts three lists of parameter controls (monitoring, input/output terminals and editable
 * settings) and keeps them in step with a presenter through string-keyed requests.
 * CreateHMIPresenter must run before BuildLayout, because BuildLayout's Initialize clears the old
 * controls, reads the observer flag and asks the presenter for the parameters to show. After that,
 * the add buttons open a selection dialog through the function manager and append the controls the
 * presenter returns. Values pushed from other threads enter through SetControlValue and are
 * marshalled onto the UI thread, where controls are found by their Name. Setting controls share
 * the currentParameter and previousSettingControlInfo state, which decides when a safety warning
 * must be confirmed before entry.
 */
namespace Operate.HMI
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Threading;
    using System.Windows.Forms;
    using Operate.Common;
    using Operate.HMI.Properties;
    using Operate.HMIControls;
    using static GUILibraryInterfaces.Common.PropertyModel;
    using GUILibraryInterfaces.FunctionalPanel;
    using GUILibraryInterfaces.UIPresenter;
    using RENLAVO.FM.Architecture;
    using RENLAVO.FM.Architecture.SafetyParams;

    /// <summary>
    /// Represents the Operate panel functional component containing settings, monitoring, status bar, and input/output components.
    /// </summary>
    public class OperatePanel : FunctionalPanel
    {
        #region Constants

        /// <summary>
        /// Dialog identifiers handed to the function manager, which uses them to pick the dialog it
        /// opens.
        /// </summary>
        private static class DialogIds
        {
            public const string ParameterSelection = "Operate.ParamSelectionDialog";
            public const string SafetyWarning = "SafetyWarningDialogId";
        }

        #endregion

        #region Delegates

        /// <summary>
        /// These signatures match the update methods so that instances can be passed to BeginInvoke
        /// together with an argument array.
        /// </summary>
        private delegate void UpdateIOParameterControlDelegate(IOParamControlInfo controlInfo);

        private delegate void UpdateParameterControlDelegate(ParamControlInfo controlInfo);

        private delegate void UpdateSettingParameterControlDelegate(SettingParamControlInfo controlInfo);

        private delegate void UpdateMonitoringStatusLabel(bool status);

        #endregion

        #region Delegate objects

        /// <summary>
        /// Each of these is built once in the constructor, so every cross-thread update reuses the
        /// same delegate instead of creating one per call.
        /// </summary>
        private readonly UpdateSettingParameterControlDelegate updateSettingParameterControlDelegate;

        private readonly UpdateParameterControlDelegate updateMonitoringParameterControlDelegate;

        private readonly UpdateIOParameterControlDelegate updateIOParameterControlDelegate;

        private UpdateMonitoringStatusLabel updateMonitoringStatusLabelDelegate;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the code of the setting control entered last. Empty means no parameter is current,
        /// and Cancel in the safety dialog sets it to null; IsNullOrEmpty treats both the same way
        /// in OnSettingControl_Enter.
        /// </summary>
        private string currentParameter = string.Empty;

        /// <summary>
        /// Contains all supported setting parameter codes.
        /// </summary>
        private IList<string> supportedSettingParameters;
        /// <summary>
        /// Codes offered as choices by the monitoring selection dialog. The field is null when the
        /// presenter's answer is not an IList&lt;string&gt;.
        /// </summary>
        private IList<string> supportedMonitoringParameters;

        /// <summary>
        /// HMI presenter interface facilitating UI-BLL interactions.
        /// </summary>
        private OperateHMIPresenter hmiPresenter;

        /// <summary>
        /// Stays null until Initialize has run for the first time. It shows both the parameter
        /// selection dialog and the safety warning dialog.
        /// </summary>
        private FunctionsManagerBrick functionManager;

        /// <summary>
        /// A value indicating whether the user is Observer or not.
        /// </summary>
        private bool userIsObserver;

        /// <summary>
        /// A value indicating whether the layout is destroyed.
        /// </summary>
        private bool layoutDestroyed;

        /// <summary>
        /// The one instance is reused for the panel's whole life and only its fields change. Code
        /// holds the setting code that was last left, and SafetyValidated records whether the
        /// warning for the current entry was confirmed with Ok. Unload, DestroyLayout, control
        /// removal and every validation reset it.
        /// </summary>
        private readonly SettingParamControlInfo previousSettingControlInfo;

        #endregion

        #region Designer fields

        /// <summary>
        /// splitContainerOperate puts the monitoring/IO split in its first pane and the settings
        /// group in its second. The add buttons and flow panels are internal, so other code in the
        /// assembly can reach them.
        /// </summary>
        private SplitContainer splitContainerOperate;
        private SplitContainer splitContainerOperateMonitoringIO;
        private GroupBox grpMonitoring;
        private Panel pnlAddMonitoringParameter;
        internal Button btnAddMonitoringParameter;
        internal FlowLayoutPanel flowLayoutPanelMonitoring;
        private GroupBox grpIO;
        internal FlowLayoutPanel flowLayoutPanelIO;
        private GroupBox grpSettings;
        private Panel pnlAddSettingParameter;
        internal Button btnAddSettingParameter;
        internal FlowLayoutPanel flowLayoutPanelSettings;
        private Panel pnlMonitoring;
        private Panel pnlSettings;
        private Label lblMonitoringStatus;
        private Label lblSettingsStatus;

        /// <summary>
        /// InitializeComponent never assigns this container, so the check in Dispose finds it null.
        /// </summary>
        private IContainer components = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="OperatePanel"/> class.
        /// </summary>
        public OperatePanel()
        {
            // The controls have to exist before the delegates below can point at handlers that use
            // them.
            this.InitializeComponent();

            this.updateSettingParameterControlDelegate = new UpdateSettingParameterControlDelegate(this.UpdateSettingControl);
            this.updateMonitoringParameterControlDelegate = new UpdateParameterControlDelegate(this.UpdateMonitoringControl);
            this.updateIOParameterControlDelegate = new UpdateIOParameterControlDelegate(this.UpdateIOControl);
            this.updateMonitoringStatusLabelDelegate = new UpdateMonitoringStatusLabel(this.UpdateMonitoringLabelStatus);
            // This is the only place the shared safety-state object is created; the field is
            // readonly, so later resets change its fields in place.
            this.previousSettingControlInfo = new SettingParamControlInfo();
        }

        #endregion

        #region Overrides

        public override HMIPresenter CreateHMIPresenter(string id)
        {
            // The presenter is created once and reused; later calls ignore the id argument.
            return this.hmiPresenter ?? (this.hmiPresenter = new OperateHMIPresenter(id, this));
        }

        /// <summary>
        /// Unload and DestroyLayout share the same reset, guarded by layoutDestroyed so
        /// notifications are unlinked only once even when both are called.
        /// </summary>
        public override void Unload()
        {
            if (!this.layoutDestroyed)
            {
                // The presenter is asked to drop every notification before the flag is set, so a
                // second call, such as DestroyLayout after Unload, does not send the request
                // again.
                this.UnlinkAllControls();
                this.layoutDestroyed = true;
                // Clearing the current parameter and the safety state means the first setting
                // control entered after the next BuildLayout is treated as a new parameter and
                // prompts again.
                this.currentParameter = string.Empty;
                this.previousSettingControlInfo.Code = string.Empty;
                this.previousSettingControlInfo.SafetyValidated = false;
            }

            // The base unload runs whether or not the reset above took place.
            base.Unload();
        }

        public override void DestroyLayout()
        {
            if (!this.layoutDestroyed)
            {
                this.UnlinkAllControls();
                this.layoutDestroyed = true;
                this.currentParameter = string.Empty;
                this.previousSettingControlInfo.Code = string.Empty;
                this.previousSettingControlInfo.SafetyValidated = false;
            }

            // As in Unload, base teardown runs even when the layout was already marked destroyed.
            base.DestroyLayout();
        }

        public override void BuildLayout(string context)
        {
            // Initialize needs the presenter created by CreateHMIPresenter before BuildLayout
            // runs.
            base.BuildLayout(context);
            this.Initialize();
            // The flag is cleared only after Initialize finishes, so the next Unload or
            // DestroyLayout unlinks again. If Initialize throws, the flag keeps its earlier value.
            this.layoutDestroyed = false;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Localization runs after base loading so these texts override those applied from
            // resources.
            this.UpdateRefreshInfoLabelsLocalization(Thread.CurrentThread.CurrentUICulture);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Routes one pushed value by its runtime type: setting info, then IO info, then a
        /// synchronization status array, and anything else is treated as monitoring info.
        /// </summary>
        public void SetControlValue(object newValue)
        {
            SettingParamControlInfo settingParameterControlInfo;
            IOParamControlInfo ioControlInfo;
            // syncStatus is computed here but consulted only after both control-info type checks
            // have failed.
            string[] syncStatus = newValue as string[];

            // Every branch calls an update method that checks InvokeRequired itself, so callers on
            // worker threads need not marshal.
            if ((settingParameterControlInfo = newValue as SettingParamControlInfo) != null)
            {
                this.UpdateSettingControl(settingParameterControlInfo);
            }
            else if ((ioControlInfo = newValue as IOParamControlInfo) != null)
            {
                this.UpdateIOControl(ioControlInfo);
            }
            else if (syncStatus != null && syncStatus[0].Equals("SynchronizedStatus"))
            {
                if (syncStatus[1].Equals("YES"))
                {
                    this.UpdateMonitoringLabelStatus(true);
                    this.UpdateSettingsLabelStatus(true, syncStatus[2]);
                }
                else
                {
                    this.UpdateMonitoringLabelStatus(false);
                    this.UpdateSettingsLabelStatus(false, "");
                }
            }
            else
            {
                // A value that is not a ParamControlInfo arrives here as null, and
                // UpdateMonitoringControl then dereferences it.
                this.UpdateMonitoringControl(newValue as ParamControlInfo);
            }
        }

        public void SetSyncStatus(object newValue)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => this.SetSyncStatus(newValue)));
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-posts itself with BeginInvoke and returns at once,
        /// so the label is written only on the UI thread and after the caller has moved on.
        /// </summary>
        public void SetRefreshStatus(object newValue)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => this.SetRefreshStatus(newValue)));
            }
            else
            {
                string timeStamp = newValue as string;
                // Resources.Refresh_TimeStamp is a format string whose {0} receives the timestamp;
                // a non-string value gives a null argument.
                this.lblSettingsStatus.Text = string.Format(Resources.Refresh_TimeStamp, timeStamp);
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The order is fixed: old setting and monitoring controls are removed first so a rebuild
        /// does not duplicate them, and the presenter is told to initialize before it is queried.
        /// The observer flag is read before any panel is built.
        /// </summary>
        private void Initialize()
        {
            this.ClearParameterControls();
            this.hmiPresenter.SendPerformActionRequest("Initialize", null);
            object result = this.hmiPresenter.SendGetInfoRequest("UserIsObserver");
            // The assignment inside the condition stores the observer flag; a non-bool result
            // leaves it at its previous value.
            if (result is bool && (this.userIsObserver = (bool)result))
            {
                this.btnAddMonitoringParameter.Enabled = false;
                this.btnAddSettingParameter.Enabled = false;
            }

            // The panel builders read userIsObserver to disable editing and removal, which is why
            // the observer query has to come before them.
            this.InitializeMonitoringPanel();
            this.InitializeSettingPanel();
            this.InitializeIOPanel();

            // The function manager is looked up after the panels are built;
            // ShowParameterSelectionDialog returns an empty list while it is still null.
            this.functionManager = this.kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(this.kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
        }

        private void InitializeMonitoringPanel()
        {
            // When the answer is null or not a list of ParamControlInfo, the panel stays empty,
            // but the supported codes are still fetched below.
            IList<ParamControlInfo> monitoringParameters = this.hmiPresenter.SendGetInfoRequest("GetCurrentMonitoringParameters") as IList<ParamControlInfo>;
            if (monitoringParameters != null)
            {
                // The controls are built first and then added as one batch.
                Control[] monitoringControls = this.GetMonitoringControlsToAdd(monitoringParameters);

                // Layout is suspended while adding the batch so the flow panel arranges the
                // controls once.
                this.flowLayoutPanelMonitoring.SuspendLayout();
                this.flowLayoutPanelMonitoring.Controls.AddRange(monitoringControls);
                this.flowLayoutPanelMonitoring.ResumeLayout(false);
                this.flowLayoutPanelMonitoring.PerformLayout();
            }

            // Get all supported parameter groups
            this.supportedMonitoringParameters = this.hmiPresenter.SendGetInfoRequest("GetSupportedMonitoringParameters") as IList<string>;
        }

        private void InitializeSettingPanel()
        {
            // Works like the monitoring panel, with SettingParamControlInfo entries and the
            // settings flow panel.
            IList<SettingParamControlInfo> settingParameters = this.hmiPresenter.SendGetInfoRequest("GetCurrentSettingParameters") as IList<SettingParamControlInfo>;
            if (settingParameters != null)
            {
                Control[] settingControls = this.GetSettingControlsToAdd(settingParameters);

                this.flowLayoutPanelSettings.SuspendLayout();
                this.flowLayoutPanelSettings.Controls.AddRange(settingControls);
                this.flowLayoutPanelSettings.ResumeLayout(false);
                this.flowLayoutPanelSettings.PerformLayout();
            }

            // Get all supported parameter groups
            this.supportedSettingParameters = this.hmiPresenter.SendGetInfoRequest("GetSupportedSettingParameters") as IList<string>;
        }

        private void InitializeIOPanel()
        {
            // ClearParameterControls does not empty the IO panel, so on a rebuild AddIOControl
            // skips every id that is already shown instead of adding it again.
            IList<IOParamControlInfo> ioParameters = this.hmiPresenter.SendGetInfoRequest("GetCurrentInputOutputTerminalParameters") as IList<IOParamControlInfo>;
            if (ioParameters != null)
            {
                this.SuspendLayout();
                foreach (IOParamControlInfo controlInfo in ioParameters)
                {
                    this.AddIOControl(controlInfo);
                }

                this.ResumeLayout(false);
                this.PerformLayout();
            }
        }

        /// <summary>
        /// Sets e.Cancel to keep focus out of a setting control. Worked trace: entering P1 with
        /// nothing current stores "" as the previous code, makes P1 current and prompts; Ok marks
        /// the entry validated. Entering P2 next stores P1, clears the validation, makes P2 current
        /// and prompts for P2. Entering P2 again while it is still current skips the whole check.
        /// </summary>
        private void OnSettingControl_Enter(object sender, CancelEventArgs e)
        {
            SettingParameterControl settingControl = sender as SettingParameterControl;
            // Controls without a code are never checked and never become the current parameter.
            if (settingControl != null && !string.IsNullOrEmpty(settingControl.Code))
            {
                // The safety check runs only when focus moves to a different parameter code;
                // re-entering the same control does not re-prompt.
                if (string.IsNullOrEmpty(this.currentParameter) || !string.Equals(this.currentParameter, settingControl.Code))
                {
                    // The code being left becomes the previous one, and its confirmation is
                    // dropped so returning to it later asks again.
                    this.previousSettingControlInfo.Code = this.currentParameter;
                    if (!string.IsNullOrEmpty(this.previousSettingControlInfo.Code))
                    {
                        this.previousSettingControlInfo.SafetyValidated = false;
                    }

                    this.currentParameter = settingControl.Code;

                    SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code };
                    // The presenter is asked for a message on every change of code. The result is
                    // read as [unused, content, authorization level, title array]; element 0 is
                    // never read.
                    object result = this.hmiPresenter.SendPerformActionRequest("GetSafetyMessage", controlInfo);
                    object[] safetyMessageArg;
                    // The safety message is only acted on when it is a four-element array; any
                    // other result lets the user enter the control without a prompt.
                    if (!this.previousSettingControlInfo.SafetyValidated &&
                        result != null &&
                        (safetyMessageArg = result as object[]) != null &&
                        safetyMessageArg.Length == 4)
                    {
                        // ToString is called on elements 1 and 2 and on the three title elements,
                        // so a null in any of them throws.
                        string content = safetyMessageArg[1].ToString();
                        string authLevelToken = safetyMessageArg[2].ToString();
                        object[] contextTitle = safetyMessageArg[3] as object[];
                        object[] titleArgsToken = contextTitle;
                        // The fourth element must itself be a three-element array of margin,
                        // context and safety type; otherwise no dialog is shown.
                        if (contextTitle != null && titleArgsToken.Length == 3)
                        {
                            string margin = titleArgsToken[0].ToString();
                            string contextToken = titleArgsToken[1].ToString();
                            // Enum.Parse throws if the third title element is not a name or number
                            // of eSafetyType.
                            eSafetyType safetyCategory = (eSafetyType)Enum.Parse(typeof(eSafetyType), titleArgsToken[2].ToString());

                            // The warning is always offered with Ok and Cancel buttons, and the
                            // last argument is passed as an empty string.
                            SafetyParams safetyParams = new SafetyParams(safetyCategory, contextToken, ePopupButtonType.OkCancel, authLevelToken, content, margin, string.Empty);
                            // The dialog blocks until the user answers; its first result element,
                            // when it is an int, is compared with the dialog result values to
                            // decide whether entry is allowed.
                            object[] dialogResult = this.functionManager.DisplayComplexDialogBoxNoBorder(DialogIds.SafetyWarning, new object[] { safetyParams });
                            // A result that is empty or not an int, or an int that is neither
                            // Cancel nor Ok, lets the entry go ahead with SafetyValidated left as
                            // it was, which is false after a change of code.
                            if (dialogResult != null && dialogResult.Length > 0 && dialogResult[0] is int)
                            {
                                int diaologButtonValue = (int)dialogResult[0];
                                // Cancel clears the current parameter and cancels the Enter event,
                                // so focus does not move into the control and the warning is shown
                                // again on the next attempt.
                                if (diaologButtonValue == (int)Dialog.eDialogResult.Cancel)
                                {
                                    this.previousSettingControlInfo.SafetyValidated = false;
                                    this.currentParameter = null;
                                    e.Cancel = true;
                                }
                                else if (diaologButtonValue == (int)Dialog.eDialogResult.Ok)
                                {
                                    // Ok marks the confirmation as given, so re-entering the same
                                    // parameter does not ask again until another control is
                                    // entered, the value is validated or the layout is reset.
                                    this.previousSettingControlInfo.SafetyValidated = true;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When a setting control gets focus, its shown value is replaced by the presenter's
        /// edit-mode value, so the user edits that form and not the displayed one.
        /// </summary>
        private void OnSettingControl_GotFocus(object sender, EventArgs e)
        {
            SettingParameterControl settingControl;
            if ((settingControl = sender as SettingParameterControl) != null)
            {
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code };
                settingControl.Value = this.hmiPresenter.SendPerformActionRequest("GetEditModeValue", controlInfo);
            }
        }

        private void OnSettingControl_Validated(object sender, EventArgs e)
        {
            SettingParameterControl settingControl;
            if ((settingControl = sender as SettingParameterControl) != null)
            {
                // The current value is sent as a string, with null becoming empty.
                // ValueControlType is included so the presenter can read the string according to
                // the kind of control.
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code, ValueControlType = settingControl.ValueControlType, Value = settingControl.Value == null ? string.Empty : settingControl.Value.ToString() };

                // Both flags start false, so a validation caused by losing focus writes the edit
                // value with changeValue false.
                bool changeValue = false;
                bool restorePreviouslyValidatedValue = false;
                KeyEventArgs keyTriggeredValidation;

                // Only key-driven validation carries a KeyEventArgs: Return commits the value,
                // Escape restores the last validated value, and any other validation writes the
                // edit value without committing it.
                if ((keyTriggeredValidation = e as KeyEventArgs) != null)
                {
                    switch (keyTriggeredValidation.KeyCode)
                    {
                        case Keys.Return:
                            changeValue = true;
                            break;
                        case Keys.Escape:
                            restorePreviouslyValidatedValue = true;
                            break;
                    }
                }

                // Every validation, whether by Return, Escape or focus loss, clears the safety
                // confirmation so the next entry is prompted again.
                this.previousSettingControlInfo.SafetyValidated = false;
                if (restorePreviouslyValidatedValue)
                {
                    // On Escape this handler does not replace the control's value.
                    this.hmiPresenter.SendSetInfoRequest("RestorePreviouslyValidatedNumericValue", controlInfo);
                }
                else
                {
                    // The presenter returns the value to display, which replaces what the user
                    // typed.
                    settingControl.Value = this.hmiPresenter.SendPerformActionRequest("WriteEditModeValue", new object[] { controlInfo, changeValue });
                }
            }
        }

        /// <summary>
        /// The control's value is sent as a string, and the presenter's answer becomes the new
        /// display, so the step size and limits come from the presenter.
        /// </summary>
        private void OnSettingControl_NumericIncremented(object sender, EventArgs<string> e)
        {
            SettingParameterControl settingControl;
            if ((settingControl = sender as SettingParameterControl) != null)
            {
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code, Value = settingControl.Value == null ? string.Empty : settingControl.Value.ToString() };
                settingControl.Value = this.hmiPresenter.SendPerformActionRequest("GetIncrementedEditModeValue", controlInfo);
            }
        }

        /// <summary>
        /// Mirrors the increment handler but asks for the decremented value.
        /// </summary>
        private void OnSettingControl_NumericDecremented(object sender, EventArgs<string> e)
        {
            SettingParameterControl settingControl;
            if ((settingControl = sender as SettingParameterControl) != null)
            {
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code, Value = settingControl.Value == null ? string.Empty : settingControl.Value.ToString() };
                settingControl.Value = this.hmiPresenter.SendPerformActionRequest("GetDecrementedEditModeValue", controlInfo);
            }
        }

        /// <summary>
        /// Forwards the control's current NumericNotValidated flag under its code. Nothing is
        /// returned or displayed.
        /// </summary>
        private void OnSettingControl_NumericNotValidatedChanged(object sender, EventArgs e)
        {
            SettingParameterControl settingControl;
            if ((settingControl = sender as SettingParameterControl) != null)
            {
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Code = settingControl.Code, ControlNotValidated = settingControl.NumericNotValidated };
                this.hmiPresenter.SendSetInfoRequest("MarkParameterValidatedStatusChanged", controlInfo);
            }
        }

        private void OnSettingControl_Removed(object sender, EventArgs e)
        {
            // A sender that is not a setting control is ignored by RemoveSettingControl, but the
            // safety state below is reset anyway.
            this.RemoveSettingControl(sender as SettingParameterControl);

            // After a removal no parameter is current, so entering any control afterwards checks
            // for a safety message again.
            this.currentParameter = string.Empty;
            this.previousSettingControlInfo.Code = string.Empty;
            this.previousSettingControlInfo.SafetyValidated = false;
        }

        /// <summary>
        /// Removing a monitoring control touches no safety state, since only setting controls
        /// prompt.
        /// </summary>
        private void OnMonitoringControl_Removed(object sender, EventArgs e)
        {
            this.RemoveMonitoringControl(sender as MonitoringParameterControl);
        }

        #region Parameter addition

        /// <summary>
        /// Adds a new setting parameter control.
        /// </summary>
        private void OnAddSettingControlClick(object sender, EventArgs e)
        {
            // The list of parameters already shown is built from the panel's own controls, not
            // from the presenter.
            List<string> currentSettingParameters = new List<string>(this.flowLayoutPanelSettings.Controls.Count);
            foreach (object control in this.flowLayoutPanelSettings.Controls)
            {
                SettingParameterControl settingControl = control as SettingParameterControl;
                if (settingControl != null)
                {
                    if (string.IsNullOrEmpty(settingControl.LongLabel))
                    {
                        currentSettingParameters.Add(settingControl.Code);
                    }
                    else
                    {
                        // Current parameters are listed as "Code : LongLabel" when a label exists,
                        // e.g. "P1 : Speed", matching what the selection dialog compares against.
                        currentSettingParameters.Add(string.Format(CultureInfo.InvariantCulture, "{0} : {1}", settingControl.Code, settingControl.LongLabel));
                    }
                }
            }

            // ShowParameterSelectionDialog never returns null, so the presenter always receives a
            // list, possibly empty.
            IList<string> parametersToAdd = this.ShowParameterSelectionDialog(this.supportedSettingParameters, currentSettingParameters);

            // The selected codes go to the presenter, which returns the info for the controls to
            // create; an empty selection still makes the request.
            IList<SettingParamControlInfo> settingControlsInfo = this.hmiPresenter.SendPerformActionRequest("AddSettingParameters", parametersToAdd) as IList<SettingParamControlInfo>;
            // Returned controls are appended after the existing ones. This handler does not check
            // for duplicates.
            if (settingControlsInfo != null)
            {
                Control[] controlsToAdd = this.GetSettingControlsToAdd(settingControlsInfo);

                this.flowLayoutPanelSettings.SuspendLayout();
                this.flowLayoutPanelSettings.Controls.AddRange(controlsToAdd);
                this.flowLayoutPanelSettings.ResumeLayout(false);
                this.flowLayoutPanelSettings.PerformLayout();
            }
        }

        /// <summary>
        /// Adds a new monitoring parameter control.
        /// </summary>
        private void OnAddMonitoringControlClick(object sender, EventArgs e)
        {
            // Builds the current list in the same "Code : LongLabel" form as the settings handler,
            // so both dialogs compare entries the same way.
            List<string> currentMonitoringParameters = new List<string>(this.flowLayoutPanelMonitoring.Controls.Count);
            foreach (object control in this.flowLayoutPanelMonitoring.Controls)
            {
                MonitoringParameterControl monitoringControl = control as MonitoringParameterControl;
                if (monitoringControl != null)
                {
                    if (string.IsNullOrEmpty(monitoringControl.LongLabel))
                    {
                        currentMonitoringParameters.Add(monitoringControl.Code);
                    }
                    else
                    {
                        currentMonitoringParameters.Add(string.Format(CultureInfo.InvariantCulture, "{0} : {1}", monitoringControl.Code, monitoringControl.LongLabel));
                    }
                }
            }

            IList<string> parametersToAdd = this.ShowParameterSelectionDialog(this.supportedMonitoringParameters, currentMonitoringParameters);

            // The monitoring answer is read as ParamControlInfo entries, which produce read-only
            // controls with a remove button.
            IList<ParamControlInfo> monitoringControlsInfo = this.hmiPresenter.SendPerformActionRequest("AddMonitoringParameters", parametersToAdd) as IList<ParamControlInfo>;
            if (monitoringControlsInfo != null)
            {
                Control[] controlsToAdd = this.GetMonitoringControlsToAdd(monitoringControlsInfo);

                this.flowLayoutPanelMonitoring.SuspendLayout();
                this.flowLayoutPanelMonitoring.Controls.AddRange(controlsToAdd);
                this.flowLayoutPanelMonitoring.ResumeLayout(false);
                this.flowLayoutPanelMonitoring.PerformLayout();
            }
        }

        #endregion
        #endregion

        #region Helper methods

        /// <summary>
        /// Marshals with Invoke, not BeginInvoke, so the calling thread waits until the label has
        /// changed.
        /// </summary>
        private void UpdateMonitoringLabelStatus(bool status)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { this.UpdateMonitoringRefreshLabelVisibility(status); }));
            }
        }

        /// <summary>
        /// Like the monitoring version, it uses a blocking Invoke and passes the timestamp to the
        /// UI thread along with the flag.
        /// </summary>
        private void UpdateSettingsLabelStatus(bool status, string timeStamp)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => { this.UpdateSettingsRefreshLabelVisibility(status, timeStamp); }));
            }
        }

        /// <summary>
        /// Runs on the UI thread. The label text is built for that thread's UI culture, and
        /// Invalidate asks for a repaint.
        /// </summary>
        private void UpdateSettingsRefreshLabelVisibility(bool status, string timeStamp)
        {
            this.lblSettingsStatus.Visible = status;
            // getlblSettingsStatusString also writes the label itself, so the same string is
            // assigned twice.
            this.lblSettingsStatus.Text = this.getlblSettingsStatusString(Thread.CurrentThread.CurrentUICulture, timeStamp);
            this.lblSettingsStatus.Invalidate();
        }

        /// <summary>
        /// Only visibility changes here; the monitoring text is set once, when the panel loads.
        /// </summary>
        private void UpdateMonitoringRefreshLabelVisibility(bool status)
        {
            this.lblMonitoringStatus.Visible = status;
            this.lblMonitoringStatus.Invalidate();
        }
        /// <summary>
        /// Chooses the text by exact IETF tag; any other culture, including a neutral one such as
        /// "fr", falls back to English. The timestamp is appended directly after the colon.
        /// </summary>
        private string getlblSettingsStatusString(CultureInfo currentCulture, string timeStamp)
        {
            string strSettingsStatus;

            // Example: under en-US with timeStamp "10:15:30" the result is the English prefix
            // followed directly by "10:15:30". A null timestamp is concatenated as empty and
            // leaves just the prefix.
            if (currentCulture.IetfLanguageTag == "en-US")
            {
                this.lblSettingsStatus.Text = strSettingsStatus = "Values are refreshed manually. Last refresh time-stamp :"
                            + timeStamp;
                return strSettingsStatus;
            }
            else if (currentCulture.IetfLanguageTag == "it-IT")
            {
                this.lblSettingsStatus.Text = strSettingsStatus = "I valori sono aggiornati manualmente. Ultima data di aggiornamento:"
                            + timeStamp;
                return strSettingsStatus;
            }
            else if (currentCulture.IetfLanguageTag == "fr-FR")
            {
                this.lblSettingsStatus.Text = strSettingsStatus = "Les valeurs sont rafraîchies manuellement. Dernière date de rafraîchissement:"
                            + timeStamp;
                return strSettingsStatus;
            }
            else if (currentCulture.IetfLanguageTag == "de-DE")
            {
                this.lblSettingsStatus.Text = strSettingsStatus = "Die Daten werden manuell aktualisiert. Letztes Aktualisierungsdatum :"
                + timeStamp;
                return strSettingsStatus;
            }
            else if (currentCulture.IetfLanguageTag == "es-ES")
            {
                this.lblSettingsStatus.Text = strSettingsStatus = "Los valores se actualizan manualmente. Última fecha de actualización:"
                + timeStamp;
                return strSettingsStatus;
            }
            else
            {
                // Cultures such as en-GB or fr-CA match no tag above and also get this English
                // text.
                this.lblSettingsStatus.Text = strSettingsStatus = "Values are refreshed manually. Last refresh time-stamp :"
                                      + timeStamp;
                return strSettingsStatus;
            }
        }

        /// <summary>
        /// Returns an empty list when the function manager is missing or the dialog result lacks a
        /// List&lt;string&gt; in its first nested element, so callers always get a non-null list.
        /// </summary>
        private IList<string> ShowParameterSelectionDialog(IList<string> supportedParameters, IList<string> currentParameters)
        {
            List<string> parametersToAdd;
            if (this.functionManager != null)
            {
                // The dialog receives [supported, current] and must answer with an outer array
                // whose first element is itself an array holding the chosen list. For example {
                // new object[] { list } } returns list, while { list } without the nesting returns
                // an empty list.
                object[] result = this.functionManager.DisplayComplexDialogBox(DialogIds.ParameterSelection, new object[] { supportedParameters, currentParameters });
                if (result.Length > 0)
                {
                    object[] cookie;
                    // cookie[0] has to be a List<string>; any other IList<string>, such as a
                    // string array, gives the empty result. A match is returned as is, without
                    // copying.
                    if ((cookie = result[0] as object[]) != null && cookie.Length > 0 && (parametersToAdd = cookie[0] as List<string>) != null)
                    {
                        return parametersToAdd;
                    }
                }
            }

            return new List<string>(0);
        }

        private Control[] GetMonitoringControlsToAdd(IList<ParamControlInfo> newlyAddedParameters)
        {
            // Builds monitoring controls, skipping null entries; observers get no remove button.
            List<Control> newControls = new List<Control>(newlyAddedParameters.Count);
            foreach (ParamControlInfo controlInfo in newlyAddedParameters)
            {
                if (controlInfo != null)
                {
                    // Name is set to the Id because ControlCollection keys look up by Name. This
                    // is how UpdateMonitoringControl finds the control, and those lookups ignore
                    // case.
                    MonitoringParameterControl monitoringControl = new MonitoringParameterControl
                    {
                        Name = controlInfo.Id,
                        Code = controlInfo.Code,
                        LongLabel = controlInfo.LongLabel,
                        RemoveButtonEnabled = !this.userIsObserver,
                        Value = controlInfo.Value
                    };
                    // The handler is detached again in RemoveMonitoringControl or
                    // ClearParameterControls.
                    monitoringControl.ControlRemoved += this.OnMonitoringControl_Removed;

                    newControls.Add(monitoringControl);
                }
            }

            return newControls.ToArray();
        }

        /// <summary>
        /// Builds setting controls, skipping null entries; editing is disabled for observers even
        /// if the parameter itself is editable.
        /// </summary>
        private Control[] GetSettingControlsToAdd(IList<SettingParamControlInfo> newlyAddedParameters)
        {
            List<Control> newControls = new List<Control>(newlyAddedParameters.Count);
            foreach (SettingParamControlInfo controlInfo in newlyAddedParameters)
            {
                if (controlInfo != null)
                {
                    // For example, an editable parameter shown to an observer gets
                    // ValueControlEnabled false and no enabled remove button.
                    SettingParameterControl settingControl = new SettingParameterControl
                    {
                        Name = controlInfo.Id,
                        Code = controlInfo.Code,
                        LongLabel = controlInfo.LongLabel,
                        ValueControlType = controlInfo.ValueControlType,
                        EnumItems = controlInfo.EnumItems,
                        ValueControlEnabled = controlInfo.ValueControlEnabled && !this.userIsObserver,
                        RemoveButtonEnabled = !this.userIsObserver,
                        Value = controlInfo.Value
                    };
                    // These four handlers are attached to every setting control and detached as
                    // the same four in RemoveSettingControl.
                    settingControl.Validated += this.OnSettingControl_Validated;
                    settingControl.GotFocus += this.OnSettingControl_GotFocus;
                    settingControl.Enter += this.OnSettingControl_Enter;
                    settingControl.ControlRemoved += this.OnSettingControl_Removed;
                    // The numeric events are wired only for NumericUpDown controls, and
                    // RemoveSettingControl unhooks them under the same condition, so the value
                    // type must not change while the control is shown.
                    if (settingControl.ValueControlType == ValueControlType.NumericUpDown)
                    {
                        settingControl.NumericNotValidatedChanged += this.OnSettingControl_NumericNotValidatedChanged;
                        settingControl.NumericIncremented += this.OnSettingControl_NumericIncremented;
                        settingControl.NumericDecremented += this.OnSettingControl_NumericDecremented;
                    }

                    newControls.Add(settingControl);
                }
            }

            return newControls.ToArray();
        }
        #endregion

        #region IO implementation
        /// <summary>
        /// Builds one IO control at a time. Name holds the Id so UpdateIOControl can find it later,
        /// and the visibility starts from the parameter's availability.
        /// </summary>
        private void AddIOControl(IOParamControlInfo controlInfo)
        {
            // Ids already present are skipped, so an IO parameter is never added twice.
            if (controlInfo != null && !this.flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id))
            {
                IOParameterControl ioControl = new IOParameterControl
                {
                    Name = controlInfo.Id,
                    Code = controlInfo.Code,
                    LongLabel = controlInfo.LongLabel,
                    AssignedValue = controlInfo.Value,
                    Visible = controlInfo.Available
                };

                IOBitParamControlInfo bitControlInfo;
                // Bit and analog info both carry an activated state; other IO info leaves the
                // control's default.
                if ((bitControlInfo = controlInfo as IOBitParamControlInfo) != null)
                {
                    ioControl.ActivatedStatus = bitControlInfo.Activated;
                }
                else
                {
                    IOAnalogParamControlInfo analogControlInfo;
                    if ((analogControlInfo = controlInfo as IOAnalogParamControlInfo) != null)
                    {
                        ioControl.ActivatedStatus = analogControlInfo.Activated;
                    }
                }

                this.flowLayoutPanelIO.Controls.Add(ioControl);
            }
        }

        /// <summary>
        /// Unhooks every handler attached in GetSettingControlsToAdd before removing the control,
        /// then asks the presenter asynchronously to stop notifications for it.
        /// </summary>
        private void RemoveSettingControl(SettingParameterControl control)
        {
            if (control != null)
            {
                // Only the Id and Code are sent, taken from the control's Name and Code.
                SettingParamControlInfo controlInfo = new SettingParamControlInfo { Id = control.Name, Code = control.Code };
                control.Validated -= this.OnSettingControl_Validated;
                control.GotFocus -= this.OnSettingControl_GotFocus;
                control.Enter -= this.OnSettingControl_Enter;
                control.ControlRemoved -= this.OnSettingControl_Removed;
                if (control.ValueControlType == ValueControlType.NumericUpDown)
                {
                    control.NumericNotValidatedChanged -= this.OnSettingControl_NumericNotValidatedChanged;
                    control.NumericIncremented -= this.OnSettingControl_NumericIncremented;
                    control.NumericDecremented -= this.OnSettingControl_NumericDecremented;
                }

                // The presenter is asked to unlink before the control leaves the panel. Removal
                // here does not dispose the control.
                this.hmiPresenter.SendPerformActionRequestAsync("UnlinkSettingParameterNotifications", controlInfo);
                this.flowLayoutPanelSettings.Controls.Remove(control);
            }
        }

        private void RemoveMonitoringControl(MonitoringParameterControl control)
        {
            if (control != null)
            {
                ParamControlInfo controlInfo = new ParamControlInfo { Id = control.Name, Code = control.Code };
                control.ControlRemoved -= this.OnMonitoringControl_Removed;

                // As with settings, notifications for this Id and Code are unlinked before the
                // control is taken out of the panel.
                this.hmiPresenter.SendPerformActionRequestAsync("UnlinkMonitoringParameterNotifications", controlInfo);
                this.flowLayoutPanelMonitoring.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Called from notification threads; marshals to the UI thread with BeginInvoke so the
        /// caller does not wait.
        /// </summary>
        private void UpdateSettingControl(SettingParamControlInfo controlInfo)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(this.updateSettingParameterControlDelegate, new object[] { controlInfo });
            }
            else
            {
                SettingParameterControl settingControl;
                // Updates for parameters without a matching control, such as ones removed
                // meanwhile, are ignored.
                if (this.flowLayoutPanelSettings.Controls.ContainsKey(controlInfo.Id) && (settingControl = this.flowLayoutPanelSettings.Controls[controlInfo.Id] as SettingParameterControl) != null)
                {
                    // Combo items are replaced only when they differ, which avoids rebuilding the
                    // list on every value update.
                    if (settingControl.ValueControlType == ValueControlType.ComboBox && !Utilities.AreEnumItemsEqual(settingControl.EnumItems, controlInfo.EnumItems))
                    {
                        // The items are replaced before the value is written, so the value is
                        // applied against the current item list.
                        settingControl.EnumItems = controlInfo.EnumItems;
                    }

                    settingControl.Value = controlInfo.Value;
                    // The observer rule is reapplied on each update so a pushed enabled state
                    // cannot unlock editing.
                    settingControl.ValueControlEnabled = controlInfo.ValueControlEnabled && !this.userIsObserver;
                }
            }
        }

        /// <summary>
        /// Follows the same marshal-then-lookup pattern as the setting update. Only Value changes;
        /// the code and label are fixed when the control is created.
        /// </summary>
        private void UpdateMonitoringControl(ParamControlInfo controlInfo)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(this.updateMonitoringParameterControlDelegate, new object[] { controlInfo });
            }
            else
            {
                MonitoringParameterControl monitoringControl;
                if (this.flowLayoutPanelMonitoring.Controls.ContainsKey(controlInfo.Id) && (monitoringControl = this.flowLayoutPanelMonitoring.Controls[controlInfo.Id] as MonitoringParameterControl) != null)
                {
                    monitoringControl.Value = controlInfo.Value;
                }
            }
        }

        /// <summary>
        /// An update whose Id matches no shown control is ignored, so pushed IO data never creates
        /// a control; only AddIOControl does.
        /// </summary>
        private void UpdateIOControl(IOParamControlInfo controlInfo)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(this.updateIOParameterControlDelegate, new object[] { controlInfo });
            }
            else
            {
                IOParameterControl ioControl;
                if (this.flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id) && (ioControl = this.flowLayoutPanelIO.Controls[controlInfo.Id] as IOParameterControl) != null)
                {
                    ioControl.AssignedValue = controlInfo.Value;
                    // Availability is pushed as visibility, so an unavailable terminal stays in
                    // the panel but is hidden.
                    ioControl.Visible = controlInfo.Available;

                    IOAnalogParamControlInfo analogControlInfo;
                    IOBitParamControlInfo bitControlInfo;
                    if ((bitControlInfo = controlInfo as IOBitParamControlInfo) != null)
                    {
                        ioControl.ActivatedStatus = bitControlInfo.Activated;
                    }
                    else if ((analogControlInfo = controlInfo as IOAnalogParamControlInfo) != null)
                    {
                        ioControl.ActivatedStatus = analogControlInfo.Activated;
                    }
                }
            }
        }

        /// <summary>
        /// Sends one request that covers every parameter. The controls themselves stay in their
        /// panels until ClearParameterControls runs at the next Initialize.
        /// </summary>
        private void UnlinkAllControls()
        {
            this.hmiPresenter.SendPerformActionRequestAsync("UnlinkAllParameterNotifications", null);
        }

        /// <summary>
        /// Empties the settings and monitoring panels but leaves the IO panel. Numeric handlers are
        /// detached from every setting control, whatever its value type. The presenter is not asked
        /// to unlink anything here.
        /// </summary>
        private void ClearParameterControls()
        {
            while (this.flowLayoutPanelSettings.Controls.Count > 0)
            {
                Control control = this.flowLayoutPanelSettings.Controls[0];
                SettingParameterControl settingControl = control as SettingParameterControl;
                if (settingControl != null)
                {
                    settingControl.Validated -= this.OnSettingControl_Validated;
                    settingControl.GotFocus -= this.OnSettingControl_GotFocus;
                    settingControl.Enter -= this.OnSettingControl_Enter;
                    settingControl.ControlRemoved -= this.OnSettingControl_Removed;
                    settingControl.NumericNotValidatedChanged -= this.OnSettingControl_NumericNotValidatedChanged;
                    settingControl.NumericIncremented -= this.OnSettingControl_NumericIncremented;
                    settingControl.NumericDecremented -= this.OnSettingControl_NumericDecremented;
                }

                // Each control is removed from the collection before it is disposed, and the loop
                // ends when the count reaches zero.
                this.flowLayoutPanelSettings.Controls.RemoveAt(0);
                control.Dispose();
            }

            while (this.flowLayoutPanelMonitoring.Controls.Count > 0)
            {
                Control control = this.flowLayoutPanelMonitoring.Controls[0];
                MonitoringParameterControl monitoringControl = control as MonitoringParameterControl;
                if (monitoringControl != null)
                {
                    monitoringControl.ControlRemoved -= this.OnMonitoringControl_Removed;
                }

                this.flowLayoutPanelMonitoring.Controls.RemoveAt(0);
                control.Dispose();
            }
        }

        /// <summary>
        /// Sets the initial texts for the current UI culture, using the same exact-tag match and
        /// English fallback as the settings status text.
        /// </summary>
        private void UpdateRefreshInfoLabelsLocalization(CultureInfo currentCulture)
        {
            // The settings text ends at the colon with no timestamp until the first synchronized
            // status supplies one.
            if (currentCulture.IetfLanguageTag == "en-US")
            {
                this.lblMonitoringStatus.Text = "Values are refreshed cyclically.";
                this.lblSettingsStatus.Text = "Values are refreshed manually. Last refresh time-stamp :"
                      ;
            }
            else if (currentCulture.IetfLanguageTag == "it-IT")
            {
                this.lblMonitoringStatus.Text = "I valori sono aggiornati periodicamente.";
                this.lblSettingsStatus.Text = "I valori sono aggiornati manualmente. Ultima data di aggiornamento:"
                      ;
            }
            else if (currentCulture.IetfLanguageTag == "fr-FR")
            {
                this.lblMonitoringStatus.Text = "Les valeurs sont rafraîchies périodiquement.";
                this.lblSettingsStatus.Text = "Les valeurs sont rafraîchies manuellement. Dernière date de rafraîchissement:"
                        ;
            }
            else if (currentCulture.IetfLanguageTag == "de-DE")
            {
                this.lblMonitoringStatus.Text = "Die Daten werden zyklischerweise aktualisiert.";
                this.lblSettingsStatus.Text = "Die Daten werden manuell aktualisiert. Letztes Aktualisierungsdatum :"
                       ;
            }
            else if (currentCulture.IetfLanguageTag == "es-ES")
            {
                this.lblMonitoringStatus.Text = "Los valores se actualizan periódicamente.";
                this.lblSettingsStatus.Text = "Los valores se actualizan manualmente. Última fecha de actualización:"
                       ;
            }
            else
            {
                this.lblMonitoringStatus.Text = "Values are refreshed cyclically.";
                this.lblSettingsStatus.Text = "Values are refreshed manually. Last refresh time-stamp :"
                      ;
            }
        }
        #endregion

        #region Designer layout

        /// <summary>
        /// Builds the fixed layout: each of the monitoring and settings groups holds a panel with
        /// its flow panel and a bar with a status label and an add button, and the IO group holds
        /// only its flow panel. Layout is suspended on every container while resources set sizes
        /// and texts, then resumed. The add buttons are wired to their click handlers here.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(OperatePanel));
            this.splitContainerOperate = new SplitContainer();
            this.splitContainerOperateMonitoringIO = new SplitContainer();
            this.grpMonitoring = new GroupBox();
            this.pnlMonitoring = new Panel();
            this.flowLayoutPanelMonitoring = new FlowLayoutPanel();
            this.pnlAddMonitoringParameter = new Panel();
            this.lblMonitoringStatus = new Label();
            this.btnAddMonitoringParameter = new Button();
            this.grpIO = new GroupBox();
            this.flowLayoutPanelIO = new FlowLayoutPanel();
            this.grpSettings = new GroupBox();
            this.pnlSettings = new Panel();
            this.flowLayoutPanelSettings = new FlowLayoutPanel();
            this.pnlAddSettingParameter = new Panel();
            this.lblSettingsStatus = new Label();
            this.btnAddSettingParameter = new Button();
            this.splitContainerOperate.Panel1.SuspendLayout();
            this.splitContainerOperate.Panel2.SuspendLayout();
            this.splitContainerOperate.SuspendLayout();
            this.splitContainerOperateMonitoringIO.Panel1.SuspendLayout();
            this.splitContainerOperateMonitoringIO.Panel2.SuspendLayout();
            this.splitContainerOperateMonitoringIO.SuspendLayout();
            this.grpMonitoring.SuspendLayout();
            this.pnlMonitoring.SuspendLayout();
            this.pnlAddMonitoringParameter.SuspendLayout();
            this.grpIO.SuspendLayout();
            this.grpSettings.SuspendLayout();
            this.pnlSettings.SuspendLayout();
            this.pnlAddSettingParameter.SuspendLayout();
            this.SuspendLayout();

            // splitContainerOperate
            resources.ApplyResources(this.splitContainerOperate, "splitContainerOperate");
            this.splitContainerOperate.Name = "splitContainerOperate";
            this.splitContainerOperate.Panel1.Controls.Add(this.splitContainerOperateMonitoringIO);
            this.splitContainerOperate.Panel2.Controls.Add(this.grpSettings);

            // splitContainerOperateMonitoringIO
            resources.ApplyResources(this.splitContainerOperateMonitoringIO, "splitContainerOperateMonitoringIO");
            this.splitContainerOperateMonitoringIO.Name = "splitContainerOperateMonitoringIO";
            this.splitContainerOperateMonitoringIO.Panel1.Controls.Add(this.grpMonitoring);
            this.splitContainerOperateMonitoringIO.Panel2.Controls.Add(this.grpIO);

            // grpMonitoring
            this.grpMonitoring.Controls.Add(this.pnlMonitoring);
            this.grpMonitoring.Controls.Add(this.pnlAddMonitoringParameter);
            resources.ApplyResources(this.grpMonitoring, "grpMonitoring");
            this.grpMonitoring.Name = "grpMonitoring";
            this.grpMonitoring.TabStop = false;

            // pnlMonitoring
            resources.ApplyResources(this.pnlMonitoring, "pnlMonitoring");
            this.pnlMonitoring.Controls.Add(this.flowLayoutPanelMonitoring);
            this.pnlMonitoring.Name = "pnlMonitoring";

            // flowLayoutPanelMonitoring
            resources.ApplyResources(this.flowLayoutPanelMonitoring, "flowLayoutPanelMonitoring");
            this.flowLayoutPanelMonitoring.Name = "flowLayoutPanelMonitoring";

            // pnlAddMonitoringParameter
            this.pnlAddMonitoringParameter.Controls.Add(this.lblMonitoringStatus);
            this.pnlAddMonitoringParameter.Controls.Add(this.btnAddMonitoringParameter);
            resources.ApplyResources(this.pnlAddMonitoringParameter, "pnlAddMonitoringParameter");
            this.pnlAddMonitoringParameter.Name = "pnlAddMonitoringParameter";

            // lblMonitoringStatus
            resources.ApplyResources(this.lblMonitoringStatus, "lblMonitoringStatus");
            this.lblMonitoringStatus.Name = "lblMonitoringStatus";

            // btnAddMonitoringParameter
            this.btnAddMonitoringParameter.BackgroundImage = (Image)Resources.add;
            resources.ApplyResources(this.btnAddMonitoringParameter, "btnAddMonitoringParameter");
            this.btnAddMonitoringParameter.Name = "btnAddMonitoringParameter";
            this.btnAddMonitoringParameter.UseVisualStyleBackColor = true;
            this.btnAddMonitoringParameter.Click += new EventHandler(this.OnAddMonitoringControlClick);

            // grpIO
            this.grpIO.Controls.Add(this.flowLayoutPanelIO);
            resources.ApplyResources(this.grpIO, "grpIO");
            this.grpIO.Name = "grpIO";
            this.grpIO.TabStop = false;

            // flowLayoutPanelIO
            resources.ApplyResources(this.flowLayoutPanelIO, "flowLayoutPanelIO");
            this.flowLayoutPanelIO.Name = "flowLayoutPanelIO";

            // grpSettings
            this.grpSettings.Controls.Add(this.pnlSettings);
            this.grpSettings.Controls.Add(this.pnlAddSettingParameter);
            resources.ApplyResources(this.grpSettings, "grpSettings");
            this.grpSettings.Name = "grpSettings";
            this.grpSettings.TabStop = false;

            // pnlSettings
            this.pnlSettings.Controls.Add(this.flowLayoutPanelSettings);
            resources.ApplyResources(this.pnlSettings, "pnlSettings");
            this.pnlSettings.Name = "pnlSettings";

            // flowLayoutPanelSettings
            resources.ApplyResources(this.flowLayoutPanelSettings, "flowLayoutPanelSettings");
            this.flowLayoutPanelSettings.Name = "flowLayoutPanelSettings";

            // pnlAddSettingParameter
            this.pnlAddSettingParameter.Controls.Add(this.lblSettingsStatus);
            this.pnlAddSettingParameter.Controls.Add(this.btnAddSettingParameter);
            resources.ApplyResources(this.pnlAddSettingParameter, "pnlAddSettingParameter");
            this.pnlAddSettingParameter.Name = "pnlAddSettingParameter";

            // lblSettingsStatus
            resources.ApplyResources(this.lblSettingsStatus, "lblSettingsStatus");
            this.lblSettingsStatus.Name = "lblSettingsStatus";

            // btnAddSettingParameter
            this.btnAddSettingParameter.BackgroundImage = (Image)Resources.add;
            resources.ApplyResources(this.btnAddSettingParameter, "btnAddSettingParameter");
            this.btnAddSettingParameter.Name = "btnAddSettingParameter";
            this.btnAddSettingParameter.UseVisualStyleBackColor = true;
            this.btnAddSettingParameter.Click += new EventHandler(this.OnAddSettingControlClick);

            // OperatePanel
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainerOperate);
            this.Name = "OperatePanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(OperationValue);

            this.splitContainerOperate.Panel1.ResumeLayout(false);
            this.splitContainerOperate.Panel2.ResumeLayout(false);
            this.splitContainerOperate.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.Panel1.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.Panel2.ResumeLayout(false);
            this.splitContainerOperateMonitoringIO.ResumeLayout(false);
            this.grpMonitoring.ResumeLayout(false);
            this.pnlMonitoring.ResumeLayout(false);
            this.pnlMonitoring.PerformLayout();
            this.pnlAddMonitoringParameter.ResumeLayout(false);
            this.pnlAddMonitoringParameter.PerformLayout();
            this.grpIO.ResumeLayout(false);
            this.grpSettings.ResumeLayout(false);
            this.pnlSettings.ResumeLayout(false);
            this.pnlAddSettingParameter.ResumeLayout(false);
            this.pnlAddSettingParameter.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
