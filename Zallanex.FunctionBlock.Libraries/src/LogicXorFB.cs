/*
 * A diagram shape for a two-input Boolean XOR: it creates or restores Bool inputs A and B and a
 * Bool output, and draws an embedded bitmap. New shapes get their connectors from Init, loaded
 * shapes from the serialization constructor. Both add them in the same order and then call
 * base.Init. Unlike the OR block, this class overrides no GetCode, so whatever code it produces
 * comes from FunctionBlockUIBase.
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
    /// LogicXorFB
    /// </summary>.
    [Serializable]
    [Description("XOR")]
    [NetronGraphShape("XOR", "877E5D02-F56A-4606-AFE8-91BEB94A7694", "Logic", "Zallanex.FunctionBlock.Libraries.LogicXorFB", "Logical XOR", true)]
    public class LogicXorFB : FunctionBlockUIBase
    {
        #region Member Variable(s)
        /// <summary>
        /// store the bitmap image.
        /// </summary>
        private Bitmap bitmapInternal;
        /// <summary>
        /// InputA
        /// </summary>
        private FunctionBlockConnector InputA;
        /// <summary>
        /// InputB
        /// </summary>
        private FunctionBlockConnector InputB;

        /// <summary>
        /// OutputValue
        /// </summary>
        private FunctionBlockConnector OutputValue;
        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicXorFB"/> class.
        /// </summary>
        public LogicXorFB()
            : base()
        {

        }

        /// <summary>
        /// Restores a saved shape. The keys must match GetObjectData exactly, including the
        /// lower-case "outputvalue".
        /// </summary>
        protected LogicXorFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = "Logic XOR";
            // The bitmap is loaded from an embedded resource qualified by this type's namespace.
            bitmapInternal = new Bitmap(GetType(), "Resources.Xor.bmp");

            InputA = (FunctionBlockConnector)info.GetValue("InputA", typeof(FunctionBlockConnector));
            InputA.BelongsTo = this;
            Connectors.Add(InputA);

            InputB = (FunctionBlockConnector)info.GetValue("InputB", typeof(FunctionBlockConnector));
            InputB.BelongsTo = this;
            Connectors.Add(InputB); 

            // Connectors are added in the order A, B, output, the same order Init uses, and each
            // is re-owned by this shape.
            OutputValue = (FunctionBlockConnector)info.GetValue("outputvalue", typeof(FunctionBlockConnector));
            OutputValue.BelongsTo = this;
            Connectors.Add(OutputValue);

            // base.Init runs only after all three connectors are in place.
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
            // The base data is written first, then the three connectors under the keys the
            // constructor reads.
            base.GetObjectData(info, context);
            info.AddValue("InputA", InputA, typeof(FunctionBlockConnector));
            info.AddValue("InputB", InputB, typeof(FunctionBlockConnector));           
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
            // Builds a fresh shape with Bool inputs A and B and a Bool output, calling base.Init
            // last.
            this.SubTitle = "Logic XOR";
            bitmapInternal = new Bitmap(GetType(), "Resources.Xor.bmp");

            InputA = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "A");
            Connectors.Add(InputA);

            InputB = new FunctionBlockConnector(this, ConnectorType.Input, DataType.Bool, "B");
            Connectors.Add(InputB);
 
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
            // A hidden shape skips all drawing.
            if (!IsVisible) return;

            base.Paint(g);

            // The XOR bitmap is drawn on top of the base rendering at offset 30,32 from the
            // shape's corner.
            g.DrawImage(bitmapInternal, (Rectangle.X + 30), (Rectangle.Y + 32));
        }

        #endregion


        /// <summary>
        /// Returns the shape thumbnail.
        /// </summary>
        /// <returns>Bitmap</returns>
        public override Bitmap GetThumbnail()
        {
            // A new Bitmap is returned on each call rather than the cached one used by Paint.
            return new Bitmap(GetType(), "Resources.Xor.bmp");
        }
    }
}
