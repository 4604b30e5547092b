using System;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	/// <summary>
	/// Single shared type standing for every mixed type held as UInt16, used by the Set signatures.
	/// </summary>
	internal sealed class InternalMixedUInt16Type : UInt16MixedType
	{
		private InternalMixedUInt16Type()
			: base("InternalMixedUInt16Type")
		{
		}

		internal static readonly InternalMixedUInt16Type _Type = new InternalMixedUInt16Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is MixedType<UInt16>;
		}
	}
}
