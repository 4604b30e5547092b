// Stand-in for the Syncfusion Windows Forms tools library: GridBagLayout, a layout component that
// places the controls of its container in grid cells, sharing the extra room by weight.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>Where a control sits in the grid, how many cells it spans and how it shares extra room.</summary>
    [Serializable]
    [TypeConverter(typeof(GridBagConstraintsConverter))]
    public class GridBagConstraints
    {
        public int GridPosX { get; set; }

        public int GridPosY { get; set; }

        public int CellSpanX { get; set; } = 1;

        public int CellSpanY { get; set; } = 1;

        public double WeightX { get; set; }

        public double WeightY { get; set; }

        public Padding Insets { get; set; }
    }

    public class GridBagLayout : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, GridBagConstraints> constraints = new Dictionary<Control, GridBagConstraints>();
        private readonly Dictionary<Control, Size> minimumSizes = new Dictionary<Control, Size>();
        private readonly Dictionary<Control, Size> preferredSizes = new Dictionary<Control, Size>();
        private Control containerControl;
        private bool initializing;

        public GridBagLayout()
        {
        }

        public GridBagLayout(Control container)
        {
            ContainerControl = container;
        }

        public GridBagLayout(IContainer container)
        {
            container?.Add(this);
        }

        public Control ContainerControl
        {
            get => containerControl;
            set
            {
                if (containerControl != null)
                    containerControl.Layout -= OnContainerLayout;
                containerControl = value;
                if (containerControl != null)
                {
                    containerControl.Layout += OnContainerLayout;
                    containerControl.PerformLayout();
                }
            }
        }

        public void SetConstraints(Control control, GridBagConstraints constraint)
        {
            if (constraint == null)
                constraints.Remove(control);
            else
                constraints[control] = constraint;
            containerControl?.PerformLayout();
        }

        public void SetMinimumSize(Control control, Size size) => minimumSizes[control] = size;

        public void SetPreferredSize(Control control, Size size) => preferredSizes[control] = size;

        public void BeginInit() => initializing = true;

        public void EndInit()
        {
            initializing = false;
            containerControl?.PerformLayout();
        }

        private Size Preferred(Control control) =>
            preferredSizes.TryGetValue(control, out Size size) ? size : control.Size;

        private void OnContainerLayout(object sender, LayoutEventArgs e)
        {
            if (initializing)
                return;
            var placed = containerControl.Controls.Cast<Control>()
                .Where(c => c.Visible && constraints.ContainsKey(c)).ToList();
            if (placed.Count == 0)
                return;
            int columns = placed.Max(c => constraints[c].GridPosX + Math.Max(1, constraints[c].CellSpanX));
            int rows = placed.Max(c => constraints[c].GridPosY + Math.Max(1, constraints[c].CellSpanY));
            int[] widths = Sizes(placed, columns, c => constraints[c].GridPosX, c => constraints[c].CellSpanX,
                c => Preferred(c).Width, c => constraints[c].WeightX, containerControl.DisplayRectangle.Width);
            int[] heights = Sizes(placed, rows, c => constraints[c].GridPosY, c => constraints[c].CellSpanY,
                c => Preferred(c).Height, c => constraints[c].WeightY, containerControl.DisplayRectangle.Height);
            Rectangle area = containerControl.DisplayRectangle;
            foreach (Control control in placed)
            {
                GridBagConstraints c = constraints[control];
                int x = area.X + widths.Take(c.GridPosX).Sum();
                int y = area.Y + heights.Take(c.GridPosY).Sum();
                int w = widths.Skip(c.GridPosX).Take(Math.Max(1, c.CellSpanX)).Sum();
                int h = heights.Skip(c.GridPosY).Take(Math.Max(1, c.CellSpanY)).Sum();
                var cell = new Rectangle(x + c.Insets.Left, y + c.Insets.Top,
                    w - c.Insets.Horizontal, h - c.Insets.Vertical);
                if (minimumSizes.TryGetValue(control, out Size min))
                    cell.Size = new Size(Math.Max(cell.Width, min.Width), Math.Max(cell.Height, min.Height));
                control.Bounds = cell;
            }
        }

        /// <summary>Gives each column (or row) its largest preferred size, then shares what is left by weight.</summary>
        private static int[] Sizes(List<Control> placed, int count, Func<Control, int> position, Func<Control, int> span,
            Func<Control, int> preferred, Func<Control, double> weight, int available)
        {
            var sizes = new int[count];
            var weights = new double[count];
            foreach (Control control in placed)
            {
                int cells = Math.Max(1, span(control));
                for (int i = position(control); i < position(control) + cells; i++)
                {
                    sizes[i] = Math.Max(sizes[i], preferred(control) / cells);
                    weights[i] = Math.Max(weights[i], weight(control) / cells);
                }
            }
            int extra = available - sizes.Sum();
            double totalWeight = weights.Sum();
            if (extra > 0 && totalWeight > 0)
            {
                for (int i = 0; i < count; i++)
                    sizes[i] += (int)(extra * weights[i] / totalWeight);
            }
            return sizes;
        }
    }

    /// <summary>Reads constraints written in a resource as "x, y, spanX, spanY, weightX, weightY".</summary>
    public class GridBagConstraintsConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (!(value is string text))
                return base.ConvertFrom(context, culture, value);
            double[] v = text.Split(',').Select(p => double.Parse(p.Trim(), System.Globalization.CultureInfo.InvariantCulture)).ToArray();
            return new GridBagConstraints
            {
                GridPosX = (int)v[0], GridPosY = (int)v[1],
                CellSpanX = v.Length > 2 ? (int)v[2] : 1, CellSpanY = v.Length > 3 ? (int)v[3] : 1,
                WeightX = v.Length > 4 ? v[4] : 0, WeightY = v.Length > 5 ? v[5] : 0
            };
        }
    }
}
