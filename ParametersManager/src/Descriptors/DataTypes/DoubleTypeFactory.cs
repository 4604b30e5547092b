namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Data type factory, specialized to instantiate a double data type.
	/// </summary>
	internal sealed class DoubleTypeFactory : StaticDataTypeFactory
	{
		/// <summary>
		/// Double type instance.
		/// </summary>
		internal static readonly DoubleType _DoubleType = new DoubleType();

		/// <summary>
		/// Constructor.
		/// </summary>
		public DoubleTypeFactory(): base(_DoubleType)
		{}
	}
}
