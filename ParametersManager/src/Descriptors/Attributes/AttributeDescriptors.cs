using System.Collections.Generic;

namespace ParametersManager.Descriptors.Attributes
{
    /// <summary>
    /// List of AttributeDescriptor instances.
    /// </summary>
    sealed class AttributeDescriptors : DescriptorsList<IExtendedAttributeDescriptor>
    {
    }
}
