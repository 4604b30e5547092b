using System.ComponentModel;
using System.Windows.Forms;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// A checkbox drawn as a button, so it stays pressed while Checked and springs back when
    /// unchecked.
    /// </summary>
    public class ToggleButton : CheckBox
    {
        private System.ComponentModel.IContainer components = null;

        public ToggleButton()
        {
            InitializeComponent();
            Appearance = Appearance.Button;

        }

        #region Component Designer generated code
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
