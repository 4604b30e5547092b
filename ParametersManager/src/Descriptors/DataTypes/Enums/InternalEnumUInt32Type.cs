using System;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
	/// <summary>
	/// Single shared type standing for every enum type held as UInt32, used by the Set signatures.
	/// </summary>
	internal sealed class InternalEnumUInt32Type : UInt32EnumType
	{
		private InternalEnumUInt32Type()
			: base("InternalEnumUInt32Type")
		{
		}

		internal static readonly InternalEnumUInt32Type _Type = new InternalEnumUInt32Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is EnumType<UInt32>;
		}
	}
}
