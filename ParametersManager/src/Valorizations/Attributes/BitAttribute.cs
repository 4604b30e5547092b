namespace ParametersManager.Valorizations.Attributes
{
	/// <summary>
	/// A bit of a register attribute, with the boolean attribute that holds its value.
	/// </summary>
	public class BitAttribute
	{
		public string _id;
		public int _registerPosition;
		public BooleanAttribute _boolAttribute;
	}
}
