// Stand-in for the Syncfusion Windows Forms tools library: GradientPanel, a panel that paints its
// BrushInfo background and a border of the chosen 3D style and colour.
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GradientPanel : Panel, System.ComponentModel.ISupportInitialize
    {
        private BrushInfo backgroundColor = new BrushInfo(SystemColors.Control);
        private Border3DStyle border3DStyle = Border3DStyle.Sunken;
        private Border3DSide borderSides = Border3DSide.All;
        private Color borderColor = SystemColors.ControlDark;

        public GradientPanel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public void BeginInit() { }

        public void EndInit() { }

        public BrushInfo BackgroundColor
        {
            get => backgroundColor;
            set { backgroundColor = value ?? new BrushInfo(BackColor); Invalidate(); }
        }

        public Border3DStyle Border3DStyle
        {
            get => border3DStyle;
            set { border3DStyle = value; Invalidate(); }
        }

        public Border3DSide BorderSides
        {
            get => borderSides;
            set { borderSides = value; Invalidate(); }
        }

        public Color BorderColor
        {
            get => borderColor;
            set { borderColor = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            backgroundColor.Fill(e.Graphics, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (BorderStyle != BorderStyle.None)
                return;
            if (border3DStyle == Border3DStyle.Flat)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, borderColor, ButtonBorderStyle.Solid);
            else
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, border3DStyle, borderSides);
        }
    }
}
