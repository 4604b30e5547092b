using System;
using System.Windows.Forms;
using Syncfusion.Windows.Forms;

namespace DeviceView.CommandPanel.Commands.Generic.Controls
{
/// <summary>
/// Generic behaviour for rectangular button that have a lighter shade when up or darker when down.
/// </summary>
public class RectangularShadedButton :
Syncfusion.Windows.Forms.ButtonAdv
{
    #region Constructors/Destructor

    /// <summary>
    /// Default constructor.
    /// </summary>
    public RectangularShadedButton()
    {
        // Update the appearance of the component
        UpdateAppearance();

        // Hook up to the button changed event to maintain a similar state for all component of all component instances.
        ButtonChanged += ButtonChangedHandler;
    }

    /// <summary>
    /// Product specific destructor of the class <code>RectangularShadedButton</code>.
    /// </summary>
    ~RectangularShadedButton()
    {
        // A finalizer runs on the finalizer thread after the object is unreachable, so detaching
        // from its own event at that point has no effect on when the object is collected.
        ButtonChanged -= ButtonChangedHandler;
    }
    #endregion

    #region Appearance definition methods

    /// <summary>
    /// Set the sunken aspect of the button.
    /// </summary>
    private void SetSunkenAppearance()
    {
        // Update the lighter appearance
        // (NOTE: UpdateState does not do the job since it do nothing when current state of button is isn't selected !).
        State |= ButtonAdvState.Pressed;
        // Pressed and Default are kept mutually exclusive, so exactly one of them marks whether
        // the button shows as sunken or raised.
        State &= ~ButtonAdvState.Default;

        // (NOTE: Do not use "UpdateState" because it does nothing when the control is not focused)
        BorderStyleAdv = ButtonAdvBorderStyle.Office2003DarkBorder;
    }

    /// <summary>
    /// Set the out aspect of the button.
    /// </summary>
    private void SetOutAppearance()
    {
        // Update the darker appearance
        // (NOTE: UpdateState does not do the job since it do nothing when current state of button is isn't selected !).
        State &= ~ButtonAdvState.Pressed;
        // This mirrors SetSunkenAppearance. Pressed is cleared and Default set, and the light
        // border marks the raised look.
        State |= ButtonAdvState.Default;

        // (NOTE: Do not use "UpdateState" because it does nothing when the control is not focused)
        BorderStyleAdv = ButtonAdvBorderStyle.Office2003LightBorder;
    }

    /// <summary>
    /// Update the appearance of the button based on boolean value given as argument.
    /// </summary>
    protected void UpdateAppearance()
    {
        // The appearance is chosen from the Pressed flag alone; no other state bit is looked at.
        if (((State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) ==
            Syncfusion.Windows.Forms.ButtonAdvState.Pressed))
        {
            SetSunkenAppearance();
        }
        else
        {
            SetOutAppearance();
        }
    }
    #endregion

    #region Event handler

    /// <summary>
    /// Handle button behaviour upon button state change.
    /// </summary>
    /// <param name="sender">
    /// Event sender object.
    /// </param>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    private void ButtonChangedHandler(object sender, EventArgs eventArguments)
    {
        // Only this button raises its change event, so the look follows each change of its state,
        // also one made in code.
        if (sender == this)
        {
            UpdateAppearance();
        }
    }

    /// <summary>
    /// Handle mouse down button event.
    /// </summary>
    /// <param name="eventArguments">
    /// The arguments describing the event.
    /// </param>
    protected override void OnMouseDown(MouseEventArgs eventArguments)
    {
        // Remember if the button was pressed prior to clicking
        wasPressed = ((State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) ==
            Syncfusion.Windows.Forms.ButtonAdvState.Pressed);

        // wasPressed is taken before the base handler runs, so it holds the state from before this
        // press even if the base class changes State.
        base.OnMouseDown(eventArguments);

        // Change the state of the button
        if (wasPressed)
        {
            SetOutAppearance();
        }
        else
        {
            SetSunkenAppearance();
        }

        // This clears any click left over from an earlier press, so OnMouseUp sees only a click
        // raised between this mouse-down and the next mouse-up.
        clickEventTriggered = false;
    }

    /// <summary>
    /// Handle mouse click button event.
    /// </summary>
    /// <param name="eventArguments">
    /// The arguments describing the event.
    /// </param>
    protected override void OnMouseClick(MouseEventArgs eventArguments)
    {
        base.OnMouseClick(eventArguments);

        // Windows Forms raises MouseClick before MouseUp, so the flag is already set by the time
        // OnMouseUp checks it.
        clickEventTriggered = true;
    }

    /// <summary>
    /// Handle mouse up button event.
    /// </summary>
    /// <param name="eventArguments">
    /// The arguments describing the event.
    /// </param>
    protected override void OnMouseUp(MouseEventArgs eventArguments)
    {
        // The base handler runs first so that State already reflects any toggle it makes before
        // the appearance is chosen.
        base.OnMouseUp(eventArguments);

        // Do only if mouse was clicked
        if (clickEventTriggered)
        {
            // Remember if the button was pressed after clicking
            bool isPressed = ((State & Syncfusion.Windows.Forms.ButtonAdvState.Pressed) ==
                Syncfusion.Windows.Forms.ButtonAdvState.Pressed);

            // Change the state of the button
            if (isPressed)
            {
                // After a real click, the look follows the state the base class left behind.
                SetSunkenAppearance();
            }
            else
            {
                SetOutAppearance();
            }
        }
        else
        {
            // Change the state of the button
            if (wasPressed)
            {
                // With no click, for example when the mouse was released outside the button, the
                // look goes back to the state from before the press and undoes the preview set in
                // OnMouseDown.
                SetSunkenAppearance();
            }
            else
            {
                SetOutAppearance();
            }
        }

        // This is reset after every release, so a click flag never carries over into the next
        // press.
        clickEventTriggered = false;
    }
        #endregion

        #region Attributs

    /// <summary>
    /// Indicate if the click event code has been executed after OnMouseDown and before
    /// OnMouseUp.
    /// </summary>
    private bool clickEventTriggered = false;

    /// <summary>
    /// Indicate the previous state of the button.
    /// </summary>
    private bool wasPressed = false;
    #endregion
}
}
