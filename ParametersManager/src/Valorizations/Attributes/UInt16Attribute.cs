/*
 * Stores an attribute value as a ushort, with checked conversion from objects, decimal strings and
 * hex strings, plus clamped stepping up and down. Each entry point converts the input, asks the
 * range when range checking is on, then calls ChangeValue. On a real change, ChangeValue stores
 * the value, flags the nearest enclosing IParameter as modified from default and raises the change
 * notification. The hex format constant gives lowercase digits without padding, so 255 renders as
 * "ff".
 */
using System.Globalization;
using ParametersManager.Valorizations.Attributes.Ranges;
namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using ParametersManager.Descriptors.DataTypes;





public class UInt16AttributeConstants
{

    public const string StringHexadecimalFormat = "{0:x}";

}


    public sealed class UInt16Attribute : Attribute, IIncrementable
    {


		private ushort internalValue;

		public UInt16Attribute(ParametersManager.Descriptors.DataTypes.IDataType type, string myId, bool asConstant, string initialValue) : base(type, myId, asConstant, initialValue)
		{

			internalValue = (ushort)type.ParseStringValue(initialValue);


		}

		#region Properties
		
		public ushort Value
		{
			get
			{
				return this.InternalValue;
			}
			set
			{
				this.ChangeValue(null, value);
			}
		}

		private ushort InternalValue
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

		private void ChangeValue(object sender, ushort newValue)
		{
			// Reading and writing go through InternalValue, and each takes the lock on its own, so
			// the comparison and the store are separate locked steps.
			if (this.InternalValue != newValue)
			{
				this.InternalValue = newValue;
				ParametersManager.Valorizations.Parameters.IParameter p = this.Parent as ParametersManager.Valorizations.Parameters.IParameter;
				IElement elementParent = this.Parent;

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
			return string.Format(CultureInfo.InvariantCulture,UInt16AttributeConstants.StringHexadecimalFormat, this.InternalValue);
		}

		public override string AsString()
		{
			return InternalValue.ToString(CultureInfo.InvariantCulture);
		}


        
		public override byte[] AsBytes()
		{
			// BitConverter follows the machine byte order, so 0x1234 gives bytes 34 12 on a
			// little-endian machine, unlike the big-endian base version.
			return BitConverter.GetBytes(this.InternalValue);
		}

		protected override bool From(object sender, object value)
		{
			bool changed = true;

			try
			{
				// 70000 passes the uint conversion and then overflows ushort, while "abc" fails to
				// parse; either exception ends in false.
				UInt16 v = Convert.ToUInt16(Convert.ToUInt32(value, CultureInfo.InvariantCulture));  // Convert to int first to throw correct exception (Overflow instead of Format)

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
            ushort vOut = 0;
            // TryParse here uses the current culture and integer style, so " 42 " parses, but
            // "0x2A", "-1" and null give false without throwing.
            bool changed = UInt16.TryParse(value, out vOut);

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
				// Base-16 parsing turns "ff" into 255, while "10000" overflows and yields false.
				UInt16 v = Convert.ToUInt16(value, 16);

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
		/// The step must convert to ushort, or the call fails. The arithmetic runs in int and is
		/// clamped, so 65530 + 10 gives 65535 and 3 - 5 gives 0, which keeps the casts from
		/// overflowing. The result goes through ChangeFrom, so writability and the range still
		/// apply, and a non-writable attribute returns true with its value unchanged.
		/// </summary>
		private bool AddStep(object sender, object step, bool add)
		{
			bool changed = true;

			UInt16 unitStep=0;
			try
			{
			unitStep = Convert.ToUInt16(step);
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
						newValue= (UInt16)Math.Min(this.internalValue + unitStep, UInt16.MaxValue);
					}
					else
					{
						newValue=(UInt16)Math.Max(this.internalValue - unitStep, 0);
					}
				}
				catch(Exception)
				{
					changed=false;
				}
			}


			if (changed)
			{
				changed = this.ChangeFrom(sender, newValue);
			}
			return changed;
		}




		#endregion

    }
}
