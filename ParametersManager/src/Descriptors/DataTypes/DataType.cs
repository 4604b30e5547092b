/*
 * Abstract base for every parameter data type: it keeps a default value string, read and written
 * under a lock on the instance, and declares the range, parse and attribute-creation members that
 * concrete types fill in. Optional members fall back to null or NotImplementedException, so
 * callers use them only on subclasses that override them.
 */
using System;
using System.Xml;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes
{
	public abstract class DataType : Descriptor, IDataType
	{
		protected DataType(string myId) : base(myId)
		{
		}

		protected DataType(string myId, string myDefaultValue, string myRange) : base(myId)
		{
			lock (this)
			{
				defaultValue = myDefaultValue;
			}
		}

		public string GetDefaultValue()
		{
			lock (this)
			{
				return defaultValue;
			}
		}

		public abstract string GetRange();

		public virtual void Initialize(XmlElement dataTypeElement)
		{
			lock (this)
			{
			}
		}

		public abstract Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue);

		public abstract bool CanParse(string value);

		/// <summary>
		/// Types match only when their Id strings are equal; a null target throws when its Id is
		/// read.
		/// </summary>
		public virtual bool SupportsType(IDataType targetType)
		{
			lock (this)
			{
				return Id.Equals(targetType.Id);
			}
		}

		public void SetDefaultValue(string defaultValue)
		{
			lock (this)
			{
				this.defaultValue = defaultValue;
			}
		}

		public virtual NumericRange CreateValueRange(object minValue, object maxValue)
		{
			throw new NotImplementedException("Range has no default implementation.");
		}

		public virtual Range GetDefaultRange()
		{
			return null;
		}

		public virtual object ParseStringValue(string valueToParse)
		{
			throw new NotImplementedException("Parse has no default implementation.");
		}

		#region Variables related to Parameters Management

		/// <summary>
		/// Stays empty until a constructor or SetDefaultValue assigns it.
		/// </summary>
		private string defaultValue = string.Empty;

		#endregion
	}
}
