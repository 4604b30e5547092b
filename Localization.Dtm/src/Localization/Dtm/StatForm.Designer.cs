namespace Localization.Dtm
{
    partial class StatForm
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.ckAddedFiles = new System.Windows.Forms.CheckBox();
            this.ckNoProvider = new System.Windows.Forms.CheckBox();
            this.ListResult = new System.Windows.Forms.ListView();
            this.Label = new System.Windows.Forms.ColumnHeader();
            this.Comment = new System.Windows.Forms.ColumnHeader();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ckNotInFilterIxbetec = new System.Windows.Forms.CheckBox();
            this.ckNoTranslatedIxbetec = new System.Windows.Forms.CheckBox();
            this.ckTranslatedIxbetec = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.ckNoTranslatedSisu = new System.Windows.Forms.CheckBox();
            this.ckTranslatedSisu = new System.Windows.Forms.CheckBox();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.ckNoDefault = new System.Windows.Forms.CheckBox();
            this.SaveStat = new System.Windows.Forms.Button();
            this.outputSaveStatistic = new System.Windows.Forms.SaveFileDialog();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.ckAddedFiles);
            this.groupBox1.Controls.Add(this.ckNoProvider);
            this.groupBox1.Location = new System.Drawing.Point(12, 12);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(128, 97);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Setting";
            // 
            // ckAddedFiles
            // 
            this.ckAddedFiles.AutoSize = true;
            this.ckAddedFiles.Checked = true;
            this.ckAddedFiles.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckAddedFiles.Location = new System.Drawing.Point(6, 42);
            this.ckAddedFiles.Name = "ckAddedFiles";
            this.ckAddedFiles.Size = new System.Drawing.Size(78, 17);
            this.ckAddedFiles.TabIndex = 1;
            this.ckAddedFiles.Text = "Added files";
            this.ckAddedFiles.UseVisualStyleBackColor = true;
            this.ckAddedFiles.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // ckNoProvider
            // 
            this.ckNoProvider.AutoSize = true;
            this.ckNoProvider.Checked = true;
            this.ckNoProvider.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckNoProvider.Location = new System.Drawing.Point(6, 19);
            this.ckNoProvider.Name = "ckNoProvider";
            this.ckNoProvider.Size = new System.Drawing.Size(81, 17);
            this.ckNoProvider.TabIndex = 1;
            this.ckNoProvider.Text = "No provider";
            this.ckNoProvider.UseVisualStyleBackColor = true;
            this.ckNoProvider.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // ListResult
            // 
            this.ListResult.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ListResult.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.Label,
            this.Comment});
            this.ListResult.Location = new System.Drawing.Point(12, 115);
            this.ListResult.Name = "ListResult";
            this.ListResult.Size = new System.Drawing.Size(579, 269);
            this.ListResult.TabIndex = 2;
            this.ListResult.UseCompatibleStateImageBehavior = false;
            this.ListResult.View = System.Windows.Forms.View.Details;
            // 
            // Label
            // 
            this.Label.Text = "Label";
            this.Label.Width = 400;
            // 
            // Comment
            // 
            this.Comment.Text = "Comment";
            this.Comment.Width = 180;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ckNotInFilterIxbetec);
            this.groupBox2.Controls.Add(this.ckNoTranslatedIxbetec);
            this.groupBox2.Controls.Add(this.ckTranslatedIxbetec);
            this.groupBox2.Location = new System.Drawing.Point(414, 12);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(128, 97);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Ixbetec";
            // 
            // ckNotInFilterIxbetec
            // 
            this.ckNotInFilterIxbetec.AutoSize = true;
            this.ckNotInFilterIxbetec.Location = new System.Drawing.Point(6, 64);
            this.ckNotInFilterIxbetec.Name = "ckNotInFilterIxbetec";
            this.ckNotInFilterIxbetec.Size = new System.Drawing.Size(73, 17);
            this.ckNotInFilterIxbetec.TabIndex = 3;
            this.ckNotInFilterIxbetec.Text = "No in filter";
            this.ckNotInFilterIxbetec.UseVisualStyleBackColor = true;
            this.ckNotInFilterIxbetec.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // ckNoTranslatedIxbetec
            // 
            this.ckNoTranslatedIxbetec.AutoSize = true;
            this.ckNoTranslatedIxbetec.Checked = true;
            this.ckNoTranslatedIxbetec.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckNoTranslatedIxbetec.Location = new System.Drawing.Point(6, 42);
            this.ckNoTranslatedIxbetec.Name = "ckNoTranslatedIxbetec";
            this.ckNoTranslatedIxbetec.Size = new System.Drawing.Size(93, 17);
            this.ckNoTranslatedIxbetec.TabIndex = 3;
            this.ckNoTranslatedIxbetec.Text = "No Translated";
            this.ckNoTranslatedIxbetec.UseVisualStyleBackColor = true;
            this.ckNoTranslatedIxbetec.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // ckTranslatedIxbetec
            // 
            this.ckTranslatedIxbetec.AutoSize = true;
            this.ckTranslatedIxbetec.Location = new System.Drawing.Point(6, 19);
            this.ckTranslatedIxbetec.Name = "ckTranslatedIxbetec";
            this.ckTranslatedIxbetec.Size = new System.Drawing.Size(76, 17);
            this.ckTranslatedIxbetec.TabIndex = 2;
            this.ckTranslatedIxbetec.Text = "Translated";
            this.ckTranslatedIxbetec.UseVisualStyleBackColor = true;
            this.ckTranslatedIxbetec.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.ckNoTranslatedSisu);
            this.groupBox3.Controls.Add(this.ckTranslatedSisu);
            this.groupBox3.Location = new System.Drawing.Point(280, 12);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(128, 97);
            this.groupBox3.TabIndex = 0;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Sisulizer";
            // 
            // ckNoTranslatedSisu
            // 
            this.ckNoTranslatedSisu.AutoSize = true;
            this.ckNoTranslatedSisu.Checked = true;
            this.ckNoTranslatedSisu.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckNoTranslatedSisu.Location = new System.Drawing.Point(6, 42);
            this.ckNoTranslatedSisu.Name = "ckNoTranslatedSisu";
            this.ckNoTranslatedSisu.Size = new System.Drawing.Size(93, 17);
            this.ckNoTranslatedSisu.TabIndex = 1;
            this.ckNoTranslatedSisu.Text = "No Translated";
            this.ckNoTranslatedSisu.UseVisualStyleBackColor = true;
            this.ckNoTranslatedSisu.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // ckTranslatedSisu
            // 
            this.ckTranslatedSisu.AutoSize = true;
            this.ckTranslatedSisu.Location = new System.Drawing.Point(6, 19);
            this.ckTranslatedSisu.Name = "ckTranslatedSisu";
            this.ckTranslatedSisu.Size = new System.Drawing.Size(76, 17);
            this.ckTranslatedSisu.TabIndex = 1;
            this.ckTranslatedSisu.Text = "Translated";
            this.ckTranslatedSisu.UseVisualStyleBackColor = true;
            this.ckTranslatedSisu.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.ckNoDefault);
            this.groupBox4.Location = new System.Drawing.Point(146, 12);
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.Size = new System.Drawing.Size(128, 97);
            this.groupBox4.TabIndex = 0;
            this.groupBox4.TabStop = false;
            this.groupBox4.Text = "Parameter model files";
            // 
            // ckNoDefault
            // 
            this.ckNoDefault.AutoSize = true;
            this.ckNoDefault.Checked = true;
            this.ckNoDefault.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ckNoDefault.Location = new System.Drawing.Point(6, 19);
            this.ckNoDefault.Name = "ckNoDefault";
            this.ckNoDefault.Size = new System.Drawing.Size(75, 17);
            this.ckNoDefault.TabIndex = 1;
            this.ckNoDefault.Text = "No default";
            this.ckNoDefault.UseVisualStyleBackColor = true;
            this.ckNoDefault.CheckedChanged += new System.EventHandler(this.UpdateList);
            // 
            // SaveStat
            // 
            this.SaveStat.Location = new System.Drawing.Point(548, 44);
            this.SaveStat.Name = "SaveStat";
            this.SaveStat.Size = new System.Drawing.Size(43, 23);
            this.SaveStat.TabIndex = 3;
            this.SaveStat.Text = "Save";
            this.SaveStat.UseVisualStyleBackColor = true;
            this.SaveStat.Click += new System.EventHandler(this.SaveStat_Click);
            // 
            // outputSaveStatistic
            // 
            this.outputSaveStatistic.FileName = "TraceStatistic";
            this.outputSaveStatistic.Filter = "csv files|*.csv|All files|*.*";
            this.outputSaveStatistic.Title = "Create statistic file ...";
            // 
            // StatForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(603, 396);
            this.Controls.Add(this.SaveStat);
            this.Controls.Add(this.ListResult);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Name = "StatForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Statistic translation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox4.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox ckNoProvider;
        private System.Windows.Forms.ListView ListResult;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.CheckBox ckTranslatedSisu;
        private System.Windows.Forms.GroupBox groupBox4;
        private System.Windows.Forms.CheckBox ckNoDefault;
        private System.Windows.Forms.CheckBox ckNoTranslatedIxbetec;
        private System.Windows.Forms.CheckBox ckTranslatedIxbetec;
        private System.Windows.Forms.CheckBox ckNoTranslatedSisu;
        private System.Windows.Forms.ColumnHeader Label;
        private System.Windows.Forms.ColumnHeader Comment;
        private System.Windows.Forms.Button SaveStat;
        private System.Windows.Forms.SaveFileDialog outputSaveStatistic;
        private System.Windows.Forms.CheckBox ckNotInFilterIxbetec;
        private System.Windows.Forms.CheckBox ckAddedFiles;
    }
}
