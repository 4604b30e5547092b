/*
 * Defines a graph shape for a block that compares two word inputs, X and Y, and drives three
 * boolean outputs labelled X<Y, X=Y and X>Y. A new block builds its five connectors in Init. A
 * deserialized block rebuilds them from the keys GetObjectData writes and reattaches each one to
 * itself. Both paths size one scratch register before calling base.Init. GetCode turns the current
 * wiring into logic primitives: it loads X (or constant 0), compares it with Y (or constant 0 held
 * in the scratch register), then emits one status-bit write for each wired output.
 */
#region Using Directives

using System;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using System.Collections;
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
    /// This shape compares two words and sets the X&lt;Y, X=Y and X&gt;Y outputs
    /// </summary>
    [ Serializable, Description("Compare Word"),
        NetronGraphShapeAttribute(
            "Compare",
            "8C881410-26D7-4b5d-BD92-1BFB5189B91A",
            "Computation",
            "Zallanex.FunctionBlock.Libraries.CompareWordFB",
            "Compare"
            )]
    public class CompareWordFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Both inputs are created without a data type argument, unlike the three outputs, which
        /// Init declares BOOLEAN.
        /// </summary>
        FunctionBlockConnector inputX;
        FunctionBlockConnector inputY;
        /// <summary>
        /// outputA, outputB and outputC carry the X&lt;Y, X=Y and X&gt;Y results; GetCode passes
        /// them to SetStatusBit with codes 1, 2 and 3 respectively.
        /// </summary>
        FunctionBlockConnector outputA;
        FunctionBlockConnector outputB;
        FunctionBlockConnector outputC;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareWordFB"/> class.
        /// </summary>
        public CompareWordFB()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CompareWordFB"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected CompareWordFB(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
             // Each connector is read under the same key GetObjectData stores it with and made
             // owned by this block again. It is then added to Connectors in the order Init uses:
             // X, Y, then the three outputs. If a key differs on either side, GetValue throws
             // SerializationException.
             SubTitle = "Comparer";
             
            inputX = (FunctionBlockConnector)info.GetValue("inputX", typeof(FunctionBlockConnector));
            inputX.BelongsTo = this;
            Connectors.Add(inputX);
            
            inputY = (FunctionBlockConnector)info.GetValue("inputY", typeof(FunctionBlockConnector));
            inputY.BelongsTo = this;
            Connectors.Add(inputY);

            outputA = (FunctionBlockConnector)info.GetValue("outputA", typeof(FunctionBlockConnector));
            outputA.BelongsTo = this;
            Connectors.Add(outputA);

            outputB = (FunctionBlockConnector)info.GetValue("outputB", typeof(FunctionBlockConnector));
            outputB.BelongsTo = this;
            Connectors.Add(outputB);

            outputC = (FunctionBlockConnector)info.GetValue("outputC", typeof(FunctionBlockConnector));
            outputC.BelongsTo = this;
            Connectors.Add(outputC);

            // The scratch register array is sized as in Init, before base.Init runs, so GetCode
            // can use tempRegisters[0] when Y is unwired.
            requiredTempRegisters = 1;
            tempRegisters = new ushort[requiredTempRegisters];

            base.Init();
		}

		/// <summary>
		/// Gets the object data.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base data goes first, then the five connectors under the keys the serialization
			// constructor reads back.
			base.GetObjectData(info, context);
            info.AddValue("inputX", inputX, typeof(FunctionBlockConnector));
            info.AddValue("inputY", inputY, typeof(FunctionBlockConnector));
            info.AddValue("outputA", outputA, typeof(FunctionBlockConnector));
            info.AddValue("outputB", outputB, typeof(FunctionBlockConnector));
            info.AddValue("outputC", outputC, typeof(FunctionBlockConnector));
		}

        /// <summary>
        /// Initialize or update the FB main variable with user entry(input and output pin count)
        /// </summary>
        protected override void Init()
        {
            SubTitle = "Comparer";
            
            inputX = new FunctionBlockConnector(this, ConnectorType.Input, "X");
            Connectors.Add(inputX);

            inputY = new FunctionBlockConnector(this, ConnectorType.Input, "Y");
            Connectors.Add(inputY);

            outputA = new FunctionBlockConnector(this, ConnectorType.Output, DataType.BOOLEAN,"X<Y");
            Connectors.Add(outputA);

            outputB = new FunctionBlockConnector(this, ConnectorType.Output, DataType.BOOLEAN, "X=Y");
            Connectors.Add(outputB);

            outputC = new FunctionBlockConnector(this, ConnectorType.Output, DataType.BOOLEAN, "X>Y");
            Connectors.Add(outputC);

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
            // Hidden blocks return before any base drawing.
            if (!IsVisible) return;
            base.Paint(g);
        }

        /// <summary>
        /// Returns the small image to display in the toolbox
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetThumbnail()
        {
            // The Bitmap(Type, string) overload looks up an embedded resource qualified by this
            // type's namespace, here Zallanex.FunctionBlock.Libraries.Resources.Compare.bmp.
            return new Bitmap(GetType(), "Resources.Compare.bmp");
        }

        /// <summary>
        /// Code generation procedure (X and Y inputs, X&lt;Y, X=Y and X&gt;Y outputs)
        /// </summary>
        /// <returns></returns>
        public override LogicPrimitiveList GetCode()
        {
            // initialization
            LogicPrimitiveList code = new LogicPrimitiveList();
            LogicPrimitive p = new LogicPrimitive();
            FunctionBlockConnection fbc;

            #region temp reg 100

            // Only the first connection on X is read. With X wired to register R this emits
            // LOAD_TMP_REG R. Unwired, it emits LOAD_K_REG 0, so an open X acts as the constant 0.
            if (inputX.Connections.Count != 0)
            {
                fbc = (FunctionBlockConnection)inputX.Connections[0];
                p = new LogicPrimitive();
                p.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_REG"];
                p.Arguments[0] = fbc.RegisterAddress;
                code.Add(p);
            }
            else
            {
                p = new LogicPrimitive();
                p.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_REG"];
                p.Arguments[0] = 0;
                code.Add(p);
            }

            // A wired Y gives a single COMP_TMP_REG on Y's register with 150 as second argument.
            // Unwired, LoadFromConstant first places 0 in tempRegisters[0], and COMP_REG then
            // takes that register instead.
            if (inputY.Connections.Count != 0)
            {
                fbc = (FunctionBlockConnection)inputY.Connections[0];
                p = new LogicPrimitive();
                p.Schema = LogicHelper.LogicPrimitiveSchemas["COMP_TMP_REG"];
                p.Arguments[0] = fbc.RegisterAddress;
                p.Arguments[1] = 150;
                code.Add(p);
            }
            else
            {
                code.AddRange(FunctionBlockHelper.LoadFromConstant(0, tempRegisters[0]));
                p = new LogicPrimitive();
                p.Schema = LogicHelper.LogicPrimitiveSchemas["COMP_REG"];
                p.Arguments[0] = tempRegisters[0];
                code.Add(p);
            }
            #endregion
            #region Status bit - Outputs
            // For each output only the first connection gets a SetStatusBit. Further connections
            // on the same pin add no code, and an unwired output adds none at all. Example: X<Y
            // wired to register 5 bit 2 and to two more blocks yields one SetStatusBit(1, 5, 2).
            int count = 0;
            foreach (Connection c in outputA.Connections)
            {
                if (count == 0)
                {
                    fbc = (FunctionBlockConnection)c;
                    code.AddRange(FunctionBlockHelper.SetStatusBit(1, fbc.RegisterAddress, fbc.BitPosition));
                }
                count++;
            }
            count = 0;
            foreach (Connection c in outputB.Connections)
            {
                if (count == 0)
                {
                    fbc = (FunctionBlockConnection)c;
                    code.AddRange(FunctionBlockHelper.SetStatusBit(2, fbc.RegisterAddress, fbc.BitPosition));
                }
                count++;
            }
            count = 0;
            foreach (Connection c in outputC.Connections)
            {
                if (count == 0)
                {
                    fbc = (FunctionBlockConnection)c;
                    code.AddRange(FunctionBlockHelper.SetStatusBit(3, fbc.RegisterAddress, fbc.BitPosition));
                }
                count++;
            }
            #endregion
            // done!
            return code;
        }
    }
}
