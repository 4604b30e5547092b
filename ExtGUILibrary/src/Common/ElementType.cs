/*
 * Converts an attribute's string value into an eElementType member by name and turns any parse
 * failure into an ExtGUILibraryException that carries the attribute's path and the original error
 * text.
 */
using System;
using System.Windows.Forms;
using UIMessagesLibrary;
using System.IO;

namespace ExtGUILibrary.Common
{
    /// <summary>
	/// Parser for the possible types of element.
	/// </summary>
    public sealed class ElementType
    {
        private ElementType()
        {
        }
        public static eElementType Parse(ParametersManager.Valorizations.Attributes.IAttribute element)
        {
            eElementType type = eElementType.Property;

            try
            {
                // Enum.Parse here is case-sensitive, so the string must match a member name
                // exactly or give a numeric value.
                type = (eElementType)Enum.Parse(
                    typeof(eElementType), element.AsString());
            }
            catch (Exception ex)
            {
                throw new ExtGUILibraryException(
                    "ElementType::Parse()",
                    "The '%1' attribute cannot be parsed! (%2)",
                    element.Path,
                    ex.Message);
            }

            return type;
        }
    }
}
