/*
 * Stores an attribute value as a string and accepts new values only when they pass the range's
 * regular-expression patterns. Each From entry point turns its input into a string, runs
 * IsInRange, then ChangeValue. ChangeValue stores the value under the object lock, flags the
 * nearest enclosing IParameter as modified from default, and raises the change notification after
 * leaving the lock. The hex form is the UTF-16 little-endian bytes of the text, while AsBytes
 * yields UTF-8.
 */
using System.Text;
namespace ParametersManager.Valorizations.Attributes
{
    using System.Text.RegularExpressions;

    using System;
    using ParametersManager.Descriptors.DataTypes;
    public sealed class StringAttribute : Attribute
    {

		private string internalValue;
		public StringAttribute(ParametersManager.Descriptors.DataTypes.IDataType type, string myId, bool asConstant, string initialValue) : base(type, myId, asConstant, initialValue)
		{

			// The data type's parser must return a string here; any other result makes the cast
			// throw InvalidCastException.
			internalValue = (string)type.ParseStringValue(initialValue);


		}

		#region Properties
		
		public string Value
		{
			get
			{
				return this.InternalValue;
			}
			set
			{
				// Assigning Value skips the writability and range checks that the ChangeFrom
				// methods apply.
				this.ChangeValue(null, value);
			}
		}

		private string InternalValue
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

		private void ChangeValue(object sender, string newValue)
		{
			Boolean notify = false;

			lock (this)
			{
				// Equal strings change nothing and raise nothing. The loop finds the nearest
				// ancestor that is an IParameter, starting with the direct parent, and only that
				// one is flagged. Notification waits until the lock is released, so handlers do
				// not run while this object is locked.
				if (internalValue != newValue)
				{
					internalValue = newValue;
					ParametersManager.Valorizations.Parameters.IParameter p = this.Parent as ParametersManager.Valorizations.Parameters.IParameter;
					IElement elementParent = Parent;

					while (p == null && elementParent != null)
					{
						p = elementParent as ParametersManager.Valorizations.Parameters.IParameter;
						elementParent = elementParent.Parent;
					}

					if (p != null)
					{
						p.IsModifiedFromDefault = true;
					}
					notify = true;
				}
			}

			if (notify)
			{
				this.NotifyValueChanged(sender);
			}
		}

		#endregion

		#region Public Methods
		public override string AsHexString()
		{
			
            // Each UTF-16 little-endian byte becomes two uppercase hex digits, so "A" gives
            // "4100".
            byte[] data = Encoding.Unicode.GetBytes(this.InternalValue);
            StringBuilder sb = new StringBuilder();
            foreach (byte b in data)
                sb.Append(b.ToString("X2"));
            return sb.ToString();
		}

		public override string AsString()
		{
			return InternalValue;
		}


		public override byte[] AsBytes()
		{
			return Encoding.UTF8.GetBytes(this.InternalValue);
		}

		protected override bool From(object sender, object value)
		{
			bool changed;

			try
			{
				string s = Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);

				changed = this.IsInRange(s);
				if (changed)
				{

					this.ChangeValue(sender, s);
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
		private bool ChangeValueFromString(object sender, string value)
		{
			bool changed = false;

			// True means the value was accepted, even when it equals the current one and nothing
			// is raised.
			changed = this.IsInRange(value);
			if (changed)
			{
				this.ChangeValue(sender, value);
				changed = true;
			}

			return changed;
		}
		protected override bool FromHexString(object sender, string value)
		{
			bool changed;
		try
			{
                        // transform the hexastring to a byte array
            byte[] bytesArray = new byte[value.Length/2];
            // Pairs of hex digits become bytes, so "4100" decodes to "A". An odd trailing digit is
            // ignored, and a non-hex digit throws, which gives false.
            for (int i = 0; i < bytesArray.Length; i++)
                bytesArray[i] = Convert.ToByte(value.Substring(i*2, 2), 16);

            // Get the string from the unicode encoding
            string s = Encoding.Unicode.GetString(bytesArray);

				changed = this.IsInRange(s);
				if (changed)
				{
					this.ChangeValue(sender, s);
					changed = true;
				}
			}
			catch
			{
				changed = false;
			}

			return changed;
		}

		private bool IsInRange(string newValue)
		{
			bool ok = true;

			// Without range checking, or with a default range, every value is accepted. Otherwise
			// a match on any forbidden pattern rejects the value, and then at least one allowed
			// pattern must match, so having no allowed patterns rejects everything. Patterns are
			// unanchored: "ab" matches "xaby". An invalid pattern throws from the Regex
			// constructor; From and FromHexString turn that into false, but FromString does not
			// catch it.
			if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
			{
				foreach (Ranges.SetRange s in Range.ForbiddenValues)
				{
					foreach (string v in s.Values)
					{
						Regex reg =  new Regex(v);
						Match match = reg.Match(newValue);
						if (match.Success)
						{
							ok = false;
							break;
						}
					}

					if (!ok)
					{
						break;
					}
				}


				if (ok)
				{
					ok = false;
					foreach (Ranges.SetRange s in Range.AllowedValues)
					{
						foreach (string v in s.Values)
						{
							if (v.Equals(".*"))
							{
								ok = true;
								break;
							}
							Regex reg = new Regex(v);
							Match match = reg.Match(newValue);
							if (match.Success)
							{
								ok = true;
								break;
							}
						}

						if (ok)
						{
							break;
						}
					}
				}
			}

			return ok;
		}
		public override object AsObject()
		{
			return this.InternalValue;
		}

		#endregion

	}
}
