/*
 * Base class for function blocks drawn on a Netron diagram. Init counts the Input connectors and
 * the others, then spaces them down the left and right edges. Paint draws a rounded box with a
 * shadow and a gradient title bar, and labels each connector using the same spacing, so the two
 * must agree. ConnectionPoint turns a connector's relative position into diagram coordinates, or
 * clips a link line to the block's border. Block ID and Comments go through the property bag, and
 * the ICodeGenerator members hold register counts and store the register arrays handed to the
 * block.
 */
using System;
using System.ComponentModel;
using Netron.GraphLib.Attributes;
using Netron.GraphLib;
using System.Drawing;
using System.Runtime.Serialization;
using System.Drawing.Drawing2D;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;


namespace Zallanex.FunctionBlock.Core
{
    /// <summary>
    /// The values are ordinal. Init and Paint treat everything that is not Input as an output. The blocks
    /// name the two sides in several spellings, each an alias of Input or OutPut.
    /// </summary>
    public enum ConnectorType
    {
        Input = 0,
        OutPut,
        In = Input, INPUT = Input, Reader = Input, ControlLeft = Input,
        Output = OutPut, OUTPUT = OutPut, Out = OutPut, Writer = OutPut, ControlRight = OutPut
    }
    /// <summary>
    /// Boolean is 0 and Analog is 1; every other name is an alias of Boolean.
    /// </summary>
    public enum DataType
    {
        Boolean = 0,
        Analog,
        Bool = Boolean, BOOL = Boolean, BOOLEAN = Boolean, Bit = Boolean, LogicBit = Boolean
    }

    /// <summary>
    /// provides code generation for the BlockUIBases. Any block should implement this interface if it needs code generation.
    /// </summary>
    public interface ICodeGenerator
    {
        LogicPrimitiveList GetCode();
        /// <summary>
        /// The Required counts report how many registers of each kind a block needs, and the
        /// Allocate methods hand it the register arrays to use.
        /// </summary>
        ushort RequiredTempRegisters { get; }
        ushort RequiredNvRegisters { get; }
        ushort RequiredInstanceRegisters { get; }
        void AllocateTempRegisters(ushort[] registers);
        void AllocateNvRegisters(ushort[] registers);
        void AllocateInstanceRegisters(ushort[] registers);
    }

   [Netron.GraphLib.Attributes.NetronGraphShapeAttribute("Class", "F9E27E10-1B57-4580-B7DE-3018911BE1DD", "UML", "Netron.GraphLib.Entitology.ClassShape", "Base Function Block UI")]
   [Description("Provides base UI for all Function Blocks")]
    [Serializable]
    public abstract class FunctionBlockUIBase : Shape, ISerializable, ICodeGenerator
    {
        #region members
        private string mSubtitle;
        private object mEntity;
        Font boldFont;
        /// <summary>
        /// Filled in by Init and read by Paint, so the connector labels are spaced the same way
        /// Init spaced the connectors.
        /// </summary>
        protected int noOfInputs = 0;
        protected int noOfOutputs = 0;
        /// <summary>
        /// Hold the arrays given to the Allocate methods; they are null until those methods run.
        /// </summary>
        protected UInt16[] tempRegisters = null;
        protected UInt16[] nvRegisters = null;
        protected UInt16[] instanceRegisters = null;
        /// <summary>
        /// Returned by the Required properties; they stay 0 unless a derived block sets them.
        /// </summary>
        protected UInt16 requiredTempRegisters = 0, requiredNvRegisters = 0, requiredInstanceRegisters = 0;
        UInt16 defaultAnalogInput = 0;
        UInt16 defaultBooleanInput = 0;// Default Boolean input zero, otherwise set all the boolean inputs to 1
        ushort row = 0;
        ushort col = 0;
        /// <summary>
        /// comments and blockID back the "Comments" and "Block ID" property bag entries.
        /// </summary>
        string comments;
        UInt16 blockID;
        #endregion members

        #region cstor
        public FunctionBlockUIBase()
            : base()
        {
            // Init is virtual and runs here, so an override runs before the derived class's
            // constructor body.
            Init();
            boldFont = new Font(this.Font, FontStyle.Bold);
        }
        #endregion

        #region ISerializable
        protected FunctionBlockUIBase(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Connectors restored by the base constructor are dropped so that a derived
            // constructor can rebuild them from its own stored entries.
            this.Connectors.Clear();
            IsResizable = false;
            boldFont = new Font(this.Font, FontStyle.Bold);
        }
        #endregion

        /// <summary>
        /// Bold version of the shape font, used for the subtitle. This setter replaces it directly,
        /// while the FontFamily setter rebuilds it from the shape font.
        /// </summary>
        public Font TextFont
        {
            get { return boldFont; }
            set { boldFont = value; }
        }

        /// <summary>
        /// Lays connectors out on a 100 by 80 frame whose top is 0. Inputs go on the left edge at x
        /// 0 and all others on the right edge at x Width. When a side has several connectors they
        /// spread over 42 units starting at y 28; a single connector sits at (Height + 18) / 2.
        /// Positions are relative to the block, and ConnectionPoint adds the block's location.
        /// </summary>
        protected virtual void Init()
        {
            IsResizable = false;
            RectangleF rect = new RectangleF(0, 0, 100, 80);
            // override this to declare connectors!
            AddProperties();

            foreach (FunctionBlockConnector conn in Connectors)
            {
                if (conn.ConnectorType == ConnectorType.Input)
                {
                    noOfInputs++;
                }
                else
                {
                    noOfOutputs++;
                }
            }
            float inputConnDist = 0;
            // Three inputs give 42 / 2 = 21, placing them at y 28, 49 and 70. With no inputs the
            // divisor is -1, but the layout loop then has no input to place.
            if (noOfInputs != 1)
                inputConnDist = 42f / (noOfInputs - 1);
            float outputConnDist = 0;
            if (noOfOutputs != 1)
                outputConnDist = 42f / (noOfOutputs - 1);
            int k = 0;
            int l = 0;
            foreach (FunctionBlockConnector conn in Connectors)
            {
                if (conn.ConnectorType == ConnectorType.Input)
                {
                    if (noOfInputs != 1)
                    {
                        conn.Position = new PointF(0, rect.Y + 28 + inputConnDist * k);
                    }
                    else
                    {
                        // With Height 80, a single connector sits at (80 + 18) / 2 = 49.
                        conn.Position = new PointF(0, rect.Y + (Height + 18) / 2);
                    }
                    k++;
                }
                else
                {
                    if (noOfOutputs != 1)
                    {
                        conn.Position = new PointF(Width, rect.Y + 28 + outputConnDist * l);
                    }
                    else
                    {
                        conn.Position = new PointF(Width, rect.Y + (Height + 18) / 2);
                    }
                    l++;
                }

            }

        }

        #region properties

        public ushort Row
        {
            get { return row; }
            set { row = value; }
        }

        public ushort Col
        {
            get { return col; }
            set { col = value; }
        }
         
        public UInt16 DefaultAnalogInput
        {
            get { return defaultAnalogInput; }
            set { defaultAnalogInput=value; }
        }
        public UInt16 DefaultBooleanInput
        {
            get { return defaultBooleanInput; }
            set { defaultBooleanInput = value; }
        }
        /// <summary>
        ///  the font not to be modified as Subtitle is the property used for all Function Blocks
        /// </summary>
        protected override string FontFamily
        {
            get
            {
                return base.FontFamily;
            }
            set
            {
                base.FontFamily = value;
                // The bold font is rebuilt from the new font so subtitles follow the family
                // change.
                boldFont = new Font(this.Font, FontStyle.Bold);
            }
        }
        /// <summary>
        /// Gets/sets the subtitle which is the main title on top of the shape
        /// </summary>
        public string SubTitle
        {
            get { return mSubtitle; }
            set
            {
                mSubtitle = value;
                Invalidate();
            }
        }
        /// <summary>
        /// Gets/set a generic entity object thats bound to this shape
        /// </summary>
        public object Entity
        {
            get { return mEntity; }
            set { mEntity = value; }
        }

        public string Comments
        {
            get { return comments; }
            set { comments = value; }
        }

        public UInt16 BlockID
        {
            get { return blockID; }
            set { blockID = value; }
        }
        #endregion properties
        public override void Paint(Graphics g)
        {
            this.Rectangle = new RectangleF(this.Rectangle.X, this.Rectangle.Y, this.Rectangle.Width, this.Rectangle.Height);
            // The shared pen's style, width and color are saved here and restored after the
            // outline is drawn, so the orange selection highlight does not stay on the pen.
            DashStyle previousStyle = Pen.DashStyle;
            float previousWidth = Pen.Width;
            Color previousColor = Pen.Color;
            if (IsSelected)
            {
                Pen.DashStyle = DashStyle.Solid;
                Pen.Color = Color.Orange;
                Pen.Width = 2;
            }
            else
            {
                Pen.Color = Color.Gray;
                Pen.DashStyle = DashStyle.Solid;
            }
            // Rounded outline with corner arcs of diameter 20, so each straight edge starts 10
            // units in from the corner.
            GraphicsPath path = new GraphicsPath();
            path.AddArc(Rectangle.X, Rectangle.Y , 20, 20, -180, 90);
            path.AddLine(Rectangle.X + 10, Rectangle.Y , Rectangle.X + Rectangle.Width - 10, Rectangle.Y );
            path.AddArc(Rectangle.X + (Rectangle.Width - 20),Rectangle.Y, 20, 20, -90, 90);
            path.AddLine(Rectangle.X + Rectangle.Width, Rectangle.Y + 10, Rectangle.X + Rectangle.Width, Rectangle.Y + Rectangle.Height - 10);
            path.AddArc(Rectangle.X + (Rectangle.Width - 20), Rectangle.Y + (Rectangle.Height - 20), 20, 20, 0, 90);
            path.AddLine(Rectangle.X + Rectangle.Width - 10, Rectangle.Y + Rectangle.Height, Rectangle.X + 10, Rectangle.Y + Rectangle.Height);
            path.AddArc(Rectangle.X, Rectangle.Y + (Rectangle.Height - 20), 20, 20, 90, 90);
            path.AddLine(Rectangle.X, Rectangle.Y + Rectangle.Height - 10, Rectangle.X, Rectangle.Y + 10);
            Region region = new Region(path);
            // A copy of the outline, shifted 5 right and 5 down and filled with black at alpha 20,
            // draws the drop shadow under the white body.
            region.Translate(5, 5);
            g.FillRegion(new SolidBrush(Color.FromArgb(20, Color.Black)), region);
            g.FillPath(new SolidBrush(Color.White), path);
            
            GraphicsPath path2 = new GraphicsPath();
            path2.AddArc(Rectangle.X, Rectangle.Y, 20, 20, -180, 90);
            path2.AddLine(Rectangle.X + 11, Rectangle.Y + 1, Rectangle.X + Rectangle.Width - 11, Rectangle.Y + 1);
            path2.AddArc(Rectangle.X + Rectangle.Width - 20, Rectangle.Y + 1, 20, 20, -90, 90);
            path2.AddLine(Rectangle.X + Rectangle.Width - 1, Rectangle.Y + 20, Rectangle.X + 1, Rectangle.Y + 20);
            
            Color color = Color.SteelBlue;
            // Hidden-control blocks get an orange-red title bar instead of a steel-blue one.
            if (this.GetType() == typeof(FunctionBlockHideUnHide))
            {
                color = Color.OrangeRed;
            }
            LinearGradientBrush tbr = new LinearGradientBrush(new Point((int)Rectangle.X, (int)Rectangle.Y), new Point((int)(Rectangle.X + Rectangle.Width), (int)Rectangle.Y), color, Color.White);
            Region region2 = new Region(path2);
            g.FillRegion(tbr, region2);
            g.DrawPath(Pen, path);
            Pen.DashStyle = previousStyle;
            Pen.Width = previousWidth;
            Pen.Color = previousColor;
            StringFormat frmt = new StringFormat();
            frmt.Trimming = StringTrimming.EllipsisCharacter;
            g.DrawString(mSubtitle, boldFont, TextBrush, Rectangle.X + 20, Rectangle.Y + 5);

            // The block number is drawn to the right of the block, except when it is null, when it
            // is the text "[Not set]", or when the block is a hidden-control block.
            if (this.BlockNumber != null && this.BlockNumber != "[Not set]"&&this.GetType()!= typeof(FunctionBlockHideUnHide))
            {
                RectangleF rc = new RectangleF(this.Location.X + this.Rectangle.Width, this.Location.Y, this.Rectangle.Width, this.Rectangle.Height); // blocknumber beside the block
                g.DrawString(this.BlockNumber, Font, TextBrush, rc);
            }

            // Label spacing mirrors Init so that each label lines up with its connector. Labels
            // sit 8 units above their connector (20 versus 28), or 6 units above a lone connector.
            float inputConnDist = 0;
            if (noOfInputs != 1)
                inputConnDist = 42f / (noOfInputs - 1);
            float outputConnDist = 0;
            if (noOfOutputs != 1)
                outputConnDist = 42f / (noOfOutputs - 1);
            int k = 0;
            int l = 0;
            foreach (FunctionBlockConnector conn in Connectors)
            {
                if (conn.ConnectorType == ConnectorType.Input)
                {
                    if (noOfInputs != 1)
                    {
                        g.DrawString(conn.Text, this.Font, this.TextBrush, Rectangle.X + 5, Rectangle.Y + 20 + (inputConnDist * k));
                    }
                    else
                    {
                        g.DrawString(conn.Text, this.Font, this.TextBrush, Rectangle.X + 5, (Rectangle.Y + ((Height + 18) / 2)) - 6);
                    }
                    k++;
                }
                else
                {
                    // Output labels are right-aligned: the text width plus 4 is measured back from
                    // the right edge.
                    float width = g.MeasureString(conn.Text, this.Font).Width + 4;
                    if (noOfOutputs != 1)
                    {
                        g.DrawString(conn.Text, Font, TextBrush, Rectangle.X + Rectangle.Width - width, Rectangle.Y + 20 + (outputConnDist * l));
                    }
                    else
                    {
                        g.DrawString(conn.Text, Font, TextBrush, Rectangle.X + Rectangle.Width - width, (Rectangle.Y + ((Height + 18) / 2)) - 6);
                    }
                    l++;
                }


            }
        }

        //". Returns the fixed connection point of a connector of this shape. "
        public override PointF ConnectionPoint(Connector c)
        {
            // Connectors belonging to other shapes map to (0, 0).
            if (Connectors.Contains(c))
                return new PointF(this.X + c.Position.X, this.Y + c.Position.Y);
            else
                return new PointF(0, 0);
        }

        //". The bag with property info for the propertygrid. "
       
        public override PropertyBag Properties
        {
            get
            {
                return Bag;
            }
        }

        /// <summary>
        /// Clips the line from initialPoint to finalPoint against the block's border. It tests the
        /// top, left, bottom and right edges in that order and returns the first crossing. If no
        /// edge is crossed, it falls back to the fixed connector point.
        /// </summary>
        public PointF ConnectionPoint(Connector c, PointF initialPoint, PointF finalPoint)
        {
            PointF isect = new PointF();//new intersection point  
            RectangleF rec = Rectangle;
            if (Intersects(initialPoint, finalPoint, new PointF(rec.Left, rec.Top), new PointF(rec.Right, rec.Top), ref isect))
            {
                return isect;
            }
            else if (Intersects(initialPoint, finalPoint, new PointF(
            rec.Left, rec.Top), new PointF(rec.Left, rec.Bottom), ref isect))
            {
                return isect;
            }
            else if (Intersects(initialPoint, finalPoint, new PointF(
            rec.Left, rec.Bottom), new PointF(rec.Right, rec.Bottom), ref isect))
            {
                return isect;
            }
            else if (Intersects(initialPoint, finalPoint, new PointF(
            rec.Right, rec.Top), new PointF(rec.Right, rec.Bottom), ref isect))
            {
                return isect;
            }
            else
                return ConnectionPoint(c); //return the normal "fixed" connection point.
        }
        /// <summary>
        /// Calculates the intersection between two line segments.
        /// </summary>
        private bool Intersects(PointF line1Point1, PointF line1Point2, PointF line2Point1, PointF line2Point2, ref PointF intersection)
        {
            //first calc denom: if 0->lines are parallell
            double den = (line1Point2.X - line1Point1.X) * (line2Point2.Y - line2Point1.Y) - (line1Point2.Y - line1Point1.Y) * (line2Point2.X - line2Point1.X);
            // den is the cross product of the two direction vectors; collinear segments also give
            // zero and report no crossing.
            if (den == 0) //if parralel
                return false;
            //check position on line1: if <0 or >1 the intersection is outside this segment
            double ua = ((line1Point1.Y - line2Point1.Y) * (line2Point2.X - line2Point1.X) - (line1Point1.X - line2Point1.X) * (line2Point2.Y - line2Point1.Y)) / den;
            double ub = ((line1Point1.Y - line2Point1.Y) * (line1Point2.X - line1Point1.X) - (line1Point1.X - line2Point1.X) * (line1Point2.Y - line1Point1.Y)) / den;
            // ua and ub are the crossing's fractions along each segment, and both must lie in
            // 0..1.
            if (ua < 0 || ua > 1 || ub < 0 || ub > 1)
                return false;


            //find the point
            intersection.X = (float)(line1Point1.X + .5 + ua * (line1Point2.X - line1Point1.X));
            // Both coordinates are offset by 0.5. For example, segment (0,0)-(10,0) against
            // (5,-5)-(5,5) gives den 100, ua and ub of 0.5, and an intersection of (5.5, 0.5).
            intersection.Y = (float)(line1Point1.Y + .5 + ua * (line1Point2.Y - line1Point1.Y));
            return true;
        }

        public override void AddProperties()
        {

            // Clearing first means the bag holds only Block ID after this runs, whatever was added
            // before.
            Bag.Properties.Clear();

            Bag.Properties.Add(new PropertySpec("Block ID", typeof(UInt16), "General", "Unique Function Block ID"));
           

        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
               
            // Only the names Comments and Block ID are read from this block's fields; every other
            // name is left to the base handler.
            if (e.Property.Name == "Comments")
                  e.Value = comments;
            else if ( e.Property.Name == "Block ID")
                   e.Value = blockID;

        }

        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {

            base.SetPropertyBagValue(sender, e);
            base.GetPropertyBagValue(sender, e);
            // The value is cast to string or ushort, so the grid must supply those types; Block ID
            // is declared as UInt16 in AddProperties.
            if (e.Property.Name == "Comments")
                 comments= (string)e.Value;
                else if ( e.Property.Name == "Block ID")
                        blockID =(ushort)e.Value;

        
        }

        public override System.Windows.Forms.MenuItem[] ShapeMenu()
        {
            return null;
        }

        public override System.Windows.Forms.Cursor GetCursor(PointF p)
        {
            return base.GetCursor(p);
        }


        public override Bitmap GetThumbnail()
        {
            // The resource name is resolved against the namespace of the runtime type, so a
            // derived block in another namespace looks in its own namespace's Resources.
            return new Bitmap(GetType(),"Resources.FunctionBase.jpg");
        }

        public override void PostDeserialization()
        {
            base.PostDeserialization();
        }

        #region ISerializable Members

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

        }

        #endregion
        #region ICodeGenarator Members


        public virtual LogicPrimitiveList GetCode()
        {
            // Blocks that produce no code keep this default of null.
            return null;
        }

        public ushort RequiredTempRegisters
        {
            get { return requiredTempRegisters; }
        }

        public ushort RequiredNvRegisters
        {
            get { return requiredNvRegisters; }
        }

        public ushort RequiredInstanceRegisters
        {
            get { return requiredInstanceRegisters; }
        }

        public void AllocateTempRegisters(UInt16[] registers)
        {
            // The array reference is kept as given, so later changes to that array show through
            // here.
            tempRegisters = registers;
        }

        public void AllocateNvRegisters(UInt16[] registers)
        {
            nvRegisters = registers;
        }

        public void AllocateInstanceRegisters(ushort[] registers)
        {
            instanceRegisters = registers;
        }

        #endregion
    }
}
