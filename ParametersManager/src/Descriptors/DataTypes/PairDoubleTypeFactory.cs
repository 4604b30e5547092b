namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Data type factory, specialized to instantiate a pair of double data type.
	/// </summary>
	internal sealed class PairDoubleTypeFactory : StaticDataTypeFactory
	{
		/// <summary>
		/// Pair of double type instance.
		/// </summary>
		internal static readonly PairDoubleType _PairDoubleType = new PairDoubleType();

		/// <summary>
		/// Constructor.
		/// </summary>
		public PairDoubleTypeFactory(): base(_PairDoubleType)
		{}
	}
}
