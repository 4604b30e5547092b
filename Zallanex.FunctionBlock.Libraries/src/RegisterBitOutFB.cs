/*
 * Supplies a graph block that takes a Boolean from its input connector and writes it into one bit
 * of a register. Its register address and bit position fields are shared by the properties, the
 * property bag, serialization and Paint, and the property bag exposes the address under the name
 * LTMR Register Address. GetCode emits nothing while the input is unwired. Once wired, it loads
 * the temporary bit the upstream block stored and then sets the configured register bit. The
 * connector added by Init or the deserialization constructor is the one GetCode reads as
 * Connectors[0].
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
    [NetronGraphShape("Register Bit Out", "A07A4AA1-17CD-47da-A6C6-5D64F8024D69", "Outputs", "Zallanex.FunctionBlock.Libraries.RegisterBitOutFB", "Counter Bit")]
    [Serializable, Description("RegisterBitIn")]
    public class RegisterBitOutFB : FunctionBlockUIBase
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
                // Only positions 0 to 15 are accepted; an unchanged value returns before
                // Invalidate.
                if (value < 0 || value > 15)
                {
                    throw new ArgumentOutOfRangeException("Bit positions can be between 0-15 only");
                }
                if (this.bitPosition == value) return;
                this.bitPosition = value;
                this.Invalidate();
            }
        }

        private FunctionBlockConnector connect;

        public RegisterBitOutFB()
        {

        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RegisterBitOutFB(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.SubTitle = "Register Bit";
            // Restores the connector saved under connect, re-links its BelongsTo to this block and
            // adds it back to Connectors; unlike Init it does not create a new connector.
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);

            // The fields are set directly from the stream, so neither setter's check nor
            // Invalidate runs.
            this.registerAddress = (ushort)info.GetValue("registerAddress", typeof(ushort));
            this.bitPosition = (ushort)info.GetValue("bitPosition", typeof(ushort));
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
            info.AddValue("connect", this.connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(ushort));
            info.AddValue("bitPosition", this.bitPosition, typeof(ushort));
        }

        private ushort bitTemp;
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            // This name differs from the In blocks' Register Address and must stay identical in
            // AddProperties and GetPropertyBagValue, or edits and reads of the address match no
            // branch here.
            if (e.Property.Name == "LTMR Register Address")
            {
                ushort t = (ushort)e.Value;
                if (this.registerAddress != t)
                {
                    this.registerAddress = t;
                    this.Invalidate();
                }
            }
            else if (e.Property.Name == "Bit Position")
            {
                // Property grid edits do not go through BitPosition, so a value above 15 shows a
                // message and returns with the old position kept.
                this.bitTemp = (ushort)e.Value;
                if (this.bitTemp < 0 || this.bitTemp > 15)
                {
                    MessageBox.Show("Bit Position should be between 0 and 15 only :)");
                    return;
                }
                if (this.bitPosition != this.bitTemp)
                {
                    this.bitPosition = this.bitTemp;
                    this.Invalidate();
                }

            }
        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            if (e.Property.Name == "LTMR Register Address")
            {
                e.Value = this.registerAddress;
            }
            else if (e.Property.Name == "Bit Position")
            {
                e.Value = this.bitPosition;
            }
        }

        public override void AddProperties()
        {
            base.AddProperties();
            this.Bag.Properties.Add(
                new Netron.GraphLib.PropertySpec(
                    "LTMR Register Address",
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
            // Creates a Bool input connector, the port that an upstream output is wired into.
            this.connect = new FunctionBlockConnector(this, ConnectorType.Input , DataType.Bool, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);
            //fill text
            Font font = new Font("Tahoma", 8, FontStyle.Bold);
            // Draws Write, the target as address.bit and LTMR; register 12, bit 4 shows as 12.4.
            g.DrawString("Write", font, Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2 + 4);
            g.DrawString(this.registerAddress.ToString() + "." + this.bitPosition.ToString(), font, Brushes.Green, Rectangle.X + 28, Rectangle.Y + 25);
            g.DrawString("LTMR", font, Brushes.Gray, Rectangle.X + 28, Rectangle.Y + Rectangle.Height - 14);
            font.Dispose();
        }

        public override Bitmap GetThumbnail()
        {
            // Uses the same embedded bitmap as the Register Bit In block.
            return new Bitmap(GetType(), "Resources.LTMRbool.bmp");
        }

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList lln = new LogicPrimitiveList();
            LogicPrimitive fn = new LogicPrimitive();
            // An unwired input yields an empty list, so the block adds no primitives to the
            // program.
            if (this.Connectors[0].Connections.Count == 0)
            {
                return lln;
            }
            // Follows the first incoming connection back to its source connector and reads that
            // connector's first connection. That is the same connection an upstream In block's
            // GetCode uses for SET_TMP_BIT, so both sides name the same temporary bit.
            FunctionBlockConnection connection = (this.Connectors[0].Connections[0] as FunctionBlockConnection);
            fn.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
            fn.Arguments[0] = (connection.From.Connections[0] as FunctionBlockConnection).RegisterAddress;
            fn.Arguments[1] = (connection.From.Connections[0] as FunctionBlockConnection).BitPosition;
            lln.Add(fn);

            fn = new LogicPrimitive();
            // Then writes the loaded value to the configured bit: upstream temporary 0.7 into
            // register 12, bit 4 gives LOAD_TMP_BIT(0,7), SET_BIT(12,4).
            fn.Schema = LogicHelper.LogicPrimitiveSchemas["SET_BIT"];
            fn.Arguments[0] = this.RegisterAddress;
            fn.Arguments[1] = this.BitPosition;
            lln.Add(fn);
            return lln;
        }
    }
}
