/*
 * Adapts the chart's scroll bars so each one hosts a plain WinForms scroll bar and shares its own
 * area with the zoom button. The horizontal class puts the button at the left end and the vertical
 * class puts it at the top. ResetScrollBar lays the control along the chart area's bottom or right
 * edge, spanning the axis rectangle.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Chart;
using Syncfusion.Windows.Forms.Chart.Scrolling;

namespace Oscilloscope.Graph.Components
{
   
    /// <summary>
    /// Horizontal variant: the zoom button sits at the left and the scroll bar fills the remaining
    /// width.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class ChartHScrollBarEx : ChartScrollBar
    {
        protected override ScrollBar CreateScrollBar() {
            return (ScrollBar)new HScrollBar();
        }
 
        /// <summary>
        /// When the zoom button shows, it keeps its own width at full height. For example, a
        /// 200-pixel control with a 20-pixel button gives the scroll bar x = 20 and width 180.
        /// </summary>
        protected override void OnLayout() {
            if (((Control)this.m_zoomButton).Visible) {
                ((Control)this.m_zoomButton).Bounds = new System.Drawing.Rectangle(0, 0, ((Control)this.m_zoomButton).Width, this.Height);
                this.m_scrollBar.Bounds = new System.Drawing.Rectangle(((Control)this.m_zoomButton).Right, 0, this.Width - ((Control)this.m_zoomButton).Width, this.Height);
            }
            else
                this.m_scrollBar.Bounds = this.ClientRectangle;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method isn't used anymore and might be deleted.")]
        public override void ResetScrollBar() {
            // Positioning runs only when the control is visible and ShouldPosition allows it.
            // Otherwise the current bounds stay as they are.
            if (!this.Visible || !this.ShouldPosition)
                return;
            int dimension = this.Dimension;
            System.Drawing.RectangleF rect = this.ChartAxis.Rect;
            // The bar spans the axis rectangle horizontally and sits on the chart area's bottom
            // edge. It is Dimension pixels tall.
            System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle((int)rect.X, this.ChartArea.Bounds.Bottom - this.Dimension, (int)rect.Width, this.Dimension);
            this.SetPosition(rect1);
        }
    }

    /// <summary>
    /// Vertical variant: the zoom button sits at the top and the scroll bar fills the height below
    /// it.
    /// </summary>
    [ToolboxItem(false)]
    public class ChartVScrollBarEx : ChartScrollBar
    {

        protected override ScrollBar CreateScrollBar() {
            return (ScrollBar)new VScrollBar();
        }
       
        /// <summary>
        /// This mirrors the horizontal layout on the other axis. For example, a 150-pixel-high
        /// control with a 20-pixel button gives the scroll bar y = 20 and height 130.
        /// </summary>
        protected override void OnLayout() {

            if (((Control)this.m_zoomButton).Visible) {

                ((Control)this.m_zoomButton).Bounds = new System.Drawing.Rectangle(0, 0, this.Width, ((Control)this.m_zoomButton).Height);
                this.m_scrollBar.Bounds = new System.Drawing.Rectangle(0, ((Control)this.m_zoomButton).Bottom, this.Width, this.Height - ((Control)this.m_zoomButton).Height);
            }
            else
                this.m_scrollBar.Bounds = this.ClientRectangle;
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Obsolete("This method isn't used anymore and might be deleted.")]
        public override void ResetScrollBar() {
            if (!this.Visible || !this.ShouldPosition)
                return;
            int dimension = this.Dimension;
            System.Drawing.RectangleF rect = this.ChartAxis.Rect;
            // The bar spans the axis rectangle vertically and hugs the chart area's right edge,
            // Dimension pixels wide.
            System.Drawing.Rectangle rect1 = new System.Drawing.Rectangle(this.ChartArea.Bounds.Right - this.Dimension, (int)rect.Top, this.Dimension, (int)rect.Height);
            this.SetPosition(rect1);
        }
    }
}
