using System.Xml;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// The type of an attribute: its default value, its range and how its text is read.
	/// </summary>
	public interface IDataType
	{
		string Id { get; }

		string GetDefaultValue();

		string GetRange();

		void Initialize(XmlElement dataTypeElement);

		bool CanParse(string value);

		bool SupportsType(IDataType targetType);

		NumericRange CreateValueRange(object minValue, object maxValue);

		Range GetDefaultRange();

		object ParseStringValue(string valueToParse);
	}
}
