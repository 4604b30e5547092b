/*
 * A FunctionalPanel base for wizard pages, with a minimum size of 800 by 600. It carries an
 * IWizardData object through an auto-property, reachable inside the assembly through
 * IWizardDataAccessor.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GUILibraryInterfaces.FunctionalPanel;

namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// Visible only inside this assembly; WizardPage implements it with a plain auto-property.
    /// </summary>
    internal interface IWizardDataAccessor
    {
        IWizardData WizardData
        {
            get;
            set;
        }
    }
    
    public class WizardPage : FunctionalPanel, IWizardDataAccessor
    {
        private System.ComponentModel.IContainer components = null;
        // CAI00012338 ctor... made public
        public WizardPage()
        {
            InitializeComponent();
        }

        #region IWizardDataAccessor
        /// <summary>
        /// Null until a caller assigns it; nothing in this class sets or reads it.
        /// </summary>
        public IWizardData WizardData
        {
            get;
            set;
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            // InitializeComponent never assigns components, so in practice only base.Dispose runs.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WizardPage));
            this.SuspendLayout();
            // 
            // WizardPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.MinimumSize = new System.Drawing.Size(800, 600);
            this.Name = "WizardPage";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;            
            this.ResumeLayout(false);
        }

        #endregion
    }
}
