/*
 * Defines the List<String> data type, with an empty default, the same fixed range text in its
 * constructor and in GetRange, and the string type's default range. List text is checked by
 * ListOfStringsAttribute.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	public class ListOfStringsTypeConstants
	{
		public const string _ListTypeId = "List<String>";
	}

	public sealed class ListOfStringsType : GenericListType
	{
		public ListOfStringsType() : base("List<String>", string.Empty, @"+{.*}")
		{
		}

		public override string GetRange()
		{
			return @"+{.*}";
		}

		public override Range GetDefaultRange()
		{
			return StringTypeConstants._DefaultRange;
		}

		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new ListOfStringsAttribute(this, attributeId, asConstant, initialValue);
		}

		public override bool CanParse(string value)
		{
			return ListOfStringsAttribute._CanParse(value);
		}

		/// <summary>
		/// No conversion is done: the input string is returned unchanged, including null.
		/// </summary>
		public override object ParseStringValue(string valueToParse)
		{
			return valueToParse;
		}
	}
}
