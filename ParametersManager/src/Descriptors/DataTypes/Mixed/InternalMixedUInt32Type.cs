using System;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	/// <summary>
	/// Single shared type standing for every mixed type held as UInt32, used by the Set signatures.
	/// </summary>
	internal sealed class InternalMixedUInt32Type : UInt32MixedType
	{
		private InternalMixedUInt32Type()
			: base("InternalMixedUInt32Type")
		{
		}

		internal static readonly InternalMixedUInt32Type _Type = new InternalMixedUInt32Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is MixedType<UInt32>;
		}
	}
}
