using DeviceView.ControlPanel.Common;

namespace DeviceView.ControlPanel.Controls {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    using DeviceView.ControlPanel.Properties;

    /// <summary>
    /// Lever-style toggle drawn from one of four bitmaps chosen by Checked (up when checked) and
    /// Enabled. The bitmap fills the control, so the surrounding area is painted from the parent to
    /// look transparent.
    /// </summary>
    public class LeverSwitch : CheckBox {
        // Attributes
        #region Members
        // This object contains all the bitmaps available for the states of the lever
        private readonly LeverStateBitmaps stateBitmaps = null;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        // Constructors
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public LeverSwitch() {
            // The designer sets a fixed 25x71 size here. AutoSize, set below, then takes over and
            // sizes the control from the current bitmap.
            this.InitializeComponent();

            // Argument order must match the LeverStateBitmaps constructor: down-disabled,
            // down-enabled, up-disabled, up-enabled. Swapping two of them would show the wrong
            // lever picture with no error.
            this.stateBitmaps = new LeverStateBitmaps(
                Resources.DisabledDownLever,
                Resources.EnabledDownLever,
                Resources.DisabledUpLever,
                Resources.EnabledUpLever);

            // With AutoSize on, the size comes from GetPreferredSize, which is the bitmap size
            // plus Padding.
            this.AutoSize = true;
            this.DoubleBuffered = true;

            #region control styles
            // UserPaint is needed so that OnPaint replaces the standard check box drawing.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Opaque must stay false so that OnPaintBackground runs and can copy the parent's
            // pixels behind the lever.
            this.SetStyle(ControlStyles.Opaque, false);
            #endregion
        }
        #endregion

        #region Delegates
        /// <summary>
        /// Delegate used to marshal OnPaintBackground to the UI thread
        /// </summary>
        protected delegate void OnPaintBackgroundDelegate(PaintEventArgs eventArguments);

        /// <summary>
        /// Delegate used to marshal OnPaint to the UI thread
        /// </summary>
        protected delegate void OnPaintDelegate(PaintEventArgs eventArguments);

        /// <summary>
        /// Delegate used to marshal PaintTransparentBackground to the UI thread
        /// </summary>
        protected delegate void PaintTransparentBackgroundDelegate(Graphics graphics, Rectangle clipRect);
        #endregion

        // Accessors
        #region Accessors
        /// <summary>
        /// Getter for stateBitmaps
        /// </summary>
        protected LeverStateBitmaps StateBitmaps {
            get { return this.stateBitmaps; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// OnPaint event handler
        /// </summary>
        protected override void OnPaint(PaintEventArgs eventArguments) {
            // Painting is marshalled onto the thread that owns the handle. Invoke blocks the
            // caller until the paint has finished.
            if (this.InvokeRequired)
            {
                this.Invoke(new OnPaintDelegate(this.OnPaint), new object[] { eventArguments });
            }
            else
            {
                // The parent's background is drawn first so that transparent pixels in the bitmap
                // show the parent rather than stale content.
                this.PaintTransparentBackground(eventArguments.Graphics, this.ClientRectangle);

                // Checked maps to "up". A null bitmap here, from a missing resource, would make
                // DrawImage throw.
                Bitmap bitmap = this.StateBitmaps.GetBitmap(this.Checked, this.Enabled);
                // The bitmap is drawn at its own size from the top-left corner, so Padding adds
                // empty space only on the right and bottom.
                eventArguments.Graphics.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);

                if (this.Focused && this.ShowFocusCues)
                {
                    ControlPaint.DrawFocusRectangle(
                       eventArguments.Graphics,
                       this.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// OnClick event handler
        /// </summary>
        protected override void OnClick(EventArgs eventArguments) {
            base.OnClick(eventArguments);

            // Refresh repaints at once so the lever image follows the new Checked value without
            // waiting for the next invalidation.
            this.Refresh();
        }

        /// <summary>
        /// OnEnableChanged event handler
        /// </summary>
        protected override void OnEnabledChanged(EventArgs eventArguments) {
            base.OnEnabledChanged(eventArguments);

            // The bitmap depends on Enabled, so a change in Enabled must repaint the lever.
            this.Refresh();
        }

        /// <summary>
        /// OnPaintBackground event handler
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs eventArguments) {
            if (this.InvokeRequired)
            {
                this.Invoke(new OnPaintBackgroundDelegate(this.OnPaintBackground), new object[] { eventArguments });
            }
            else
            {
                // In the designer the parent is not painted through this control. A gradient
                // stands in so the control stays visible.
                if (this.DesignMode)
                {
                    // Bounds is in parent coordinates, so the gradient is offset by Location. The
                    // brush is disposed just below, but not if FillRectangle throws.
                    LinearGradientBrush brush = new LinearGradientBrush(this.Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);
                    eventArguments.Graphics.FillRectangle(brush, this.Bounds);
                    brush.Dispose();
                }
                else
                {
                    this.PaintTransparentBackground(eventArguments.Graphics, this.ClientRectangle);
                }
            }
        }

        /// <summary>
        /// Getter for the lever preferred size
        /// </summary>
        public override Size GetPreferredSize(Size proposedSize) {
            // The size follows the current state's bitmap. If the four bitmaps differ in size, the
            // preferred size changes when Checked or Enabled changes.
            Bitmap currentBitmap = this.StateBitmaps.GetBitmap(this.Checked, this.Enabled);
            Size preferredSize = new Size(currentBitmap.Width, currentBitmap.Height);
            return preferredSize + this.Padding.Size;
        }

        /// <summary>
        /// Paint the button transparently
        /// </summary>
        protected void PaintTransparentBackground(Graphics graphics, Rectangle clipRect) {
            if (this.InvokeRequired)
            {
                this.Invoke(new PaintTransparentBackgroundDelegate(this.PaintTransparentBackground), new object[] { graphics, clipRect });
            }
            else
            {
                if (this.Parent != null)
                {
                    // This moves the clip rectangle into the parent's coordinates. Example: at
                    // Location (10, 20), the client rectangle (0, 0, 25, 71) becomes (10, 20, 25,
                    // 71).
                    clipRect.Offset(this.Location);

                    PaintEventArgs eventArguments = new PaintEventArgs(graphics, clipRect);

                    // The graphics state is saved because the translation below must not leak into
                    // the lever drawing that follows in OnPaint.
                    GraphicsState state = graphics.Save();
                    graphics.SmoothingMode = SmoothingMode.HighSpeed;
                    try
                    {
                        // This shifts the origin so that the parent's paint code, which draws in
                        // its own coordinates, lands under this control.
                        graphics.TranslateTransform(-this.Location.X, -this.Location.Y);

                        // The background is painted first, then the foreground, so that any custom
                        // drawing on the parent appears behind the lever.
                        this.InvokePaintBackground(this.Parent, eventArguments);
                        this.InvokePaint(this.Parent, eventArguments);
                    }
                    finally
                    {
                        graphics.Restore(state);
                        // clipRect is a struct passed by value, so undoing the offset has no
                        // effect outside this method.
                        clipRect.Offset(-this.Location.X, -this.Location.Y);
                    }
                }
                else
                {
                    // Without a parent there is nothing to copy, so a gradient is used. Bounds
                    // equals the client area only when Location is (0, 0).
                    LinearGradientBrush brush = new LinearGradientBrush(this.Bounds, SystemColors.ControlLightLight, SystemColors.ControlLight, LinearGradientMode.Vertical);
                    graphics.FillRectangle(brush, this.Bounds);
                    brush.Dispose();
                }
            }
        }

        #endregion

        // Working methods
        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && this.components != null) {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            // 
            // LeverSwitch
            // 
            Name = "LeverSwitch";
            this.Size = new Size(25, 71);
            this.ResumeLayout(false);
        }
        #endregion

        #region Inner classes

        /// <summary>
        /// This object contains the four bitmaps of a lever depending on its Up/Down and Enabled/Disabled state.
        /// </summary>
        protected class LeverStateBitmaps {
            #region Attributes
            /// <summary>
            /// These are set once in the constructor and never changed. The lever shares the
            /// resource bitmaps rather than owning them.
            /// </summary>
            private readonly Bitmap bitmapUpEnabled = null;
            private readonly Bitmap bitmapUpDisabled = null;
            private readonly Bitmap bitmapDownEnabled = null;
            private readonly Bitmap bitmapDownDisabled = null;
            #endregion

            #region Constructors
            /// <summary>
            /// Constructor
            /// </summary>
            public LeverStateBitmaps(Bitmap bitmapDownDisabled, Bitmap bitmapDownEnabled, Bitmap bitmapUpDisabled, Bitmap bitmapUpEnabled) {
                this.bitmapDownDisabled = bitmapDownDisabled;
                this.bitmapDownEnabled = bitmapDownEnabled;
                this.bitmapUpDisabled = bitmapUpDisabled;
                this.bitmapUpEnabled = bitmapUpEnabled;
            }
            #endregion

            #region Accessors
            /// <summary>
            /// Getter for bitmap associated to the lever current state.
            /// </summary>
            public Bitmap GetBitmap(bool up, bool enabled) {
                // up selects the up pair and enabled selects within that pair. A null bitmap is
                // returned only if one was passed to the constructor.
                Bitmap bitmap = null;

                if (up) {
                    bitmap = this.GetUpBitmap(enabled);
                }
                else {
                    bitmap = this.GetDownBitmap(enabled);
                }

                return bitmap;
            }

            /// <summary>
            /// Getter for the Up state bitmap
            /// </summary>
            public Bitmap GetUpBitmap(bool enabled) {
                Bitmap bitmapUp = null;

                if (enabled) {
                    bitmapUp = this.bitmapUpEnabled;
                }
                else {
                    bitmapUp = this.bitmapUpDisabled;
                }

                return bitmapUp;
            }

            /// <summary>
            /// Getter for the enabled Up state bitmap
            /// </summary>
            public Bitmap BitmapUpEnabled {
                get { return this.bitmapUpEnabled; }
            }

            /// <summary>
            /// Getter for the disabled Up state bitmap
            /// </summary>
            public Bitmap BitmapUpDisabled {
                get { return this.bitmapUpDisabled; }
            }

            /// <summary>
            /// Getter for the Down state bitmap
            /// </summary>
            public Bitmap GetDownBitmap(bool enabled) {
                Bitmap bitmapDown = null;

                if (enabled) {
                    bitmapDown = this.bitmapDownEnabled;
                }
                else {
                    bitmapDown = this.bitmapDownDisabled;
                }

                return bitmapDown;
            }

            /// <summary>
            /// Getter for the enabled down state bitmap
            /// </summary>
            public Bitmap BitmapDownEnabled {
                get { return this.bitmapDownEnabled; }
            }

            /// <summary>
            /// Getter for the disabled down state bitmap
            /// </summary>
            public Bitmap BitmapDownDisabled {
                get { return this.bitmapDownDisabled; }
            }
            #endregion
        }
        #endregion
    }
}
