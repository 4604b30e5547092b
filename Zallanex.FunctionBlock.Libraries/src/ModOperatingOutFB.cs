using System;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Zallanex.FunctionBlock.Core;
using Netron.GraphLib;
using Netron.GraphLib.Attributes;
using System.ComponentModel;

using TeSysTCustomLogic.LogicFunctions;
    

namespace Zallanex.FunctionBlock.Libraries
{
    /// <summary>
    /// ModOperatingOutFB
    /// </summary>.
    [Serializable]
    [ComVisible(false)]
    [Description("CallEOMOperatingModeOutputFile")]
    [NetronGraphShape("CALL_EOM OperatingMode OutputFile", "12BDEA52-EB02-4880-9C96-EE57C06470DC", "Function Blocks", "Zallanex.FunctionBlock.Libraries.ModOperatingOutFB", "OperatingMode Output")]
    public class ModOperatingOutFB : FunctionBlockUIBase
    {
        #region Member Variable(s)

        /// <summary>
        /// Represents Operating Mode.
        /// </summary>
        private ushort opMode;

        /// <summary>
        /// Represents whether operating mode is three wire or not.
        /// </summary>
        private Boolean isThreeWire;

        #endregion Member Variable(s)

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ModOperatingOutFB"/> class.
        /// </summary>
        public ModOperatingOutFB()
            : base()
        {
            // Only the subtitle is set here; the default operating mode and wire setting are set
            // in Init.
            this.SubTitle = ModOpOutFBProperty.TITLE;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ModOperatingOutFB"/> class.
        /// </summary>
        protected ModOperatingOutFB(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.SubTitle = ModOpOutFBProperty.TITLE;

            opMode = (ushort)info.GetValue(ModOpOutFBProperty.OP_MODE, typeof(ushort));
            isThreeWire = (Boolean)info.GetValue(ModOpOutFBProperty.IS_THREE_WIRE, typeof(Boolean));

            // base.Init runs after the saved values are assigned.
            base.Init();
        }

        #endregion Constructor

        #region Public Property(s)

        /// <summary>
        /// Property to retrieve the value of ThreeWire Enable flag.
        /// </summary>
        public Boolean IsThreeWire
        {
            get
            {
                return isThreeWire;
            }

            set
            {
                isThreeWire = value;
            }
        }

        /// <summary>
        /// Property to retrieve the value of Operating Mode.
        /// </summary>
        public ushort OPMode
        {
            get
            {
                return opMode;
            }

            set
            {
                // Only modes 1 to 5 are accepted, matching the list shown in the property
                // description. Setting the same value again returns without repainting.
                if (value < 1 || value > 5)
                {
                    string msg = "Operating Mode can be between 1-5 only";
                    throw new System.ArgumentOutOfRangeException(msg);
                }
                else if (opMode == value)
                {
                    return;
                }
                else
                {
                    opMode = value;
                    this.Invalidate();
                }
            }
        }
        #endregion Public Property(s)


        #region Public Method(s)

        /// <summary>
        /// Serializes this instance.
        /// For serialization.
        /// </summary> 
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);

            // These keys must match what the serialization constructor reads back.
            info.AddValue(ModOpOutFBProperty.OP_MODE, opMode, typeof(ushort));
            info.AddValue(ModOpOutFBProperty.IS_THREE_WIRE, isThreeWire, typeof(Boolean));
        }

        #endregion

        #region Protected Method(s)

        /// <summary>
        /// Used to UPDATE  Operating Mode Out Put down plug Values.
        /// </summary>
        protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            base.SetPropertyBagValue(sender, e);

            // Property-grid edits are routed through OPMode and IsThreeWire, so an out-of-range
            // mode typed in the grid throws ArgumentOutOfRangeException from the setter.
            if (e.Property.Name == ModOpOutFBProperty.OPERATING_MODE)
            {
                ushort tempOpMode = (ushort)(e.Value);
                if (opMode != tempOpMode)
                {
                    this.OPMode = tempOpMode;
                    Invalidate();
                }
            }
            else if (e.Property.Name == ModOpOutFBProperty.THREE_WIRE)
            {
                Boolean tempThreeWireChk = (Boolean)e.Value;

                if (isThreeWire != tempThreeWireChk)
                {
                    this.IsThreeWire = tempThreeWireChk;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Used for add properties in Operanting Mode Out Drop down.
        /// </summary>        
        protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
        {
            // The names matched here must be the same ones registered in AddProperties, or the
            // grid shows no value.
            base.GetPropertyBagValue(sender, e);

            switch (e.Property.Name)
            {
                case ModOpOutFBProperty.OPERATING_MODE:
                    e.Value = this.opMode;
                    break;
                case ModOpOutFBProperty.THREE_WIRE:
                    e.Value = this.IsThreeWire;
                    break;
            }
        }

        /// <summary>
        /// Initializes Connectors required for this FB
        /// from Base call will create Title and other settings
        /// from Infra.
        /// </summary>
        protected override void Init()
        {
            // The defaults are mode 1 and three-wire. OPMode goes through the 1 to 5 check and
            // calls Invalidate.
            this.SubTitle = ModOpOutFBProperty.TITLE;

            //Set the implicit Operating Mode as 1.
            this.OPMode = 1;

            //Set the implicit Load 3 Wire / 2 Wire as 1 (i.e. 3 Wire).
            this.IsThreeWire = true;

            base.Init();
        }

        /// <summary>
        /// Used to Add the drop down list value in property window of  
        /// Operating Mode Out.
        /// </summary>
        public override void AddProperties()
        {
            base.AddProperties();

            //Add operating mode property.
            this.Bag.Properties.Add(new PropertySpec(ModOpOutFBProperty.OPERATING_MODE, typeof(ushort), "Operating Mode Settings", "Enter the Operating Mode: 1 = Overload,2 = Independent,3 = Reverser,4 = 2-Step, 5 = 2-Speed"));
            
            //Add three wire property.
            this.Bag.Properties.Add(new PropertySpec(ModOpOutFBProperty.THREE_WIRE, typeof(Boolean), "Command Mode Settings", "Select False for 2W and True for 3W"));
        }

        /// <summary>
        /// Paint the Shape while every refresh.
        /// </summary>
        /// <param name="g">Graphics</param>
        public override void Paint(Graphics g)
        {
            if (!IsVisible)
                return;

            base.Paint(g);

            // A new Font is created on each paint.
            Font font = new Font("Tahoma", 8, FontStyle.Bold);

            // put the address text at position
            g.DrawString(opMode.ToString(CultureInfo.CurrentCulture), font, Brushes.Green, (Rectangle.X + 32), (Rectangle.Y + 25));

            string wire = string.Empty;

            // false is shown as 2W and true as 3W, matching the "Three Wire" property description.
            if (isThreeWire == false)
            {
                wire = "2W";
            }
            else
            {
                wire = "3W";
            }

            g.DrawString(wire, font, Brushes.Black, (Rectangle.X + 28), (Rectangle.Y + Rectangle.Height / 2 + 4));
            font.Dispose();
        }

        #endregion

        /// <summary>
        /// Returns the shape thumbnail.
        /// </summary>
        /// <returns>Bitmap</returns>
        public override Bitmap GetThumbnail()
        {
            return new Bitmap(GetType(), "Resources.CallEomBool.bmp");
        }

        /// <summary>
        /// Method to populate the FunctionBlock Code.
        /// </summary>
        /// <returns>Collection of Code Object</returns>
        public override LogicPrimitiveList GetCode()
        {
            LogicPrimitiveList fbCode = new LogicPrimitiveList();

            LogicPrimitive code = new LogicPrimitive();
            code.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            // Converts the flag to a number: true gives 1 for three-wire, false gives 0 for
            // two-wire.
            ushort wireSetting = Convert.ToUInt16(this.isThreeWire);
            code.Arguments[0] = wireSetting;
            fbCode.Add(code);

            // write in the input
            code = new LogicPrimitive();
            // The wire setting is stored in the fixed temporary bit at register 20, bit 0, just
            // before CALL_EOM, which takes the operating mode as its argument.
            code.Schema = LogicHelper.LogicPrimitiveSchemas["SET_TMP_BIT"];
            code.Arguments[0] = 20;
            code.Arguments[1] = 0;
            fbCode.Add(code);


            code = new LogicPrimitive();
            // The order is load constant, store the bit, then call. Changing the order would leave
            // the bit unset when the call runs.
            code.Schema = LogicHelper.LogicPrimitiveSchemas["CALL_EOM"];
            code.Arguments[0] = this.OPMode;
            fbCode.Add(code);

            return fbCode;
        }

        #region INNER CLASS(S)

        /// <summary>
        /// Represents the constant file.
        /// </summary>
        private class ModOpOutFBProperty
        {
            #region Constant(s)

            /// <summary>
            /// OPMODE property name.
            /// </summary>
            public const string OP_MODE = "opMode";

            /// <summary>
            /// isThreeWire property name.
            /// </summary>
            public const string IS_THREE_WIRE = "isThreeWire";

            /// <summary>
            /// OperatingMode.
            /// </summary>
            public const string OPERATING_MODE = "Operating Mode";

            /// <summary>
            /// Three Wire.
            /// </summary>
            public const string THREE_WIRE = "Three Wire";

            /// <summary>
            /// Function Block title.
            /// </summary>
            public const string TITLE = "Opmode";

            #endregion Constant(s)

            #region Constructor
            /// <summary>
            /// Initializes a new instance of the <see cref="ModOpOutFBProperty"/> class.
            /// </summary>
            private ModOpOutFBProperty()
            {
            }

            #endregion Constructor
        }

        #endregion
    }
}
