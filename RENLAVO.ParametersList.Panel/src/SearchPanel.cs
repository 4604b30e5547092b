/*
 * A user control with a search text box, a column chooser and a search link; pressing Enter in the
 * box, F3 on the panel or any of its controls, or clicking the link calls Search. Search packs the
 * text, an optional column id and the fixed direction "Next" into an array and raises OnSearch.
 * The combo box's first entry is a default string from the control's resources that means "no
 * particular column"; when the list drops down, OnColumnListAsked lets the owner refill it through
 * SetColumsLabels. SearchResult colours the text red on a miss, and typing any other key turns it
 * black again. Methods that update the UI re-post themselves with BeginInvoke when called off the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Tools;

using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;

namespace RENLAVO.ParametersList.Panel
{
    public class SearchPanel : System.Windows.Forms.UserControl
    {
        private Syncfusion.Windows.Forms.Tools.GradientPanelExt gradientPanelExt;
        private Syncfusion.Windows.Forms.Tools.TextBoxExt textBoxExtSearch;
        private System.Windows.Forms.Label inLabel;
        private System.Windows.Forms.ComboBox comboBoxColumnLabels;
        private Syncfusion.Windows.Forms.Tools.GridBagLayout gridBagLayout;
        private System.Windows.Forms.LinkLabel linkLabelSearch;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The last list given to SetColumsLabels, kept so that an identical list does not rebuild
        /// the combo box.
        /// </summary>
        private ColumnDescriptorCollection columnLabels = null;

        /// <summary>
        /// Source of the default combo-box entry, read again by Search and SetColumsLabels.
        /// </summary>
        private ComponentResourceManager panelResources = null;

        public delegate void SearchHandler(Object sender, EventArgs e, object[] searchArgs);
        public delegate void ColumnListAskedHandler(Object sender, EventArgs e);

        public event SearchHandler OnSearch;
        public event ColumnListAskedHandler OnColumnListAsked;

        public SearchPanel()
        {
            InitializeComponent();

            panelResources = new ComponentResourceManager(typeof(SearchPanel));

            if (panelResources != null)
            {
                string comboBoxDefaultItem = panelResources.GetString("comboBoxColumnLabels.Items");
                if (comboBoxDefaultItem != null)
                {
                    // InitializeComponent puts the resource string in as the only item, so index 0
                    // is that default entry; it is selected only if the resource exists.
                    comboBoxColumnLabels.SelectedIndex = 0;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchPanel));
            this.gradientPanelExt = new Syncfusion.Windows.Forms.Tools.GradientPanelExt();
            this.textBoxExtSearch = new Syncfusion.Windows.Forms.Tools.TextBoxExt();
            this.inLabel = new System.Windows.Forms.Label();
            this.comboBoxColumnLabels = new System.Windows.Forms.ComboBox();
            this.linkLabelSearch = new System.Windows.Forms.LinkLabel();
            this.gridBagLayout = new Syncfusion.Windows.Forms.Tools.GridBagLayout(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanelExt)).BeginInit();
            this.gradientPanelExt.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).BeginInit();
            this.SuspendLayout();
            // 
            // gradientPanelExt
            // 
            resources.ApplyResources(this.gradientPanelExt, "gradientPanelExt");
            this.gradientPanelExt.BackColor = System.Drawing.Color.Transparent;
            this.gradientPanelExt.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.Vertical, new System.Drawing.Color[] {
            System.Drawing.SystemColors.ControlDark,
            System.Drawing.Color.FromArgb(((int)(((byte)(233)))), ((int)(((byte)(232)))), ((int)(((byte)(237))))),
            System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250))))),
            System.Drawing.SystemColors.ControlLightLight});
            this.gradientPanelExt.BorderColor = System.Drawing.Color.Black;
            this.gradientPanelExt.BorderGap = 2;
            this.gradientPanelExt.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.gradientPanelExt.Controls.Add(this.textBoxExtSearch);
            this.gradientPanelExt.Controls.Add(this.inLabel);
            this.gradientPanelExt.Controls.Add(this.comboBoxColumnLabels);
            this.gradientPanelExt.Controls.Add(this.linkLabelSearch);
            this.gradientPanelExt.CornerRadius = 4;
            this.gradientPanelExt.ExpandLocation = new System.Drawing.Point(0, 0);
            this.gradientPanelExt.ExpandSize = new System.Drawing.Size(0, 0);
            this.gradientPanelExt.Name = "gradientPanelExt";
            // 
            // textBoxExtSearch
            // 
            this.gridBagLayout.SetConstraints(this.textBoxExtSearch, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("textBoxExtSearch.Constraints"))));
            resources.ApplyResources(this.textBoxExtSearch, "textBoxExtSearch");
            this.gridBagLayout.SetMinimumSize(this.textBoxExtSearch, ((System.Drawing.Size)(resources.GetObject("textBoxExtSearch.MinimumSize"))));
            this.textBoxExtSearch.MinimumSize = new System.Drawing.Size(200, 20);
            this.textBoxExtSearch.Name = "textBoxExtSearch";
            this.textBoxExtSearch.OverflowIndicatorToolTipText = null;
            this.gridBagLayout.SetPreferredSize(this.textBoxExtSearch, ((System.Drawing.Size)(resources.GetObject("textBoxExtSearch.PreferredSize"))));
            this.textBoxExtSearch.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxExtSearch_KeyPress);
            this.textBoxExtSearch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            // 
            // inLabel
            // 
            resources.ApplyResources(this.inLabel, "inLabel");
            this.inLabel.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.inLabel, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("inLabel.Constraints"))));
            this.inLabel.MinimumSize = new System.Drawing.Size(20, 15);
            this.gridBagLayout.SetMinimumSize(this.inLabel, ((System.Drawing.Size)(resources.GetObject("inLabel.MinimumSize"))));
            this.inLabel.Name = "inLabel";
            this.gridBagLayout.SetPreferredSize(this.inLabel, ((System.Drawing.Size)(resources.GetObject("inLabel.PreferredSize"))));
            // 
            // comboBoxColumnLabels
            // 
            this.gridBagLayout.SetConstraints(this.comboBoxColumnLabels, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("comboBoxColumnLabels.Constraints"))));
            this.comboBoxColumnLabels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBoxColumnLabels, "comboBoxColumnLabels");
            this.comboBoxColumnLabels.FormattingEnabled = true;
            this.comboBoxColumnLabels.Items.AddRange(new object[] {
            resources.GetString("comboBoxColumnLabels.Items")});
            this.comboBoxColumnLabels.MinimumSize = new System.Drawing.Size(200, 0);
            this.gridBagLayout.SetMinimumSize(this.comboBoxColumnLabels, ((System.Drawing.Size)(resources.GetObject("comboBoxColumnLabels.MinimumSize"))));
            this.comboBoxColumnLabels.Name = "comboBoxColumnLabels";
            this.gridBagLayout.SetPreferredSize(this.comboBoxColumnLabels, ((System.Drawing.Size)(resources.GetObject("comboBoxColumnLabels.PreferredSize"))));
            this.comboBoxColumnLabels.Sorted = true;
            this.comboBoxColumnLabels.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.comboBoxColumnLabels.DropDown += new System.EventHandler(this.comboBoxColumnLabels_DropDown);
            // 
            // linkLabelSearch
            // 
            resources.ApplyResources(this.linkLabelSearch, "linkLabelSearch");
            this.linkLabelSearch.BackColor = System.Drawing.Color.Transparent;
            this.gridBagLayout.SetConstraints(this.linkLabelSearch, ((Syncfusion.Windows.Forms.Tools.GridBagConstraints)(resources.GetObject("linkLabelSearch.Constraints"))));
            this.gridBagLayout.SetMinimumSize(this.linkLabelSearch, ((System.Drawing.Size)(resources.GetObject("linkLabelSearch.MinimumSize"))));
            this.linkLabelSearch.MinimumSize = new System.Drawing.Size(46, 15);
            this.linkLabelSearch.Name = "linkLabelSearch";
            this.gridBagLayout.SetPreferredSize(this.linkLabelSearch, ((System.Drawing.Size)(resources.GetObject("linkLabelSearch.PreferredSize"))));
            this.linkLabelSearch.TabStop = true;
            this.linkLabelSearch.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            this.linkLabelSearch.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelSearch_LinkClicked);
            //
            // gridBagLayout
            // 
            this.gridBagLayout.ContainerControl = this.gradientPanelExt;
            // 
            // SearchPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.gradientPanelExt);
            this.Name = "SearchPanel";
            this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.OnPreviewKeyDown);
            ((System.ComponentModel.ISupportInitialize)(this.gradientPanelExt)).EndInit();
            this.gradientPanelExt.ResumeLayout(false);
            this.gradientPanelExt.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridBagLayout)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #region callback GUI
        /// <summary>
        /// Does nothing without subscribers. Example: text "abc" with a ColumnDescriptor whose Id
        /// is X selected gives {"abc", X, "Next"}; with the default entry shown, the array is
        /// {"abc", null, "Next"}. The sender and e are passed through unchanged, so e may be
        /// key-press, preview-key or link-click arguments.
        /// </summary>
        public void Search(Object sender, EventArgs e)
        {
            if (OnSearch != null)
            {
                object[] args = new object[3];
                args[0] = textBoxExtSearch.Text;
                string defautColumnName = "";
                if (panelResources != null)
                {
                    defautColumnName = panelResources.GetString("comboBoxColumnLabels.Items");
                }
                string selectedColumnName = comboBoxColumnLabels.Text;
				 
                // Compares the displayed text, so both an empty box and the default entry mean
                // that the search is not limited to a column.
                if (defautColumnName == selectedColumnName || selectedColumnName == "")
                {
                    args[1] = null;
                }
                else if (comboBoxColumnLabels.SelectedItem is ColumnDescriptor)
                {
                    args[1] = ((ColumnDescriptor) comboBoxColumnLabels.SelectedItem).Id;
                }
                else
                {
                    args[1] = null;
                }
                // The direction is fixed; the panel never asks for a previous match.
                args[2] = "Next";
                OnSearch(sender, e, args);
            }
        }

        private void linkLabelSearch_LinkClicked(Object sender, LinkLabelLinkClickedEventArgs e)
        {
            Search(sender, e);
        }

        /// <summary>
        /// Raised each time the list opens, so the owner can supply the current columns through
        /// SetColumsLabels.
        /// </summary>
        private void comboBoxColumnLabels_DropDown(Object sender, EventArgs e)
        {
            if (OnColumnListAsked != null)
            {
                OnColumnListAsked(sender, e);
            }
        }

        private void textBoxExtSearch_KeyPress(Object sender, KeyPressEventArgs e)
        {
            // Enter arrives as a carriage return in KeyChar.
            if (e.KeyChar == '\r')
            {
                Search(sender, e);
            }
            else if (textBoxExtSearch.ForeColor != Color.Black)
            {
                textBoxExtSearch.ForeColor = Color.Black;
            }
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.F3)
            {
                Search(sender, e);
            }
        }

        #endregion

        #region interface graphique
        /// <summary>
        /// MAJ de la liste des noms de colonnes
        /// </summary>
        /// <param name="columnLabelsList">nouvelle liste des noms de colonnes</param>
        delegate void InvokeSetColumsLabels(ColumnDescriptorCollection columnLabels);
        /// <summary>
        /// When the list changes, the combo box is rebuilt with the default entry added first and
        /// selected, so any earlier column choice is lost; only searchable descriptors with a
        /// non-empty Label are offered.
        /// </summary>
        public void SetColumsLabels(ColumnDescriptorCollection columnLabelsList)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSetColumsLabels(SetColumsLabels), new object[] { columnLabelsList });
                return;
            }

            if (IsSame(columnLabels, columnLabelsList))
            {
                return;
            }

            columnLabels = columnLabelsList;

            comboBoxColumnLabels.Items.Clear();
            string defaulItemString = null;
            if (panelResources != null)
            {
                defaulItemString = panelResources.GetString("comboBoxColumnLabels.Items");
                if (defaulItemString != null)
                {
                    comboBoxColumnLabels.Items.Add(defaulItemString);
                    comboBoxColumnLabels.SelectedIndex = 0;
                }
            }

            if (columnLabelsList != null)
            {
                foreach (ColumnDescriptor label in columnLabelsList)
                {
                    if (!string.IsNullOrEmpty(label.Label) && label.Searchable)
                    {
                        comboBoxColumnLabels.Items.Add(label);
                    }
                }
            }
        }

        /// <summary>
        /// Order does not matter: equal counts plus two-way containment. Example: [A,B] and [B,A]
        /// match, and [A,A] and [A,B] do not, because B is missing from the first. A null on either
        /// side counts as different, so a null list always forces a rebuild.
        /// </summary>
        private bool IsSame(ColumnDescriptorCollection list1, ColumnDescriptorCollection list2)
        {
            if (list1 == null || list2 == null)
                return false;

            if (list1.Count != list2.Count)
                return false;

            foreach (ColumnDescriptor label1 in list1)
            {
                if (!list2.Contains(label1))
                    return false;
            }
            foreach (ColumnDescriptor label2 in list2)
            {
                if (!list1.Contains(label2))
                    return false;
            }

            return true;
        }

        delegate void InvokeSearchEnabled(bool bEnabled);
        /// <summary>
        /// enable la zone de recherche
        /// </summary>
        /// <param name="bEnabled">enable/disabled</param>
        public void SearchEnabled(bool bEnabled)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSearchEnabled(SearchEnabled), new object[] { bEnabled });
                return;
            }

            // Each child is also disabled explicitly, besides the panel itself.
            Enabled = bEnabled;
            comboBoxColumnLabels.Enabled = bEnabled;
            textBoxExtSearch.Enabled = bEnabled;
            inLabel.Enabled = bEnabled;
            linkLabelSearch.Enabled = bEnabled;
            gradientPanelExt.Enabled = bEnabled;
        }

        delegate void InvokeSearchResult(bool bSucceed);
        /// <summary>
        /// Affiche le resultat de la recherche
        /// passe la couleur du text en rouge si non trouvé
        /// </summary>
        /// <param name="bSucceed"></param>
        public void SearchResult(bool bSucceed)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeSearchResult(SearchResult), new object[] { bSucceed });
                return;
            }

            // Red marks a failed search until the next keystroke or a successful result.
            if (bSucceed)
            {
                textBoxExtSearch.ForeColor = Color.Black;
            }
            else
            {
                textBoxExtSearch.ForeColor = Color.Red;
            }
        }
        #endregion
    }
}
