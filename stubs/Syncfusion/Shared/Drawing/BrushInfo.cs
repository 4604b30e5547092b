// Stand-in for the Syncfusion drawing library: a solid or gradient fill that controls paint their background with.
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Syncfusion.Drawing
{
    public class BrushInfo
    {
        private readonly Color[] colors;

        public BrushInfo() : this(SystemColors.Control)
        {
        }

        public BrushInfo(Color color)
        {
            GradientStyle = GradientStyle.None;
            colors = new[] { color };
        }

        public BrushInfo(GradientStyle gradientStyle, Color color1, Color color2)
        {
            GradientStyle = gradientStyle;
            colors = new[] { color1, color2 };
        }

        public BrushInfo(GradientStyle gradientStyle, Color[] colors)
        {
            GradientStyle = gradientStyle;
            this.colors = colors.Length == 0 ? new[] { SystemColors.Control } : (Color[])colors.Clone();
        }

        public BrushInfo(GradientStyle gradientStyle, BrushInfoColorArrayList colors) : this(gradientStyle, colors.ToArray())
        {
        }

        public GradientStyle GradientStyle { get; }

        public Color BackColor => colors[0];

        public Color ForeColor => colors[colors.Length - 1];

        /// <summary>Fills the rectangle with this solid colour or gradient.</summary>
        public void Fill(Graphics graphics, Rectangle bounds)
        {
            if (bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (GradientStyle == GradientStyle.None || colors.Length == 1)
            {
                using (var solid = new SolidBrush(BackColor))
                    graphics.FillRectangle(solid, bounds);
                return;
            }
            using (var brush = new LinearGradientBrush(bounds, BackColor, ForeColor, Mode))
            {
                if (colors.Length > 2)
                {
                    var blend = new ColorBlend(colors.Length) { Colors = (Color[])colors.Clone() };
                    for (int i = 0; i < colors.Length; i++)
                        blend.Positions[i] = (float)i / (colors.Length - 1);
                    brush.InterpolationColors = blend;
                }
                graphics.FillRectangle(brush, bounds);
            }
        }

        private LinearGradientMode Mode
        {
            get
            {
                switch (GradientStyle)
                {
                    case GradientStyle.Vertical: return LinearGradientMode.Vertical;
                    case GradientStyle.ForwardDiagonal: return LinearGradientMode.ForwardDiagonal;
                    case GradientStyle.BackwardDiagonal: return LinearGradientMode.BackwardDiagonal;
                    // Every other style falls back here to a horizontal linear gradient. This
                    // includes the path styles that Syncfusion draws as radial fills.
                    default: return LinearGradientMode.Horizontal;
                }
            }
        }
    }
}
