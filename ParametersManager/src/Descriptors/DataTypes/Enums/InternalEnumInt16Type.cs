using System;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
	/// <summary>
	/// Single shared type standing for every enum type held as Int16, used by the Set signatures.
	/// </summary>
	internal sealed class InternalEnumInt16Type : Int16EnumType
	{
		private InternalEnumInt16Type()
			: base("InternalEnumInt16Type")
		{
		}

		internal static readonly InternalEnumInt16Type _Type = new InternalEnumInt16Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is EnumType<Int16>;
		}
	}
}
