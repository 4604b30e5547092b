// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): the caret of a SyntaxBoxControl,
// its row and column, and the Change event raised when the user moves it.
using System;
using Puzzle.SourceCode;

namespace Puzzle.Windows.Forms
{
    public class Caret
    {
        private readonly SyntaxBoxControl box;
        private int lastIndex;

        public event EventHandler Change;

        internal Caret(SyntaxBoxControl box)
        {
            this.box = box;
        }

        public TextPoint Position
        {
            get { return box.PointOf(box.SelectionStart); }
        }

        /// <summary>Moves to the end of the text, selecting up to it when select is set.</summary>
        public void MoveAbsoluteEnd(bool select)
        {
            int start = box.SelectionStart;
            box.Select(select ? start : box.TextLength, select ? box.TextLength - start : 0);
            box.ScrollToCaret();
            Moved();
        }

        /// <summary>Raises Change when the caret stands elsewhere than when this was last called.</summary>
        internal void Moved()
        {
            if (box.SelectionStart != lastIndex)
            {
                lastIndex = box.SelectionStart;
                if (Change != null)
                {
                    Change(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Takes the caret's place without raising Change, after the control itself moved it.</summary>
        internal void Placed()
        {
            lastIndex = box.SelectionStart;
        }
    }
}
