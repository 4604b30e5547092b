/*
 * Defines the string data type: its range and default range are fixed constants, its default value
 * is empty, and every input parses to itself.
 */
namespace ParametersManager.Descriptors.DataTypes
{
	#region Using

	using ParametersManager.Valorizations.Attributes;
	using ParametersManager.Valorizations.Attributes.Ranges;

	#endregion

	public class StringTypeConstants
	{
		/// <summary>
		/// Id of the "String" data type factory.
		/// </summary>
		public const string _Name = "String";
		public const string _Range = "+{.*}";

		/// <summary>
		/// Static default range built over its own StringType instance and shared by every
		/// StringType through GetDefaultRange.
		/// </summary>
		public static readonly Range _DefaultRange = new Range(new StringType());
	}

	/// <summary>
	/// String data type.
	/// </summary>
	public sealed class StringType : DataType
	{
		public StringType()
			: base(StringTypeConstants._Name, string.Empty, StringTypeConstants._Range)
		{
		}

		public override string GetRange()
		{
			return StringTypeConstants._Range;
		}

		public override Range GetDefaultRange()
		{
			return StringTypeConstants._DefaultRange;
		}

		public override ParametersManager.Valorizations.Attributes.Attribute
			InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			return new StringAttribute(this, attributeId, asConstant, initialValue);
		}

		/// <summary>
		/// Returns true for every input, empty and null included.
		/// </summary>
		public override bool CanParse(string value)
		{
			return true;
		}

		public override object ParseStringValue(string valueToParse)
		{
			return valueToParse;
		}
	}
}
