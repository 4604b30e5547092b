namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// A named bit of a register type, at its position in the register.
	/// </summary>
	public class Bit
	{
		public string _id;
		public int _registerPosition;
	}
}
