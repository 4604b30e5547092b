#region Using directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;

using GUILibraryInterfaces.Architecture;

using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;

#endregion

namespace GUILibrary.Controls.Monitoring
{
  /// <summary>
  /// Linear gauge that allows to visualize the value of a current measure. Programmable to be horizontal or vertical. Programmable min and max values.
  /// </summary>
  public class PSLinearGauge : Control, IWidgetControl
  {
    #region Private fields
    /// <summary>
    /// The values last reported from the PM during the last update of the MinValue, MaxValue and Value properties.
    /// (the MaxValue and MinValue contain the lower and greater values either of the PM and of the real Value, so no good for use on the next update).
    /// </summary>
    private double localMinValue = 0;
    /// <summary>
    /// Kept apart from minValue, maxValue and value because those may have been widened to enclose
    /// the value, and every update must start again from the last reported numbers.
    /// </summary>
    private double localMaxValue = 0;
    private double localValue = 0;

    /// <summary>
    /// The type of the object representing this ui element to the eyes of the project manager.
    /// </summary>
    private Type propertyObjectType = null;
    /// <summary>
    /// The refrence to the ui handling object for this ui element.
    /// </summary>
    private IUIHandler uiHandler = null;
    
    /// <summary>
    /// The list of properties, stored as PropertyModel pairs(index , name). The index is that which identifies the property on the project manager side.
    /// </summary>
    private readonly Dictionary<String, PropertyModel> propertiesList = new Dictionary<String, PropertyModel>();
    /// <summary>
    /// The names used to index the four properties of this class (PSValue, PSMinValue, PSMaxValue and PSUnitCaption).
    /// </summary>
    private const String _PSVALUE_PROPERTY_NAME = "PSValue";
    private const String _PSMINVALUE_PROPERTY_NAME = "PSMinValue";
    private const String _PSMAXVALUE_PROPERTY_NAME = "PSMaxValue";
    private const String _PSUNIT_CAPTION_PROPERTY_NAME = "PSUnitCaption";

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// Rectangle containing the coordinates of the moving bar. Stored during drawing and kept for eventual later use.
    /// </summary>
    private Rectangle innerRect = new Rectangle();
    #endregion

    #region Variables with get/set properties
    private Orientation orientation = Orientation.Horizontal;
    private Color interiorColor = Color.LightSalmon;
    private bool isBackColorGradient = false;

    private bool borderVisible = true;
    private Color borderColor = Color.Gray;

    private double value = 60;
    private double maxValue = 100;
    private double minValue = 0;

    private int innerRectMargin = 10;
    private int innerRectThickness = 10;
    private Color innerRectFillColor = Color.DimGray;

    private int scaleLinesGap = 3;
    private bool scaleLinesVisible = true;

    private int majorScaleLinesNumber = 11;
    private int majorScaleLinesLength = 5;
    private int majorScaleLinesWidth = 2;
    private Color majorScaleLinesColor = Color.Red;

    private int minorScaleLinesNumber = 9;
    private int minorScaleLinesLength = 2;
    private int minorScaleLinesWidth = 1;
    private Color minorScaleLinesColor = Color.White;

    private int numbersGap = 10;
    private Color numbersColor = Color.White;
    private Font numbersFont = new Font(new FontFamily("Arial"), 8);

    private string caption = string.Empty;
    private int captionGap = 10;
    private Color captionColor = Color.White;
    private Font captionFont = new Font(new FontFamily("Arial"), 10);
    #endregion

    #region Constructors, Init, Disposing
    /// <summary>
    /// Constructor.
    /// </summary>
    public PSLinearGauge()
    {
      // Creation of the components container.
      InitializeComponent();
      // Additional initialization routines.
      InitializeComponent2();
    }
    /// <summary>
    /// Private initialization routine: drawing styles, default size and the list of properties.
    /// </summary>
    private void InitializeComponent2()
    {
      //Double buffering
      SetStyle(ControlStyles.UserPaint 
        | ControlStyles.ResizeRedraw
        | ControlStyles.AllPaintingInWmPaint
        | ControlStyles.OptimizedDoubleBuffer, true);
      // Default size fits the horizontal layout: bar, numbers above and caption below.
      this.Size = new Size(330, 62);
      // Properties pairs: id - name
      propertiesList.Add(_PSVALUE_PROPERTY_NAME, new PropertyModel(0));
      // The indexes 0 to 3 identify the properties on the project manager side and must stay
      // unique.
      propertiesList.Add(_PSMINVALUE_PROPERTY_NAME, new PropertyModel(1));
      propertiesList.Add(_PSMAXVALUE_PROPERTY_NAME, new PropertyModel(2));
      propertiesList.Add(_PSUNIT_CAPTION_PROPERTY_NAME, new PropertyModel(3));
    }
    #endregion

    #region Drawing 
    /// <summary>
    /// Implements the drawing of the gauge.
    /// </summary>
    /// <param name="pe"></param>
    protected override void OnPaint(PaintEventArgs pe)
    {
      // Initialize
      Graphics g = pe.Graphics;

      // Draw background.
      DrawBackground(g);

      // Draw the central fixed rectangle.
      DrawInnerRect(g, out innerRect);

      // Draw the scale bar, lines and numbers.
      DrawScaleLinesAndNumbers(g, innerRect);

      // Draw the interior bar depending on the value.
      DrawInterior(g, innerRect);

      // Draw the caption below.
      DrawCaption(g, innerRect);
    }
    /// <summary>
    /// Reset the graphic transformations and the clip area.
    /// </summary>
    /// <param name="g"></param>
    private void ResetGraphicsObject(Graphics g)
    {
      g.ResetTransform();
      g.ResetClip();
    }
    /// <summary>
    /// Draws the caption for this PSLinearGauge.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="innerRect"></param>
    private void DrawCaption(Graphics g, Rectangle innerRect)
    {
      // Definition of the string to print.
      string text = string.Format("{0} {1}", value.ToString(CultureInfo.InvariantCulture), caption);
      // Lenght in pixels of the string.
      SizeF size = g.MeasureString(text, captionFont);

      // Only the horizontal orientation gets a caption.
      if (orientation == Orientation.Horizontal)
      {
        // Rectangle containing the whole string.
        // The X coordinate is just below the inner rect (that pointed by the arrow), but with a few pixels gap.
        float textX = innerRect.X + innerRect.Width / 2f - size.Width / 2;
        float textY = innerRect.Y + innerRect.Height + captionGap;
        
        // Draw the text
        using (Brush br = new SolidBrush(captionColor))
        {
          g.DrawString(text, captionFont, br, textX, textY);
        }
      }
    }
    /// <summary>
    /// Draws the interior moving part of this PSLinearGauge.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="innRect">The central fixed rectangle.</param>
    private void DrawInterior(Graphics g, Rectangle innRect)
    {
      ResetGraphicsObject(g);
      g.SetClip(ClientRectangle);

      // Color handling for the gradient of the inner moving portion of the gauge.
      Color c1 = interiorColor;
      Color c2 = ColorUtils.StepColor(interiorColor, 20);
      
      if (orientation == Orientation.Horizontal)
      {
        // Position and length of the moving arrow.
        int x = 0; //X position of the value zero if such zero is in the range min-max. Initialized to 0 to avoid "unassigned warnings".
        // Pixel length from minValue to value, truncated toward zero by the int cast. Example: min
        // 0, max 100, value 60, width 310 gives 186. The divisor is never zero while the setters
        // keep minValue below maxValue.
        int greatBarLength = (int)((value - minValue) * innRect.Width / (maxValue - minValue)); // Proportional to the percentage of the value condisering the min-max interval.

        // Point of start of the moving arrow (top left).
        Rectangle r = Rectangle.Empty; // Just to avoid "unassigned warning".
        
        // Understanding if the 0 in inside the min-max envelope.
        if (minValue < 0 && maxValue <= 0)
        {
          // The whole range is at or below zero, so the bar grows leftward from the right edge.
          x = innRect.Width;
          greatBarLength = (int)((value - maxValue) * innRect.Width / (maxValue - minValue));
        }
        else if (minValue >= 0 && maxValue > 0)
        {
          // The whole range is at or above zero, so the bar grows rightward from the left edge.
          x = 0;
        }
        else
        {
          // Zero lies strictly inside the range: x is the pixel of zero and the length is measured
          // from zero, signed. Example: min -50, max 50, width 300 gives x = 150; value -20 gives
          // a length of -60, drawn from 90 to 150.
          x = (int)(-minValue * innRect.Width / (maxValue - minValue));
          greatBarLength = (int)((value) * innRect.Width / (maxValue - minValue));
        }
        
        // Drawing the bar taking into account the positioning of the x=0.
        if (greatBarLength < 0)
        {
          // A negative length extends left of the zero pixel, so the rectangle starts at x +
          // length and takes the positive width.
          r = new Rectangle(innRect.X + x + greatBarLength, innRect.Y, -greatBarLength, innRect.Height);
        }
        else if (greatBarLength > 0)
        {
          // innerRect is the field that OnPaint filled through DrawInnerRect, so it holds the same
          // rectangle as innRect during a paint.
          r = new Rectangle(innerRect.X + x, innRect.Y, greatBarLength, innRect.Height);
        }

        // Drawing (if the size bigger than 0).
        if (greatBarLength != 0)
        {
          // The gradient brush is built from r, which is never empty here because drawing happens
          // only for a non-zero length.
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, c1, c2, 270))
          {
            // Draw the border (a bit darker).
            using (System.Drawing.Pen pen = new Pen(brush))
            {
              g.DrawRectangle(pen, r);
            }

            // Draw the moving part.
            System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
            colorBlend.Positions = new float[] { 0f, 0.5f, 1f };
            colorBlend.Colors = new Color[] { c1, c2, c1 };
            // Replaces the two-colour gradient by c1, c2, c1, so the fill is lightest or darkest
            // in the middle band; the border above was drawn before this with the plain gradient.
            brush.InterpolationColors = colorBlend;
            g.FillRectangle(brush, r);
          }
        }

        // Drawing the arrow pointing the max value of the bar.
        g.DrawLine(new Pen(Color.Black),
          innerRect.X + x, innRect.Y - 1,
          innerRect.X + x, innRect.Y + innRect.Height + 1);
      }
      else
      {
        // Position and length of the moving arrow.
        int y = 0; //Y position of the value zero if such zero is in the range min-max. Initialized to 0 only to avoid "unassigned warnings".
        // Same proportion as the horizontal case, measured on the height because the vertical bar
        // grows upward.
        int longBarLength = (int)((value - minValue) * innRect.Height / (maxValue - minValue)); // Proportional to the percentage of the value condisering the min-max interval.

        // Point of start of the moving arrow (top left).
        Rectangle r = Rectangle.Empty; // Just to avoid "unassigned warning".
        
        // Understanding if the 0 in inside the min-max envelope.
        if (minValue < 0 && maxValue <= 0)
        {
          // The whole range is at or below zero, so zero sits at the top and the bar hangs down
          // from it.
          y = 0;
          longBarLength = (int)((value - maxValue) * innRect.Height / (maxValue - minValue));
        }
        else if (minValue >= 0 && maxValue > 0)
        {
          // The whole range is at or above zero, so zero sits at the bottom edge and the bar grows
          // upward.
          y = innRect.Height;
        }
        else
        {
          // Zero inside the range: y is measured from the top using maxValue, because the scale
          // numbers go from maxValue at the top down to minValue.
          y = (int)(maxValue * innRect.Height / (maxValue - minValue));
          longBarLength = (int)((value) * innRect.Height / (maxValue - minValue));
        }
        
        // Drawing the bar taking into account the positioning of the x=0.
        if (longBarLength < 0)
        {
          // A negative length extends downward from the zero line.
          r = new Rectangle(innRect.X, innRect.Y + y, innRect.Width, -longBarLength);
        }
        else if (longBarLength > 0)
        {
          // A positive length extends upward, so the top is y minus the length.
          r = new Rectangle(innerRect.X, innRect.Y + y - longBarLength, innRect.Width, longBarLength);
        }

        // Drawing (if the size bigger than 0).
        if (longBarLength != 0)
        {
          using (System.Drawing.Drawing2D.LinearGradientBrush brush = new System.Drawing.Drawing2D.LinearGradientBrush(r, c1, c2, 180))
          {
            // Draw the border (a bit darker).
            using (System.Drawing.Pen pen = new Pen(brush))
            {
              g.DrawRectangle(pen, r);
            }

            // Draw the moving part.
            System.Drawing.Drawing2D.ColorBlend colorBlend = new System.Drawing.Drawing2D.ColorBlend();
            colorBlend.Positions = new float[] { 0f, 0.5f, 1f };
            colorBlend.Colors = new Color[] { c1, c2, c1 };
            brush.InterpolationColors = colorBlend;
            g.FillRectangle(brush, r);
          }
        }

        // Drawing the arrow pointing the max value of the bar.
        g.DrawLine(new Pen(Color.Black),
          innerRect.X - 1, innRect.Y + y,
          innerRect.X + innRect.Width + 1, innRect.Y + y);
      }
    }
    /// <summary>
    /// Draws the bar with the sequence of scale lines (long, medium and short) where the gauge max and min are indicated.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="innRect"></param>
    private void DrawScaleLinesAndNumbers(Graphics g, Rectangle innRect)
    {
      //Control checks.
      if (majorScaleLinesNumber < 2) return;
      
      // Initialization includes a clip area equal to the whole control. 
      ResetGraphicsObject(g);
      g.SetClip(ClientRectangle);
      
      using (Pen mlsPen = new System.Drawing.Pen(majorScaleLinesColor, majorScaleLinesWidth),
        mosPen = new Pen(minorScaleLinesColor, minorScaleLinesWidth))
      {
        // Total number of lines (major + minor).
        int totLinesNumber = majorScaleLinesNumber + minorScaleLinesNumber * (majorScaleLinesNumber - 1);
        // Delta between two major lines on the linear scale.
        float deltaUnitsLine = (float)(maxValue - minValue) / (majorScaleLinesNumber - 1);
        // Calculating the number of float format.
        long absMaxValue = Math.Max(Math.Abs((long)minValue), Math.Abs((long)maxValue));
        int precision = 0;
        if (absMaxValue > 0)
          precision = absMaxValue.ToString(CultureInfo.InvariantCulture).Length;
        // Decimal places for the numbers: two for magnitudes below 1, one for one digit, none from
        // two digits up. Example: max 100 is three digits, so "F0".
        int float_format = Math.Max(0, 2 - precision);
        
        // Draw the bar
        if (orientation == Orientation.Horizontal)
        {
          int majorLinesDrawn = 0;
          // Float step so the last line falls on the right edge of the inner rect; the minus one
          // avoids integer division.
          float deltaPixelsLines = innRect.Width / (totLinesNumber - 1f);

          // Origin moves onto the top edge of the inner rect, raised by the gap; the ticks then
          // point up, at negative y.
          g.TranslateTransform(innRect.X, innRect.Y - scaleLinesGap);
          for (int i = 0; i < totLinesNumber; i++)
          {
            // Every (minor + 1)th line is a major one. With 9 minor lines, indexes 0, 10, 20 ...
            // 100 are major.
            if (i % (minorScaleLinesNumber + 1) == 0)
            {
              if (scaleLinesVisible)
              {
                g.DrawLine(mlsPen, new Point(0, 0), new Point(0, -majorScaleLinesLength));
              }
              
              // Label values run from minValue on the left in steps of deltaUnitsLine, with float
              // rounding in the step.
              double measurementUnits = minValue + (majorLinesDrawn * deltaUnitsLine);

              // Number vertical line.
              string displayNumbers = measurementUnits.ToString("F" + float_format.ToString(CultureInfo.InvariantCulture));
              // Show 0 instead 0.00
              if(measurementUnits == 0)
                displayNumbers = "0";
              
              // Rectangle containing the string representing the major line number.
              SizeF size = g.MeasureString(displayNumbers, numbersFont);
              // Top left point from where to start drawing the major lines number.
              float x = -size.Width / 2f;
              // Puts the text above the ticks, numbersGap away from the inner rect minus the gap
              // already applied in the transform.
              float y = -(numbersGap - scaleLinesGap + size.Height);

              using (Brush br = new SolidBrush(numbersColor))
              {
                g.DrawString(displayNumbers, numbersFont, br, x, y);
              }

              majorLinesDrawn++;
            }
            else
            {
              if (scaleLinesVisible)
              {
                g.DrawLine(mosPen, new Point(0, 0), new Point(0, -minorScaleLinesLength));
              }
            }
            // Transforms add up, so each line is drawn at the origin and the origin then moves one
            // step.
            g.TranslateTransform(deltaPixelsLines, 0);
          }          
        }
        else
        {
          int majorlinesDrawn = 0;
          float deltaPixelsLines = innRect.Height / (totLinesNumber - 1f);

          // Origin moves to the left edge of the inner rect, offset by the gap; ticks point left.
          g.TranslateTransform(innRect.X - scaleLinesGap, innRect.Y);
          for (int i = 0; i < totLinesNumber; i++)
          {
            if (i % (minorScaleLinesNumber + 1) == 0)
            {
              if (scaleLinesVisible)
              {
                g.DrawLine(mlsPen, new Point(0, 0), new Point(-majorScaleLinesLength, 0));
              }

              // Number vertical line.
              double measureentUnit = maxValue - majorlinesDrawn * deltaUnitsLine;
              string displayNumber = measureentUnit.ToString("F" + float_format.ToString(CultureInfo.InvariantCulture));

              // Rectangle containing the string representing the major line number.
              SizeF size = g.MeasureString(displayNumber, numbersFont);
              // Top left point from where to start drawing the major lines number.
              float x = -(numbersGap - scaleLinesGap + size.Width);
              // Centres the number on the tick vertically.
              float y = -(size.Height / 2f);

              using (Brush br = new SolidBrush(numbersColor))
              {
                g.DrawString(displayNumber, numbersFont, br, x, y);
              }

              majorlinesDrawn++;
            }
            else
            {
              if (scaleLinesVisible)
              {
                g.DrawLine(mosPen, new Point(0, 0), new Point(-minorScaleLinesLength, 0));
              }
            }

            g.TranslateTransform(0, deltaPixelsLines);
          }          
        }        
      }      
    }
    /// <summary>
    /// Draws the central fixed rectangle of the gauge.
    /// </summary>
    /// <param name="g"></param>
    /// <param name="innRect">The coordinates are returned as this is the innerRect used in the Draw methods.</param>
    private void DrawInnerRect(Graphics g, out Rectangle innRect)
    {
      // Initialization includes a clip area equal to the whole control. 
      ResetGraphicsObject(g);
      g.SetClip(ClientRectangle);
      
      using (Brush br = new SolidBrush(innerRectFillColor))
      {
        innRect = new Rectangle();
        if (orientation == Orientation.Horizontal)
        {
          innRect.X = innerRectMargin;
          // Centres the rectangle across the thickness; both halves use integer division, so an
          // odd thickness shifts it by a pixel.
          innRect.Y = ClientRectangle.Height / 2 - innerRectThickness / 2;
          // A margin larger than half the client width gives a negative width here.
          innRect.Width = ClientRectangle.Width - 2 * innerRectMargin;
          innRect.Height = innerRectThickness;
        }
        else
        { 
          innRect.X = ClientRectangle.Width / 2 - innerRectThickness / 2;
          innRect.Y = innerRectMargin;
          innRect.Width = innerRectThickness;
          innRect.Height = ClientRectangle.Height - 2 * innerRectMargin;
        }

        g.FillRectangle(br, innRect);
        // Outline with the same brush as the fill, so the rectangle covers one extra pixel on the
        // right and bottom.
        using (Pen p = new Pen(br))
        {
          g.DrawRectangle(p, innRect);
        }
      }
    }
    /// <summary>
    /// Draws the background of the control: just a gradient.
    /// </summary>
    /// <param name="g"></param>
    private void DrawBackground(Graphics g)
    {
      // the colors go from C1 to C2.
      Color c1 = BackColor;
      // Gradient target colour for the background; used only when isBackColorGradient is true.
      Color c2 = ColorUtils.StepColor(BackColor, 20);

      // Initialization includes a clip area equal to the whole control. 
      ResetGraphicsObject(g);
      g.SetClip(ClientRectangle);

      // The drawing is not vertical as one may expect, but horizontal.
      // This because of how C# is "writing" inside a rectangle, from left to right, and not
      // from top to bottom.

      if (orientation == Orientation.Horizontal)
      {
        // Without a gradient nothing is painted here, so the control relies on the background
        // already painted behind it.
        if (isBackColorGradient)
        {
          // Background drawing.
          using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, c1, c2, 90))
          {
            g.FillRectangle(brush, ClientRectangle);
          }
        }
      }
      else
      {
        if (isBackColorGradient)
        {
          // Background drawing.
          using (Brush brush = new System.Drawing.Drawing2D.LinearGradientBrush(ClientRectangle, c1, c2, 0f))
          {
            g.FillRectangle(brush, ClientRectangle);
          }
        }
      }
      
      // If visible, marking the border of the control.
      if (borderVisible)
      {
        // Draw a rectangle around it, slightly smaller in dimensions.
        Rectangle borderSmallerRectangle = new Rectangle();
        borderSmallerRectangle.X = 2;
        borderSmallerRectangle.Y = 2;
        borderSmallerRectangle.Width = ClientRectangle.Width - 4;
        // A control smaller than 4 pixels gives a negative width or height here.
        borderSmallerRectangle.Height = ClientRectangle.Height - 4;
        
        // Graphics paths are useful to need to fill only a portion of a rectangle. this can be written as a sequence of rectangles.
        // In this case we have an internal rectangle that we don't want to fill, an externn rectangle that fills the entire control background.
        // The difference is the border, that is what this gray rectangle is designed for.
        System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
        // Two rectangles in one path clip with the alternate fill mode, leaving only the 2-pixel
        // ring between them, so the fill below paints just the border.
        fillPath.AddRectangle(ClientRectangle);
        fillPath.AddRectangle(borderSmallerRectangle);
        g.SetClip(fillPath);

        using (Brush br = new SolidBrush(borderColor))
        {
          g.FillRectangle(br, ClientRectangle);
        }
      }
    }
    #endregion

    #region Interface methods (from IWidgetControl)
    /// <summary>
    /// Method that allows the project manager set the values of the properties provided constructor (not the other properties at design-time).
    /// These properties are updated continuously, according to the system monitoring.
    /// </summary>
    /// <param name="propertyName"></param>
    /// <param name="propertyValue"></param>
    public void SetPropertyValue(String propertyName, Object propertyValue)
    {
      // It is important to check whether the call of this method belongs to the same thread of the ui.
      // If it was issued from a different thread, we use the invoke to perform the same action
      // belonging to the same thread as the ui.
      if (InvokeRequired)
        BeginInvoke(new MethodInvoker(() => this.SetPropertyValue(propertyName, propertyValue)));
      else
      {
        switch (propertyName)
        {
          case _PSVALUE_PROPERTY_NAME:
            Double newValue;
            // Numbers are parsed with the invariant culture, so the text must use a dot as decimal
            // separator. Text that fails to parse is ignored and the last value stays. A null
            // propertyValue throws here.
            if (Double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newValue))
            {
              localValue = newValue;
              this.UpdateValueMinMax();
            }
            break;
          case _PSMINVALUE_PROPERTY_NAME:
            Double newMinValue;
            if (Double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newMinValue))
            {
              localMinValue = newMinValue;
              this.UpdateValueMinMax();
            }
            break;
          case _PSMAXVALUE_PROPERTY_NAME:
            Double newMaxValue;
            if (Double.TryParse(propertyValue.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out newMaxValue))
            {
              localMaxValue = newMaxValue;
              this.UpdateValueMinMax();
            }
            break;
          case _PSUNIT_CAPTION_PROPERTY_NAME:
            // The caption is assigned even if unchanged, which repaints each time.
            this.Caption = propertyValue.ToString();
            break;
        }
      }
    }
    private void UpdateValueMinMax()
    {
      // The value is internally stored separately. The function must set properly Minvalue and MaxValue so the actual value is inside.
      Value = localValue;
      // The setters ignore a Value outside the range MIN-MAX,
      // so we change eventually MIN or MAX first.
      if (localValue < localMinValue)
      {
        // The value is below the reported minimum, so the displayed minimum follows the value.
        // MinValue is assigned before MaxValue because the MinValue setter needs value < maxValue
        // against the range still in force.
        MinValue = localValue;
        MaxValue = localMaxValue;
      }
      else if (localValue > localMaxValue)
      {
        // The value is above the reported maximum, so the displayed maximum follows the value
        // while the minimum stays as reported.
        MinValue = localMinValue;
        MaxValue = localValue;
      }
      else
      {
        // If localMinValue is not below localMaxValue, or the current value lies outside the new
        // range, the setters refuse these assignments and the previous bounds stay.
        MinValue = localMinValue;
        MaxValue = localMaxValue;
      }
      // Second assignment of Value: it takes effect only now that the bounds enclose localValue.
      // Example: value 60 in 0..100, new report value 150 with max 100; the first Value set is
      // refused, MaxValue becomes 150, and this set then stores 150.
      Value = localValue;
    }
    /// <summary>
    /// Method that allows the project manager to read the values of the properties provided by the constructor. 
    /// These properties are updated continuously, according to the system monitoring.
    /// </summary>
    /// <param name="propertyName"></param>
    public Object GetPropertyValue(String propertyName)
    {
      // Unknown names return null.
      Object retValue = null;
      switch (propertyName)
      {
        case _PSVALUE_PROPERTY_NAME:
          retValue = Value;
          break;
        case _PSMINVALUE_PROPERTY_NAME:
          retValue = MinValue;
          break;
        case _PSMAXVALUE_PROPERTY_NAME:
          retValue = MaxValue;
          break;
        case _PSUNIT_CAPTION_PROPERTY_NAME:
          retValue = Caption;
          break;
      }
      return retValue;
    }
    /// <summary>
    /// Method that allows to set the type of the objects associated with this component (i.e. PSLinearGauge).
    /// This association is used while linking a logical and a visual component (e.g. a DS with a PSLinearGauge).
    /// </summary>
    /// <param name="value"></param>
    public Type PropertyObjectType
    {
      get
      {
        return propertyObjectType;
      }
      set
      {
        // A null type is ignored and the previous one stays.
        if (value != null)
          propertyObjectType = value;
      }
    }
    /// <summary>
    /// Method that allows the project manager to get the list of the properties of this component, indexed by name.
    /// </summary>
    public Dictionary<String, PropertyModel> GetAttributesPropertiesList()
    {
      // The dictionary itself is returned, not a copy, so callers share it with the PS properties
      // below.
      return propertiesList;
    }
    /// <summary>
    /// Method that allows the project manager to set this component as the subscribed to all events involving its widgets.
    /// This method is used during the linking phase , at the start of the ui or when a widget is dynamically created.
    /// </summary>
    /// <param name="guiHandler"></param>
    public void SetPropertiesSubscriber(IUIHandler guiHandler)
    {
      this.uiHandler = guiHandler;
    }
    /// <summary>
    /// Default disposing routine.
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }
    /// <summary>
    /// Initialization routine for the components of this class.
    /// </summary>
    private void InitializeComponent()
    {
      components = new System.ComponentModel.Container();
    }
    #endregion

    #region Non browsable (design-time) properties
    /// <summary>
    /// The internal rectangle of this PSLinearGauge where the length of the moving part is normalized (e.g. _____ in a 10x1 rectangle between 0 and 10 means value = 5.)
    /// </summary>
    protected Rectangle InnerRect
    {
      get
      {
        return innerRect;
      }
    }
    #endregion

    #region Editable (design-time) properties
    [Browsable(true)]
    [Category("Linear gauge General")]
    public Orientation Orientation
    {
      get
      {
        return this.orientation;
      }
      set
      {
        orientation = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge General")]
    public Color InteriorColor
    {
      get
      {
        return this.interiorColor;
      }
      set
      {
        this.interiorColor = value;
        this.Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Border")]
    public Color BorderColor
    {
      get
      {
        return borderColor;
      }
      set
      {
        borderColor = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Border")]
    public bool BorderVisible
    {
      get
      {
        return borderVisible;
      }
      set
      {
        borderVisible = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Border")]
    public bool IsBackColorGradient
    {
      get
      {
        return isBackColorGradient;
      }
      set
      {
        this.isBackColorGradient = value;
        this.Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Value,Min,Max")]
    public double Value
    {
      get
      {
        return this.value;
      }
      set
      {
        // Values outside the range and repeats are ignored; a refused value triggers no repaint.
        if (this.value != value && value >= this.minValue && value <= this.maxValue)
        {
          this.value = value;
          this.Refresh();
        }
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Value,Min,Max")]
    public double MaxValue
    {
      get
      {
        return maxValue;
      }
      set
      {
        // A maximum is accepted only if it stays above the minimum and not below the current
        // value.
        if (maxValue != value && value > this.minValue && value >= this.value)
        {
          maxValue = value;
          Refresh();
        }
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Value,Min,Max")]
    public double MinValue
    {
      get
      {
        return minValue;
      }
      set
      {
        // A minimum is accepted only if it stays below the maximum and not above the current
        // value.
        if (minValue != value && value < this.maxValue && value <= this.value)
        {
          minValue = value;
          Refresh();
        }
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Inner rectangle")]
    public int InnerRectMargin
    {
      get
      {
        return innerRectMargin;
      }
      set
      {
        innerRectMargin = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Inner rectangle")]
    public int InnerRectThickness
    {
      get
      {
        return innerRectThickness;
      }
      set
      {
        innerRectThickness = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Inner rectangle")]
    public Color InnerRectFillColor
    {
      get
      {
        return innerRectFillColor;
      }
      set
      {
        innerRectFillColor = value;
        Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Scale lines")]
    public int ScaleLinesGap
    {
      get
      {
        return scaleLinesGap;
      }
      set
      {
        scaleLinesGap = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Scale lines")]
    public bool ScaleLinesVisible
    {
      get
      {
        return scaleLinesVisible;
      }
      set
      {
        scaleLinesVisible = value;
        Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Major scale")]
    public int MajorScaleLinesNumber
    {
      get
      {
        return majorScaleLinesNumber;
      }
      set
      {
        majorScaleLinesNumber = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Major scale")]
    public int MajorScaleLinesLength
    {
      get
      {
        return majorScaleLinesLength;
      }
      set
      {
        majorScaleLinesLength = value;
        Refresh();
      }
    }    
    [Browsable(true)]
    [Category("Linear gauge Major scale")]
    public int MajorScaleLinesWidth
    {
      get
      {
        return majorScaleLinesWidth;
      }
      set
      {
        majorScaleLinesWidth = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Major scale")]
    public Color MajorScaleLinesColor
    {
      get
      {
        return majorScaleLinesColor;
      }
      set
      {
        majorScaleLinesColor = value;
        Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Minor scale")]
    public int MinorScaleLinesNumber
    {
      get
      {
        return minorScaleLinesNumber;
      }
      set
      {
        minorScaleLinesNumber = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Minor scale")]
    public int MinorScaleLinesLength
    {
      get
      {
        return minorScaleLinesLength;
      }
      set
      {
        minorScaleLinesLength = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Minor scale")]
    public int MinorScaleLinesWidth
    {
      get
      {
        return minorScaleLinesWidth;
      }
      set
      {
        minorScaleLinesWidth = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Minor scale")]
    public Color MinorScaleLinesColor
    {
      get
      {
        return minorScaleLinesColor;
      }
      set
      {
        minorScaleLinesColor = value;
        Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Numbers")]
    public int NumbersGap
    {
      get
      {
        return numbersGap;
      }
      set
      {
        numbersGap = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Numbers")]
    public Color NumbersColor
    {
      get
      {
        return numbersColor;
      }
      set
      {
        numbersColor = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Numbers")]
    public Font NumbersFont
    {
      get
      {
        return numbersFont;
      }
      set
      {
        numbersFont = value;
        Refresh();
      }
    }

    [Browsable(true)]
    [Category("Linear gauge Captions")]
    public string Caption
    {
      get
      {
        return caption;
      }
      set
      {
        caption = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Captions")]
    public int CaptionGap
    {
      get
      {
        return captionGap;
      }
      set
      {
        captionGap = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Captions")]
    public Color CaptionColor
    {
      get
      {
        return captionColor;
      }
      set
      {
        captionColor = value;
        Refresh();
      }
    }
    [Browsable(true)]
    [Category("Linear gauge Captions")]
    public Font CaptionFont
    {
      get
      {
        return captionFont;
      }
      set
      {
        captionFont = value;
        Refresh();
      }
    }
    #endregion

    #region Accessible properties from outside
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The gauge current value.")]
    public PropertyModel PSValue
    {
      get
      {
        return propertiesList[PSLinearGauge._PSVALUE_PROPERTY_NAME];
      }
      set
      {
        // Replaces the entry in the shared list, so what GetAttributesPropertiesList returns
        // changes as well.
        this.propertiesList[PSLinearGauge._PSVALUE_PROPERTY_NAME] = value;
      }
    }
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The gauge minimum value.")]
    public PropertyModel PSMinValue
    {
      get
      {
        return propertiesList[PSLinearGauge._PSMINVALUE_PROPERTY_NAME];
      }
      set
      {
        this.propertiesList[PSLinearGauge._PSMINVALUE_PROPERTY_NAME] = value;
      }
    }
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The gauge maximum value.")]
    public PropertyModel PSMaxValue
    {
      get
      {
        return propertiesList[PSLinearGauge._PSMAXVALUE_PROPERTY_NAME];
      }
      set
      {
        this.propertiesList[PSLinearGauge._PSMAXVALUE_PROPERTY_NAME] = value;
      }
    }
    [Browsable(true)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Description("The gauge unit caption for the displayed value.")]
    public PropertyModel PSUnitCaption
    {
      get
      {
        return propertiesList[PSLinearGauge._PSUNIT_CAPTION_PROPERTY_NAME];
      }
      set
      {
        this.propertiesList[PSLinearGauge._PSUNIT_CAPTION_PROPERTY_NAME] = value;
      }
    }
    #endregion
  }
}
