using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TeSysTResources.Properties;
using TeSysTUtilities.Properties;

namespace TeSysTUtilities.FirmwareConfigurationCompatibility
{
    partial class StoreToDeviceDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region Components declaration
        private TableLayoutPanel tlpInfo;                
        private Label labelInfo;        
        private Button btnConvert;
        private Button btnClose;
        private PictureBox pbFirmWarning;
        
        #endregion
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tlpInfo = new System.Windows.Forms.TableLayoutPanel();
            this.labelInfo = new System.Windows.Forms.Label();
            this.pbFirmWarning = new System.Windows.Forms.PictureBox();
            this.btnConvert = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.tlpInfo.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFirmWarning)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpInfo
            // 
            this.tlpInfo.ColumnCount = 2;
            this.tlpInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tlpInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.tlpInfo.Controls.Add(this.labelInfo, 1, 0);
            this.tlpInfo.Controls.Add(this.pbFirmWarning, 0, 0);
            this.tlpInfo.Location = new System.Drawing.Point(12, 16);
            this.tlpInfo.Name = "tlpInfo";
            this.tlpInfo.RowCount = 1;
            this.tlpInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpInfo.Size = new System.Drawing.Size(520, 87);
            this.tlpInfo.TabIndex = 0;
            // 
            // labelInfo
            // 
            this.labelInfo.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.labelInfo.AutoSize = true;
            this.labelInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInfo.Location = new System.Drawing.Point(81, 23);
            this.labelInfo.Name = "labelInfo";
            this.labelInfo.Size = new System.Drawing.Size(416, 40);
            this.labelInfo.TabIndex = 1;
            this.labelInfo.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("ASK_P2DCONVERT1", System.Threading.Thread.CurrentThread.CurrentUICulture);
            // 
            // pbFirmWarning
            // 
            this.pbFirmWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right))));
            this.pbFirmWarning.Image = TeSysTUtilities.Properties.FirResource.Warning1;
            this.pbFirmWarning.Location = new System.Drawing.Point(3, 18);
            this.pbFirmWarning.Name = "pbFirmWarning";
            this.pbFirmWarning.Size = new System.Drawing.Size(72, 50);
            this.pbFirmWarning.TabIndex = 3;
            this.pbFirmWarning.TabStop = false;
            // 
            // btnConvert
            // 
            this.btnConvert.Location = new System.Drawing.Point(97, 144);
            this.btnConvert.Name = "btnConvert";
            this.btnConvert.Size = new System.Drawing.Size(100, 31);
            this.btnConvert.TabIndex = 1;
            this.btnConvert.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CONVERT", System.Threading.Thread.CurrentThread.CurrentUICulture);
            this.btnConvert.UseVisualStyleBackColor = true;
            this.btnConvert.Click += new System.EventHandler(this.btnConvert_Click);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(287, 144);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(100, 31);
            this.btnClose.TabIndex = 2;
            this.btnClose.Text = TeSysTResources.Properties.Resources.ResourceManager.GetString("BUTTON_CANCEL", System.Threading.Thread.CurrentThread.CurrentUICulture);
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // StoreToDeviceDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnClose);
            this.Controls.Add(this.btnConvert);
            this.Controls.Add(this.tlpInfo);
            this.Name = "StoreToDeviceDialog";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(578, 339);
            this.Title = "Store To Device";
            this.tlpInfo.ResumeLayout(false);
            this.tlpInfo.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pbFirmWarning)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
