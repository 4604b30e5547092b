using System;
using System.Drawing;
using System.Windows.Forms;

namespace RENLAVO.ParametersList.Panel
{
    /// <summary>
    /// Expand all / collapse all bar of the tab pages' tool panel: each link raises ExpandCollapse,
    /// true to expand, false to collapse.
    /// </summary>
    public class CollapsingPanel : System.Windows.Forms.UserControl
    {
        public delegate void ExpandCollapseHandler(Object sender, EventArgs e, bool bExpand);

        public event ExpandCollapseHandler ExpandCollapse;

        private readonly FlowLayoutPanel flowPanel = new FlowLayoutPanel();
        private readonly LinkLabel linkLabelExpand = new LinkLabel();
        private readonly LinkLabel linkLabelCollapse = new LinkLabel();

        public CollapsingPanel()
        {
            linkLabelExpand.Name = "linkLabelExpand";
            linkLabelExpand.Text = "Expand all";
            linkLabelExpand.AutoSize = true;
            linkLabelExpand.LinkClicked += (s, e) => RaiseExpandCollapse(s, e, true);
            linkLabelCollapse.Name = "linkLabelCollapse";
            linkLabelCollapse.Text = "Collapse all";
            linkLabelCollapse.AutoSize = true;
            linkLabelCollapse.LinkClicked += (s, e) => RaiseExpandCollapse(s, e, false);
            flowPanel.FlowDirection = FlowDirection.TopDown;
            flowPanel.Dock = DockStyle.Fill;
            flowPanel.AutoSize = true;
            flowPanel.BackColor = Color.Transparent;
            flowPanel.Controls.Add(linkLabelExpand);
            flowPanel.Controls.Add(linkLabelCollapse);
            Controls.Add(flowPanel);
        }

        private void RaiseExpandCollapse(Object sender, EventArgs e, bool bExpand)
        {
            if (ExpandCollapse != null)
                ExpandCollapse(sender, e, bExpand);
        }

        delegate void InvokeCollapsingExpandingEnabled(bool bEnabled);
        /// <summary>Enables the links when the displayed panel supports EXPAND_ALL.</summary>
        public void CollapsingExpandingEnabled(bool bEnabled)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new InvokeCollapsingExpandingEnabled(CollapsingExpandingEnabled), new object[] { bEnabled });
                return;
            }
            Enabled = bEnabled;
            linkLabelExpand.Enabled = bEnabled;
            linkLabelCollapse.Enabled = bEnabled;
        }

        /// <summary>The links take the dark colour of the synchronization state.</summary>
        public void SetColors(Color mainColor, Color darkColor)
        {
            linkLabelExpand.LinkColor = darkColor;
            linkLabelCollapse.LinkColor = darkColor;
        }

        /// <summary>Drops the owner's handlers.</summary>
        public void Release()
        {
            ExpandCollapse = null;
        }
    }
}
