/*
 * Shows a string value as a row of digit cells drawn by segment drawers, with a text zone above
 * and a unit caption below, inside a WinForms control. Two nested table panels hold one
 * DrawingZone per cell. The outer panel has a fixed-height top row, a stretching middle row and a
 * fixed-height bottom row. The middle row is an inner panel whose narrow separator columns
 * alternate with digit columns. Property setters store settings, adjust or rebuild the tables and
 * call RefreshAll, after which the panels' Paint handlers give every zone a newly built drawer;
 * SetPropertyValue feeds values in by name and first moves to the UI thread.
 */
using GUILibrary.Controls.Monitoring.DigitalDisplay;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Context;
using GUILibrary.Controls.Monitoring.DigitalDisplay.Strategy;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GUILibrary.Controls.Monitoring
{
    /// <summary>
    /// Subclasses can change how zones are filled by overriding PaintGlobalZone, PaintNestedZone or
    /// GetDrawerObject, and can reach both panels through GlobalZone and DyamicNestedZone.
    /// </summary>
    public class PSDigitalDisplay: Control, IWidgetControl
    {
        /// <summary>
        /// Written only through PropertyObjectType, which ignores null, so once set it cannot be
        /// cleared back to null.
        /// </summary>
        private Type propertyObjectType = null;

        /// <summary>
        /// Holds two entries, created in InitializeComponent2 under the two name constants below;
        /// PSValue and PSUnitCaption read and replace these entries, and
        /// GetAttributesPropertiesList hands out this same dictionary.
        /// </summary>
        private readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        /// <summary>
        /// The only names SetPropertyValue acts on and GetPropertyValue answers; any other name is
        /// ignored or yields null.
        /// </summary>
        private const string _PSVALUE_PROPERTY_NAME = "PSValue";
        private const string _PSUNIT_CAPTION_PROPERTY_NAME = "PSUnitCaption";

        protected IDictionary<string, Drawer> drawerPalette;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Outer single-column, three-row panel filling the control; its middle row hosts
        /// dynamicNestedZone.
        /// </summary>
        private DBLayoutPanel globalZone;
        /// <summary>
        /// Inner single-row panel with 2 × nbDigit + 1 columns: even indexes are separator slots,
        /// odd indexes are digit slots.
        /// </summary>
        private DBLayoutPanel dynamicNestedZone;

        /// <summary>
        /// Pixel heights of the absolute top and bottom rows of globalZone; the middle row takes
        /// whatever height is left.
        /// </summary>
        private int topZoneHeight = 20;
        private int bottomZoneHeight = 20;
        /// <summary>
        /// Pixel width given to every even (separator) column of the nested panel, the two outer
        /// edge columns included.
        /// </summary>
        private int interZoneWidth = 5;
        /// <summary>
        /// Number of digit slots; being a byte it allows at most 255 digits, which is 511 columns.
        /// </summary>
        private byte nbDigit = 5;

        /// <summary>
        /// Text to display; PaintNestedZone calls Replace on it, so it must not be null when the
        /// nested panel paints.
        /// </summary>
        protected string value = "";
        /// <summary>
        /// These segment settings are passed to every drawer GetDrawerObject builds; since drawers
        /// are rebuilt on each paint, a change shows up at the next paint.
        /// </summary>
        private int segmentInactiveAlpha = 20;
        private int segmentSpaceWidth = 4;
        private int segmentThickness = 5;
        private Color segmentColor = Color.DarkRed;
        private DrawDigitMode segmentDrawMode = DrawDigitMode.DrawOnlyBorder;
        protected string captionUnit = string.Empty;

        #region Constructors
        /// <summary>
        /// The three steps run in this order: the designer container, then control styles and the
        /// two property entries, then the two panels.
        /// </summary>
        public PSDigitalDisplay()
        {
            InitializeComponent();
            InitializeComponent2();
            InitializeComponent3();
        }
        #endregion

        private void InitializeComponent2()
        {
            // Double-buffered user painting with ResizeRedraw, so the whole control is repainted
            // whenever its size changes.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);
            this.Size = new Size(100, 60);
            this.BackColor = Color.DarkRed;

            // Dictionary.Add throws on a duplicate key, so these entries are created only once,
            // here.
            propertiesList.Add(_PSVALUE_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSUNIT_CAPTION_PROPERTY_NAME, new PropertyModel(0));
        }

        private void InitializeComponent3()
        {
            this.SuspendLayout();
            // The nested panel is built first because ResetGlobalLayoutZones places it in row 1 of
            // the outer panel.
            this.InitializeDynamicNestedLayout();
            this.InitializeGlobalLayout();
            this.Controls.Add(globalZone);
            this.ResumeLayout(false);
        }

        private void InitializeGlobalLayout()
        {
            globalZone = new DBLayoutPanel();
            globalZone.Dock = DockStyle.Fill;
            globalZone.Margin = new Padding(0);
            globalZone.Padding = new Padding(0);
            globalZone.ColumnStyles.Clear();
            globalZone.ColumnCount = 1;
            globalZone.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            // Each paint of the outer panel reassigns the drawers of its top and bottom zones.
            globalZone.Paint += new PaintEventHandler(globalLayout_Paint);
            
            this.ResetGlobalLayoutZones(true);
        }

        private void ReInitializeGlobalLayout(bool suspendLayout)
        {
            this.ResetGlobalLayoutZones(suspendLayout);
        }

        /// <summary>
        /// Rebuilds rows and child zones from scratch: top row topZoneHeight px, middle row 100 %,
        /// bottom row bottomZoneHeight px. With the default 60 px control height and 20 px for each
        /// fixed row, the digits get the remaining 20 px.
        /// </summary>
        private void ResetGlobalLayoutZones(bool suspendLayout)
        {
            if (suspendLayout) this.globalZone.SuspendLayout();

            this.globalZone.RowStyles.Clear();
            globalZone.RowCount = 3;
            globalZone.RowStyles.Add(new RowStyle(SizeType.Absolute, topZoneHeight));
            globalZone.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            globalZone.RowStyles.Add(new RowStyle(SizeType.Absolute, bottomZoneHeight));

            // Clearing before re-adding means each reset creates new top and bottom DrawingZone
            // instances while reusing the same nested panel.
            this.globalZone.Controls.Clear();
            this.globalZone.Controls.Add(new DrawingZone(), 0, 0);
            this.globalZone.Controls.Add(dynamicNestedZone, 0, 1);
            this.globalZone.Controls.Add(new DrawingZone(), 0, 2);

            if (suspendLayout) this.globalZone.ResumeLayout();
        }

        /// <summary>
        /// Only edits the heights of existing row styles 0 and 2, so ResetGlobalLayoutZones must
        /// already have created the three rows.
        /// </summary>
        private void UpdateGlobalLayoutZones(bool suspendLayout)
        {
            if (suspendLayout) this.globalZone.SuspendLayout();

            this.globalZone.RowStyles[0].Height = topZoneHeight;
            this.globalZone.RowStyles[2].Height = bottomZoneHeight;

            if (suspendLayout) this.globalZone.ResumeLayout();
        }

        private void InitializeDynamicNestedLayout()
        {
            dynamicNestedZone = new DBLayoutPanel();
            dynamicNestedZone.Dock = DockStyle.Fill;
            dynamicNestedZone.Margin = new Padding(0);
            dynamicNestedZone.Padding = new Padding(0);
            dynamicNestedZone.RowStyles.Clear();
            dynamicNestedZone.RowCount = 1;
            dynamicNestedZone.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));

            dynamicNestedZone.Paint += new PaintEventHandler(dynamicNestedLayout_Paint);

            // Columns and zones are created here, after the single 100 % row exists.
            this.ResetDynamicNestedLayoutZones(true);
        }

        private void ReInitializeDynamicNestedLayout(bool suspendLayout)
        {
            this.ResetDynamicNestedLayoutZones(suspendLayout);
        }
                
        /// <summary>
        /// Discards all zones and column styles and recreates them for the current nbDigit; this is
        /// required whenever the column count changes.
        /// </summary>
        private void ResetDynamicNestedLayoutZones(bool suspendLayout)
        {
            if (suspendLayout) dynamicNestedZone.SuspendLayout();

            dynamicNestedZone.Controls.Clear();

            dynamicNestedZone.ColumnStyles.Clear();
            // 2 × nbDigit + 1 columns: with 5 digits there are 11 columns, 0, 2, …, 10 being
            // separators and 1, 3, …, 9 being digits.
            dynamicNestedZone.ColumnCount = nbDigit + (nbDigit + 1);

            for (int i = 0; i < dynamicNestedZone.ColumnCount; i++)
            {
                // Separators get a fixed width; digit columns all ask for 100 %, so they share the
                // remaining width equally.
                if (i % 2 == 0)
                {
                    dynamicNestedZone.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, interZoneWidth));
                }
                else
                {
                    dynamicNestedZone.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
                }

                // Every column, separator or digit, gets its own DrawingZone in row 0, which the
                // paint methods later fetch by position and cast.
                dynamicNestedZone.Controls.Add(new DrawingZone(), i, 0);
            }

            // No layout pass happens here; NbDigit follows this call with RefreshAll, which calls
            // PerformLayout.
            if (suspendLayout) dynamicNestedZone.ResumeLayout(false);
        }

        /// <summary>
        /// Updates in place only the widths of the even separator columns and keeps zones and digit
        /// columns; valid only while the column count still matches nbDigit.
        /// </summary>
        private void UpdateDynamicNestedLayoutZones(bool suspendLayout)
        {
            if (suspendLayout) dynamicNestedZone.SuspendLayout();

            for (int i = 0; i < dynamicNestedZone.ColumnCount; i++)
            {
                if (i % 2 == 0)
                {
                    dynamicNestedZone.ColumnStyles[i].Width = interZoneWidth;
                }
            }

            if (suspendLayout) dynamicNestedZone.ResumeLayout(false);
        }

        /// <summary>
        /// Drawers are reassigned on every paint, so the latest value and settings are always the
        /// ones drawn.
        /// </summary>
        private void globalLayout_Paint(Object sender, PaintEventArgs e)
        {
            PaintGlobalZone();
        }

        private void dynamicNestedLayout_Paint(Object sender, PaintEventArgs e)
        {
            PaintNestedZone();
        }

        /// <summary>
        /// The top zone gets a StringDrawer whose text is empty, and the bottom zone gets a second
        /// instance carrying captionUnit. Taking a fresh drawer for the bottom keeps the two zones
        /// from sharing one object, so setting the caption text does not also change the top zone.
        /// </summary>
        protected virtual void PaintGlobalZone()
        {
            DrawingZone zone = null;
            StringDrawer strDrawer = (StringDrawer)this.GetDrawerObject("str");            
            
            zone = (DrawingZone)globalZone.GetControlFromPosition(0, 0);
            zone.DrawerObject = strDrawer;

            strDrawer = (StringDrawer)this.GetDrawerObject("str");
            strDrawer.StringValue = captionUnit;
            zone = (DrawingZone)globalZone.GetControlFromPosition(0, 2);
            zone.DrawerObject = strDrawer;
        }

        /// <summary>
        /// Maps value onto digit and separator columns, walking both from the right so the text is
        /// right-aligned.
        /// </summary>
        protected virtual void PaintNestedZone()
        {
            string valueFormatted = value;
            int characterCount = value.Replace(".", string.Empty).Length;


            // The length counts every character except '.', which is drawn in a separator slot.
            // With 5 digits, "123.45" counts as five characters and is displayed.
            if (characterCount > this.nbDigit)
            {
                // Overflow case: every digit slot gets the error drawer and every inner separator
                // an unlit point, while edge columns 0 and ColumnCount - 1 are left untouched.
                for (int i = dynamicNestedZone.ColumnCount - 1; i >= 0; i--)
                {
                    DrawingZone zone = (DrawingZone)dynamicNestedZone.GetControlFromPosition(i, 0);

                    if (i % 2 != 0) //If i isn't zero or multiple of 2
                    {
                        zone.DrawerObject = GetDrawerObject("E");
                    }
                    else
                    {
                        if (i > 0 && i < dynamicNestedZone.ColumnCount - 1) //pas sur la premiere et la derniere piece
                        {
                            zone.DrawerObject = GetDrawerObject(string.Empty); 
                        }
                    }
                }
            }
            else
            {
                // l walks value backwards from its last character; a digit slot always consumes
                // one character, a separator slot only a '.'. Example with 5 digits and "123.45":
                // columns 9, 7, 5, 3 and 1 show 5, 4, 3, 2 and 1, and column 6 lights the point.
                int l = valueFormatted.Length - 1;

                for (int i = dynamicNestedZone.ColumnCount - 1; i >= 0; i--)
                {
                    DrawingZone zone = (DrawingZone)dynamicNestedZone.GetControlFromPosition(i, 0);

                    if (i % 2 != 0) //If i isn't zero or multiple of 2
                    {
                        // Once value is used up (l < 0), the remaining left-hand digit slots get
                        // the inactive drawer, so short values show unlit digits on the left.
                        if (l >= 0)
                        {
                            string digitStr = valueFormatted.Substring(l, 1);
                            zone.DrawerObject = GetDrawerObject(digitStr);
                            l--;
                        }
                        else
                        {
                            zone.DrawerObject = GetDrawerObject(null);
                        }
                    }
                    else
                    {
                        if (i > 0 && i < dynamicNestedZone.ColumnCount - 1) //pas sur la premiere et la derniere piece
                        {
                            if (l >= 0)
                            {
                                // Any character other than '.' becomes an unlit point and is not
                                // consumed, so it remains for the next digit slot to the left.
                                string decimalSep = valueFormatted.Substring(l, 1);

                                if (decimalSep != ".") decimalSep = string.Empty;

                                zone.DrawerObject = GetDrawerObject(decimalSep);

                                if (decimalSep.Length > 0) l--;
                            }
                            else
                            {
                                zone.DrawerObject = GetDrawerObject(string.Empty);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Builds a new drawer on each call from the current segment settings. null gives an
        /// inactive digit, "." a lit point, the empty string an unlit point, "E" the error pattern
        /// and "str" a text drawer; any other id, such as a letter, falls through to the inactive
        /// digit.
        /// </summary>
        protected virtual Drawer GetDrawerObject(string id)
        {
            if (id == null) return new DigitInactiveDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "E") return new DigitErrorDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "-") return new DigitMinusDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);

            if (id == "0") return new DigitZeroDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "1") return new DigitOneDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "2") return new DigitTwoDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "3") return new DigitThreeDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "4") return new DigitFourDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "5") return new DigitFiveDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "6") return new DigitSixDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "7") return new DigitSevenDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "8") return new DigitEightDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == "9") return new DigitNineDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);

            // The text drawer starts empty; callers set StringValue afterwards, as PaintGlobalZone
            // does for the unit caption.
            if (id == "str") return new StringDrawer("", this.segmentColor);

            if (id == ".") return new DecimalPointDrawer(true, this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
            if (id == string.Empty) return new DecimalPointDrawer(false, this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);

            return new DigitInactiveDrawer(this.segmentThickness, this.segmentInactiveAlpha, this.segmentSpaceWidth, this.segmentDrawMode, this.segmentColor);
        }

        /// <summary>
        /// Lays out both panels, then Refresh invalidates and immediately redraws the control and
        /// its children, which fires the Paint handlers that rebuild all drawers.
        /// </summary>
        private void RefreshAll()
        {
            this.globalZone.PerformLayout();
            this.dynamicNestedZone.PerformLayout();
            base.Refresh();
        }

        public Type PropertyObjectType { get => propertyObjectType; set { if (value != null) propertyObjectType = value; } }


        #region IWidgetControl implements

        /// <summary>
        /// Returns the live dictionary rather than a copy, so changes made by a caller show up
        /// through PSValue and PSUnitCaption.
        /// </summary>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return propertiesList;
        }

        public void SetPropertiesSubscriber(IUIHandler handlerIUIChanged)
        {
        }

        /// <summary>
        /// Callable from any thread: off the UI thread the call is queued with BeginInvoke and
        /// returns before the value is applied, then runs again on the UI thread. propertyValue
        /// must not be null because ToString is called on it.
        /// </summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => {
                    SetPropertyValue(propertyName, propertyValue);
                }));
                return;
            }

            switch (propertyName)
            {
                case _PSVALUE_PROPERTY_NAME:
                    Value = propertyValue.ToString();
                    break;
                case _PSUNIT_CAPTION_PROPERTY_NAME:
                    CaptionUnit = propertyValue.ToString();
                    break;
                default:
                    break;
            }
        }


        /// <summary>
        /// Returns the current Value or CaptionUnit string, or null for any other name; unlike the
        /// setter it does not switch to the UI thread.
        /// </summary>
        public Object GetPropertyValue(string propertyName)
        {
            object propertyValue = null;

            switch (propertyName)
            {
                case _PSVALUE_PROPERTY_NAME:
                    propertyValue = Value;
                    break;
                case _PSUNIT_CAPTION_PROPERTY_NAME:
                    propertyValue = CaptionUnit;
                    break;
                default:
                    break;
            }

            return propertyValue;
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here, and only on an explicit Dispose call.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// Gives subclasses that override the paint methods access to the outer panel.
        /// </summary>
        protected TableLayoutPanel GlobalZone
        {
            get
            {
                return globalZone;
            }
        }

        protected TableLayoutPanel DyamicNestedZone
        {
            get
            {
                return dynamicNestedZone;
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The number of digit that can be displayed.")]
        public byte NbDigit
        {
            get { return nbDigit; }
            // A new digit count changes the column count, so the whole nested panel is rebuilt
            // before refreshing.
            set {
                nbDigit = value;
                this.ReInitializeDynamicNestedLayout(true);
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The value to be displayed.")]
        public string Value
        {
            get { return value; }
            // Each assignment repaints at once; there is no validation, so characters without a
            // matching drawer show as inactive digits and a too-long value shows the error
            // pattern.
            set {
                this.value = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The unit of the value.")]
        public string CaptionUnit
        {
            get { return captionUnit; }
            set
            {
                captionUnit = value;                
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The transparency value used to display inactive segments.")]
        public int SegmentInactiveAlpha
        {
            get { return segmentInactiveAlpha; }
            // Only stored; RefreshAll repaints with drawers built from the new value.
            set
            {
                segmentInactiveAlpha = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The space width between two segments butt.")]
        public int SegmentSpaceWidth
        {
            get { return segmentSpaceWidth; }
            set
            {
                segmentSpaceWidth = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The thickness of segments.")]
        public int SegmentThickness
        {
            get { return segmentThickness; }
            set
            {
                segmentThickness = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The color of the segments.")]
        public Color SegmentColor
        {
            get { return segmentColor; }
            set
            {
                segmentColor = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The manner to draw the segment (only border or fill the background).")]
        public DrawDigitMode SegmentDrawMode
        {
            get { return segmentDrawMode; }
            set
            {
                segmentDrawMode = value;
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The width between two successive digits.")]
        public int InterZoneWidth
        {
            get { return interZoneWidth; }
            set
            {
                interZoneWidth = value;
                // Only the separator widths change, so the existing zones are kept rather than
                // rebuilt.
                this.UpdateDynamicNestedLayoutZones(true);
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The height of the zone on the top of the widget.")]
        public int TopZoneHeight
        {
            get { return topZoneHeight; }
            set
            {
                topZoneHeight = value;
                // Adjusts the existing top and bottom row heights instead of rebuilding the rows.
                this.UpdateGlobalLayoutZones(true);
                
                this.RefreshAll();
            }
        }

        [Browsable(true)]
        [Category("Digital display")]
        [Description("The height of the zone on the bottom of the widget.")]
        public int BottomZoneHeight
        {
            get { return bottomZoneHeight; }
            set
            {
                bottomZoneHeight = value;
                this.UpdateGlobalLayoutZones(true);
                
                this.RefreshAll();
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]  // fix for non generated code in designer
        [Description("The value to display.")]
        [Browsable(true)]
        public PropertyModel PSValue
        {
            get
            {
                return propertiesList[_PSVALUE_PROPERTY_NAME];
            }
            set
            {
                // Replaces the dictionary entry itself, so GetAttributesPropertiesList returns the
                // new model from then on.
                propertiesList[_PSVALUE_PROPERTY_NAME] = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]  // fix for non generated code in designer
        [Description("The caption corresponding to the data unit.")]
        [Browsable(true)]
        public PropertyModel PSUnitCaption
        {
            get
            {
                return propertiesList[_PSUNIT_CAPTION_PROPERTY_NAME];
            }
            set
            {
                // Same replacement as PSValue, for the unit caption entry.
                propertiesList[_PSUNIT_CAPTION_PROPERTY_NAME] = value;
            }
        }
    }
}
