/*
 * Builds a diagram block that writes the value on its input wire into a device word register. The
 * address can be any UInt16, with no range check. Init, or the deserialization constructor for a
 * saved diagram, makes the single input connector named "In" at Connectors[0]. GetCode needs this
 * position. At code generation the block finds the temporary register that the upstream input
 * block stored into, which is named on the first connection of the source connector. It loads that
 * register into the accumulator with FunctionBlockHelper.LoadAccFromRegister, then writes it with
 * ON_SET_REG. The block works the same way as the non-volatile output and differs in the write
 * instruction and the drawing.
 */
using System;
using System.Collections.Generic;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using Netron.GraphLib.UI;
using System.ComponentModel;
using Zallanex.FunctionBlock.Core;
using System.Drawing;
using TeSysTCustomLogic;
using TeSysTCustomLogic.LogicFunctions;
using System.Runtime.Serialization;


namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// Diagram block that writes the incoming value into a device word register.
    /// </summary>
    [Serializable]
    [NetronGraphShape("Register Word Out", "76D234F2-194D-478f-B6DB-EEDC76ACF7B2", "Outputs", "Zallanex.FunctionBlock.Libraries.RegisterWordOutFB", "Register Word")]
    [Description("Register Out")]
    public class RegisterWordOutFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Number of the device word register that GetCode writes; any UInt16 value is allowed.
        /// </summary>
        private UInt16 registerAddress;
        /// <summary>
        /// Single input connector, stored so it can be saved and given back to this block after
        /// loading.
        /// </summary>
        private FunctionBlockConnector connect;

        public UInt16 RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                // If the value is the same, the block returns early and does not repaint.
                if (registerAddress == value) return;
                registerAddress = value;
                this.Invalidate();
            }
        }



        #region Constructor

        public RegisterWordOutFB()
        {

        }
        #endregion

        #region Serialization Code
        /// <summary>
        /// The connector is restored from the saved data and BelongsTo points it back at this
        /// block; it is added before base.Init, in the same order as in Init.
        /// </summary>
        protected RegisterWordOutFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register";
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);
            this.registerAddress = (UInt16)info.GetValue("registerAddress", typeof(UInt16));
            base.Init();
        }
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // The keys "connect" and "registerAddress" must match those read in the
            // deserialization constructor.
            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(UInt16));
        }

        #endregion

        #region PropertyBag Code

        /// <summary>
        /// Accepts any UInt16 address without a range check and repaints after every property
        /// change.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            // Only "Register Address" is handled here; other properties are left to the base
            // class.
            if (e.Property.Name == "Register Address")
                this.registerAddress = (UInt16)e.Value;

            this.Invalidate();
        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            // The name must match the one given in AddProperties.
            if (e.Property.Name == "Register Address")
                e.Value = this.registerAddress;
        }



        public override void AddProperties()
        {
            base.AddProperties();
            PropertySpec spec;
            //Add the custom stuff.
            spec = new PropertySpec("Register Address", typeof(UInt16), "Register Settings", "Modbus Register Address inside the IMPR you want to access");
            // Adds one editable property under the "Register Settings" category.
            this.Bag.Properties.Add(spec);
        }

        #endregion

        #region FunctionBlockUIBase Overrides

        protected override void Init()
        {
            this.SubTitle = "Register";
            // The input connector is named "In", while the other register blocks use an empty
            // name.
            this.connect = new FunctionBlockConnector(this, ConnectorType.Input, "In");
            this.Connectors.Add(this.connect);
            base.Init();
        }

        public override void Paint(Graphics g)
        {
            if (!this.IsVisible)
                return;
            base.Paint(g);

            // The arrow is drawn near the left edge, at the input side, while the word input block
            // draws it at the right edge.
            using (Bitmap rigBitmap = new Bitmap(this.GetType(), "Resources.ArrowRight.png"))
                g.DrawImage(rigBitmap, this.Rectangle.X + 4, this.Rectangle.Y + this.Rectangle.Height / 2);
            using (Font f = new Font("Tahoma", 8, FontStyle.Bold))
            {
                g.DrawString("Write", f, Brushes.Black, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height / 2 + 4);
                // The address is drawn as a decimal number at a fixed offset from the top of the
                // block.
                g.DrawString(this.registerAddress.ToString(), f, Brushes.Green, this.Rectangle.X + 28, this.Rectangle.Y + 25);
                g.DrawString("LTMR", f, Brushes.Gray, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height - 14);
            }
        }

        public override System.Drawing.Bitmap GetThumbnail()
        {
            // Uses the same embedded thumbnail resource as the word input block.
            return new Bitmap(this.GetType(), "Resources.LTMR.bmp");
        }



        #endregion

        #region Code Generation

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive LogicPrimitive = new LogicPrimitive();
            // With nothing connected the block emits no instructions.
            if (this.Connectors[0].Connections.Count == 0) return list;

            // Only the first connection into the input is used.
            FunctionBlockConnection con = this.Connectors[0].Connections[0] as FunctionBlockConnection;

            // The source register is taken from the first connection on the upstream connector, so
            // the upstream block must already be connected.
            list.AddRange(FunctionBlockHelper.LoadAccFromRegister(((FunctionBlockConnection)con.From.Connections[0]).RegisterAddress));

            //write the Temp Acc to the Register
            LogicPrimitive = new LogicPrimitive();
            // ON_SET_REG writes to a device register; the non-volatile output uses ON_SET_NV_REG
            // with the same arguments.
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_REG"];
            // Argument 0 is the device register to write, taken as it is from the property.
            LogicPrimitive.Arguments[0] = this.RegisterAddress;
            // Argument 1 is working temp bit 150, the same as in the non-volatile output.
            LogicPrimitive.Arguments[1] = 150;
            list.Add(LogicPrimitive);

            // Gives back the accumulator-load instructions followed by the single write.
            return list;

        }

        #endregion
    }
}
