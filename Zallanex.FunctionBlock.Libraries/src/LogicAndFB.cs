/*
 * Defines three logic blocks for the Netron graph editor: AND, NAND and NOR. Each has four Bool
 * inputs, A to D, and one Bool output, Out, and is registered under the "Logic" shape category. A
 * new block gets its connectors from Init, while a block read back from a stream rebuilds them in
 * its serialization constructor from the same keys GetObjectData writes. Paint draws the base
 * shape and then overlays an embedded bitmap. Of the three, only the AND block overrides GetCode,
 * which turns its wiring into a list of logic primitives: one load, then ANDs, then stores.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using Netron.GraphLib;
using Netron.GraphLib.Interfaces;
using Netron.GraphLib.Attributes;
using System.Runtime.Serialization;
using Zallanex.FunctionBlock.Core;
using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
    //----------------------------------------------
    //Description:	declaration（）
    //				  Zallanex LOGIC AND Block
    //---------------------------------------------
    [Serializable]
    [NetronGraphShape("AND", "350E869C-C9AD-43fd-A292-D2664F58A8F8", "Logic", "Zallanex.FunctionBlock.Libraries.LogicAndFB", "Logical AND")]
    [Description("AND")]
    public class LogicAndFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Icon drawn by Paint; it is reloaded from the embedded resource and never serialized, so
        /// both construction paths must set it.
        /// </summary>
        private Bitmap bitmapInternal;
        /// <summary>
        /// Each connector field is also added to Connectors, so the field and the list entry are
        /// the same object; GetObjectData saves the fields, not the list.
        /// </summary>
        private FunctionBlockConnector InputA;
        private FunctionBlockConnector InputB;
        private FunctionBlockConnector InputC;
        private FunctionBlockConnector InputD;
        /// <summary>
        /// The single Bool output; GetCode writes the combined result to every connection attached
        /// here.
        /// </summary>
        private FunctionBlockConnector OutputValue;

        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC AND Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        public LogicAndFB()
            : base()
        {
        }
        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC AND Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        protected LogicAndFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // The title and bitmap are not part of the serialized data, so they are set again here
            // just as in Init.
            SubTitle = "Logic AND";
            // Loads the icon from the embedded resource "Resources.And.bmp", located relative to
            // this type's namespace.
            bitmapInternal = new Bitmap(GetType(), "Resources.And.bmp");

            // The keys read here must match those written in GetObjectData exactly, including the
            // lowercase "outputvalue"; a mismatch makes GetValue throw during load.
            InputA = (FunctionBlockConnector)info.GetValue("InputA", typeof(FunctionBlockConnector));
            // Points the restored connector back at this block before registering it in
            // Connectors.
            InputA.BelongsTo = this;
            // Connectors are added in the order A, B, C, D, Out, the same order Init uses, so
            // GetCode emits ANDs in the same order for new and loaded blocks.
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
            // Calls base.Init rather than this class's Init; the override would create a second
            // set of fresh connectors and add them alongside the restored ones.
            base.Init();
        }
        //----------------------------------------------
        //Description:	GetObjectData（）
        //				    Resave LOGIC AND Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // The base data is written first, then the five connectors under the keys the
            // serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("InputA", InputA, typeof(FunctionBlockConnector));
            info.AddValue("InputB", InputB, typeof(FunctionBlockConnector));
            info.AddValue("InputC", InputC, typeof(FunctionBlockConnector));
            info.AddValue("InputD", InputD, typeof(FunctionBlockConnector));
            // The output is stored under "outputvalue", unlike the capitalized input keys; both
            // sides use this spelling, so renaming it would break loading of saved diagrams.
            info.AddValue("outputvalue", OutputValue, typeof(FunctionBlockConnector));
        }
        //----------------------------------------------
        //Description:	Init（）
        //				    Init LOGIC AND Block
        //Data:				2018-06-30
        //---------------------------------------------
        protected override void Init()
        {
            // Builds a new block: title, icon, four input connectors and one output, in that
            // order.
            SubTitle = "Logic AND";
            bitmapInternal = new Bitmap(GetType(), "Resources.And.bmp");

            // Inputs take Bool data and are labelled "A" to "D" on the shape.
            InputA = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "A");
            Connectors.Add(InputA);
            InputB = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "B");
            Connectors.Add(InputB);
            InputC = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "C");
            Connectors.Add(InputC);
            InputD = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "D");
            Connectors.Add(InputD);

            // The output is the only connector of type Output, which is how GetCode finds it.
            OutputValue = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bool, "Out");
            Connectors.Add(OutputValue);
            // base.Init runs only after all connectors are in Connectors, so whatever it does sees
            // the full set.
            base.Init();
        }

        //----------------------------------------------
        //Description:	Paint（）
        //				    Paint LOGIC AND Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void Paint(Graphics g)
        {
            // Hidden blocks draw nothing, not even the base shape.
            if (!IsVisible)
                return;
            // The base shape is drawn first so that the icon lands on top of it.
            base.Paint(g);
            // Places the icon 30 px right and 32 px down from the block's top-left corner.
            g.DrawImage(bitmapInternal, Rectangle.X + 30, Rectangle.Y + 32);
        }
        //----------------------------------------------
        //Description:	GetThumbnail（）
        //				    Get LOGIC AND Block
        //				    Image
        //Data:				2018-06-30
        //---------------------------------------------
        public override Bitmap GetThumbnail()
        {
            // Returns a new Bitmap on every call, separate from the one Paint uses, so callers get
            // their own copy.
            return new Bitmap(GetType(), "Resources.And.bmp");
        }
        //----------------------------------------------
        //Description:	GetCode（）
        //				  Conversion LOGIC AND Block
        //				  To Machine Code
        //Data:				2018-06-30
        //---------------------------------------------
        public override LogicPrimitiveList GetCode()
        {
            // Builds the primitive sequence: one load from the first wired input, an AND for each
            // further wired input, then one store per output connection.
            LogicPrimitiveList l = new LogicPrimitiveList();
            LogicPrimitive pri = new LogicPrimitive();
            // Collects one source connection per wired input, in Connectors order.
            ConnectionCollection c = new ConnectionCollection();
            FunctionBlockConnection con;

            FunctionBlockConnector output = null;

            // The Connectors order decides which input is loaded and which are ANDed; with A and C
            // wired, A is loaded and C is ANDed.
            foreach (Connector connector in Connectors)
            {               
                if ((connector as FunctionBlockConnector).ConnectorType == ConnectorType.Input)
                {
                    // Unwired inputs are skipped rather than treated as false, so the result is
                    // the AND of the wired inputs alone.
                    if (connector.Connections.Count != 0)
                    {
                        // Only the first connection of each input is used; any further connections
                        // on that input are ignored.
                        c.Add(connector.Connections[0]);
                    }
                } 
                else
                {
                    // Every non-input connector overwrites output, so the last one in the list
                    // wins; with the connectors Init creates, that is Out.
                    output = (connector as FunctionBlockConnector);
                }
            }


            for (int i = 0; i < c.Count; i++)
            {
                // The first collected connection starts the working bit with a load; each later
                // one is ANDed into it. For example, with inputs A, B and D wired, the sequence is
                // LOAD A, AND B, AND D.
                if (i == 0)
                {
                    con = c[0] as FunctionBlockConnection;
                    pri = new LogicPrimitive();
                    // Each primitive takes argument 0 as the source register address and argument
                    // 1 as the bit position within it.
                    pri.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_TMP_BIT"];
                    pri.Arguments[0] = con.RegisterAddress;
                    pri.Arguments[1] = con.BitPosition;
                    l.Add(pri);
                }
                else
                {
                    con = c[i] as FunctionBlockConnection;
                    pri = new LogicPrimitive();
                    pri.Schema = LogicHelper.LogicPrimitiveSchemas["AND_TMP_BIT"];
                    pri.Arguments[0] = con.RegisterAddress;
                    pri.Arguments[1] = con.BitPosition;
                    l.Add(pri);
                }
            }

            // With no wired inputs, the list stays empty and no store is emitted, so the output
            // connections are left unwritten.
            if (c.Count == 0)
            {
                return l;
            }

            // One store per output connection writes the working bit to that connection's register
            // and bit; three wires from Out give three SET primitives.
            foreach (Connection cnn in output.Connections)
            {
                con = cnn as FunctionBlockConnection;
                pri = new LogicPrimitive();
                pri.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                pri.Arguments[0] = con.RegisterAddress;
                pri.Arguments[1] = con.BitPosition;
                l.Add(pri);
            }

            // Total length is the number of wired inputs plus the number of output connections;
            // for example, 2 inputs and 1 output connection give 3 primitives.
            return l;
        }
    }

    /// <summary>
    /// NAND block: same connectors, keys and serialization layout as AND, but it has no GetCode
    /// override here, so code generation falls to the base class.
    /// </summary>
    [Serializable]
    [NetronGraphShape("NAND", "FDB82DF4-7F3C-438d-BB98-198E624542E8", "Logic", "Zallanex.FunctionBlock.Libraries.LogicNandFB", "Logical NAND",true)]
    [Description("nAND")]
    public class LogicNandFB : FunctionBlockUIBase
    {
        /// <summary>
        /// Holds the NAND icon; like the AND icon, it is not serialized and is set on both
        /// construction paths.
        /// </summary>
        private Bitmap bitmapInternal;
        private FunctionBlockConnector InputA;
        private FunctionBlockConnector InputB;
        private FunctionBlockConnector InputC;
        private FunctionBlockConnector InputD;
        private FunctionBlockConnector OutputValue;

        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NAND Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        public LogicNandFB()
            : base()
        {
        }
        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NAND Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        protected LogicNandFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Restores title and icon, then reads the five connectors under the same keys the AND
            // block uses.
            SubTitle = "Logic NAND";
            bitmapInternal = new Bitmap(GetType(), "Resources.Nand.bmp");

            InputA = (FunctionBlockConnector)info.GetValue("InputA", typeof(FunctionBlockConnector));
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
            // base.Init is used so the connectors just restored are not replaced with new ones.
            base.Init();
        }
        //----------------------------------------------
        //Description:	GetObjectData（）
        //				    Resave LOGIC NAND Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same five keys that the serialization constructor reads back.
            base.GetObjectData(info, context);
            info.AddValue("InputA", InputA, typeof(FunctionBlockConnector));
            info.AddValue("InputB", InputB, typeof(FunctionBlockConnector));
            info.AddValue("InputC", InputC, typeof(FunctionBlockConnector));
            info.AddValue("InputD", InputD, typeof(FunctionBlockConnector));
            info.AddValue("outputvalue", OutputValue, typeof(FunctionBlockConnector));
        }
        //----------------------------------------------
        //Description:	Init（）
        //				    Init LOGIC NAND Block
        //Data:				2018-06-30
        //---------------------------------------------
        protected override void Init()
        {
            // New NAND blocks get four Bool inputs, A to D, and a Bool output, Out, as the AND
            // block does.
            SubTitle = "Logic NAND";
            bitmapInternal = new Bitmap(GetType(), "Resources.Nand.bmp");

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
        //----------------------------------------------
        //Description:	Paint（）
        //				    Paint LOGIC NAND Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void Paint(Graphics g)
        {
            // Skips all drawing while the block is hidden.
            if (!IsVisible)
                return;
            base.Paint(g);
            // The icon is overlaid at the same 30, 32 offset used by the other blocks.
            g.DrawImage(bitmapInternal, Rectangle.X + 30, Rectangle.Y + 32);
        }
        //----------------------------------------------
        //Description:	GetThumbnail（）
        //				    Get LOGIC NAND Block
        //				    Image
        //Data:				2018-06-30
        //---------------------------------------------
        public override Bitmap GetThumbnail()
        {
            // Each call loads a fresh copy of the NAND icon.
            return new Bitmap(GetType(), "Resources.Nand.bmp");
        }
    }

    /// <summary>
    /// NOR block: same connector layout and serialization keys as AND and NAND, also without a
    /// GetCode override here.
    /// </summary>
    [Serializable]
    [NetronGraphShape("NOR", "09A4417A-2567-4345-80A6-5EB23F5A8886", "Logic", "Zallanex.FunctionBlock.Libraries.LogicNorFB", "Logical AND",true)]
    [Description("NOR")]
    public class LogicNorFB : FunctionBlockUIBase
    {
        private Bitmap bitmapInternal;
        private FunctionBlockConnector InputA;
        private FunctionBlockConnector InputB;
        private FunctionBlockConnector InputC;
        private FunctionBlockConnector InputD;
        private FunctionBlockConnector OutputValue;

        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NOR Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        public LogicNorFB()
            : base()
        {
        }
        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NOR Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        protected LogicNorFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Title and icon are not serialized and are set again on load.
            SubTitle = "Logic NOR";
            bitmapInternal = new Bitmap(GetType(), "Resources.Nor.bmp");

            InputA = (FunctionBlockConnector)info.GetValue("InputA", typeof(FunctionBlockConnector));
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
            // base.Init keeps the restored connectors instead of building new ones through the
            // override.
            base.Init();
        }
        //----------------------------------------------
        //Description:	GetObjectData（）
        //				    Resave LOGIC NOR Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Keys must stay in step with the serialization constructor above, including
            // "outputvalue".
            base.GetObjectData(info, context);
            info.AddValue("InputA", InputA, typeof(FunctionBlockConnector));
            info.AddValue("InputB", InputB, typeof(FunctionBlockConnector));
            info.AddValue("InputC", InputC, typeof(FunctionBlockConnector));
            info.AddValue("InputD", InputD, typeof(FunctionBlockConnector));
            info.AddValue("outputvalue", OutputValue, typeof(FunctionBlockConnector));
        }
        //----------------------------------------------
        //Description:	Init（）
        //				    Init LOGIC NOR Block
        //Data:				2018-06-30
        //---------------------------------------------
        protected override void Init()
        {
            // Builds a new NOR block with inputs A to D and output Out.
            SubTitle = "Logic NOR";
            bitmapInternal = new Bitmap(GetType(), "Resources.Nor.bmp");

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
        //----------------------------------------------
        //Description:	Paint（）
        //				    Paint LOGIC NOR Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void Paint(Graphics g)
        {
            if (!IsVisible)
                return;
            base.Paint(g);
            // Draws the NOR icon on top of the base shape at the shared offset.
            g.DrawImage(bitmapInternal, Rectangle.X + 30, Rectangle.Y + 32);
        }
        //----------------------------------------------
        //Description:	GetThumbnail（）
        //				    Get LOGIC NOR Block
        //				    Image
        //Data:				2018-06-30
        //---------------------------------------------
        public override Bitmap GetThumbnail()
        {
            // Returns a new Bitmap loaded from "Resources.Nor.bmp".
            return new Bitmap(GetType(), "Resources.Nor.bmp");
        }
    }
}
