using System;
using System.Drawing;
using System.Windows.Forms;

namespace ExtGUILibrary.Panels
{
    /// <summary>
    /// Two buttons that ask to expand or to collapse every node of the panel beside it, through
    /// ExpandCollapse.
    /// </summary>
    public class CollapsingPanel : UserControl
    {
        public delegate void ExpandCollapseHandler(object sender, EventArgs e, bool bExpand);

        public event ExpandCollapseHandler ExpandCollapse;

        private readonly Button expandButton = new Button();
        private readonly Button collapseButton = new Button();

        public CollapsingPanel()
        {
            InitializeButton(expandButton, Properties.Resources.Arrow_add, true);
            InitializeButton(collapseButton, Properties.Resources.Arrow_Remove, false);
            FlowLayoutPanel layout = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoSize = true, BackColor = Color.Transparent };
            layout.Controls.Add(expandButton);
            layout.Controls.Add(collapseButton);
            Controls.Add(layout);
        }

        private void InitializeButton(Button button, Image image, bool bExpand)
        {
            button.Image = image;
            button.Size = new Size(26, 26);
            button.FlatStyle = FlatStyle.Flat;
            button.Click += (sender, e) =>
            {
                if (ExpandCollapse != null)
                {
                    ExpandCollapse(this, e, bExpand);
                }
            };
        }

        /// <summary>
        /// Enables both buttons, when the panel beside supports expanding and collapsing, or
        /// disables them.
        /// </summary>
        public void CollapsingExpandingEnabled(bool bEnabled)
        {
            expandButton.Enabled = bEnabled;
            collapseButton.Enabled = bEnabled;
        }

        /// <summary>
        /// Paints the buttons in the main colour of the bars, bordered in their dark colour.
        /// </summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            foreach (Button button in new[] { expandButton, collapseButton })
            {
                button.BackColor = mainColor;
                button.FlatAppearance.BorderColor = darkColor;
            }
        }

        public void Release()
        {
            ExpandCollapse = null;
        }
    }
}
