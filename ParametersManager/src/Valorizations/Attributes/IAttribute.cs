/*
 * A typed value with its data type and range. It can be read as a boolean, bytes, an object, a
 * string, a hex string or a displayed string, and changed through matching ChangeFrom methods that
 * take a sender and return a bool. ValueChanged notifies listeners.
 */
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// A typed value of a model.
	/// </summary>
	public interface IAttribute : IElement
	{
		IDataType DataType { get; }

		IRange Range { get; }

		event IAttributeValueChangedHandler ValueChanged;

		bool IsConstant();

		bool AsBoolean();

		byte[] AsBytes();

		string AsDisplayedValue();

		string AsHexString();

		object AsObject();

		string AsString();

		bool ChangeFrom(object sender, object value);

		bool ChangeFromString(object sender, string value);

		bool ChangeFromHexString(object sender, string value);

		bool ChangeFromDisplayedString(object sender, string displayedValue);
	}
}
