using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace DeviceView.CommandPanel.Commands.Generic.Controls
{
/// <summary>
/// Lever switch (a toggle-button that look like a sliding switch by two sliding bitmaps).
/// </summary>
public class LeverSwitch :
System.Windows.Forms.CheckBox
{
    #region Subclasses definition

    /// <summary>
    /// Lever state bitmaps.
    /// </summary>
    protected class LeverStateBitmaps
    {
    #region Methods

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    /// <param name="bitmapDownDisabled">
    /// Bitmap for switch in down state and disabled enabled (no clickable).
    /// </param>
    /// <param name="bitmapDownEnabled">
    /// Bitmap for switch in down state and enabled (clickable).
    /// </param>
    /// <param name="bitmapUpDisabled">
    /// Bitmap for switch in up state and disabled enabled (no clickable).
    /// </param>
    /// <param name="bitmapUpEnabled">
    /// Bitmap for switch in up state and enabled (clickable).
    /// </param>
    public LeverStateBitmaps(Bitmap bitmapDownDisabled, Bitmap bitmapDownEnabled, Bitmap bitmapUpDisabled, Bitmap bitmapUpEnabled)
    {
        // Store up of bitmaps references
        this.bitmapDownDisabled = bitmapDownDisabled;
        this.bitmapDownEnabled = bitmapDownEnabled;
        this.bitmapUpDisabled = bitmapUpDisabled;
        this.bitmapUpEnabled = bitmapUpEnabled;
    }
    #endregion

    #region Getters / Setters

    #region Generic methods

    /// <summary>
    /// Retrieve a bitmap of the lever switch state.
    /// </summary>
    /// <param name="up">
    /// If <code>true</code>, <code>up</code> state ; else <code>down</code> state.
    /// </param>
    /// <param name="enabled">
    /// If <code>true</code>, <code>enabled</code> state ; else <code>disabled</code> state.
    /// </param>
    /// <returns>
    /// Bitmap of a lever switch.
    /// </returns>
    public Bitmap GetBitmap(bool up, bool enabled)
    {
        Bitmap bitmap = null;

        if (up)
        {
            bitmap = GetUpBitmap(enabled);
        }
        else
        {
            bitmap = GetDownBitmap(enabled);
        }

        return bitmap;
    }
    #endregion

    #region Getters

    #region Up bitmaps

    /// <summary>
    /// Retrieve a bitmap of the <code>up</code> state of the lever switch.
    /// </summary>
    /// <param name="enabled">
    /// If <code>true</code>, <code>enabled</code> state ; else <code>disabled</code> state.
    /// </param>
    /// <returns>
    /// <code>up</code> state bitmap of a lever switch.
    /// </returns>
    public Bitmap GetUpBitmap(bool enabled)
    {
        Bitmap bitmap = null;

        if (enabled)
        {
            bitmap = bitmapUpEnabled;
        }
        else
        {
            bitmap = bitmapUpDisabled;
        }

        return bitmap;
    }

    /// <summary>
    /// Retrieve bitmap for switch in up state and enabled (clickable).
    /// </summary>
    /// <value>
    /// Bitmap of lever switch in up state suitable for enabled state.
    /// </value>
    public Bitmap BitmapUpEnabled
    {
        get
        {
            return bitmapUpEnabled;
        }
    }

    /// <summary>
    /// Retrieve bitmap for switch in up state and disabled enabled (no clickable).
    /// </summary>
    /// <value>
    /// Bitmap of lever switch in up state suitable for disabled state.
    /// </value>
    public Bitmap BitmapUpDisabled
    {
        get
        {
            return bitmapUpDisabled;
        }
    }
    #endregion

    #region Down bitmaps

    /// <summary>
    /// Retrieve a bitmap of the <code>down</code> state of the lever switch.
    /// </summary>
    /// <param name="enabled">
    /// If <code>true</code>, <code>enabled</code> state ; else <code>disabled</code> state.
    /// </param>
    /// <returns>
    /// <code>down</code> state bitmap of a lever switch.
    /// </returns>
    public Bitmap GetDownBitmap(bool enabled)
    {
        Bitmap bitmap = null;

        if (enabled)
        {
            bitmap = bitmapDownEnabled;
        }
        else
        {
            bitmap = bitmapDownDisabled;
        }

        return bitmap;
    }

    /// <summary>
    /// Retrieve bitmap for switch in down state and enabled (clickable).
    /// </summary>
    /// <value>
    /// Bitmap of lever switch in down state suitable for enabled state.
    /// </value>
    public Bitmap BitmapDownEnabled
    {
        get
        {
            return bitmapDownEnabled;
        }
    }

    /// <summary>
    /// Retrieve bitmap for switch in down state and disabled enabled (no clickable).
    /// </summary>
    /// <value>
    /// Bitmap of lever switch in down state suitable for disabled state.
    /// </value>
    public Bitmap BitmapDownDisabled
    {
        get
        {
            return bitmapDownDisabled;
        }
    }
    #endregion
    #endregion
    #endregion
    #endregion

    #region Attributes

    /// <summary>
    /// Bitmap for switch in <code>up</code> state and <code>enabled</code> (clickable).
    /// </summary>
    private readonly Bitmap bitmapUpEnabled = null;

    /// <summary>
    /// Bitmap for switch in <code>up</code> state and <code>disabled</code> (not clickable).
    /// </summary>
    private readonly Bitmap bitmapUpDisabled = null;

    /// <summary>
    /// Bitmap for switch in <code>down</code> state and <code>enabled</code> (clickable).
    /// </summary>
    private readonly Bitmap bitmapDownEnabled = null;

    /// <summary>
    /// Bitmap for switch in <code>down</code> state and <code>disabled</code> (not clickable).
    /// </summary>
    private readonly Bitmap bitmapDownDisabled = null;
    #endregion
    }
    #endregion

    #region Delegates

    /// <summary>
    /// Delegate used to marshal background painting to the control thread.
    /// </summary>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    protected delegate void OnPaintBackgroundDelegate(PaintEventArgs eventArguments);

    /// <summary>
    /// Delegate used to marshal painting to the control thread.
    /// </summary>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    protected delegate void OnPaintDelegate(PaintEventArgs eventArguments);

    /// <summary>
    /// Delegate used to marshal transparent background painting to the control thread.
    /// </summary>
    /// <param name="graphics">
    /// Graphics to use.
    /// </param>
    /// <param name="clipRect">
    /// The client rectangle to restrict.
    /// </param>
    protected delegate void PaintTransparentBackgroundDelegate(Graphics graphics, Rectangle clipRect);
    #endregion

    #region Attributes

    /// <summary>
    /// Template of lever switch bitmaps.
    /// </summary>
    private readonly LeverStateBitmaps stateBitmaps = null;

    /// <summary>
    /// Designer components container.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    #endregion

    #region Constructors

    /// <summary>
    /// Default constructor.
    /// </summary>
    public LeverSwitch()
    {
        // InitializeComponent runs first so that its fixed 25 x 71 size is set before AutoSize is
        // turned on; after that, GetPreferredSize decides the size from the bitmap.
        InitializeComponent();

        // Define the bitmaps of the lever switch
        stateBitmaps = new LeverStateBitmaps(DeviceView.CommandPanel.Properties.Resources.DisabledDownLever,
                                                                                                             DeviceView.CommandPanel.Properties.Resources.EnabledDownLever,
                                                                                                             DeviceView.CommandPanel.Properties.Resources.DisabledUpLever,
                                                                                                             DeviceView.CommandPanel.Properties.Resources.EnabledUpLever);

        // Reset the control width and height to fit the whole bitmap
        AutoSize = true;

        // Prevent flicker
        DoubleBuffered = true;

        // GETS OR SETS A VALUE THAT INDICATES WHETHER THE CONTROL PAINTS ITSELF
        // ***** 1 ==> Paints the background of the control and calls the event OnPaint (necessary here)
        // ***** 2 ==> ResizeRedraw, the control is to be redrawn when resizing.
        // ***** 3 ==> The control accepts the alpha component of the System.Drawing.Color structure
        // as a transparency value for the control's BackColor
        // ***** 4 ==> All painting occurs in the WM_PAINT methods
        // ***** 5 ==> The control is drawn double-buffered
        SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw |
            ControlStyles.SupportsTransparentBackColor |
            ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer,
            true);

        // LIMITATIONS: Cannot be transparent if ControlStyles.Opaque attribute applied.
        SetStyle(ControlStyles.Opaque, false);
    }
    #endregion

    #region Getters / Setters

    /// <summary>
    /// Retrieve the graphics of lever bitmaps.
    /// </summary>
    /// <value>
    /// Bitmap of lever switch.
    /// </value>
    protected LeverStateBitmaps StateBitmaps
    {
        get
        {
            return stateBitmaps;
        }
    }
    #endregion

    #region Methods

    #region Event handlers

    #region Overrided event handlers

    // Repaint when it needs to (and MANUALLY -und correctly- calls the event OnPaint).
    // PaintEventArgs eventArgs : The graphician toward which to draw on.
    /// <summary>
    /// Drawing method.
    /// </summary>
    /// <param name="eventArguments">
    /// Graphician toward which to draw on.
    /// </param>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Design",
        "CA1031:DoNotCatchGeneralExceptionTypes",
        Justification = @"We do not have any information about what kind of exception can be thrown into this scope that reflect basic exception in .NET framework (for example : InvalidWin32Exception).")]
    protected override void OnPaint(System.Windows.Forms.PaintEventArgs eventArguments)
    {
        // Painting must run on the thread that owns the handle. A call from another thread is
        // re-posted synchronously through Invoke with the same arguments and then returns.
        if (InvokeRequired)
        {
            Invoke(new OnPaintDelegate(OnPaint),
                new object[] {eventArguments});
        }
        else
        {
            // Draw the parent control behind the lever: makes it
            // look "transparent".
            PaintTransparentBackground(eventArguments.Graphics,
                ClientRectangle);

            // Draw the bitmap (using the transparency colors)
            Bitmap bitmap = null;
            // Checked selects the up bitmap and unchecked the down one, and Enabled picks the
            // enabled or disabled variant. All four bitmaps come from resources in the
            // constructor, so this lookup never needs a null check.
            bitmap = StateBitmaps.GetBitmap(Checked, Enabled);

            // The bitmap is drawn at its own pixel size at the origin, not stretched to the client
            // area. With AutoSize on, the control is sized to the bitmap plus padding, so any
            // padding is left showing the copied parent background on the right and bottom.
            eventArguments.Graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);

            // Draw focus around the switch
            if (Focused)
            {
                if (ShowFocusCues)
                {
                    // The focus rectangle is drawn last so it sits on top of the lever bitmap.
                    // ShowFocusCues is false while the user has not navigated with the keyboard,
                    // so a mouse click alone draws no rectangle.
                    ControlPaint.DrawFocusRectangle(eventArguments.Graphics,
                        ClientRectangle);
                }
            }
        }
    }

    // Lets the user toggle the switch position by clicking the mouse on it, like 
    // it's expected to work in a check box control.
    /// <summary>
    /// Press mouse button event handler.
    /// </summary>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    protected override void OnClick(EventArgs eventArguments)
    {
        // The base CheckBox click toggles Checked. The refresh has to come after it so the repaint
        // picks the bitmap for the new state.
        base.OnClick(eventArguments);

        // Refresh paints synchronously instead of waiting for the next WM_PAINT, so the lever
        // moves as soon as the click is handled.
        Refresh();
    }

    /// <summary>
    /// Enable state changed event handler.
    /// </summary>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    protected override void OnEnabledChanged(EventArgs eventArguments)
    {
        // The enabled and disabled bitmaps differ, so an immediate repaint is needed after the
        // base class has updated Enabled.
        base.OnEnabledChanged(eventArguments);

        Refresh();
    }

    /// <summary>
    /// A background paint event, responding to the need for paint the transparent pixels of the
    /// graphics correctly.
    /// </summary>
    /// <param name="eventArguments">
    /// Event arguments.
    /// </param>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Design",
        "CA1031:DoNotCatchGeneralExceptionTypes",
        Justification = @"We do not have any information about what kind of exception can be thrown into this scope that reflect basic exception in .NET framework (for example : InvalidWin32Exception).")]
    protected override void OnPaintBackground(PaintEventArgs eventArguments)
    {
        // This uses the same cross-thread marshalling as OnPaint, so the background is painted
        // only on the owning thread.
        if (InvokeRequired)
        {
            Invoke(new OnPaintBackgroundDelegate(OnPaintBackground),
                new object[] {eventArguments});
        }
        else
        {
            // If in design mode, paint the background with gradient.
            if (DesignMode)
            {
                // The designer has no running parent to copy, so it gets a vertical gradient fill
                // instead of the fake transparency.
                LinearGradientBrush brush = new LinearGradientBrush(
                    Bounds, SystemColors.ControlLightLight,
                    SystemColors.ControlLight,
                    LinearGradientMode.Vertical);

                eventArguments.Graphics.FillRectangle(brush, Bounds);

                // The brush holds a GDI+ handle, so it is released right after the single fill
                // rather than being kept for later paints.
                brush.Dispose();
            }
            else
            {
                // At run time the parent's pixels are copied behind the control. OnPaint repeats
                // this step, because the copy made here can be cleared by the double-buffered
                // paint.
                PaintTransparentBackground(eventArguments.Graphics,
                    ClientRectangle);
            }
        }
    }

    /// <summary>
    /// Caching the size of the control.
    /// </summary>
    /// <param name="proposedSize">
    /// Proposed size.
    /// </param>
    /// <returns>
    /// New size of the component.
    /// </returns>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Design",
        "CA1031:DoNotCatchGeneralExceptionTypes",
        Justification = @"We do not have any information about what kind of exception can be thrown into this scope that reflect basic exception in .NET framework (for example : InvalidWin32Exception).")]
    public override Size GetPreferredSize(Size proposedSize)
    {
        // The preferred size follows the bitmap for the current state and enabled flag. All four
        // bitmaps are expected to share one size; otherwise AutoSize would resize the control on
        // every toggle.
        Bitmap bitmap = StateBitmaps.GetBitmap(Checked, Enabled);
        Size size = new Size(bitmap.Width, bitmap.Height);

        // Padding is added on top of the bitmap. For example, a 25 x 71 bitmap with a padding of 2
        // on every side gives 29 x 75.
        return size + Padding.Size;
    }
    #endregion
    #endregion

    #region Other methods

    /// <summary>
    /// Paint the background the way it is, trying to transform the button to look like
    /// transparent.
    /// </summary>
    /// <param name="graphics">
    /// Graphics to use.
    /// </param>
    /// <param name="clipRect">
    /// The client rectangle to restrict.
    /// </param>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute(
        "Microsoft.Design",
        "CA1031:DoNotCatchGeneralExceptionTypes",
        Justification = @"We do not have any information about what kind of exception can be thrown into this scope that reflect basic exception in .NET framework (for example : InvalidWin32Exception).")]
    protected void PaintTransparentBackground(Graphics graphics,
        Rectangle clipRect)
    {
        if (InvokeRequired)
        {
            Invoke(new PaintTransparentBackgroundDelegate(PaintTransparentBackground),
                new object[] {graphics, clipRect});
        }
        else
        {
            // This works only when the control has a parent. A top-level or detached lever falls
            // back to the gradient fill.
            if (Parent != null)
        {
            // The clip rectangle is moved into the parent's coordinates. For a control at (10,
            // 20), the client rectangle (0, 0, 25, 71) becomes (10, 20, 25, 71) in the parent.
            clipRect.Offset(Location);
            PaintEventArgs e = new PaintEventArgs(graphics, clipRect);
            // The graphics state is saved so that the translation and the smoothing change below
            // do not leak into the lever bitmap drawn afterwards.
            GraphicsState state = graphics.Save();
            graphics.SmoothingMode = SmoothingMode.HighSpeed;

            try
            {
                // Shifting the origin by minus Location makes the parent draw its own area under
                // the control at this control's (0, 0).
                graphics.TranslateTransform(-Location.X,
                    -Location.Y);

                // The parent's background is painted before its foreground, in the same order the
                // parent would use itself, so its own drawing ends up over its fill.
                this.InvokePaintBackground(Parent, e);
                this.InvokePaint(Parent, e);
            }
            finally
            {
                // Restoring in finally keeps the transform from staying shifted if the parent's
                // paint throws.
                graphics.Restore(state);
                // clipRect is a struct passed by value, so undoing the offset here changes only
                // the local copy.
                clipRect.Offset(-Location.X, -Location.Y);
            }
        }
        else
        {
            // Bounds is in parent coordinates, so when the control is not at (0, 0) this fill
            // covers only part of the client area.
            LinearGradientBrush brush = new LinearGradientBrush(
                Bounds, SystemColors.ControlLightLight,
                SystemColors.ControlLight,
                LinearGradientMode.Vertical);

            graphics.FillRectangle(brush, Bounds);
            brush.Dispose();
        }
        }
    }
    #endregion

    #region Component designer methods

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// If <code>true</code>, managed resources should be disposed ; else only unmanaged ones.
    /// </param>
    protected override void Dispose(bool disposing)
    {
        // Only designer components are disposed. The bitmaps come from shared resources and are
        // not released here.
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Initialize the layout of the component.
    /// </summary>
    private void InitializeComponent()
    {
        SuspendLayout();

        Name = "LeverSwitch";
        Size = new Size(25, 71);

        ResumeLayout(false);
    }
    #endregion
    #endregion
}
}
