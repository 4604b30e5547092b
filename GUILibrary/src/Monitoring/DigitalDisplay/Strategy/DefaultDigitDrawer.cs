/*
 * Draws one seven-segment digit into a bitmap sized to the drawing zone. Seven GraphicsPath
 * outlines, lettered A to G, are rebuilt by ComputeSegments once in the constructor and again
 * whenever Zone is assigned. DrawCustom then strokes or fills every path: letters in the caller's
 * list get the full foreColor and the rest get a copy of that color at reduced alpha. Subclasses
 * implement GetBitmap to choose which letters are lit, and may override any single ComputeSegment
 * method to reshape that segment. The zone must have a positive width and height before anything
 * is painted.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy
{
    public abstract class DefaultDigitDrawer : Drawer
    {
        /// <summary>
        /// Alpha (0 to 255) applied to unlit segments through Color.FromArgb, which throws for
        /// values outside that range. These initializers are always replaced, because the only
        /// constructor assigns every one of these fields.
        /// </summary>
        private int segmentInactiveAlpha = 20;
        /// <summary>
        /// Inset in pixels between a segment's outer edge and its parallel inner edge.
        /// </summary>
        private int segmentThickness = 5;
        /// <summary>
        /// Gap in pixels kept at both ends of the horizontal bars and between the upper and lower
        /// vertical bars.
        /// </summary>
        private int segmentSpaceWidth = 4;

        /// <summary>
        /// Chooses stroke or fill in DrawCustom. It is read on every draw, so a change applies to
        /// the next bitmap without rebuilding any geometry.
        /// </summary>
        private DrawDigitMode drawMode = DrawDigitMode.DrawOnlyBorder;

        #region strategy specific variables

        //segments
        GraphicsPath segmentA;
        /// <summary>
        /// Traced from their coordinates, A is the top bar, B upper right, C lower right, D bottom,
        /// E lower left, F upper left and G the middle. Each path object lives for the whole drawer
        /// and is only refilled in place.
        /// </summary>
        GraphicsPath segmentB;
        GraphicsPath segmentC;
        GraphicsPath segmentD;
        GraphicsPath segmentE;
        GraphicsPath segmentF;
        GraphicsPath segmentG;

        /// <summary>
        /// Length of the top, middle and bottom bars: zone width minus both gaps, minus one. It
        /// stays zero until a non-empty zone is seen.
        /// </summary>
        private int segmentHorizontalWidth;
        /// <summary>
        /// Length of each vertical bar: zone height minus one gap, halved with integer division,
        /// minus one.
        /// </summary>
        private int segmentVerticalWidth;

        #endregion

        #region Properties

        public override Context.DrawingZone Zone
        {
            get { return base.Zone; }
            // ComputeSegments runs after the base setter and reads drawingZone rather than the
            // value argument.
            set
            {
                base.Zone = value;
                ComputeSegments();
            }
        }

        /// <summary>
        /// Defines the DrawMode
        /// </summary>
        public DrawDigitMode DrawMode
        {
            get { return drawMode; }
            set { drawMode = value; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes the drawer with the segment geometry and color.
        /// </summary>
        /// <param name="segmentThickness">thickness of the segment</param>
        /// <param name="segmentSpaceWidth">space between adjacent segments</param>
        /// <param name="segmentInactiveAlpha">alpha of the inactive segments</param>
        protected DefaultDigitDrawer( int segmentThickness, int segmentInactiveAlpha, int segmentSpaceWidth, DrawDigitMode drawMode, Color segmentColor)
        {
            // The paths must exist before ComputeSegments runs. If the zone is still empty here,
            // ComputeSegments returns early and the paths stay empty until Zone is assigned.
            segmentA = new GraphicsPath();
            segmentB = new GraphicsPath();
            segmentC = new GraphicsPath();
            segmentD = new GraphicsPath();
            segmentE = new GraphicsPath();
            segmentF = new GraphicsPath();
            segmentG = new GraphicsPath();
            this.segmentThickness = segmentThickness;
            this.segmentInactiveAlpha = segmentInactiveAlpha;
            this.segmentSpaceWidth = segmentSpaceWidth;
            this.drawMode = drawMode;
            this.foreColor = segmentColor;
            ComputeSegments();
        }
        #endregion

        #region protected  methods

        /// <summary>
        /// Returns a new bitmap that the caller owns. Letters are matched exactly and
        /// case-sensitively against "A" to "G", and unknown letters are ignored. A null or empty
        /// list leaves all seven segments at inactive alpha. If drawMode matches neither case, the
        /// bitmap comes back unpainted.
        /// </summary>
        protected Bitmap DrawCustom( IList<string> activeSegmentsID)
        {
            // A zone with no positive width or height yields a blank 10 by 10 bitmap instead of
            // reaching the Bitmap constructor with an invalid size.
            if ( drawingZone.Width <= 0 || !(drawingZone.Height > 0))
                return new Bitmap(10, 10);
            Bitmap bmpResult = new Bitmap(drawingZone.Width, drawingZone.Height);

            using ( Graphics graph = Graphics.FromImage(bmpResult))
            {

                switch (drawMode)
                {
                    case DrawDigitMode.DrawOnlyBorder:
                    // Each path is stroked with a one-pixel pen. Unlit segments use the same color
                    // with its alpha replaced by segmentInactiveAlpha, so they stay faintly
                    // visible.
                    using (Pen forecolorPen = new Pen(foreColor))
                    using (Pen transparentPen = new Pen(Color.FromArgb(segmentInactiveAlpha, foreColor)))
                        {
                            if (activeSegmentsID != null && activeSegmentsID.Contains("A"))
                                graph.DrawPath(forecolorPen, segmentA);
                            else
                                graph.DrawPath(transparentPen, segmentA);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("B"))
                                graph.DrawPath(forecolorPen, segmentB);
                            else
                                graph.DrawPath(transparentPen, segmentB);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("C"))
                                graph.DrawPath(forecolorPen, segmentC);
                            else
                                graph.DrawPath(transparentPen, segmentC);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("D"))
                                graph.DrawPath(forecolorPen, segmentD);
                            else
                                graph.DrawPath(transparentPen, segmentD);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("E"))
                                graph.DrawPath(forecolorPen, segmentE);
                            else
                                graph.DrawPath(transparentPen, segmentE);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("F"))
                                graph.DrawPath(forecolorPen, segmentF);
                            else
                                graph.DrawPath(transparentPen, segmentF);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("G"))
                                graph.DrawPath(forecolorPen, segmentG);
                            else
                                graph.DrawPath(transparentPen, segmentG);
                        }
                        break;
                    case DrawDigitMode.FillOnlyBackground:
                    // This mirrors the outline branch with solid brushes, so each segment is a
                    // filled shape instead of an outline.
                    using (Brush forecolorBrush = new SolidBrush(foreColor))
                    using (Brush transparentBrush = new SolidBrush(Color.FromArgb(segmentInactiveAlpha, foreColor)))
                        {
                            if (activeSegmentsID != null && activeSegmentsID.Contains("A"))
                                graph.FillPath(forecolorBrush, segmentA);
                            else
                                graph.FillPath(transparentBrush, segmentA);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("B"))
                                graph.FillPath(forecolorBrush, segmentB);
                            else
                                graph.FillPath(transparentBrush, segmentB);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("C"))
                                graph.FillPath(forecolorBrush, segmentC);
                            else
                                graph.FillPath(transparentBrush, segmentC);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("D"))
                                graph.FillPath(forecolorBrush, segmentD);
                            else
                                graph.FillPath(transparentBrush, segmentD);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("E"))
                                graph.FillPath(forecolorBrush, segmentE);
                            else
                                graph.FillPath(transparentBrush, segmentE);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("F"))
                                graph.FillPath(forecolorBrush, segmentF);
                            else
                                graph.FillPath(transparentBrush, segmentF);

                            if (activeSegmentsID != null && activeSegmentsID.Contains("G"))
                                graph.FillPath(forecolorBrush, segmentG);
                            else
                                graph.FillPath(transparentBrush, segmentG);
                        }
                        break;
                }
            }
            return bmpResult;
        }
        #endregion

        /// <summary>
        /// The lengths must be set before the seven calls, since every ComputeSegment method reads
        /// them. A zero width or height leaves the previous lengths and paths untouched.
        /// </summary>
        private void ComputeSegments()
        {
            if (  drawingZone.Width == 0 ||  drawingZone.Height == 0)
                return;
            segmentHorizontalWidth = drawingZone.Width - (2 * segmentSpaceWidth);
            segmentVerticalWidth = (drawingZone.Height - segmentSpaceWidth) / 2;

            // With a 40 by 70 zone and a gap of 4, the horizontal length is 40 - 8 = 32, then 31,
            // and the vertical length is (70 - 4) / 2 = 33, then 32. The right edge then lands at
            // x = 31 + 8 = 39 and the bottom at y = 2*32 + 4 = 68, both inside the 40 by 70
            // bitmap.
            segmentHorizontalWidth--;
            segmentVerticalWidth--;            
                       
            ComputeSegmentA( );
            ComputeSegmentB( );
            ComputeSegmentC( );
            ComputeSegmentD( );
            ComputeSegmentE( );
            ComputeSegmentF( );
            ComputeSegmentG( );
        }
      
        /// <summary>
        /// The top bar is a trapezoid whose long edge is on y = 0 and which narrows by the
        /// thickness at each end. With gap 4, length 31 and thickness 5, its corners are (4,0),
        /// (35,0), (30,5) and (9,5).
        /// </summary>
        protected virtual void ComputeSegmentA()
        {           
            var Point1 = new PointF(segmentSpaceWidth, 0);
            var Point2 = new PointF(Point1.X + segmentHorizontalWidth, Point1.Y);
            var Point3 = new PointF(Point2.X - segmentThickness, Point2.Y + segmentThickness);
            var Point4 = new PointF(Point3.X - segmentHorizontalWidth + (2 * segmentThickness), Point3.Y);
                       
            // Reset clears the old figure, so repeated zone changes do not pile extra polygons
            // into the same path.
            this.segmentA.Reset();
            this.segmentA.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The upper right bar runs down the right edge from y = 0 to the vertical length. For the
        /// example zone its corners are (39,0), (39,32), (34,27) and (34,5).
        /// </summary>
        protected virtual void ComputeSegmentB()
        {
            var Point1 = new PointF(segmentHorizontalWidth + (2 * segmentSpaceWidth), 0);
            var Point2 = new PointF(Point1.X, Point1.Y + segmentVerticalWidth);
            var Point3 = new PointF(Point2.X - segmentThickness, Point2.Y - segmentThickness);
            var Point4 = new PointF(Point3.X, Point3.Y - segmentVerticalWidth + (2 * segmentThickness));
           
        this.segmentB.Reset();
            this.segmentB.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The lower right bar starts one gap below B. Example corners: (39,36), (39,68), (34,63)
        /// and (34,41).
        /// </summary>
        protected virtual void ComputeSegmentC()
        {
            var Point1 = new PointF(  segmentHorizontalWidth + (2 * segmentSpaceWidth), ( segmentVerticalWidth + segmentSpaceWidth));
            var Point2 = new PointF(Point1.X, Point1.Y + segmentVerticalWidth);
            var Point3 = new PointF(Point2.X - segmentThickness, Point2.Y - segmentThickness);
            var Point4 = new PointF(Point3.X, Point3.Y - segmentVerticalWidth + (2 * segmentThickness));
                                  
            this.segmentC.Reset();
            this.segmentC.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The bottom bar mirrors A, with its long edge on y = 2*vertical + gap. Example corners:
        /// (35,68), (4,68), (9,63) and (30,63).
        /// </summary>
        protected virtual void ComputeSegmentD()
        {
            var Point1 = new PointF(segmentHorizontalWidth + segmentSpaceWidth, (2 * segmentVerticalWidth) + segmentSpaceWidth);
            var Point2 = new PointF(Point1.X - segmentHorizontalWidth, Point1.Y);
            var Point3 = new PointF(Point2.X + segmentThickness, Point2.Y - segmentThickness);
            var Point4 = new PointF(Point3.X + segmentHorizontalWidth - (2 * segmentThickness), Point3.Y);
                       
            this.segmentD.Reset();
            this.segmentD.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The lower left bar lies on x = 0 and mirrors C. Example corners: (0,68), (0,36), (5,41)
        /// and (5,63).
        /// </summary>
        protected virtual void ComputeSegmentE()
        {
            var Point1 = new PointF(0, (2 * segmentVerticalWidth) + segmentSpaceWidth);
            var Point2 = new PointF(Point1.X, Point1.Y - segmentVerticalWidth);
            var Point3 = new PointF(Point2.X + segmentThickness, Point2.Y + segmentThickness);
            var Point4 = new PointF(Point3.X, Point3.Y + segmentVerticalWidth - (2 * segmentThickness));
                        
            this.segmentE.Reset();
            this.segmentE.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The upper left bar lies on x = 0 and mirrors B. Example corners: (0,32), (0,0), (5,5)
        /// and (5,27).
        /// </summary>
        protected virtual void ComputeSegmentF()
        {
            var Point1 = new PointF(0, segmentVerticalWidth);
            var Point2 = new PointF(Point1.X, 0);
            var Point3 = new PointF(Point2.X + segmentThickness, Point2.Y + segmentThickness);
            var Point4 = new PointF(Point3.X, Point3.Y + segmentVerticalWidth - (2 * segmentThickness));
                       
            this.segmentF.Reset();
            this.segmentF.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point4
                    }
                );
        }

        /// <summary>
        /// The middle bar is a hexagon pointed at both ends, centred on y = (2*vertical + gap) / 2,
        /// which is 34 in the example. In drawing order its vertices are (4,34), (9,31.5),
        /// (32.5,31.5), (35,34), (32.5,36.5) and (9,36.5). The float divisions keep the
        /// half-thickness offsets exact.
        /// </summary>
        protected virtual void ComputeSegmentG()
        {
            var Point1 = new PointF(segmentSpaceWidth, ((2 * segmentVerticalWidth) + segmentSpaceWidth) / 2f);
            // The X here is gap plus thickness, so the left corners lie to the right of Point1.
            var Point2 = new PointF(segmentSpaceWidth + segmentThickness, Point1.Y - (segmentThickness / 2f));
            // Point6, the right tip, is computed before Point3 because Point3 is derived from it.
            // The polygon still visits it between Point3 and Point4.
            var Point6 = new PointF(segmentSpaceWidth + segmentHorizontalWidth, Point1.Y);
            var Point3 = new PointF(Point6.X - (segmentThickness / 2f), Point2.Y);
            var Point4 = new PointF(Point3.X, Point3.Y + segmentThickness);
            var Point5 = new PointF(Point2.X, Point2.Y + segmentThickness);
            
           this.segmentG.Reset();
            this.segmentG.AddPolygon(
                new[]
                    {
                        Point1,
                        Point2,
                        Point3,
                        Point6,
                        Point4,
                        Point5,
                    }
                );
        }
    }
}
