/*
 * Defines a subtraction block with two word inputs, X and Y, a word result pin labelled Z and a
 * bit pin labelled Underflow. Init creates these connectors for a new block, while the
 * serialization constructor restores them and re-links each to this instance. Both paths allocate
 * one temp register. GetCode picks the result register, loads X against it, loads Y through the
 * accumulator helpers and emits ON_SUB. It then emits a status bit write aimed at the first
 * Underflow wire.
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
    [NetronGraphShape("Subtraction", "210D0F68-26A0-4780-A9DE-1F7FB03B9DF7", "Computation", "Zallanex.FunctionBlock.Libraries.ComputeSubFB", "Subtraction"), Description("Subtraction")]
    public class ComputeSubFB : FunctionBlockUIBase
    {
        #region Class Members
        /// <summary>
        /// Init makes the field named output the Underflow bit pin and the field named error the Z
        /// word pin, and GetCode follows that mapping.
        /// </summary>
        FunctionBlockConnector inputX;
        FunctionBlockConnector inputY;
        FunctionBlockConnector output;
        FunctionBlockConnector error;
        #endregion

        #region Constructor, Serialization and D&D
        /// <summary>
        /// Default Contructor
        /// </summary>
        public ComputeSubFB() { }
        /// <summary>
        /// This function handles the deserialization for D&D and Load/Open
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected ComputeSubFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Subtract";

            inputX= (FunctionBlockConnector)info.GetValue("inputX", typeof(FunctionBlockConnector));
            // The restored connector is pointed back at this block and added in the same order
            // Init uses, so the pin order matches a newly created block.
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

            // The single temp register serves as the result address when no Z wire is attached; it
            // is rebuilt here because GetObjectData does not store it.
            requiredTempRegisters= 1;
            tempRegisters = new ushort[1];

            // base.Init avoids the Init override, which would add a second set of connectors.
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
            // These keys must match the GetValue keys in the serialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("inputX", inputX, typeof(FunctionBlockConnector));
            info.AddValue("inputY", inputY, typeof(FunctionBlockConnector));
            info.AddValue("output", output, typeof(FunctionBlockConnector));
            info.AddValue("error", error, typeof(FunctionBlockConnector));
        }
        #endregion

        #region FunctionBlock Overrides
        /// <summary>
        /// Initializes the model
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Subtract";

            inputX = new FunctionBlockConnector(this,ConnectorType.Input, "X");
            Connectors.Add(inputX);

            inputY = new FunctionBlockConnector(this, ConnectorType.Input, "Y");
            Connectors.Add(inputY);

            // DataType.Bit gives wires on this pin a bit position, which GetCode passes to
            // SetStatusBit.
            output = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bit, "Underflow");
            Connectors.Add(output);

            error = new FunctionBlockConnector(this, ConnectorType.Output, "Z");
            Connectors.Add(error);

            
            requiredTempRegisters= 1;
            tempRegisters=new ushort[1];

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
            return new Bitmap(GetType(), "Resources.Minus.bmp");
        }

        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList list = new LogicPrimitiveList();
            LogicPrimitiveList tmpList;

            LogicPrimitive prim = new LogicPrimitive();

            FunctionBlockConnection pin;

            int index = 0;

            ushort address = 0;

            // With one or more Z wires, the first wire's register holds the result; with none,
            // tempRegisters[0] does. Unlike the multiply block, several wires still use the first
            // one's register.
            if (error.Connections.Count >= 1)
                address = (error.Connections[0] as FunctionBlockConnection).RegisterAddress;
            else
                address = tempRegisters[0];


            // index counts Underflow wires so that only the first one is written.
            index = 0;
            if (inputX.Connections.Count != 0)
            {
                pin = inputX.Connections[0] as FunctionBlockConnection;
                // X is passed to LoadFromRegister together with the result address; an unwired X
                // loads constant 0 there instead.
                tmpList = FunctionBlockHelper.LoadFromRegister(pin.RegisterAddress, address);
            }
            else
                tmpList = FunctionBlockHelper.LoadFromConstant(0, address);
                
                list.AddRange(tmpList);

                if (inputY.Connections.Count != 0)
                {
                    pin = inputY.Connections[0] as FunctionBlockConnection;
                    // Y goes through the accumulator helpers, from its first wire's register or
                    // from constant 0 when it is unwired.
                    tmpList = FunctionBlockHelper.LoadAccFromRegister(pin.RegisterAddress);
                }
                else
                    tmpList = FunctionBlockHelper.LoadAccFromConstant(0);

                list.AddRange(tmpList);

                prim = new LogicPrimitive();
                // ON_SUB takes the result address first and the fixed value 150 second.
                prim.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SUB"];
                prim.Arguments[0] = address;
                prim.Arguments[1] = 150;
                list.Add(prim);

                

                // Only the first Underflow wire gets SetStatusBit(0, register, bit position);
                // later wires only advance index. For example, with three wires one status bit
                // write is emitted.
                foreach (Connection fbc in output.Connections)
                {
                    if (index == 0)
                    {
                        pin = fbc as FunctionBlockConnection;
                        tmpList = FunctionBlockHelper.SetStatusBit(0, pin.RegisterAddress, pin.BitPosition);
                    }
                    index++;

                }

                list.AddRange(tmpList);

                return list;
        }
        #endregion
    }
}
