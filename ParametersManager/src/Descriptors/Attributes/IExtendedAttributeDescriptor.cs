/*
 * Extends one attribute descriptor with its property descriptors, looked up by property id, and
 * with each property's default value and range.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Properties;

namespace ParametersManager.Descriptors.Attributes
{
	/// <summary>
	/// Describes an attribute with its properties.
	/// </summary>
	public interface IExtendedAttributeDescriptor : IAttributeDescriptor
	{
		bool IsStaticAttribute();

		IList<IAttributeDescriptor> GetPropertyDescriptors();

		IAttributeDescriptor GetPropertyDescriptor(string propertyId);

		string GetPropertyDefaultValue(string attributeId);

		string GetPropertyRange(string propertyId);
	}
}
