// Stand-in for Netron.GraphLib: GraphControl, the canvas. It holds a diagram's shapes and connections, draws them,
// adds the shapes dropped on it from a toolbox, moves and connects them with the mouse, copies, cuts, pastes and
// deletes the selection, hides a selection behind a hidden-control shape, and saves and opens diagrams.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Netron.GraphLib.Configuration;
using Netron.GraphLib.Interfaces;

namespace Netron.GraphLib.UI
{
    public class GraphControl : ScrollableControl, IGraphSite
    {
        /// <summary>
        /// The library key under which the hidden-control shape is registered.
        /// </summary>
        private const string HiddenControlKey = "{56F3EB1C-4039-4673-8372-EF44813AD3B3}";
        private static byte[] copied;
        private float zoom = 1f;
        private bool showGrid;
        private object hiddenControl;
        private PointF lastPoint;
        private bool moving;
        private Connector linkStart;
        private PointF linkEnd;
        private readonly ToolTip toolTip = new ToolTip();

        public event ShapeInfo OnShapeAdded;
        public event PropertiesInfo OnShowProperties;
        public event HiddedcontrolAdded OnHiddencontrolAdded;
        public event HiddedcontrolRemoved OnHiddencontrolRemoved;
        public event ConnectionInfo OnConnectionAdded;
        public event ConnectionAdding OnConnectionAdding;

        public GraphControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            Abstract = new GraphAbstract();
            Abstract.Site = this;
        }

        #region properties
        public GraphAbstract Abstract { get; private set; }

        public ShapeCollection Shapes
        {
            get { return Abstract.Shapes; }
        }

        public ConnectionCollection Connections
        {
            get { return Abstract.Connections; }
        }

        public GraphObjectsLibraryCollection Libraries { get; } = new GraphObjectsLibraryCollection();

        public bool AllowAddConnection { get; set; } = true;
        public bool AllowAddShape { get; set; } = true;
        public bool AllowDeleteShape { get; set; } = true;
        public bool AllowMoveShape { get; set; } = true;
        /// <summary>
        /// In this stub AutomataPulse, ShowAutomataController and DoTrack are only stored and
        /// nothing reads them, while Netron's canvas uses the automata settings to run its automata
        /// on a timer and to show their controller.
        /// </summary>
        public int AutomataPulse { get; set; }
        public bool ShowAutomataController { get; set; }
        public bool DoTrack { get; set; }
        public Color BackgroundColor { get; set; } = Color.White;
        /// <summary>
        /// Only stored in this stub: OnPaint fills the canvas with a solid colour or a gradient and
        /// never draws this image, unlike Netron, whose canvas can paint an image as its
        /// background.
        /// </summary>
        public string BackgroundImagePath { get; set; }
        public CanvasBackgroundType BackgroundType { get; set; }
        public Color GradientTop { get; set; } = Color.White;
        public Color GradientBottom { get; set; } = Color.White;
        public LinearGradientMode GradientMode { get; set; }
        public ConnectionEnd DefaultConnectionEnd { get; set; } = ConnectionEnd.Arrow;

        /// <summary>
        /// The line path of new connections. When a Connection subclass of that name is found in this
        /// control's assembly or in a library, new connections are made of that class.
        /// </summary>
        public string DefaultConnectionPath { get; set; } = "Default";
        public bool Dirty { get; set; }
        public bool EnableContextMenu { get; set; } = true;
        public bool EnableToolTip { get; set; } = true;
        public string FileName { get; set; }
        public int GridSize { get; set; } = 20;
        public bool Snap { get; set; }

        /// <summary>
        /// Keeps shapes from being moved to negative coordinates.
        /// </summary>
        public bool RestrictToCanvas { get; set; } = true;

        public bool ShowGrid
        {
            get { return showGrid; }
            set { showGrid = value; Invalidate(); }
        }

        public float Zoom
        {
            get { return zoom; }
            set { zoom = value; Invalidate(); }
        }

        /// <summary>
        /// Setting a hidden-control shape switches it: shown, it hides the blocks it holds; hidden,
        /// it gives them back.
        /// </summary>
        public object HiddenControl
        {
            get { return hiddenControl; }
            set
            {
                hiddenControl = value;
                Shape shape = value as Shape;
                if (shape == null)
                    return;
                shape.IsVisible = !shape.IsVisible;
                Dirty = true;
                Invalidate();
            }
        }

        private List<Shape> SelectedShapes
        {
            get { return Shapes.Where(s => s.IsSelected && s.IsVisible).ToList(); }
        }
        #endregion

        #region libraries
        public void AddLibrary(string path)
        {
            Libraries.Add(new GraphObjectsLibrary(path));
        }

        /// <summary>
        /// A new instance of the library shape with the given key, or null when no library has it.
        /// </summary>
        public Shape GetShapeInstance(string key)
        {
            foreach (GraphObjectsLibrary library in Libraries)
                foreach (ShapeSummary summary in library.ShapeSummaries)
                    if (summary.Key == key)
                    {
                        Shape shape = (Shape)Activator.CreateInstance(summary.ShapeType);
                        shape.Site = this;
                        return shape;
                    }
            return null;
        }

        private Connection NewConnection()
        {
            foreach (Assembly assembly in new[] { GetType().Assembly }.Concat(Libraries.Select(l => l.Assembly)))
            {
                Type type = assembly.GetTypes().FirstOrDefault(t => t.Name == DefaultConnectionPath && t.IsSubclassOf(typeof(Connection)));
                if (type != null)
                    return (Connection)Activator.CreateInstance(type, this);
            }
            return new Connection(this);
        }
        #endregion

        #region editing
        private void AddShape(Shape shape)
        {
            shape.Site = this;
            Shapes.Add(shape);
            Dirty = true;
            if (OnShapeAdded != null)
                OnShapeAdded(this, shape);
            Invalidate();
        }

        /// <summary>
        /// Links two connectors of different shapes. The end that takes several connections becomes
        /// the source (From); an end that takes one connection and already has it refuses the link.
        /// </summary>
        private void Connect(Connector from, Connector to)
        {
            if (!from.AllowMultipleConnections && to.AllowMultipleConnections)
            {
                Connector swap = from;
                from = to;
                to = swap;
            }
            if (from.BelongsTo == to.BelongsTo || (!from.AllowMultipleConnections && from.Connections.Count > 0) || (!to.AllowMultipleConnections && to.Connections.Count > 0))
                return;
            Connection connection = NewConnection();
            connection.From = from;
            connection.To = to;
            connection.LinePath = DefaultConnectionPath;
            CancelEventArgs adding = new CancelEventArgs();
            if (OnConnectionAdding != null)
                OnConnectionAdding(connection, adding);
            if (adding.Cancel)
                return;
            Connections.Add(connection);
            from.Connections.Add(connection);
            to.Connections.Add(connection);
            Dirty = true;
            if (OnConnectionAdded != null && !OnConnectionAdded(this, new ConnectionEventArgs(connection)))
                Remove(connection);
        }

        private void Remove(Connection connection)
        {
            Connections.Remove(connection);
            connection.From.Connections.Remove(connection);
            connection.To.Connections.Remove(connection);
        }

        public void SelectAll(bool select)
        {
            foreach (Shape shape in Shapes)
                shape.IsSelected = select && shape.IsVisible;
            foreach (Connection connection in Connections)
                connection.IsSelected = select && connection.IsVisible;
            Invalidate();
        }

        public void Deselect()
        {
            SelectAll(false);
        }

        /// <summary>
        /// Deletes the selected connections and shapes with all their connections. A hidden-control
        /// shape first gives back the blocks it holds.
        /// </summary>
        public void Delete()
        {
            if (!AllowDeleteShape)
                return;
            List<Shape> shapes = SelectedShapes;
            foreach (Connection connection in Connections.Where(c => c.IsSelected || shapes.Contains(c.From.BelongsTo) || shapes.Contains(c.To.BelongsTo)).ToList())
                Remove(connection);
            foreach (Shape shape in shapes)
            {
                Shapes.Remove(shape);
                if (shape.IsHidden)
                {
                    shape.IsVisible = false;
                    if (OnHiddencontrolRemoved != null)
                        OnHiddencontrolRemoved(shape);
                }
            }
            Dirty = true;
            Invalidate();
        }

        /// <summary>
        /// Keeps a copy of the selected shapes and of the connections between them.
        /// </summary>
        public void Copy()
        {
            GraphAbstract part = new GraphAbstract();
            part.Shapes.AddRange(SelectedShapes);
            part.Connections.AddRange(Connections.Where(c => part.Shapes.Contains(c.From.BelongsTo) && part.Shapes.Contains(c.To.BelongsTo)));
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, part);
                copied = stream.ToArray();
            }
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        /// <summary>
        /// Adds a fresh copy of what was copied, 20 units further down and right, and selects it.
        /// </summary>
        public void Paste()
        {
            if (copied == null || !AllowAddShape)
                return;
            GraphAbstract part = (GraphAbstract)new BinaryFormatter().Deserialize(new MemoryStream(copied));
            Deselect();
            foreach (Connection connection in part.Connections)
            {
                connection.Site = this;
                Connections.Add(connection);
            }
            foreach (Shape shape in part.Shapes)
            {
                foreach (Connector connector in shape.Connectors)
                    connector.Connections.RemoveAll(c => !part.Connections.Contains(c));
                shape.UID = Guid.NewGuid();
                shape.Location = new PointF(shape.X + 20, shape.Y + 20);
                shape.IsSelected = true;
                shape.Site = this;
                shape.PostDeserialization();
                AddShape(shape);
            }
        }

        /// <summary>
        /// Puts the library's hidden-control shape where the selection starts, hands it the selected
        /// shapes and shows it, so that it hides them and takes over their links.
        /// </summary>
        private void HideSelection()
        {
            List<Shape> shapes = SelectedShapes;
            Shape hidden = GetShapeInstance(HiddenControlKey);
            if (hidden == null || shapes.Count == 0)
                return;
            hidden.controlList = new EntityCollection();
            hidden.controlList.AddRange(shapes);
            hidden.Location = new PointF(shapes.Min(s => s.X), shapes.Min(s => s.Y));
            Shapes.Add(hidden);
            hidden.IsVisible = true;
            Dirty = true;
            if (OnHiddencontrolAdded != null)
                OnHiddencontrolAdded(hidden);
            Invalidate();
        }

        private void ShowProperties()
        {
            if (OnShowProperties != null)
                OnShowProperties(this, SelectedShapes.Select(s => (object)s.Properties).ToArray());
        }
        #endregion

        #region files
        public bool SaveAs(string fileName)
        {
            try
            {
                using (FileStream stream = File.Create(fileName))
                    new BinaryFormatter().Serialize(stream, Abstract);
            }
            catch (IOException)
            {
                return false;
            }
            FileName = fileName;
            Dirty = false;
            return true;
        }

        public void Open(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                Abstract = (GraphAbstract)new BinaryFormatter().Deserialize(stream);
            Abstract.Site = this;
            foreach (Connection connection in Connections)
                connection.Site = this;
            foreach (Shape shape in Shapes)
            {
                shape.Site = this;
                shape.PostDeserialization();
            }
            FileName = fileName;
            Dirty = false;
            Invalidate();
        }
        #endregion

        #region mouse and drawing
        private PointF ToCanvas(Point p)
        {
            return new PointF((p.X - AutoScrollPosition.X) / zoom, (p.Y - AutoScrollPosition.Y) / zoom);
        }

        private Shape ShapeAt(PointF p)
        {
            return Shapes.LastOrDefault(s => s.IsVisible && s.Rectangle.Contains(p));
        }

        private Connector ConnectorAt(PointF p)
        {
            foreach (Shape shape in Shapes.Where(s => s.IsVisible).Reverse())
                foreach (Connector connector in shape.Connectors)
                {
                    PointF point = connector.Point;
                    if (connector.IsVisible && Math.Abs(point.X - p.X) <= 5 && Math.Abs(point.Y - p.Y) <= 5)
                        return connector;
                }
            return null;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            PointF p = lastPoint = ToCanvas(e.Location);
            Connector connector = ConnectorAt(p);
            if (connector != null && AllowAddConnection && e.Button == MouseButtons.Left)
            {
                linkStart = connector;
                linkEnd = p;
                return;
            }
            Entity hit = (Entity)ShapeAt(p) ?? Connections.LastOrDefault(c => c.IsVisible && c.Hit(p));
            if (hit == null && e.Button == MouseButtons.Left)
                Deselect();
            else if (hit != null && (ModifierKeys & Keys.Control) != 0)
                hit.IsSelected = !hit.IsSelected;
            else if (hit != null && !hit.IsSelected)
            {
                Deselect();
                hit.IsSelected = true;
            }
            moving = hit is Shape && AllowMoveShape && e.Button == MouseButtons.Left;
            ShowProperties();
            Invalidate();
            if (e.Button == MouseButtons.Right && EnableContextMenu)
                ShowContextMenu(e.Location, hit as Shape);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            PointF p = ToCanvas(e.Location);
            if (linkStart != null)
            {
                linkEnd = p;
                Invalidate();
            }
            else if (moving)
            {
                foreach (Shape shape in SelectedShapes.Where(s => s.CanMove))
                    shape.Location = RestrictToCanvas
                        ? new PointF(Math.Max(0, shape.X + p.X - lastPoint.X), Math.Max(0, shape.Y + p.Y - lastPoint.Y))
                        : new PointF(shape.X + p.X - lastPoint.X, shape.Y + p.Y - lastPoint.Y);
                lastPoint = p;
                Dirty = true;
                Invalidate();
            }
            else
            {
                Shape shape = ShapeAt(p);
                Cursor = shape != null ? shape.GetCursor(p) : Cursors.Default;
                Connector connector = ConnectorAt(p);
                string tip = !EnableToolTip ? "" : connector != null ? connector.Text : shape != null ? shape.BlockNumber : "";
                if (toolTip.GetToolTip(this) != (tip ?? ""))
                    toolTip.SetToolTip(this, tip ?? "");
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (linkStart != null)
            {
                Connector end = ConnectorAt(ToCanvas(e.Location));
                if (end != null)
                    Connect(linkStart, end);
                linkStart = null;
                Invalidate();
            }
            if (moving && Snap && GridSize > 0)
                foreach (Shape shape in SelectedShapes.Where(s => s.CanMove))
                    shape.Location = new PointF((float)Math.Round(shape.X / GridSize) * GridSize, (float)Math.Round(shape.Y / GridSize) * GridSize);
            moving = false;
        }

        private void ShowContextMenu(Point at, Shape shape)
        {
            ContextMenu menu = new ContextMenu();
            MenuItem[] items = shape == null ? null : shape.ShapeMenu();
            if (items != null)
                menu.MenuItems.AddRange(items);
            if (SelectedShapes.Count > 0)
                menu.MenuItems.Add("Hide", (sender, e) => HideSelection());
            if (menu.MenuItems.Count > 0)
                menu.Show(this, at);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = AllowAddShape && e.Data.GetDataPresent(typeof(ShapeSummary)) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>
        /// Adds an instance of the ShapeSummary dropped from a toolbox at the drop point.
        /// </summary>
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            ShapeSummary summary = e.Data.GetData(typeof(ShapeSummary)) as ShapeSummary;
            Shape shape = summary == null || !AllowAddShape ? null : GetShapeInstance(summary.Key);
            if (shape == null)
                return;
            shape.Location = ToCanvas(PointToClient(new Point(e.X, e.Y)));
            AddShape(shape);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            if (BackgroundType == CanvasBackgroundType.Gradient && Width > 0 && Height > 0)
                using (LinearGradientBrush brush = new LinearGradientBrush(ClientRectangle, GradientTop, GradientBottom, GradientMode))
                    g.FillRectangle(brush, ClientRectangle);
            else
                g.Clear(BackgroundColor);
            SizeF extent = new SizeF(Shapes.Select(s => s.Rectangle.Right).DefaultIfEmpty().Max() + 100, Shapes.Select(s => s.Rectangle.Bottom).DefaultIfEmpty().Max() + 100);
            Size scroll = new Size((int)(extent.Width * zoom), (int)(extent.Height * zoom));
            if (AutoScrollMinSize != scroll)
                AutoScrollMinSize = scroll;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
            g.ScaleTransform(zoom, zoom);
            float width = Math.Max(extent.Width, (ClientSize.Width - AutoScrollPosition.X) / zoom), height = Math.Max(extent.Height, (ClientSize.Height - AutoScrollPosition.Y) / zoom);
            if (showGrid && GridSize > 0)
            {
                for (float x = 0; x < width; x += GridSize)
                    g.DrawLine(Pens.Gainsboro, x, 0, x, height);
                for (float y = 0; y < height; y += GridSize)
                    g.DrawLine(Pens.Gainsboro, 0, y, width, y);
            }
            foreach (Connection connection in Connections)
                if (connection.IsVisible && connection.From != null && connection.To != null)
                    connection.Paint(g, Font, DefaultConnectionEnd == ConnectionEnd.Arrow);
            foreach (Shape shape in Shapes.Where(s => s.IsVisible))
            {
                shape.Paint(g);
                foreach (Connector connector in shape.Connectors.Where(c => c.IsVisible))
                {
                    PointF point = connector.Point;
                    g.FillRectangle(Brushes.SteelBlue, point.X - 3, point.Y - 3, 6, 6);
                }
            }
            if (linkStart != null)
                g.DrawLine(Pens.Gray, linkStart.Point, linkEnd);
        }
        #endregion
    }
}
