/*
 * Declares the common base for enumeration data types: it keeps the underlying data type used to
 * build item values and leaves inner-attribute lookup and value-to-code mapping to subclasses.
 */
namespace ParametersManager.Descriptors.DataTypes.Enums
{
	#region Using

	using ParametersManager.Valorizations.Attributes;

	#endregion

	public abstract class AbstractEnumType : DataType, IDataTypeChildAccess, IEnumDerivedType
	{
		/// <summary>
		/// Set by subclass constructors; GetInternalType returns it as is.
		/// </summary>
		protected DataType internalType;

		public AbstractEnumType(string myId)
			: base(myId)
		{

		}

		public AbstractEnumType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange)
		{

		}

		public abstract IAttribute GetInnerAttribute(string attributeId);

		public IDataType GetInternalType()
		{
			return internalType;
		}

		public abstract string GetCodeFromPossibleValue(object possibleValue);
	}
}
