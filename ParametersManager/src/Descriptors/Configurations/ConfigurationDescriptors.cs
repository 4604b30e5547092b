using System.Collections.Generic;

namespace ParametersManager.Descriptors.Configurations
{
    /// <summary>
    /// List of ConfigurationDescriptor instances.
    /// </summary>
    sealed class ConfigurationDescriptors : DescriptorsList<IConfigurationDescriptor>
    {
        /// <summary>
        /// Returns all root configuration descriptor objects attached to this list of configuration descriptors.
        /// </summary>
        /// <returns>All root configuration descriptors attached to this list of configuration descriptors.</returns>
        public List<IConfigurationDescriptor> GetRootDescriptors()
        {
            lock (lockObject)
            {
                // Only configurations not attached as a sub-configuration are returned, since
                // AddSubConfigurationDescriptor clears the root flag of each child.
                RootConfigurationValidator validator = new RootConfigurationValidator();
                return this.BuildCustomDescriptorsList(validator);
            }
        }

        /// <summary>
        /// Class used to check only root configuration descriptors.
        /// </summary>
        private class RootConfigurationValidator : IDescriptorValidator<IConfigurationDescriptor>
        {
            /// <summary>
            /// Indicate whether the configuration descriptor specified is valid or not.
            /// </summary>
            /// <param name="descriptor">The descriptor to check.</param>
            /// <returns>true if the descriptor is a root descriptor; otherwise, false.</returns>
            public bool IsValid(IConfigurationDescriptor descriptor)
            {
                return descriptor.IsRoot;
            }
        }

    }
}
