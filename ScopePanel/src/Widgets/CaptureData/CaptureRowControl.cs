namespace ScopePanel.Widgets.CaptureData
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;
    using ScopePanel.Properties;
    using ScopeGUI;
    using GUILibraryInterfaces.Architecture;

    /// <summary>
    /// Represents the Capture data parameters values.
    /// </summary>
    [ToolboxItem(false)]
    public sealed partial class CaptureRowControl : UserControl, IUICulture
    {
        #region Private members

        /// <summary>
        /// Parameter's tooltip getter/setter
        /// </summary>
        readonly ToolTip tooltip = new ToolTip();

        /// <summary>
        /// Backcolor for the color selection control.
        /// </summary>
        readonly Color color = Color.LightGray;

        /// <summary>
        /// The represented capture parameter.
        /// </summary>
        private ScopeGUI.CaptureDataParameterInfo captureParameterInfo;

        /// <summary>
        /// To recognize if a row has been selected.
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// Parameter's Device Name getter/setter
        /// </summary>
        private string parameterDeviceName;

        /// <summary>
        /// Parameter's path getter/setter
        /// </summary>
        private string parameterPath;

        /// <summary>
        /// Capture Parameter value getter/setter
        /// </summary>
        private string captureValue;

        #endregion

        #region Events

        /// <summary>
        /// To recognize the change in the parameter's selection.
        /// </summary>
        public event EventHandler ParameterSelectionChanged = (c, e) => { };

        #endregion

        #region ctor/dtor

        /// <summary>
        /// Initializes an instance of CaptureRowControl.
        /// </summary>
        /// <param name="parameter">The represented parameter</param>
        public CaptureRowControl(ScopeGUI.CaptureDataParameterInfo parameter)
        {
            InitializeComponent();
            // Only stores the parameter; the title, path and device name stay unset until
            // LoadParameterInfo runs, so a row must be loaded before it is matched or shown.
            captureParameterInfo = parameter;
        }
        #endregion

        #region Public interface.

        /// <summary>
        /// Overrides the getter and the setter of parameter to update the control
        /// with the informations in the parameter.
        /// </summary>
        public ScopeGUI.CaptureDataParameterInfo CaptureParameterInfo
        {
            get
            {
                return captureParameterInfo;
            }

            set
            {
                // Assigning reloads path, device name and title and blanks the shown value, so a
                // row reused for another parameter never keeps the old value.
                captureParameterInfo = value;
                LoadParameterInfo();
            }
        }

        /// <summary>
        /// Gets/sets the value indicating if the control is selected.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                isSelected = value;
                // Selection is drawn only in OnPaint, so the flag alone would not change the look
                // without this repaint.
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the parameter device name.
        /// </summary>
        public string ParameterDeviceName
        {
            get
            {
                return parameterDeviceName;
            }
        }

        /// <summary>
        /// Gets the parameter ID path.
        /// </summary>
        public string ParameterPath
        {
            get
            {
                return parameterPath;
            }
        }

        /// <summary>
        /// Sets the current value of the parameter.
        /// </summary>
        public string CaptureValue
        {
            set
            {
                // Skipping equal values avoids resetting the label text on every capture update
                // that repeats the current value.
                if (captureValue != value)
                {
                    captureValue = value;
                    // The cached value and the label move together; writing the label elsewhere
                    // lets the cache go stale, so a later equal value would be skipped.
                    glParameterValue.Text = value;
                }
            }
        }

        /// <summary>
        /// Sets tool tip.
        /// </summary>
        public string Tooltip
        {
            set
            {
                // Clears the previous text first so a changed tooltip does not leave stale entries
                // on child labels.
                tooltip.RemoveAll();

                tooltip.SetToolTip(this, value);
                // Child labels receive the same text, because hovering a label would otherwise
                // show no tooltip over most of the row.
                foreach (Control c in Controls)
                {
                    tooltip.SetToolTip(c, value);
                }
            }
        }
        
        #endregion

        #region IUICulture implementation

        /// <summary>
        /// Change the UI Culture of this control.
        /// </summary>
        /// <param name="newCulture">The new UI culture to be used.</param>
        public void ChangeUICulture(System.Globalization.CultureInfo newCulture)
        {
            // Title and tooltip are built from the parameter, not from resources, so they are
            // refreshed by SetLanguage rather than by ApplyResources.
            SetLanguage();

            ComponentResourceManager resources = new ComponentResourceManager(GetType());
            foreach (System.Windows.Forms.Control c in Controls)
            {
                resources.ApplyResources(c, c.Name, newCulture);
                if (c is IUICulture)
                {
                    (c as IUICulture).ChangeUICulture(newCulture);
                }
            }
        }

        /// <summary>
        /// Resumes the UI layout.
        /// </summary>
        public void ResumeUI()
        {
            ResumeLayout();
        }

        /// <summary>
        /// Suspends the UI layout.
        /// </summary>
        public void SuspendUI()
        {
            SuspendLayout();
        }

        #endregion

        /// <summary>
        /// Loads the parameter info.
        /// </summary>
        internal void LoadParameterInfo()
        {
            parameterPath = captureParameterInfo.Path;
            parameterDeviceName = captureParameterInfo.DeviceName;
            // Clearing the value goes through the property so the cached value and the label are
            // reset together.
            CaptureValue = string.Empty;

            // Needs captureParameterInfo set; a null parameter throws here.
            SetLanguage();
        }

        /// <summary>
        /// Override of  the Paint event to paint the control.
        /// </summary>
        /// <param name="e">Paint event argument</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            if (isSelected)
            {
                // Selected rows get a vertical white to khaki gradient; unselected rows are plain
                // white.
                using (LinearGradientBrush gBrush = new LinearGradientBrush(ClientRectangle, Color.White, Color.Khaki, 90.0f, true))
                {
                    g.FillRectangle(gBrush, ClientRectangle);
                }
            }
            else
            {
                using (LinearGradientBrush gBrush = new LinearGradientBrush(ClientRectangle, Color.White, Color.White, 90.0f, true))
                {
                    g.FillRectangle(gBrush, ClientRectangle);
                }
            }
            
            // Draws a one-pixel light gray frame just inside the client area.
            using (Pen pen = new Pen(color, 0.1f))
            {
                g.DrawLine(pen, 1, 1, 1, Height - 1);
                g.DrawLine(pen, Width - 1, 1, Width - 1, Height - 1);
                g.DrawLine(pen, 1, 1, Width - 1, 1);
                g.DrawLine(pen, 1, Height - 1, Width - 1, Height - 1);
            }
        }

        /// <summary>
        /// Tells the container that something change ooccurs
        /// (parameter or color)
        /// </summary>
        private void OnParameterSelect()
        {
            // All three click handlers route here, so a click on the title, the value or the row
            // background selects the row the same way.
            ParameterSelectionChanged(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the language to be used.
        /// </summary>
        private void SetLanguage()
        {
            // With an empty long label the title is the id alone, for example "P1" rather than "P1
            // : ".
            lblTitle.Text = captureParameterInfo.Id + (string.IsNullOrEmpty(captureParameterInfo.LongLabel) ? "" : " : " + captureParameterInfo.LongLabel);
            Tooltip = captureParameterInfo.GetTooltip();
        }

        #region Events handler
        /// <summary>
        /// Handles the Click event of the alParameterValue control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void alParameterValue_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        /// <summary>
        /// Handles the Click event of the CaptureRowUserControl control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void CaptureRowUserControl_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        /// <summary>
        /// Handles the Click event of the lblShortName control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void lblShortName_Click(object sender, EventArgs e)
        {
            OnParameterSelect();
        }

        #endregion
    }
}
