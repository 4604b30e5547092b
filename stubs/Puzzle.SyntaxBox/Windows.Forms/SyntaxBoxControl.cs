// Stand-in for the Puzzle SyntaxBox editor library (no package serves it): an editable multi-line text box
// that shows a SyntaxDocument and keeps it in step with what the user types, with its caret, a highlight of
// the active line (the line is selected), and an autocomplete list that puts the chosen word at the caret.
// It colours no syntax.
using System;
using System.Drawing;
using System.Windows.Forms;
using Puzzle.SourceCode;

namespace Puzzle.Windows.Forms
{
    public class SyntaxBoxControl : TextBox
    {
        private readonly ListBox autoList = new ListBox();
        private readonly Caret caret;
        private SyntaxDocument document;
        private bool showingDocument;
        private bool highLightActiveLine;

        public SyntaxBoxControl()
        {
            Multiline = true;
            AcceptsTab = true;
            WordWrap = false;
            HideSelection = false;
            caret = new Caret(this);
            autoList.Visible = false;
            autoList.Size = new Size(160, 120);
            autoList.KeyDown += AutoList_KeyDown;
            autoList.DoubleClick += delegate { CommitAutoList(); };
            Controls.Add(autoList);
            AutoListIcons = new ImageList();
            Document = new SyntaxDocument();
        }

        public SyntaxDocument Document
        {
            get { return document; }
            set
            {
                if (document != null)
                {
                    document.Changed -= Document_Changed;
                }
                document = value;
                document.Changed += Document_Changed;
                ShowDocument();
            }
        }

        public Caret Caret
        {
            get { return caret; }
        }

        /// <summary>Kept for the callers: pasted text is taken as typed text, and no parse is run.</summary>
        public bool ParseOnPaste { get; set; }

        public Color HighLightedLineColor { get; set; }

        public bool HighLightActiveLine
        {
            get { return highLightActiveLine; }
            set
            {
                highLightActiveLine = value;
                TextPoint position = caret.Position;
                int start = IndexOf(position.Y, 0);
                Select(start, value ? document.Lines[position.Y].Length : 0);
                caret.Placed();
            }
        }

        public bool AutoListAutoSelect { get; set; }

        public ImageList AutoListIcons { get; private set; }

        public TextPoint AutoListPosition { get; set; }

        public bool AutoListVisible
        {
            get { return autoList.Visible; }
            set
            {
                if (value)
                {
                    TextPoint at = AutoListPosition ?? caret.Position;
                    Point location = GetPositionFromCharIndex(IndexOf(at.Y, at.X));
                    autoList.Location = new Point(location.X, location.Y + Font.Height);
                    if (AutoListAutoSelect)
                    {
                        int found = autoList.FindString(WordBeforeCaret());
                        autoList.SelectedIndex = found >= 0 ? found : (autoList.Items.Count > 0 ? 0 : -1);
                    }
                    autoList.Visible = true;
                    autoList.BringToFront();
                    autoList.Focus();
                }
                else
                {
                    autoList.Visible = false;
                    Focus();
                }
            }
        }

        public void AutoListBeginLoad()
        {
            autoList.BeginUpdate();
        }

        public void AutoListEndLoad()
        {
            autoList.EndUpdate();
        }

        public void AutoListClear()
        {
            autoList.Items.Clear();
        }

        /// <summary>Adds a word to the list; the stand-in shows the words without their icons.</summary>
        public void AutoListAdd(string text, int imageIndex)
        {
            autoList.Items.Add(text);
        }

        /// <summary>Puts the caret at the start of the row, counted from zero.</summary>
        public void GotoLine(int row)
        {
            row = Math.Max(0, Math.Min(row, document.Lines.Length - 1));
            Select(IndexOf(row, 0), 0);
            ScrollToCaret();
            caret.Placed();
        }

        /// <summary>Deletes the selection, or else the character after the caret.</summary>
        public void Delete()
        {
            if (SelectionLength == 0 && SelectionStart < TextLength)
            {
                SelectionLength = 1;
            }
            SelectedText = string.Empty;
        }

        internal TextPoint PointOf(int index)
        {
            string[] lines = document.Lines;
            int row = 0;
            int lineStart = 0;
            while (row < lines.Length - 1 && lineStart + lines[row].Length + Environment.NewLine.Length <= index)
            {
                lineStart += lines[row].Length + Environment.NewLine.Length;
                row++;
            }
            return new TextPoint(Math.Min(index - lineStart, lines[row].Length), row);
        }

        private int IndexOf(int row, int column)
        {
            string[] lines = document.Lines;
            int index = 0;
            for (int i = 0; i < row && i < lines.Length; i++)
            {
                index += lines[i].Length + Environment.NewLine.Length;
            }
            return Math.Min(index + column, TextLength);
        }

        private void ShowDocument()
        {
            showingDocument = true;
            Text = document.Text;
            showingDocument = false;
        }

        private void Document_Changed(object sender, EventArgs e)
        {
            ShowDocument();
        }

        protected override void OnTextChanged(EventArgs e)
        {
            if (!showingDocument)
            {
                document.SetText(Text);
                if (Text != document.Text)
                {
                    // A line ended otherwise than the document ends its rows is shown again as a row of its own.
                    int index = SelectionStart;
                    ShowDocument();
                    Select(Math.Min(index, TextLength), 0);
                }
                caret.Moved();
            }
            base.OnTextChanged(e);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // A key that edits the text ends the highlight, so that it does not replace the highlighted line.
            if (highLightActiveLine && !e.Control && !e.Alt)
            {
                highLightActiveLine = false;
                Select(SelectionStart, 0);
            }
            base.OnKeyDown(e);
            // A key that a handler took, such as Ctrl+Space for the list, types nothing.
            e.SuppressKeyPress = e.Handled;
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            caret.Moved();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            caret.Moved();
        }

        private string WordBeforeCaret()
        {
            int start = SelectionStart;
            while (start > 0 && (char.IsLetterOrDigit(Text[start - 1]) || Text[start - 1] == '_'))
            {
                start--;
            }
            return Text.Substring(start, SelectionStart - start);
        }

        private void CommitAutoList()
        {
            if (autoList.SelectedItem != null)
            {
                int length = WordBeforeCaret().Length;
                Select(SelectionStart - length, length);
                SelectedText = autoList.SelectedItem.ToString();
            }
            AutoListVisible = false;
        }

        private void AutoList_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Tab)
            {
                CommitAutoList();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Escape)
            {
                AutoListVisible = false;
                e.Handled = true;
            }
        }
    }
}
