/*
 * Supplies a graph block that writes the Boolean arriving on its input connector into one bit of a
 * non-volatile register. Address and bit position fields are shared by the properties, the
 * property bag, serialization and Paint. Property bag edits keep the address within 0-31 and the
 * bit within 0-15. GetCode returns an empty list while the input is unwired; otherwise it loads
 * the temporary bit the upstream block stored and sets the configured non-volatile bit. Init or
 * the deserialization constructor must attach the input connector, which GetCode reads as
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
    /// <summary>
    /// Registers the block in the Outputs category with its own key; the fourth argument repeats
    /// the full type name.
    /// </summary>
    [NetronGraphShape("Register NV Bit Out", "8CEC0D28-5BB5-4e12-B07A-1BAB4FB12AE2", "Outputs", "Zallanex.FunctionBlock.Libraries.RegisterNvBitOutFB", "Counter Bit")]
    [Serializable, Description("RegisterBitIn")]
    public class RegisterNvBitOutFB : FunctionBlockUIBase
    {
        private ushort registerAddress;
        public ushort RegisterAddress
        {
            get { return this.registerAddress; }
            set
            {
                // This setter accepts any ushort; the 0-31 range applies only to property bag
                // edits.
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
                // Positions above 15 throw; an unchanged value returns before Invalidate.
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

        public RegisterNvBitOutFB()
        {

        }

        /// <summary>
        /// Deserialization constructor
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected RegisterNvBitOutFB(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            this.SubTitle = "Register Bit";
            // Restores the connector saved under connect, sets its BelongsTo to this block and
            // adds it back to Connectors.
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);

            // Fields come straight from the stream, bypassing both the setter checks and the
            // property bag ranges.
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
            // The keys written here are the ones the deserialization constructor reads; renaming
            // one breaks restoring previously serialized blocks.
            info.AddValue("connect", this.connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(ushort));
            info.AddValue("bitPosition", this.bitPosition, typeof(ushort));
        }

        private ushort bitTemp;
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address")
            {
                ushort t = (ushort)e.Value;
                // An address above 31 triggers a message and an early return, so the previous
                // address is kept.
                if (t < 0 || t > 31)
                {
                    MessageBox.Show("Non Volatile Register Range is between 0-31 :)");
                    return;
                }
                if (this.registerAddress != t)
                {
                    this.registerAddress = t;
                    this.Invalidate();
                }
            }
            else if (e.Property.Name == "Bit Position")
            {
                this.bitTemp = (ushort)e.Value;
                // A bit position above 15 is handled the same way: entering 16 when the bit is 4
                // shows the message and keeps 4.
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
            if (e.Property.Name == "Register Address")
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
            // Creates the Bool input connector that an upstream output is wired into.
            this.connect = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;

            base.Paint(g);
            //fill text
            Font font = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Write", font, Brushes.Black, Rectangle.X + 28, Rectangle.Y + Rectangle.Height / 2 + 4);
            // Draws Write, address.bit and Non Volatile; register 3, bit 9 is shown as 3.9.
            g.DrawString(this.registerAddress.ToString() + "." + this.bitPosition.ToString(), font, Brushes.Green, Rectangle.X + 32, Rectangle.Y + 25);
            g.DrawString("Non Volatile", font, Brushes.Gray, Rectangle.X + 14, Rectangle.Y + Rectangle.Height - 14);
            font.Dispose();
        }

        public override Bitmap GetThumbnail()
        {
            // Shares the NVBool embedded bitmap with the NV Bit In block.
            return new Bitmap(GetType(), "Resources.NVBool.bmp");
        }

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList lln = new LogicPrimitiveList();
            LogicPrimitive fn = new LogicPrimitive();
            // With no incoming connection the list stays empty and no write is generated.
            if (this.Connectors[0].Connections.Count == 0)
            {
                return lln;
            }
            // Walks from the first incoming connection to its source connector, then takes that
            // connector's first connection, the one whose temporary bit an upstream In block's
            // GetCode sets with SET_TMP_BIT.
            FunctionBlockConnection connection = (this.Connectors[0].Connections[0] as FunctionBlockConnection);
            fn.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
            fn.Arguments[0] = (connection.From.Connections[0] as FunctionBlockConnection).RegisterAddress;
            fn.Arguments[1] = (connection.From.Connections[0] as FunctionBlockConnection).BitPosition;
            lln.Add(fn);

            fn = new LogicPrimitive();
            // Stores the loaded value into the configured non-volatile bit: upstream temporary 0.5
            // into register 3, bit 9 yields LOAD_TMP_BIT(0,5), SET_NV_BIT(3,9).
            fn.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NV_BIT"];
            fn.Arguments[0] = this.RegisterAddress;
            fn.Arguments[1] = this.BitPosition;
            lln.Add(fn);
            return lln;
        }
    }
}
