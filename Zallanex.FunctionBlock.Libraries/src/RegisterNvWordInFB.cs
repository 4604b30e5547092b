/*
 * Defines a diagram shape that reads a word from a non-volatile register and turns it into logic
 * primitives for whichever block is wired to its output. The register address lives in one field.
 * Users edit it through the property grid, the shape draws it, and custom serialization saves and
 * restores it. A new shape gets its output connector from Init; a loaded shape restores the saved
 * connector and re-parents it, and both paths then call base.Init. GetCode reads that connector as
 * Connectors[0] and builds the primitive list for code generation.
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
    [NetronGraphShape("Register NV Word In", "B501CF0E-250F-4d8f-8081-A7ED8FB57C09", "Inputs", "Zallanex.FunctionBlock.Libraries.RegisterNvWordInFB", "Register NV Word Input")]
    [Description("Register NV Word In")]
    public class RegisterNvWordInFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Non-volatile register number shown on the shape and passed as the argument of
        /// LOAD_NV_REG.
        /// </summary>
        private UInt16 registerAddress;
        /// <summary>
        /// Sole output connector, created in Init or restored in the serialization constructor;
        /// GetCode reaches it through Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        public UInt16 RegisterAddress
        {
            get { return registerAddress; }
            // This setter applies no range check; the 0-31 limit is applied only when the value
            // comes through SetPropertyBagValue.
            set
            {
                if (registerAddress == value) return;
                registerAddress = value;
                this.Invalidate();
            }
        }

        public RegisterNvWordInFB()
        {

        }

        #region Serialization Code
        /// <summary>
        /// Restores the connector saved under "connect", points its BelongsTo at this new instance
        /// and registers it before base.Init, matching what Init does for a fresh shape; the key
        /// strings must match GetObjectData.
        /// </summary>
        protected RegisterNvWordInFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Register";
            this.connect = (FunctionBlockConnector)info.GetValue("connect", typeof(FunctionBlockConnector));
            this.connect.BelongsTo = this;
            this.Connectors.Add(this.connect);
            this.registerAddress = (UInt16)info.GetValue("registerAddress", typeof(UInt16));
            base.Init();
        }
        /// <summary>
        /// Writes the keys the serialization constructor reads back; renaming either key on one
        /// side makes saved diagrams fail to load.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("connect", connect, typeof(FunctionBlockConnector));
            info.AddValue("registerAddress", this.registerAddress, typeof(System.UInt16));
        }

        #endregion

        #region PropertyBag Code

        /// <summary>
        /// Handles a value committed in the property grid. For "Register Address", 40 is rejected
        /// with a message and the old address is kept, while 31 is stored and triggers a repaint;
        /// re-entering the current value does nothing.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {

            base.SetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address")
            {
                UInt16 temp = (UInt16)e.Value;
                if (temp < 0 || temp > 31)
                {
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

        /// <summary>
        /// The name compared here must equal the one registered in AddProperties, or the grid shows
        /// no value.
        /// </summary>
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address")
                e.Value = this.registerAddress;
        }

        /// <summary>
        /// Adds the address row under "Register Settings"; its name is the key used by both
        /// property bag handlers.
        /// </summary>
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

        /// <summary>
        /// Creates the unlabeled output connector for a new shape; it must be added before
        /// base.Init, as in the serialization constructor.
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Register";
            this.connect = new FunctionBlockConnector(this, ConnectorType.Output, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        /// <summary>
        /// Draws labels over the base shape, with offsets taken from Rectangle so they move with
        /// it: "Read" just below the middle, the address in green near the top, and "Non Volatile"
        /// 14 pixels above the bottom edge.
        /// </summary>
        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);

            Font f = new Font("Tahoma", 8, FontStyle.Bold);
            g.DrawString("Read", f, Brushes.Black, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height / 2 + 4);
            g.DrawString(this.registerAddress.ToString(), f, Brushes.Green, this.Rectangle.X + 32, this.Rectangle.Y + 25);
            g.DrawString("Non Volatile", f, Brushes.Gray, this.Rectangle.X + 14, this.Rectangle.Y + this.Rectangle.Height - 14);
            f.Dispose();

        }

        /// <summary>
        /// Loads the palette image from a resource embedded under this type's namespace.
        /// </summary>
        public override System.Drawing.Bitmap GetThumbnail()
        {
            return new Bitmap(this.GetType(), "Resources.NV.bmp");
        }
        #endregion

        #region Code Generation

        /// <summary>
        /// Emits, in order, LOAD_K_BIT 1, SET_NOT_TMP_BIT with 150 and 3, LOAD_NV_REG with the
        /// address, and then ON_SET_TMP_REG for the wired target. For example, address 5 connected
        /// through a connection whose RegisterAddress is 12 gives LOAD_NV_REG(5) followed by
        /// ON_SET_TMP_REG(12, 150). If nothing is wired, the list ends after the load.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitive LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            LogicPrimitive.Arguments[0] = 1;
            list.Add(LogicPrimitive);

            LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];

            //Backup the Temp Bit 150 which is used to do all the calculations
            LogicPrimitive.Arguments[0] = 150;
            LogicPrimitive.Arguments[1] = 3;
            list.Add(LogicPrimitive);

            //Load the Value from NV Word Register
            LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_NV_REG"];
            LogicPrimitive.Arguments[0] = this.RegisterAddress;
            list.Add(LogicPrimitive);

            //Loop through all the blocks and populate the Storing Logic
            //There is always ONLY ONE connection coming from the Input block
            //Get to know where this is attached and assign Read code to that
            FunctionBlockConnection con = null;
            // Counts the connections so that only the first one receives store code; any further
            // connections are iterated but produce nothing.
            int countner = 0;
            if (this.Connectors[0].Connections.Count != 0)
            {
                foreach (Connection c in this.Connectors[0].Connections)
                {
                    if (countner == 0)
                    {
                        con = c as FunctionBlockConnection;
                        LogicPrimitive = new LogicPrimitive();
                        LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
                        // The destination register is taken from the connection object, not from
                        // the block at its other end.
                        LogicPrimitive.Arguments[0] = con.RegisterAddress;
                        LogicPrimitive.Arguments[1] = 150;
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
