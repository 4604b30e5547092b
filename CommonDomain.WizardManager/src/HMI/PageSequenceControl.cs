/*
 * Builds a horizontal strip of wizard steps from a map of page id to step label, and highlights
 * the step of the current page. LoadSequence groups the pages by label and gives pages that share
 * a label a "k/n" sub-label. It then adds one top-down panel per distinct label, holding a title,
 * an arrow picture and a sub-label, with a grey arrow between panels. SetCurrentPage finds those
 * child controls again by their fixed names, so it has no effect until LoadSequence has added
 * them. UnloadSequence removes the controls but keeps both dictionaries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using CommonDomain.WizardManager.Resources;

namespace CommonDomain.WizardManager.HMI
{
    public class PageSequenceControl : FlowLayoutPanel
    {
        /// <summary>
        /// Each step panel holds exactly one child with each of these names, so SetCurrentPage's
        /// Controls[name] lookups find that step's title, arrow and sub-label.
        /// </summary>
        private const string _CTRL_LABEL_NAME = "Label";
        private const string _CTRL_UPARROW_NAME = "UpArrow";
        private const string _CTRL_SUBLABEL_NAME = "SubLabel";

        /// <summary>
        /// Page id to its item. The same item instances are also held in m_labelDict, so sub-labels
        /// set through one dictionary are seen through the other.
        /// </summary>
        private Dictionary<string, PageSequenceItem> m_pageDict;
        /// <summary>
        /// Step label to every page item that uses it; one rendered panel is created per key.
        /// </summary>
        private Dictionary<string, List<PageSequenceItem>> m_labelDict;

        private IContainer components = null;

        /// <summary>
        /// Holds the step label and the position text of one page. The position text stays empty
        /// unless the label is shared.
        /// </summary>
        private class PageSequenceItem
        {
            public PageSequenceItem(string sequenceLabel)
            {
                SequenceLabel = sequenceLabel;
                SubSequenceLabel = string.Empty;
            }

            // Example : Assurance ou renfort 1/4
            public string SequenceLabel { get; set; }

            // Example : 1/4 si il a plusieurs well en gris, "" si il y en a un seul
            public string SubSequenceLabel { get; set; }
        }

        public PageSequenceControl()
        {
            InitializeComponent();
        }

        public PageSequenceControl(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
        }

        public void LoadSequence(Dictionary<string, string> labelDict)
        {
            Label aLabel = null;
            PictureBox aPictBox = null;
            FlowLayoutPanel aFlowPanel = null;

            // Both maps are rebuilt on each call, but Controls is not cleared here, so calling
            // again without UnloadSequence appends a second set of panels.
            m_pageDict = new Dictionary<string, PageSequenceItem>();
            m_labelDict = new Dictionary<string, List<PageSequenceItem>>();

            // List all page with SequenceLabel
            foreach (string aPageId in labelDict.Keys)
            {
                PageSequenceItem aPageItem = new PageSequenceItem(labelDict[aPageId]);
                m_pageDict.Add(aPageId, aPageItem);
                if (!m_labelDict.ContainsKey(aPageItem.SequenceLabel))
                {
                    m_labelDict.Add(aPageItem.SequenceLabel, new List<PageSequenceItem>());
                }
                m_labelDict[aPageItem.SequenceLabel].Add(aPageItem);
            }

            // Set number of subsequence (digit) if any
            foreach (List<PageSequenceItem> alistOfPageItem in m_labelDict.Values)
            {
                // A label used by only one page keeps an empty sub-label. For example, three pages
                // labelled "A" get "1/3", "2/3" and "3/3", while a lone page "B" gets "".
                if (alistOfPageItem.Count > 1)
                {
                    int aIndex = 1;
                    foreach (PageSequenceItem aPageItem in alistOfPageItem)
                    {
                        aPageItem.SubSequenceLabel = aIndex.ToString() + "/" + alistOfPageItem.Count.ToString();
                        aIndex++;
                    }
                }
            }

            // Render
            int i = 1;
            foreach (string aSequenceLabel in m_labelDict.Keys)
            {
                aFlowPanel = new FlowLayoutPanel();
                aFlowPanel.FlowDirection = FlowDirection.TopDown;
                aFlowPanel.WrapContents = false;
                // The panel is named after its label so SetCurrentPage can reach it with
                // Controls[aSequenceLabel].
                aFlowPanel.Name = aSequenceLabel;
                aFlowPanel.AutoSize = true;
                Controls.Add(aFlowPanel);

                // On ajoute le texte
                aLabel = new Label();
                aLabel.Text = aSequenceLabel;
                aLabel.Name = _CTRL_LABEL_NAME;
                aLabel.AutoSize = true;
                aFlowPanel.Controls.Add(aLabel);

                // On ajoute la pointe de flèche
                aPictBox = new PictureBox();
                aPictBox.Name = _CTRL_UPARROW_NAME;
                // The height is taken from the arrow image, so the row keeps that height even
                // while the image is null.
                aPictBox.Height = WizardRes.uparrowblack.Height;
                aPictBox.SizeMode = PictureBoxSizeMode.CenterImage;
                aPictBox.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                aFlowPanel.Controls.Add(aPictBox);

                aLabel = new Label();
                aLabel.Name = _CTRL_SUBLABEL_NAME;
                aLabel.AutoSize = true;
                aLabel.TextAlign = ContentAlignment.MiddleCenter;
                aLabel.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
                aFlowPanel.Controls.Add(aLabel);

                // On ajoute la flèche grise
                if (i < m_labelDict.Keys.Count)
                {
                    // i counts panels from 1, so a grey separator follows every panel except the
                    // last. Three labels therefore give two separators.
                    aPictBox = new PictureBox();
                    aPictBox.Image = WizardRes.nextarrowgrey;
                    aPictBox.SizeMode = PictureBoxSizeMode.AutoSize;
                    Controls.Add(aPictBox);
                }
                i++;
            }
        }

        public void UnloadSequence()
        {
            Controls.Clear();
        }

        public void SetCurrentPage(string pageId)
        {
            // Returns early when nothing has been loaded.
            if (Controls.Count < 1)
                return;

            // On reset tout
            foreach (Control aControl in Controls)
            {
                // Only step panels are FlowLayoutPanels; the grey separators are PictureBoxes and
                // are skipped.
                if (aControl is FlowLayoutPanel)
                {
                    Control aLabelControl = (aControl as FlowLayoutPanel).Controls[_CTRL_LABEL_NAME];
                    // Every step is first reset to grey regular text, no arrow and no sub-label,
                    // so only one step ends up highlighted.
                    aLabelControl.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular);
                    aLabelControl.ForeColor = Color.DarkGray;

                    PictureBox aPictureBox = (aControl as FlowLayoutPanel).Controls[_CTRL_UPARROW_NAME] as PictureBox;
                    aPictureBox.Image = null;

                    aLabelControl = (aControl as FlowLayoutPanel).Controls[_CTRL_SUBLABEL_NAME];
                    aLabelControl.Text = string.Empty;
                }
            }

            // On affiche le bon onglet celui de l'item
            if (m_pageDict.ContainsKey(pageId))
            {
                // A page id that was not loaded leaves all steps in the reset state.
                string aSequenceLabel = m_pageDict[pageId].SequenceLabel;
                // Controls[string] gives null when no child has that name, so the is check also
                // covers a label whose panel is missing.
                if (Controls[aSequenceLabel] is FlowLayoutPanel)
                {
                    Control aCtrl = Controls[aSequenceLabel] as FlowLayoutPanel;
                    Label aTitle = aCtrl.Controls[_CTRL_LABEL_NAME] as Label;
                    Label aSubTitle = aCtrl.Controls[_CTRL_SUBLABEL_NAME] as Label;
                    PictureBox aPictureBox = aCtrl.Controls[_CTRL_UPARROW_NAME] as PictureBox;
                    aTitle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
                    aTitle.ForeColor = Color.Black;
                    aPictureBox.Image = WizardRes.uparrowblack;

                    aSubTitle.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold);
                    aSubTitle.ForeColor = Color.Black;
                    // The sub-label text is filled only for the current step, because the reset
                    // loop empties it everywhere else.
                    aSubTitle.Text = m_pageDict[pageId].SubSequenceLabel;
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is disposed only on an explicit Dispose, not when called
            // from a finalizer.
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
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }

}
