using System.Windows.Forms;
using Syncfusion.Windows.Forms;
using DeviceView.CommandPanel.Commands.Generic.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Generic.Controls;

namespace DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface
{
    partial class CommutatorCommandGraphicalInterface
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Composant Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.commutatorTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.leverCommutator = new LeverSwitch();
            this.commutatorButtonsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.firstStateButton = new RectangularShadedButton();
            this.secondStateButton = new RectangularShadedButton();
            this.commutatorTableLayoutPanel.SuspendLayout();
            this.commutatorButtonsTableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // commutatorTableLayoutPanel
            // 
            this.commutatorTableLayoutPanel.ColumnCount = 2;
            this.commutatorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this.commutatorTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.commutatorTableLayoutPanel.Controls.Add(this.leverCommutator, 0, 0);
            this.commutatorTableLayoutPanel.Controls.Add(this.commutatorButtonsTableLayoutPanel, 1, 0);
            this.commutatorTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commutatorTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.commutatorTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.commutatorTableLayoutPanel.Name = "commutatorTableLayoutPanel";
            this.commutatorTableLayoutPanel.RowCount = 1;
            this.commutatorTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 81F));
            this.commutatorTableLayoutPanel.Size = new System.Drawing.Size(104, 81);
            this.commutatorTableLayoutPanel.TabIndex = 0;
            // 
            // leverCommutator
            // 
            this.leverCommutator.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.leverCommutator.Location = new System.Drawing.Point(0, 5);
            this.leverCommutator.Margin = new System.Windows.Forms.Padding(0);
            this.leverCommutator.Name = "leverCommutator";
            this.leverCommutator.Size = new System.Drawing.Size(25, 71);
            this.leverCommutator.TabIndex = 0;
            this.leverCommutator.Text = "leverSwitch1";
            this.leverCommutator.UseVisualStyleBackColor = true;
            // 
            // commutatorButtonsTableLayoutPanel
            // 
            this.commutatorButtonsTableLayoutPanel.AutoSize = true;
            this.commutatorButtonsTableLayoutPanel.ColumnCount = 1;
            this.commutatorButtonsTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.secondStateButton, 0, 1);
            this.commutatorButtonsTableLayoutPanel.Controls.Add(this.firstStateButton, 0, 0);
            this.commutatorButtonsTableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.commutatorButtonsTableLayoutPanel.Location = new System.Drawing.Point(26, 0);
            this.commutatorButtonsTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.commutatorButtonsTableLayoutPanel.Name = "commutatorButtonsTableLayoutPanel";
            this.commutatorButtonsTableLayoutPanel.RowCount = 2;
            this.commutatorButtonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.commutatorButtonsTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.commutatorButtonsTableLayoutPanel.Size = new System.Drawing.Size(78, 81);
            this.commutatorButtonsTableLayoutPanel.TabIndex = 1;
            // 
            // firstStateButton
            // 
            this.firstStateButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.firstStateButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Standard;
            this.firstStateButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
            this.firstStateButton.Location = new System.Drawing.Point(3, 10);
            this.firstStateButton.Name = "firstStateButton";
            this.firstStateButton.PushButton = true;
            this.firstStateButton.Size = new System.Drawing.Size(68, 19);
            this.firstStateButton.TabIndex = 0;
            this.firstStateButton.UseVisualStyle = true;
            // 
            // secondStateButton
            // 
            this.secondStateButton.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.secondStateButton.Appearance = Syncfusion.Windows.Forms.ButtonAppearance.Standard;
            this.secondStateButton.BorderStyleAdv = Syncfusion.Windows.Forms.ButtonAdvBorderStyle.Raised;
            this.secondStateButton.Location = new System.Drawing.Point(3, 51);
            this.secondStateButton.Name = "secondStateButton";
            this.secondStateButton.PushButton = true;
            this.secondStateButton.Size = new System.Drawing.Size(68, 19);
            this.secondStateButton.TabIndex = 1;
            this.secondStateButton.UseVisualStyle = true;
            // 
            // CommutatorCommandGraphicalInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "CommutatorCommandGraphicalInterface";
            this.ControlsPanel.Controls.Add(this.commutatorTableLayoutPanel);
            this.commutatorTableLayoutPanel.ResumeLayout(false);
            this.commutatorTableLayoutPanel.PerformLayout();
            this.commutatorButtonsTableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        bool ICommandBaseGraphicalInterface.Enabled
        {
            get { return this.Enabled; }
            set { this.Enabled = value; }
        }

        bool ICommandBaseGraphicalInterface.Visible
        {
            get { return this.Visible; }
            set { this.Visible = value; }
        }

        private TableLayoutPanel commutatorTableLayoutPanel;
        private LeverSwitch leverCommutator;
        private TableLayoutPanel commutatorButtonsTableLayoutPanel;
        private RectangularShadedButton firstStateButton;
        private RectangularShadedButton secondStateButton;
    }
}
