/*
 * Defines a diagram block that holds free comment text. The text is saved and restored under the
 * key Comments, offered for editing in the property grid, and drawn inside the block on every
 * Paint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;

namespace Zallanex.FunctionBlock.Core
{
    /// <summary>
    /// A comment on the diagram: a block that shows its "Comments" text and gives no code.
    /// </summary>
    [Serializable]
    [Description("Comments")]
    [NetronGraphShape("Comments", "{0D5B8C71-6E2A-4F36-9C41-2B7A7D1E5F10}", "Basic shapes", "Zallanex.FunctionBlock.Core.FunctionBlockComments", "Comment on the diagram.")]
    public class FunctionBlockComments : FunctionBlockUIBase
    {
        public FunctionBlockComments()
            : base()
        {
            SubTitle = "Comments";
        }

        protected FunctionBlockComments(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            SubTitle = "Comments";
            // GetString throws a SerializationException when the stream holds no Comments entry,
            // so this key must match the one that GetObjectData writes.
            Comments = info.GetString("Comments");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            info.AddValue("Comments", Comments);
        }

        public override void AddProperties()
        {
            base.AddProperties();
            Bag.Properties.Add(new PropertySpec("Comments", typeof(string), "General", "Comment text"));
        }

        public override void Paint(Graphics g)
        {
            base.Paint(g);
            // The text area keeps a 5-unit margin left and right, starts 24 below the top and ends
            // 4 above the bottom: a 100 by 60 block at (10, 10) draws into a 90 by 32 area
            // starting at (15, 34).
            g.DrawString(Comments, Font, TextBrush, new RectangleF(X + 5, Y + 24, Width - 10, Height - 28));
        }
    }
}
