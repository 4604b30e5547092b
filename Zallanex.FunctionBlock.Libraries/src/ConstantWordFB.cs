/*
 * Supplies a fixed 16-bit value to the logic graph through a single output pin. The value lives in
 * constValue, is edited through a property grid entry named "Constant Value", and is saved and
 * restored with the block. It is also drawn in decimal on the block face. GetCode turns it into a
 * short primitive sequence: a constant bit load, a SET_NOT_TMP_BIT with the fixed arguments 150
 * and 3, a register load of the value, and one ON_SET_TMP_REG aimed at the first wire's register.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Runtime.Serialization;
using Netron.GraphLib;
using Netron.GraphLib.UI;
using Netron.GraphLib.Attributes;
using TeSysTCustomLogic.LogicFunctions;
using Zallanex.FunctionBlock.Core;

namespace Zallanex.FunctionBlock.Libraries
{
    [Serializable]
    [NetronGraphShape("Constant Word", "C0A014DA-6E37-4499-B9C4-6B31054874AA", "Inputs", "Zallanex.FunctionBlock.Libraries.ConstantWordFB", "Constant"), Description("Constant")]
    public class ConstantWordFB : FunctionBlockUIBase
    {
        #region Class Members
        /// <summary>
        /// The ushort type bounds the constant to 0 through 65535, matching the type declared for
        /// the property in AddProperties.
        /// </summary>
        ushort constValue;
        /// <summary>
        /// This connector must stay at Connectors[0], because GetCode reaches the pin by that index
        /// rather than through this field.
        /// </summary>
        FunctionBlockConnector outputValue;
        #endregion

        #region Constructor, Serialization and D&D
        /// <summary>
        /// Default Contructor
        /// </summary>
        public ConstantWordFB() { }
        /// <summary>
        /// This function handles the deserialization for D&D and Load/Open
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ConstantWordFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Constant";

            // The restored pin is pointed back at this block and becomes Connectors[0], just as it
            // does in Init.
            outputValue = (FunctionBlockConnector)info.GetValue("outputValue", typeof(FunctionBlockConnector));
            outputValue.BelongsTo = this;
            Connectors.Add(outputValue);

            // The value is read back as a ushort under the same key that GetObjectData writes.
            constValue =(ushort)info.GetValue("constValue", typeof(ushort));

            // base.Init is called directly so that the Init override does not add a second output
            // pin.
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
            info.AddValue("constValue", constValue, typeof(ushort));
        }
        #endregion

        #region FunctionBlock Overrides
        /// <summary>
        /// Gets/sets the constant value
        /// </summary>
        public ushort Value
        {
            // Setting Value does not call Invalidate; only a change made through the property grid
            // in SetPropertyBagValue triggers a redraw.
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
                ushort value =(ushort) e.Value;

                //Handle our property(s)
                if (e.Property.Name == "Constant Value")
                {
                    //Only invalidate if there is a change
                    if (constValue != value)
                    {
                        // The block redraws only on a real change, so entering 42 when the value
                        // is already 42 leaves it untouched.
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
        public override void AddProperties()
        {
            base.AddProperties();
            // The name "Constant Value" must match the string checked in SetPropertyBagValue and
            // GetPropertyBagValue, or grid edits no longer reach constValue.
            this.Bag.Properties.Add(new PropertySpec("Constant Value", typeof(ushort), "Word Constant", "Use this to feed a constant word value between 0 to 65535"));

        }
        /// <summary>
        /// Initializes the model
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Constant";

            outputValue = new FunctionBlockConnector(this,ConnectorType.Output, "Out");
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


            // A new font is created on each paint and disposed after drawing, while the green
            // brush is a shared stock brush and is not disposed.
            Font font = new Font("Tahoma", (float)(10), FontStyle.Bold);
            Brush br = Brushes.Green;

                // The number is drawn in decimal, offset 28 and 36 from the block rectangle's
                // top-left corner.
                g.DrawString(this.constValue.ToString(), font, br, Rectangle.X + 28, Rectangle.Y + 36);
                font.Dispose();

            

        }
        /// <summary>
        /// Draws the thumbnail of the FB
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.WordConstant.bmp");
        }

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();

            LogicPrimitive prim = new LogicPrimitive();
            // The list always starts with these three primitives, in this order, whatever the
            // wiring.
            prim.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            prim.Arguments[0] = 1;
            list.Add(prim);

            prim = new LogicPrimitive();
            prim.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];
            // The arguments 150 and 3 are fixed and do not depend on the constant or on the
            // wiring.
            prim.Arguments[0] = 150;
            prim.Arguments[1] = 3;
            list.Add(prim);

            prim = new LogicPrimitive();
            prim.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_REG"];
            // The constant itself is passed as the argument; for example, a value of 1200 emits
            // LOAD_K_REG with 1200.
            prim.Arguments[0] = this.constValue;
            list.Add(prim);

            FunctionBlockConnection pin = null;
            int index = 0;

            // Only the first wire gets an ON_SET_TMP_REG with its register address and 150; later
            // wires only advance index.
            if (this.Connectors[0].Connections.Count != 0)
            {
                foreach (Connection c in this.Connectors[0].Connections)
                {
                    if (index == 0)
                    {
                        pin = c as FunctionBlockConnection;
                        prim = new LogicPrimitive();
                        prim.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
                        prim.Arguments[0] = pin.RegisterAddress;
                        prim.Arguments[1] = 150;
                        list.Add(prim);
                    }
                    index++;
                }
            }
            // With no wires the list holds three primitives; with one or more wires it holds four.
            return list;
        }
        #endregion
    }
}
