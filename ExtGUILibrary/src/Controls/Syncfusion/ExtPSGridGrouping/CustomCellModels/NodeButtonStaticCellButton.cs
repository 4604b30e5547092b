/*
 * Draws the single button of a node-button grid cell and takes its look from a
 * NodeButtonStaticInfo held in the cell style's Tag, or from a default instance when the Tag holds
 * anything else. Draw derives a ButtonState from the info's Enabled flag and the hover and
 * mouse-down state. It then paints either a flat hover outline or the standard button frame and
 * hands over to DrawButtonFace. DrawButtonFace copies the info's image into ButtonImage and falls
 * through to DrawDefaultButtonFace unless the event comes back handled, which nothing here sets.
 * DrawDefaultButtonFace paints either the centred image or the back color and text through
 * _DrawText, and _DrawText can correct right-aligned text with _MeasureDisplayStringWidth.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Clase encargada del mantener el boton de la celda
    /// </summary>
    internal sealed class NodeButtonStaticCellButton : GridCellButton
    {
        /// <summary>
        /// Draw receives the row, column and style on every call, so this one button object, added
        /// by the renderer, paints any cell that renderer handles.
        /// </summary>
        public NodeButtonStaticCellButton(GridStaticCellRenderer control)
            : base(control) { }

        /// <summary>
        /// Set from a cell's NodeButtonStaticInfo in OnDrawButtonFace and kept between draws, so it
        /// keeps its previous value when a cell's Tag holds no info.
        /// </summary>
        private Image m_ButtonImage;
        public Image ButtonImage
        {
            get { return m_ButtonImage; }
            set { m_ButtonImage = value; }
        }


        public override void Draw(
            System.Drawing.Graphics g,
            int rowIndex,
            int colIndex,
            bool bActive,
            GridStyleInfo style)
        {
            // Defaults are an enabled, non-flat, left-aligned button 20 pixels wide with no text,
            // used when the Tag is not a NodeButtonStaticInfo.
            NodeButtonStaticInfo info = NodeButtonStaticInfo._Default();
            if (style.Tag is NodeButtonStaticInfo)
            {
                info = style.Tag as NodeButtonStaticInfo;
            }
            bool bHovering = IsHovering(rowIndex, colIndex);
            bool bMouseDown = IsMouseDown(rowIndex, colIndex);
            bool bDisabled = !info.Enabled;
            // State trace: disabled gives Flat|Inactive; enabled and idle gives Flat; hovering
            // without a press stays Normal; a press adds Pushed, so an enabled pressed button ends
            // as Pushed.
            ButtonState state = ButtonState.Normal;
            if (bDisabled)
            {
                state |= ButtonState.Flat | ButtonState.Inactive;
            }
            else if (!bHovering && !bMouseDown)
            {
                state |= ButtonState.Flat;
            }
            if (bMouseDown)
            {
                state |= ButtonState.Pushed;
            }
            // The flat look applies only to enabled buttons; a disabled button with FlatStyle set
            // falls through to the standard DrawButton frame.
            if ((info.FlatStyle) && (!bDisabled))
            {
                Color buttonHighlight = Color.FromArgb(128, SystemColors.ButtonHighlight);
                Color buttonShadow = Color.FromArgb(128, SystemColors.ButtonShadow);
                Brush br = new SolidBrush(buttonHighlight);
                Pen p = new Pen(buttonShadow);
                // The outline box is inset one pixel on each side so that the polygon's edge
                // pixels stay inside Bounds.
                Rectangle bounds = Rectangle.FromLTRB(Bounds.Left + 1, Bounds.Top + 1, Bounds.Right - 1, Bounds.Bottom - 1);

                // A flat button gets an outline only while hovered; otherwise only the face drawn
                // below appears.
                if (bHovering)
                {
                    // An octagon whose corners are cut by 2 pixels; a 20x20 button gives an 18x18
                    // inset box with diagonal corners.
                    Point[] pt = new Point[]{new Point(bounds.Left,bounds.Top +2),
										new Point(bounds.Left+2,bounds.Top),
										new Point(bounds.Right-2,bounds.Top),
										new Point(bounds.Right,bounds.Top+2),
										new Point(bounds.Right,bounds.Bottom-2),		
										new Point(bounds.Right-2,bounds.Bottom),		
										new Point (bounds.Left+2,bounds.Bottom),		
										new Point (bounds.Left,bounds.Bottom-2)};
                    g.FillPolygon(br, pt);
                    g.DrawPolygon(p, pt);
                }
            }
            else
            {
                // Non-flat and disabled buttons use the grid's standard button frame for the
                // computed state.
                DrawButton(g, Bounds, state, style);
            }
            // The face is drawn last, so the image or the text lands on top of the frame.
            DrawButtonFace(g, state, style);
        }

        /// <summary>
        /// Draws the face of the button.
        /// </summary>
        private void DrawButtonFace(System.Drawing.Graphics g, ButtonState buttonState, GridStyleInfo style)
        {
            // Row and column come from the style's cell identity here, not from the rowIndex and
            // colIndex that Draw received.
            GridDrawButtonFaceEventArgs e = new GridDrawButtonFaceEventArgs(this, g, style, style.CellIdentity.RowIndex, style.CellIdentity.ColIndex);
            OnDrawButtonFace(e);
            // The default face is skipped only when Handled comes back true.
            if (!e.Handled)
            {
                DrawDefaultButtonFace(g, buttonState, style);
            }
        }

        private void OnDrawButtonFace(GridDrawButtonFaceEventArgs e)
        {
            if (e.Style.Tag is NodeButtonStaticInfo)
            {
                // Refreshes the image for the cell being drawn. DrawDefaultButtonFace reads the
                // field rather than the info, so this must run before it.
                this.ButtonImage = ((NodeButtonStaticInfo)e.Style.Tag).ButtonImage;
            }
        }

        /// <summary>
        /// This method provides the default implementation for Drawing the <see cref="GridCellButton"/> face.
        /// </summary>
        public void DrawDefaultButtonFace(System.Drawing.Graphics g, ButtonState buttonState, GridStyleInfo style)
        {
            NodeButtonStaticInfo info = NodeButtonStaticInfo._Default();
            if (style.Tag is NodeButtonStaticInfo)
            {
                info = style.Tag as NodeButtonStaticInfo;
            }
            Rectangle rect = Bounds;
            // Text area: one pixel in from the top-left and two from the bottom-right, so bounds
            // (0,0,20,20) give the box from (1,1) to (18,18).
            Rectangle rect1 = Rectangle.FromLTRB(rect.Left + 1, rect.Top + 1, rect.Right - 2, rect.Bottom - 2);
            bool bDisabled = !info.Enabled;
            bool bIsPushed = (buttonState & ButtonState.Pushed) != 0;
            Point ptOffset = Point.Empty;
            if (bIsPushed)
            {
                // A pressed button shifts its image and back fill by one pixel right and down so
                // it looks sunk.
                ptOffset = new Point(1, 1);
            }
            if (m_ButtonImage != null)
            {
                // Centring offset with integer division; a 20x20 button with a 16x16 image gives
                // (2,2), and an image larger than the button gets negative offsets that overhang
                // evenly.
                Point pToCenter = new Point((Bounds.Width - m_ButtonImage.Width) / 2, (Bounds.Height - m_ButtonImage.Height) / 2);
                // Only a button that is both pushed and enabled gets the shifted image; a disabled
                // button stays centred even while pressed.
                if (!(bIsPushed) | bDisabled)
                {
                    DrawingUtils.DrawImage(g, m_ButtonImage, Bounds.X + pToCenter.X, Bounds.Y + pToCenter.Y, m_ButtonImage.Width, m_ButtonImage.Height);
                }
                else
                {
                    DrawingUtils.DrawImage(g, m_ButtonImage, Bounds.X + pToCenter.X + ptOffset.X, Bounds.Y + pToCenter.Y + ptOffset.Y, m_ButtonImage.Width, m_ButtonImage.Height);
                }
            }
            else
            {

                Color topLeftOuterColor = SystemColors.ControlLightLight;
                Color bottomRightOuterColor = SystemColors.ControlDarkDark;
                Color backColor = info.BackColor;
                Brush br = new SolidBrush(backColor);
                // Without ForceBackColor no background is filled here, and disabled buttons never
                // get the back color; only the text follows.
                if (info.ForceBackColor)
                {
                    if (!bDisabled)
                    {
                        if (!bIsPushed)
                        {
                            g.FillRectangle(br, Bounds);
                            // An exact comparison: only the plain Flat state of an enabled, idle
                            // button gets a thin border, and the Normal state of a hovered button
                            // gets a raised 3D frame.
                            if (buttonState == ButtonState.Flat)
                            {
                                ControlPaint.DrawBorder(g, Bounds, SystemColors.ControlDark, ButtonBorderStyle.Solid);
                            }
                            else
                            {
                                GridUtil.Draw3dFrame(g, rect.Left, rect.Top, rect.Right - 1, rect.Bottom - 1, 1, topLeftOuterColor, bottomRightOuterColor);
                            }
                        }
                        else
                        {
                            g.FillRectangle(br, new Rectangle(Bounds.X + ptOffset.X, Bounds.Y + ptOffset.Y, Bounds.Width, Bounds.Height));
                            // The pressed frame starts one pixel further up-left and ends one
                            // pixel further down-right than the raised frame.
                            GridUtil.Draw3dFrame(g, rect.Left - 1, rect.Top - 1, rect.Right, rect.Bottom, 1, topLeftOuterColor, bottomRightOuterColor);
                            br.Dispose();
                        }
                    }
                }
                    // Text is drawn only when there is no image and Text is non-empty; null or ""
                    // leaves just the background, if any.
                    string dt = info.Text;
                    if (dt != null)
                    {
                        if (dt.Length > 0)
                        {
                            Font font = style.GdipFont;
                            StringFormat format = new StringFormat();
                            bool bIsRighToLeft = false;

                            // Right-to-left applies when the grid inherits the setting and is
                            // itself right-to-left, or when the cell style asks for it explicitly.
                            if ((Grid.RightToLeft == RightToLeft.Inherit && Grid.IsRightToLeft())
                                || (style.RightToLeft == RightToLeft.Yes))
                            {
                                bIsRighToLeft = true;
                            }
                            if (bIsRighToLeft)
                            {
                                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
                            }
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;
                            format.HotkeyPrefix = style.HotkeyPrefix;
                            format.Trimming = style.Trimming;
                            if (!style.WrapText)
                            {
                                format.FormatFlags = StringFormatFlags.NoWrap;
                            }
                            // In black-and-white print mode the text is forced to black whatever
                            // info.TextColor holds.
                            Color textColor = (Grid.PrintingMode && Grid.Model.Properties.BlackWhite) ? Color.Black : info.TextColor;
                            if (bDisabled)
                            {
                                // Disabled text uses the system's disabled rendering in the
                                // unshifted text rectangle.
                                _DrawText(g, info.Text, font, rect1, style, textColor, true, bIsRighToLeft, info.HorizontalAlignment, info.VerticalAlignment);
                            }
                            else
                            {
                                if (!bIsPushed)
                                {
                                    if (buttonState == ButtonState.Flat)
                                    {
                                        _DrawText(g, info.Text, font, new Rectangle(rect1.Left, rect1.Top, rect1.Width, rect1.Height), style, textColor, false, bIsRighToLeft, info.HorizontalAlignment, info.VerticalAlignment);
                                    }
                                    else
                                    {
                                        // A hovered (Normal) button draws its text one pixel down
                                        // and right of the flat position, while a pressed one uses
                                        // the unshifted rectangle.
                                        _DrawText(g, info.Text, font, new Rectangle(rect1.Left + 1, rect1.Top + 1, rect1.Width, rect1.Height), style, textColor, false, bIsRighToLeft, info.HorizontalAlignment, info.VerticalAlignment);
                                    }
                                }
                                else
                                {
                                    _DrawText(g, info.Text, font, rect1, style, textColor, false, bIsRighToLeft, info.HorizontalAlignment, info.VerticalAlignment);
                                }
                            }
                            format.Dispose();
                        }
                    }
            }
        }

        /// <summary>
        /// Draws text.
        /// </summary> 
        /// <param name="g">the graphics to use.</param>
        /// <param name="displayText">The text you want to draw.</param>
        /// <param name="font">The <see cref="Font"/> you want to use.</param>
        /// <param name="textRectangle">The <see cref="Rectangle"/> you want to draw on.</param>
        /// <param name="style">The <see cref="GridStyleInfo"/> of the cell.</param>
        /// <param name="textColor">The <see cref="Color"/> you want to use.</param>
        /// <param name="drawDisabled">if <see langword="true"/> this text is drawn as disabled (i.e. dark 3D backglyph upper right corner)</param>
        /// <param name="isRightToLeft">Indicates the text orientation.</param>
        /// <param name="horizontalAlignment">The horizontal alignment you want to use.</param>
        /// <param name="verticalAlignment">The vertical alignment you want to use.</param>
        /// <remarks>This method wraps the GDI+ DrawString method. The <see cref="Pen"/> and <see cref="StringFormat"/> getting used here
        /// depend on the <see cref="GridStyleInfo"/> and <see cref="GridStyleInfo"/> properties assigned to this renderer instance.</remarks>
        public static void _DrawText(
            Graphics g,
            string displayText,
            Font font,
            Rectangle textRectangle,
            GridStyleInfo style,
            Color textColor,
            bool drawDisabled,
            bool isRightToLeft,
            GridHorizontalAlignment horizontalAlignment,
            GridVerticalAlignment verticalAlignment)
        {
            // The brush and the format are created on each call and disposed at the end of the
            // method.
            Brush brush = new SolidBrush(textColor);

            StringFormat format = new StringFormat();
            // Alignment comes from the arguments, which here carry the button info, while the
            // hotkey prefix, trimming and wrapping come from the cell style.
            format.LineAlignment = GridUtil.ConvertToStringAlignment(verticalAlignment);
            format.Alignment = GridUtil.ConvertToStringAlignment(horizontalAlignment);
            if (isRightToLeft)
                format.FormatFlags |= StringFormatFlags.DirectionRightToLeft;
            format.HotkeyPrefix = style.HotkeyPrefix;
            format.Trimming = style.Trimming;
            // The first tab stop is at offset 0, and tabs then repeat every 50 units.
            format.SetTabStops(0, new float[] { 50 });
            if (!style.WrapText)
                format.FormatFlags |= StringFormatFlags.NoWrap;

            // more complex but more flexibility with ReadOnlyFont
            int orientation = style.ReadOnlyFont.Orientation;
            // A non-zero font orientation is used directly as the rotation angle for RotatePaint,
            // and the right-alignment adjustment below is skipped in that case.
            if (orientation != 0)
            {
                float angle = (Single)orientation;
                global::Syncfusion.Drawing.RotatePaint.DrawRotatedString(g, displayText, font, brush, textRectangle, format, angle);
            }
            else
            {
                /*** Workaround a problem in GDI+ 1.1 ***/
                if (format.Alignment == StringAlignment.Far && GridControlBase.UseGdiPlusRightAlignedTextWorkaround)
                {
                    // When right alignment, the grid's workaround switch and the default rendering
                    // hint all apply, the text is right-aligned by hand. The rectangle shrinks to
                    // the measured width at its right edge, and the text is drawn left-aligned
                    // without wrapping. For example, a 100-wide rectangle at X=0 with text
                    // measuring 40 becomes X=60, width 40.
                    if (g.TextRenderingHint == System.Drawing.Text.TextRenderingHint.SystemDefault)
                    {
                        int stringWidth = _MeasureDisplayStringWidth(g, displayText, font);
                        // Capped at the rectangle width so long text never starts left of the
                        // original rectangle.
                        stringWidth = Math.Min(stringWidth, textRectangle.Width);
                        textRectangle = new Rectangle(textRectangle.Right - stringWidth,
                            textRectangle.Y, stringWidth, textRectangle.Height);
                        format.Alignment = StringAlignment.Near;
                        format.Trimming = StringTrimming.None;
                        format.FormatFlags = StringFormatFlags.NoWrap;
                    }
                }
                /*** End Workaround ***/

                if (!drawDisabled)
                    g.DrawString(displayText, font, brush, textRectangle, format);
                else
                    ControlPaint.DrawStringDisabled(g, displayText, font, textColor, textRectangle, format);
            }
            brush.Dispose();
            format.Dispose();
        }

        /// <summary>
        /// Workaround for GDI+ bug: wrong StringAlignment.Far in OS older than Windows XP.
        /// </summary> 
        /// <param name="graphics">The <see cref="Graphics"/> object.</param>
        /// <param name="text">The text to measure.</param>
        /// <param name="font">The <see cref="Font"/> object to use.</param>
        /// <returns>The width of text.</returns>
        /// <remarks>
        /// The work around is described at http://support.microsoft.com/?scid=KB%3Ben-us%3B813283
        /// </remarks>
        internal static int _MeasureDisplayStringWidth(System.Drawing.Graphics graphics, string text, System.Drawing.Font font)
        {
            RectangleF rectangle = RectangleF.Empty;
            using (StringFormat format = new StringFormat())
            {
                // The whole string is measured as one character range in a 1000x1000 layout box,
                // which is wide enough that typical cell text stays on one line.
                rectangle = new RectangleF(0, 0, 1000, 1000);
                CharacterRange[] ranges = new CharacterRange[] {
                    new CharacterRange(0, text.Length) };
                Region[] regions = new Region[1];

                format.SetMeasurableCharacterRanges(ranges);

                // One range in gives one region out, so regions[0] bounds the entire string.
                regions = graphics.MeasureCharacterRanges(text, font, rectangle, format);
                rectangle = regions[0].GetBounds(graphics);
            }
            // Truncating and adding one rounds fractional widths up; a right edge of 37.6 gives
            // 38, and an exact 40.0 gives 41.
            return (int)rectangle.Right + 1;
        }
    }
}
