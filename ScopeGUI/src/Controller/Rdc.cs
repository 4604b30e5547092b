/*
 * Immutable pair of a rate and a duration, compared by value: Equals, both operators and
 * GetHashCode use both fields, and IEquatable<Rdc> gives generic collections the typed Equals.
 */
using System;

namespace ScopeGUI.Controller
{
	public class Rdc : IEquatable<Rdc>
	{
		private readonly double duration;
		private readonly double rate;

		/// <summary>
		/// The arguments come rate first and duration second, while the hash starts from duration;
		/// swapping the two values gives a different hash.
		/// </summary>
		public Rdc(double rate, double duration)
		{
			this.rate = rate;
			this.duration = duration;
		}

        public double Rate
        {
            get
            {
                return rate;
            }
        }

        public double Duration
        {
            get
            {
                return duration;
            }
        }

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			if (obj.GetType() != typeof(Rdc))
			{
				return false;
			}
			return Equals((Rdc)obj);
		}

		public bool Equals(Rdc obj)
		{
			if (ReferenceEquals(null, obj))
			{
				return false;
			}
			if (ReferenceEquals(this, obj))
			{
				return true;
			}
			// Exact double comparison with no tolerance, so values that differ only by rounding
			// are unequal.
			return obj.duration == duration && obj.rate == rate;
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int result = duration.GetHashCode();
				result = (result * 397) ^ rate.GetHashCode();
				return result;
			}
		}

		/// <summary>
		/// Two nulls are equal, a null left with a non-null right is not, and a non-null left
		/// defers to Equals.
		/// </summary>
		public static bool operator ==(Rdc left, Rdc right)
		{
			bool isequal = false;
			if (ReferenceEquals(left, right))
			{
				isequal = true;
			}
			else
			{
				if (!ReferenceEquals(left, null))
				{
					isequal = left.Equals(right);
				}
			}
			return isequal;
		}

		public static bool operator !=(Rdc left, Rdc right)
		{
			bool notequal = true;
			if (ReferenceEquals(left, right))
			{
				notequal = false;
			}
			else
			{
				if (!ReferenceEquals(left, null))
				{
					notequal = !left.Equals(right);
				}
			}
			return notequal;
		}
	}
}
