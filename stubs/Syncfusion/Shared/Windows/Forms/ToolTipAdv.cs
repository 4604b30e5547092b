// Stand-in for the Syncfusion Windows Forms shared library: ToolTipAdv, a popup that shows a text on
// its BrushInfo background at a screen point until it is hidden.
using System;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms
{
    public enum PopupCloseType
    {
        Done,
        Canceled,
        Deactivated
    }

    public class ToolTipAdv : IDisposable
    {
        private readonly Control owner;
        private PopupForm popup;

        public ToolTipAdv(Control owner)
        {
            this.owner = owner;
        }

        public BrushInfo BackgroundColor { get; set; } = new BrushInfo(SystemColors.Info);

        public Color ForeColor { get; set; } = SystemColors.InfoText;

        public BorderStyle BorderStyle { get; set; } = BorderStyle.FixedSingle;

        public string Text { get; set; } = string.Empty;

        public void ShowPopup(Point screenLocation)
        {
            if (popup == null || popup.IsDisposed)
                popup = new PopupForm(this);
            Size textSize = TextRenderer.MeasureText(Text, owner.Font);
            popup.Bounds = new Rectangle(screenLocation, new Size(textSize.Width + 8, textSize.Height + 6));
            popup.Font = owner.Font;
            popup.Invalidate();
            if (!popup.Visible)
                popup.Show(owner.FindForm());
        }

        public void HidePopup() => HidePopup(PopupCloseType.Done);

        public void HidePopup(PopupCloseType closeType)
        {
            if (popup != null && !popup.IsDisposed)
                popup.Hide();
        }

        public void Dispose()
        {
            popup?.Dispose();
            popup = null;
        }

        private sealed class PopupForm : Form
        {
            private readonly ToolTipAdv tip;

            public PopupForm(ToolTipAdv tip)
            {
                this.tip = tip;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                TopMost = true;
            }

            protected override bool ShowWithoutActivation => true;

            protected override void OnPaint(PaintEventArgs e)
            {
                tip.BackgroundColor.Fill(e.Graphics, ClientRectangle);
                TextRenderer.DrawText(e.Graphics, tip.Text, Font, ClientRectangle, tip.ForeColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                if (tip.BorderStyle != BorderStyle.None)
                    ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.WindowFrame, ButtonBorderStyle.Solid);
            }
        }
    }
}
