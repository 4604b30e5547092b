using System;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	/// <summary>
	/// Single shared type standing for every mixed type held as Int16, used by the Set signatures.
	/// </summary>
	internal sealed class InternalMixedInt16Type : Int16MixedType
	{
		private InternalMixedInt16Type()
			: base("InternalMixedInt16Type")
		{
		}

		internal static readonly InternalMixedInt16Type _Type = new InternalMixedInt16Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is MixedType<Int16>;
		}
	}
}
