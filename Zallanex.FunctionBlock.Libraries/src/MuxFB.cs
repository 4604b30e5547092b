/*
 * A diagram shape for a two-way multiplexer. It has inputs A and B created without a data type, a
 * Bool selection input labelled "A/B", and one output. Connectors come from Init for new shapes,
 * or from the serialization constructor for loaded ones, and the cached 22x22 image is rebuilt on
 * both paths. GetCode emits two write sequences to the output register. The first loads A, then
 * the selection bit, then ON_SET_TMP_REG. The second loads B, then the negated selection bit, then
 * ON_SET_TMP_REG again. Any unwired input is replaced by a constant.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Zallanex.FunctionBlock.Core;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using System.ComponentModel;
using System.Collections.Generic;
using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// MuxFB
    /// </summary>.
    [Serializable]
    [Description("Mux")]
    [NetronGraphShape("Mux", "1FF2E03F-9A50-4abe-976B-DA0547CFA7CF", "Function Blocks", "Zallanex.FunctionBlock.Libraries.MuxFB", "Mux !!")]
    public class MuxFB : FunctionBlockUIBase
    {
        #region Member Variable(s)

        /// <summary>
        /// store the bitmap image.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// IN1
        /// </summary>
        private FunctionBlockConnector inputA;

        /// <summary>
        /// IN2
        /// </summary>
        private FunctionBlockConnector inputB;

        /// <summary>
        /// Output
        /// </summary>
        private FunctionBlockConnector outValue;

        /// <summary>
        /// Selection bit
        /// </summary>
        private FunctionBlockConnector selectionBit; 

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MuxFB"/> class.
        /// </summary>
        public MuxFB()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MuxFB"/> class.
        /// </summary>
        protected MuxFB (SerializationInfo info, StreamingContext context) : base(info, context)
        {
            // Restores a saved shape. The keys must match GetObjectData, and connectors are
            // re-owned and added in the order A, B, selection, output, as Init does.
            this.SubTitle = "Multiplexer";

            inputA = (FunctionBlockConnector)info.GetValue("inputA", typeof(FunctionBlockConnector));
            inputA.BelongsTo = this;
            Connectors.Add(inputA);

            inputB = (FunctionBlockConnector)info.GetValue("inputB", typeof(FunctionBlockConnector));
            inputB.BelongsTo = this;
            Connectors.Add(inputB);

            selectionBit = (FunctionBlockConnector)info.GetValue("selectionBit", typeof(FunctionBlockConnector));
            selectionBit.BelongsTo = this;
            Connectors.Add(selectionBit);

            outValue = (FunctionBlockConnector)info.GetValue("outValue", typeof(FunctionBlockConnector));
            outValue.BelongsTo = this;
            Connectors.Add(outValue);

            Bitmap bmapAlreadyExsting = new Bitmap(GetType(), "Resources.Multiplexer.gif");
            // The embedded image is rescaled to 22x22 for drawing inside the shape. The full-size
            // image is returned only by GetThumbnail.
            bitmap = new Bitmap(bmapAlreadyExsting, new System.Drawing.Size(22, 22));

            // base.Init runs only after all connectors and the image are ready.
            base.Init();
        }
        #endregion
        
        #region Public Method(s)

        /// <summary>
        /// Serializes this instance.
        /// For serialization.
        /// </summary>
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the four connectors under the keys the
            // constructor reads.
            base.GetObjectData(info, context);

            info.AddValue("inputA", inputA, typeof(FunctionBlockConnector));
            info.AddValue("inputB", inputB, typeof(FunctionBlockConnector));
            info.AddValue("selectionBit", selectionBit, typeof(FunctionBlockConnector));
            info.AddValue("outValue", this.outValue, typeof(FunctionBlockConnector));
        }
        #endregion

        #region Protected Method(s)

        /// <summary>
        /// Initializes Connectors required for this FB
        /// from Base call will create Title and other settings
        /// from Infra.
        /// </summary>
        protected override void Init()
        {
            this.SubTitle = "Multiplexer";

            // A, B and the output get no DataType argument, unlike the selection input, which is
            // declared Bool.
            inputA = new FunctionBlockConnector(this, ConnectorType.Input, "A");
            Connectors.Add(inputA);

            inputB = new FunctionBlockConnector(this, ConnectorType.Input, "B");
            Connectors.Add(inputB);

            selectionBit = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "A/B");
            Connectors.Add(selectionBit);

            outValue = new FunctionBlockConnector(this, ConnectorType.Output, "Out");
            Connectors.Add(outValue);

            Bitmap bmapAlreadyExsting = new Bitmap(GetType(), "Resources.Multiplexer.gif");
            bitmap = new Bitmap(bmapAlreadyExsting, new System.Drawing.Size(22, 22));

            base.Init();
        }
        #endregion

        #region Public Override Method(s)

        /// <summary>
        /// Paint the Shape while every refresh.
        /// </summary>
        /// <param name="g">Graphics</param>
        public override void Paint(Graphics g)
        {
            if (!IsVisible)
                return;

            base.Paint(g);

            // The small image is drawn at offset 38,34 from the shape's top-left corner.
            g.DrawImage(bitmap, (Rectangle.X + 38), (Rectangle.Y + 34));
        }

        /// <summary>
        /// Returns the shape thumbnail.
        /// </summary>
        /// <returns>Bitmap</returns>
        public override Bitmap GetThumbnail()
        {
            // A new full-size image is returned on each call.
            return new Bitmap(GetType(), "Resources.Multiplexer.gif");
        }

        /// <summary>
        /// Method to populate the FunctionBlock Code.
        /// </summary>
        /// <returns>Collection of Code Object</returns>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList fbCode = new LogicPrimitiveList();
            LogicPrimitive code = new LogicPrimitive();
            // With nothing on the output, a single NOP is returned. This also guarantees that the
            // later Connections[0] reads on the output always find an element.
            if (((Connector)outValue).Connections.Count == 0)
            {
                code = new LogicPrimitive();
                code.Schema = LogicHelper.LogicPrimitiveSchemas["NOP"];
                fbCode.Add(code);
                return fbCode;
            }

            // if input A is connected
            if (((Connector)inputA).Connections.Count != 0)
            {
                FunctionBlockConnection connection = (((Connector)inputA).Connections[0]) as FunctionBlockConnection;
                // Only the first connection on input A is used, and only its register address, not
                // a bit position.
                fbCode.AddRange(FunctionBlockHelper.LoadAccFromRegister(connection.RegisterAddress));
            }
            else
            {
                // An unwired A loads the constant 0 into the accumulator instead.
                fbCode.AddRange(FunctionBlockHelper.LoadAccFromConstant(0));
            }

            // if selection bit is connected
            if (((Connector)selectionBit).Connections.Count != 0)
            {
                FunctionBlockConnection connection = (((Connector)selectionBit).Connections[0]) as FunctionBlockConnection;
                code = new LogicPrimitive();
                // The selection bit is read by register and bit position, just before the first
                // output write.
                code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
                code.Arguments[0] = connection.RegisterAddress;
                code.Arguments[1] = connection.BitPosition;
                fbCode.Add(code);
            }
            else
            {
                code = new LogicPrimitive();
                code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
                // An unwired selection input is taken as the constant bit 0.
                code.Arguments[0] = 0;
                fbCode.Add(code);
            }

            //  write output
            FunctionBlockConnection connection1 = (((Connector)outValue).Connections[0]) as FunctionBlockConnection;
            code = new LogicPrimitive();
            // The first write to the output register follows the A load and the plain selection
            // bit. Both writes pass the same second argument, 150.
            code.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
            code.Arguments[0] = connection1.RegisterAddress;
            code.Arguments[1] = 150;
            fbCode.Add(code);

            // if input B is connected
            if (((Connector)inputB).Connections.Count != 0)
            {
                FunctionBlockConnection connection = (((Connector)inputB).Connections[0]) as FunctionBlockConnection;
                // Input B is handled the same way as A: only its first connection's register, or
                // the constant 0 when unwired.
                fbCode.AddRange(FunctionBlockHelper.LoadAccFromRegister(connection.RegisterAddress));
            }
            else
            {
                fbCode.AddRange(FunctionBlockHelper.LoadAccFromConstant(0));
            }

            // if selection bit is connected
            if (((Connector)selectionBit).Connections.Count != 0)
            {
                FunctionBlockConnection connection = (((Connector)selectionBit).Connections[0]) as FunctionBlockConnection;
                code = new LogicPrimitive();
                // The second write uses the negated selection bit. Of the two bits loaded before
                // the writes, exactly one is therefore 1 for any selection value.
                code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_NOT_TMP_BIT"];
                code.Arguments[0] = connection.RegisterAddress;
                code.Arguments[1] = connection.BitPosition;
                fbCode.Add(code);
            }
            else
            {
                code = new LogicPrimitive();
                code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
                // Constant 1 is the inverse of the 0 used before the first write. For example,
                // with the selection unwired, the first write sees bit 0 and the second sees bit
                // 1.
                code.Arguments[0] = 1;
                fbCode.Add(code);
            }

            //  write output
            connection1 = (((Connector)outValue).Connections[0]) as FunctionBlockConnection;
            code = new LogicPrimitive();
            // The second write goes to the same output register, so both sequences target one
            // destination.
            code.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
            code.Arguments[0] = connection1.RegisterAddress;
            code.Arguments[1] = 150;
            fbCode.Add(code);

            // A wired output always yields eight or more primitives: two accumulator loads plus
            // the primitives from the helper calls, two bit loads and two ON_SET_TMP_REG writes.
            return fbCode;

        }
        #endregion
    }
}
