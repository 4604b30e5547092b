/*
 * Data type whose values name other data types. A value is valid when the factories manager has a
 * factory of that name, and creating an attribute also builds that named type and embeds it in the
 * attribute.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// The type Type
	/// </summary>
	internal sealed class TypeType : DataType
	{
		/// <summary>
		/// Leaves range null, so GetRange returns null for instances built this way.
		/// </summary>
		public TypeType(string myId) : base(myId)
		{
		}

		public TypeType(string myId, string myDefaultValue, string myRange)
			: base(myId, myDefaultValue, myRange)
		{
			range = myRange;
		}

		public override string GetRange()
		{
			lock (this)
			{
				return range;
			}
		}

		/// <summary>
		/// Instantiates an attribute
		/// </summary>
		public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
		{
			lock (this)
			{
				TypeAttribute result = new TypeAttribute(this, attributeId, asConstant, initialValue);
				// DataTypeFactoriesManager must be set first or this throws; the factory
				// registered for initialValue is asked for a type with id "Type".
				IDataType embeddedType = dataTypeFactoriesManager[initialValue].InstantiateDataType("Type");
				result.EmbeddedType = embeddedType;
				return result;
			}
		}

		/// <summary>
		/// Return true if value can be parsed
		/// </summary>
		public override bool CanParse(string value)
		{
			lock (this)
			{
				// Same precondition as InstantiateAttribute: a null manager throws here.
				return dataTypeFactoriesManager.HasFactory(value);
			}
		}

		public DataTypeFactoriesManager DataTypeFactoriesManager
		{
			get
			{
				lock (this)
				{
					return dataTypeFactoriesManager;
				}
			}
			set
			{
				lock (this)
				{
					dataTypeFactoriesManager = value;
				}
			}
		}

		#region Variables related to Parameters Management

		private DataTypeFactoriesManager dataTypeFactoriesManager;
		private string range;

		#endregion
	}
}
