/*
 * Orders two values as strings by comparing the pieces from AlphaNumericString.Split one by one.
 * Non-strings count as null and sort first. When one piece list matches the start of the other,
 * the shorter list sorts first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridDescriptor
{
    public sealed class PSRecordComparer : System.Collections.IComparer
    {
        public int Compare(Object x, Object y)
        {
            int result = 0;

            String stringX = x as string;
            String stringY = y as string;

            // Two non-strings are equal, and a lone non-string sorts before any string.
            if (stringX == null && stringY == null)
            {
                return result;
            }
            else if (stringX == null)
                return -1;
            else if (stringY == null)
                return 1;

            AlphaNumericString[] splitX = AlphaNumericString.Split(stringX);
            AlphaNumericString[] splitY = AlphaNumericString.Split(stringY);

            // find longest run within both
            // loop while pairwise equal
            int maxCompare = Math.Min(splitX.Length, splitY.Length) - 1;
            // Example: piece lists of lengths 2 and 3 that tie on both shared pieces reach i == 1,
            // where comparing 2 with 3 gives -1.
            for (int i = 0; i <= maxCompare; ++i)
            {
                result = splitX[i].CompareTo(splitY[i]);
                if (result != 0)
                    break;

                // inner loops exhausted, but strings tied up to this point
                if (i == maxCompare)
                    result = splitX.Length.CompareTo(splitY.Length);

            }

            return result;
        }

    }
}
