/*
 * Supplies a graph block that reads one bit of a register and drives a Boolean output connector
 * with it. The register address and bit position live in two fields shared by the public
 * properties, the property-bag handlers, serialization and Paint. Init or the deserialization
 * constructor must attach the output connector before GetCode runs, because GetCode reads
 * Connectors[0]. GetCode emits a LOAD_BIT primitive. When the output is wired, it follows that
 * with a SET_TMP_BIT storing the bit into the temporary slot carried by the first connection.
 */
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using Netron.GraphLib.UI;
using Zallanex.FunctionBlock.Core;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;
using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
    [NetronGraphShape("Register Bit In", "32E47527-1766-409c-84DB-3BF0E0FEABE3", "Inputs", "Zallanex.FunctionBlock.Libraries.RegisterBitInFB", "Counter Bit")]
    [Serializable, Description("RegisterBitIn")]
    public class RegisterBitInFB: FunctionBlockUIBase
    {
        private ushort registerAddress;
        public ushort RegisterAddress
        {
            get { return this.registerAddress; }
            set
            {
                if (this.registerAddress == value) return;
                this.registerAddress = value;
                this.Invalidate();
            }
        }

        private ushort bitPosition;
        public ushort BitPosition
        {
            get { return this.bitPosition; }
            set
            {
                // Rejects bit positions above 15, since a register bit is addressed as 0 to 15; an
                // equal value returns early so Invalidate is not called again.
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException("Bit positions can be between 0-15 only");
                }
                if (this.bitPosition == value) return;
                this.bitPosition = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// The output port, created in Init or restored from the stream; it is the connector
        /// GetCode reaches as Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        public RegisterBitInFB()
        {

        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RegisterBitInFB(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.SubTitle = "Register Bit";
            // Restores the connector that GetObjectData saved under the same key, points its
            // BelongsTo back at this block and re-adds it to Connectors.
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);

            // Keys must match GetObjectData exactly; the fields are assigned directly, skipping
            // the setters' range check and Invalidate.
            this.registerAddress = (ushort)info.GetValue("registerAddress", typeof(ushort));
            this.bitPosition = (ushort)info.GetValue("bitPosition", typeof(ushort));
            // GetCode runs only after the connector and both fields are restored, since it reads
            // all three.
            GetCode();
            base.Init();
        }

        /// <summary>
        /// Custom serializer.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Writes the connector and both settings under the keys the deserialization
            // constructor reads back.
            info.AddValue("connect", this.connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(ushort));
            info.AddValue("bitPosition", this.bitPosition, typeof(ushort));
        }

        private ushort bitTemp;
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            // Property names here must match the PropertySpec names in AddProperties and the
            // checks in GetPropertyBagValue.
            if (e.Property.Name == "Register Address")
            {
                ushort t = (ushort)e.Value;
                if (this.registerAddress != t)
                {
                    this.registerAddress = t;
                    this.Invalidate();
                }
            }else if (e.Property.Name == "Bit Position")
            {
                // Edits from the property grid bypass the BitPosition setter, so an out-of-range
                // value shows a message and returns, leaving the old position; entering 20 when
                // the position is 3 keeps 3.
                this.bitTemp = (ushort)e.Value;
                if(this.bitTemp<0 || this.bitTemp > 15)
                {
                    MessageBox.Show("Bit Position should be between 0 and 15 only :)");
                    return;
                }
                if(this.bitPosition != this.bitTemp)
                {
                    this.bitPosition = this.bitTemp;
                    this.Invalidate();
                }
                
            }
        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            if(e.Property.Name == "Register Address")
            {
                e.Value = this.registerAddress;
            }
            else if(e.Property.Name == "Bit Position")
            {
                e.Value = this.bitPosition;
            }
        }

        public override void AddProperties()
        {
            base.AddProperties();
            this.Bag.Properties.Add(
                new Netron.GraphLib.PropertySpec(
                    "Register Address",
                   typeof(ushort),
                    "Register Settings",
                    "Modbus Register Address inside the IMPR you want to access"
                )
            );
            this.Bag.Properties.Add(
                new Netron.GraphLib.PropertySpec(
                    "Bit Position",
                   typeof(ushort),
                    "Register Settings",
                    "Select the Bit Position of the selected Register"
                )
            );
        }

        protected override void Init()
        {
            this.SubTitle = "Register Bit";
            // Creates a Bool output connector and adds it before GetCode, which indexes
            // Connectors[0].
            this.connect = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bool, string.Empty);
            this.Connectors.Add(this.connect);
            this.GetCode();
            base.Init();
        }

        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);
            //fill text
            Font font = new Font("Tahoma", 8,FontStyle.Bold);
            // Draws Read, the address and bit as address.bit (register 100, bit 3 gives 100.3) and
            // LTMR at offsets from the block's rectangle.
            g.DrawString("Read", font, Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2 + 4);
            g.DrawString(this.registerAddress.ToString() + "." + this.bitPosition.ToString(), font, Brushes.Green, Rectangle.X + 28, Rectangle.Y + 25);
            g.DrawString("LTMR", font, Brushes.Gray, Rectangle.X + 28, Rectangle.Y + Rectangle.Height-14);
            font.Dispose();
        }

        public override Bitmap GetThumbnail()
        {
            // Loads the bitmap embedded as a manifest resource in the namespace of this block's
            // type.
            return new Bitmap(GetType(), "Resources.LTMRbool.bmp");
        }

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList lln = new LogicPrimitiveList();
            LogicPrimitive fn = new LogicPrimitive();
            // The first primitive always loads the configured register bit; arguments 0 and 1
            // carry the address and bit position.
            fn.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_BIT"];
            fn.Arguments[0] = this.RegisterAddress;
            fn.Arguments[1] = this.BitPosition;
            lln.Add(fn);
            FunctionBlockConnection connection = null;
            // Only the first connection on the output is used: its RegisterAddress and BitPosition
            // name the temporary bit to set. With register 5, bit 2 wired to temporary 0.7 the
            // list is LOAD_BIT(5,2), SET_TMP_BIT(0,7); unwired it is LOAD_BIT(5,2) alone.
            if (this.Connectors[0].Connections.Count != 0)
            {
                connection = (this.Connectors[0].Connections[0] as FunctionBlockConnection);
                fn = new LogicPrimitive();
                fn.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                fn.Arguments[0] = connection.RegisterAddress;
                fn.Arguments[1] = connection.BitPosition;
                lln.Add(fn);
            }
            return lln;
        }
    }
}
