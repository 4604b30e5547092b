namespace DeviceView.ControlPanel.Controls {
    using System;
    using Syncfusion.Windows.Forms;
    using System.Windows.Forms;


    /// <summary>
    /// Latching push button: each click toggles the Pressed state and keeps the button sunken or
    /// raised until the next click.
    /// </summary>
    public class RectangularShadedButton: ButtonAdv {
        /// <summary>
        /// This is set by OnMouseClick between OnMouseDown and OnMouseUp. It tells a completed
        /// click apart from a press released outside the button.
        /// </summary>
        private bool clickEventTriggered = false;
        /// <summary>
        /// This holds the latched state captured on mouse down, so that a cancelled press can
        /// restore it.
        /// </summary>
        private bool wasPressed = false;

        /// <summary>
        /// Constructor
        /// </summary>
        public RectangularShadedButton() {
            this.UpdateAppearance();

            this.ButtonChanged += ButtonChangedHandler;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~RectangularShadedButton() {
            // This runs on the finalizer thread, and only after the button is no longer
            // referenced.
            this.ButtonChanged -= ButtonChangedHandler;
        }

        /// <summary>
        /// Sets the appearance of the xp button in a sunken manner
        /// </summary>
        private void SetSunkenAppearance() {
            // Pressed and Normal are kept mutually exclusive. Every change sets one flag and
            // clears the other.
            this.State |= ButtonAdvState.Pressed;
            this.State &= (~(ButtonAdvState.Normal));
            this.BorderStyleAdv = ButtonAdvBorderStyle.InsetX;
        }

        /// <summary>
        /// Sets the appearance of the xp button in an out manner
        /// </summary>
        private void SetOutAppearance() {
            this.State &= (~(ButtonAdvState.Pressed));
            this.State |= ButtonAdvState.Normal;
            this.BorderStyleAdv = ButtonAdvBorderStyle.OutsetFlat;
        }

        /// <summary>
        /// Update the appearance of the button depending on its state (sunken/out)
        /// </summary>
        protected void UpdateAppearance() {
            // Pressed is the source of truth. This call only brings the border style in line with
            // it.
            if (((this.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed))
            {
                this.SetSunkenAppearance();
            }
            else
            {
                this.SetOutAppearance();
            }
        }

        #region Event Handlers

        /// <summary>
        /// Update the appearance of the button whenever one of the buttons in the group changes
        /// </summary>
        private void ButtonChangedHandler(object sender, EventArgs eventArguments) {
            // Only this button raises its change event, so the border follows each change of its
            // state, also one made in code.
            if (sender == this)
            {
                this.UpdateAppearance();
            }
        }

        protected override void OnMouseDown(MouseEventArgs eventArguments) {
            // The state is read before base handling, because the base class may change State on
            // mouse down.
            this.wasPressed = ((this.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);

            base.OnMouseDown(eventArguments);

            // This previews the toggled look while the mouse is held down.
            if (this.wasPressed) {
                this.SetOutAppearance();
            }
            else {
                this.SetSunkenAppearance();

            }

            // This is cleared on every press so that a flag left over from an earlier click cannot
            // be taken as completed.
            this.clickEventTriggered = false;
        }

        protected override void OnMouseClick(MouseEventArgs eventArguments) {
            base.OnMouseClick(eventArguments);

            this.clickEventTriggered = true;
        }

        protected override void OnMouseUp(MouseEventArgs eventArguments) {
            base.OnMouseUp(eventArguments);

            // After a real click, the appearance follows whatever Pressed state the click left
            // behind.
            if (this.clickEventTriggered)
            {
                bool isSunken = ((this.State & ButtonAdvState.Pressed) == ButtonAdvState.Pressed);
                if (isSunken)
                {
                    this.SetSunkenAppearance();
                }
                else
                {
                    this.SetOutAppearance();
                }
            }
            else
            {
                // No click happened, for example because the mouse was released outside. The state
                // captured at mouse down is restored, undoing the preview.
                if (this.wasPressed)
                {
                    this.SetSunkenAppearance();
                }
                else
                {
                    this.SetOutAppearance();
                }
            }

            this.clickEventTriggered = false;
        }
        #endregion
    }
}
