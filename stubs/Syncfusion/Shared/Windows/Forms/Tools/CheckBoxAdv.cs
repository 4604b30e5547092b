// Stand-in for the Syncfusion Windows Forms tools library: CheckBoxAdv, a check box that can show
// a checked and an unchecked image instead of the box, and raises CheckedChanged with its state.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class CheckedChangedEventArgs : EventArgs
    {
        public CheckedChangedEventArgs(bool isChecked, CheckState checkState)
        {
            Checked = isChecked;
            CheckState = checkState;
        }

        public bool Checked { get; }

        public CheckState CheckState { get; }
    }

    public delegate void CheckedChangedEventHandler(object sender, CheckedChangedEventArgs e);

    public class CheckBoxAdv : CheckBox, System.ComponentModel.ISupportInitialize
    {
        public void BeginInit() { }

        public void EndInit() { }

        private Image checkedImage;
        private Image uncheckedImage;
        private bool imageCheckBox;

        public CheckBoxAdv()
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        public new event CheckedChangedEventHandler CheckedChanged;

        public Image CheckedImage
        {
            get => checkedImage;
            set { checkedImage = value; Invalidate(); }
        }

        public Image UncheckedImage
        {
            get => uncheckedImage;
            set { uncheckedImage = value; Invalidate(); }
        }

        /// <summary>When set, the checked or unchecked image is drawn in place of the box.</summary>
        public bool ImageCheckBox
        {
            get => imageCheckBox;
            set { imageCheckBox = value; SetStyle(ControlStyles.UserPaint, value); Invalidate(); }
        }

        public Size ImageCheckBoxSize { get; set; } = new Size(13, 13);

        public BorderStyle BorderStyle { get; set; }

        public Color BorderColor { get; set; } = SystemColors.ControlDark;

        public Color HotBorderColor { get; set; } = SystemColors.ControlDark;

        public Color GradientStart { get; set; } = SystemColors.Control;

        public Color GradientEnd { get; set; } = SystemColors.Control;

        public Color ShadowColor { get; set; } = Color.Black;

        public Point ShadowOffset { get; set; }

        public bool ThemesEnabled { get; set; }

        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            Invalidate();
            CheckedChanged?.Invoke(this, new CheckedChangedEventArgs(Checked, CheckState));
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (!imageCheckBox)
            {
                base.OnPaint(e);
                DrawBorder(e.Graphics);
                return;
            }
            using (var back = new SolidBrush(BackColor))
                e.Graphics.FillRectangle(back, ClientRectangle);
            Image image = Checked ? checkedImage : uncheckedImage;
            Size box = ImageCheckBoxSize;
            int left = (CheckAlign & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0
                ? (Width - box.Width) / 2
                : (CheckAlign & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0
                    ? Width - box.Width : 0;
            var boxBounds = new Rectangle(left, (Height - box.Height) / 2, box.Width, box.Height);
            if (image != null)
                e.Graphics.DrawImage(image, boxBounds);
            else
                ControlPaint.DrawCheckBox(e.Graphics, boxBounds, Checked ? ButtonState.Checked : ButtonState.Normal);
            var textBounds = new Rectangle(box.Width + 3, 0, Math.Max(0, Width - box.Width - 3), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, textBounds, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
            DrawBorder(e.Graphics);
        }

        private void DrawBorder(Graphics g)
        {
            if (BorderStyle == BorderStyle.FixedSingle)
                ControlPaint.DrawBorder(g, ClientRectangle, BorderColor, ButtonBorderStyle.Solid);
            else if (BorderStyle == BorderStyle.Fixed3D)
                ControlPaint.DrawBorder3D(g, ClientRectangle, Border3DStyle.Sunken);
        }
    }
}
