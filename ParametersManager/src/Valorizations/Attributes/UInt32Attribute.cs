/*
 * Stores an unsigned 32-bit value for an attribute in the parameter tree. It accepts writes as
 * objects, decimal text, hex text or increment and decrement steps. From, FromString and
 * FromHexString each convert the input and check it against the inherited Range when range
 * checking is on. All writes end in ChangeValue, which stores the value under the instance lock,
 * marks the nearest parameter ancestor as modified from default and raises the change
 * notification. Reads return decimal text, lowercase hex, raw bytes or a boxed uint.
 */
using System.Globalization;
using ParametersManager.Valorizations.Attributes.Ranges;
namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using ParametersManager.Descriptors.DataTypes;




public class UInt32AttributeConstants
{

    /// <summary>
    /// Gives lowercase hex with no leading zeros; for example 4294967295 gives "ffffffff".
    /// </summary>
    public const string StringHexadecimalFormat = "{0:x}";

}


    /// <summary>
    /// Holds a 32-bit unsigned value and follows the same pattern as UInt16Attribute.
    /// </summary>
    public sealed class UInt32Attribute : Attribute, IIncrementable
    {


		private uint internalValue;

		public UInt32Attribute(ParametersManager.Descriptors.DataTypes.IDataType type, string myId, bool asConstant, string initialValue) : base(type, myId, asConstant, initialValue)
		{

			// ParseStringValue must return a boxed uint, or this unboxing cast throws; a boxed int
			// would also fail here.
			internalValue = (uint)type.ParseStringValue(initialValue);


		}

		#region Properties
		
		public uint Value
		{
			get
			{
				return this.InternalValue;
			}
			set
			{
				// The public setter goes straight to ChangeValue, so it skips the writability and
				// range checks that the ChangeFrom methods apply.
				this.ChangeValue(null, value);
			}
		}

		private uint InternalValue
		{
			get
			{
				lock (this)
				{

					return internalValue;
				}
			}
			set
			{
				lock (this)
				{
					this.internalValue = value;
				}
			}
		}

		#endregion

		#region Private Methods

		private void ChangeValue(object sender, uint newValue)
		{
			// The compare and the store each take the lock separately, so the pair is not atomic.
			// Writing an equal value neither marks the parent nor notifies.
			if (this.InternalValue != newValue)
			{
				this.InternalValue = newValue;
				ParametersManager.Valorizations.Parameters.IParameter p = this.Parent as ParametersManager.Valorizations.Parameters.IParameter;
				IElement elementParent = this.Parent;

				// Walks up the Parent chain to the first IParameter; if there is none, nothing is
				// marked as modified.
				while (p == null && elementParent != null)
				{
					p = elementParent as ParametersManager.Valorizations.Parameters.IParameter;
					elementParent = elementParent.Parent;
				}

				if (p != null)
				{
					p.IsModifiedFromDefault = true;
				}
				this.NotifyValueChanged(sender);
			}
		}

		#endregion

		#region Public Methods
		public override string AsHexString()
		{
			return string.Format(CultureInfo.InvariantCulture,UInt32AttributeConstants.StringHexadecimalFormat, this.InternalValue);
		}

		public override string AsString()
		{
			return InternalValue.ToString(CultureInfo.InvariantCulture);
		}


        
		public override byte[] AsBytes()
		{
			// Returns all four bytes in the machine's byte order, so on little-endian hardware
			// 0x12345678 gives 78 56 34 12. The base AsBytes returns only two.
			return BitConverter.GetBytes(this.InternalValue);
		}

		protected override bool From(object sender, object value)
		{
			bool changed = true;

			try
			{
				// Converting through UInt64 first means values above uint.MaxValue raise an
				// OverflowException, which the catch turns into false.
				UInt32 v = Convert.ToUInt32(Convert.ToUInt64(value, CultureInfo.InvariantCulture));  // Convert to int first to throw correct exception (Overflow instead of Format)

				if (this.RangeCheckRequired && this.Range!=null)
                    changed = this.Range.IsInRange(v);

				if (changed)
				{

					this.ChangeValue(sender, v);
					changed = true;
				}
			}
			catch
			{
				changed = false;
			}

			return changed;
		}


		protected override bool FromString(object sender, string value)
		{
            return ChangeValueFromString(sender, value);
        }

        private bool ChangeValueFromString(object sender, string value) {
            uint vOut = 0;
            // TryParse uses the current culture; null, empty, negative or overflowing text returns
            // false without throwing, and the value is left unchanged.
            bool changed = UInt32.TryParse(value, out vOut);

            if (changed && this.RangeCheckRequired && this.Range != null) {
                changed = this.Range.IsInRange(vOut);
            }

            if (changed) {
                ChangeValue(sender, vOut);
                changed = true;
            }
            return changed;
        }

		protected override bool FromHexString(object sender, string value)
		{
			bool changed = true;
			try
			{
				// A digit that is not hex, or more than eight hex digits, throws, and the catch
				// turns this into false.
				UInt32 v = Convert.ToUInt32(value, 16);

				if (this.RangeCheckRequired && this.Range != null)
                    changed = this.Range.IsInRange(v);

				if (changed)
				{
					this.ChangeValue(sender, v);
					changed = true;
				}
			}
			catch
			{
				changed = false;
			}

			return changed;
		}


		public override object AsObject()
		{
			return this.InternalValue;
		}
		public bool Increment(object sender, object step)
		{
			return AddStep(sender, step, true);
		}
		public bool Decrement(object sender, object step)
		{
			return AddStep(sender, step, false);
		}

		/// <summary>
		/// The arithmetic is done in long so the sum cannot wrap before clamping; for example
		/// 4294967290 + 10 gives 4294967295, and 3 - 5 gives 0.
		/// </summary>
		private bool AddStep(object sender, object step, bool add)
		{
			bool changed = true;

			UInt32 unitStep=0;
			try
			{
			// A negative or non-numeric step throws, so AddStep returns false without attempting
			// any change.
			unitStep = Convert.ToUInt32(step);
			}
			catch(Exception)
			{
				changed=false;
			}
			object newValue=null;

			if(changed)
			{
				try
				{
					if (add)
					{
						newValue= (UInt32)Math.Min((long)this.internalValue + (long)unitStep, UInt32.MaxValue);
					}
					else
					{
						newValue=(UInt32)Math.Max((long)this.internalValue - (long)unitStep, 0);
					}
				}
				catch(Exception)
				{
					changed=false;
				}
			}


			if (changed)
			{
				// Passing through ChangeFrom means a constant or remote-linked attribute returns
				// true without changing.
				changed = this.ChangeFrom(sender, newValue);
			}
			return changed;
		}




		#endregion

    }
}
