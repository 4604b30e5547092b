using System;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
	/// <summary>
	/// Single shared type standing for every enum type held as UInt16, used by the Set signatures.
	/// </summary>
	internal sealed class InternalEnumUInt16Type : UInt16EnumType
	{
		private InternalEnumUInt16Type()
			: base("InternalEnumUInt16Type")
		{
		}

		internal static readonly InternalEnumUInt16Type _Type = new InternalEnumUInt16Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is EnumType<UInt16>;
		}
	}
}
