/*
 * Declares the common base for mixed data types, which accept either an enumeration code or a
 * numeric value; subclasses provide inner-attribute lookup and report which underlying type they
 * use.
 */
namespace ParametersManager.Descriptors.DataTypes.Mixed
{
	#region Using

	using ParametersManager.Descriptors.DataTypes.Enums;
	using ParametersManager.Valorizations.Attributes;

	#endregion

	public abstract class AbstractMixedType : DataType, IDataTypeChildAccess, IEnumDerivedType
	{
		public AbstractMixedType(string myId)
			: base(myId)
		{

		}

		public AbstractMixedType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange)
		{

		}

		public abstract IAttribute GetInnerAttribute(string attributeId);

		public abstract IDataType GetInternalType();
	}
}
