/*
 * Shows translation statistics held in StatTrad's static lists as a grouped two-column list of
 * code and comment, filtered by checkboxes. The constructor creates five ListView groups and then
 * fills the list. Every checkbox's CheckedChanged rebuilds the whole list through UpdateList. Save
 * writes the visible items to a semicolon-separated text file, with a group title line before each
 * run of items from the same group.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using Localization.Tools;


namespace Localization.Dtm.src
{
	public class StatForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Each value is used as an index into ListResult.Groups, so the order here must match the
        /// AddGroupe calls in the constructor (0 = No Provider ... 4 = No Translated CSV).
        /// </summary>
        private enum GroupeList
                    {
                        grpNoProvider,
                        grpAddedFile,
                        grpNoDefaultValue,
                        grpTransCSV,
                        grpNoTransCSV
                    }

		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox ckNoProvider;
        private System.Windows.Forms.ListView ListResult;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.CheckBox ckTranslatedCSV;
		private System.Windows.Forms.GroupBox groupBox4;
		private System.Windows.Forms.CheckBox ckNoDefault;
		private System.Windows.Forms.CheckBox ckNoTranslatedIxbetec;
		private System.Windows.Forms.CheckBox ckTranslatedIxbetec;
		private System.Windows.Forms.CheckBox ckNoTranslatedCSV;
		private System.Windows.Forms.ColumnHeader Label;
		private System.Windows.Forms.ColumnHeader Comment;
		private System.Windows.Forms.Button SaveStat;
		private System.Windows.Forms.SaveFileDialog outputSaveStatistic;
		private System.Windows.Forms.CheckBox ckNotInFilterIxbetec;
		private System.Windows.Forms.CheckBox ckAddedFiles;


		/// <summary>
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
  

		public StatForm()
		{
			//
			// Requis pour la prise en charge du Concepteur Windows Forms
			//
			InitializeComponent();

			// Groups are indexed by GroupeList, so reordering these calls would file items under
			// the wrong heading.
			AddGroupe("No Provider");
			AddGroupe("Added Files");
			AddGroupe("No Default Value");
			AddGroupe("Translated CSV");
			AddGroupe("No Translated CSV");
			// The designer sets Checked before attaching the CheckedChanged handlers, so no event
			// fills the list at startup; this call does it once the groups exist.
			UpdateList();
		}

		/// <summary>
		/// The new group is appended, so its index equals the number of groups added before it.
		/// </summary>
		public void  AddGroupe(string newGroup)
		{
			//Add groupe listview
			ListViewGroup group = new ListViewGroup(newGroup);

			ListResult.Groups.Add(group);
		}

		private void UpdateList(object sender, System.EventArgs e)
		{
			UpdateList();
		}

		public void UpdateList()
		{	
			// The list is rebuilt from scratch each time so toggling a box never duplicates items.
			ListResult.Items.Clear();
	
			if(ckNoProvider.Checked)
			{
				// Each enabled list is appended whole in turn, so items of one group stay
				// contiguous; SaveStat_Click relies on that to write each group title once.
				foreach(EltLabel  label in StatTrad.listFileNoProviderID)
				{
					ListViewItem item=ListResult.Items.Add(label.code);               
					item.SubItems.Add(label.comment);
					item.Group=ListResult.Groups[(int)GroupeList.grpNoProvider];
				}
			}

			if (ckNoDefault.Checked)
			{
				foreach(EltLabel  label in StatTrad.listLabelSansValDefaut)
				{
					ListViewItem item=ListResult.Items.Add(label.code);               
					item.SubItems.Add(label.comment);
					item.Group=ListResult.Groups[(int)GroupeList.grpNoDefaultValue];
				}
			}

			if (ckTranslatedCSV.Checked)
			{
			}

			if (ckNoTranslatedCSV.Checked)
			{

				foreach(EltLabel  label in StatTrad.listLabelNotTranslateCSV)
				{
					ListViewItem item=ListResult.Items.Add(label.code);               
					item.SubItems.Add(label.comment);
					item.Group=ListResult.Groups[(int)GroupeList.grpNoTransCSV];
				}

			}

			if (ckAddedFiles.Checked)
			{
				foreach(EltLabel  label in StatTrad.listFileAdded)
				{
					ListViewItem item=ListResult.Items.Add(label.code);               
					item.SubItems.Add(label.comment);
					item.Group=ListResult.Groups[(int)GroupeList.grpAddedFile];
				}

			}

		}

		private void SaveStat_Click(object sender, System.EventArgs e)
		{
            try
            {
                if (outputSaveStatistic.ShowDialog(this) == DialogResult.OK)
                {
                    // FileMode.Create overwrites an existing file of the same name.
                    FileStream FileStream = new FileStream(outputSaveStatistic.FileName, FileMode.Create, FileAccess.Write, FileShare.Write);

                    StreamWriter Writer = new StreamWriter(FileStream);
                    string group = "";
                    foreach (ListViewItem item in ListResult.Items)
                    {
                        // ListViewGroup.ToString returns the header text, so a new title line is
                        // written only when the group changes, e.g. a blank line, "No Provider",
                        // then ";CODE;comment" rows.
                        if (item.Group.ToString() != group)
                        {
                            group = item.Group.ToString();
                            Writer.WriteLine("");
                            Writer.WriteLine(group);
                        }
                        // SubItems[1] is the comment column added in UpdateList; each row becomes
                        // ";" + code + ";" + comment.
                        if (item.SubItems.Count > 0)
                            Writer.WriteLine(";" + item.Text + ";" + item.SubItems[1].Text);
                        else
                            Writer.WriteLine(";" + item.Text + ";");
                    }

                    // Closing the StreamWriter also flushes it and closes the underlying
                    // FileStream.
                    Writer.Close();
                }

            }
            catch (Exception)
            {
                // Any exception from the dialog, opening or writing the file ends here with a
                // message box.
                MessageBox.Show("Problème lors de l'écriture du fichier");
            }
		}



		/// <summary>
		/// Nettoyage des ressources utilisées.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Releases designer components only on explicit disposal, not from a finalizer.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Code généré par le Concepteur Windows Forms
		/// <summary>
		/// Méthode requise pour la prise en charge du concepteur - ne modifiez pas
		/// le contenu de cette méthode avec l'éditeur de code.
		/// </summary>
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
			this.ckNoTranslatedCSV = new System.Windows.Forms.CheckBox();
			this.ckTranslatedCSV = new System.Windows.Forms.CheckBox();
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
			this.groupBox2.Visible = false;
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
			this.groupBox3.Controls.Add(this.ckNoTranslatedCSV);
			this.groupBox3.Controls.Add(this.ckTranslatedCSV);
			this.groupBox3.Location = new System.Drawing.Point(280, 12);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(128, 97);
			this.groupBox3.TabIndex = 0;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "CSV";
			// 
			// ckNoTranslatedCSV
			// 
			this.ckNoTranslatedCSV.AutoSize = true;
			this.ckNoTranslatedCSV.Checked = true;
			this.ckNoTranslatedCSV.CheckState = System.Windows.Forms.CheckState.Checked;
			this.ckNoTranslatedCSV.Location = new System.Drawing.Point(6, 42);
			this.ckNoTranslatedCSV.Name = "ckNoTranslatedCSV";
			this.ckNoTranslatedCSV.Size = new System.Drawing.Size(93, 17);
			this.ckNoTranslatedCSV.TabIndex = 1;
			this.ckNoTranslatedCSV.Text = "No Translated";
			this.ckNoTranslatedCSV.UseVisualStyleBackColor = true;
			this.ckNoTranslatedCSV.CheckedChanged += new System.EventHandler(this.UpdateList);
			// 
			// ckTranslatedCSV
			// 
			this.ckTranslatedCSV.AutoSize = true;
			this.ckTranslatedCSV.Location = new System.Drawing.Point(6, 19);
			this.ckTranslatedCSV.Name = "ckTranslatedCSV";
			this.ckTranslatedCSV.Size = new System.Drawing.Size(76, 17);
			this.ckTranslatedCSV.TabIndex = 1;
			this.ckTranslatedCSV.Text = "Translated";
			this.ckTranslatedCSV.UseVisualStyleBackColor = true;
			this.ckTranslatedCSV.CheckedChanged += new System.EventHandler(this.UpdateList);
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
		#endregion

	}
}
