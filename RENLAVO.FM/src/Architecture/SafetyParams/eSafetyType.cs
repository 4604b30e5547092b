namespace RENLAVO.FM.Architecture.SafetyParams
{
	/// <summary>
	/// Defines the kind of safety message
	/// </summary>
	public enum eSafetyType
	{
		Danger,
		Warning,
		Caution,
		CautionWithoutExclam
	}
}
