/*
 * Defines a graph shape for a division block whose dividend comes as two words, X(h) and X(l),
 * divided by Y, with result words Z(h) and Z(l) and a boolean Error output. A new block gets its
 * six connectors from Init. A deserialized block gets them from the serialization constructor,
 * which reads the keys GetObjectData writes. Both paths reserve two scratch registers before
 * calling base.Init. GetCode picks the result registers first and loads the dividend words into
 * them. It then loads Y through the accumulator helpers and emits one ON_DIV on the two result
 * registers. It ends with an error-flag write for the first wired Error connection.
 */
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
    /// This shape performs a division. (X / Y).
    /// </summary>
    [ Serializable, Description("Division"),
        NetronGraphShapeAttribute(
            "Division",
            "BF9CFFCD-F33F-43bc-8742-75C739AEA841",
            "Computation",
            "Zallanex.FunctionBlock.Libraries.ComputeDivFB",
            "Division"
            )]
    public class ComputeDivFB : FunctionBlockUIBase
    {
        /// <summary>
        /// X(h) is loaded into the high result register and X(l) into the low one before the
        /// division primitive is emitted.
        /// </summary>
        FunctionBlockConnector dividendMsb;
        FunctionBlockConnector dividendLsb;
        FunctionBlockConnector divisor;
        /// <summary>
        /// When wired, outputMsb and outputLsb supply the two registers ON_DIV is given, taken from
        /// the first connection on each.
        /// </summary>
        FunctionBlockConnector outputMsb;
        FunctionBlockConnector outputLsb;
        FunctionBlockConnector error;

        /// <summary>
		/// Initializes a new instance of the <see cref="ComputeDivFB"/> class.
		/// </summary>
        public ComputeDivFB()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ComputeDivFB"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected ComputeDivFB(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // Connectors are read back under the keys GetObjectData writes and made owned by this
            // block. They are added in Init's order: X(h), X(l), Y, Z(h), Z(l), Error.
            SubTitle = "Division";

            dividendMsb = (FunctionBlockConnector)info.GetValue("dividendMsb", typeof(FunctionBlockConnector));
            dividendMsb.BelongsTo = this;
            Connectors.Add(dividendMsb);

            dividendLsb = (FunctionBlockConnector)info.GetValue("dividendLsb", typeof(FunctionBlockConnector));
            dividendLsb.BelongsTo = this;
            Connectors.Add(dividendLsb);

            divisor = (FunctionBlockConnector)info.GetValue("divisor", typeof(FunctionBlockConnector));
            divisor.BelongsTo = this;
            Connectors.Add(divisor);

            outputMsb = (FunctionBlockConnector)info.GetValue("outputMsb", typeof(FunctionBlockConnector));
            outputMsb.BelongsTo = this;
            Connectors.Add(outputMsb);

            outputLsb = (FunctionBlockConnector)info.GetValue("outputLsb", typeof(FunctionBlockConnector));
            outputLsb.BelongsTo = this;
            Connectors.Add(outputLsb);

            error = (FunctionBlockConnector)info.GetValue("error", typeof(FunctionBlockConnector));
            error.BelongsTo = this;
            Connectors.Add(error);

            // Two scratch registers are reserved, matching Init, because GetCode uses both for the
            // low and high result words when neither Z output is wired.
            requiredTempRegisters = 2;
            tempRegisters = new ushort[requiredTempRegisters];

            base.Init();
		}

		/// <summary>
		/// Gets the object data for internal serialization.
		/// </summary>
		/// <param name="info">The info.</param>
		/// <param name="context">The context.</param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// The keys written here must stay identical to those the serialization constructor
			// reads, or GetValue fails when a saved diagram is loaded.
			base.GetObjectData(info, context);

            info.AddValue("dividendMsb", dividendMsb, typeof(FunctionBlockConnector));
            info.AddValue("dividendLsb", dividendLsb, typeof(FunctionBlockConnector));
            info.AddValue("divisor", divisor, typeof(FunctionBlockConnector));
            info.AddValue("outputMsb", outputMsb, typeof(FunctionBlockConnector));
            info.AddValue("outputLsb", outputLsb, typeof(FunctionBlockConnector));
            info.AddValue("error", error, typeof(FunctionBlockConnector));
		}

        /// <summary>
        /// Initialize or update the FB main variable with user entry(input and output pin count)
        /// </summary>
        protected override void Init()
        {
            SubTitle = "Division";

            dividendMsb = new FunctionBlockConnector(this, ConnectorType.Input, "X(h)");
            Connectors.Add(dividendMsb);

            dividendLsb = new FunctionBlockConnector(this, ConnectorType.Input, "X(l)");
            Connectors.Add(dividendLsb);

            divisor = new FunctionBlockConnector(this, ConnectorType.Input, "Y)");
            Connectors.Add(divisor);

            outputMsb = new FunctionBlockConnector(this, ConnectorType.Output, "Z(h)");
            Connectors.Add(outputMsb);

            outputLsb = new FunctionBlockConnector(this, ConnectorType.Output, "Z(l)");
            Connectors.Add(outputLsb);

            error = new FunctionBlockConnector(this, ConnectorType.Output, DataType.BOOLEAN, "Error");
            Connectors.Add(error);

            requiredTempRegisters = 2;
            tempRegisters = new ushort[requiredTempRegisters];
            base.Init();
        }
        
        /// <summary>
        /// Returns the small image to display in the toolbox
        /// </summary>
        /// <returns></returns>
        public override Bitmap GetThumbnail()
        {
            // Loaded as an embedded resource named relative to this type's namespace, as the other
            // blocks do.
            return new Bitmap(GetType(), "Resources.Divide.bmp");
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
        /// Code generation procedure (Xmsb, Xlsb and Y inputs, Zmsb, Zlsb and Error outputs)
        /// </summary>
        /// <returns></returns>
        public override LogicPrimitiveList GetCode()
        {
            // initialization
            LogicPrimitiveList code = new LogicPrimitiveList();
            LogicPrimitiveList temp=null;
            LogicPrimitive p = new LogicPrimitive();

            ushort tempOverflow = 0;
            ushort tempMSB;
            ushort tempLSB;
            
            #region binding register and overflow flag
            if (error.Connections.Count >= 1)
            {
                tempOverflow = ((FunctionBlockConnection)error.Connections[0]).RegisterAddress;
            }
            else
            {
                tempOverflow = tempRegisters[0];
            }
            #endregion

            // init
            FunctionBlockConnection fbc;
            // By default the low word goes in scratch register 0 and the high word in scratch
            // register 1; wired Z outputs below override these.
            tempLSB = tempRegisters[0];
            tempMSB = tempRegisters[1];

            #region if something on the Xmsb
            #region binding Zmsb address
            // Z(h) is picked whenever it is wired; otherwise the result stays in scratch
            // register 1.
            if (outputMsb.Connections.Count >= 1)
            {
                tempMSB = ((FunctionBlockConnection)outputMsb.Connections[0]).RegisterAddress;
            }
            #endregion
            // Only the first connection on X(h) is read. An unwired X(h) loads constant 0, so a
            // lone X(l) divides a one-word value.
            if (dividendMsb.Connections.Count != 0)
            {
                // binding of the connection
                fbc = (FunctionBlockConnection)dividendMsb.Connections[0];
                // loading
                temp = FunctionBlockHelper.LoadFromRegister(fbc.RegisterAddress, tempMSB);
            }
            else
            {
                temp = FunctionBlockHelper.LoadFromConstant(0, tempMSB);
            }
            code.AddRange(temp);

            #endregion

            #region if something on the Xlsb
            #region binding Zlsb address
            // The low word gets the same choice: the first Z(l) connection's register, else
            // scratch register 0. Example: Z(h) on register 40 with Z(l) unwired gives tempMSB 40
            // and tempLSB tempRegisters[0].
            if (outputLsb.Connections.Count >= 1)
            {
                tempLSB = ((FunctionBlockConnection)outputLsb.Connections[0]).RegisterAddress;
            }
            #endregion
            if (dividendLsb.Connections.Count != 0)
            {
                // binding of the connection
                fbc = (FunctionBlockConnection)dividendLsb.Connections[0];
                // loading
                temp = FunctionBlockHelper.LoadFromRegister(fbc.RegisterAddress, tempLSB);
            }
            else
            {
                temp = FunctionBlockHelper.LoadFromConstant(0, tempLSB);
            }
            code.AddRange(temp);
            #endregion

            #region if something on the Y
            // The divisor goes through LoadAccFromRegister rather than into a named register, so
            // ON_DIV below receives only the two dividend registers. An unwired Y loads constant
            // 0.
            if (divisor.Connections.Count != 0)
            {
                // binding of the conncection
                fbc = (FunctionBlockConnection)divisor.Connections[0];

                // loading the accumulator
                temp = FunctionBlockHelper.LoadAccFromRegister(fbc.RegisterAddress);
            }
            else
            {
                temp = FunctionBlockHelper.LoadAccFromConstant(0);
            }
            code.AddRange(temp);
            #endregion
            
            #region Z = X / Y
            // ON_DIV takes the high register, the low register and 150, in that order. It is
            // appended after all three loads above, which set up the values it works on.
            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["ON_DIV"];
            p.Arguments[0] = tempMSB;
            p.Arguments[1] = tempLSB;
            p.Arguments[2] = 150;
            code.Add(p);
            #endregion

            int count = 0;
            #region Error flag handling of "error"
            count = 0;
            // Only the first Error connection gets SetErrorFlag with its register and bit. Extra
            // connections, or an unwired Error pin, add no code.
            foreach (Connection c in error.Connections)
            {
                if (count == 0)
                {
                    // binding connection to "address" of error
                    fbc = (FunctionBlockConnection)c;
                    
                    // setting error bit
                    code.AddRange(FunctionBlockHelper.SetErrorFlag(fbc.RegisterAddress, fbc.BitPosition));
                }
                count++;
            }
            #endregion

            // done!
            return code;
        }
    }
}
