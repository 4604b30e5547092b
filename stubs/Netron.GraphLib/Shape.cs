// Stand-in for Netron.GraphLib: Shape, the base of every block drawn on the canvas. It holds the bounds, connectors,
// drawing tools and property bag, and saves its own state under "Shape."-prefixed keys so that they never clash with
// the keys that subclasses add in their GetObjectData overrides.
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace Netron.GraphLib
{
    [Serializable]
    public abstract class Shape : Entity, ISerializable
    {
        private RectangleF rectangle = new RectangleF(0, 0, 100, 80);
        private Font font = new Font("Tahoma", 8f);

        /// <summary>
        /// The entities that a hidden-control shape holds; the canvas fills it when it hides a selection.
        /// </summary>
        protected internal EntityCollection controlList;

        protected Shape()
        {
            Bag.GetValue += GetPropertyBagValue;
            Bag.SetValue += SetPropertyBagValue;
        }

        /// <summary>
        /// Restores the base state only; the connectors are restored by each subclass from its own keys.
        /// </summary>
        protected Shape(SerializationInfo info, StreamingContext context)
            : this()
        {
            UID = (Guid)info.GetValue("Shape.UID", typeof(Guid));
            rectangle = (RectangleF)info.GetValue("Shape.Rectangle", typeof(RectangleF));
            IsVisible = info.GetBoolean("Shape.IsVisible");
            IsHidden = info.GetBoolean("Shape.IsHidden");
            CanMove = info.GetBoolean("Shape.CanMove");
            BlockNumber = info.GetString("Shape.BlockNumber");
            HiddenBlockName = info.GetString("Shape.HiddenBlockName");
            FontFamily = info.GetString("Shape.FontFamily");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Shape.UID", UID);
            info.AddValue("Shape.Rectangle", rectangle);
            info.AddValue("Shape.IsVisible", IsVisible);
            info.AddValue("Shape.IsHidden", IsHidden);
            info.AddValue("Shape.CanMove", CanMove);
            info.AddValue("Shape.BlockNumber", BlockNumber);
            info.AddValue("Shape.HiddenBlockName", HiddenBlockName);
            info.AddValue("Shape.FontFamily", FontFamily);
        }

        /// <summary>
        /// Called by the canvas once a whole diagram is read back and the shape has its site again.
        /// </summary>
        public virtual void PostDeserialization()
        {
            foreach (Connector connector in Connectors)
            {
                connector.BelongsTo = this;
                connector.Site = Site;
            }
        }

        #region properties
        public RectangleF Rectangle
        {
            get { return rectangle; }
            set { rectangle = value; Invalidate(); }
        }

        public PointF Location
        {
            get { return rectangle.Location; }
            set { Rectangle = new RectangleF(value, rectangle.Size); }
        }

        public float X { get { return rectangle.X; } }

        public float Y { get { return rectangle.Y; } }

        public float Width { get { return rectangle.Width; } }

        public float Height { get { return rectangle.Height; } }

        public ConnectorCollection Connectors { get; } = new ConnectorCollection();

        public bool IsResizable { get; set; } = true;

        public bool CanMove { get; set; } = true;

        /// <summary>
        /// True for a hidden-control shape, the one that stands for the blocks it hides.
        /// </summary>
        public bool IsHidden { get; set; }

        public string HiddenBlockName { get; set; }

        public string BlockNumber { get; set; }

        public GraphAbstract Abstract
        {
            get { return Site == null ? null : Site.Abstract; }
        }

        public Font Font
        {
            get { return font; }
        }

        protected virtual string FontFamily
        {
            get { return font.FontFamily.Name; }
            set { font = new Font(value, font.Size, font.Style); }
        }

        public Pen Pen { get; } = new Pen(Color.Black);

        public Brush TextBrush { get; } = new SolidBrush(Color.Black);

        protected PropertyBag Bag { get; } = new PropertyBag();

        public virtual PropertyBag Properties
        {
            get { return Bag; }
        }
        #endregion

        /// <summary>
        /// Declares the shape's entries in the property bag.
        /// </summary>
        public virtual void AddProperties()
        {
        }

        protected virtual void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
        }

        protected virtual void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
        }

        public abstract void Paint(Graphics g);

        /// <summary>
        /// The point on the canvas where connections attach to the given connector.
        /// </summary>
        public abstract PointF ConnectionPoint(Connector c);

        public abstract Bitmap GetThumbnail();

        /// <summary>
        /// Items the canvas adds to its context menu for this shape, or null.
        /// </summary>
        public abstract MenuItem[] ShapeMenu();

        public virtual Cursor GetCursor(PointF p)
        {
            return CanMove ? Cursors.SizeAll : Cursors.Default;
        }
    }
}
