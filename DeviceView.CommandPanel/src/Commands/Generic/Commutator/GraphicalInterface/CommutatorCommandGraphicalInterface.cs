/*
 * Drives a two-state commutator made of a lever and two push buttons, keeping the three controls
 * in step and raising entered and left events for each state. A click on either button or a change
 * of the lever goes to its handler. The handler presses the matching button, moves the lever and
 * sets each button's internal enabled flag, so the active state's button is disabled. Because each
 * handler's own changes fire the others, the shared click sender records the control that started
 * the chain, and only that handler raises an event. ActivateFirstState and ActivateSecondState
 * drive the same path from code, with the caller's sender passed to the events. Handlers are wired
 * only between Initialize and Release, and setters move onto the UI thread with Invoke.
 */
using System;
using System.Globalization;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms;

using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using DeviceView.CommandPanel.Commands.Generic.Controls;

namespace DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface
{
    public partial class CommutatorCommandGraphicalInterface : CommandBaseGraphicalInterface, ISwitchCommandGraphicalInterface
    {
        #region CommandException

        /// <summary>
        /// Name and format for the Debug.Fail message raised when CommandMode is given anything but
        /// Switch; the format receives this control and the function name.
        /// </summary>
        private const string _FunctionNameCommandMode = "CommandMode";
        private const string _ErrorMsgOnlySwitchModeIsManaged = "{0}-{1} : only \"Switch\" mode is managed.";

        #endregion

        #region Sender

        /// <summary>
        /// Sender passed to the state events. It is this control, except during ActivateFirstState
        /// or ActivateSecondState, which put the caller's sender here for the call and then restore
        /// this.
        /// </summary>
        protected object OriginalSender
        {
            get { return originalSender; }
            set { originalSender = value; }
        }
        private object originalSender = null;

        private object ClickSender
        {
            get { return clickSender; }
        }
        /// <summary>
        /// Keeps only the first control to enter a handler. Nested handlers triggered by its
        /// changes find the field already set and leave it, so they raise no event of their own.
        /// </summary>
        private void SetClickSender(object sender)
        {
            if (clickSender == null)
            {
                clickSender = sender;
            }
        }
        /// <summary>
        /// Clears the field only when called by the control that set it, so a nested handler that
        /// finishes first does not end the outer handler's ownership.
        /// </summary>
        private void ResetClickSender(object sender)
        {
            if (clickSender == sender)
            {
                clickSender = null;
            }
        }
        /// <summary>
        /// Null whenever no handler is running; otherwise it names the control whose handler
        /// started the current chain.
        /// </summary>
        private object clickSender = null;

        #endregion

        /// <summary>
        /// Handles a click on the first button after the button has toggled its own pressed flag.
        /// Example: with the second state active, a click presses the first button. This sets
        /// ClickSender to that button, disables it and checks the lever. The lever change runs
        /// LeverChangedHandler, which unpresses and re-enables the second button without raising an
        /// event there. Back here, ClickSender still matches, so FirstStateEntered fires exactly
        /// once.
        /// </summary>
        private void FirstStateChangedHandler(object sender, EventArgs eventArguments)
        {
            // Calls made with this control as sender are ignored; a click from the button carries
            // the button itself as sender.
            if (sender != this)
            {
                SetClickSender(FirstStateButton);
                bool pressed = ((FirstStateButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
                if (pressed)
                {
                    FirstStateInternalEnabled = false;
                    LeverButton.Checked = true;

                    if ((FirstStateEntered != null) && (ClickSender == FirstStateButton))
                    {
                        FirstStateEntered(OriginalSender, true);
                    }
                }
                else
                {
                    // Unpressed branch: the button becomes clickable again and the lever moves to
                    // the second position, which presses the second button through
                    // LeverChangedHandler.
                    FirstStateInternalEnabled = true;
                    LeverButton.Checked = false;

                    if ((FirstStateLeft != null) && (ClickSender == FirstStateButton))
                    {
                        FirstStateLeft(OriginalSender, false);
                    }
                }

                AutoUpdateTitlePicture();

                ResetClickSender(FirstStateButton);
            }
        }

        /// <summary>
        /// Mirror of FirstStateChangedHandler with the lever sense inverted: an unchecked lever
        /// means the second state.
        /// </summary>
        private void SecondStateChangedHandler(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                SetClickSender(SecondStateButton);
                bool pressed = ((SecondStateButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
                if (pressed)
                {
                    SecondStateInternalEnabled = false;
                    LeverButton.Checked = false;

                    if ((SecondStateEntered != null) && (ClickSender == SecondStateButton))
                    {
                        SecondStateEntered(OriginalSender, true);
                    }
                }
                else
                {
                    SecondStateInternalEnabled = true;
                    LeverButton.Checked = true;

                    if ((SecondStateLeft != null) && (ClickSender == SecondStateButton))
                    {
                        SecondStateLeft(OriginalSender, false);
                    }
                }

                AutoUpdateTitlePicture();

                ResetClickSender(SecondStateButton);
            }
        }

        /// <summary>
        /// Runs on every CheckedChanged of the lever. That includes changes made by the button
        /// handlers and by ActivateFirstState and ActivateSecondState, not just user clicks (Mono's
        /// Checked setter raises CheckedChanged alone, not CheckStateChanged).
        /// </summary>
        private void LeverChangedHandler(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                // A lever change caused by a button handler finds ClickSender already set to that
                // button, so the events below stay silent. A user toggle of the lever, or a change
                // from ActivateFirstState or ActivateSecondState made while no handler is running,
                // owns the chain and raises the event.
                SetClickSender(LeverButton);

                // The lever decides the pair: checked means the first state. Exactly one button
                // ends up pressed, and that one is disabled. Only Entered events are raised here;
                // a lever change never raises FirstStateLeft or SecondStateLeft.
                bool firstAreChecked = LeverButton.Checked;
                _SetButtonPressedState(FirstStateButton, firstAreChecked);
                _SetButtonPressedState(SecondStateButton, !firstAreChecked);
                if (firstAreChecked)
                {
                    FirstStateInternalEnabled = false;
                    SecondStateInternalEnabled = true;

                    if ((FirstStateEntered != null) && (ClickSender == LeverButton))
                    {
                        FirstStateEntered(OriginalSender, true);
                    }
                }
                else
                {
                    SecondStateInternalEnabled = false;
                    FirstStateInternalEnabled = true;

                    if ((SecondStateEntered != null) && (ClickSender == LeverButton))
                    {
                        SecondStateEntered(OriginalSender, true);
                    }
                }

                AutoUpdateTitlePicture();

                ResetClickSender(LeverButton);
            }
        }

        /// <summary>
        /// Only Switch is stored; any other value hits Debug.Fail and leaves the mode unchanged.
        /// Debug.Fail is compiled only into debug builds, so release builds drop the value without
        /// notice.
        /// </summary>
        public SwitchCommand.CommandModes CommandMode
        {
            get { return commandMode; }
            set
            {
                if (value == SwitchCommand.CommandModes.Switch)
                {
                    commandMode = value;
                }
                else
                {
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgOnlySwitchModeIsManaged, this, _FunctionNameCommandMode));
                }
            }
        }
        private SwitchCommand.CommandModes commandMode;

        /// <summary>
        /// Forces the look of a push button. Pressed means the Pressed flag is set, Flat is cleared
        /// and the border is lowered; unpressed is the reverse. FirstStateIsActivated and
        /// SecondStateIsActivated read back the Pressed flag set here.
        /// </summary>
        protected static void _SetButtonPressedState(ButtonAdv button, bool pressed)
        {
            if (pressed)
            {
                button.State |= ButtonAdvState.Pressed;
                button.State &= ~ButtonAdvState.Flat;
                button.BorderStyleAdv = ButtonAdvBorderStyle.Lowered;
            }
            else
            {
                button.State &= ~ButtonAdvState.Pressed;
                button.State |= ButtonAdvState.Flat;
                button.BorderStyleAdv = ButtonAdvBorderStyle.Raised;
            }
        }

        public CommutatorCommandGraphicalInterface()
            : base()
        {
            // Must come first, because every later step reaches controls created by
            // InitializeComponent.
            InitializeComponent();

            //  Init sender
            OriginalSender = this;

            //  Init the command modes
            CommandMode = SwitchCommand.CommandModes.Switch;

            //  Init title picture manager
            titlePictureManager = new GraphicalInterfaceTitlePictureManagerDefault(
                this, AutoUpdateTitlePicture);
            // Set after the manager is created, since this property forwards to the manager.
            TitlePictureGraphicalStateUpdateHandler =
                TitlePictureManager.TitlePictureGraphicalStateUpdateHandlerDefault;
        }

        protected GraphicalInterfaceTitlePictureManagerDefault TitlePictureManager
        {
            get { return titlePictureManager; }
        }
        /// <summary>
        /// Created once in the constructor and never replaced; every title picture and state member
        /// forwards to it.
        /// </summary>
        private readonly GraphicalInterfaceTitlePictureManagerDefault titlePictureManager = null;

        public override void UpdateTitlePicture()
        {
            TitlePictureManager.UpdateTitlePicture();
        }

        /// <summary>
        /// The lever is usable only while both states are externally enabled. Internal flags are
        /// left out here because the active state's button is internally disabled, and the lever
        /// must still be able to move away from it.
        /// </summary>
        protected void UpdateLeverEnabledState()
        {
            LeverButton.Enabled = (FirstStateExternalEnabled && SecondStateExternalEnabled);
        }

        /// <summary>
        /// The lever shows only while both buttons are visible, so hiding either state hides it.
        /// </summary>
        protected void UpdateLeverVisibleState()
        {
            LeverButton.Visible = (FirstStateButton.Visible && SecondStateButton.Visible);
        }

        /// <summary>
        /// Internal flags are set by the state handlers to disable the active state's button;
        /// external flags come from FirstStateEnabled and SecondStateEnabled. Each setter
        /// recomputes both buttons, so a button is enabled only when both of its flags are true.
        /// </summary>
        protected bool FirstStateInternalEnabled
        {
            get { return firstStateInternalEnabled; }
            set
            {
                firstStateInternalEnabled = value;
                UpdateStatesEnabled();
            }
        }

        protected bool FirstStateExternalEnabled
        {
            get { return firstStateExternalEnabled; }
            set
            {
                firstStateExternalEnabled = value;
                UpdateStatesEnabled();
            }
        }

        protected bool SecondStateInternalEnabled
        {
            get { return secondStateInternalEnabled; }
            set
            {
                secondStateInternalEnabled = value;
                UpdateStatesEnabled();
            }
        }

        protected bool SecondStateExternalEnabled
        {
            get { return secondStateExternalEnabled; }
            set
            {
                secondStateExternalEnabled = value;
                UpdateStatesEnabled();
            }
        }

        /// <summary>
        /// Example: with the first state active (internal false) and FirstStateEnabled set to true,
        /// the button stays disabled. Once the second state is entered, internal becomes true and
        /// the button is enabled.
        /// </summary>
        protected void UpdateFirstStateEnabled()
        {
            bool enabled = (FirstStateInternalEnabled && FirstStateExternalEnabled);
            SetStateEnabled(FirstStateButton, enabled);
        }

        protected void UpdateSecondStateEnabled()
        {
            bool enabled = (SecondStateInternalEnabled && SecondStateExternalEnabled);
            SetStateEnabled(SecondStateButton, enabled);
        }
        protected delegate void SetStateEnabledDelegate(ButtonAdv button, bool enabled);

        protected void UpdateStatesEnabled()
        {
            UpdateFirstStateEnabled();
            UpdateSecondStateEnabled();
        }

        protected ButtonAdv FirstStateButton
        {
            get { return firstStateButton; }
        }

        protected ButtonAdv SecondStateButton
        {
            get { return secondStateButton; }
        }

        protected LeverSwitch LeverButton
        {
            get { return leverCommutator; }
        }

        #region First state

        public Color FirstStateBackColor
        {
            get { return FirstStateButton.BackColor; }
            set { SetFirstStateBackColor(value); }
        }

        public Color FirstStateForeColor
        {
            get { return FirstStateButton.ForeColor; }
            set { SetFirstStateForeColor(value); }
        }

        public string FirstStateLabel
        {
            get { return FirstStateButton.Text; }
            set { SetFirstStateLabel(value); }
        }

        /// <summary>
        /// The picture is kept in its own field and shown only while FirstStatePictureVisible is
        /// true, so the two properties can be set in either order. With the default of false, a
        /// picture stays hidden until visibility is turned on.
        /// </summary>
        public Image FirstStatePicture
        {
            get { return firstStatePicture; }
            set
            {
                firstStatePicture = value;
                if (FirstStatePictureVisible)
                {
                    FirstStateButton.Image = firstStatePicture;
                }
                else
                {
                    FirstStateButton.Image = null;
                }
            }
        }
        private Image firstStatePicture = null;

        public bool FirstStatePictureVisible
        {
            get { return firstStatePictureVisible; }
            set
            {
                firstStatePictureVisible = value;
                if (firstStatePictureVisible)
                {
                    FirstStateButton.Image = FirstStatePicture;
                }
                else
                {
                    FirstStateButton.Image = null;
                }
            }
        }
        private bool firstStatePictureVisible = false;

        /// <summary>
        /// The getter reads the button's actual Enabled, which combines both flags, so after
        /// setting true it still reads false while the first state is active. Setting it also
        /// refreshes the lever's enabled state through SetStateEnabled.
        /// </summary>
        public bool FirstStateEnabled
        {
            get { return FirstStateButton.Enabled; }
            set
            {
                FirstStateExternalEnabled = value;

                AutoUpdateTitlePicture();
            }
        }
        private bool firstStateInternalEnabled = true;
        private bool firstStateExternalEnabled = true;

        public bool FirstStateVisible
        {
            get { return FirstStateButton.Visible; }
            set
            {
                SetFirstStateVisible(value);

                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Sets the first state from code, with the caller's sender replacing OriginalSender for
        /// events raised during the call. Once Initialize has run, checking the lever raises
        /// FirstStateEntered through LeverChangedHandler when the lever raises CheckedChanged.
        /// Deactivating unchecks the lever instead, which presses the second button and raises
        /// SecondStateEntered. No Left event is raised on this path.
        /// </summary>
        public void ActivateFirstState(object sender, bool activate)
        {
            // Off the UI thread, the call is re-run on it with Invoke, which blocks until it
            // completes.
            if (InvokeRequired)
            {
                Invoke(new SetBoolSenderDelegate(ActivateFirstState), sender, activate);
            }
            else
            {
                OriginalSender = sender;

                _SetButtonPressedState(FirstStateButton, activate);
                LeverButton.Checked = activate;

                AutoUpdateTitlePicture();

                OriginalSender = this;
            }
        }

        /// <summary>
        /// Reads only the button's Pressed flag, which the handlers and Activate methods keep in
        /// step with the lever.
        /// </summary>
        public bool FirstStateIsActivated()
        {
            bool isActivated = false;

            bool pressed = ((FirstStateButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
            if (pressed)
            {
                isActivated = true;
            }

            return isActivated;
        }

        public event SwitchCommandStateEventHandler FirstStateEntered;
        public event SwitchCommandStateEventHandler FirstStateLeft;

        #endregion

        #region Second state

        public Color SecondStateBackColor
        {
            get { return SecondStateButton.BackColor; }
            set { SetSecondStateBackColor(value); }
        }

        public Color SecondStateForeColor
        {
            get { return SecondStateButton.ForeColor; }
            set { SetSecondStateForeColor(value); }
        }

        public string SecondStateLabel
        {
            get { return SecondStateButton.Text; }
            set { SetSecondStateLabel(value); }
        }

        public Image SecondStatePicture
        {
            get { return secondStatePicture; }
            set
            {
                secondStatePicture = value;
                if (SecondStatePictureVisible)
                {
                    SecondStateButton.Image = secondStatePicture;
                }
                else
                {
                    SecondStateButton.Image = null;
                }
            }
        }
        private Image secondStatePicture = null;

        public bool SecondStatePictureVisible
        {
            get { return secondStatePictureVisible; }
            set
            {
                secondStatePictureVisible = value;
                if (SecondStatePictureVisible)
                {
                    SecondStateButton.Image = SecondStatePicture;
                }
                else
                {
                    SecondStateButton.Image = null;
                }
            }
        }
        private bool secondStatePictureVisible = false;

        public bool SecondStateEnabled
        {
            get { return SecondStateButton.Enabled; }
            set
            {
                SecondStateExternalEnabled = value;

                AutoUpdateTitlePicture();
            }
        }
        private bool secondStateInternalEnabled = true;
        private bool secondStateExternalEnabled = true;

        public bool SecondStateVisible
        {
            get { return SecondStateButton.Visible; }
            set
            {
                SetSecondStateVisible(value);

                AutoUpdateTitlePicture();
            }
        }

        /// <summary>
        /// Same as ActivateFirstState with the lever inverted: activating unchecks the lever, and
        /// deactivating checks it, which moves the pair to the first state.
        /// </summary>
        public void ActivateSecondState(object sender, bool activate)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolSenderDelegate(ActivateSecondState), sender, activate);
            }
            else
            {
                OriginalSender = sender;

                _SetButtonPressedState(SecondStateButton, activate);
                LeverButton.Checked = !activate;

                AutoUpdateTitlePicture();

                OriginalSender = this;
            }
        }

        public bool SecondStateIsActivated()
        {
            bool isActivated = false;

            bool pressed = ((SecondStateButton.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
            if (pressed)
            {
                isActivated = true;
            }

            return isActivated;
        }

        public event SwitchCommandStateEventHandler SecondStateEntered;
        public event SwitchCommandStateEventHandler SecondStateLeft;

        #endregion

        #region Command state

        /// <summary>
        /// Computed by the title picture manager, not stored here.
        /// </summary>
        public SwitchCommandGraphicalState State
        {
            get { return TitlePictureManager.GetState(); }
        }

        // Title picture by state
        public System.Collections.Generic.IDictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
        {
            get { return TitlePictureManager.StateTitlePictures; }
            set { TitlePictureManager.StateTitlePictures = value; }
        }

        // Handler to update the title picture graphical state
        public SwitchCommandGraphicalStateUpdateHandler TitlePictureGraphicalStateUpdateHandler
        {
            get { return TitlePictureManager.TitlePictureGraphicalStateUpdateHandler; }
            set { TitlePictureManager.TitlePictureGraphicalStateUpdateHandler = value; }
        }

        #endregion

        /// <summary>
        /// Handlers are attached only here. Before Initialize, user clicks and Activate calls
        /// change the controls without raising any state event. Base setup runs first.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            //  First state
            FirstStateButton.Click += new EventHandler(FirstStateChangedHandler);

            //  Second state
            SecondStateButton.Click += new EventHandler(SecondStateChangedHandler);

            LeverButton.CheckedChanged += new EventHandler(LeverChangedHandler);
        }

        public override void Release()
        {
            // Removing a newly created delegate works because delegates compare equal by target
            // and method. All three handlers are detached before base Release runs.
            FirstStateButton.Click -= new EventHandler(FirstStateChangedHandler);

            //  Second state
            SecondStateButton.Click -= new EventHandler(SecondStateChangedHandler);

            LeverButton.CheckedChanged -= new EventHandler(LeverChangedHandler);

            base.Release();
        }

        #region State set commands

        //  First state
        protected void SetFirstStateBackColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetFirstStateBackColor), color);
            }
            else
            {
                FirstStateButton.BackColor = color;
            }
        }

        protected void SetFirstStateForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetFirstStateForeColor), color);
            }
            else
            {
                FirstStateButton.ForeColor = color;
            }
        }

        protected void SetFirstStateLabel(string label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetFirstStateLabel), (label));
            }
            else
            {
                FirstStateButton.Text = label;
            }
        }

        /// <summary>
        /// Also refreshes lever visibility, which depends on both buttons.
        /// </summary>
        protected void SetFirstStateVisible(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetFirstStateVisible), (visible));
            }
            else
            {
                FirstStateButton.Visible = visible;
                UpdateLeverVisibleState();
            }
        }

        //  Second state
        protected void SetSecondStateBackColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetSecondStateBackColor), color);
            }
            else
            {
                SecondStateButton.BackColor = color;
            }
        }

        protected void SetSecondStateForeColor(Color color)
        {
            if (InvokeRequired)
            {
                Invoke(new SetColorDelegate(SetSecondStateForeColor), color);
            }
            else
            {
                SecondStateButton.ForeColor = color;
            }
        }

        protected void SetSecondStateLabel(string label)
        {
            if (InvokeRequired)
            {
                Invoke(new SetTextDelegate(SetSecondStateLabel), (label));
            }
            else
            {
                SecondStateButton.Text = label;
            }
        }

        protected void SetSecondStateVisible(bool visible)
        {
            if (InvokeRequired)
            {
                Invoke(new SetBoolDelegate(SetSecondStateVisible), (visible));
            }
            else
            {
                SecondStateButton.Visible = visible;
                UpdateLeverVisibleState();
            }
        }

        /// <summary>
        /// Shared by the enabled recomputation for both buttons. It moves onto the UI thread, then
        /// refreshes the lever, so the lever follows every change of an external flag.
        /// </summary>
        protected void SetStateEnabled(ButtonAdv button, bool enabled)
        {
            if (InvokeRequired)
            {
                Invoke(new SetStateEnabledDelegate(SetStateEnabled), button, enabled);
            }
            else
            {
                button.Enabled = enabled;
                UpdateLeverEnabledState();
            }
        }

        #endregion
    }
}
