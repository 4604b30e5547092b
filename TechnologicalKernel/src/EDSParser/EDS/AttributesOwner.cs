using System;
using System.Collections.Generic;

namespace EDSParser.EDS
{
    /// <summary>
    /// Owner class of a collection of attributes for an index or subindex.
    /// </summary>
    internal class AttributesOwner
    {
        /// <summary>
        /// All the attributes for an index or subindex.
        /// </summary>
        protected Dictionary<string, string> attributes;

        /// <summary>
        /// A new entry in the attributes
        /// </summary>
        /// <param name="key"></param>
        /// <param name="value"></param>
		public void AddAttribute(string key, string value)
		{
			// Throws on a duplicate key, and later lines never overwrite earlier ones.
			attributes.Add(key, value);
		}

		public AttributesOwner()
		{
			attributes = new Dictionary<string, string>();
        }

        /// <summary>
        /// Gets a given attribute from the dictionary. Returns null if it is not existing.
        /// </summary>
        /// <param name="attributeId"></param>
        /// <param name="nodeId"></param>
        /// <returns></returns>
        public string GetAttribute(string attributeId, uint nodeId)
        {
            // The node dependency flag is computed here but dropped.
            bool dependsOnNodeId;
            string result = null;
            if (attributes.ContainsKey(attributeId))
            {
                result = this.ParseValue(attributes[attributeId], nodeId, out dependsOnNodeId);
            }
            
            return result;
        }

        /// <summary>
        /// Gets a given attribute from the dictionary. Returns null if it is not existing.
        /// </summary>
        /// <param name="attributeId"></param>
        /// <param name="nodeId"></param>
        /// <param name="dependsOnNodeId"></param>
        /// <returns></returns>
        public string GetAttribute(string attributeId, uint nodeId, out bool dependsOnNodeId)
        {
            string result = null;
            if (attributes.ContainsKey(attributeId))
            {
                result = this.ParseValue(attributes[attributeId], nodeId, out dependsOnNodeId);
            }
            else
            {
                dependsOnNodeId = false;
            }

            return result;
        }

        /// <summary>
        /// Parses a specific value written in a DCF or a EDS. It solves the Node ID problem, and returns parsed string 
        /// in base 10 (because Sting.format is discouraged when generated code might be converted for IEC,
        /// so 0x1000 can't be translated into a C# Hex notation).
        /// </summary>
        /// <param name="value"></param>
        /// <param name="nodeId"></param>
        /// <param name="dependsOnNodeId"></param>
        /// <returns></returns>
        private string ParseValue(string value, uint nodeId, out bool dependsOnNodeId)
        {
            // Returns null when the attribute is absent. Values starting with "0" are converted to
            // decimal, and all others are returned as written.
            string parsed;
            uint intValue;

            // When there is a node id at the beginning, we have to add it and return it (i.e. add 1 if node == 1)
            if (value.StartsWith("$NodeID", true, null))
            {
                dependsOnNodeId = true;

                // Remove extra characters without any value.
                string[] eliminatingSeparators = value.Split(new char[] { '+' }, 2);

                if (eliminatingSeparators.Length == 2)
                {
                    value = eliminatingSeparators[1].Trim();
                    intValue = Convert.ToUInt32(value, EDSParser.GetNumberBase(value));
                    intValue += nodeId;
                }
                else
                {
                    intValue = nodeId;
                }

                parsed = intValue.ToString();
            }
            else
            {
                dependsOnNodeId = false;
                // "0x1A" becomes "26", while "26" stays "26" unchanged and text such as names
                // passes through as-is.
                if (value.StartsWith("0"))
                {
                    intValue = Convert.ToUInt32(value, EDSParser.GetNumberBase(value));
                    parsed = intValue.ToString();
                }
                else
                {
                    parsed = value;
                }
            }

            return parsed;
        }
    }
}
