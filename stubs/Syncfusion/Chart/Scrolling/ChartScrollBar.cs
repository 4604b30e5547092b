// Stand-in for the Syncfusion Windows Forms chart library: the chart scroll bar, a Windows Forms
// scroll bar with a zoom-out button beside it, and its events.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Chart.Scrolling
{
    public class ChartScrollBarValueChangedEventArgs : EventArgs
    {
        public ChartScrollBarValueChangedEventArgs(int value)
        {
            Value = value;
        }

        public int Value { get; }
    }

    public class ChartScrollBarZoomButtonClickedEventArgs : EventArgs
    {
    }

    public delegate void ChartScrollBarValueChangedEventHandler(object sender, ChartScrollBarValueChangedEventArgs args);

    public delegate void ChartScrollBarZoomButtonClickedEventHandler(object sender, ChartScrollBarZoomButtonClickedEventArgs args);

    public abstract class ChartScrollBar : Control
    {
        protected ScrollBar m_scrollBar;
        protected Button m_zoomButton;

        protected ChartScrollBar()
        {
            m_scrollBar = CreateScrollBar();
            m_scrollBar.ValueChanged += (sender, e) => ValueChanged?.Invoke(this, new ChartScrollBarValueChangedEventArgs(m_scrollBar.Value));
            m_zoomButton = new Button { Text = "-", Size = new Size(Dimension, Dimension), FlatStyle = FlatStyle.System, TabStop = false };
            m_zoomButton.Click += (sender, e) => ZoomButtonClicked?.Invoke(this, new ChartScrollBarZoomButtonClickedEventArgs());
            Controls.Add(m_scrollBar);
            Controls.Add(m_zoomButton);
        }

        public event ChartScrollBarValueChangedEventHandler ValueChanged;

        public event ChartScrollBarZoomButtonClickedEventHandler ZoomButtonClicked;

        public ChartAxis ChartAxis { get; set; }

        public ChartArea ChartArea { get; set; }

        /// <summary>The breadth of the scroll bar.</summary>
        public int Dimension { get; set; } = 16;

        /// <summary>Whether the chart places the scroll bar beside its axis.</summary>
        public bool ShouldPosition { get; set; }

        public int Minimum
        {
            get => m_scrollBar.Minimum;
            set => m_scrollBar.Minimum = value;
        }

        public int Maximum
        {
            get => m_scrollBar.Maximum;
            set => m_scrollBar.Maximum = value;
        }

        public int SmallChange
        {
            get => m_scrollBar.SmallChange;
            set => m_scrollBar.SmallChange = value;
        }

        public int LargeChange
        {
            get => m_scrollBar.LargeChange;
            set => m_scrollBar.LargeChange = value;
        }

        public int Value
        {
            get => m_scrollBar.Value;
            // Out-of-range values are clamped to Minimum..Maximum here, whereas setting Value on a
            // Windows Forms ScrollBar outside that range throws ArgumentOutOfRangeException.
            set => m_scrollBar.Value = Math.Max(m_scrollBar.Minimum, Math.Min(m_scrollBar.Maximum, value));
        }

        protected abstract ScrollBar CreateScrollBar();

        /// <summary>Places the zoom button and the scroll bar in the control.</summary>
        protected virtual void OnLayout()
        {
            m_scrollBar.Bounds = ClientRectangle;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            OnLayout();
        }

        public virtual void ResetScrollBar()
        {
            if (!Visible || !ShouldPosition || ChartAxis == null)
                return;
            RectangleF rect = ChartAxis.Rect;
            SetPosition(new Rectangle((int)rect.X, (int)rect.Bottom, (int)rect.Width, Dimension));
        }

        protected void SetPosition(Rectangle bounds) => Bounds = bounds;
    }
}
