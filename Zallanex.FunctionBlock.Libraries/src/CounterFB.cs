/*
 * Implements a counter block for the function-block diagram editor. It has three bit inputs (Inc,
 * Dec, Set), three comparison bit outputs (<K, =K, >K) and a Count output, plus a preset value
 * edited through the property bag. A new block builds its connectors and register arrays in Init.
 * A deserialized block instead reads the same connectors back under the keys GetObjectData writes
 * and reattaches them. GetCode packs the inputs into bits 4 to 6 of tempRegisters[0], emits one
 * COUNTER primitive, and then copies bits 1 to 3 of that register and tempRegisters[1] out to
 * whatever is wired to the outputs.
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
	[Description("Analog Counter")]
	[NetronGraphShape(
		"Counter",
		"2E688D3C-0169-4074-8E16-57DFFC2BC026",
		"Function Blocks",
		"Zallanex.FunctionBlock.Libraries.CounterFB",
		"Counter"
	)]
	public class CounterFB : FunctionBlockUIBase
	{
		/// <summary>
		/// Preset value, limited to 0..65535 by its type. It is saved under the "counterValue" key,
		/// drawn by Paint and passed as the second argument of the COUNTER primitive.
		/// </summary>
		private ushort counterValue;
        /// <summary>
        /// Scaled 22x22 copy of the embedded icon, built in both construction paths; Paint skips
        /// drawing it when it is null.
        /// </summary>
        private Bitmap bitmap;

        
        /// <summary>
        /// Inc input; GetCode copies the bit of its first connection into bit 4 of
        /// tempRegisters[0].
        /// </summary>
        FunctionBlockConnector incr;

        /// <summary>
        /// Dec input, copied into bit 5 of tempRegisters[0].
        /// </summary>
        FunctionBlockConnector decr;

        /// <summary>
        /// Set input, copied into bit 6 of tempRegisters[0].
        /// </summary>
        FunctionBlockConnector setStatus;

        /// <summary>
        /// &lt;K output, driven from bit 1 of tempRegisters[0].
        /// </summary>
        FunctionBlockConnector lessthanK;

        /// <summary>
        /// =K output, driven from bit 2 of tempRegisters[0].
        /// </summary>
        FunctionBlockConnector equalK;

        /// <summary>
        /// &gt;K output, driven from bit 3 of tempRegisters[0].
        /// </summary>
        FunctionBlockConnector greaterthanK;
        
        /// <summary>
        /// Count output. It receives tempRegisters[1] through LoadFromRegister and, unlike the
        /// other connectors, is created without a DataType.Bit argument.
        /// </summary>
        FunctionBlockConnector count;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Zallanex.FunctionBlock.Libraries.CounterFB"/> class.
		/// </summary>
		public CounterFB()
		{
		}

		/// <summary>
		/// Serialization constructor.
		/// </summary>
		protected CounterFB(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
            // This class's Init is not called on this path, so every step Init performs is
            // repeated here by hand. The keys read must match the ones written in GetObjectData.
            this.SubTitle = "Counter";


            // Each restored connector has BelongsTo pointed back at this block and is added to
            // Connectors again, so the block's connector list holds it once more.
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

            // Read as ushort, matching the typeof(ushort) used when the value is written.
            counterValue = (ushort)info.GetValue("counterValue", typeof(ushort));

            // GetObjectData does not write the register arrays, so they are allocated again at the
            // sizes Init uses. Temp index 0 holds the control bits and index 1 is the register
            // handed to COUNTER and copied to Count.
            this.requiredTempRegisters = 2;
            this.tempRegisters = new ushort[2];

			this.requiredInstanceRegisters = 2;
			this.instanceRegisters = new ushort[2];



            // Loads the GIF embedded beside this type; the full-size image is used only to build
            // the 22x22 copy.
            Bitmap image = new Bitmap(this.GetType(), "Resources.Counter.gif");
            this.bitmap = new Bitmap(image, new Size(22, 22));
            // base.Init runs last, after the connectors and registers exist.
            base.Init();
        }

		/// <summary>
		/// Adds members to the serialization info.
		/// </summary>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Base state is written first, then each connector and the preset under the keys the
			// serialization constructor reads. Renaming a key on one side only stops saved
			// diagrams from loading.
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
				// An unchanged value returns early without a repaint; a new value calls Invalidate
				// so Paint shows it.
				if (counterValue == value) 
					return;
				counterValue = value;
				this.Invalidate();
			}
		}
		/// <summary>
		/// Adds these properties to the bag.
		/// </summary>
		public override void AddProperties()
		{
            base.AddProperties();
			// The name "Counter Value" must match the string tested in SetPropertyBagValue and
			// GetPropertyBagValue, or the grid entry is never read or written.
			this.Bag.Properties.Add(new PropertySpec("Counter Value",typeof(ushort),"Counter Settings", "Sets the preset value of the counter"));
        }
		protected override void SetPropertyBagValue(object sender, PropertySpecEventArgs e)
		{
            base.SetPropertyBagValue(sender, e);
			// The base handles its own properties first. This branch writes the field directly, so
			// unlike the CounterValue setter it repaints even when the value is unchanged.
			if (e.Property.Name == "Counter Value")
			{
				// The cast expects the boxed ushort that the PropertySpec type declares.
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
		/// Initializes this instance.
		/// </summary>
        protected override void Init() {
            // Connectors are created and added in a fixed order: the three ControlLeft inputs,
            // then the four ControlRight outputs.
            this.SubTitle = "Counter";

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

            this.requiredTempRegisters = 2;

            this.tempRegisters = new ushort[2];

			this.requiredInstanceRegisters = 2;
			this.instanceRegisters = new ushort[2];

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
			// A hidden block draws nothing, not even the base frame.
			if (!this.IsVisible) return;
			base.Paint (g);
			
            if (this.bitmap != null)
            {
                // The icon sits 35 px right and 24 px down from the block's corner.
                g.DrawImage(this.bitmap, this.Rectangle.X + 35, this.Rectangle.Y + 24);
            }

            Font font = new Font(this.Font, FontStyle.Bold);

            // Pads the number by two pixels per digit short of five. For value 42 the length is 2,
            // so the offset is 30 + 3*2 = 36; 65535 gives 30 and 0 gives 38. A ushort never
            // exceeds five digits, so the offset stays within 30..38.
            int printStart = this.counterValue.ToString().Length;

            printStart = 30 + (5 - printStart) * 2;
            
            g.DrawString(this.counterValue.ToString(), font,
                 Brushes.Green, this.Rectangle.X + printStart, this.Rectangle.Y + 50);
            // The bold font is created on each paint and disposed here.
            font.Dispose();
		}
		/// <summary>
		/// Returns a thumbnail.
		/// </summary>
		public override Bitmap GetThumbnail()
		{
            // Returns a new full-size bitmap on each call rather than the cached 22x22 one.
            return new Bitmap(this.GetType(), "Resources.Counter.gif");
        }

        public override LogicPrimitiveList GetCode()
        {
            // The order of emitted primitives matters: the input bits are set first, then COUNTER,
            // then the copies to the outputs.
            LogicPrimitiveList pl = new LogicPrimitiveList();
            LogicPrimitive p = new LogicPrimitive();
            FunctionBlockConnection c;
            // Only the first connection of an input is read. An unconnected input is set from
            // constant 0, so bit 4 is written in both cases.
            if (this.incr.Connections.Count != 0)
            {
                c = this.incr.Connections[0] as FunctionBlockConnection; 
                pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(c.RegisterAddress, c.BitPosition, tempRegisters[0], 4));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, tempRegisters[0], 4));
            }

            // The same pattern as Inc, targeting bit 5.
            if (this.decr.Connections.Count != 0)
            {
                c = this.decr.Connections[0] as FunctionBlockConnection;
                pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(c.RegisterAddress, c.BitPosition, tempRegisters[0], 5));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, tempRegisters[0], 5));
            }

            // The same pattern, targeting bit 6.
            if (this.setStatus.Connections.Count != 0)
            {
                c = this.setStatus.Connections[0] as FunctionBlockConnection;
                pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(c.RegisterAddress, c.BitPosition, tempRegisters[0], 6));
            }
            else
            {
                pl.AddRange(FunctionBlockHelper.SetBitFromConstantBit(0, tempRegisters[0], 6));
            }

            // COUNTER takes tempRegisters[1], the preset and the control register
            // tempRegisters[0], whose bits 4 to 6 were just filled.
            p = new LogicPrimitive();
            p.Schema = LogicHelper.LogicPrimitiveSchemas["COUNTER"];
            p.Arguments[0] = tempRegisters[1];
            p.Arguments[1] = this.counterValue;
            p.Arguments[2] = tempRegisters[0];
            pl.Add(p);

            // The counter i restricts each loop to the first connection. With three wires on
            // Count, only the first gets a LoadFromRegister; an unwired output emits nothing.
            int i = 0;
            foreach (FunctionBlockConnection cc in this.count.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.LoadFromRegister(tempRegisters[1], c.RegisterAddress));
                    i++;
                }
            }

            i = 0;
            // The comparison outputs read bits 1, 2 and 3 of the same control register. Their
            // copies come after the COUNTER primitive in the list.
            foreach (FunctionBlockConnection cc in this.lessthanK.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(tempRegisters[0], 1, c.RegisterAddress, c.BitPosition));
                    i++;
                }
            }

           i = 0;
            foreach (FunctionBlockConnection cc in this.equalK.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(tempRegisters[0], 2, c.RegisterAddress, c.BitPosition));
                    i++;
                }
            }

            i = 0;
            foreach (FunctionBlockConnection cc in this.greaterthanK.Connections)
            {
                if (i == 0)
                {
                    c = cc as FunctionBlockConnection;
                    pl.AddRange(FunctionBlockHelper.SetBitFromRegisterBit(tempRegisters[0], 3, c.RegisterAddress, c.BitPosition));
                    i++;
                }
            }

            // The list holds at least the three input primitives plus COUNTER, with one more entry
            // per wired output.
            return pl;
        }
    }
}
