/*
 * Holds the three settings of an FFT view (starting point, number of points, and linear or
 * logarithmic display) and gives them value equality. Two separate instances with the same three
 * values compare equal through Equals, == and !=, and hash alike.
 */
using System;

namespace ScopeGUI
{
    public class FftSettings
    {
        public FftSettings(
            int startingPoint, 
            int numberOfPoints,
            FftDisplayMode fftDisplayMode)
        {
            StartingPoint = startingPoint;
            NumberOfPoints = numberOfPoints;
            FftDisplayMode = fftDisplayMode;
        }

        /// <summary>
        /// Copies the three values from another instance; a null source gives the defaults of start
        /// 0, 128 points and linear display.
        /// </summary>
        public FftSettings(FftSettings fftSettings)
        {
            if (fftSettings != null)
            {
                StartingPoint = fftSettings.StartingPoint;
                NumberOfPoints = fftSettings.NumberOfPoints;
                FftDisplayMode = fftSettings.FftDisplayMode;
            }
            else
            {
                StartingPoint = 0;
                NumberOfPoints = 128;
                FftDisplayMode = FftDisplayMode.Linear;
            }
        }

        public int StartingPoint { get; set; }
        public int NumberOfPoints { get; set; }
        public FftDisplayMode FftDisplayMode { get; set; }

        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (ReferenceEquals(this, obj)) return true;
            // An exact type match is required, so an instance of a derived type never equals an
            // FftSettings here.
            if (obj.GetType() != typeof(FftSettings)) return false;
            return Equals((FftSettings) obj);
        }

        public bool Equals(FftSettings obj)
        {
            if (ReferenceEquals(obj, null)) return false;
            if (ReferenceEquals(this, obj)) return true;
            return obj.FftDisplayMode == FftDisplayMode && 
                obj.StartingPoint == StartingPoint && 
                obj.NumberOfPoints == NumberOfPoints;
        }

        /// <summary>
        /// Two nulls are equal, and a null left with a non-null right is unequal. Any other case
        /// goes to Equals, which returns false for a null right.
        /// </summary>
        public static bool operator ==(FftSettings left, FftSettings right)
        {
            var result = false;
            if (ReferenceEquals(left, right))
            {
                result = true;
            }
            else if (!ReferenceEquals(left, null))
            {
                result = left.Equals(right);
            }
            return result;
        }

        public static bool operator !=(FftSettings left, FftSettings right)
        {
            var result = true;
            if (ReferenceEquals(left, right))
            {
                result = false;
            }
            else if (!ReferenceEquals(left, null))
            {
                result = !left.Equals(right);
            }
            return result;
        }

        /// <summary>
        /// Mixes the values with the factor 397: start 0 and 128 points give (0*397)^128 = 128
        /// before the display mode is folded in. All properties are settable, so changing one
        /// alters the hash of an instance already stored in a hashed collection.
        /// </summary>
        public override int GetHashCode()
        {
            int result = StartingPoint;
            result = (result*397) ^ (NumberOfPoints);
            result = (result*397) ^ (FftDisplayMode.GetHashCode());
            return result;
        }
    }
}
