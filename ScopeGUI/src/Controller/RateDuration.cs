/*
 * Immutable labelled numeric value with an optional description; the two-argument constructor
 * leaves Description null. Equality and the hash use Value alone, so RateDuration("1 s", 1000) and
 * RateDuration("1000 ms", 1000) are equal.
 */
namespace ScopeGUI.Controller
{
    public class RateDuration
    {
        private readonly string description;
        private readonly string label;

        private readonly double value;

        public RateDuration(string label, double value)
        {
            this.label = label;
            this.value = value;
        }

        public RateDuration(string label, double value, string description)
        {
            this.label = label;
            this.value = value;
            this.description = description;
        }

        public double Value
        {
            get
            {
                return value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
        }

        public string Description
        {
            get
            {
                return description;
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
            // The exact type check keeps instances of derived types from equalling a RateDuration.
            if (obj.GetType() != typeof(RateDuration))
            {
                return false;
            }
            return Equals((RateDuration)obj);
        }

        public bool Equals(RateDuration obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // Label and Description play no part here, which matches GetHashCode hashing only
            // value, so equal items always share a hash.
            return obj.value == value;
        }

        public override int GetHashCode()
        {
            return value.GetHashCode();
        }

        /// <summary>
        /// Two nulls are equal, a null left with a non-null right is not, and a non-null left
        /// defers to Equals.
        /// </summary>
        public static bool operator ==(RateDuration left, RateDuration right)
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

        /// <summary>
        /// Mirrors ==: two nulls give false, and a null left with a non-null right gives true.
        /// </summary>
        public static bool operator !=(RateDuration left, RateDuration right)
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
