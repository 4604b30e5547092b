using System;
using System.Collections.Generic;


namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// A static class with utilities for Wizard
    /// </summary>
    public static class Utilities
    {
        /// <summary>
        /// Extracts the Attribute value from the given full path
        /// </summary>
        /// <param name="FullPath">The full path in the context</param>
        /// <param name="AttribId">The Attribute ID</param>
        /// <returns>Returns a strings with the attribute value.</returns>
        public static string GetAttributeValue(string FullPath, string AttribId)
        {
            // A null or empty path, or a path without the id, gives an empty string and not null.
            if (!string.IsNullOrEmpty(FullPath))
            {
                // Example: "MDL#M1|PRM#Page2|ATB#Title" with AttribId "PRM" gives "Page2".
                // Segments are split on '|' and pairs on '#'.
                string[] splitWords = FullPath.Split('|');
                List<string> splitWordsList = new List<string>(splitWords);
                foreach (string str in splitWordsList)
                {
                    List<string> list = new List<string>(str.Split('#'));
                    if (list.Contains(AttribId))
                    {
                        // The id may come before or after its value within the pair; the first
                        // segment that holds it wins.
                        if (list.IndexOf(AttribId) == 0)
                            return list[1];
                        else if (list.IndexOf(AttribId) == 1)
                            return list[0];
                    }
                }
            }
            return string.Empty;
        }

    }
}
