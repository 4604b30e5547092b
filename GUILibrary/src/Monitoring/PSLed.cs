#region namespaces

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Globalization;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;

#endregion

namespace GUILibrary.Controls.Monitoring
{

    /// <summary>
    /// Implements a configurable Led widget with label managed by the PsPm system.
    /// </summary>
    /// \ingroup guilibrary_widgets
    /// <preliminary>
    /// no
    /// </preliminary>
    public class PSLed : Control , GUILibraryInterfaces.LinkerWidgetToPM.IWidgetControl
    {

        ////////
        //FIELDS
        ////////
        #region Fields
        #region Private Fields

        private Type propertyObjectType;
        private IUIHandler uiHandler;          
        
       

        /// <summary>
        /// Key under which the logical value is registered in the property list and matched in
        /// SetPropertyValue and GetPropertyValue; all three must use the same string.
        /// </summary>
        private const   String _PSLOGICALVALUE_PROPERTY_NAME = "PSLogicalValue";
        private Bitmap ledBitmap;

        /// <summary>
        /// Seeded in InitializeComponent2 with the single PSLogicalValue entry, so the
        /// PSLogicalValue indexer can read it without a missing-key exception.
        /// </summary>
        private readonly Dictionary<String, GUILibraryInterfaces.Common.PropertyModel> propertiesList = new Dictionary<String, GUILibraryInterfaces.Common.PropertyModel>();

        #endregion
        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        #endregion
        #region Properties Fields
        
        /// <summary>
        /// Tested as Off versus anything else in OnPaint, so any value other than Off paints with
        /// the ON gradient colours and angle.
        /// </summary>
        private LedLogicalValue logicalValue =  LedLogicalValue.Off;
        /// <summary>
        /// Center is in client coordinates; with the default 140x30 size, (100, 15) puts the led
        /// near the right edge so a left-side caption has room.
        /// </summary>
        private Point center = new Point(100, 15);
        private string ledCaption = "Led caption";
        private Color ledCaptionColor = Color.Blue;
        private Int16 ledCaptionGap = 2;
        private float ledCaptionAngle = 0;
        private LedCaptionPosition ledCapPosition = LedCaptionPosition.OnLeft;
        private float innerArcRadius = 5;
        private Color innerArcColor = Color.White;
        private Int16 innerArcWidth = 2;
        private float outerArcRadius = 7;
        private Color outerArcColor = Color.DarkGray;
        private Int16 outerArcWidth = 1;
        private Color ledOffModeGradientColor1 = Color.White;
        private Color ledOffModeGradientColor2 = Color.Red;
        private float ledOffModeGradientAngle = 45;
        private Color ledOnModeGradientColor1 = Color.White;
        private Color ledOnModeGradientColor2 = Color.Green;
        private float ledOnModeGradientAngle = 45;
        /// <summary>
        /// Percentage from 0 to 100, scaled to an alpha byte at paint time; 100 gives alpha 255.
        /// </summary>
        private Byte opacity = 100;
        #endregion      
        #endregion

        ////////////
        //CONSTRUCTORS
        ////////////
        #region Constructor and Initializers

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PSLed()
        {
            InitializeComponent();
            // Runs after the designer initializer so the styles, default size and property entry
            // apply to every instance.
            InitializeComponent2();           
        }

        /// <summary>
        /// Secondary Initializing code.
        /// </summary>
        private void InitializeComponent2()
        {
            // Double buffering together with painting only in WM_PAINT limits flicker, because
            // OnPaint also composes into an offscreen bitmap first.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            Size = new Size(140, 30);            

            // The value model starts at 0; it is separate from logicalValue and is only read or
            // replaced through the PSLogicalValue property.
            propertiesList.Add( _PSLOGICALVALUE_PROPERTY_NAME ,
                                new GUILibraryInterfaces.Common.PropertyModel(0));            
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        #endregion
     
        /////////////
        ///OVERRIDES
        /////////////
        #region Override Methods

        /// <summary>
        /// On Paint Background
        /// </summary>
        /// <param name="pevent">pevent</param>
        protected override void OnPaintBackground( PaintEventArgs pevent )
        {
            base.OnPaintBackground( pevent );
        }

        /// <summary>
        /// On Resize
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnResize( EventArgs e )
        {
            // Raises Resize through the base, then forces an immediate repaint at the new size.
            base.OnResize( e );
            Refresh( );
        }

        /// <summary>
        /// On Paint
        /// </summary>
        /// <param name="pe">PaintEventArgs</param>
        protected override void OnPaint( PaintEventArgs pe )
        {                
            Single x, y;
            SizeF sz;
            Color c;
            RectangleF rt;
            LinearGradientBrush linearGradientBrush;
            // Integer scaling of the percent to alpha, for example 50 gives (50*255)/100 = 127,
            // truncated, and 100 gives 255.
            int _opacity = ( (Opacity* 255) / 100 );
                                    
            // A new bitmap sized to the control is allocated on every paint, after the
            // previous one is disposed.
            if ( ledBitmap != null ) ledBitmap.Dispose();
            ledBitmap = new Bitmap( Width, Height , pe.Graphics);

            using ( Graphics gx = Graphics.FromImage( ledBitmap ) )
            {
                // Ensure that it is the best image rendering process and quality. 
                gx.SmoothingMode   = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                gx.PixelOffsetMode = PixelOffsetMode.HighQuality;
                                                
                // Draw the external inner arc
                c  = Color.FromArgb( _opacity , innerArcColor);
                // The fill uses this rectangle too, so the led body takes the inner radius; with
                // radius 5 the box is 10x10 around Center.
                rt = new RectangleF( ((Single)Center.X - innerArcRadius) , 
                                     ((Single)Center.Y - innerArcRadius) ,
                                       (2.0f*innerArcRadius),
                                       (2.0f*innerArcRadius) );
                // A width of zero or less skips the ring; the fill below is still drawn.
                if ( innerArcWidth > 0 )                
                {                                      
                    gx.DrawArc( new Pen( c, (Single)innerArcWidth) , rt , 0.0f, 360.0f );
                }
                                 
                {
                    // Draw the led filling
                    c = Color.FromArgb( _opacity , ledOffModeGradientColor1);                    
                    // The Off branch builds the brush from the OFF colors, the On branch from
                    // the ON colors, each with its own gradient angle.
                    Color dark = Color.FromArgb( _opacity , ledOffModeGradientColor2);

                    if ( LogicalValue == LedLogicalValue.Off )
                    {
                        using ( linearGradientBrush = new LinearGradientBrush( rt, c, dark, ledOffModeGradientAngle ) )
                        {
                            gx.FillEllipse( linearGradientBrush , rt );
                        }
                    }
                    else
                    {
                        using( linearGradientBrush = new LinearGradientBrush( rt, Color.FromArgb( _opacity , ledOnModeGradientColor1), Color.FromArgb( _opacity , ledOnModeGradientColor2), ledOnModeGradientAngle ) )
                        {
                            gx.FillEllipse( linearGradientBrush, rt);
                        }
                    }
                    
                    
                    // Draw the internal outer arc
                    c = Color.FromArgb( _opacity , outerArcColor);                                                         
                    // The outer ring is drawn after the fill so it stays on top of the gradient
                    // edge.
                    rt = new RectangleF( ((Single)Center.X - outerArcRadius) , 
                                         ((Single)Center.Y - outerArcRadius) ,                                        
                                          (2.0f*outerArcRadius),
                                          (2.0f*outerArcRadius) );
                    if ( outerArcWidth > 0 )                
                    {                                     
                        gx.DrawArc( new Pen( c, (Single)outerArcWidth) , rt , 0.0f, 360.0f );
                    }
                }

                // Draw the associated caption (Align center)                                                
                sz = gx.MeasureString( ledCaption, Font );
                x = 0.0f;
                y = 0.0f;
                // Only OnLeft and OnRight are handled; any other position leaves the caption at
                // the top-left corner (0, 0).
                switch ( ledCapPosition )
                {
                    case  LedCaptionPosition.OnLeft:
                    {
                        // Right-aligns the caption to the outer ring plus the gap, for example 100
                        // - (7 + 40 + 2) = 51 for text 40 wide.
                        x = ((Single)Center.X - ( outerArcRadius + sz.Width + ledCaptionGap));
                        y = Center.Y - (sz.Height/2.0f);
                        break;
                    }
                    case  LedCaptionPosition.OnRight:
                    {
                        x = ((Single)Center.X + (outerArcRadius+ledCaptionGap));
                        y = Center.Y - (sz.Height/2.0f);
                        break;
                    }                    
                }

                // A caption that is empty or only whitespace is not drawn, though it has already
                // been measured above.
                if ( !ledCaption.Trim().Length.Equals(0) )
                {
                    c = Color.FromArgb( _opacity , ledCaptionColor);
                    gx.DrawString( ledCaption, Font, 
                                   new SolidBrush( c), 
                                   x, y, StringFormat.GenericTypographic );
                }                
                                    
            }

            
            // Draw the offscreen buffer into the control
            pe.Graphics.DrawImageUnscaled             
                    ( ledBitmap , 
                        0,
                        0 ); 
        }
                
        #endregion
       
        ////////////////////
        //INTERFACE REALIZATION
        ////////////////////
        #region GUILibraryInterfaces.LinkerWidgetToPM.IWidgetControl implementation        
        /// <summary>
        /// Sets the Widget Property's value given its symbolic name.
        /// </summary>
        /// <param name="propertyName">The symbolic name of the property.</param>
        /// <param name="propertyValue">the 'object' type value.</param>                
        public void SetPropertyValue(String propertyName, Object propertyValue)
        {
            // Calls from other threads are posted to the UI thread without waiting, so the value
            // is applied later and any exception is raised there.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(delegate { this.SetPropertyValue(propertyName, propertyValue); }));
            }
            else
            {
                switch (propertyName)
                {
                    case _PSLOGICALVALUE_PROPERTY_NAME:
                        {
                            
                            // The value goes through Int16 before the enum cast, so numbers and
                            // numeric strings are accepted; out-of-range numbers give an undefined
                            // enum value, which paints as On.
                            this.LogicalValue = (LedLogicalValue)Convert.ToInt16(propertyValue, System.Globalization.CultureInfo.InvariantCulture);
                            
                            break;
                        }

                    // Unknown property names are ignored with no error.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Gets the PM's Widget Property's value given its symbolic name.
        /// </summary>
        /// <param name="propertyName">The symbolic name of the property.</param>
        /// <returns>The PM's value.</returns>
        public Object GetPropertyValue(String propertyName)
        {
            Object obj = null;
            switch (propertyName)
            {
                case _PSLOGICALVALUE_PROPERTY_NAME:
                    {
                        // Returned as a Boolean, not as the enum, so Off reads back as false and
                        // every other value as true.
                        obj = Convert.ToBoolean(LogicalValue);                        
                        break;
                    }

                default:
                    break;
            }

            // Null for any name other than the logical-value key.
            return obj;
        }


        /// <summary>
        /// Gets or sets the type of the property object.
        /// </summary>
        /// <value>The type of the property object.</value>
        /// <remarks>
        /// Note that if no WidgetManager is associated to the interface PropertyManager, the returned value is NULL.
        /// The Gui Designer try to read the WidgetManager.<generic-properties-object-type> attribute using reflection.
        /// </remarks>
        [Browsable(false)]
        public Type PropertyObjectType
        {
            get { return this.propertyObjectType; }
            set
            {
                // A null assignment is ignored, so once set the type cannot be cleared.
                if (value != null)
                    this.propertyObjectType = value;
            }
        }

        /// <summary>
        /// Gets the Widget Attribute Properties list (empty if they are not still setted).
        /// </summary>
        /// <returns>The Widget Attribute Properties list.</returns>
        public Dictionary<String, GUILibraryInterfaces.Common.PropertyModel> GetAttributesPropertiesList()
        {
            // Returns the live dictionary, not a copy; callers that change it change this
            // control's state.
            return this.propertiesList;
        }

        /// <summary>
        /// Sets the Properties Subscriber.
        /// </summary>
        /// <param name="guiHandler">The subscriber.</param>
        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.uiHandler = guiHandler;
        }


        #endregion
       
        
        #region Exported Properties
        /// <summary>
        /// Gets or sets the logical value.
        /// </summary>
        /// <value>The logical value (Off=0, On=1).</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The logical value of the Led (Off=0, On=1).")]
        public LedLogicalValue LogicalValue
        {
            get { return this.logicalValue; }
            set
            {
                this.logicalValue = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the the center location (according to the client area).
        /// </summary>
        /// <value>The center.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The center location (according to the client area).")]
        public Point Center
        {
            get { return this.center; }
            set
            {
                this.center = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the led caption.
        /// </summary>
        /// <value>The led caption.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The caption of the Led.")]
        public string LedCaption
        {
            get { return this.ledCaption; }
            set
            {
                this.ledCaption = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the color of the led caption.
        /// </summary>
        /// <value>The color of the led caption.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The caption color of the Led.")]
        public Color LedCaptionColor
        {
            get { return this.ledCaptionColor; }
            set
            {
                this.ledCaptionColor = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the led caption gap.
        /// </summary>
        /// <value>The led caption gap.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The gap between the caption and the led.")]
        public Int16 LedCaptionGap
        {
            get { return this.ledCaptionGap; }
            set
            {
                this.ledCaptionGap = value;
                Refresh();
            }
        }

        /// <summary>
        /// Gets or sets the led caption angle.
        /// </summary>
        /// <value>The led caption angle.</value>
        [Browsable(false)]
        [Category("LabeledLed")]
        [Description("The rotation angle of the caption text.")]
        private float LedCaptionAngle
        {
            get { return this.ledCaptionAngle; }
            set
            {
                this.ledCaptionAngle = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the led caption position.
        /// </summary>
        /// <value>The led caption position.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The position of the caption relative to the Led position.")]
        public LedCaptionPosition LedCaptionPosition
        {
            get { return this.ledCapPosition; }
            set
            {
                this.ledCapPosition = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the inner arc radius.
        /// </summary>
        /// <value>The inner arc radius.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The radius of the inner arc.")]
        public float InnerArcRadius
        {
            get { return this.innerArcRadius; }
            set
            {
                this.innerArcRadius = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the color of the inner arc.
        /// </summary>
        /// <value>The color of the inner arc.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The color of the inner arc.")]
        public Color InnerArcColor
        {
            get { return this.innerArcColor; }
            set
            {
                // Color, width and gradient setters do not call Refresh; the change appears only
                // at the next repaint.
                this.innerArcColor = value;
            }
        }


        /// <summary>
        /// Gets or sets the width of the inner arc.
        /// </summary>
        /// <value>The width of the inner arc.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The width of the inner arc.")]
        public Int16 InnerArcWidth
        {
            get { return this.innerArcWidth; }
            set
            {
                this.innerArcWidth = value;
            }
        }


        /// <summary>
        /// Gets or sets the gradient OFF color1.
        /// </summary>
        /// <value>The gradient OFF color1.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The first element composing the filling gradient colors when the led is in OFF mode.")]
        public Color LedOffModeGradientColor1
        {
            get { return this.ledOffModeGradientColor1; }
            set
            {
                this.ledOffModeGradientColor1 = value;
            }
        }


        /// <summary>
        /// Gets or sets the gradient OFF color2.
        /// </summary>
        /// <value>The gradient OFF color2.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The second element composing the filling gradient colors when the led is in OFF mode.")]
        public Color LedOffModeGradientColor2
        {
            get { return this.ledOffModeGradientColor2; }
            set
            {
                this.ledOffModeGradientColor2 = value;
            }
        }


        /// <summary>
        /// Gets or sets the gradient angle.
        /// </summary>
        /// <value>The gradient angle.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The angle orientation of the the filling gradient colors when the led is in OFF mode.")]
        public float LedOffModeGradientAngle
        {
            get { return this.ledOffModeGradientAngle; }
            set
            {
                this.ledOffModeGradientAngle = value;
            }
        }


           
        /// <summary>
        /// Gets or sets the gradient ON color1.
        /// </summary>
        /// <value>The gradient ON color1.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The first element composing the filling gradient colors when the led is in ON mode.")]
        public Color LedOnModeGradientColor1
        {
            get { return this.ledOnModeGradientColor1; }
            set
            {
                this.ledOnModeGradientColor1 = value;
            }
        }


        /// <summary>
        /// Gets or sets the gradient ON color2.
        /// </summary>
        /// <value>The gradient ON color2.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The second element composing the filling gradient colors when the led is in ON mode.")]
        public Color LedOnModeGradientColor2
        {
            get { return this.ledOnModeGradientColor2; }
            set
            {
                this.ledOnModeGradientColor2 = value;
            }
        }


        /// <summary>
        /// Gets or sets the gradient angle.
        /// </summary>
        /// <value>The gradient angle.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The angle orientation of the the filling gradient colors when the led is in ON mode.")]
        public float LedOnModeGradientAngle
        {
            get { return this.ledOnModeGradientAngle; }
            set
            {
                this.ledOnModeGradientAngle = value;
            }
        }



        /// <summary>
        /// Gets or sets the outer arc radius.
        /// </summary>
        /// <value>The outer arc radius.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The radius of the outer arc.")]
        public float OuterArcRadius
        {
            get { return this.outerArcRadius; }
            set
            {
                this.outerArcRadius = value;
                Refresh();
            }
        }


        /// <summary>
        /// Gets or sets the color of the outer arc.
        /// </summary>
        /// <value>The color of the outer arc.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The color of the outer arc.")]
        public Color OuterArcColor
        {
            get { return this.outerArcColor; }
            set
            {
                this.outerArcColor = value;
            }
        }


        /// <summary>
        /// Gets or sets the width of the outer arc.
        /// </summary>
        /// <value>The width of the outer arc.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The width of the outer arc.")]
        public Int16 OuterArcWidth
        {
            get { return this.outerArcWidth; }
            set
            {
                this.outerArcWidth = value;
            }
        }



        /// <summary>
        /// Gets or sets the gauge value.
        /// </summary>
        /// <value>The gauge value.</value>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("The gauge value.")]
        public GUILibraryInterfaces.Common.PropertyModel PSLogicalValue
        {
            get
            {
                // Throws KeyNotFoundException if the entry is ever removed from the list returned
                // by GetAttributesPropertiesList.
                return propertiesList[_PSLOGICALVALUE_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSLOGICALVALUE_PROPERTY_NAME] = value;
            }
        }

        
        /// <summary>
        /// Gets or sets the opacity of the control (in percent).
        /// </summary>
        /// <value>The opacity.</value>
        [Browsable(true)]
        [Category("LabeledLed")]
        [Description("The opacity of the control (in percent).")]
        public Byte Opacity
        {
            get { return opacity; }
            set 
            { 
                // We check if the inputted value is in percent, otherwise we set the default value
                if ( value > 100 ) 
                    opacity = 100;
                else 
                    if ( value < 0 ) 
                        opacity = 0;
                    else
                        opacity = value ; 

                // Byte cannot be negative, so the lower check never applies; values above 100 are
                // clamped to 100.
                Refresh();
            }
        }

        #endregion

    }//end class PSLed

}//end namespace
