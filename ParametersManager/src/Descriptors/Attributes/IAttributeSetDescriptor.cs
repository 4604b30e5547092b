/*
 * Read access to a set of attribute descriptors, each keyed by attribute id. For each attribute it
 * gives the data type, default value, range and external link, and below each attribute it gives
 * property defaults and ranges. Apart from the whole-set methods, every lookup takes the attribute
 * id as its first key.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Attributes
{
	/// <summary>
	/// Describes a set of attributes, with the values, ranges and links it gives them.
	/// </summary>
	public interface IAttributeSetDescriptor
	{
		string Id { get; }

		/// <summary>
		/// Pairs each attribute descriptor with the data type that this set gives it.
		/// </summary>
		IDictionary<IExtendedAttributeDescriptor, IDataType> GetAttributeDescriptors();

		IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId);

		IDataType GetAttributeDataType(string attributeId);

		string GetAttributeDefaultValue(string attributeId);

		string GetAttributeRange(string attributeId);

		string GetPropertyDefaultValue(string attributeId, string propertyId);

		string GetPropertyRange(string attributeId, string propertyId);

		ExternalLinkData GetAttributeExternalLinkData(string attributeId);

		IDictionary<string, string> GetLinksToAttribute();
	}
}
