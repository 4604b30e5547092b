using System;
using System.Drawing;
using System.ComponentModel;
using System.Runtime.Serialization;
using Netron.GraphLib;
using Netron.GraphLib.UI;
using Netron.GraphLib.Attributes;
using TeSysTCustomLogic.LogicFunctions;
using Zallanex.FunctionBlock.Core;

namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// Input block that drives a fixed true or false bit onto every wired connection.
    /// </summary>
    [Serializable]
    [NetronGraphShape("Constant Bit", "80376F9D-1D46-4adc-8BC8-317777F16507", "Inputs", "Zallanex.FunctionBlock.Libraries.ConstantBitFB", "Counter Bit"), Description("Constant")]
    public class ConstantBitFB : FunctionBlockUIBase
    {
        #region Class Members
        bool constValue;
        FunctionBlockConnector outputValue;
        #endregion

        #region Constructor, Serialization and D&D
        /// <summary>
        /// Default Contructor
        /// </summary>
        public ConstantBitFB() { }
        /// <summary>
        /// This function handles the deserialization for D&D and Load/Open
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ConstantBitFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Bit Constant";

            // The connector is restored under the key written in GetObjectData and reattached to
            // this instance before joining Connectors.
            outputValue = (FunctionBlockConnector)info.GetValue("outputValue", typeof(FunctionBlockConnector));
            outputValue.BelongsTo = this;
            Connectors.Add(outputValue);

            // Read as bool, matching the type written in GetObjectData, so the cast must stay in
            // step with the saved type.
            constValue = (bool)info.GetValue("constValue", typeof(bool));

            base.Init();
        }

        /// <summary>
        /// Implement this method to serialize data. The method is called 
        /// on serialization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("outputValue", outputValue, typeof(FunctionBlockConnector));
            // The value is saved next to the connector so a reloaded block keeps the user's
            // setting.
            info.AddValue("constValue", constValue, typeof(bool));
        }
        #endregion

        #region FunctionBlock Overrides
        /// <summary>
        /// Gets/sets the constant value
        /// </summary>
        public bool Value
        {
            get { return constValue; }
            set { constValue = value; }
        }


        /// <summary>
        /// Dispatches the value from the property grid to the internal fields
        /// while performing validation.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);

            //Handle our property(s)
            if (e.Property.Name == "Constant Value")
            {
                bool value = (bool)e.Value;
                //Only invalidate if there is a change
                if (constValue != value)
                {
                    constValue = value;
                    Invalidate();
                }
            }
        }
        /// <summary>
        /// Dispatches the value to the properygrid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            //first call the base method
            base.GetPropertyBagValue(sender, e);
            //Check if this option is selected
            if (e.Property.Name == "Constant Value")
                e.Value = constValue;
        }
        /// <summary>
        /// Registers the grid property. Its name must match exactly the name tested in
        /// SetPropertyBagValue and GetPropertyBagValue.
        /// </summary>
        public override void AddProperties()
        {
            base.AddProperties();
            this.Bag.Properties.Add(new PropertySpec("Constant Value", typeof(bool), "Bit Constant", "Use this to feed a constant bit value true for 1 and false for 0 state"));

        }
        /// <summary>
        /// Initializes the model
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Bit Constant";

            // This is the only connector, so GetCode can reach it as Connectors[0].
            outputValue = new FunctionBlockConnector(this,ConnectorType.Output, DataType.Bit, "Out");
            Connectors.Add(outputValue);

            base.Init();
        }
        /// <summary>
        /// Draws the component
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            if (!IsVisible)
                return;

            base.Paint(g);

            // The value is drawn as a digit, 1 for true and 0 for false, inside the shape at an
            // offset of 28 by 28 from its corner.
            Font font = new Font("Tahoma", 24, FontStyle.Bold);
            int intValue = constValue == true ? 1 : 0;
            g.DrawString(intValue.ToString(), font, Brushes.Green, Rectangle.X + 28, Rectangle.Y + 28);
            font.Dispose();

        }
        /// <summary>
        /// Draws the thumbnail of the FB
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.BitConstant.bmp");
        }

        /// <summary>
        /// Loads the constant bit once, then writes it to the register and bit position of every
        /// connection.
        /// </summary>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();

            LogicPrimitive prim = new LogicPrimitive();
            prim.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            if (this.Value == true)
                prim.Arguments[0] = 1;
            else
                prim.Arguments[0] = 0;
            list.Add(prim);

            FunctionBlockConnection pin = null;

            // The Count check skips the loop when nothing is wired. In that case only the load
            // instruction is emitted.
            if (this.Connectors[0].Connections.Count != 0)
            {
                foreach (Connection c in this.Connectors[0].Connections)
                {
                    pin = c as FunctionBlockConnection;
                    prim = new LogicPrimitive();
                    prim.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                    prim.Arguments[0] = pin.RegisterAddress;
                    prim.Arguments[1] = pin.BitPosition;
                    list.Add(prim);
                }
            }
            return list;
        }
        #endregion
    }
}
