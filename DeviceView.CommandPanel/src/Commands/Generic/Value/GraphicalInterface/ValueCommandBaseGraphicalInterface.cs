/*
 * Provides the shared behaviour of a value command control that shows one typed value through a
 * text box, a horizontal scroll bar and an inverted vertical scroll bar, together with minimum,
 * maximum and label texts. Derived types supply value equality and the conversion between the
 * value type and the integers the scroll bars work in. User input flows from the child-control
 * handlers into SetValue or SetDisplayedValue, which store or forward the change and raise
 * ValueChanged or DisplayedValueChanged. Range and step setters rebuild both bars through
 * UpdateValueScrollBars, while valueIsSetting and valueUpdateAllowedInternal suppress the change
 * events caused by the code's own writes. The text and the value are held separately, and each
 * method that writes a child control first re-invokes itself on the UI thread when needed.
 */
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    /// <summary>Base value command implementing the IValueCommandGraphicalInterface interface.</summary>
    /// <typeparam name="CommandValueType">The type of the command values.</typeparam>
    public abstract partial class ValueCommandBaseGraphicalInterface<CommandValueType> : CommandBaseGraphicalInterface, IValueCommandGraphicalInterface<CommandValueType>, ICommandBaseGraphicalInterface
    {
#region Members

        /// <summary>
        /// Function name text kept alongside the two message formats below, which share the
        /// "{0}-{1}" prefix shape used by the typed variants' error messages.
        /// </summary>
        private const string _FunctionNameConvertToDecimal = "ConvertToDecimal";

        private const string _ErrorMsgCanNotConvertStringToValue = "{0}-{1} : can not convert the string \"{2}\" to the value type \"{3}\".";

        private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";

        /// <summary>
        /// Current value of the command; SetValue is the only place that assigns it, and it is not
        /// clamped to the minimum or maximum.
        /// </summary>
        private CommandValueType value;

        /// <summary>
        /// Lower bound of the range, converted to an integer and used as both scroll bars' Minimum
        /// each time the ranges are rebuilt.
        /// </summary>
        private CommandValueType minimumValue;

        /// <summary>
        /// Upper bound of the range; after conversion it becomes the base of both scroll bars'
        /// Maximum, before the large step and correction are added.
        /// </summary>
        private CommandValueType maximumValue;

        /// <summary>
        /// Becomes both scroll bars' SmallChange after conversion to an integer.
        /// </summary>
        private CommandValueType valueMinimumStep;

        /// <summary>
        /// Becomes both scroll bars' LargeChange and is also added to their Maximum, so it changes
        /// the reachable range as well as the step.
        /// </summary>
        private CommandValueType valueMaximumStep;

        /// <summary>
        /// Cleared while the scroll bar ranges are rebuilt so that ValueChanged events raised by
        /// setting Minimum, Maximum or Value cannot feed back into SetValue.
        /// </summary>
        private bool valueUpdateAllowedInternal = true;

        /// <summary>
        /// Optional per-character filter for the text box; while it is null every key is let
        /// through.
        /// </summary>
        private ValueCommandDisplayedValueCheckCharDelegate displayedValueCheckChar = null;

        protected const int _ValueCommandDefaultWidth = 220;

        protected const int _ValueCommandDefaultHeight = 108;

        /// <summary>
        /// Added to the scroll bar maximum together with the large step, because a scroll bar can
        /// only reach Maximum - LargeChange + 1 by user action. Example: min 0, max 100, large step
        /// 10 gives Maximum 109, and 109 - 10 + 1 = 100.
        /// </summary>
        private int _ValueScrollBarMaximumValueCorrection = -1;

        /// <summary>
        /// Remembered enabled state; the position updates read it, so a bar whose value is back in
        /// range returns to this state rather than always being enabled.
        /// </summary>
        private bool displayedValueIsEnabled = true;

        /// <summary>
        /// Remembered visibility, returned by DisplayedValueVisible instead of reading any single
        /// control.
        /// </summary>
        private bool displayedValueIsVisible = true;

        /// <summary>
        /// True while this control itself is pushing a value into its child controls; the child
        /// change handlers check it to ignore the echo of their own update.
        /// </summary>
        private bool valueIsSetting = false;

        /// <summary>
        /// Maps an internal sender to the sender handed to ValueChanged and DisplayedValueChanged
        /// listeners through GetSenderForOutside.
        /// </summary>
        private readonly InternalSenderTool internalSenderTool = null;

        /// <summary>
        /// Held for derived types and reachable only through the protected OriginalSender property.
        /// </summary>
        private object originalSender = null;

#endregion

#region Abstract methods

        /// <summary>Determines if two values are equals.</summary>
        /// <param name="value1">Value 1.</param>
        /// <param name="value2">Value 2.</param>
        /// <returns>True if values are equals, false otherwise.</returns>
        protected abstract bool ValuesAreEquals(CommandValueType value1, CommandValueType value2);

        /// <summary>Computes a value from an integer.</summary>
        /// <param name="integerValue">The integer.</param>
        /// <returns>The corresponding value.</returns>
        protected abstract CommandValueType ComputeValueFromIntegerValue(int integerValue);

        /// <summary>Computes an integer value from a value.</summary>
        /// <param name="value">The value.</param>
        /// <returns>The corresponding integer.</returns>
        protected abstract int ComputeIntegerValueFromValue(CommandValueType value);

#endregion

        /// <summary>
        /// Gives derived types the same sender mapping that this class uses when raising its
        /// events.
        /// </summary>
        protected InternalSenderTool InternalSenderTool
        {
            get
            {
                return this.internalSenderTool;
            }
        }

        /// <summary>
        /// Lets derived types tell an echo of this control's own write into a child control from a
        /// real user change, as the handlers here do.
        /// </summary>
        protected bool ValueIsSetting
        {
            get
            {
                return this.valueIsSetting;
            }
        }

        protected object OriginalSender
        {
            get
            {
                return this.originalSender;
            }

            set
            {
                this.originalSender = value;
            }
        }

#region Events callback

        /// <summary>
        /// Return confirms the typed text and raises DisplayedValueValidated; any other key is
        /// passed to the optional character check, and a character it rejects is marked handled so
        /// it never reaches the text box.
        /// </summary>
        private void displayedValueControl_KeyPress(object sender, KeyPressEventArgs eventArguments)
        {
            // The handler acts only when the sender is something other than this control itself.
            if ((sender != this))
            {
                if (eventArguments.KeyChar != (char)Keys.Return)
                {
                    if (this.displayedValueCheckChar != null)
                    {
                        // The check returns true to accept the character; with a check that
                        // accepts only digits, typing '5' leaves Handled false while 'a' sets it
                        // true and the box never receives it.
                        eventArguments.Handled = !this.displayedValueCheckChar(sender, eventArguments.KeyChar);
                    }
                }
                else
                {
                    if (this.DisplayedValueValidated != null)
                    {
                        // Return is not marked handled, and the listener receives the box's
                        // current text, not a converted value.
                        this.DisplayedValueValidated(sender, this.GetDisplayedValue());
                    }
                }
            }
        }

        /// <summary>
        /// Typed text is forwarded as the displayed value only when the change came from the user,
        /// not from SetDisplayedValue writing the box.
        /// </summary>
        private void displayedValueControl_TextChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (!this.ValueIsSetting)
                {
                    // The text box is passed as sender, which makes SetDisplayedValue skip
                    // rewriting the box while still raising DisplayedValueChanged.
                    this.SetDisplayedValue(sender, this.DisplayedValueControl.Text);
                }
            }
        }

        private void displayedValueControl_TextValidated(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (this.DisplayedValueValidated != null)
                {
                    // Raises the same event as the Return key does, carrying the box's current
                    // text.
                    this.DisplayedValueValidated(sender, this.GetDisplayedValue());
                }
            }
        }

        /// <summary>
        /// The horizontal scroll bar maps its position straight to the value.
        /// </summary>
        private void valueScrollBarControl_ValueChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (!this.ValueIsSetting)
                {
                    // The position is converted back with ComputeValueFromIntegerValue, the
                    // inverse of the conversion used to build the range, so a derived type decides
                    // the scale between value and position.
                    CommandValueType value = this.ComputeValueFromIntegerValue(this.ValueScrollBarControl.Value);

                    this.SetValue(sender, value);
                }
            }
        }

        /// <summary>
        /// The vertical scroll bar runs inverted, because its top is its minimum. The position is
        /// mirrored back: value = max - position + min. Example: min 0, max 100, position 30 gives
        /// 70.
        /// </summary>
        private void displayedValueScrollBarControl_ValueChanged(object sender, EventArgs eventArguments)
        {
            if (sender != this)
            {
                if (!this.ValueIsSetting)
                {
                    int integerValue = this.ComputeIntegerValueFromValue(this.MaximumValue) -
                                       this.DisplayedValueScrollBarControl.Value +
                                       this.ComputeIntegerValueFromValue(this.MinimumValue);
                    // The mirrored integer is converted back to the value type before being
                    // stored, so it passes through the same scale as the horizontal bar.
                    CommandValueType value = this.ComputeValueFromIntegerValue(integerValue);

                    // Passing the vertical bar as sender stops SetValue from repositioning this
                    // bar while the user moves it, but the horizontal bar is still updated.
                    this.SetValue(sender, value);
                }
            }
        }

#endregion

        /// <summary>
        /// The getter reads the text box directly; the setter goes through
        /// SetDisplayedValueBackColor so a write from another thread is marshalled to the UI
        /// thread.
        /// </summary>
        public virtual Color DisplayedValueBackColor
        {
            get
            {
                return this.DisplayedValueControl.BackColor;
            }

            set
            {
                this.SetDisplayedValueBackColor(value);
            }
        }

        public virtual Color DisplayedValueForeColor
        {
            get
            {
                return this.DisplayedValueControl.ForeColor;
            }

            set
            {
                this.SetDisplayedValueForeColor(value);
            }
        }

        public virtual bool DisplayedValueEnabled
        {
            get
            {
                // Returns the remembered flag, not a control's Enabled state, because a position
                // update can disable a bar for an out-of-range value while the flag stays true.
                return this.displayedValueIsEnabled;
            }

            set
            {
                this.SetDisplayedValueEnabled(value);
            }
        }

        public virtual bool DisplayedValueVisible
        {
            get
            {
                return this.displayedValueIsVisible;
            }

            set
            {
                this.SetDisplayedValueVisible(value);
            }
        }

        /// <summary>
        /// Cleared by the two range rebuild methods around their writes to Minimum, Maximum and
        /// Value, and checked first by SetValue.
        /// </summary>
        private bool ValueUpdateAllowedInternal
        {
            get
            {
                return this.valueUpdateAllowedInternal;
            }

            set
            {
                this.valueUpdateAllowedInternal = value;
            }
        }

#region IValueCommandGraphicalInterface<CommandValueType> Members

        /// <summary>
        /// Does nothing while the ranges are being rebuilt or when the value is unchanged. The
        /// scroll bar that sent the change is not repositioned, which would fight the user's drag.
        /// Listeners receive the sender as mapped by InternalSenderTool.
        /// </summary>
        public virtual void SetValue(object sender, CommandValueType newValue)
        {
            if (this.ValueUpdateAllowedInternal)
            {
                // Only a different value goes further, so setting the same value twice raises
                // ValueChanged once.
                bool valueChanged = !this.ValuesAreEquals(this.GetValue(), newValue);
                if (valueChanged)
                {
                    this.valueIsSetting = true;

                    // Stored before the bars are moved, because both position updates read it back
                    // through GetValue.
                    this.value = newValue;

                    if (sender != this.ValueScrollBarControl)
                    {
                        // Example with min 0 and max 100: dragging the horizontal bar to 40 stores
                        // 40, leaves that bar alone and moves the vertical bar to 100 - 40 + 0 =
                        // 60.
                        this.UpdateValueScrollBarPosition();
                    }

                    if (sender != this.DisplayedValueScrollBarControl)
                    {
                        this.UpdateDisplayedValueScrollBarPosition();
                    }

                    if (this.ValueChanged != null)
                    {
                        // Raised while valueIsSetting is still true, so child change handlers
                        // triggered by a listener are ignored until this returns.
                        this.ValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), this.value);
                    }

                    // Cleared only after listeners have run, so any child change event triggered
                    // during the call is ignored.
                    this.valueIsSetting = false;
                }
            }
        }

        /// <summary>
        /// Returns the stored value; it is never read back from either scroll bar or the text box.
        /// </summary>
        public virtual CommandValueType GetValue()
        {
            return this.value;
        }

        public virtual CommandValueType MinimumValue
        {
            get
            {
                return this.minimumValue;
            }

            // Any change of the minimum rebuilds both scroll bar ranges and steps; no check keeps
            // it below the maximum.
            set
            {
                bool valueChanged = !this.ValuesAreEquals(this.minimumValue, value);
                if (valueChanged)
                {
                    // Set while the bars are rebuilt so their change handlers ignore the positions
                    // they are given; SetValue is blocked as well by the cleared update flag.
                    this.valueIsSetting = true;

                    this.minimumValue = value;

                    // The current value is kept as it is; if it falls outside the new range, the
                    // position updates disable the bars rather than move the value.
                    this.UpdateValueScrollBars();

                    this.valueIsSetting = false;
                }
            }
        }

        public virtual CommandValueType MaximumValue
        {
            get
            {
                return this.maximumValue;
            }

            set
            {
                bool valueChanged = !this.ValuesAreEquals(this.maximumValue, value);
                if (valueChanged)
                {
                    this.valueIsSetting = true;

                    this.maximumValue = value;

                    // Same sequence as the minimum setter; raising the maximum above a value that
                    // was out of range can re-enable a bar.
                    this.UpdateValueScrollBars();

                    this.valueIsSetting = false;
                }
            }
        }

        public virtual CommandValueType ValueMinimumStep
        {
            get
            {
                return this.valueMinimumStep;
            }

            // Step changes always rebuild the ranges, since the large step enters the scroll bar
            // maximum.
            set
            {
                this.valueMinimumStep = value;

                // Unlike the range setters, there is no equality check and valueIsSetting stays
                // false; SetValue is kept out only by the update flag the range rebuild clears.
                this.UpdateValueScrollBars();
            }
        }

        public virtual CommandValueType ValueMaximumStep
        {
            get
            {
                return this.valueMaximumStep;
            }

            set
            {
                this.valueMaximumStep = value;

                this.UpdateValueScrollBars();
            }
        }

        /// <summary>
        /// Raised by SetValue only, after both bars have been positioned, with the new value.
        /// </summary>
        public event ValueCommandValueChangedDelegate<CommandValueType> ValueChanged;

        /// <summary>
        /// Marshals to the UI thread when needed. The text box is written only when it was not
        /// itself the sender, so typed text is not overwritten; DisplayedValueChanged fires only
        /// for a real change of text.
        /// </summary>
        public virtual void SetDisplayedValue(object sender, string newValue)
        {
            if (this.InvokeRequired)
            {
                // Re-entered on the UI thread with the same arguments; the caller waits until that
                // call has finished.
                this.Invoke(new SetTextSenderDelegate(this.SetDisplayedValue), new object[] { sender, newValue });
            }
            else
            {
                // Proceeds when the text box itself is the sender, whose text is already in place,
                // or when the new text differs from the box's current text.
                if ((sender == this.DisplayedValueControl) || !this.GetDisplayedValue().Equals(newValue))
                {
                    this.valueIsSetting = true;

                    if (sender != this.DisplayedValueControl)
                    {
                        // Writing the box raises its change handler, which is ignored because
                        // valueIsSetting is now true.
                        this.DisplayedValueControl.Text = newValue;
                    }

                    if (this.DisplayedValueChanged != null)
                    {
                        // The text read back from the box is sent, so listeners see exactly what
                        // the box holds after the write.
                        this.DisplayedValueChanged(this.InternalSenderTool.GetSenderForOutside(sender), this.GetDisplayedValue());
                    }

                    this.valueIsSetting = false;
                }
            }
        }

        /// <summary>
        /// The displayed text is not stored separately: it is the box's live text, and nothing in
        /// this class derives it from the value or writes it into it.
        /// </summary>
        public virtual string GetDisplayedValue()
        {
            return this.DisplayedValueControl.Text;
        }

        /// <summary>
        /// The getter reads the label directly; the setter changes only that label text, not
        /// MinimumValue or any scroll bar range.
        /// </summary>
        public virtual string DisplayedMinimumValue
        {
            get
            {
                return this.DisplayedMinimumValueControl.Text;
            }

            set
            {
                this.SetDisplayedMinimumValue(value);
            }
        }

        public virtual string DisplayedMaximumValue
        {
            get
            {
                return this.DisplayedMaximumValueControl.Text;
            }

            set
            {
                this.SetDisplayedMaximumValue(value);
            }
        }

        /// <summary>
        /// Assigning null removes the filter, after which every key reaches the text box.
        /// </summary>
        public ValueCommandDisplayedValueCheckCharDelegate DisplayedValueCheckChar
        {
            get
            {
                return this.displayedValueCheckChar;
            }

            set
            {
                this.displayedValueCheckChar = value;
            }
        }

        /// <summary>
        /// Raised by SetDisplayedValue, both for user typing and for code writes that change the
        /// text.
        /// </summary>
        public event ValueCommandDisplayedValueChangedDelegate DisplayedValueChanged;

        /// <summary>
        /// Raised by the Return key and by the text validated handler, each time with the box's
        /// current text.
        /// </summary>
        public event ValueCommandDisplayedValueValidatedDelegate DisplayedValueValidated;

#endregion

        /// <summary>
        /// Like the other label texts, the getter reads the control and the setter marshals to the
        /// UI thread before writing it.
        /// </summary>
        public virtual string ValueLabel
        {
            get
            {
                return this.ValueLabelControl.Text;
            }

            set
            {
                this.SetValueLabel(value);
            }
        }

        public virtual string MinimumValueLabel
        {
            get
            {
                return this.MinimumValueLabelControl.Text;
            }

            set
            {
                this.SetMinimumValueLabel(value);
            }
        }

        public virtual string MaximumValueLabel
        {
            get
            {
                return this.MaximumValueLabelControl.Text;
            }

            set
            {
                this.SetMaximumValueLabel(value);
            }
        }

#region Events callers

        /// <summary>
        /// Order matters: the ranges must be set before the steps and positions that depend on
        /// them.
        /// </summary>
        protected virtual void UpdateValueScrollBars()
        {
            this.UpdateValueScrollBar();
            // Each of the three calls marshals itself to the UI thread, so this method can be
            // called from any thread.
            this.UpdateDisplayedValueScrollBar();
            this.UpdateValueScrollBarsSteps();
        }

        protected virtual void UpdateValueScrollBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVoidDelegate(this.UpdateValueScrollBar));
            }
            else
            {
                // Setting the range or the position can raise the bar's ValueChanged; with the
                // flag cleared, SetValue ignores the call that follows.
                this.ValueUpdateAllowedInternal = false;

                // Both bounds are converted on every rebuild, so a derived type's scale applies to
                // the range as well as to positions.
                int minimumValue = this.ComputeIntegerValueFromValue(this.MinimumValue);
                int maximumValue = this.ComputeIntegerValueFromValue(this.MaximumValue);

                // Minimum is set first; in a Windows Forms scroll bar a new Minimum above the old
                // Maximum also raises Maximum, before Maximum gets its own value below.
                this.ValueScrollBarControl.Minimum = minimumValue;
                // The large step is added so the full value range stays reachable by dragging; see
                // _ValueScrollBarMaximumValueCorrection.
                this.ValueScrollBarControl.Maximum = maximumValue + this.ComputeIntegerValueFromValue(this.valueMaximumStep) + this._ValueScrollBarMaximumValueCorrection;

                // The bar is repositioned inside the blocked section, because the new range may
                // move or disable it.
                this.UpdateValueScrollBarPosition();

                this.ValueUpdateAllowedInternal = true;
            }
        }

        protected virtual void UpdateValueScrollBarPosition()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVoidDelegate(this.UpdateValueScrollBarPosition));
            }
            else
            {
                // A value outside the scroll bar range disables the bar instead of assigning it,
                // because assigning an out-of-range Value throws.
                int value = this.ComputeIntegerValueFromValue(this.GetValue());

                // The upper bound checked is the extended Maximum: with min 0, max 100 and large
                // step 10 the bar's Maximum is 109, so values 0 to 109 are assigned and 110
                // disables the bar.
                if ((value >= this.ValueScrollBarControl.Minimum) && (value <= this.ValueScrollBarControl.Maximum))
                {
                    // An in-range value restores the remembered enabled state, so a bar disabled
                    // earlier for a bad value comes back on.
                    this.ValueScrollBarControl.Enabled = this.displayedValueIsEnabled;
                    this.ValueScrollBarControl.Value = value;
                }
                else
                {
                    this.ValueScrollBarControl.Enabled = false;
                }
            }
        }

        protected virtual void UpdateDisplayedValueScrollBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVoidDelegate(this.UpdateDisplayedValueScrollBar));
            }
            else
            {
                // Same blocking as for the horizontal bar, since this bar's ValueChanged would
                // also feed back into SetValue.
                this.ValueUpdateAllowedInternal = false;

                int minimumValue = this.ComputeIntegerValueFromValue(this.MinimumValue);
                int maximumValue = this.ComputeIntegerValueFromValue(this.MaximumValue);

                this.DisplayedValueScrollBarControl.Minimum = minimumValue;
                // Uses the same extended maximum as the horizontal bar, so both share one range
                // and the mirroring formula keeps positions inside it.
                this.DisplayedValueScrollBarControl.Maximum = maximumValue + this.ComputeIntegerValueFromValue(this.valueMaximumStep) + this._ValueScrollBarMaximumValueCorrection;

                this.UpdateDisplayedValueScrollBarPosition();

                this.ValueUpdateAllowedInternal = true;
            }
        }

        protected virtual void UpdateDisplayedValueScrollBarPosition()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVoidDelegate(this.UpdateDisplayedValueScrollBarPosition));
            }
            else
            {
                // Mirrored position for the inverted vertical bar: max - value + min. Example: min
                // 0, max 100, value 70 gives 30.
                int value = this.ComputeIntegerValueFromValue(this.MaximumValue) -
                            this.ComputeIntegerValueFromValue(this.GetValue()) +
                            this.ComputeIntegerValueFromValue(this.MinimumValue);

                // A value above the maximum mirrors below the minimum and disables the bar: with
                // min 0 and max 100, a value of 120 gives -20.
                if ((value >= this.DisplayedValueScrollBarControl.Minimum) && (value <= this.DisplayedValueScrollBarControl.Maximum))
                {
                    this.DisplayedValueScrollBarControl.Enabled = this.displayedValueIsEnabled;
                    this.DisplayedValueScrollBarControl.Value = value;
                }
                else
                {
                    this.DisplayedValueScrollBarControl.Enabled = false;
                }
            }
        }

        protected virtual void UpdateValueScrollBarsSteps()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetVoidDelegate(this.UpdateValueScrollBarsSteps));
            }
            else
            {
                // Steps are written after both ranges, as UpdateValueScrollBars orders; the same
                // integers are used for both bars.
                this.ValueScrollBarControl.SmallChange = this.ComputeIntegerValueFromValue(this.ValueMinimumStep);
                this.ValueScrollBarControl.LargeChange = this.ComputeIntegerValueFromValue(this.ValueMaximumStep);

                this.DisplayedValueScrollBarControl.SmallChange = this.ComputeIntegerValueFromValue(this.ValueMinimumStep);
                this.DisplayedValueScrollBarControl.LargeChange = this.ComputeIntegerValueFromValue(this.ValueMaximumStep);
            }
        }

#endregion

        /// <summary>
        /// Read-only access to the child controls; the handlers and update methods go through these
        /// getters rather than the fields.
        /// </summary>
        public TextBox DisplayedValueControl
        {
            get
            {
                return this.displayedValueControl;
            }
        }

        public VScrollBar DisplayedValueScrollBarControl
        {
            get
            {
                return this.displayedValueScrollBarControl;
            }
        }

        public Label DisplayedMinimumValueControl
        {
            get
            {
                return this.displayedMinimumValueControl;
            }
        }

        public Label DisplayedMaximumValueControl
        {
            get
            {
                return this.displayedMaximumValueControl;
            }
        }

        public Label ValueLabelControl
        {
            get
            {
                return this.valueLabelControl;
            }
        }

        public Label MinimumValueLabelControl
        {
            get
            {
                return this.minimumValueLabelControl;
            }
        }

        public Label MaximumValueLabelControl
        {
            get
            {
                return this.maximumValueLabelControl;
            }
        }

        public HScrollBar ValueScrollBarControl
        {
            get
            {
                return this.valueScrollBarControl;
            }
        }

        /// <summary>
        /// Like the other setters below, it re-invokes itself on the UI thread with the same
        /// argument when called from another thread.
        /// </summary>
        protected void SetDisplayedValueBackColor(Color color)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetColorDelegate(this.SetDisplayedValueBackColor), new object[] { color });
            }
            else
            {
                this.DisplayedValueControl.BackColor = color;
            }
        }

        protected void SetDisplayedValueForeColor(Color color)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetColorDelegate(this.SetDisplayedValueForeColor), new object[] { color });
            }
            else
            {
                this.DisplayedValueControl.ForeColor = color;
            }
        }

        protected void SetDisplayedValueEnabled(bool enabled)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBoolDelegate(this.SetDisplayedValueEnabled), new object[] { enabled });
            }
            else
            {
                // The scroll bars follow this flag, and a later position update keeps a bar
                // disabled while the flag is cleared.
                this.displayedValueIsEnabled = enabled;

                // Enabling turns both bars on even when the current value lies outside their
                // range; the next position update disables such a bar again.
                this.DisplayedValueControl.Enabled = this.displayedValueIsEnabled;
                this.DisplayedValueScrollBarControl.Enabled = this.displayedValueIsEnabled;

                this.ValueScrollBarControl.Enabled = this.displayedValueIsEnabled;
            }
        }

        protected void SetDisplayedValueVisible(bool visible)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetBoolDelegate(this.SetDisplayedValueVisible), new object[] { visible });
            }
            else
            {
                // The flag and all eight child controls change together, so the labels, texts and
                // bars are always shown or hidden as one group.
                this.displayedValueIsVisible = visible;

                this.MinimumValueLabelControl.Visible = this.displayedValueIsVisible;
                this.ValueLabelControl.Visible = this.displayedValueIsVisible;
                this.MaximumValueLabelControl.Visible = this.displayedValueIsVisible;

                this.DisplayedMinimumValueControl.Visible = this.displayedValueIsVisible;
                this.DisplayedValueControl.Visible = this.displayedValueIsVisible;
                this.DisplayedValueScrollBarControl.Visible = this.displayedValueIsVisible;
                this.DisplayedMaximumValueControl.Visible = this.displayedValueIsVisible;

                this.ValueScrollBarControl.Visible = this.displayedValueIsVisible;
            }
        }

        protected void SetDisplayedMinimumValue(string value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextDelegate(this.SetDisplayedMinimumValue), new object[] { value });
            }
            else
            {
                // Only the label text changes; MinimumValue and the scroll bar ranges are
                // untouched, so the shown text and the real bound can differ.
                this.DisplayedMinimumValueControl.Text = value;
            }
        }

        protected void SetDisplayedMaximumValue(string value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextDelegate(this.SetDisplayedMaximumValue), new object[] { value });
            }
            else
            {
                // Only the label text changes; MaximumValue and the scroll bar ranges are
                // untouched.
                this.DisplayedMaximumValueControl.Text = value;
            }
        }

        protected void SetValueLabel(string label)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextDelegate(this.SetValueLabel), new object[] { label });
            }
            else
            {
                // Sets the caption label, distinct from the text box that holds the displayed
                // value.
                this.ValueLabelControl.Text = label;
            }
        }

        protected void SetMinimumValueLabel(string label)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextDelegate(this.SetMinimumValueLabel), new object[] { label });
            }
            else
            {
                this.MinimumValueLabelControl.Text = label;
            }
        }

        protected void SetMaximumValueLabel(string label)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SetTextDelegate(this.SetMaximumValueLabel), new object[] { label });
            }
            else
            {
                this.MaximumValueLabelControl.Text = label;
            }
        }
    }
}
