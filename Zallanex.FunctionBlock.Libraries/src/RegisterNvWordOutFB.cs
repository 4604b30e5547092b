/*
 * Builds a diagram block that writes the value arriving on its one input into a non-volatile word
 * register numbered 0–31. Init, or the deserialization constructor for a saved diagram, puts the
 * input connector into Connectors[0], where GetCode expects it. The property bag shows the address
 * as "Register Address" and turns away numbers above 31. GetCode follows the wire back to the
 * connector it comes from. It loads the accumulator from the temporary register named on that
 * connector's first connection, which is where the input blocks store their value. It then writes
 * that value with ON_SET_NV_REG.
 */
using System;
using System.Collections.Generic;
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
    /// <summary>
    /// Diagram block that writes the value arriving on its single input into a non-volatile word
    /// register.
    /// </summary>
    [Serializable]
    [NetronGraphShape("Register NV Word Out", "B20A1392-A6C4-4e78-A571-E9C145D46DE2", "Outputs", "Zallanex.FunctionBlock.Libraries.RegisterNvWordOutFB", "Register NV Word Output")]
    [Description("Register NV Word Out")]
    public class RegisterNvWordOutFB : FunctionBlockUIBase
    {

        /// <summary>
        /// Number of the non-volatile register written by GetCode; the property bag keeps it at
        /// 0–31, but the RegisterAddress setter does no range check.
        /// </summary>
        private UInt16 registerAddress;
        /// <summary>
        /// The block's only connector, an input; it is saved with the block and always sits at
        /// Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        public UInt16 RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                // Skips Invalidate when the value is the same, so setting the same address again
                // causes no repaint.
                if (registerAddress == value) return;
                registerAddress = value;
                this.Invalidate();
            }
        }

        public RegisterNvWordOutFB()
        {

        }
        #region Serialization Code
        /// <summary>
        /// Saves the connector object itself, so its connections come back with it when the diagram
        /// loads.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(UInt16));
        }

        /// <summary>
        /// Restores the saved input connector and re-links it to this block before base.Init runs.
        /// </summary>
        protected RegisterNvWordOutFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register";
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);
            this.registerAddress = (UInt16)info.GetValue("registerAddress", typeof(UInt16));
            base.Init();
        }
        #endregion

        #region PropertyBag Code

        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {

            base.SetPropertyBagValue(sender, e);
            // This name must match the PropertySpec made in AddProperties and the check in
            // GetPropertyBagValue, or edits are silently ignored.
            if (e.Property.Name == "Register Address")
            {
                UInt16 temp = (UInt16)e.Value;
                // Only the upper limit of 31 matters, because a UInt16 is never negative.
                if (temp < 0 || temp > 31)
                {
                    // For example, entering 40 shows this message, and the block keeps and draws
                    // its old address.
                    MessageBox.Show("Non Volatile Register Range is between 0-31 :)");
                    return;
                }
                if (this.registerAddress != temp)
                {
                    this.registerAddress = temp;
                    this.Invalidate();
                }
            }

        }

        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            // Gives the property grid the stored address, so after a rejected value it shows the
            // old number.
            if (e.Property.Name == "Register Address")
                e.Value = this.registerAddress;
        }

        public override void AddProperties()
        {
            base.AddProperties();
            PropertySpec spec;
            //Add the custom stuff.
            spec = new PropertySpec("Register Address", typeof(UInt16), "Register Settings", "Modbus Register Address inside the IMPR you want to access");
            this.Bag.Properties.Add(spec);
        }

        #endregion

        #region FunctionBlockUIBase Overrides

        protected override void Init()
        {
            this.SubTitle = "Register";
            // The input connector is the block's only connector, so GetCode can use Connectors[0].
            this.connect = new FunctionBlockConnector(this, ConnectorType.Input, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);
            // The font is made on every paint and disposed at the end; the text positions are
            // fixed pixel offsets.
            Font f = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Write", f, Brushes.Black, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height / 2 + 4);
            g.DrawString(this.registerAddress.ToString(), f, Brushes.Green, this.Rectangle.X + 32, this.Rectangle.Y + 25);
            g.DrawString("Non Volatile", f, Brushes.Gray, this.Rectangle.X + 14, this.Rectangle.Y + this.Rectangle.Height - 14);
            f.Dispose();
        }

        public override System.Drawing.Bitmap GetThumbnail()
        {
            // Uses the same embedded thumbnail as the non-volatile input block.
            return new Bitmap(this.GetType(), "Resources.NV.bmp");
        }

        #endregion

        #region Code Generation

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive LogicPrimitive = new LogicPrimitive();
            // An unconnected output block generates no code.
            if (this.Connectors[0].Connections.Count == 0) return list;

            // Only the first wire into the input is used; any others are ignored.
            FunctionBlockConnection con = this.Connectors[0].Connections[0] as FunctionBlockConnection;

            // Reads the register carried by the first connection on the source connector, which is
            // the temporary register the upstream block stored into, and loads it into the
            // accumulator.
            list.AddRange(FunctionBlockHelper.LoadAccFromRegister(((FunctionBlockConnection)con.From.Connections[0]).RegisterAddress));

            //write the Temp Acc to the Register
            LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_NV_REG"];
            // Argument 0 is this block's non-volatile register number, 0–31.
            LogicPrimitive.Arguments[0] = this.RegisterAddress;
            // 150 is the same working temp bit that the input blocks back up before their
            // calculation.
            LogicPrimitive.Arguments[1] = 150;
            list.Add(LogicPrimitive);

            return list;

        }

        #endregion


    }
}
