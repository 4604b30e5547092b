using System;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
	/// <summary>
	/// Single shared type standing for every enum type held as Int32, used by the Set signatures.
	/// </summary>
	internal sealed class InternalEnumInt32Type : Int32EnumType
	{
		private InternalEnumInt32Type()
			: base("InternalEnumInt32Type")
		{
		}

		internal static readonly InternalEnumInt32Type _Type = new InternalEnumInt32Type();

		public override bool SupportsType(IDataType targetType)
		{
			return targetType is EnumType<Int32>;
		}
	}
}
