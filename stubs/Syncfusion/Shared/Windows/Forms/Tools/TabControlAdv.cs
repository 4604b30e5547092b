// Stand-in for the Syncfusion Windows Forms tools library: TabControlAdv and TabPageAdv, a tab
// control that switches pages, with its size modes and colour settings; its designer code brackets
// its settings with BeginInit and EndInit, which need nothing here.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public enum TabSizeMode
    {
        Normal,
        Fixed,
        FillToRight
    }

    public class TabPageAdv : TabPage
    {
        public bool ThemesEnabled { get; set; }
    }

    public class TabControlAdv : TabControl, ISupportInitialize
    {
        private TabSizeMode sizeMode = TabSizeMode.Normal;

        public new TabSizeMode SizeMode
        {
            get => sizeMode;
            set
            {
                sizeMode = value;
                base.SizeMode = value == TabSizeMode.Fixed ? System.Windows.Forms.TabSizeMode.Fixed
                    : value == TabSizeMode.FillToRight ? System.Windows.Forms.TabSizeMode.FillToRight
                    : System.Windows.Forms.TabSizeMode.Normal;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new TabPageAdv SelectedTab
        {
            // Mono's tab control keeps its selected index once its last page is removed: no page, no tab.
            get => TabCount == 0 ? null : base.SelectedTab as TabPageAdv;
            set => base.SelectedTab = value;
        }

        public bool ThemesEnabled { get; set; }

        public Color ActiveTabColor { get; set; } = SystemColors.ControlLightLight;

        public Color InactiveTabColor { get; set; } = SystemColors.Control;

        public Color TabPanelBackColor { get; set; } = SystemColors.Control;

        public Color FixedSingleBorderColor { get; set; } = SystemColors.ActiveBorder;

        public BorderStyle BorderStyle { get; set; }

        public bool BorderVisible { get; set; }

        public int BorderWidth { get; set; }

        public void BeginInit() { }

        public void EndInit() { }
    }
}
