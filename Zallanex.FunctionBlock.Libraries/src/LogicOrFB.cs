/*
 * A diagram shape for a four-input Boolean OR: it creates or restores four Bool input connectors
 * and one Bool output, draws an embedded bitmap, and turns its wiring into logic primitives. A new
 * shape gets its connectors from Init. A loaded shape gets them from the serialization
 * constructor, which reads the same keys GetObjectData writes. Both paths add connectors in the
 * same order and then call base.Init. GetCode walks Connectors in that order and builds the
 * instructions: it loads the first wired input, ORs in each further wired input, and then sets
 * every connection leaving the output.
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
using TeSysTCustomLogic.LogicFunctions;


namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// LogicOrFB
    /// </summary>.
    [Serializable]
    [Description("OR")]
    [NetronGraphShape("OR", "C43CD771-7599-451f-9EB2-F0C9D68CA8D4", "Logic", "Zallanex.FunctionBlock.Libraries.LogicOrFB", "Logical OR")]
    public class LogicOrFB : FunctionBlockUIBase
    {
        #region Member Variable(s)
        /// <summary>
        /// store the bitmap image.
        /// </summary>
        private Bitmap bmp1;
        /// <summary>
        /// InputA
        /// </summary>
        private FunctionBlockConnector InputA;
        /// <summary>
        /// InputB
        /// </summary>
        private FunctionBlockConnector InputB;
        /// <summary>
        /// InputC
        /// </summary>
        private FunctionBlockConnector InputC;
        /// <summary>
        /// InputD
        /// </summary>
        private FunctionBlockConnector InputD;
        /// <summary>
        /// OutputValue
        /// </summary>
        private FunctionBlockConnector OutputValue;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicOrFB"/> class.
        /// </summary>
        public LogicOrFB()
            : base()
        {

        }

        /// <summary>
        /// Restores a saved shape. The keys read here must match those written in GetObjectData
        /// exactly, including the lower-case "outputvalue". Connectors are added in the order A, B,
        /// C, D, output, as Init does, because GetCode emits instructions in Connectors order.
        /// </summary>
        protected LogicOrFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Logic OR";            
            // Bitmap(Type, string) loads an embedded resource whose name is qualified by this
            // type's namespace, so the resource must stay next to this class.
            bmp1 = new Bitmap(GetType(), "Resources.Or.bmp");
            
            InputA = (FunctionBlockConnector)info.GetValue("InputA", typeof(FunctionBlockConnector));
            // Each restored connector is tied back to this shape, as Init does by passing this to
            // the connector constructor.
            InputA.BelongsTo = this;
            Connectors.Add(InputA);

            InputB = (FunctionBlockConnector)info.GetValue("InputB", typeof(FunctionBlockConnector));
            InputB.BelongsTo = this;
            Connectors.Add(InputB);

            InputC = (FunctionBlockConnector)info.GetValue("InputC", typeof(FunctionBlockConnector));
            InputC.BelongsTo = this;
            Connectors.Add(InputC);

            InputD = (FunctionBlockConnector)info.GetValue("InputD", typeof(FunctionBlockConnector));
            InputD.BelongsTo = this;
            Connectors.Add(InputD);

            OutputValue = (FunctionBlockConnector)info.GetValue("outputvalue", typeof(FunctionBlockConnector));
            OutputValue.BelongsTo = this;
            Connectors.Add(OutputValue);

            // base.Init runs only after all five connectors are in Connectors, matching the order
            // used in Init.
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
            // The base data is written first, then the five connectors under the keys the
            // serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("InputA", InputA, typeof(FunctionBlockConnector));
            info.AddValue("InputB", InputB, typeof(FunctionBlockConnector));
            info.AddValue("InputC", InputC, typeof(FunctionBlockConnector));
            info.AddValue("InputD", InputD, typeof(FunctionBlockConnector));
            info.AddValue("outputvalue", OutputValue, typeof(FunctionBlockConnector));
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
            // Builds a fresh shape: four Bool inputs labelled A to D and one Bool output, with
            // base.Init called last.
            this.SubTitle = "Logic OR";
            bmp1 = new Bitmap(GetType(), "Resources.Or.bmp");

            InputA = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "A");
            Connectors.Add(InputA);

            InputB = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "B");
            Connectors.Add(InputB);

            InputC = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "C");
            Connectors.Add(InputC);

            InputD = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "D");
            Connectors.Add(InputD);

            OutputValue = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bool, "Out");
            Connectors.Add(OutputValue);

            base.Init();
        }


        /// <summary>
        /// Paint the Shape while every refresh.
        /// </summary>
        /// <param name="g">Graphics</param>
        public override void Paint(Graphics g)
        {
            // A hidden shape draws nothing, not even the base outline.
            if (!IsVisible) return;

            base.Paint(g);           

            // The OR bitmap is drawn over the base rendering, offset 30 right and 32 down from the
            // shape's top-left corner.
            g.DrawImage(bmp1, (Rectangle.X + 30), (Rectangle.Y + 32));
        }

        #endregion

        /// <summary>
        /// Returns the shape thumbnail.
        /// </summary>
        /// <returns>Bitmap</returns>
        public override Bitmap GetThumbnail()
        {
            // A new Bitmap is returned on each call, so each caller owns its own instance.
            return new Bitmap(GetType(), "Resources.Or.bmp");
        }

        /// <summary>
        /// Method to populate the FunctionBlock Code.
        /// </summary>
        /// <returns>Collection of Code Object</returns>
        public override LogicPrimitiveList GetCode()
        {

            LogicPrimitiveList fbCode = new LogicPrimitiveList();
            LogicPrimitive code = new LogicPrimitive();

            ConnectionCollection inputConnections = new ConnectionCollection();
            FunctionBlockConnection connection;

            // This stays null if Connectors holds no non-input connector; Init and the constructor
            // always add exactly one output.
            FunctionBlockConnector outputConnector = null;
            foreach (FunctionBlockConnector connector in this.Connectors)
            {
                // Any connector that is not an Input is taken as the output, and the last such
                // connector wins.
                if ((connector as FunctionBlockConnector).ConnectorType == ConnectorType.Input)
                {
                    // Only one connection allowed at the input...
                    if (connector.Connections.Count != 0)
                        inputConnections.Add(connector.Connections[0]);
                }
                else
                {
                    outputConnector = (FunctionBlockConnector)connector;
                }
            }
            // Unwired inputs leave no gap. For example, with only B and D wired, B gives
            // LOAD_TMP_BIT with its register and bit, and D gives OR_TMP_BIT with its own.
            for (int i = 0; i < inputConnections.Count; i++)
            {
                if (i == 0)
                {
                    connection = inputConnections[0] as FunctionBlockConnection;
                    code = new LogicPrimitive();
                    code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
                    code.Arguments[0] = connection.RegisterAddress;
                    code.Arguments[1] = connection.BitPosition;
                    fbCode.Add(code);
                    // LOAD Boolean value from the register
                }
                else
                {
                    connection = inputConnections[i] as FunctionBlockConnection;
                    code = new LogicPrimitive();
                    code.Schema = LogicHelper.LogicPrimitiveSchemas["OR_TMP_BIT"];
                    code.Arguments[0] = connection.RegisterAddress;
                    code.Arguments[1] = connection.BitPosition;
                    fbCode.Add(code);
                }
            }

            // With no wired input, an empty list is returned and no SET is emitted, even if the
            // output is wired.
            if (inputConnections.Count == 0)
            {
                return fbCode;
            }

            // One SET_TMP_BIT is emitted per output connection, so a fanned-out output writes the
            // same result bit to every target register and bit position.
            foreach (Connection connection1 in outputConnector.Connections)
            {
                // if output connection exists
                connection = connection1 as FunctionBlockConnection;
                code = new LogicPrimitive();
                code.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                code.Arguments[0] = connection.RegisterAddress;
                code.Arguments[1] = connection.BitPosition;
                fbCode.Add(code);
            }

            return fbCode;
        }
    }
}
