/*
 * Immutable sampling preset holding a label, a rate, a duration and a user-set flag. Equality
 * compares duration, rate and label but not IsUserSet, and the hash combines the same three
 * fields, so two presets that differ only in IsUserSet are equal and hash alike.
 */
namespace ScopeGUI.Controller
{
    public class Preset
    {
        private readonly string label;

        private readonly double duration;

        private readonly bool isUserSet;

        private readonly double rate;

        public Preset(string label, double rate, double duration, bool isUserSet)
        {
            this.label = label;
            this.rate = rate;
            this.duration = duration;
            this.isUserSet = isUserSet;
        }

        public string Label { get { return label; } }

        public double Rate { get { return rate; } }

        public double Duration { get { return duration; } }

        public bool IsUserSet { get { return isUserSet; } }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // The exact type check means an instance of a derived type never equals a Preset.
            if (obj.GetType() != typeof(Preset)) return false;
            return Equals((Preset)obj);
        }

        public bool Equals(Preset obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            // Doubles are compared with ==, so a NaN rate or duration makes a preset unequal to
            // any other instance, although the ReferenceEquals check above still makes it equal to
            // itself.
            return obj.duration == duration && obj.rate == rate && Equals(obj.label, label);
        }

        public override int GetHashCode()
        {
            // unchecked lets the multiply by 397 wrap instead of throwing when the build has
            // overflow checking on.
            unchecked
            {
                int result = duration.GetHashCode();
                result = (result * 397) ^ rate.GetHashCode();
                result = (result * 397) ^ (label != null ? label.GetHashCode() : 0);
                return result;
            }
        }

        /// <summary>
        /// Two nulls are equal, a null left with a non-null right is not, and a non-null left
        /// defers to Equals, which returns false for a null right.
        /// </summary>
        public static bool operator ==(Preset left, Preset right)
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

        public static bool operator !=(Preset left, Preset right)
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
