/*
 * Implements the non-volatile variant of the counter block. It has the same seven connectors,
 * preset property, serialization keys and painting as the plain counter. Its control word and
 * counter register live in nvRegisters[0] and nvRegisters[1], and GetCode emits COUNTER_NV. The
 * inputs are packed into bits 4 to 6 of nvRegisters[0] with the NV bit helpers, and the <K, =K and
 * >K outputs are read from bits 1 to 3 with SetBitFromTmpRegisterBit. GetCode ends with a fixed
 * four-primitive sequence that uses instanceRegisters[0].
 */
namespace Zallanex.FunctionBlock.Libraries
{
    using System;
    using System.Drawing;
    using System.ComponentModel;
    using Netron.GraphLib;
    using Netron.GraphLib.Attributes;
    using System.Runtime.Serialization;
    using Zallanex.FunctionBlock.Core;
    using TeSysTCustomLogic.LogicFunctions;

	/// <summary>
	/// Counter.
	/// </summary>
	[Serializable()]
	[Description("Analog Counter Non Volatile")]
	[NetronGraphShape(
		"Counter NV",
		"104AB950-F62C-4dc8-B918-44B0949044D2",
		"Function Blocks",
		"Zallanex.FunctionBlock.Libraries.CounterNvFB",
		"Counter NV"
	)]
	public class CounterNvFB : FunctionBlockUIBase
	{
        /// <summary>
        /// Scaled 22x22 icon, built in both construction paths and drawn by Paint.
        /// </summary>
        private Bitmap bitmap;

        /// <summary>
        /// Preset value saved under "counterValue" and passed as the second argument of COUNTER_NV.
        /// </summary>
        private ushort counterValue;

        /// <summary>
        /// Inc input; its first connection sets bit 4 of nvRegisters[0].
        /// </summary>
        FunctionBlockConnector incr;

        /// <summary>
        /// Dec input, bit 5 of nvRegisters[0].
        /// </summary>
        FunctionBlockConnector decr;

        /// <summary>
        /// Set input, bit 6 of nvRegisters[0].
        /// </summary>
        FunctionBlockConnector setStatus;

        /// <summary>
        /// &lt;K output, fed from bit 1 of nvRegisters[0].
        /// </summary>
        FunctionBlockConnector lessthanK;

        /// <summary>
        /// =K output, fed from bit 2.
        /// </summary>
        FunctionBlockConnector equalK;

        /// <summary>
        /// &gt;K output, fed from bit 3.
        /// </summary>
        FunctionBlockConnector greaterthanK;
        
        FunctionBlockConnector count;

        /// <summary>
		/// Initializes a new instance of the <see cref="T:Zallanex.FunctionBlock.Libraries.CounterNvFB"/> class.
		/// </summary>
		public CounterNvFB()
		{
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		protected CounterNvFB(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // Init is not called on this path, so its steps are repeated here. The keys must match
            // those written by GetObjectData.
            this.SubTitle = "Counter NV";


            // Each connector has BelongsTo reset to this block and is re-added to Connectors.
            this.incr = (FunctionBlockConnector)info.GetValue("incr", typeof(FunctionBlockConnector));
            this.incr.BelongsTo = this;
            this.Connectors.Add(this.incr);

            this.decr = (FunctionBlockConnector)info.GetValue("decr", typeof(FunctionBlockConnector));
            this.decr.BelongsTo = this;
            this.Connectors.Add(this.decr);

            this.setStatus = (FunctionBlockConnector)info.GetValue("setStatus", typeof(FunctionBlockConnector));
            this.setStatus.BelongsTo = this;
            this.Connectors.Add(this.setStatus);

            this.lessthanK = (FunctionBlockConnector)info.GetValue("lessthanK", typeof(FunctionBlockConnector));
            this.lessthanK.BelongsTo = this;
            this.Connectors.Add(this.lessthanK);

            this.equalK = (FunctionBlockConnector)info.GetValue("equalK", typeof(FunctionBlockConnector));
            this.equalK.BelongsTo = this;
            this.Connectors.Add(this.equalK);

            this.greaterthanK = (FunctionBlockConnector)info.GetValue("greaterthanK", typeof(FunctionBlockConnector));
            this.greaterthanK.BelongsTo = this;
            this.Connectors.Add(this.greaterthanK);

            this.count = (FunctionBlockConnector)info.GetValue("count", typeof(FunctionBlockConnector));
            this.count.BelongsTo = this;
            this.Connectors.Add(this.count);

            counterValue = (ushort)info.GetValue("counterValue", typeof(ushort));

            // The register sizes differ from the plain counter: one temp, two NV and one instance
            // register. nvRegisters[0] is the control word, nvRegisters[1] is passed to
            // COUNTER_NV, and instanceRegisters[0] is used by the final ON_SET_TMP_REG.
            this.requiredTempRegisters = 1;
            this.tempRegisters = new ushort[1];

            this.requiredNvRegisters = 2;
            this.nvRegisters = new ushort[2];

            this.requiredInstanceRegisters = 1;
            this.instanceRegisters = new ushort[1];

            Bitmap image = new Bitmap(this.GetType(), "Resources.Counter.gif");
            this.bitmap = new Bitmap(image, new Size(22, 22));
            base.Init();
        }

		/// <summary>
		/// Adds members to the serialization info.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base state first, then the connectors and the preset under the keys the
			// serialization constructor reads back.
			base.GetObjectData (info, context);

            info.AddValue("incr", this.incr, typeof(FunctionBlockConnector));
            info.AddValue("decr", this.decr, typeof(FunctionBlockConnector));
            info.AddValue("setStatus", this.setStatus, typeof(FunctionBlockConnector));
            info.AddValue("lessthanK", this.lessthanK, typeof(FunctionBlockConnector));
            info.AddValue("equalK", this.equalK, typeof(FunctionBlockConnector));
            info.AddValue("greaterthanK", this.greaterthanK, typeof(FunctionBlockConnector));
            info.AddValue("count", this.count, typeof(FunctionBlockConnector));            


			info.AddValue("counterValue", this.counterValue, typeof(ushort));
		}
		/// <summary>
		/// Integer Value.
		/// </summary>
		public ushort CounterValue
		{
			get { return counterValue; }
			set
			{
				// Repaints only when the value actually changes.
				if (counterValue == value) 
					return;
				counterValue = value;
				this.Invalidate();
			}
		}


		/// <summary>
		/// Returns the same Bag that AddProperties fills, so the grid shows Counter Value with the
		/// base properties.
		/// </summary>
		public override PropertyBag Properties
		{
			get { return this.Bag; }
		}
		protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
		{
            base.SetPropertyBagValue(sender, e);
			// After the base handler runs, the field is written directly, which repaints even if
			// the value is equal.
			if (e.Property.Name == "Counter Value")
			{
				this.counterValue = (ushort)e.Value;
			    this.Invalidate();
			}
			
		}
		protected override void GetPropertyBagValue(object sender, PropertySpecEventArgs e)
		{
            base.GetPropertyBagValue(sender, e);
			if (e.Property.Name == "Counter Value")
				e.Value = this.counterValue;
			
		}
		/// <summary>
		/// Adds these properties to the bag.
		/// </summary>
		public override void AddProperties()
		{
            base.AddProperties();
			// The property name must match the string tested in the two property-bag handlers.
			this.Bag.Properties.Add(new PropertySpec("Counter Value",typeof(ushort),"Counter Settings", "Sets the preset value of the counter"));
        }

		/// <summary>
		/// Initializes this instance.
		/// </summary>
        protected override void Init() {
            // Connector order matches the serialization constructor: three ControlLeft inputs,
            // then four ControlRight outputs.
            this.SubTitle = "Counter NV";

            this.incr = new FunctionBlockConnector(this, ConnectorType.ControlLeft, DataType.Bit, "Inc");

            this.Connectors.Add(this.incr);

            this.decr = new FunctionBlockConnector(this, ConnectorType.ControlLeft, DataType.Bit, "Dec");

            this.Connectors.Add(this.decr);

            this.setStatus = new FunctionBlockConnector(this, ConnectorType.ControlLeft, DataType.Bit, "Set");

            this.Connectors.Add(this.setStatus);

            this.lessthanK = new FunctionBlockConnector(this, ConnectorType.ControlRight, DataType.Bit, "<K");

            this.Connectors.Add(this.lessthanK);

            this.equalK = new FunctionBlockConnector(this, ConnectorType.ControlRight, DataType.Bit, "=K");

            this.Connectors.Add(this.equalK);

            this.greaterthanK = new FunctionBlockConnector(this, ConnectorType.ControlRight, DataType.Bit, ">K");

            this.Connectors.Add(this.greaterthanK);

            this.count = new FunctionBlockConnector(this, ConnectorType.ControlRight, "Count");

            this.Connectors.Add(this.count);


            // Kept identical to the sizes in the serialization constructor, since GetCode indexes
            // nvRegisters[0..1] and instanceRegisters[0].
            this.requiredTempRegisters = 1;
            this.tempRegisters = new ushort[1];

            this.requiredNvRegisters = 2;
            this.nvRegisters = new ushort[2];

            this.requiredInstanceRegisters = 1;
            this.instanceRegisters = new ushort[1];

            Bitmap image = new Bitmap(this.GetType(), "Resources.Counter.gif");
            this.bitmap = new Bitmap(image, new Size(22, 22));
            base.Init();
        }
		/// <summary>
		/// Paints the specified g.
		/// </summary>
		/// <param name="g">The g.</param>
		public override void Paint(Graphics g)
		{
			// A hidden block skips all drawing.
			if (!this.IsVisible) return;
			base.Paint (g);

            // Draws the icon 35 px right and 24 px down from the block's corner.
            g.DrawImage(this.bitmap, this.Rectangle.X + 35, this.Rectangle.Y + 24);
            
            Font font = new Font(this.Font, FontStyle.Bold);

            // The offset is 30 + (5 - digits) * 2. For example, 7 gives 38 and 1234 gives 32,
            // keeping short numbers roughly under the icon.
            int printStart = this.counterValue.ToString().Length;

            printStart = 30 + (5 - printStart) * 2;

            g.DrawString(this.counterValue.ToString(), font,
                  Brushes.Green, this.Rectangle.X + printStart, this.Rectangle.Y + 50);
            // The per-paint bold font is released here.
            font.Dispose();
        }
		/// <summary>
		/// Returns a thumbnail.
		/// </summary>
		public override Bitmap GetThumbnail()
		{
			// Each call returns a new unscaled bitmap from the embedded resource.
			return new Bitmap(this.GetType(),"Resources.Counter.gif");
        }
        public override LogicPrimitiveList GetCode()
        {
            // Emission order: input bits, then COUNTER_NV, then output copies, then the fixed
            // tail.
            LogicPrimitiveList pl=new LogicPrimitiveList();
            LogicPrimitive p = new LogicPrimitive();
            FunctionBlockConnection c;
            // Uses the NV variants of the bit helpers, since the target word is nvRegisters[0]. An
            // unwired input is set from constant 0, so bits 4 to 6 are always written.
            if (this.incr.Connections.Count != 0)
            {
                c = this.incr.Connections[0] as FunctionBlockConnection; 
                pl.AddRange(FunctionBlockHelper.SetNVBitFromRegisterBit(c.RegisterAddress, c.BitPosition, nvRegisters[0], 4));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetNVBitFromConstantBit(0, nvRegisters[0], 4));
            }
            if (this.decr.Connections.Count != 0)
            {
                c = this.decr.Connections[0] as FunctionBlockConnection;
                pl.AddRange(FunctionBlockHelper.SetNVBitFromRegisterBit(c.RegisterAddress, c.BitPosition, nvRegisters[0], 5));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetNVBitFromConstantBit(0, nvRegisters[0], 5));
            }
            if (this.setStatus.Connections.Count != 0)
            {
                c = this.setStatus.Connections[0] as FunctionBlockConnection;
                pl.AddRange(FunctionBlockHelper.SetNVBitFromRegisterBit(c.RegisterAddress, c.BitPosition, nvRegisters[0], 6));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetNVBitFromConstantBit(0, nvRegisters[0], 6));
            }
            // COUNTER_NV takes nvRegisters[1], the preset and the control word nvRegisters[0].
            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["COUNTER_NV"];
            p.Arguments[0] = nvRegisters[1];
            p.Arguments[1] = this.counterValue;
            p.Arguments[2] = nvRegisters[0];
            pl.Add(p);
            // Here i rises on every pass, but only the pass with i == 0 emits code, so only the
            // first wire of each output is driven. Unwired outputs add nothing.
            int i = 0;
            foreach (FunctionBlockConnection cc in this.lessthanK.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromTmpRegisterBit(nvRegisters[0], 1, c.RegisterAddress, c.BitPosition));
                }
                i++;
            }
            i = 0;
            foreach (FunctionBlockConnection cc in this.equalK.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromTmpRegisterBit(nvRegisters[0], 2, c.RegisterAddress, c.BitPosition));
                }
                i++;
            }
            i = 0;
            foreach (FunctionBlockConnection cc in this.greaterthanK.Connections)
            {
                if (i == 0)
                {
                     c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromTmpRegisterBit(nvRegisters[0], 3, c.RegisterAddress, c.BitPosition));
                }
                i++;
            }                                               
            
            // A fixed sequence follows the output copies. A constant 1 is loaded, SET_NOT_TMP_BIT
            // is given 150 and 3, nvRegisters[1] is loaded, and ON_SET_TMP_REG takes
            // instanceRegisters[0] and 150 again.
            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_K_BIT"];
            p.Arguments[0] = 1;
            pl.Add(p);

            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["SET_NOT_TMP_BIT"];                
            p.Arguments[0] = 150;
            p.Arguments[1] = 3;
            pl.Add(p);

            p = new LogicPrimitive();
            // Loads nvRegisters[1], the same register given as the first argument to COUNTER_NV.
            p.Schema = LogicHelper.LogicPrimitiveSchemas["LOAD_NV_REG"];
            p.Arguments[0] = nvRegisters[1];
            pl.Add(p);

            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["ON_SET_TMP_REG"];
            // Uses the single instance register and repeats 150, the value given to
            // SET_NOT_TMP_BIT above.
            p.Arguments[0] = instanceRegisters[0];
            p.Arguments[1] = 150;
            pl.Add(p);

            // The list always ends with these four tail primitives, whatever is wired.
            return pl;
        }
	}
}
