namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Data type factory, specialized to instantiate a boolean data type.
	/// </summary>
	internal sealed class BooleanTypeFactory : StaticDataTypeFactory
	{
		/// <summary>
		/// Boolean type instance.
		/// </summary>
		internal static readonly BooleanType _BooleanType = new BooleanType();

		/// <summary>
		/// Constructor.
		/// </summary>
		public BooleanTypeFactory(): base(_BooleanType)
		{}
	}
}
