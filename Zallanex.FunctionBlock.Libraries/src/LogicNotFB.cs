/*
 * Defines a Logical NOT block with one Bool input, A, and one Bool output, Out, for the Netron
 * graph editor. Init builds the two connectors for a new block, and the serialization constructor
 * restores them under the keys "input" and "output" that GetObjectData writes. Paint draws the
 * base shape with the NOT icon on top. GetCode emits an inverted load of the input, or a
 * constant-bit load when the input is unwired, followed by one store per output connection.
 */
using System;
using Netron.GraphLib;
using System.Drawing;
using Netron.GraphLib.Interfaces;
using System.ComponentModel;
using Netron.GraphLib.Attributes;
using System.Runtime.Serialization;
using Zallanex.FunctionBlock.Core;
using TeSysTCustomLogic.LogicFunctions;

namespace Zallanex.FunctionBlock.Libraries
{
    //----------------------------------------------
    //Description:	declaration（）
    //				  Zallanex LOGIC NOT Block
    //---------------------------------------------
    [Serializable]
    [NetronGraphShape("NOT", "D134B9D5-AADF-4817-8778-1F15182B10AB", "Logic", "Zallanex.FunctionBlock.Libraries.LogicNotFB", "Logical NOT")]
    [Description("Logical NOT")]
    public class LogicNotFB : FunctionBlockUIBase
    {
        /// <summary>
        /// NOT icon; it is not serialized, so both construction paths load it.
        /// </summary>
        private Bitmap bmp1;
        private FunctionBlockConnector input;
        private FunctionBlockConnector output;

        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NOT Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        public LogicNotFB()
            : base()
        {
        }
        //----------------------------------------------
        //Description:	Constructor（）
        //				    Zallanex LOGIC NOT Block Constructor
        //Data:				2018-06-30
        //---------------------------------------------
        protected LogicNotFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            bmp1 = new Bitmap(GetType(), "Resources.Not.bmp");
            SubTitle = "Logic NOT";
            // The keys "input" and "output" must match GetObjectData; each restored connector is
            // pointed back at this block and added to Connectors.
            input = (FunctionBlockConnector)info.GetValue("input", typeof(FunctionBlockConnector));
            input.BelongsTo = this;
            Connectors.Add(input);
            output = (FunctionBlockConnector)info.GetValue("output", typeof(FunctionBlockConnector));
            output.BelongsTo = this;
            Connectors.Add(output);
            // base.Init is used instead of the override, which would create and add a second pair
            // of connectors.
            base.Init();
        }
        //----------------------------------------------
        //Description:	GetObjectData（）
        //				    Resave LOGIC NOT Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Saves only the two connectors; the icon and title are rebuilt on load.
            info.AddValue("input", input, typeof(FunctionBlockConnector));
            info.AddValue("output", output, typeof(FunctionBlockConnector));
        }
        //----------------------------------------------
        //Description:	Init（）
        //				    Init LOGIC NOT Block
        //Data:				2018-06-30
        //---------------------------------------------
        protected override void Init()
        {
            // Sets up a new block with one Bool input labelled "A" and one Bool output labelled
            // "Out".
            bmp1 = new Bitmap(GetType(), "Resources.Not.bmp");
            SubTitle = "Logic NOT";
            input = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "A");
            Connectors.Add(input);
            output = new FunctionBlockConnector(this, ConnectorType.Output, DataType.Bool, "Out");
            Connectors.Add(output);
            base.Init();
        }
        //----------------------------------------------
        //Description:	Paint（）
        //				    Paint LOGIC NOT Block
        //Data:				2018-06-30
        //---------------------------------------------
        public override void Paint(Graphics g)
        {
            // Hidden blocks draw nothing.
            if (!IsVisible)
                return;
            
            base.Paint(g);
            // The icon is drawn after the base shape, offset 30, 32 from the block's corner.
            g.DrawImage(bmp1, Rectangle.X + 30, Rectangle.Y + 32);
        }
        //----------------------------------------------
        //Description:	GetThumbnail（）
        //				    Get LOGIC NOT Block
        //				    Image
        //Data:				2018-06-30
        //---------------------------------------------
        public override Bitmap GetThumbnail()
        {
            // Returns a new copy of the icon on each call.
            return new Bitmap(GetType(), "Resources.Not.bmp");
        }
        //----------------------------------------------
        //Description:	GetCode（）
        //				  Conversion LOGIC NOT Block
        //				  To Machine Code
        //Data:				2018-06-30
        //---------------------------------------------
        public override LogicPrimitiveList GetCode()
        {
            // Always emits exactly one load, then one SET per output connection; for example, a
            // wired input with two output connections gives 3 primitives.
            LogicPrimitiveList l = new LogicPrimitiveList();
            LogicPrimitive pri = new LogicPrimitive();

            FunctionBlockConnection con;

            // Only the first connection on the input is read, through the inverting load.
            if (input.Connections.Count != 0)
            {
                con = input.Connections[0] as FunctionBlockConnection;
                pri.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_NOT_TMP_BIT"];
                pri.Arguments[0] = con.RegisterAddress;
                pri.Arguments[1] = con.BitPosition;
                l.Add(pri);
            } 
            else
            {
                // With the input unwired, a constant-bit load is used instead with argument 1 set
                // to 0, so, unlike the AND block, stores to the outputs are still emitted.
                // Argument 0 is left unset.
                pri.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
                pri.Arguments[1] = 0;
                l.Add(pri);
            }

            // Each output connection gets its own store of the working bit, to that connection's
            // register address and bit position.
            foreach (Connection cnn in output.Connections)
            {
                con = cnn as FunctionBlockConnection;
                pri = new LogicPrimitive();
                pri.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
                pri.Arguments[0] = con.RegisterAddress;
                pri.Arguments[1] = con.BitPosition;
                l.Add(pri);
            }

            return l;
        }
    }
}
