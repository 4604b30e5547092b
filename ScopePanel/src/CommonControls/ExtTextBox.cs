/*
 * Provides a Windows Forms control that edits a 16- or 32-bit integer as binary digits spread over
 * four or eight TextBox blocks of four characters each. The Text property converts between a
 * decimal string and those digits: the getter joins the visible blocks and parses them in base 2,
 * and the setter writes the low bits of a parsed int into the blocks. Key handling is split
 * between two places. Block_KeyPress overwrites the digit under the caret and jumps to the next
 * block at the end of one. ProcessCmdKey filters keys and moves between blocks on the arrow and
 * backspace keys. Both act on TxtIndex, which Block_Enter sets from the focused block's Tag and
 * which is used as a key into SortedTextList. IsLoading keeps TextValueChanged quiet while
 * ResetTextBoxValues rewrites the blocks.
 */
using System;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;

namespace ScopePanel.CommonControls
{

    public class ExtTextBox : UserControl
    {
        /// <summary>
        /// Block that last raised KeyPress, Leave or Enter; each of those handlers overwrites it
        /// with its sender.
        /// </summary>
        TextBox txtBlock;
        /// <summary>
        /// Position of the block that last received focus, set from its Tag by Block_Enter and
        /// moved by the key handlers; it is used as a key into SortedTextList, so it must be a key
        /// present for the current TextBoxType or the indexer throws.
        /// </summary>
        int TxtIndex;
        /// <summary>
        /// While true, Block_TextChanged does not raise TextValueChanged.
        /// </summary>
        private bool isLoading;
        private TextBox txtBlock4;
        private TextBox txtBlock3;
        private TextBox txtBlock2;
        private TextBox txtBlock1;
        private TextBox txtBlock5;
        private TextBox txtBlock6;
        private TextBox txtBlock7;
        private TextBox txtBlock8;
        /// <summary>
        /// Key codes are held as IntPtr so ProcessCmdKey can compare them directly with
        /// Message.WParam; Init fills both lists.
        /// </summary>
        private readonly List<IntPtr> alphaList = new List<IntPtr>();
        private readonly List<IntPtr> numericList = new List<IntPtr>();
        /// <summary>
        /// Maps block position to block for the current type only: four entries for Byte16, eight
        /// for Byte32.
        /// </summary>
        private readonly SortedList<int, TextBox> SortedTextList = new SortedList<int, TextBox>();
        /// <summary>
        /// Number of active blocks; the key handlers only move TxtIndex forward while it is below
        /// BlockLength - 1.
        /// </summary>
        private int BlockLength = 4;
        private TextBoxType textBoxType = TextBoxType.Byte16;
        private System.ComponentModel.IContainer components = null;

        public ExtTextBox()
        {
            // The order matters: the blocks must exist before Init tags them, and LoadTextBoxType
            // must be called here because the field already holds Byte16, so the TextBoxType
            // setter would skip the reload for that value.
            InitializeComponent();
            Init();
            LoadTextBoxType();
        }

        private void Init()
        {
            // Each Tag holds the block's position, which Block_Enter parses into TxtIndex.
            txtBlock1.Tag = 0;
            txtBlock2.Tag = 1;
            txtBlock3.Tag = 2;
            txtBlock4.Tag = 3;
            txtBlock5.Tag = 4;
            txtBlock6.Tag = 5;
            txtBlock7.Tag = 6;
            txtBlock8.Tag = 7;


            // numericList gets codes 50 to 57; codes 48 and 49 are kept out of both lists below,
            // so they pass the list checks in ProcessCmdKey.
            for (int i = 50; i < 58; i++)
            {
                this.numericList.Add(new IntPtr(i));
            }

            // These codes are collected only to keep them out of alphaList, so ProcessCmdKey's
            // list checks never block them.
            List<int> numPadKeyCodes = new List<int>();
            for (int i = 96; i < 106; i++)
            {
                numPadKeyCodes.Add(i);
            }

            // Every code from 32 to 126 goes into alphaList except the ones kept in numericList,
            // 96 to 105, and the five listed below. ProcessCmdKey swallows these codes unless
            // Ctrl or Alt is held or the key is a function key.
            for (int i = 32; i < 127; i++)
            {
                if (numericList.Contains(new IntPtr(i)))
                {
                    continue;
                }
                if (numPadKeyCodes.Contains(i))
                {
                    continue;
                }
                if (i == 48 || i == 49 || i == 37 || i == 39 || i == 46)
                {
                    continue;
                }

                this.alphaList.Add(new IntPtr(i));
            }
        }

        private void LoadTextBoxType()
        {
            // ResetTextBoxValues sets IsLoading back to false when it returns, so the flag is
            // already false for the rest of this method.
            this.IsLoading = true;

            // Cleared before refilling because SortedList.Add throws on a duplicate key.
            this.SortedTextList.Clear();
            // Every block is reset to 0000, so a type switch loses the old digits; the TextBoxType
            // setter writes the value back afterwards.
            ResetTextBoxValues();

            switch (this.TextBoxType)
            {
                // Byte16 uses the first four blocks; blocks 5 to 8 are hidden but keep their text,
                // which the Text getter ignores in this mode.
                case TextBoxType.Byte16:
                    txtBlock2.Visible = true;
                    txtBlock3.Visible = true;
                    txtBlock4.Visible = true;
                    txtBlock5.Visible = false;
                    txtBlock6.Visible = false;
                    txtBlock7.Visible = false;
                    txtBlock8.Visible = false;


                    SortedTextList.Add(0, txtBlock1);
                    SortedTextList.Add(1, txtBlock2);
                    SortedTextList.Add(2, txtBlock3);
                    SortedTextList.Add(3, txtBlock4);
                    this.BlockLength = 4;
                    break;

                case TextBoxType.Byte32:
                    txtBlock2.Visible = true;
                    txtBlock3.Visible = true;
                    txtBlock4.Visible = true;
                    txtBlock5.Visible = true;
                    txtBlock6.Visible = true;
                    txtBlock7.Visible = true;
                    txtBlock8.Visible = true;

                    SortedTextList.Add(0, txtBlock1);
                    SortedTextList.Add(1, txtBlock2);
                    SortedTextList.Add(2, txtBlock3);
                    SortedTextList.Add(3, txtBlock4);
                    SortedTextList.Add(4, txtBlock5);
                    SortedTextList.Add(5, txtBlock6);
                    SortedTextList.Add(6, txtBlock7);
                    SortedTextList.Add(7, txtBlock8);
                    this.BlockLength = 8;

                    break;
                // Any other type leaves SortedTextList empty and BlockLength unchanged.
                default:
                    break;
            }

            // Resizes the control to the width limits of the new type.
            RedrawControlSize();
            this.IsLoading = false;
        }


        /// <summary>
        /// Writes 0000 into all eight blocks with IsLoading set, so the TextChanged events raise
        /// nothing; it always leaves IsLoading false, even when the caller had set it to true.
        /// </summary>
        private void ResetTextBoxValues()
        {
            this.IsLoading = true;

            this.txtBlock1.Text = "0000";
            this.txtBlock2.Text = "0000";
            this.txtBlock3.Text = "0000";
            this.txtBlock4.Text = "0000";
            this.txtBlock5.Text = "0000";
            this.txtBlock6.Text = "0000";
            this.txtBlock7.Text = "0000";
            this.txtBlock8.Text = "0000";

            this.IsLoading = false;
        }

        /// <summary>
        /// Sets the same tags and fills the same key lists as Init; the lists are only appended to,
        /// so running both leaves duplicate codes, which does not change what the Contains checks
        /// find.
        /// </summary>
        private void ExtTextBox_Load(object sender, EventArgs e)
        {
            txtBlock1.Tag = 0;
            txtBlock2.Tag = 1;
            txtBlock3.Tag = 2;
            txtBlock4.Tag = 3;
            txtBlock5.Tag = 4;
            txtBlock6.Tag = 5;
            txtBlock7.Tag = 6;
            txtBlock8.Tag = 7;


            for (int i = 50; i < 58; i++)
            {
                this.numericList.Add(new IntPtr(i));
            }

            List<int> numPadKeyCodes = new List<int>();
            for (int i = 96; i < 106; i++)
            {
                numPadKeyCodes.Add(i);
            }

            for (int i = 32; i < 127; i++)
            {
                if (numericList.Contains(new IntPtr(i)))
                {
                    continue;
                }
                if (numPadKeyCodes.Contains(i))
                {
                    continue;
                }
                if (i == 48 || i == 49 || i == 37 || i == 39 || i == 46)
                {
                    continue;
                }

                this.alphaList.Add(new IntPtr(i));
            }
        }


        /// <summary>
        /// Every resize applies the size limits again; when RedrawControlSize sets Size itself,
        /// Resize is raised and this handler runs again until the size is within limits.
        /// </summary>
        private void ExtTextBox_Resize(object sender, EventArgs e)
        {
            RedrawControlSize();
        }

        /// <summary>
        /// Overwrite-mode entry of binary digits. Only digits whose char code is no greater than
        /// 49, that is '0' and '1', and backspace get past the first filter; backspace then fails
        /// TryParse and is marked handled, leaving its work to ProcessCmdKey.
        /// </summary>
        private void Block_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (char.IsDigit(e.KeyChar))
            {
                if (Convert.ToInt32(e.KeyChar) > 49)
                {
                    e.Handled = true;
                    return;
                }
            }
            else if (e.KeyChar != '\b')
            {
                e.Handled = true;
                return;
            }


            // The write goes to SortedTextList[TxtIndex], not to sender, so TxtIndex decides which
            // block changes.
            txtBlock = (TextBox)sender;
            int digit;
            int caretPosition = txtBlock.SelectionStart;

            bool isDigit = int.TryParse(e.KeyChar.ToString(), out digit);
            if (!isDigit)
            {
                e.Handled = true;
            }
            else
            {
                StringBuilder sb = new StringBuilder();
                // With the caret after the fourth digit, input moves to position 0 of the next
                // block; for example, typing 1 at the end of block 0 turns block 1 from 0000 into
                // 1000 with the caret at 1. In the last block the method returns without marking
                // the key handled.
                if (caretPosition == 4)
                {
                    if (TxtIndex < BlockLength - 1)
                    {
                        TxtIndex++;
                    }
                    else return;
                    caretPosition = 0;
                }

                // Starts from 0000 and copies the current text over the front, so a shorter text,
                // such as the 0 left by Block_Leave, is padded with zeros on the right before the
                // digit is placed; for example, 0000 with the caret at 2 and key 1 becomes 0010
                // with the caret at 3.
                char[] inputValues = { '0', '0', '0', '0' };
                char[] currentValues = SortedTextList[TxtIndex].Text.ToCharArray();
                if (currentValues.Length <= 4) Array.Copy(currentValues, inputValues, currentValues.Length);
                inputValues[caretPosition] = e.KeyChar;

                foreach (char c in inputValues)
                {
                    sb.Append(c.ToString());
                }

                SortedTextList[TxtIndex].Text = sb.ToString();
                SortedTextList[TxtIndex].SelectionStart = caretPosition + 1;
                // When the target is a different block, Focus raises its Enter, which sets
                // TxtIndex from the Tag to the same value.
                SortedTextList[TxtIndex].Focus();
            }
        }

        private void Block_Leave(object sender, EventArgs e)
        {
            txtBlock = (TextBox)sender;
            // An emptied block gets the text 0; Block_KeyPress pads it back to four characters
            // when a digit is next typed into it.
            if (txtBlock.Text.Length == 0)
            {
                txtBlock.Text = "0";
            }
        }


        private void Block_Enter(object sender, EventArgs e)
        {
            txtBlock = (TextBox)sender;
            // Tag must hold the position number set by Init, or int.Parse throws.
            TxtIndex = int.Parse(txtBlock.Tag.ToString());
        }


        /// <summary>
        /// Returning true swallows the key before any block sees it. The codes collected in
        /// alphaList and numericList are blocked at this level when pressed without Ctrl or Alt
        /// and when they are not function keys.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Strips the modifier flags so the key code can be tested against F1 to F24.
            Keys keyCode = keyData & Keys.KeyCode;
            bool plainKey = (keyData & (Keys.Control | Keys.Alt)) == Keys.None
                && !(keyCode >= Keys.F1 && keyCode <= Keys.F24);
            if (plainKey && alphaList.Contains(msg.WParam))
            {
                return true;
            }
            if (plainKey && numericList.Contains(msg.WParam))
            {
                return true;
            }

            // Left at the start of a block puts the caret at the end of the previous block and
            // focuses it; the key is reported as not handled here, and base.ProcessCmdKey is
            // skipped.
            if (msg.WParam == Constants.LEFT_KEY)
            {
                if (SortedTextList[TxtIndex].SelectionStart == 0 & TxtIndex > 0)
                {
                    SortedTextList[TxtIndex - 1].SelectionStart = 4;
                    SortedTextList[TxtIndex - 1].Focus();
                }
                return false;
            }

            // Right at the end of a block puts the caret at the start of the next block, if there
            // is one, and focuses it.
            if (msg.WParam == Constants.RIGHT_KEY)
            {
                if (SortedTextList[TxtIndex].SelectionStart == 4 & TxtIndex < BlockLength - 1)
                {
                    SortedTextList[TxtIndex + 1].SelectionStart = 0;
                    SortedTextList[TxtIndex + 1].Focus();
                }
                return false;
            }

            // Delete is swallowed every time, so no digit can be removed from a block.
            if (msg.WParam == Constants.DEL_KEY)
            {
                return true;
            }

            // Backspace never shortens a block. It sets the digit left of the caret to 0 and moves
            // the caret one place left, or only moves the caret if that digit is already 0. At
            // position 0 it first steps to the end of the previous block, and at position 0 of
            // block 0 it does nothing. For example, 1011 with the caret at 3 becomes 1001 with the
            // caret at 2.
            if (msg.WParam == Constants.BACK_KEY)
            {
                if (TxtIndex >= 0 & TxtIndex < BlockLength)
                {
                    if (SortedTextList[TxtIndex].SelectionStart == 0)
                    {
                        if (TxtIndex == 0) return true;
                        TxtIndex--;
                        SortedTextList[TxtIndex].SelectionStart = 4;
                    }

                    int selIndex = SortedTextList[TxtIndex].SelectionStart;
                    char[] textValues = SortedTextList[TxtIndex].Text.ToCharArray();
                    if (textValues[selIndex - 1] != '0')
                    {
                        textValues[selIndex - 1] = '0';
                        StringBuilder sb = new StringBuilder();
                        foreach (char c in textValues)
                        {
                            sb.Append(c.ToString());
                        }
                        SortedTextList[TxtIndex].Text = sb.ToString();
                        SortedTextList[TxtIndex].SelectionStart = selIndex - 1;
                        SortedTextList[TxtIndex].Focus();

                        return true;
                    }
                    else
                    {
                        SortedTextList[TxtIndex].SelectionStart = selIndex - 1;
                        SortedTextList[TxtIndex].Focus();

                        return true;
                    }
                }
            }

            // Keys not matched above, and backspace when TxtIndex is out of range, go to the base
            // handling.
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void Block_TextChanged(object sender, EventArgs e)
        {
            // The changed block, not this control, is passed as sender, once for each block whose
            // text changes; & evaluates both sides, neither of which has side effects.
            if ((this.TextValueChanged != null) & (!this.isLoading))
            {
                this.TextValueChanged(sender, e);
            }
        }

        /// <summary>
        /// Keeps the control within fixed sizes and splits its width over the blocks. A height
        /// outside 20 to 255 resets the size to 100 by 20. Each type branch sets the height to 20
        /// only when it corrects the width: Byte16 keeps the width from 135 to 254, and Byte32
        /// keeps it at 255 or more. Block widths use integer division, so Byte16 at 135 gives
        /// blocks of 33 and Byte32 at 255 gives blocks of 31; all eight blocks are sized, hidden
        /// ones included.
        /// </summary>
        private void RedrawControlSize()
        {
            int size;

            if ((this.Size.Height > 255) || (this.Size.Height < 20))
            {
                this.Size = new Size(100, 20);
            }

            size = 4;
            if (this.TextBoxType == TextBoxType.Byte16)
            {
                if ((this.Size.Width < 135) || (this.Size.Width >= 255))
                {
                    this.Size = new Size(135, 20);
                }
                size = 4;
            }
            else if (this.TextBoxType == TextBoxType.Byte32)
            {
                if (this.Size.Width < 255)
                {
                    this.Size = new Size(255, 20);
                }

                size = 8;
            }

            this.txtBlock1.Size = new Size(this.Size.Width / size, this.txtBlock1.Size.Height);
            this.txtBlock2.Size = new Size(this.Size.Width / size, this.txtBlock2.Size.Height);
            this.txtBlock3.Size = new Size(this.Size.Width / size, this.txtBlock3.Size.Height);
            this.txtBlock4.Size = new Size(this.Size.Width / size, this.txtBlock4.Size.Height);
            this.txtBlock5.Size = new Size(this.Size.Width / size, this.txtBlock5.Size.Height);
            this.txtBlock6.Size = new Size(this.Size.Width / size, this.txtBlock6.Size.Height);
            this.txtBlock7.Size = new Size(this.Size.Width / size, this.txtBlock7.Size.Height);
            this.txtBlock8.Size = new Size(this.Size.Width / size, this.txtBlock8.Size.Height);
        }
        #region Properties

        /// <summary>
        /// Changing the type carries the value across: the decimal Text is read, the blocks are
        /// rebuilt and zeroed, and the value is written back. Going to Byte16 keeps only the low 16
        /// bits, so 70000 in Byte32 reappears as 4464.
        /// </summary>
        [System.ComponentModel.Category("SoMove")]
        [System.ComponentModel.DefaultValue(TextBoxType.Byte16)]
        [System.ComponentModel.Description("Indicates whether the TextBox is of type Numeric, Byte16 or Byte32")]
        public TextBoxType TextBoxType
        {
            get
            {
                return this.textBoxType;
            }
            set
            {
                if (this.textBoxType != value)
                {
                    string val = this.Text;
                    this.textBoxType = value;
                    this.LoadTextBoxType();
                    this.Text = val;
                }
            }
        }

        public override string Text
        {
            get
            {
                // Reads the visible blocks as one base-2 number and returns it in decimal, so 0000
                // 0000 0000 0101 gives 5. In Byte32 a leading 1 gives a negative result, because
                // Convert.ToInt32 with base 2 reads 32 digits as two's complement. Any type other
                // than the two handled returns "0".
                string retVal = "";
                StringBuilder sb = new StringBuilder();
                switch (this.TextBoxType)
                {
                    case TextBoxType.Byte16:
                        {
                            sb.Append(this.txtBlock1.Text);
                            sb.Append(this.txtBlock2.Text);
                            sb.Append(this.txtBlock3.Text);
                            sb.Append(this.txtBlock4.Text);
                            retVal = sb.ToString();
                            break;
                        }
                    case TextBoxType.Byte32:
                        {
                            sb.Append(this.txtBlock1.Text);
                            sb.Append(this.txtBlock2.Text);
                            sb.Append(this.txtBlock3.Text);
                            sb.Append(this.txtBlock4.Text);
                            sb.Append(this.txtBlock5.Text);
                            sb.Append(this.txtBlock6.Text);
                            sb.Append(this.txtBlock7.Text);
                            sb.Append(this.txtBlock8.Text);
                            retVal = sb.ToString();
                            break;
                        }
                }

                if (string.IsNullOrEmpty(retVal)) return "0";
                else return Convert.ToInt32(retVal, 2).ToString();
            }
            set
            {
                // Empty or non-integer input is ignored and the blocks keep their digits.
                // Otherwise the four bytes of the int are read into a BitArray in which, on a
                // little-endian machine, index i is bit i of the value.
                string text = value;
                if (string.IsNullOrEmpty(text))
                {
                    return;
                }
                else
                {
                    int num;
                    bool isInteger = int.TryParse(text, out num);
                    if (!isInteger)
                    {
                        return;
                    }

                    BitArray ba = new BitArray(BitConverter.GetBytes(num));
                    StringBuilder sb = new StringBuilder();

                    switch (this.TextBoxType)
                    {
                        case TextBoxType.Byte16:
                            {
                                text = string.Empty;
                                // Starting at index 15 keeps only the low 16 bits, written most
                                // significant first; -1 becomes sixteen 1s, which the getter reads
                                // back as 65535.
                                for (int i = ba.Length - 17; i >= 0; i--)
                                {
                                    if (ba[i])
                                    {
                                        text += "1";
                                    }
                                    else
                                    {
                                        text += "0";
                                    }
                                }

                                char[] chars = text.ToCharArray();
                                // Every fourth character closes a block, so characters 0 to 3 go
                                // to block 1 and the most significant group lands in the leftmost
                                // block. These writes do not set IsLoading, so each block whose
                                // text changes raises TextValueChanged.
                                for (int i = 0; i < chars.Length; i++)
                                {
                                    sb.Append(chars[i]);
                                    switch (i)
                                    {
                                        case 3: this.txtBlock1.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 7: this.txtBlock2.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 11: this.txtBlock3.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 15: this.txtBlock4.Text = sb.ToString(); sb = new StringBuilder(); break;
                                    }
                                }

                                break;
                            }
                        case TextBoxType.Byte32:
                            {
                                text = string.Empty;
                                // All 32 bits are written, so -1 becomes thirty-two 1s, which the
                                // getter reads back as -1.
                                for (int i = ba.Length - 1; i >= 0; i--)
                                {
                                    if (ba[i])
                                    {
                                        text += "1";
                                    }
                                    else
                                    {
                                        text += "0";
                                    }
                                }

                                char[] chars = text.ToCharArray();
                                for (int i = 0; i < chars.Length; i++)
                                {
                                    sb.Append(chars[i]);
                                    switch (i)
                                    {
                                        case 3: this.txtBlock1.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 7: this.txtBlock2.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 11: this.txtBlock3.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 15: this.txtBlock4.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 19: this.txtBlock5.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 23: this.txtBlock6.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 27: this.txtBlock7.Text = sb.ToString(); sb = new StringBuilder(); break;
                                        case 31: this.txtBlock8.Text = sb.ToString(); sb = new StringBuilder(); break;
                                    }
                                }

                                break;
                            }

                    }

                }
            }
        }

        /// <summary>
        /// Public, so callers can also silence TextValueChanged; ResetTextBoxValues clears it
        /// regardless of who set it.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return this.isLoading;
            }
            set
            {
                this.isLoading = value;
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Raised from Block_TextChanged for each changed block unless IsLoading is set.
        /// </summary>
        public event EventHandler TextValueChanged;
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates eight borderless blocks of MaxLength 4 that share the same four handlers.
        /// ShortcutsEnabled is false, so text can't be pasted in past the key filters. The blocks
        /// are added in reverse order because docked controls are laid out in reverse z-order,
        /// which puts txtBlock1 at the left.
        /// </summary>
        private void InitializeComponent()
        {
            this.txtBlock4 = new TextBox();
            this.txtBlock3 = new TextBox();
            this.txtBlock2 = new TextBox();
            this.txtBlock1 = new TextBox();
            this.txtBlock5 = new TextBox();
            this.txtBlock6 = new TextBox();
            this.txtBlock7 = new TextBox();
            this.txtBlock8 = new TextBox();
            this.SuspendLayout();
            // 
            // txtBlock4
            // 
            this.txtBlock4.BorderStyle = BorderStyle.None;
            this.txtBlock4.Dock = DockStyle.Left;
            this.txtBlock4.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock4.Location = new Point(90, 0);
            this.txtBlock4.MaxLength = 4;
            this.txtBlock4.Name = "txtBlock4";
            this.txtBlock4.ShortcutsEnabled = false;
            this.txtBlock4.Size = new Size(30, 15);
            this.txtBlock4.TabIndex = 3;
            this.txtBlock4.Text = "0000";
            this.txtBlock4.TextAlign = HorizontalAlignment.Center;
            this.txtBlock4.WordWrap = false;
            this.txtBlock4.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock4.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock4.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock4.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock3
            // 
            this.txtBlock3.BorderStyle = BorderStyle.None;
            this.txtBlock3.Dock = DockStyle.Left;
            this.txtBlock3.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock3.Location = new Point(60, 0);
            this.txtBlock3.MaxLength = 4;
            this.txtBlock3.Name = "txtBlock3";
            this.txtBlock3.ShortcutsEnabled = false;
            this.txtBlock3.Size = new Size(30, 15);
            this.txtBlock3.TabIndex = 2;
            this.txtBlock3.Text = "0000";
            this.txtBlock3.TextAlign = HorizontalAlignment.Center;
            this.txtBlock3.WordWrap = false;
            this.txtBlock3.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock3.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock3.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock3.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock2
            // 
            this.txtBlock2.BorderStyle = BorderStyle.None;
            this.txtBlock2.Dock = DockStyle.Left;
            this.txtBlock2.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock2.Location = new Point(30, 0);
            this.txtBlock2.MaxLength = 4;
            this.txtBlock2.Name = "txtBlock2";
            this.txtBlock2.ShortcutsEnabled = false;
            this.txtBlock2.Size = new Size(30, 15);
            this.txtBlock2.TabIndex = 1;
            this.txtBlock2.Text = "0000";
            this.txtBlock2.TextAlign = HorizontalAlignment.Center;
            this.txtBlock2.WordWrap = false;
            this.txtBlock2.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock2.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock2.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock2.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock1
            // 
            this.txtBlock1.BorderStyle = BorderStyle.None;
            this.txtBlock1.Dock = DockStyle.Left;
            this.txtBlock1.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock1.Location = new Point(0, 0);
            this.txtBlock1.MaxLength = 4;
            this.txtBlock1.Name = "txtBlock1";
            this.txtBlock1.ShortcutsEnabled = false;
            this.txtBlock1.Size = new Size(30, 15);
            this.txtBlock1.TabIndex = 0;
            this.txtBlock1.Text = "0000";
            this.txtBlock1.TextAlign = HorizontalAlignment.Center;
            this.txtBlock1.WordWrap = false;
            this.txtBlock1.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock1.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock1.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock1.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock5
            // 
            this.txtBlock5.BorderStyle = BorderStyle.None;
            this.txtBlock5.Dock = DockStyle.Left;
            this.txtBlock5.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock5.Location = new Point(120, 0);
            this.txtBlock5.MaxLength = 4;
            this.txtBlock5.Name = "txtBlock5";
            this.txtBlock5.ShortcutsEnabled = false;
            this.txtBlock5.Size = new Size(30, 15);
            this.txtBlock5.TabIndex = 4;
            this.txtBlock5.Text = "0000";
            this.txtBlock5.TextAlign = HorizontalAlignment.Center;
            this.txtBlock5.WordWrap = false;
            this.txtBlock5.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock5.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock5.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock5.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock6
            // 
            this.txtBlock6.BorderStyle = BorderStyle.None;
            this.txtBlock6.Dock = DockStyle.Left;
            this.txtBlock6.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock6.Location = new Point(150, 0);
            this.txtBlock6.MaxLength = 4;
            this.txtBlock6.Name = "txtBlock6";
            this.txtBlock6.ShortcutsEnabled = false;
            this.txtBlock6.Size = new Size(30, 15);
            this.txtBlock6.TabIndex = 5;
            this.txtBlock6.Text = "0000";
            this.txtBlock6.TextAlign = HorizontalAlignment.Center;
            this.txtBlock6.WordWrap = false;
            this.txtBlock6.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock6.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock6.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock6.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock7
            // 
            this.txtBlock7.BorderStyle = BorderStyle.None;
            this.txtBlock7.Dock = DockStyle.Left;
            this.txtBlock7.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock7.Location = new Point(180, 0);
            this.txtBlock7.MaxLength = 4;
            this.txtBlock7.Name = "txtBlock7";
            this.txtBlock7.ShortcutsEnabled = false;
            this.txtBlock7.Size = new Size(30, 15);
            this.txtBlock7.TabIndex = 6;
            this.txtBlock7.Text = "0000";
            this.txtBlock7.TextAlign = HorizontalAlignment.Center;
            this.txtBlock7.WordWrap = false;
            this.txtBlock7.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock7.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock7.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock7.Enter += new EventHandler(this.Block_Enter);
            // 
            // txtBlock8
            // 
            this.txtBlock8.BorderStyle = BorderStyle.None;
            this.txtBlock8.Dock = DockStyle.Left;
            this.txtBlock8.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtBlock8.Location = new Point(210, 0);
            this.txtBlock8.MaxLength = 4;
            this.txtBlock8.Name = "txtBlock8";
            this.txtBlock8.ShortcutsEnabled = false;
            this.txtBlock8.Size = new Size(30, 15);
            this.txtBlock8.TabIndex = 7;
            this.txtBlock8.Text = "0000";
            this.txtBlock8.TextAlign = HorizontalAlignment.Center;
            this.txtBlock8.WordWrap = false;
            this.txtBlock8.TextChanged += new EventHandler(this.Block_TextChanged);
            this.txtBlock8.Leave += new EventHandler(this.Block_Leave);
            this.txtBlock8.KeyPress += new KeyPressEventHandler(this.Block_KeyPress);
            this.txtBlock8.Enter += new EventHandler(this.Block_Enter);
            // 
            // ExtTextBox
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.Window;
            this.BorderStyle = BorderStyle.Fixed3D;
            this.Controls.Add(this.txtBlock8);
            this.Controls.Add(this.txtBlock7);
            this.Controls.Add(this.txtBlock6);
            this.Controls.Add(this.txtBlock5);
            this.Controls.Add(this.txtBlock4);
            this.Controls.Add(this.txtBlock3);
            this.Controls.Add(this.txtBlock2);
            this.Controls.Add(this.txtBlock1);
            this.DoubleBuffered = true;
            this.Name = "ExtTextBox";
            this.Padding = new Padding(0, 0, 20, 0);
            this.Size = new Size(239, 15);
            this.Resize += new EventHandler(this.ExtTextBox_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
