// Stand-in for the Syncfusion Windows Forms tools library: GradientLabel, a label that paints its
// BrushInfo background and a 3D border on the chosen sides.
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GradientLabel : Label
    {
        private BrushInfo backgroundColor = new BrushInfo(SystemColors.Control);
        private Border3DStyle borderStyle = Border3DStyle.Etched;
        private Border3DSide borderSides = Border3DSide.All;

        public GradientLabel()
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        public BrushInfo BackgroundColor
        {
            get => backgroundColor;
            set { backgroundColor = value ?? new BrushInfo(BackColor); Invalidate(); }
        }

        public new Border3DStyle BorderStyle
        {
            get => borderStyle;
            set { borderStyle = value; Invalidate(); }
        }

        public Border3DSide BorderSides
        {
            get => borderSides;
            set { borderSides = value; Invalidate(); }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            backgroundColor.Fill(e.Graphics, ClientRectangle);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (borderStyle == Border3DStyle.Flat)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            else if (borderStyle != Border3DStyle.Adjust)
                ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, borderStyle, borderSides);
        }
    }
}
