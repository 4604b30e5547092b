namespace ParametersManager.Services
{
	/// <summary>
	/// The operation asked of the "ParametersManagerServices" service, passed as its first argument.
	/// </summary>
	public enum PMServicesType
	{
		None,
		GetDisplayModeValueOfAttribute,
		GetEditModeValueOfAttribute,
		GetEditModeIncrementedValue,
		GetEditModeDecrementedValue,
		IsValueInRangeOfAttribute,
		WriteEditModeValueToAttribute,
		OnAttributeValueChanged,
		GetDisplayModeValueFromRawValue,
		GetEditModeValueFromRawValue,
		GetRawValueFromDisplayModeValue,
		GetRawValueFromEditModeValue
	}
}
