using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using TeSysTCustomLogic.LogicFunctions;
using Zallanex.Windows.Forms.Docker;

namespace TeSysTCustomLogic
{
    /// <summary>
    /// Window that shows the p-code of the last valid compile and hands it on for download. The words are laid
    /// out as the device reads them back: the count of words, then each primitive's opcode and arguments.
    /// </summary>
    public class PCodeWindow : Content
    {
        private readonly DockManager dockManager;
        private readonly ListBox codeList = new ListBox();
        private readonly ArrayList words = new ArrayList();
        private Control customLogicPanel;

        /// <summary>
        /// Raised by InvokeDownload with the ArrayList of ushort words as sender.
        /// </summary>
        public event EventHandler Download;

        public PCodeWindow(DockManager dockManager)
        {
            this.dockManager = dockManager;
            Text = "P-Code";
            codeList.Dock = DockStyle.Fill;
            codeList.Font = new Font(FontFamily.GenericMonospace, 9f);
            Controls.Add(codeList);
        }

        public void SetCustomLogicPanelObject(Control panel)
        {
            customLogicPanel = panel;
        }

        public LogicPrimitiveList Primitives
        {
            set
            {
                Clear();
                words.Add((ushort)0);
                foreach (LogicPrimitive primitive in value)
                {
                    string line = primitive.Schema.OpCode.ToString();
                    words.Add(primitive.Schema.OpCode);
                    for (int i = 0; i < primitive.Schema.NumberOfArguments; i++)
                    {
                        line += " " + primitive.Arguments[i];
                        words.Add(primitive.Arguments[i]);
                    }
                    codeList.Items.Add(line.PadRight(20) + "// " + primitive.Schema.Mnemonic);
                }
                words[0] = (ushort)words.Count;
            }
        }

        public void Display(bool show)
        {
            if (show)
                Show(dockManager);
            else
                Hide();
        }

        public void Clear()
        {
            words.Clear();
            codeList.Items.Clear();
        }

        public void InvokeDownload()
        {
            if (Download != null && words.Count != 0)
                Download(words, EventArgs.Empty);
        }
    }
}
