/*
 * Defines a diagram shape that reads one bit of a temporary register and generates primitives that
 * copy it to the bit targeted by its outgoing connection. The register address and bit position
 * are held in fields. The property grid edits them within limits: 0-69 for the register and 0-15
 * for the bit. Paint draws them as "register.bit", and custom serialization stores both. The
 * Boolean output connector comes from Init for a new shape, or from the stream for a loaded one.
 * GetCode reads it at Connectors[0].
 */
using System;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using Netron.GraphLib.UI;
using System.ComponentModel;
using Zallanex.FunctionBlock.Core;
using System.Drawing;
using System.Windows.Forms;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;
using System.Runtime.Serialization;


namespace Zallanex.FunctionBlock.Libraries
{
    [Serializable]
    [NetronGraphShape("Register Temp Bit In", "E22C8926-89DE-4387-8232-CAD7096B45BE", "Inputs", "Zallanex.FunctionBlock.Libraries.TempRegisterBitInFB", "Counter Bit")]
    [Description("RegisterBitIn")]
    public class TempRegisterBitInFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Temporary register number, the first argument of LOAD_TMP_BIT.
        /// </summary>
        private UInt16 registerAddress;
        /// <summary>
        /// Bit index inside the register, the second argument of LOAD_TMP_BIT.
        /// </summary>
        private UInt16 bitPosition;
        /// <summary>
        /// Boolean-typed output connector created in Init or restored on load.
        /// </summary>
        private FunctionBlockConnector connect;
        /// <summary>
        /// Holds the last bit value entered in the grid, even when that value is then rejected as
        /// out of range.
        /// </summary>
        private UInt16 bitTemp;

        public UInt16 RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                // No range check here; the 0-69 limit is applied only in SetPropertyBagValue.
                if (registerAddress == value) return;
                registerAddress = value;
                this.Invalidate();
            }
        }
        public UInt16 BitPosition
        {
            get { return bitPosition; }
            set
            {
                // Unlike the grid path, which shows a message, this setter throws for 16 and
                // above; 15 is accepted.
                if (value < 0 || value > 15)
                    throw new System.ArgumentOutOfRangeException("Bit positions can be between 0-15 only");
                if (bitPosition == value) return;
                bitPosition = value;
                this.Invalidate();
            }
        }


        public TempRegisterBitInFB()
        {

        }
        #region Serialization Code
        /// <summary>
        /// Restores the connector, re-parents it to this shape and adds it, then reads the address
        /// and bit under the keys written by GetObjectData, and finally calls base.Init.
        /// </summary>
        protected TempRegisterBitInFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register Bit";
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);
            this.registerAddress = (UInt16)info.GetValue("registerAddress", typeof(UInt16));
            bitPosition = (UInt16)info.GetValue("bitPosition", typeof(UInt16));
            base.Init();
        }
        /// <summary>
        /// Stores connector, address and bit; each key name must match the serialization
        /// constructor.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(System.UInt16));
            info.AddValue("bitPosition", bitPosition, typeof(System.UInt16));
        }

        #endregion

        #region PropertyBag Code

        /// <summary>
        /// For "Register Address", 70 is refused with a message and 69 is stored. For "Bit
        /// Position", 16 is refused and 15 is stored. A refused value leaves the field as it was,
        /// and a repaint happens only on a real change.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address")
            {
                UInt16 tempNV = (UInt16)e.Value;
                if (tempNV < 0 || tempNV > 69)
                {
                    MessageBox.Show("Temporary Register Range is between 0-69 :)");
                    return;
                }
                if (this.registerAddress != tempNV)
                {
                    this.registerAddress = tempNV;
                    this.Invalidate();
                }
            }
            else if (e.Property.Name == "Bit Position")
            {
                bitTemp = (UInt16)e.Value;
                if (bitTemp < 0 || bitTemp > 15)
                {
                    MessageBox.Show("Bit Position should be between 0 and 15 only :)");
                    return;
                }
                if (this.bitPosition != bitTemp)
                {
                    this.bitPosition = bitTemp;
                    this.Invalidate();
                }
            }

        }

        /// <summary>
        /// The row names here must equal those added in AddProperties; any other row is left to the
        /// base.
        /// </summary>
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address")
                e.Value = this.registerAddress;
            else if (e.Property.Name == "Bit Position")
                e.Value = this.bitPosition;
        }

        /// <summary>
        /// Adds two rows under "Register Settings"; their names are the keys the get/set handlers
        /// match on.
        /// </summary>
        public override void AddProperties()
        {
            base.AddProperties();
            PropertySpec spec;
            //Add the custom stuff.
            spec = new PropertySpec("Register Address", typeof(UInt16), "Register Settings", "Modbus Register Address inside the IMPR you want to access");
            this.Bag.Properties.Add(spec);
            spec = new PropertySpec("Bit Position", typeof(UInt16), "Register Settings", "Select the Bit Position of the selected Register");
            this.Bag.Properties.Add(spec);
        }

        #endregion

        #region FunctionBlockUIBase Overrides

        /// <summary>
        /// Creates a Bool output connector before base.Init, as the serialization path also does.
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Register Bit";
            this.connect = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bool, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        /// <summary>
        /// Draws "Read", then the location in green as address dot bit (register 4, bit 9 shows
        /// "4.9"), then "Temporary" near the bottom; the font is disposed explicitly after drawing.
        /// </summary>
        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);
            Font f = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Read", f, Brushes.Black, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height / 2 + 4);
            g.DrawString(this.registerAddress.ToString() + "." + this.bitPosition.ToString(), f, Brushes.Green, this.Rectangle.X + 32, this.Rectangle.Y + 25);
            g.DrawString("Temporary", f, Brushes.Gray, this.Rectangle.X + 16, this.Rectangle.Y + this.Rectangle.Height - 14);
            f.Dispose();

        }

        /// <summary>
        /// Thumbnail comes from a resource embedded under this type's namespace.
        /// </summary>
        public override System.Drawing.Bitmap GetThumbnail()
        {
            return new Bitmap(this.GetType(), "Resources.TempBool.bmp");
        }
        #endregion

        #region Code Generation

        /// <summary>
        /// Emits LOAD_TMP_BIT with address and bit, then SET_TMP_BIT aimed at the first
        /// connection's register and bit. For example, 4.9 wired to a connection at 10.2 yields
        /// LOAD_TMP_BIT(4, 9) then SET_TMP_BIT(10, 2). With no connection, only the load is
        /// emitted.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
            LogicPrimitive.Arguments[0] = this.RegisterAddress;
            LogicPrimitive.Arguments[1] = this.BitPosition;
            list.Add(LogicPrimitive);

            //Loop through all the blocks and populate the Storing Logic
            //There is always ONLY ONE connection coming from the Input block
            //Get to know where this is attached and assign Read code to that
            FunctionBlockConnection con = null;
            // Ensures only the first connection produces a store; further connections add nothing.
            int countner = 0;
            if (this.Connectors[0].Connections.Count != 0)
            {
                foreach (Connection c in this.Connectors[0].Connections)
                {
                    if (countner == 0)
                    {
                        con = c as FunctionBlockConnection;

                        LogicPrimitive = new LogicPrimitive();
                        LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                        // Destination register and bit are taken from the connection object rather
                        // than from the block it reaches.
                        LogicPrimitive.Arguments[0] = con.RegisterAddress;
                        LogicPrimitive.Arguments[1] = con.BitPosition;
                        list.Add(LogicPrimitive);
                    }
                    countner++;
                }
            }

            return list;
        }

        #endregion

    }
}
