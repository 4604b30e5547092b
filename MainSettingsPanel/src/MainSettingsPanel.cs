using System.Windows.Forms;

namespace MainSettingsPanel
{
    public partial class MainSettingsPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        public MainSettingsPanel() : base()
        {
            // Builds the Phases group box holding the 3-Phase and 1-Phase radio buttons; because
            // both share one container, checking one unchecks the other.
            InitializeComponent();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only on an explicit Dispose call, and the null check
            // covers a panel that has no designer components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Lets the base panel release its own resources after this panel's.
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.gbPhases = new System.Windows.Forms.GroupBox();
            this.rb3Phase = new System.Windows.Forms.RadioButton();
            this.rb1Phase = new System.Windows.Forms.RadioButton();
            this.gbPhases.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbPhases
            // 
            this.gbPhases.Controls.Add(this.rb1Phase);
            this.gbPhases.Controls.Add(this.rb3Phase);
            this.gbPhases.Location = new System.Drawing.Point(84, 88);
            this.gbPhases.Name = "gbPhases";
            this.gbPhases.Size = new System.Drawing.Size(583, 100);
            this.gbPhases.TabIndex = 0;
            this.gbPhases.TabStop = false;
            this.gbPhases.Text = "Phases";
            // 
            // rb3Phase
            // 
            this.rb3Phase.AutoSize = true;
            this.rb3Phase.Location = new System.Drawing.Point(84, 49);
            this.rb3Phase.Name = "rb3Phase";
            this.rb3Phase.Size = new System.Drawing.Size(64, 17);
            this.rb3Phase.TabIndex = 0;
            this.rb3Phase.TabStop = true;
            this.rb3Phase.Text = "3-Phase";
            this.rb3Phase.UseVisualStyleBackColor = true;
            // 
            // rb1Phase
            // 
            this.rb1Phase.AutoSize = true;
            this.rb1Phase.Location = new System.Drawing.Point(340, 49);
            this.rb1Phase.Name = "rb1Phase";
            this.rb1Phase.Size = new System.Drawing.Size(64, 17);
            this.rb1Phase.TabIndex = 1;
            this.rb1Phase.TabStop = true;
            this.rb1Phase.Text = "1-Phase";
            this.rb1Phase.UseVisualStyleBackColor = true;
            // 
            // MainSettingsPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gbPhases);
            this.Name = "MainSettingsPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = default(GUILibraryInterfaces.Common.PropertyModel.OperationValue);
            this.Size = new System.Drawing.Size(699, 390);
            this.gbPhases.ResumeLayout(false);
            this.gbPhases.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
