/*
 * Defines a diagram shape that reads a word from a register and passes it, through generated logic
 * primitives, to the block wired to its output. The property grid edits the address, Paint shows
 * it, and serialization keeps it. The output connector comes from Init for a new shape, or from
 * the saved stream for a loaded one. GetCode turns the address and the first outgoing connection
 * into a primitive list.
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
    [NetronGraphShape("Register Word In", "2FD933E1-43FE-4fbe-9244-E7FAB9BEEF1C", "Inputs", "Zallanex.FunctionBlock.Libraries.RegisterWordInFB", "Register Word")]
    [Description("RegisterBitIn")]
    public class RegisterWordInFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Register number drawn on the shape and used as the argument of LOAD_REG.
        /// </summary>
        private UInt16 registerAddress;
        /// <summary>
        /// Single output connector; GetCode expects it at Connectors[0].
        /// </summary>
        private FunctionBlockConnector connect;

        public UInt16 RegisterAddress
        {
            get { return registerAddress; }
            set
            {
                // Equal values return early, so no repaint is requested; no range limit is applied
                // here or in the grid handler.
                if (registerAddress == value) return;
                registerAddress = value;
                this.Invalidate();
            }
        }

        public RegisterWordInFB()
        {

        }


        #region Serialization Code
        /// <summary>
        /// Loading path: rebuilds the connector from "connect", re-parents it to this shape, adds
        /// it to Connectors, reads "registerAddress", then runs base.Init once the connector is in
        /// place.
        /// </summary>
        protected RegisterWordInFB(SerializationInfo info, StreamingContext context)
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
        /// Key names here and in the serialization constructor must stay identical for saved
        /// diagrams to reload.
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
        /// Any value is accepted for "Register Address" without bounds checks. Invalidate runs on
        /// every property change, including changes to base properties.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address") this.registerAddress = (UInt16)e.Value;
            this.Invalidate();
        }

        /// <summary>
        /// Returns the address only for the row named in AddProperties; other rows are filled by
        /// the base call.
        /// </summary>
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.GetPropertyBagValue(sender, e);
            if (e.Property.Name == "Register Address") e.Value = this.registerAddress;
        }


        /// <summary>
        /// Registers the address row in the "Register Settings" category; its name drives the two
        /// handlers above.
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
        /// Builds the unlabeled output connector before base.Init, mirroring the order in the
        /// serialization constructor.
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Register";
            this.connect = new FunctionBlockConnector(this, ConnectorType.Output, string.Empty);
            this.Connectors.Add(this.connect);
            base.Init();
        }

        /// <summary>
        /// Draws an arrow image near the right edge at mid-height, then "Read", the address in
        /// green, and "LTMR" in gray, all placed relative to Rectangle; the bitmap and font are
        /// disposed by their using blocks.
        /// </summary>
        public override void Paint(Graphics g)
        {
            if (!this.IsVisible) return;
            base.Paint(g);
            using (Bitmap rigBitmap = new Bitmap(this.GetType(), "Resources.ArrowRight.png"))
                g.DrawImage(rigBitmap, this.Rectangle.X + this.Rectangle.Width - 25, this.Rectangle.Y + this.Rectangle.Height / 2);
            using (Font f = new Font("Tahoma", 8, FontStyle.Bold))
            {
                g.DrawString("Read", f, Brushes.Black, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height / 2 + 4);
                g.DrawString(this.registerAddress.ToString(), f, Brushes.Green, this.Rectangle.X + 28, this.Rectangle.Y + 25);
                g.DrawString("LTMR", f, Brushes.Gray, this.Rectangle.X + 28, this.Rectangle.Y + this.Rectangle.Height - 14);
            }

        }

        /// <summary>
        /// Palette thumbnail loaded from a resource embedded alongside this type.
        /// </summary>
        public override System.Drawing.Bitmap GetThumbnail()
        {
            return new Bitmap(this.GetType(), "Resources.LTMR.bmp");
        }
        #endregion

        #region Code Generation

        /// <summary>
        /// Emits LOAD_K_BIT 1, then SET_NOT_TMP_BIT with 150 and 3, then LOAD_REG with the address.
        /// If a connection exists, it adds one ON_SET_TMP_REG with the connection's RegisterAddress
        /// and 150; for example, register 7 wired to address 20 ends with ON_SET_TMP_REG(20, 150).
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

            //Load the value of Register in the Acc
            LogicPrimitive = new LogicPrimitive();
            LogicPrimitive.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_REG"];
            LogicPrimitive.Arguments[0] = this.RegisterAddress;
            list.Add(LogicPrimitive);

            //Loop through all the blocks and populate the Storing Logic
            //There is always ONLY ONE connection coming from the Input block
            //Get to know where this is attached and assign Read code to that
            FunctionBlockConnection con = null;
            // Gates code generation to the first connection only; later connections increment the
            // counter without adding primitives.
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
                        // Target address is read from the connection object itself.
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
