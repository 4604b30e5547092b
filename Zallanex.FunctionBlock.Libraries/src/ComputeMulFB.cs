/*
 * Defines a multiplication block for the graph editor that turns its wiring into a list of logic
 * primitives when asked for code. Two word inputs, X and Y, feed a multiply whose result is split
 * across two word outputs, Z(h) and Z(l). Init builds the four connectors for a new block, while
 * the serialization constructor restores and re-links them instead. Both paths size a two-entry
 * temp register array. GetCode reads those connectors and temp registers to choose register
 * addresses, loads both operands, emits status setup and then a single ON_MUL primitive.
 */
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
    [Serializable]
    [NetronGraphShape("Multiplication", "1DE7A93D-C775-4e8a-9641-E80B51344E7B", "Computation", "Zallanex.FunctionBlock.Libraries.ComputeMulFB", "Multiplication"), Description("Multiplication")]
    public class ComputeMulFB : FunctionBlockUIBase
    {
        #region Class Members
        /// <summary>
        /// Connectors are kept as fields so GetCode can reach each pin by role rather than by its
        /// index in Connectors.
        /// </summary>
        FunctionBlockConnector inputX;
        FunctionBlockConnector inputY;
        /// <summary>
        /// outputX carries the Z(h) pin and outputY the Z(l) pin, as the labels given in Init show.
        /// </summary>
        FunctionBlockConnector outputX;
        FunctionBlockConnector outputY;
        #endregion

        #region Constructor, Serialization and D&D
        /// <summary>
        /// Default Contructor
        /// </summary>
        public ComputeMulFB() { }
        /// <summary>
        /// This function handles the deserialization for D&D and Load/Open
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ComputeMulFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Multiply";

            inputX= (FunctionBlockConnector)info.GetValue("inputX", typeof(FunctionBlockConnector));
            // A deserialized connector is pointed back at this instance and added to Connectors in
            // the same order Init uses, so a loaded block gets the same pin layout as a new one.
            inputX.BelongsTo = this;
            Connectors.Add(inputX);

            inputY = (FunctionBlockConnector)info.GetValue("inputY", typeof(FunctionBlockConnector));
            inputY.BelongsTo = this;
            Connectors.Add(inputY);
          
            outputX = (FunctionBlockConnector)info.GetValue("outputX", typeof(FunctionBlockConnector));
            outputX.BelongsTo = this;
            Connectors.Add(outputX);

            outputY = (FunctionBlockConnector)info.GetValue("outputY", typeof(FunctionBlockConnector));
            outputY.BelongsTo = this;
            Connectors.Add(outputY);

            // GetObjectData does not store temp registers, so the array is rebuilt here; GetCode
            // reads tempRegisters[0] and [1] as fallback result addresses.
            requiredTempRegisters= 2;
            tempRegisters = new ushort[requiredTempRegisters];

            // base.Init is called rather than Init, because the override would create four fresh
            // connectors and add them alongside the restored ones.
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
            // Each key written here must match a GetValue key in the serialization constructor, or
            // loading the block fails.
            base.GetObjectData(info, context);
            info.AddValue("inputX", inputX, typeof(FunctionBlockConnector));
            info.AddValue("inputY", inputY, typeof(FunctionBlockConnector));
            info.AddValue("outputX", outputX, typeof(FunctionBlockConnector));
            info.AddValue("outputY", outputY, typeof(FunctionBlockConnector));
        }
        #endregion

        #region FunctionBlock Overrides
        /// <summary>
        /// Initializes the model
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Multiply";

            inputX = new FunctionBlockConnector(this,ConnectorType.Input, "X");
            Connectors.Add(inputX);

            inputY = new FunctionBlockConnector(this, ConnectorType.Input, "Y");
            Connectors.Add(inputY);

            outputX = new FunctionBlockConnector(this, ConnectorType.Output, "Z(h)");
            Connectors.Add(outputX);

            outputY = new FunctionBlockConnector(this, ConnectorType.Output, "Z(l)");
            Connectors.Add(outputY);

            requiredTempRegisters = 2;
            tempRegisters = new ushort[requiredTempRegisters];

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
        }
            /// <summary>
            /// Draws the thumbnail of the FB
            /// </summary>
            /// <returns></returns>
            public override Bitmap GetThumbnail()
            {
                return new Bitmap(GetType(), "Resources.Multiply.bmp");
            }

            public override LogicPrimitiveList GetCode()
            {
                LogicPrimitiveList list = new LogicPrimitiveList();
                LogicPrimitiveList tmpList = null;

                LogicPrimitive prim = new LogicPrimitive();

                FunctionBlockConnection pin;

                // First, set the  registers
                ushort resultHigh = tempRegisters[0];
                // The high word goes to the Z(h) wire's register only when exactly one wire is
                // attached; with none or several, it goes to tempRegisters[0]. For example, a
                // single wire at register 40 makes resultHigh 40.
                if (outputX.Connections.Count == 1)
                    resultHigh = (outputX.Connections[0] as FunctionBlockConnection).RegisterAddress;

                ushort resultLow = tempRegisters[1];
                if (outputY.Connections.Count == 1)
                    resultLow = (outputY.Connections[0] as FunctionBlockConnection).RegisterAddress;

                // X is passed to LoadFromRegister together with resultHigh, so the register later
                // given to ON_MUL as its second argument is the one tied to X; an unwired X uses
                // constant 0 instead.
                if (inputX.Connections.Count != 0)
                {
                    pin = inputX.Connections[0] as FunctionBlockConnection;
                    tmpList = FunctionBlockHelper.LoadFromRegister(pin.RegisterAddress, resultHigh);
                }
                else
                    tmpList = FunctionBlockHelper.LoadFromConstant(0, resultHigh);

                list.AddRange(tmpList);

                // Only the first Y wire is read, and it is emitted as a LOAD_TMP_REG primitive
                // with that wire's register address; an unwired Y falls back to
                // LoadAccFromConstant(0).
                if (inputY.Connections.Count != 0)
                {
                    pin = inputY.Connections[0] as FunctionBlockConnection;
                    prim = new LogicPrimitive();
                    prim.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_REG"];
                    prim.Arguments[0] = pin.RegisterAddress;
                    list.Add(prim);
                }
                else
                {
                    tmpList = FunctionBlockHelper.LoadAccFromConstant(0);
                    list.AddRange(tmpList);
                }

                // The status setup primitives are placed after both operands and before ON_MUL in
                // the list.
                list.AddRange(FunctionBlockHelper.InitializeStatus(3, 1));

                prim = new LogicPrimitive();
                // The arguments go in this order: low result register, high result register, then
                // the fixed value 150.
                prim.Schema = LogicHelper.LogicPrimitiveSchemas["ON_MUL"];
                prim.Arguments[0] = resultLow;
                prim.Arguments[1] = resultHigh;
                prim.Arguments[2] = 150;
                list.Add(prim);


                return list;
            }
        #endregion
    }
}
