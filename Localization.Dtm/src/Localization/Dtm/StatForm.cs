/*
 * Shows translation statistics as a grouped list whose rows come from static lists on StatTrad,
 * one list per category, each shown only while its check box is ticked. The constructor creates
 * the groups in the same order as the GroupeList values, and each row picks its group by casting
 * that enum to an index, so the two orders must stay aligned. Every check box change rebuilds the
 * whole list. The Save button writes the current rows to a semicolon-separated file with one
 * header line per group.
 */
using System;
using System.Windows.Forms;
using Localization.Tools;
using System.IO;

namespace Localization.Dtm
{
    public partial class StatForm : Form
    {
        /// <summary>
        /// Values are positions in ListResult.Groups, so this order must match the AddGroupe calls
        /// in the constructor or rows land in the wrong group. For example, grpTransAlt is 5, the
        /// sixth group added, "Translated Ixbetec".
        /// </summary>
        private enum GroupeList
        {
            grpNoProvider = 0,
            grpAddedFile,
            grpNoDefaultValue,
            grpTransSisu,
            grpNoTransSisu,
            grpTransAlt,
            grpNoTransAlt,
            grpNoFilterAlt
        }

        public StatForm()
        {
            InitializeComponent();
            this.AddGroupe("No Provider");
            this.AddGroupe("Added Files");
            this.AddGroupe("No Default Value");
            this.AddGroupe("Translated Sisulizer");
            this.AddGroupe("No Translated Sisulizer");
            this.AddGroupe("Translated Ixbetec");
            this.AddGroupe("No Translated Ixbetec");
            this.AddGroupe("Not In Filter Ixbetec");

            // Runs only after all eight groups exist, since UpdateList indexes Groups by enum
            // value.
            UpdateList();
        }
        public void AddGroupe(string newGroup)
        {
            ListViewGroup group;
            group = new ListViewGroup(newGroup);
            ListResult.Groups.Add(group);
        }

        /// <summary>
        /// Handler wired to every check box's CheckedChanged event; the sender and event arguments
        /// are ignored.
        /// </summary>
        private void UpdateList(object sender, EventArgs e)
        {
            UpdateList();
        }
        public void UpdateList()
        {
            // Clears every row and refills from scratch, so unticking a box drops its rows and
            // re-ticking adds them back rather than merging with what was shown.
            ListResult.Items.Clear();
            // Categories are appended one block at a time in the order below, so the rows of each
            // group sit together in Items. SaveStat_Click relies on this contiguity.
            if (ckNoProvider.Checked)
            {    
                foreach (EltLabel elt in StatTrad.listFileNoProviderID)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpNoProvider];
                }
            }

            if (ckNoDefault.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelSansValDefaut)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpNoDefaultValue];                    
                }
            }

            if (ckTranslatedSisu.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelTranslateSisulizer)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpTransSisu];                    
                }
            }
            if (ckNoTranslatedSisu.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelNotTranslateSisulizer)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpNoTransSisu];     
                }
            }
            if (ckTranslatedIxbetec.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelTranslateIxbetec)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpTransAlt];     
                }
            }
            if (ckNoTranslatedIxbetec.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelNotTranslateIxbetec)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpNoTransAlt];     
                }
            }

            if (ckNotInFilterIxbetec.Checked)
            {
                foreach (EltLabel elt in StatTrad.listLabelNotInFilterIxbetec)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpNoFilterAlt];     
                }
            }
            if (ckAddedFiles.Checked)
            {
                foreach (EltLabel elt in StatTrad.listFileAdded)
                {
                    ListViewItem li = ListResult.Items.Add(elt.code);
                    li.SubItems.Add(elt.comment);
                    li.Group = this.ListResult.Groups[(int)GroupeList.grpAddedFile];
                }
            }  
        }

        /// <summary>
        /// Writes rows in Items order, which is the order they were added, not the order the groups
        /// are displayed in.
        /// </summary>
        private void SaveStat_Click(object sender, EventArgs e)
        {
            try
            {
                if (outputSaveStatistic.ShowDialog(this) == DialogResult.OK)
                {
                    // FileMode.Create truncates any existing file of the same name.
                    FileStream fileLog = new FileStream(outputSaveStatistic.FileName, FileMode.Create, FileAccess.Write, FileShare.Write);
                    StreamWriter fileLogWriter = new StreamWriter(fileLog);

                    string oldColum = "";

                    foreach (ListViewItem elt in this.ListResult.Items)
                    {
                        // A change of group starts a new block: a blank line, then the group's
                        // header text. For example, two No Provider rows produce a blank line, "No
                        // Provider", then ";code;comment" twice.
                        if (elt.Group.ToString() != oldColum)
                        {
                            oldColum = elt.Group.ToString();
                            fileLogWriter.WriteLine("");
                            fileLogWriter.WriteLine(oldColum);
                        }

                        if (elt.SubItems.Count > 0)
                            fileLogWriter.WriteLine(";" + elt.Text + ";" + elt.SubItems[1].Text);
                        else
                            fileLogWriter.WriteLine(";" + elt.Text + ";");

                    }
                    fileLogWriter.Close();
                }
            }
            catch (Exception)
            {
                // Any failure while choosing or writing the file is reduced to this message, and
                // the exception itself is not logged.
                MessageBox.Show("Can not write this file");
                return;
            }
            
        }
    }
}
