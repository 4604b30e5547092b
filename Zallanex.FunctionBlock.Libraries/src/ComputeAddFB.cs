#region Using Directives

using System;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using Zallanex.FunctionBlock.Core;
using TeSysTCustomLogic.LogicFunctions;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// This shape performs an addition: (X + Y).
    /// </summary>
    [ Serializable, Description("Add"),
        NetronGraphShapeAttribute(
            "Add",
            "2DAE386C-6D9B-4ba4-8CB7-A6D4CCCD1525",
            "Computation",
            "Zallanex.FunctionBlock.Libraries.ComputeAddFB",
            "Add"
            )]
    public class ComputeAddFB : FunctionBlockUIBase
    {
        /// <summary>
        /// The field named output is the Overflow pin and the field named error is the Z result
        /// pin.
        /// </summary>
        FunctionBlockConnector inputX;
        FunctionBlockConnector inputY;
        FunctionBlockConnector output;
        FunctionBlockConnector error;

        
        /// <summary>
		/// Initializes a new instance of the <see cref="ComputeAddFB"/> class.
		/// </summary>
        public ComputeAddFB()
        {
        }
        
        /// <summary>
		/// Initializes a new instance of the <see cref="ComputeAddFB"/> class.
		/// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected ComputeAddFB(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // The deserializing path sets the subtitle itself because it rebuilds the pins here
            // instead of calling this class's Init.
            SubTitle = "Addition";

            // Each key must match the name written in GetObjectData, or the saved diagram cannot
            // be reopened.
            inputX = (FunctionBlockConnector)info.GetValue("inputX", typeof(FunctionBlockConnector));
            inputX.BelongsTo = this;
            Connectors.Add(inputX);

            inputY = (FunctionBlockConnector)info.GetValue("inputY", typeof(FunctionBlockConnector));
            inputY.BelongsTo = this;
            Connectors.Add(inputY);

            output = (FunctionBlockConnector)info.GetValue("output", typeof(FunctionBlockConnector));
            output.BelongsTo = this;
            Connectors.Add(output);

            error = (FunctionBlockConnector)info.GetValue("error", typeof(FunctionBlockConnector));
            error.BelongsTo = this;
            Connectors.Add(error);

            requiredTempRegisters = 1;
            tempRegisters = new ushort[requiredTempRegisters];

            // base.Init is called, not this.Init, so the restored pins are not replaced by new
            // unconnected ones.
            base.Init();
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			base.GetObjectData(info, context);

            info.AddValue("inputX", inputX, typeof(FunctionBlockConnector));
            info.AddValue("inputY", inputY, typeof(FunctionBlockConnector));
            info.AddValue("output", output, typeof(FunctionBlockConnector));
            info.AddValue("error", error, typeof(FunctionBlockConnector));
		}

        /// <summary>
        /// Initialize or update the FB main variable with user entry(input and output pin count)
        /// </summary>
        protected override void Init()
        {
            SubTitle = "Addition";

            inputX = new FunctionBlockConnector(this, ConnectorType.Input, "X");
            Connectors.Add(inputX);

            inputY = new FunctionBlockConnector(this, ConnectorType.Input, "Y");
            Connectors.Add(inputY);

            output = new FunctionBlockConnector(this, ConnectorType.Output, DataType.BOOLEAN,"Overflow");
            Connectors.Add(output);

            // This Z pin is the sum, and it is the pin bound to the result register in GetCode.
            error = new FunctionBlockConnector(this, ConnectorType.Output, "Z");
            Connectors.Add(error);

            // One scratch register takes the sum when Z is unwired.
            requiredTempRegisters = 1;
            tempRegisters = new ushort[requiredTempRegisters];
            base.Init();
        }

        /// <summary>
        /// Paint method call when FB is rendered
        /// </summary>
        /// <param name="g"></param>
        public override void Paint(Graphics g)
        {
            if (!IsVisible) return;
            base.Paint(g);
        }

        /// <summary>
        /// Returns the small image to display in the toolbox
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.Plus.bmp");
        }

        /// <summary>
        /// Code generation procedure (X and Y inputs, Z and Overflow outputs)
        /// </summary>
        /// <returns></returns>
        public override LogicPrimitiveList GetCode()
        {
            // initialization
            LogicPrimitiveList code = new LogicPrimitiveList();
            LogicPrimitiveList temp;
            LogicPrimitive p = new LogicPrimitive();
            FunctionBlockConnection fbc;
            int count = 0;
            ushort tempUnderflow = 0;

            #region binding register and overflow flag
            // The sum goes straight into the register wired to Z's first connection; an unwired Z
            // uses the scratch register.
            if (error.Connections.Count >= 1)
            {
                tempUnderflow = ((FunctionBlockConnection)error.Connections[0]).RegisterAddress;
            }
            else
            {
                tempUnderflow = tempRegisters[0];
            }
            #endregion

            // initialization
            #region binding connection 'fbc' to "address" of 'Z' (register)
            foreach (Connection c in error.Connections)
            {
                if (count == 0)
                {
                    fbc = (FunctionBlockConnection)c;
                }
                count++;
            }
            #endregion

            // init
            count = 0;

            #region if something on the input
            // A wired X is copied into the result register so ON_ADD can add Y to it in place.
            if (inputX.Connections.Count != 0)
            {
                // binding of the connection
                fbc = (FunctionBlockConnection)inputX.Connections[0];
               
                // loading X into the result register
                temp = FunctionBlockHelper.LoadFromRegister(fbc.RegisterAddress, tempUnderflow);
            }
            else
            {
                temp = FunctionBlockHelper.LoadFromConstant(0, tempUnderflow);
            }
            code.AddRange(temp);

            // Y goes into the accumulator, and an unwired Y adds 0.
            if (inputY.Connections.Count != 0)
            {
                // binding of the connection
                fbc = (FunctionBlockConnection)inputY.Connections[0];

                // moving
                temp = FunctionBlockHelper.LoadAccFromRegister(fbc.RegisterAddress);
            }
            else
            {
                temp = FunctionBlockHelper.LoadAccFromConstant(0); // move constant
            }
            code.AddRange(temp);
            #endregion

            // Z = X + Y
            p = new LogicPrimitive();
            // ON_ADD uses the result register chosen above, which already holds X; 150 is a fixed
            // second argument.
            p.Schema = LogicHelper.LogicPrimitiveSchemas["ON_ADD"];
            p.Arguments[0] = tempUnderflow;
            p.Arguments[1] = 150;
            code.Add(p);

            count = 0;
            temp = new LogicPrimitiveList();
            #region if something on the OUTPUT
            // Only the first connection on the Overflow pin is written, with status code 0.
            foreach (Connection c in output.Connections)
            {
                if (count == 0)
                {
                    // binding of the connection
                    fbc = (FunctionBlockConnection)c;
                    
                    // modifying the bit of the adresse using the FunctionBlockHelper
                    temp = FunctionBlockHelper.SetStatusBit(Convert.ToUInt16(0), Convert.ToUInt16(fbc.RegisterAddress), Convert.ToUInt16(fbc.BitPosition));
                }
                count++;
            }
            #region adding the overflow status bit
            // temp is reset to an empty list first, so an unwired Overflow pin adds no code.
            code.AddRange(temp);
            #endregion
            #endregion

            // done!
            return code;
        }
    }
}
