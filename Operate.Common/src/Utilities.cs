using System;
using System.Collections.ObjectModel;

namespace Operate.Common
{
    /// <summary>
    /// Operate business class: provide complementary tools.
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Gets the value without unit.
        /// </summary>
        /// <param name="numericText">The numeric text.</param>
        /// <returns>the value without unit</returns>
        public static string GetValueWithoutUnit(string numericText)
        {
            if (string.IsNullOrEmpty(numericText))
            {
                return string.Empty;
            }

            // Keep only the text before the first space, dropping the unit.
            // Exemple : 25,0 Hz -> "25,0", -25,0 Hz -> "-25,0", -10 Hz -> "-10"
            string valueWithoutUnit = string.Empty;
            // Splitting on single spaces only; a value with no space comes back whole, and a
            // leading space yields an empty first part.
            string[] textParts = numericText.Split(new[] { ' ' });
            // Split never returns an empty array for non-empty input, so this guard always passes
            // here.
            if (textParts.Length != 0)
            {
                valueWithoutUnit = textParts[0];
            }

            return valueWithoutUnit;
        }

        /// <summary>
        /// Compare two Collection&lt;string&gt;
        /// </summary>
        /// <param name="oldEnumItems">Old Enum Items</param>
        /// <param name="newEnumItems">New Enum Items</param>
        /// <returns>True if equal - False when wrong</returns>
        public static bool AreEnumItemsEqual(Collection<string> oldEnumItems, Collection<string> newEnumItems)
        {
            // A null list on either side counts as different, even when both are null.
            if (oldEnumItems == null)
            {
                return false;
            }

            if (newEnumItems == null)
            {
                return false;
            }

            // Lists are equal only with the same count and the same strings in the same order,
            // compared ordinally and case-sensitively.
            if (oldEnumItems.Count != newEnumItems.Count)
            {
                return false;
            }

            bool isEqual = true;
            for (int i = 0; i < oldEnumItems.Count; i++)
            {
                if (!string.Equals(oldEnumItems[i], newEnumItems[i]))
                {
                    isEqual = false;
                    break;
                }
            }

            return isEqual;
        }
    }
}
