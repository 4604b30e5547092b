namespace TeSysTUtilities
{
    partial class DevicePowerCycleInfo
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            this.pbInfo = new System.Windows.Forms.ProgressBar();
            this.lblInfoMsg = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // pbInfo
            // 
            this.pbInfo.Location = new System.Drawing.Point(18, 41);
            this.pbInfo.Name = "pbInfo";
            this.pbInfo.Size = new System.Drawing.Size(293, 20);
            this.pbInfo.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.pbInfo.TabIndex = 0;
            // 
            // lblInfoMsg
            // 
            this.lblInfoMsg.AutoSize = true;
            this.lblInfoMsg.Location = new System.Drawing.Point(17, 14);
            this.lblInfoMsg.Name = "lblInfoMsg";
            this.lblInfoMsg.Size = new System.Drawing.Size(73, 13);
            this.lblInfoMsg.TabIndex = 1;
            this.lblInfoMsg.Text = "Please wait ...";
            // 
            // DevicePowerCycleInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 74);
            this.ControlBox = false;
            this.Controls.Add(this.lblInfoMsg);
            this.Controls.Add(this.pbInfo);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DevicePowerCycleInfo";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Send Command";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ProgressBar pbInfo;
        private System.Windows.Forms.Label lblInfoMsg;
    }
}
