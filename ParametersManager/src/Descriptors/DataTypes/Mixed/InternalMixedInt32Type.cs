using System;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	/// <summary>
	/// Single shared type standing for every mixed type held as Int32, used by the Set signatures.
	/// </summary>
	internal sealed class InternalMixedInt32Type : Int32MixedType
	{
		private InternalMixedInt32Type()
			: base("InternalMixedInt32Type")
		{
		}

		internal static readonly InternalMixedInt32Type _Type = new InternalMixedInt32Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is MixedType<Int32>;
		}
	}
}
