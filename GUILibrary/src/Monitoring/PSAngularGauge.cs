namespace GUILibrary.Controls.Monitoring
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Drawing.Text;
    using System.Globalization;
    using System.Windows.Forms;

    using GUILibraryInterfaces.Architecture;
    using GUILibraryInterfaces.Common;
    using GUILibraryInterfaces.LinkerWidgetToPM;

    /// <summary>
    /// A Angular gauge control.
    /// </summary>
    public class PSAngularGauge : System.Windows.Forms.Control, GUILibraryInterfaces.LinkerWidgetToPM.IWidgetControl
    {
        private System.Type propertyObjectType;
        private GUILibraryInterfaces.Architecture.IUIHandler uiHandler;
        private const string _PSVALUE_PROPERTY_NAME = "PSValue";
        private const string _PSMINVALUE_PROPERTY_NAME = "PSMinValue";
        private const string _PSMAXVALUE_PROPERTY_NAME = "PSMaxValue";
        private const string _PSUNIT_CAPTION_PROPERTY_NAME = "PSUnitCaption";

        /// <summary>
        /// These are the value and limits as last received through SetPropertyValue. They are kept
        /// apart from value, minValue and maxValue because the displayed scale may be widened to
        /// include the value, and the MinValue and MaxValue setters refuse pairs that are not
        /// ordered.
        /// </summary>
        private double localMinValue = 0;
        private double localMaxValue = 0;
        private double localValue = 0;

        /// <summary>
        /// The dictionary is filled once in InitializeComponent2, and the PS* properties index it
        /// with the same name constants. Those keys must stay present, or the getters throw
        /// KeyNotFoundException.
        /// </summary>
        readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Event raise if the value falls into a defined range.
        /// </summary>
        public delegate void ValueInRangeChangedDelegate(object sender, ValueInRangeChangedEventArgs e);

        /// <summary>
        /// Event raised if the value falls into a defined range.
        /// </summary>
        [Description("This event is raised if the value falls into a defined range.")]
        public event ValueInRangeChangedDelegate ValueInRangeChanged;

        /// <summary>
        /// Event parameters class, providing information on the range.
        /// Range Num=0 for Range 1
        /// </summary>
        public class ValueInRangeChangedEventArgs : EventArgs
        {
            /// <summary>
            /// This is the index, from 0 to NUMBER_OF_RANGES - 1, of the range the value has just
            /// entered.
            /// </summary>
            public int valueInRange;

            public ValueInRangeChangedEventArgs(int valueInRange)
            {
                this.valueInRange = valueInRange;
            }
        }

        /// <summary>
        /// This value determines the number of (major) scale portions.
        /// </summary>
        private const byte NB_MAJOR_SCALE_PORTIONS = 6;

        /// <summary>
        /// This value determines the number of (major) scale lines.
        /// </summary>
        private const byte NB_MAJOR_SCALE_LINES = 7;

        /// <summary>
        /// This value determines the number of captions (user defined), but does not include the title position
        /// specified by _CAP_TITLE_POS.
        /// </summary>
        private const byte NUMBER_OF_CAPTIONS = 2;

        /// <summary>
        /// This value determines the number of user defined ranges.
        /// </summary>
        private const byte NUMBER_OF_RANGES = 3;

        /// <summary>
        /// This boolean is used for optimisation purposes, to avoid recomputing all background each time the needle changes.
        /// </summary>
        private bool drawGaugeBackground = true;

        /// <summary>
        /// This value holds the (current) gauge value.
        /// </summary>
        private double value = 0;

        /// <summary>
        /// This is the current index for range properties.
        /// </summary>
        private byte rangeIndex = 0;

        /// <summary>
        /// This holds the overall gauge minimum value.
        /// </summary>
        private double minValue = 0;

        /// <summary>
        /// This holds the overall gauge maximum value.
        /// </summary>
        private double maxValue = 300;

        /// <summary>
        /// This hold a list of flags indicating the value is within a range or not.
        /// </summary>
        private bool[] valueIsInRangeArray = new bool[NUMBER_OF_RANGES];

        // =============================================================================
        // Design time properties
        // =============================================================================

        /// <summary>
        /// This holds the center of the gauge (in the control's client area).
        /// </summary>
        private System.Drawing.Point center = new Point(70, 70);

        #region text

        /// <summary>
        /// The caption index. set this to a value of 0 up to 4 to change the corresponding caption's properties.
        /// </summary>
        private byte captionIndex = 0;

        /// <summary>
        /// The texts of captions.
        /// </summary>
        private string[] captionTextsArray = new string[] { String.Empty, String.Empty };

        /// <summary>
        /// The colors of the captions.
        /// </summary>
        private Color[] captionColorsArray = new Color[] { Color.Orange, Color.Orange };

        /// <summary>
        /// The positions of the captions.
        /// </summary>
        private Point[] captionPositionsArray = new Point[] { new Point(10, 10), new Point(10, 10) };

        /// <summary>
        /// The fonts of the captions.
        /// </summary>
        private Font[] captionFontArray = new Font[] { 
                                                            new Font("Arial", 15.75f, FontStyle.Bold), 
                                                            new Font("Arial", 9f) };
        #endregion

        #region outer arc

        /// <summary>
        /// This holds the radius of the outer arc.
        /// </summary>
        private int outerArcRadius = 90;

        /// <summary>
        /// This holds whether the outer arc (and its background) is visible or not.
        /// </summary>
        private bool outerArcVisible = true;

        /// <summary>
        /// This holds the width of the outer arc.
        /// </summary>
        private double outerArcWidth = 2;

        /// <summary>
        /// This holds the fill color of the outer arc.
        /// </summary>
        private Color outerArcFillColor = Color.Silver;
        #endregion

        #region base arc

        /// <summary>
        /// This holds the radius of thebase arc.
        /// </summary>
        private int baseArcRadius = 70;

        /// <summary>
        /// This holds the start angle of thebase arc.
        /// </summary>
        private int baseArcStart = 142;

        /// <summary>
        /// This holds the sweep angle of the base arc.
        /// </summary>
        private int baseArcSweep = 256;

        /// <summary>
        /// This holds the width of the base arc.
        /// </summary>
        private int baseArcWidth = 1;

        /// <summary>
        /// This holds the color of the base arc.
        /// </summary>
        private Color baseArcColor = Color.Orange;
        #endregion
        #region scale lines

        #region scale lines inter

        /// <summary>
        /// The inter scale lines are the middle scale lines in the presence of an uneven number of minor scale lines.
        /// </summary>
        /// This holds the inner radius of the inter scale lines.
        private int scaleLinesInterInnerRadius = 60;

        /// <summary>
        /// The inter scale lines are the middle scale lines in the presence of an uneven number of minor scale lines.
        /// This holds the outer radius of the inter scale lines.
        /// </summary>
        private int scaleLinesInterOuterRadius = 70;

        /// <summary>
        /// The inter scale lines are the middle scale lines in the presence of an uneven number of minor scale lines.
        /// This holds the width of the inter scale lines.
        /// </summary>
        private int scaleLinesInterWidth = 1;

        /// <summary>
        /// The inter scale lines are the middle scale lines in the presence of an uneven number of minor scale lines.
        /// This holds the color of the inter scale lines.
        /// </summary>
        private Color scaleLinesInterColor = Color.Orange;
        #endregion
        #region scale lines minor

        /// <summary>
        /// This holds the number of minor scale lines.
        /// </summary>
        private int scaleLinesMinorNumberOf = 9;

        /// <summary>
        /// This holds the inner radius of the minor scale lines.
        /// </summary>
        private int scaleLinesMinorInnerRadius = 63;

        /// <summary>
        /// This holds the outer radius of the minor scale lines.
        /// </summary>
        private int scaleLinesMinorOuterRadius = 70;

        /// <summary>
        /// This holds the width of the minor scale lines.
        /// </summary>
        private int scaleLinesMinorWidth = 1;

        /// <summary>
        /// This holds the color of the minor scale lines.
        /// </summary>
        private Color scaleLinesMinorColor = Color.Orange;
        #endregion
        #region scale lines major

        /// <summary>
        /// The step value between major scale lines.
        /// </summary>
        private double scaleLinesMajorStepValue = 50;

        /// <summary>
        /// This holds the inner radius of the major scale lines.
        /// </summary>
        private int scaleLinesMajorInnerRadius = 60;

        /// <summary>
        /// This holds the outer radius of the major scale lines.
        /// </summary>
        private int scaleLinesMajorOuterRadius = 70;

        /// <summary>
        /// This holds the width of the major scale lines.
        /// </summary>
        private int scaleLinesMajorWidth = 3;

        /// <summary>
        /// This holds the color of the major scale lines.
        /// </summary>
        private Color scaleLinesMajorColor = Color.Orange;
        #endregion
        #endregion
        #region ranges

        /// <summary>
        /// This holds a list of flags indicating whether the ranges are visible.
        /// </summary>
        private bool[] rangeEnabledArray = new bool[NUMBER_OF_RANGES];

        /// <summary>
        /// This holds a list of range start values.
        /// </summary>
        private double[] rangeStartValuesArray = new double[NUMBER_OF_RANGES];

        /// <summary>
        /// This holds a list of range end values.
        /// </summary>
        private double[] rangeEndValuesArray = new double[NUMBER_OF_RANGES] { 300, 0, 0 };

        /// <summary>
        /// This holds a list of the ranges' inner radii.
        /// </summary>
        private int[] rangeInnerRadiusArray = new int[NUMBER_OF_RANGES] { 68, 68, 68 };

        /// <summary>
        /// This holds a list of the ranges' outer radii.
        /// </summary>
        private int[] rangeOuterRadiusArray = new int[NUMBER_OF_RANGES] { 75, 75, 75 };

        /// <summary>
        /// This holds a list of the ranges' color values.
        /// </summary>
        private Color[] rangeColorsArray = new Color[NUMBER_OF_RANGES] { Color.Black, Color.FromKnownColor(KnownColor.Control), Color.FromKnownColor(KnownColor.Control) };
        #endregion
        #region Scale numbers

        /// <summary>
        /// This holds the radius of the scale numbers.
        /// </summary>
        private int scaleNumbersRadius = 73;

        /// <summary>
        /// flag indicating if the format of the scale numbers shall be set automatically
        /// </summary>
        private bool scaleNumbersFormatAuto = true;

        /// <summary>
        /// format of the scale numbers.
        /// </summary>
        private string scaleNumbersFormat = "F0";

        /// <summary>
        /// This holds the number of the scale line to start writing numbers next to.
        /// </summary>
        private int scaleNumbersStartScaleLine = 0;

        /// <summary>
        /// This holds the scale line index step for writing numbers.
        /// </summary>
        private int scaleNumbersStepScaleLines = 1;

        /// <summary>
        /// This holds the angle relative to the tangent of the base arc at a scale line that is used to rotate numbers.
        /// </summary>
        private int scaleNumbersRotation = 1;

        /// <summary>
        /// This holds the scale numbers' color.
        /// </summary>
        private Color scaleNumbersColor = Color.Orange;
        #endregion
        #region needle

        /// <summary>
        /// This holds the radius of the needle.
        /// </summary>
        private int needleRadius = 50;

        /// <summary>
        /// This holds the width of the needle.
        /// </summary>
        private int needleWidth = 2;

        /// <summary>
        /// This holds the first color of the needle.
        /// </summary>
        private Color needleColor2 = Color.OrangeRed;

        /// <summary>
        /// This holds the second color of the needle.
        /// </summary>
        private Color needleColor1 = Color.Red;
        #endregion

        // =============================================================================
        // Construction / Initialisation
        // =============================================================================

        /// <summary>
        /// Initializes a new instance of the PSAngularGauge class.
        /// </summary>
        public PSAngularGauge()
        {
            // This call is required by the Windows.Forms Designer.
            this.InitializeComponent();

            // Beginning of the user-defined construction 
            // =====================================================================
            this.InitializeComponent2();
            // End of the user-defined construction 
            // =====================================================================
        }

        /// <summary>
        /// Initializes additional components.
        /// </summary>
        private void InitializeComponent2()
        {
            // Ensure smooth display and use of system background color
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            // Together with the empty OnPaintBackground, these styles make all painting happen in
            // OnPaint into a double buffer. DrawBackground has to fill the whole client area
            // itself.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            // Initialize controls
            this.Size = new System.Drawing.Size(144, 128);
            
            // Dictionary.Add throws on a duplicate key, so this runs exactly once, from the
            // constructor.
            propertiesList.Add(_PSVALUE_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSMINVALUE_PROPERTY_NAME, new PropertyModel(1));
            propertiesList.Add(_PSMAXVALUE_PROPERTY_NAME, new PropertyModel(2));
            propertiesList.Add(_PSUNIT_CAPTION_PROPERTY_NAME, new PropertyModel(3));
        }

        #region repaint events

        /// <summary>
        /// suppress background flickering
        /// </summary>
        /// <param name="pevent"></param>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            // do nothing
        }

        /// <summary>
        /// Called when the Control is resized.
        /// Resets entire drawing and refreshes.
        /// </summary>
        /// <param name="e">The standard resize event args.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // reset drawing and refresh
            this.drawGaugeBackground = true;
            this.Refresh();
        }

        /// <summary>
        /// Called when the Controls size has changed.
        /// Resets entire drawing and refreshes.
        /// </summary>
        /// <param name="e">The standard size changed event args.</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // reset drawing and refresh
            this.drawGaugeBackground = true;
            this.Refresh();
        }

        /// <summary>
        /// Called when the Control is asked to repaint.
        /// </summary>
        /// <param name="pe">The standard paint event args.</param>
        protected override void OnPaint(PaintEventArgs pe)
        {
            // Below 10 px in either dimension nothing is painted, not even the background.
            if (this.Width < 10 | this.Height < 10)
            {
                return;
            }

            // set draw background flag and refresh
            this.drawGaugeBackground = true;

            // draw background (always if draw flag is set for performance reasons)
            if (this.drawGaugeBackground)
            {
                this.drawGaugeBackground = false;
                // The background is painted before the needle. With the background erase
                // suppressed, the needle would otherwise be drawn over the previous frame.
                this.DrawBackground(pe.Graphics);
            }

            // draw the point
            this.DrawNeedle(pe.Graphics);
        }

        /// <summary>
        /// Resets the Graphics Device used in last repaint to default drawing state.
        /// </summary>
        /// <param name="g">The Graphics Device Object.</param>
        private void ResetGraphic(Graphics g)
        {
            g.TextRenderingHint = TextRenderingHint.SystemDefault;
            g.SmoothingMode = SmoothingMode.Default;
            g.PixelOffsetMode = PixelOffsetMode.Default;
            g.ResetTransform();
            g.ResetClip();
        }

        /// <summary>
        /// Draws the gauge background and all fix elements.
        /// </summary>
        /// <param name="g">The graphic device to draw on.</param>
        private void DrawBackground(Graphics g)
        {
            // erase background (this kinda acts as a clip-region)
            g.FillRectangle(new SolidBrush(this.BackColor), this.ClientRectangle);

            // OnPaintBackground does nothing, so the fill just above is the only thing that erases
            // the previous frame, and it must cover the whole client area. The calls below give
            // the stacking order: ranges cover the base arc, and ticks and numbers sit over the
            // ranges. Each step sets its own clip because the previous one leaves a ring-shaped
            // clip behind.
            this.DrawOuterArc(g);
            this.DrawBaseArc(g);
            this.DrawRanges(g);
            this.DrawScaleLinesAndNumbers(g);
            // DrawCaptions sets no clip or transform of its own. It relies on
            // DrawScaleLinesAndNumbers finishing with the clip at ClientRectangle and the
            // transform reset. Moving it earlier would put the captions inside a tick or range
            // clip.
            this.DrawCaptions(g);
        }

        /// <summary>
        /// Draws the outer arc (if visible).
        /// </summary>
        /// <param name="g">The graphic device to draw to.</param>
        private void DrawOuterArc(Graphics g)
        {
            // only draw if outer arc is visible
            if (!this.outerArcVisible)
            {
                return;
            }

            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            // With the defaults the outer disc (radius 90 around 70,70) is larger than the 144 x
            // 128 control, so this clip trims it to the client area.
            g.SetClip(this.ClientRectangle);

            // compute arc rectangle
            Rectangle arcRectangle1 = new Rectangle();
            arcRectangle1.X = this.center.X - this.outerArcRadius;
            arcRectangle1.Y = this.center.Y - this.outerArcRadius;
            arcRectangle1.Width = 2 * this.outerArcRadius;
            arcRectangle1.Height = 2 * this.outerArcRadius;

            // compute arc rectangle
            Rectangle arcRectangle2 = new Rectangle();
            // Each rectangle is inset on all sides by outerArcWidth truncated to an integer, so
            // 2.7 acts as 2. Each step reduces the diameter by twice that.
            arcRectangle2.X = arcRectangle1.X + (int)(this.outerArcWidth);
            arcRectangle2.Y = arcRectangle1.Y + (int)(this.outerArcWidth);
            arcRectangle2.Width = arcRectangle1.Width - 2 * (int)(this.outerArcWidth);
            arcRectangle2.Height = arcRectangle1.Height - 2 * (int)(this.outerArcWidth);

            // compute arc rectangle
            Rectangle arcRectangle3 = new Rectangle();
            arcRectangle3.X = arcRectangle2.X + (int)(this.outerArcWidth);
            arcRectangle3.Y = arcRectangle2.Y + (int)(this.outerArcWidth);
            arcRectangle3.Width = arcRectangle2.Width - 2 * (int)(this.outerArcWidth);
            arcRectangle3.Height = arcRectangle2.Height - 2 * (int)(this.outerArcWidth);

            // compute arc rectangle
            Rectangle arcRectangle4 = new Rectangle();
            arcRectangle4.X = arcRectangle3.X + (int)(this.outerArcWidth);
            arcRectangle4.Y = arcRectangle3.Y + (int)(this.outerArcWidth);
            arcRectangle4.Width = arcRectangle3.Width - 2 * (int)(this.outerArcWidth);
            arcRectangle4.Height = arcRectangle3.Height - 2 * (int)(this.outerArcWidth);

            // define outer color
            Color c1 = this.outerArcFillColor;
            Color c2 = ColorUtils.StepColor(this.outerArcFillColor, 20);

            // fill arc with flat color
            using (Brush lineBrush = new SolidBrush(this.outerArcFillColor))
            {
                g.FillEllipse(lineBrush, arcRectangle1);
            }

            // create gradient path
            GraphicsPath gPath = new GraphicsPath();
            gPath.AddEllipse(arcRectangle1);
            gPath.AddEllipse(arcRectangle3);
            // The clip is the disc of arcRectangle1 minus the disc of arcRectangle3, a ring 2 *
            // outerArcWidth thick. With radius 90 and width 2 that is the band between radius 86
            // and 90. The flat fill done before the clip stays visible inside that ring.
            g.SetClip(gPath);

            // overdraw outer arc with gradient
            using (System.Drawing.Brush b1 = new LinearGradientBrush(arcRectangle1, c1, c2, 45))
            {
                // Both gradient fills are limited to the ring. The first colours the whole ring
                // from c1 to c2, and the second overpaints its inner half, inside arcRectangle2,
                // with the colours swapped. The outer and inner halves therefore shade in opposite
                // directions.
                g.FillEllipse(b1, arcRectangle1);
            }

            // overdraw inner arc with gradient
            using (System.Drawing.Brush b2 = new LinearGradientBrush(arcRectangle2, c2, c1, 45))
            {
                g.FillEllipse(b2, arcRectangle2);
            }
        }

        /// <summary>
        /// Draws the base arc.
        /// </summary>
        /// <param name="g">The graphic device to draw to.</param>
        private void DrawBaseArc(Graphics g)
        {
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.SetClip(this.ClientRectangle);

            // A radius or width of 0 or less skips the base arc. Its angles use the same degree
            // convention as the ranges, so the default 142 + 256 ends at 38 degrees.
            if (this.baseArcRadius > 0)
            {
                Rectangle arcRectangle = new Rectangle(
                          this.center.X - this.baseArcRadius,
                          this.center.Y - this.baseArcRadius,
                          2 * this.baseArcRadius,
                          2 * this.baseArcRadius);

                if (this.baseArcWidth > 0)
                {
                    using (Pen arcPen = new Pen(this.baseArcColor, this.baseArcWidth))
                    {
                        g.DrawArc(arcPen, arcRectangle, this.baseArcStart, this.baseArcSweep);
                    }
                }
            }
        }

        /// <summary>
        /// Draws all current ranges.
        /// </summary>
        /// <param name="g">The graphic device to draw to.</param>
        private void DrawRanges(Graphics g)
        {
            // set draw behaviour
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;
            g.SetClip(this.ClientRectangle);

            // draw ranges
            double startAngle, sweepAngle;
            System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();
            for (int rangeNum = 0; rangeNum < NUMBER_OF_RANGES; ++rangeNum)
            {
                // only draw non empty and enabled ranges
                if (this.rangeEndValuesArray[rangeNum] > this.rangeStartValuesArray[rangeNum] && this.rangeEnabledArray[rangeNum])
                {
                    // compute arc angles
                    startAngle = this.baseArcStart + (this.rangeStartValuesArray[rangeNum] - this.minValue) * this.baseArcSweep / (this.maxValue - this.minValue);
                    // Values map linearly onto the base arc: angle = baseArcStart + (v - min) *
                    // baseArcSweep / (max - min). GDI+ angles run clockwise from the positive x
                    // axis because y grows downwards. With the defaults 142, 256 and 0..300, the
                    // value 150 maps to 142 + 128 = 270 degrees, straight up. A range over the
                    // full 0..300 sweeps all 256 degrees, from 142 to 398 (38) degrees.
                    sweepAngle = (this.rangeEndValuesArray[rangeNum] - this.rangeStartValuesArray[rangeNum]) * this.baseArcSweep / (this.maxValue - this.minValue);

                    // draw the range's pie slice
                    gPath.Reset();
                    // The path holds the outer pie and the inner pie. Under the path's default
                    // alternate fill mode their overlap drops out of the clip, leaving only the
                    // band between the inner and outer radius. Example: radii 68 and 75 leave a 7
                    // px wide band.
                    gPath.AddPie(
                        new Rectangle(
                            this.center.X - this.rangeOuterRadiusArray[rangeNum],
                            this.center.Y - this.rangeOuterRadiusArray[rangeNum],
                            2 * this.rangeOuterRadiusArray[rangeNum],
                            2 * this.rangeOuterRadiusArray[rangeNum]
                        ),
                        (float)startAngle,
                        (float)sweepAngle);
                    gPath.Reverse();
                    gPath.AddPie(
                        new Rectangle(
                            this.center.X - this.rangeInnerRadiusArray[rangeNum],
                            this.center.Y - this.rangeInnerRadiusArray[rangeNum],
                            2 * this.rangeInnerRadiusArray[rangeNum],
                            2 * this.rangeInnerRadiusArray[rangeNum]
                        ),
                        (float)startAngle,
                        (float)sweepAngle);
                    // The two Reverse calls leave the outer pie in its original direction and the
                    // inner pie running the other way. The inner pie therefore stays a hole even
                    // under a nonzero winding rule.
                    gPath.Reverse();

                    // fill range
                    g.SetClip(gPath);
                    using (Brush rangeBrush = new SolidBrush(this.rangeColorsArray[rangeNum]))
                    {
                        g.FillPie(rangeBrush,
                            new Rectangle(
                                this.center.X - this.rangeOuterRadiusArray[rangeNum],
                                this.center.Y - this.rangeOuterRadiusArray[rangeNum],
                                2 * this.rangeOuterRadiusArray[rangeNum],
                                2 * this.rangeOuterRadiusArray[rangeNum]),
                            (float)startAngle, (float)sweepAngle);
                    }
                }
            }
        }

        /// <summary>
        /// Draws all scale lines and numbers.
        /// </summary>
        /// <param name="g">The graphic device to draw onto.</param>
        private void DrawScaleLinesAndNumbers(Graphics g)
        {
            double nextValue;
            double scaleLineAngle;
            double scaleLineAngleRad;
            System.Drawing.Drawing2D.GraphicsPath gPath = new System.Drawing.Drawing2D.GraphicsPath();

            // determined clipping region is ok
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighSpeed;

            // draw scale lines
            for (byte majorScaleNum = 0; majorScaleNum < GUILibrary.Controls.Monitoring.PSAngularGauge.NB_MAJOR_SCALE_LINES; ++majorScaleNum)
            {
                // ---------- major scale line ----------

                // compute scale line start value
                double scaleLineValue = (double)majorScaleNum * this.scaleLinesMajorStepValue;
                double scaleLineValueAbsolute = this.minValue + scaleLineValue;

                // compute angle of scale line
                scaleLineAngle = (float)this.baseArcStart;
                // The tick angle uses the same linear mapping as the ranges. With the defaults,
                // major line k sits at 142 + k * 50 * 256 / 300 degrees, so k = 3 gives 270 (top)
                // and k = 6 gives 398, the end of the arc.
                scaleLineAngle = scaleLineAngle + scaleLineValue * (float)this.baseArcSweep / (this.maxValue - this.minValue);
                scaleLineAngleRad = (double)(scaleLineAngle) * (float)System.Math.PI / (double)180;

                // set clipping region for minor scale line
                gPath.Reset();
                // Each tick is drawn as a line from the centre to the outer radius. The clip, an
                // outer ellipse minus an inner ellipse, keeps only the part between the two radii.
                // Example: major radii 60 and 70 leave a 10 px tick, drawn 3 px wide.
                gPath.AddEllipse(
                    new Rectangle(
                        this.center.X - this.scaleLinesMajorOuterRadius,
                        this.center.Y - this.scaleLinesMajorOuterRadius,
                        2 * this.scaleLinesMajorOuterRadius,
                        2 * this.scaleLinesMajorOuterRadius
                    )
                );
                gPath.AddEllipse(
                    new Rectangle(
                    this.center.X - this.scaleLinesMajorInnerRadius,
                    this.center.Y - this.scaleLinesMajorInnerRadius,
                    2 * this.scaleLinesMajorInnerRadius,
                    2 * this.scaleLinesMajorInnerRadius
                    )
                );
                g.SetClip(gPath);

                // draw major scale line
                g.DrawLine(
                    new Pen(this.scaleLinesMajorColor, this.scaleLinesMajorWidth), 
                    (float)this.Center.X,
                    (float)this.Center.Y,
                    (float)(this.Center.X + this.scaleLinesMajorOuterRadius * Math.Cos(scaleLineAngleRad)),
                    (float)(this.Center.Y + this.scaleLinesMajorOuterRadius * Math.Sin(scaleLineAngleRad))
                );

                // ---------- minor scale lines ----------

                // prepare minor parameters
                if (majorScaleNum < GUILibrary.Controls.Monitoring.PSAngularGauge.NB_MAJOR_SCALE_LINES - 1)
                {
                    // Minor lines fill the gap after each major line, so none follow the last one.
                    // The gap is divided into count + 1 steps: 50 / (9 + 1) = 5 with the defaults,
                    // giving minor lines at +5, +10, ..., +45 from each major line. A count of 0
                    // draws no minor lines.
                    double minorStepValue = this.scaleLinesMajorStepValue / (double)(this.scaleLinesMinorNumberOf + 1);
                    for (byte minorScaleNum = 1; minorScaleNum <= this.scaleLinesMinorNumberOf; ++minorScaleNum)
                    {
                        // difference in value from beginning of major scale portion
                        nextValue = (double)(scaleLineValue + minorScaleNum * minorStepValue);

                        // compute angle of scale line
                        scaleLineAngle = (float)this.baseArcStart;
                        scaleLineAngle += nextValue * (float)this.baseArcSweep / (this.maxValue - this.minValue);
                        scaleLineAngleRad = (double)(scaleLineAngle) * (float)System.Math.PI / (double)180;

                        // check if draw an inter scale line or minor scale line (depending on number of minor scale lines)
                        if (this.scaleLinesMinorNumberOf % 2 != 0 && minorScaleNum == (this.scaleLinesMinorNumberOf - 1) / 2 + 1)
                        {
                            // set clipping region for inter scale line
                            gPath.Reset();
                            // This branch draws the middle minor line when the count is odd. With
                            // 9 minors that is minorScaleNum (9 - 1) / 2 + 1 = 5, half a major
                            // step (25 on a step of 50). It uses the inter radii, 60..70 by
                            // default, so it can be longer than the other minors at 63..70. With
                            // an even count every minor line uses the minor radii.
                            gPath.AddEllipse(
                                new Rectangle(
                                                this.center.X - this.scaleLinesInterOuterRadius,
                                                this.center.Y - this.scaleLinesInterOuterRadius,
                                                2 * this.scaleLinesInterOuterRadius,
                                                2 * this.scaleLinesInterOuterRadius
                                    )
                                );
                            gPath.AddEllipse(
                                new Rectangle(
                                                this.center.X - this.scaleLinesInterInnerRadius,
                                                this.center.Y - this.scaleLinesInterInnerRadius,
                                                2 * this.scaleLinesInterInnerRadius,
                                                2 * this.scaleLinesInterInnerRadius
                                    )
                                );
                            g.SetClip(gPath);

                            // draw minor scale line
                            using (Pen scaleLinesInterPen = new Pen(this.scaleLinesInterColor, this.scaleLinesInterWidth))
                            {
                                g.DrawLine(
                                    scaleLinesInterPen,
                                    (float)this.Center.X,
                                    (float)this.Center.Y,
                                    (float)(this.Center.X + this.scaleLinesInterOuterRadius * Math.Cos(scaleLineAngleRad)),
                                    (float)(this.Center.Y + this.scaleLinesInterOuterRadius * Math.Sin(scaleLineAngleRad))
                                );
                            }
                        }
                        else
                        {
                            // set clipping region for minor scale line
                            gPath.Reset();
                            gPath.AddEllipse(
                                new Rectangle(
                                                this.center.X - this.scaleLinesMinorOuterRadius,
                                                this.center.Y - this.scaleLinesMinorOuterRadius,
                                                2 * this.scaleLinesMinorOuterRadius,
                                                2 * this.scaleLinesMinorOuterRadius
                                    )
                                );
                            gPath.AddEllipse(
                                new Rectangle(
                                                this.center.X - this.scaleLinesMinorInnerRadius,
                                                this.center.Y - this.scaleLinesMinorInnerRadius,
                                                2 * this.scaleLinesMinorInnerRadius,
                                                2 * this.scaleLinesMinorInnerRadius
                                    )
                                );
                            g.SetClip(gPath);

                            // draw minor scale line
                            using (Pen scaleLinesMinorPen = new Pen(this.scaleLinesMinorColor, this.scaleLinesMinorWidth))
                            {
                                g.DrawLine(
                                    scaleLinesMinorPen,
                                    (float)this.Center.X,
                                    (float)this.Center.Y,
                                    (float)(this.Center.X + this.scaleLinesMinorOuterRadius * Math.Cos(scaleLineAngleRad)),
                                    (float)(this.Center.Y + this.scaleLinesMinorOuterRadius * Math.Sin(scaleLineAngleRad))
                                );
                            }
                        }
                    }
                }

                // ---------- major scale numbers ----------

                // compute number format if auto
                if (this.scaleNumbersFormatAuto)
                {
                    // Automatic format: the larger of |min| and |max|, truncated to a whole
                    // number, gives the number of integer digits, and 2 minus that count (at least
                    // 0) gives the decimals. Examples: max 300 gives 3 digits and "F0"; max 5.5
                    // gives 1 digit and "F1"; max 0.5 truncates to 0, counts 0 digits and gives
                    // "F2". In auto mode the computed format is written back into
                    // scaleNumbersFormat, so the ScaleNumbersFormat getter returns the last
                    // computed one.
                    long absMaxValue = System.Math.Max(Math.Abs((long)this.minValue), Math.Abs((long)this.maxValue));
                    int numIntDigits = 0;
                    if (0 < absMaxValue)
                    {
                        numIntDigits = absMaxValue.ToString(CultureInfo.InvariantCulture).Length;
                    }
                    int numFracDigits = System.Math.Max(0, 2 - numIntDigits);
                    this.scaleNumbersFormat = @"F" + numFracDigits.ToString(CultureInfo.InvariantCulture);
                }

                // get the scale value
                string text = scaleLineValueAbsolute.ToString(this.scaleNumbersFormat);

                // output 0 always as 0
                if (scaleLineValueAbsolute == 0)
                {
                    // A zero scale value is written as "0" whatever the format, so "F2" shows "0"
                    // rather than "0.00".
                    text = "0";
                }

                SizeF size = g.MeasureString(text, this.Font, -1, StringFormat.GenericTypographic);

                // set clipping region for drawing scale numbers
                g.SetClip(this.ClientRectangle);
                // Only zero versus non-zero is read here. Any non-zero ScaleNumbersRotation gives
                // the same rotation of 90 + the tick angle. That turns the text's upward direction
                // onto the outward radius: at 270 degrees the total is 360 and the number stands
                // upright at the top. The translation that follows is appended, so each number is
                // first rotated about its own anchor and then moved to the point on
                // scaleNumbersRadius (73 px by default) along the tick direction.
                if (this.scaleNumbersRotation != 0)
                {
                    // set draw behaviour
                    g.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

                    // create transformation context to circumvent Graphics rotation methods
                    // rotate around 90 degrees the angle to point 12 o'clock
                    g.RotateTransform(90 + (float)scaleLineAngle);
                }

                // transfer context to angle of scale number tick
                g.TranslateTransform(
                    this.Center.X + this.scaleNumbersRadius * (float)Math.Cos(scaleLineAngleRad),
                    this.Center.Y + this.scaleNumbersRadius * (float)Math.Sin(scaleLineAngleRad),
                    MatrixOrder.Append);

                // draw text
                using (Brush scaleNumbersBrush = new SolidBrush(this.scaleNumbersColor))
                {
                    // Drawing at (-width / 2, -height) centres the text on its anchor and places
                    // it entirely on the outer side of the number radius once the rotation is
                    // applied.
                    g.DrawString(
                        text,
                        this.Font,
                        scaleNumbersBrush,
                        -(float)size.Width / 2,
                        -(float)size.Height,
                        StringFormat.GenericTypographic);
                }

                // reset angle context
                g.ResetTransform();

                // The transform was reset just before, so rotations do not accumulate over the
                // seven numbers. The text hint is restored only in the case where it was changed.
                if (this.scaleNumbersRotation != 0)
                {
                    // restore draw behaviour
                    g.TextRenderingHint = TextRenderingHint.SystemDefault;
                }
            }

            // reset angle context
            g.ResetTransform();
        }

        /// <summary>
        /// Draws all defined (static) texts (title, captions).
        /// </summary>
        /// <param name="g">The graphic device to draw to.</param>
        private void DrawCaptions(Graphics g)
        {
            SizeF captionSize1 = new SizeF();
            SizeF captionSize2 = new SizeF();
            PointF captionPosition1 = new PointF();
            PointF captionPosition2 = new PointF();

            // Slots are drawn in index order, and slot 1 depends on that: it is placed directly
            // under slot 0 using slot 0's measured height. Empty texts are skipped. When slot 0 is
            // empty its size and position stay zero, so slot 1 starts at y = 0.
            for (int captionIndex = 0; captionIndex < NUMBER_OF_CAPTIONS; ++captionIndex)
            {
                // only draw if caption is not empty
                if (this.captionTextsArray[captionIndex] != String.Empty)
                {
                    switch (captionIndex)
                    {
                        case 0: // write value
                            captionSize1 = g.MeasureString(
                                this.captionTextsArray[captionIndex],
                                this.captionFontArray[captionIndex],
                                2 * this.baseArcRadius,
                                StringFormat.GenericTypographic);

                            captionPosition1.X = this.Center.X - captionSize1.Width / 2;
                            // Slot 0 is centred horizontally on the gauge centre, with its top 15
                            // px below the centre. Text wraps at the base arc's diameter, 140 px
                            // by default.
                            captionPosition1.Y = this.Center.Y + 15;

                            using (Brush captionBrush = new SolidBrush(this.captionColorsArray[captionIndex]))
                            {
                                g.DrawString(this.captionTextsArray[captionIndex],
                                             this.captionFontArray[captionIndex],
                                             captionBrush,
                                             captionPosition1.X,
                                             captionPosition1.Y,
                                             StringFormat.GenericTypographic);
                            }

                            break;

                        case 1:        // caption below
                            captionSize2 = g.MeasureString(
                                this.captionTextsArray[captionIndex],
                                this.captionFontArray[captionIndex],
                                2 * this.baseArcRadius,
                                StringFormat.GenericTypographic);

                            captionPosition2.X = this.Center.X - captionSize2.Width / 2;
                            captionPosition2.Y = captionPosition1.Y + captionSize1.Height;

                            using (Brush captionBrush = new SolidBrush(this.captionColorsArray[captionIndex]))
                            {
                                g.DrawString(
                                    this.captionTextsArray[captionIndex],
                                    this.captionFontArray[captionIndex],
                                    captionBrush,
                                    captionPosition2.X,
                                    captionPosition2.Y,
                                    StringFormat.GenericTypographic);
                            }

                            break;

                        default:
                            using (Brush captionBrush = new SolidBrush(this.captionColorsArray[captionIndex]))
                            {
                                g.DrawString(this.captionTextsArray[captionIndex],
                                    this.captionFontArray[captionIndex],
                                    captionBrush,
                                    this.captionPositionsArray[captionIndex].X,
                                    this.captionPositionsArray[captionIndex].Y,
                                    StringFormat.GenericTypographic);
                            }

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws the gauge's needle.
        /// </summary>
        /// <param name="g">The graphic object to draw to.</param>
        private void DrawNeedle(Graphics g)
        {
            // compute angle
            double angle = this.baseArcStart +
                           (this.value - this.minValue) * this.baseArcSweep / (this.maxValue - this.minValue);
            double angleRad = angle * (float)System.Math.PI / (double)180;

            // The Graphics still carries the smoothing, pixel offset, clip and text hint left by
            // DrawBackground. Resetting removes them, so the needle is neither clipped to the last
            // tick ring nor shifted by a leftover transform.
            ResetGraphic(g);

            // set draw behaviour
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.PixelOffsetMode = PixelOffsetMode.HighQuality;

            // draw needle
            Point[] needlePointsArray = new Point[3];
            // The needle is a triangle in local coordinates with its base across the pivot and its
            // tip along -y. With width 2 and radius 50 the points are (-4, 0), (4, 0) and (0,
            // -55).
            needlePointsArray[0] = new Point(-2 * this.needleWidth, 0);
            needlePointsArray[1] = new Point(2 * this.needleWidth, 0);
            needlePointsArray[2] = new Point(0, -(this.needleRadius + 5)); // +5 for anti aliasing

            using (Brush needleBrush = new SolidBrush(this.needleColor1))
            {
                // Rotating by 90 + angle turns local -y onto the value's direction. The mid-scale
                // angle of 270 with the defaults gives 360, so the needle points straight up. The
                // appended translation moves the rotated triangle from the origin to the centre.
                g.RotateTransform(90 + (float)(angle));
                g.TranslateTransform((float)this.center.X, (float)this.center.Y, MatrixOrder.Append);

                g.FillPolygon(needleBrush, needlePointsArray);
            }

            // compute colors
            Color c1 = this.needleColor2;
            Color c2 = ColorUtils.StepColor(this.needleColor2, 20); // -> get your darker colors here

            // compute needle's rotation bases
            Rectangle baseRectangle = new Rectangle();
            // The pivot disc has a diameter of 8 * needleWidth, 16 px with width 2. The inner disc
            // is 6 px smaller (10 px), leaving a 3 px gradient ring around a flat centre. Both are
            // drawn after the triangle so they cover its base.
            baseRectangle.Width = 2 * (this.needleWidth * 4);
            baseRectangle.Height = 2 * (this.needleWidth * 4);
            baseRectangle.X = this.center.X - baseRectangle.Width / 2;
            baseRectangle.Y = this.center.Y - baseRectangle.Height / 2;

            // overdraw base
            Rectangle innerCircleRectangle = new Rectangle();
            innerCircleRectangle.Width = baseRectangle.Width - 6;
            innerCircleRectangle.Height = baseRectangle.Height - 6;
            innerCircleRectangle.X = this.center.X - innerCircleRectangle.Width / 2;
            innerCircleRectangle.Y = this.center.Y - innerCircleRectangle.Height / 2;
            using (System.Drawing.Brush baseBrush = new LinearGradientBrush(baseRectangle, c1, c2, 135))
            {
                // The disc rectangles are already in client coordinates around center. Keeping the
                // needle's rotation and translation would move them a second time.
                g.ResetTransform();
                g.FillEllipse(baseBrush, baseRectangle);

                using (Brush innerBaseBrush = new SolidBrush(c1))
                {
                    g.FillEllipse(innerBaseBrush, innerCircleRectangle);
                }
            }
        }

        #endregion

        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (this.InvokeRequired)
            {
                // Calls from other threads are queued onto the UI thread and applied later, in
                // call order. The caller returns before the change is made.
                this.BeginInvoke((MethodInvoker)delegate()
                {
                    SetPropertyValue(propertyName, propertyValue);
                });
                return;
            }

            double newValue;
            switch (propertyName)
            {
                case _PSVALUE_PROPERTY_NAME:
                    // The text form of propertyValue is parsed with the invariant culture, so
                    // "12.5" is read and "12,5" is not. A text that does not parse is ignored and
                    // the previous value stays. A null propertyValue throws at ToString. Unknown
                    // property names fall through the switch and change nothing.
                    if (double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
                    {
                        this.localValue = newValue;
                        UpdateValueMinMax();
                    }
                    break;

                case _PSMINVALUE_PROPERTY_NAME:
                    if (double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
                    {
                        this.localMinValue = newValue;
                        UpdateValueMinMax();
                    }
                    break;

                case _PSMAXVALUE_PROPERTY_NAME:
                    if (double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
                    {
                        this.localMaxValue = newValue;
                        UpdateValueMinMax();
                    }
                    break;

                case _PSUNIT_CAPTION_PROPERTY_NAME:
                    // The unit goes into caption slot 1, the line under the value text.
                    // CaptionIndex is left at 1 afterwards, so later CaptionText, CaptionColor or
                    // CaptionFont calls act on that slot.
                    this.CaptionIndex = 1;
                    this.CaptionText = propertyValue.ToString();
                    break;
            }
        }

        

        private void UpdateValueMinMax()
        {
            // Value is assigned twice. This first assignment clamps to the limits still in force.
            // The one after the limit update repeats it against the new limits. The Value setter
            // does nothing when the incoming number equals the stored one, so the second call only
            // matters when the first one was clamped. Example: limits 0..100 and a new value of
            // 120 store 100 here, MaxValue then becomes 120, and the second call moves the needle
            // to 120.
            this.Value = localValue;

            // When the received value lies outside the received limits, the scale is widened to
            // reach it instead of pinning the needle at an end. Example: limits 0..100 with value
            // -20 give a scale of -20..100, and value 130 gives 0..130. localMinValue and
            // localMaxValue are left untouched, so the next update starts from the received limits
            // again. Every setter that changes something calls Refresh, so one update can repaint
            // the control several times.
            if (localValue < localMinValue)
            {
                this.MinValue = localValue;
                this.MaxValue = localMaxValue;
            }
            else if (localValue > localMaxValue)
            {
                this.MinValue = localMinValue;
                this.MaxValue = localValue;
            }
            else
            {
                this.MinValue = localMinValue;
                this.MaxValue = localMaxValue;
            }

            this.Value = localValue;

            // The range bounds are set end, then start, then end again, because each setter
            // rejects a value that would not keep start below end. Example with the selected range
            // at 0..300 and incoming limits -100..-50: end -50 is refused while start is still 0,
            // start -100 is accepted because it is below 300, and the repeated end -50 now passes.
            // With limits 400..500 the first end call succeeds and the third is a no-op. All three
            // calls act on the range chosen by RangeIndex, which starts at 0.
            this.RangeEndValue = localMaxValue;
            this.RangeStartValue = localMinValue;
            this.RangeEndValue = localMaxValue;
        }

        public object GetPropertyValue(string propertyName)
        {
            object value = null;

            switch (propertyName)
            {
                case _PSVALUE_PROPERTY_NAME:
                    value = this.Value;
                    break;

                case _PSMINVALUE_PROPERTY_NAME:
                    value = this.MinValue;
                    break;

                case _PSMAXVALUE_PROPERTY_NAME:
                    value = this.MaxValue;
                    break;

                case _PSUNIT_CAPTION_PROPERTY_NAME:
                    value = this.captionTextsArray[1];
                    break;
            }

            return value;
        }

        public Type PropertyObjectType
        {
            get { return propertyObjectType; }
            // A null assignment is ignored and the previous type is kept.
            set { if (value != null) propertyObjectType = value; }
        }

        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            // The live dictionary is returned, not a copy. Changes made by the caller, and
            // replacements made through the PS* setters, are visible on both sides.
            return this.propertiesList;
        }

        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.uiHandler = guiHandler;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Flag that's set if we're being disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        #endregion

        #region properties that we don't use

        /// <summary>
        /// not used
        /// </summary>
        public new bool AllowDrop
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// not used
        /// </summary>
        public new bool AutoSize
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// not used
        /// </summary>
        public new bool ForeColor
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// not used
        /// </summary>
        public new bool ImeMode
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// The back color of the gauge's background => invalidate here!
        /// </summary>
        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                // if value has changed redraw everything
                this.drawGaugeBackground = true;
                // Refresh repaints at once rather than waiting for the next paint message.
                this.Refresh();
            }
        }

        /// <summary>
        /// The Font used for the scale numbers => invalidate here!
        /// </summary>
        public override Font Font
        {
            get { return base.Font; }
            set
            {
                base.Font = value;
                // if value has changed redraw everything
                this.drawGaugeBackground = true;
                this.Refresh();
            }
        }

        /// <summary>
        /// The Background image layout for the gauge => invalidate here!
        /// </summary>
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set
            {
                base.BackgroundImageLayout = value;
                // if value has changed redraw everything
                this.drawGaugeBackground = true;
                this.Refresh();
            }
        }

        #endregion

        #region design time properties

        /// <summary>
        /// The gauge value. This should be in range of MinValue and MaxValue.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge values and location")]
        [Description("The gauge value.")]
        public double Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // The comparison uses the unclamped input, so a repeated out-of-range number still
                // reruns the setter. The stored value is clamped to MinValue..MaxValue. For
                // example, 350 on a 0..300 scale is kept as 300 and the needle rests at the end of
                // the arc. Caption slot 0 then receives the stored value formatted with the
                // invariant culture, e.g. "12.5", which is the text DrawCaptions writes below the
                // centre.
                if (this.value != value)
                {
                    // determine value constrained in max-/ min value range
                    this.value = Math.Min(
                        Math.Max(value, this.minValue), this.maxValue);

                    // update value caption
                    this.captionTextsArray[0] = this.value.ToString(CultureInfo.InvariantCulture);

                    // check if within range and raise event
                    if (this.DesignMode)
                    {
                        // At design time the background flag is set on every value change so the
                        // designer view repaints in full.
                        this.drawGaugeBackground = true;
                    }

                    for (int i = 0; i < NUMBER_OF_RANGES; ++i)
                    {
                        if (this.rangeStartValuesArray[i] <= this.value
                            && this.value <= this.rangeEndValuesArray[i]
                            && this.rangeEnabledArray[i])
                        {
                            // The event fires only on the transition into a range, not for every
                            // value inside it. The flag is cleared as soon as the value leaves the
                            // range or the range is disabled, so entering again fires again.
                            // Bounds are inclusive and ranges may overlap, so one assignment can
                            // raise the event for several indices, in index order, synchronously
                            // and before the repaint. The flags are only re-evaluated here. Moving
                            // a range's bounds or enabling it does not raise the event until Value
                            // changes.
                            if (!this.valueIsInRangeArray[i])
                            {
                                this.valueIsInRangeArray[i] = true;
                                if (this.ValueInRangeChanged != null)
                                {
                                    this.ValueInRangeChanged(this, new ValueInRangeChangedEventArgs(i));
                                }
                            }
                        }
                        else
                        {
                            // The flag is cleared whenever the value is outside the range or the
                            // range is disabled, so entering it again raises the event again.
                            this.valueIsInRangeArray[i] = false;
                        }
                    }

                    // refresh the gauge to redraw
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The center of the gauge (in the control's client area).
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge values and location")]
        [Description("The center of the gauge (in the control's client area).")]
        public Point Center
        {
            get
            {
                return this.center;
            }
            set
            {
                if (this.center != value)
                {
                    this.center = value;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The minimum value to show on the scale. Must be less than MaxValue.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge values and location")]
        [Description("The minimum value to show on the scale.")]
        public double MinValue
        {
            get
            {
                return this.minValue;
            }
            set
            {
                // A minimum at or above the current maximum is ignored without notice. Together
                // with the guard in MaxValue this keeps maxValue - minValue positive, which every
                // angle computation divides by.
                if (this.minValue != value && value < this.maxValue)
                {
                    this.minValue = value;

                    // stay in range
                    this.rangeStartValuesArray[0] = this.minValue;
                    // Range 0 is tied to the scale. Its start always follows the new minimum, and
                    // its end is lifted to at least the minimum. The major step is then recomputed
                    // as span / NB_MAJOR_SCALE_PORTIONS, so the seven major lines run exactly from
                    // min to max. For 0..300 the step is 300 / 6 = 50, giving lines at 0, 50, ...,
                    // 300.
                    this.rangeEndValuesArray[0] = this.rangeEndValuesArray[0] < this.minValue ? this.minValue : this.rangeEndValuesArray[0];

                    // update major scale step value
                    this.ScaleLinesMajorStepValue = (this.maxValue - this.minValue) / PSAngularGauge.NB_MAJOR_SCALE_PORTIONS;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The maximum value to show on the scale. Must be greater than MinValue.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge values and location")]
        [Description("The maximum value to show on the scale.")]
        public double MaxValue
        {
            get
            {
                return this.maxValue;
            }

            set
            {
                // A maximum at or below the current minimum is ignored, which keeps the span
                // positive.
                if (this.maxValue != value && value > this.minValue)
                {
                    this.maxValue = value;

                    // stay in range
                    this.rangeStartValuesArray[0] = this.rangeStartValuesArray[0] > this.maxValue ? this.maxValue : this.rangeStartValuesArray[0];
                    // Range 0's end always follows the new maximum, and its start is lowered to at
                    // most the maximum. The major step is recomputed the same way as in MinValue.
                    this.rangeEndValuesArray[0] = this.maxValue;

                    // update major scale step value
                    this.ScaleLinesMajorStepValue = (this.maxValue - this.minValue) / PSAngularGauge.NB_MAJOR_SCALE_PORTIONS;
                    
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        #region text

        /// <summary>
        /// The caption index. set this to a value of 0 up to 4 to change the corresponding caption's properties.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge captions")]
        [RefreshProperties(RefreshProperties.All)]
        [Description("The caption index. set this to a value of 0 up to 4 to change the corresponding caption's properties.")]
        public byte CaptionIndex
        {
            get
            {
                return this.captionIndex;
            }
            set
            {
                // Only 0 and 1 are accepted, the two caption slots. Any other value is ignored and
                // the current selection stays.
                if (this.captionIndex != value &&
                    0 <= value && value < PSAngularGauge.NUMBER_OF_CAPTIONS)
                {
                    this.captionIndex = value;
                }
            }
        }

        /// <summary>
        /// The color of the caption text.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge captions")]
        [Description("The color of the caption text.")]
        public Color CaptionColor
        {
            get
            {
                return this.captionColorsArray[this.captionIndex];
            }
            set
            {
                if (this.captionColorsArray[this.captionIndex] != value)
                {
                    this.captionColorsArray[this.captionIndex] = value;
                    this.CaptionColorsArray = this.captionColorsArray;

                    // if value has changed redraw background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The colors of captions.
        /// </summary>
        [Browsable(false)]
        public Color[] CaptionColorsArray
        {
            get
            {
                return this.captionColorsArray;
            }
            set
            {
                this.captionColorsArray = value;
            }
        }

        /// <summary>
        /// The text of the caption.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge captions")]
        [Description("The text of the caption.")]
        public string CaptionText
        {
            get
            {
                return this.captionTextsArray[this.captionIndex];
            }
            set
            {
                if (this.captionTextsArray[this.captionIndex] != value)
                {
                    this.captionTextsArray[this.captionIndex] = value;
                    this.CaptionTextsArray = this.captionTextsArray;

                    // if value has changed redraw background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The texts of the captions.
        /// </summary>
        [Browsable(false)]
        public string[] CaptionTextsArray
        {
            get
            {
                return this.captionTextsArray;
            }
            set
            {
                for (int captionIndex = 0; captionIndex < NUMBER_OF_CAPTIONS; ++captionIndex)
                {
                    this.captionTextsArray[captionIndex] = value[captionIndex];
                }
            }
        }

        /// <summary>
        /// The position of the caption.
        /// </summary>
        [Browsable(false)]
        [Category("AngularGauge captions")]
        [Description("The position of the caption.")]
        private Point CaptionPosition
        {
            get
            {
                return this.captionPositionsArray[this.captionIndex];
            }
            set
            {
                // Slots 0 and 1 are positioned by DrawCaptions relative to the centre, so stored
                // positions are taken only for higher slots.
                if (this.captionIndex != 0 && this.captionIndex != 1)
                {
                    if (this.captionPositionsArray[this.captionIndex] != value)
                    {
                        this.captionPositionsArray[this.captionIndex] = value;
                        this.CaptionPositionsArray = this.captionPositionsArray;

                        // if value has changed redraw everything
                        this.drawGaugeBackground = true;
                        this.Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// The positions of captions.
        /// </summary>
        [Browsable(false)]
        public Point[] CaptionPositionsArray
        {
            get
            {
                return this.captionPositionsArray;
            }
            set
            {
                this.captionPositionsArray = value;
            }
        }

        /// <summary>
        /// The font of the caption.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge captions")]
        [Description("The font of the caption.")]
        public Font CaptionFont
        {
            get
            {
                return this.captionFontArray[this.captionIndex];
            }
            set
            {
                if (this.captionFontArray[this.captionIndex] != value)
                {
                    this.captionFontArray[this.captionIndex] = value;
                    this.CaptionFontArray = this.captionFontArray;

                    // if value has changed redraw background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The fonts of the captions.
        /// </summary>
        [Browsable(false)]
        public Font[] CaptionFontArray
        {
            get
            {
                return this.captionFontArray;
            }
            set
            {
                this.captionFontArray = value;
            }
        }
        #endregion
        #region outer arc

        /// <summary>
        /// The radius of the outer arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge outer arc")] 
        [RefreshProperties(RefreshProperties.All)]
        [Description("The radius of the outer arc.")]
        public int OuterArcRadius
        {
            get
            {
                return this.outerArcRadius;
            }
            set
            {
                this.outerArcRadius = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// Set if the outer arc (and its background) is visible.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge outer arc")] [RefreshProperties(RefreshProperties.All)]
        [Description("Set if the outer arc (and its background) is visible.")]
        public bool OuterArcVisible
        {
            get
            {
                return this.outerArcVisible;
            }
            set
            {
                this.outerArcVisible = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// The width of the oute arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge outer arc")] 
        [RefreshProperties(RefreshProperties.All)]
        [Description("The width of the oute arc.")]
        public double OuterArcWidth
        {
            get
            {
                return this.outerArcWidth;
            }
            set
            {
                this.outerArcWidth = value;
                this.Refresh();
            }
        }

        /// <summary>
        /// The background color of the outer arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge outer arc")] 
        [RefreshProperties(RefreshProperties.All)]
        [Description("The background color of the outer arc.")]
        public Color OuterArcFillColor
        {
            get
            {
                return this.outerArcFillColor;
            }
            set
            {
                this.outerArcFillColor = value;
                this.Refresh();
            }
        }
        #endregion
        #region base arc / scale lines

        /// <summary>
        /// The color of the base arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge base arc")] 
        [Description("The color of the base arc.")]
        public Color BaseArcColor
        {
            get
            {
                return this.baseArcColor;
            }
            set
            {
                if (this.baseArcColor != value)
                {
                    this.baseArcColor = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The radius of the base arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge base arc")] 
        [Description("The radius of the base arc.")]
        public int BaseArcRadius
        {
            get
            {
                return this.baseArcRadius;
            }
            set
            {
                if (this.baseArcRadius != value)
                {
                    this.baseArcRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The start angle of the base arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge base arc")] 
        [Description("The start angle of the base arc.")]
        public int BaseArcStart
        {
            get
            {
                return this.baseArcStart;
            }
            set
            {
                if (this.baseArcStart != value)
                {
                    this.baseArcStart = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The sweep angle of the base arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge base arc")]
        [Description("The sweep angle of the base arc.")]
        public int BaseArcSweep
        {
            get
            {
                return this.baseArcSweep;
            }
            set
            {
                if (this.baseArcSweep != value)
                {
                    this.baseArcSweep = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The width of the base arc.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge base arc")] 
        [Description("The width of the base arc.")]
        public int BaseArcWidth
        {
            get
            {
                return this.baseArcWidth;
            }
            set
            {
                if (this.baseArcWidth != value)
                {
                    this.baseArcWidth = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The color of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Inter scale line")] 
        [Description("The color of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
        public Color ScaleLinesInterColor
        {
            get
            {
                return this.scaleLinesInterColor;
            }
            set
            {
                if (this.scaleLinesInterColor != value)
                {
                    this.scaleLinesInterColor = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The inner radius of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Inter scale line")] 
        [Description("The inner radius of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
        public int ScaleLinesInterInnerRadius
        {
            get
            {
                return this.scaleLinesInterInnerRadius;
            }
            set
            {
                if (this.scaleLinesInterInnerRadius != value)
                {
                    this.scaleLinesInterInnerRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The outer radius of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Inter scale line")] 
        [Description("The outer radius of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
        public int ScaleLinesInterOuterRadius
        {
            get
            {
                return this.scaleLinesInterOuterRadius;
            }
            set
            {
                if (this.scaleLinesInterOuterRadius != value)
                {
                    this.scaleLinesInterOuterRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The width of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Inter scale line")] 
        [Description("The width of the inter scale lines which are the middle scale lines for an uneven number of minor scale lines.")]
        public int ScaleLinesInterWidth
        {
            get
            {
                return this.scaleLinesInterWidth;
            }
            set
            {
                if (this.scaleLinesInterWidth != value)
                {
                    this.scaleLinesInterWidth = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The number of minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Minor scale line")] 
        [Description("The number of minor scale lines.")]
        public int ScaleLinesMinorNumberOf
        {
            get
            {
                return this.scaleLinesMinorNumberOf;
            }
            set
            {
                if (this.scaleLinesMinorNumberOf != value)
                {
                    this.scaleLinesMinorNumberOf = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The color of the minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Minor scale line")] 
        [Description("The color of the minor scale lines.")]
        public Color ScaleLinesMinorColor
        {
            get
            {
                return this.scaleLinesMinorColor;
            }
            set
            {
                if (this.scaleLinesMinorColor != value)
                {
                    this.scaleLinesMinorColor = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The inner radius of the minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Minor scale line")] 
        [Description("The inner radius of the minor scale lines.")]
        public int ScaleLinesMinorInnerRadius
        {
            get
            {
                return this.scaleLinesMinorInnerRadius;
            }
            set
            {
                if (this.scaleLinesMinorInnerRadius != value)
                {
                    this.scaleLinesMinorInnerRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The outer radius of the minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Minor scale line")] 
        [Description("The outer radius of the minor scale lines.")]
        public int ScaleLinesMinorOuterRadius
        {
            get
            {
                return this.scaleLinesMinorOuterRadius;
            }
            set
            {
                if (this.scaleLinesMinorOuterRadius != value)
                {
                    this.scaleLinesMinorOuterRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The width of the minor scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Minor scale line")] 
        [Description("The width of the minor scale lines.")]
        public int ScaleLinesMinorWidth
        {
            get
            {
                return this.scaleLinesMinorWidth;
            }
            set
            {
                if (this.scaleLinesMinorWidth != value)
                {
                    this.scaleLinesMinorWidth = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The step value of the major scale lines
        ///                                             This property has a private visibility because it is computed
        ///                                             according to the value of max and min.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Major scale line")] 
        [Description("The step value of the major scale lines\r\n                                            This property has a private visibility because it is computed\r\n                                            according to the value of max and min.")]
        private double ScaleLinesMajorStepValue
        {
            get
            {
                return this.scaleLinesMajorStepValue;
            }
            set
            {
                // Only a positive step smaller than the whole span is taken. span / 6 always meets
                // that while the span is positive. The property is private, so the step changes
                // only through MinValue and MaxValue.
                if (this.scaleLinesMajorStepValue != value && 0 < value && value < this.maxValue - this.minValue)
                {
                    this.scaleLinesMajorStepValue = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The color of the major scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Major scale line")]
        [Description("The color of the major scale lines.")]
        public Color ScaleLinesMajorColor
        {
            get
            {
                return this.scaleLinesMajorColor;
            }
            set
            {
                if (this.scaleLinesMajorColor != value)
                {
                    this.scaleLinesMajorColor = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The inner radius of the major scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Major scale line")] 
        [Description("The inner radius of the major scale lines.")]
        public int ScaleLinesMajorInnerRadius
        {
            get
            {
                return this.scaleLinesMajorInnerRadius;
            }
            set
            {
                if (this.scaleLinesMajorInnerRadius != value)
                {
                    this.scaleLinesMajorInnerRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The outer radius of the major scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Major scale line")] 
        [Description("The outer radius of the major scale lines.")]
        public int ScaleLinesMajorOuterRadius
        {
            get
            {
                return this.scaleLinesMajorOuterRadius;
            }
            set
            {
                if (this.scaleLinesMajorOuterRadius != value)
                {
                    this.scaleLinesMajorOuterRadius = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The width of the major scale lines.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge Major scale line")] 
        [Description("The width of the major scale lines.")]
        public int ScaleLinesMajorWidth
        {
            get
            {
                return this.scaleLinesMajorWidth;
            }
            set
            {
                if (this.scaleLinesMajorWidth != value)
                {
                    this.scaleLinesMajorWidth = value;

                    // re-draw the gauge background
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        #endregion

        #region ranges
        // -----------------------------------------------------------------------------
        //                              Ranges properties        
        // -----------------------------------------------------------------------------

        /// <summary>
        /// The range index. set this to a value of 0 up to 4 to change the corresponding range's properties.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")] [RefreshProperties(RefreshProperties.All)]
        [Description("The range index. set this to a value of 0 up to 4 to change the corresponding range's properties.")]
        public byte RangeIndex
        {
            get
            {
                return this.rangeIndex;
            }
            set
            {
                // Only 0 to NUMBER_OF_RANGES - 1 (0..2) is accepted. Other values are ignored and
                // the selection stays. All Range* properties act on the selected index.
                if (this.rangeIndex != value &&
                    0 <= value && value < PSAngularGauge.NUMBER_OF_RANGES)
                {
                    this.rangeIndex = value;
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Enables or disables the range selected by Range_Idx.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")] 
        [Description("Enables or disables the range selected by Range_Idx.")]
        public bool RangeEnabled
        {
            get
            {
                return this.rangeEnabledArray[this.rangeIndex];
            }
            set
            {
                if (this.rangeEnabledArray[this.rangeIndex] != value)
                {
                    this.rangeEnabledArray[this.rangeIndex] = value;

                    this.RangesEnabledArray = this.rangeEnabledArray;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Flags which ranges are enabled.
        /// </summary>
        [Browsable(false)]
        public bool[] RangesEnabledArray
        {
            get
            {
                return this.rangeEnabledArray;
            }
            set
            {
                this.rangeEnabledArray = value;
            }
        }

        /// <summary>
        /// The color of the range.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")] 
        [Description("The color of the range.")]
        public Color RangeColor
        {
            get
            {
                return this.rangeColorsArray[this.rangeIndex];
            }
            set
            {
                if (this.rangeColorsArray[this.rangeIndex] != value)
                {
                    this.rangeColorsArray[this.rangeIndex] = value;

                    this.RangesColorsArray = this.rangeColorsArray;
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The colors of the ranges.
        /// </summary>
        [Browsable(false)]
        public Color[] RangesColorsArray
        {
            get
            {
                return this.rangeColorsArray;
            }
            set
            {
                this.rangeColorsArray = value;
            }
        }

        /// <summary>
        /// The start value of the range, must be less than RangeEndValue.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")]
        [Description("The start value of the range, must be less than RangeEndValue.")]
        public double RangeStartValue
        {
            get
            {
                return this.rangeStartValuesArray[this.rangeIndex];
            }
            set
            {
                // The new start must be below the selected range's current end, otherwise it is
                // ignored. To move a range above its current end, set the end first. Example: for
                // a range at 0..50 to become 100..150, set the end to 150 first, then the start to
                // 100.
                if (this.rangeStartValuesArray[this.rangeIndex] != value && value < this.rangeEndValuesArray[this.rangeIndex])
                {
                    this.rangeStartValuesArray[this.rangeIndex] = value;

                    this.RangesStartValuesArray = this.rangeStartValuesArray;
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The start values of the ranges, each of which must be less than its corresponding end value.
        /// </summary>
        [Browsable(false)]
        public double[] RangesStartValuesArray
        {
            get
            {
                return this.rangeStartValuesArray;
            }
            set
            {
                this.rangeStartValuesArray = value;
            }
        }

        /// <summary>
        /// The end value of the range. Must be greater than RangeStartValue.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")] 
        [Description("The end value of the range. Must be greater than RangeStartValue.")]
        public double RangeEndValue
        {
            get
            {
                return this.rangeEndValuesArray[this.rangeIndex];
            }
            set
            {
                // The new end must be above the selected range's current start, otherwise it is
                // ignored. To move a range below its current start, set the start first.
                if (this.rangeEndValuesArray[this.rangeIndex] != value && this.rangeStartValuesArray[this.rangeIndex] < value)
                {
                    this.rangeEndValuesArray[this.rangeIndex] = value;

                    this.RangesEndValuesArray = this.rangeEndValuesArray;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The end values of the ranges, each of which must be greater than its corresponding start value.
        /// </summary>
        [Browsable(false)]
        public double[] RangesEndValuesArray
        {
            get
            {
                return this.rangeEndValuesArray;
            }
            set
            {
                this.rangeEndValuesArray = value;
            }
        }

        /// <summary>
        /// The inner radius of the range.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")]
        [Description("The inner radius of the range.")]
        public int RangeInnerRadius
        {
            get
            {
                return this.rangeInnerRadiusArray[this.rangeIndex];
            }
            set
            {
                if (this.rangeInnerRadiusArray[this.rangeIndex] != value)
                {
                    this.rangeInnerRadiusArray[this.rangeIndex] = value;

                    this.RangeInnerRadiusArray = this.rangeInnerRadiusArray;
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The inner radii of the ranges.
        /// </summary>
        [Browsable(false)]
        public int[] RangeInnerRadiusArray
        {
            get
            {
                return this.rangeInnerRadiusArray;
            }
            set
            {
                this.rangeInnerRadiusArray = value;
            }
        }

        /// <summary>
        /// The inner radius of the range.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge range")]
        [Description("The inner radius of the range.")]
        public int RangeOuterRadius
        {
            get
            {
                return this.rangeOuterRadiusArray[this.rangeIndex];
            }
            set
            {
                if (this.rangeOuterRadiusArray[this.rangeIndex] != value)
                {
                    this.rangeOuterRadiusArray[this.rangeIndex] = value;

                    this.RangeOuterRadiusArray = this.rangeOuterRadiusArray;
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The outer radii of the ranges.
        /// </summary>
        [Browsable(false)]
        public int[] RangeOuterRadiusArray
        {
            get
            {
                return this.rangeOuterRadiusArray;
            }
            set
            {
                this.rangeOuterRadiusArray = value;
            }
        }
        #endregion
        #region scale numbers

        /// <summary>
        /// The radius of the scale numbers.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The radius of the scale numbers.")]
        public int ScaleNumbersRadius
        {
            get
            {
                return this.scaleNumbersRadius;
            }
            set
            {
                if (this.scaleNumbersRadius != value)
                {
                    this.scaleNumbersRadius = value;
                    
                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The color of the scale numbers.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The color of the scale numbers.")]
        public Color ScaleNumbersColor
        {
            get
            {
                return this.scaleNumbersColor;
            }
            set
            {
                if (this.scaleNumbersColor != value)
                {
                    this.scaleNumbersColor = value;

                    // if value has changed redraw scale numbers
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The format of the scale numbers.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The format of the scale numbers.")]
        public string ScaleNumbersFormat
        {
            get
            {
                return this.scaleNumbersFormat;
            }
            set
            {
                if (this.scaleNumbersFormat != value)
                {
                    // Setting any explicit format switches automatic formatting off for good.
                    // Nothing in this class turns it back on.
                    this.scaleNumbersFormatAuto = false;
                    this.scaleNumbersFormat = value;

                    // if value has changed redraw scale numbers
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The number of the scale line to start writing numbers next to.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The number of the scale line to start writing numbers next to.")]
        public int ScaleNumbersStartScaleLine
        {
            get
            {
                return this.scaleNumbersStartScaleLine;
            }
            set
            {
                if (this.scaleNumbersStartScaleLine != value)
                {
                    // Values below 1 are stored as 1.
                    this.scaleNumbersStartScaleLine = Math.Max(value, 1);
                    
                    // if value has changed redraw scale numbers
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The number of scale line steps for writing numbers.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The number of scale line steps for writing numbers.")]
        public int ScaleNumbersStepScaleLines
        {
            get
            {
                return this.scaleNumbersStepScaleLines;
            }
            set
            {
                if (this.scaleNumbersStepScaleLines != value)
                {
                    this.scaleNumbersStepScaleLines = Math.Max(value, 1);

                    // if value has changed redraw scale numbers
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The angle relative to the tangent of the base arc at a scale line that is used to rotate numbers. 
        /// set to 0 for no rotation or e.g. set to 90.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge scale numbers")] 
        [Description("The angle relative to the tangent of the base arc at a scale line that is used to rotate numbers. set to 0 for no rotation or e.g. set to 90.")]
        public int ScaleNumbersRotation
        {
            get
            {
                return this.scaleNumbersRotation;
            }
            set
            {
                if (this.scaleNumbersRotation != value)
                {
                    this.scaleNumbersRotation = value;

                    // if value has changed redraw scale numbers
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }
        #endregion
        #region needle

        /// <summary>
        /// The radius of the needle.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge needle")] 
        [Description("The radius of the needle.")]
        public int NeedleRadius
        {
            get
            {
                return this.needleRadius;
            }
            set
            {
                if (this.needleRadius != value)
                {
                    this.needleRadius = value;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The first color of the needle.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge needle")] 
        [Description("The first color of the needle.")]
        public Color NeedleColor1
        {
            get
            {
                return this.needleColor1;
            }
            set
            {
                if (this.needleColor1 != value)
                {
                    this.needleColor1 = value;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The second color of the needle.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge needle")] 
        [Description("The second color of the needle.")]
        public Color NeedleColor2
        {
            get
            {
                return this.needleColor2;
            }
            set
            {
                if (this.needleColor2 != value)
                {
                    this.needleColor2 = value;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// The width of the needle.
        /// </summary>
        [Browsable(true)]
        [Category("AngularGauge needle")] 
        [Description("The width of the needle.")]
        public int NeedleWidth
        {
            get
            {
                return this.needleWidth;
            }
            set
            {
                if (this.needleWidth != value)
                {
                    this.needleWidth = value;

                    // if value has changed redraw everything
                    this.drawGaugeBackground = true;
                    this.Refresh();
                }
            }
        }
        #endregion

        #region properties awares of data interface
        /// <summary>
        /// The gauge value.
        /// </summary>
        [Browsable(true)]
        [Description("The gauge value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSValue
        {
            get
            {
                // Replacing a PS* entry swaps the object held in the shared dictionary, which
                // GetAttributesPropertiesList hands out.
                return propertiesList[_PSVALUE_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSVALUE_PROPERTY_NAME] = value;
            }
        }


        /// <summary>
        /// The gauge minimum value.
        /// </summary>
        [Browsable(true)]
        [Description("The gauge minimum value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSMinValue
        {
            get
            {
                return propertiesList[_PSMINVALUE_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSMINVALUE_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// The gauge maximum value.
        /// </summary>
        [Browsable(true)]
        [Description("The gauge maximum value.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSMaxValue
        {
            get
            {
                return propertiesList[_PSMAXVALUE_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSMAXVALUE_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// The gauge unit caption.
        /// </summary>
        [Browsable(true)]
        [Description("The gauge unit caption.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public PropertyModel PSUnitCaption
        {
            get
            {
                return propertiesList[_PSUNIT_CAPTION_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSUNIT_CAPTION_PROPERTY_NAME] = value;
            }
        }
        #endregion
        #endregion
    }
}
