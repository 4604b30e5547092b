/*
 * Extends the WinForms combo box so that, whenever its data source is replaced, the drop-down list
 * becomes as wide as the widest item label and the box itself grows to fit that label plus a
 * margin. Widths are measured with TextRenderer in the control's current Font. Three data source
 * shapes are recognised; any other source leaves both sizes unchanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopePanel.CommonControls
{
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        public ComboBox()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();
        }

        /// <summary>
        /// Runs after the base class has rebound the items, so Font and the new DataSource are
        /// current. The width stays 0 when the source is null, of an unrecognised type or empty,
        /// and then no size is changed.
        /// </summary>
        protected override void OnDataSourceChanged(EventArgs e)
        {
            base.OnDataSourceChanged(e);

            int width = 0;

            if (DataSource != null && DataSource is List<EnumDataObject>)
            {
                List<EnumDataObject> items = (List<EnumDataObject>)DataSource;
                foreach (EnumDataObject item in items)
                {
                    int currentWidth = TextRenderer.MeasureText(item.Label, Font).Width;
                    if (currentWidth > width)
                    {
                        width = currentWidth;
                    }
                }
            }
            else if (DataSource != null && DataSource is List<RateDuration>)
            {
                List<RateDuration> items = (List<RateDuration>)DataSource;
                foreach (RateDuration item in items)
                {
                    int currentWidth = TextRenderer.MeasureText(item.Label, Font).Width;
                    if (currentWidth > width)
                    {
                        width = currentWidth;
                    }
                }
            }
            else if (DataSource is object[] && ((object[])DataSource).Length > 0 && ((object[])DataSource)[0] is string)
            {
                foreach (string item in (object[])DataSource)
                {
                    int currentWidth = TextRenderer.MeasureText(item, Font).Width;
                    if (currentWidth > width)
                    {
                        width = currentWidth;
                    }
                }
            }

            if (DataSource != null && width != 0)
            {
                DropDownWidth = width;
                // The box only ever grows. With a widest label of 90 px and Width 80, 110 >= 80,
                // so Width becomes 110. With Width 150 it stays 150. The 20 px margin goes into
                // Width only, not DropDownWidth.
                if (width + 20 >= Width)
                {
                    Width = width + 20;
                }
            }
        }

        /// <summary>
        /// Passes straight through to the base Text, so reading or writing it behaves as in the
        /// standard combo box.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion
    }
}
