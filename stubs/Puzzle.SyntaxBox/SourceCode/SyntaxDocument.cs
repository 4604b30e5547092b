// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): the rows of text that an editor
// shows, with the flag that tells whether they changed since it was last cleared.
using System;
using System.Collections.Generic;

namespace Puzzle.SourceCode
{
    public class SyntaxDocument
    {
        private List<string> rows = new List<string> { string.Empty };
        private bool modified;

        public event EventHandler ModifiedChanged;

        /// <summary>Raised when the rows change through the document, so that its editor shows them.</summary>
        internal event EventHandler Changed;

        public SyntaxDocument()
        {
            Parser = new Parser();
        }

        public Parser Parser { get; private set; }

        /// <summary>Set once the rows were rebuilt; the stand-in lays rows out as they change.</summary>
        public bool NeedResetRows { get; set; }

        public string[] Lines
        {
            get { return rows.ToArray(); }
        }

        public bool Modified
        {
            get { return modified; }
            set
            {
                if (modified != value)
                {
                    modified = value;
                    if (ModifiedChanged != null)
                    {
                        ModifiedChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        internal string Text
        {
            get { return string.Join(Environment.NewLine, rows.ToArray()); }
        }

        /// <summary>Takes the text that the editor holds after the user changed it.</summary>
        internal void SetText(string text)
        {
            rows = new List<string>(text.Replace("\r\n", "\n").Split('\n'));
            Modified = true;
        }

        public void Clear()
        {
            rows = new List<string> { string.Empty };
            OnChanged();
        }

        /// <summary>Inserts the text as a new row at the given row index. The stand-in keeps no undo.</summary>
        public void Insert(string text, int index, bool storeUndo)
        {
            rows.Insert(Math.Min(Math.Max(index, 0), rows.Count), text);
            OnChanged();
        }

        private void OnChanged()
        {
            Modified = true;
            if (Changed != null)
            {
                Changed(this, EventArgs.Empty);
            }
        }
    }
}
