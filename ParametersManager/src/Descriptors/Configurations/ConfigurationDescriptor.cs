using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Configurations
{
    /// <summary>
    /// Class implementing the IConfigurationDescriptor interface.
    /// </summary>
    sealed class ConfigurationDescriptor : AttributeSetDescriptor, IConfigurationDescriptor
    {
        /// <summary>
        /// The configuration descriptor used as template from this configuration descriptor.
        /// </summary>
        readonly ConfigurationDescriptor template;
        /// <summary>
        /// List of the parameter descriptors of this configuration descriptor.
        /// </summary>
        readonly IdentifiableDictionary<IParameterDescriptor> parameters = new IdentifiableDictionary<IParameterDescriptor>();
        /// <summary>
        /// Dictionary of default values used to override the parameters attributes default values by specifying one of the attribute
        /// of the parameters of this configuration descriptor.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> parametersAttributesDefaultValue = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Dictionary of remote access data used to override the parameters attributes remote access data by specifying one of the attribute
        /// of the parameters of this configuration descriptor.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, ExternalLinkData>> parametersAttributesExternalLinkData = new Dictionary<string, Dictionary<string, ExternalLinkData>>();
        /// <summary>
        /// Dictionary of default values of the parameters attributes properties used to override the default values of the parameters attributes properties
        /// by specifying one of the attribute of the parameters of this configuration descriptor.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> parametersAttributesPropertiesDefaultValue = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        /// <summary>
        /// Dictionary of ranges of the parameters attributes used to override the ranges of the parameters attributes
        /// by specifying one of the attribute of the parameters of this configuration descriptor.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> parametersAttributesRange = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// Dictionary of the parameters links to attribute descriptors of parameters descriptors of this configuration descriptor.
        /// </summary>
        readonly Dictionary<string, Dictionary<string, string>> parametersLinksToAttribute = new Dictionary<string, Dictionary<string, string>>();
        /// <summary>
        /// List of the configuration descriptors of this configuration descriptor.
        /// </summary>
        readonly IdentifiableDictionary<IConfigurationDescriptor> subSets = new IdentifiableDictionary<IConfigurationDescriptor>();
        /// <summary>
        /// Indicate whether the configuration descriptor is persistent.
        /// </summary>
        readonly bool isPersistent = false;
        /// <summary>
        /// List the parameter attributes of the persistent configuration identifiers.
        /// </summary>
        readonly string[] persistentAttributes = null;
        /// <summary>
        /// Indicate whether the configuration descriptor is a root configuration.
        /// </summary>
        bool isRoot = true;

        /// <summary>
        /// Constructor of the ConfigurationDescriptor class.
        /// </summary>
        /// <param name="myId">The id of the configuration descriptor.</param>
        /// <param name="isPersistent">Indicate whether the configuration descriptor is persistent.</param>
        /// <param name="persistentAttributes">List the parameter attributes of the persistent configuration identifiers.</param>
        /// <param name="myTemplate">The configuration descriptor used as template from this configuration descriptor.</param>
        public ConfigurationDescriptor(string myId, bool isPersistent, string[] persistentAttributes, ConfigurationDescriptor myTemplate)
            : base(myId, myTemplate)
        {
            // The template is passed to the base constructor as well as stored here, so both the
            // attribute set and the parameter lookups below follow the same template.
            lock (this)
            {
                this.template = myTemplate;
                this.isPersistent = isPersistent;
                this.persistentAttributes = persistentAttributes;
            }
        }

        /// <summary>
        /// Property used to get or to set a value indicating whether the configuration descriptor is a root configuration.
        /// </summary>
        public bool IsRoot
        {
            get
            {
                lock (this)
                {
                    return this.isRoot;
                }
            }
            set
            {
                lock (this)
                {
                    this.isRoot = value;
                }
            }
        }

        /// <summary>
        /// Returns the configuration descriptor used as template from this configuration descriptor.
        /// </summary>
        /// <returns>The configuration descriptor used as template from this configuration descriptor.</returns>
        public IConfigurationDescriptor GetTemplate()
        {
            lock (this)
            {
                return this.template;
            }
        }

        /// <summary>
        /// Returns all configuration descriptors attached to this configuration descriptor.
        /// </summary>
        /// <returns><txt>IList<IConfigurationDescriptor></txt> all configuration descriptors attached to this configuration descriptor..</returns>
        public IList<IConfigurationDescriptor> GetSubConfigurationDescriptors()
        {
            lock (this)
            {
                return new List<IConfigurationDescriptor>(this.subSets.Values);
            }
        }

        /// <summary>
        /// Returns the configuration descriptor attached to this configuration descriptor with the right identifier.
        /// Null is returned if there are no configuration descriptors with this identifier.
        /// </summary>
        /// <param name="configurationDescriptorId">The identifier of the configuration descriptor.</param>
        /// <returns>The configuration descriptor attached to this configuration descriptor with the right identifier.</returns>
        public IConfigurationDescriptor GetSubConfigurationDescriptor(string configurationDescriptorId)
        {
            lock (this)
            {
                IConfigurationDescriptor configurationDescriptor = null;
                if (configurationDescriptorId != null)
                {
                    if (this.subSets.ContainsKey(configurationDescriptorId))
                    {
                        configurationDescriptor = this.subSets[configurationDescriptorId];
                    }
                }
                return configurationDescriptor;
            }
        }

        /// <summary>
        /// Returns all parameter descriptors attached to this configuration descriptor.
        /// </summary>
        /// <returns><txt>IList<IParameterDescriptor></txt> all parameter descriptors attached to this configuration descriptor..</returns>
        public IList<IParameterDescriptor> GetParameterDescriptors()
        {
            lock (this)
            {
                // Own parameters come first and template parameters are appended after them, except
                // those hidden by an own parameter with the same id.
                List<IParameterDescriptor> list = new List<IParameterDescriptor>(this.parameters.Values);
                // The template is walked recursively, so a chain of templates is flattened into
                // one list; a template cycle would recurse without end.
                if (this.template != null)
                {
                    IList<IParameterDescriptor> fromTemplate = this.template.GetParameterDescriptors();
                    foreach (IParameterDescriptor templateParameter in fromTemplate)
                    {
                        if (!this.parameters.ContainsKey(templateParameter))
                        {
                            list.Add(templateParameter);
                        }
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the parameter descriptor attached to this configuration descriptor with the right identifier.
        /// Null is returned if there are no parameter descriptors with this identifier.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <returns>The parameter descriptor attached to this configuration descriptor with the right identifier.</returns>
        public IParameterDescriptor GetParameterDescriptor(string parameterId)
        {
            lock (this)
            {
                IParameterDescriptor parameter = null;
                if (parameterId != null)
                {
                    // A parameter declared on this configuration hides one with the same id on the
                    // template.
                    if (this.parameters.ContainsKey(parameterId))
                    {
                        parameter = this.parameters[parameterId];
                    }
                    else
                    {
                        if (this.template != null)
                        {
                            parameter = this.template.GetParameterDescriptor(parameterId);
                        }
                    }
                }
                return parameter;
            }
        }

        /// <summary>
        /// Returns the default value of the parameter attributes with the right parameter and attribute identifiers.
        /// Null is returned if there are no parameter and attribute descriptors with these identifiers.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <returns>The default value of the parameter attributes with the right parameter and attribute identifiers.</returns>
        public string GetParameterAttributeDefaultValue(string parameterId, string attributeId)
        {
            lock (this)
            {
                string value = null;
                // Lookup order is this configuration's override, then the template chain, then the
                // parameter descriptor's own default, so the nearest override wins.
                if (this.parametersAttributesDefaultValue.ContainsKey(parameterId))
                {
                    Dictionary<string, string> parameterAttributeDefaultValue = this.parametersAttributesDefaultValue[parameterId];
                    if (parameterAttributeDefaultValue.ContainsKey(attributeId))
                    {
                        value = parameterAttributeDefaultValue[attributeId];
                    }
                }
                // A stored value is never null because the setter rejects null, so null here only
                // means nothing was found at this level.
                if (value == null)
                {
                    if (this.template != null)
                    {
                        value = this.template.GetParameterAttributeDefaultValue(parameterId, attributeId);
                    }
                }
                if (value == null)
                {
                    // This goes through GetParameterDescriptor, so a parameter inherited from the
                    // template also supplies its default; the lock is re-entrant, so the nested
                    // call on this instance does not block.
                    IParameterDescriptor parameterDescriptor = this.GetParameterDescriptor(parameterId);
                    if (parameterDescriptor != null)
                    {
                        value = parameterDescriptor.GetAttributeDefaultValue(attributeId);
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Returns the range of the parameter attributes with the right parameter and attribute identifiers.
        /// Null is returned if there are no parameter and attribute descriptors with these identifiers.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <returns>The range of the parameter attributes with the right parameter and attribute identifiers.</returns>
        public string GetParameterAttributeRange(string parameterId, string attributeId)
        {
            lock (this)
            {
                string value = null;
                // Same resolution order as the default value: local override, then template chain,
                // then the parameter descriptor's own range.
                if (this.parametersAttributesRange.ContainsKey(parameterId))
                {
                    Dictionary<string, string> parameterAttributeRange = this.parametersAttributesRange[parameterId];
                    if (parameterAttributeRange.ContainsKey(attributeId))
                    {
                        value = parameterAttributeRange[attributeId];
                    }
                }
                if (value == null)
                {
                    if (this.template != null)
                    {
                        value = this.template.GetParameterAttributeRange(parameterId, attributeId);
                    }
                }
                // Null is returned when neither overrides nor the parameter descriptor know the
                // parameter or attribute.
                if (value == null)
                {
                    IParameterDescriptor parameterDescriptor = this.GetParameterDescriptor(parameterId);
                    if (parameterDescriptor != null)
                    {
                        value = parameterDescriptor.GetAttributeRange(attributeId);
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Returns all links to attributes of parameter descriptors attached to this configuration descriptor.
        /// </summary>
        /// <returns>All links to attributes of parameter descriptors attached to this configuration descriptor.</returns>
        public IDictionary<string, IDictionary<string, string>> GetParameterLinksToAttribute()
        {
            lock (this)
            {
                // A fresh copy is built on every call, so callers can modify the result without
                // affecting this descriptor or its template.
                Dictionary<string, IDictionary<string, string>> linksToAttribute = new Dictionary<string, IDictionary<string, string>>();
                if (this.template != null)
                {
                    foreach (KeyValuePair<string, IDictionary<string, string>> parameterDescriptor in this.template.GetParameterLinksToAttribute())
                    {
                        Dictionary<string, string> attributesDescriptor = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> attributeDescriptor in parameterDescriptor.Value)
                        {
                            attributesDescriptor.Add(attributeDescriptor.Key, attributeDescriptor.Value);
                        }
                        linksToAttribute.Add(parameterDescriptor.Key, (IDictionary<string, string>)attributesDescriptor);
                    }
                }
                // Template links are added first; for a parameter linked in both places, local links
                // are merged in only for local ids the template lacks.
                foreach (KeyValuePair<string, Dictionary<string, string>> parameterDescriptor in this.parametersLinksToAttribute)
                {
                    if (linksToAttribute.ContainsKey(parameterDescriptor.Key))
                    {
                        foreach (KeyValuePair<string, string> attributeDescriptor in parameterDescriptor.Value)
                        {
                            if (!linksToAttribute[parameterDescriptor.Key].ContainsKey(attributeDescriptor.Key))
                            {
                                linksToAttribute[parameterDescriptor.Key].Add(attributeDescriptor.Key, attributeDescriptor.Value);
                            }
                        }
                        continue;
                    }
                    Dictionary<string, string> attributesDescriptor = new Dictionary<string, string>();
                    foreach (KeyValuePair<string, string> attributeDescriptor in parameterDescriptor.Value)
                    {
                        attributesDescriptor.Add(attributeDescriptor.Key, attributeDescriptor.Value);
                    }
                    linksToAttribute.Add(parameterDescriptor.Key, (IDictionary<string, string>)attributesDescriptor);
                }
                return linksToAttribute;
            }
        }

        /// <summary>
        /// Returns a value indicating whether the configuration descriptor is persistent.
        /// </summary>
        public bool IsPersistent 
        { 
            get
            {
                lock (this)
                {
                    return this.isPersistent;
                }
            }
        }

        /// <summary>
        /// Returns the persistent parameter attributes of the persistent configuration identifiers of this configuration descriptor.
        /// </summary>
        /// <returns>The persistent parameter attributes of the persistent configuration identifiers of this configuration descriptor.</returns>
        public string[] GetPersistentParameterAttributes()
        {
            lock (this)
            {
                return this.persistentAttributes;
            }
        }

        /// <summary>
        /// Returns the external link data of the parameter and attribute identifier.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <returns>The external link data.</returns>
        public ExternalLinkData GetParameterAttributeExternalLinkData(string parameterId, string attributeId)
        {
            lock (this)
            {
                ExternalLinkData externalLinkData = null;
                // Unlike default values and ranges, external link data is looked up only in this
                // configuration, with no fallback to the template or the parameter descriptor.
                if (this.parametersAttributesExternalLinkData.ContainsKey(parameterId))
                {
                    Dictionary<string, ExternalLinkData> parameterAttributesExternalLinkData = this.parametersAttributesExternalLinkData[parameterId];
                    if (parameterAttributesExternalLinkData.ContainsKey(attributeId))
                    {
                        externalLinkData = parameterAttributesExternalLinkData[attributeId];
                    }
                }
                return externalLinkData;
            }
        }

        /// <summary>
        /// Set the default value of the parameter attributes with the right parameter and attribute identifiers.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <param name="value">The default value to set.</param>
        public void SetParameterAttributeDefaultValue(string parameterId, string attributeId, string value)
        {
            lock (this)
            {
                // Null arguments are ignored silently rather than raising an error.
                if ((parameterId != null) && (attributeId != null) && (value != null))
                {
                    // Only parameters declared directly on this configuration can be overridden; a
                    // parameter inherited from the template, or an unknown attribute, is ignored
                    // silently.
                    if (this.parameters.ContainsKey(parameterId))
                    {
                        IParameterDescriptor parameterDescriptor = parameters[parameterId];
                        IExtendedAttributeDescriptor attributeDescriptor = parameterDescriptor.GetAttributeDescriptor(attributeId);
                        if (attributeDescriptor != null)
                        {
                            Dictionary<string, string> parameterAttributeDefaultValue;
                            if (!this.parametersAttributesDefaultValue.ContainsKey(parameterId))
                            {
                                parameterAttributeDefaultValue = new Dictionary<string, string>();
                                this.parametersAttributesDefaultValue.Add(parameterId, parameterAttributeDefaultValue);
                            }
                            else
                            {
                                parameterAttributeDefaultValue = this.parametersAttributesDefaultValue[parameterId];
                            }
                            // Setting the same attribute twice replaces the earlier value.
                            if (!parameterAttributeDefaultValue.ContainsKey(attributeId))
                            {
                                parameterAttributeDefaultValue.Add(attributeId, value);
                            }
                            else
                            {
                                parameterAttributeDefaultValue[attributeId] = value;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the external link data of the parameter attributes with the right parameter and attribute identifiers.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <param name="linkData">The remote access data to set.</param>
        public void SetParameterAttributeExternalLinkData(string parameterId, string attributeId, ExternalLinkData linkData)
        {
            lock (this)
            {
                if ((parameterId != null) && (attributeId != null) && (linkData != null))
                {
                    // As with default values, only directly declared parameters with a known
                    // attribute accept link data; anything else is dropped without notice.
                    if (this.parameters.ContainsKey(parameterId))
                    {
                        IParameterDescriptor parameterDescriptor = parameters[parameterId];
                        IExtendedAttributeDescriptor attributeDescriptor = parameterDescriptor.GetAttributeDescriptor(attributeId);
                        if (attributeDescriptor != null)
                        {
                            Dictionary<string, ExternalLinkData> parameterAttributesLinkData;
                            if (!this.parametersAttributesExternalLinkData.ContainsKey(parameterId))
                            {
                                parameterAttributesLinkData = new Dictionary<string, ExternalLinkData>();
                                this.parametersAttributesExternalLinkData.Add(parameterId, parameterAttributesLinkData);
                            }
                            else
                            {
                                parameterAttributesLinkData = this.parametersAttributesExternalLinkData[parameterId];
                            }
                            if (!parameterAttributesLinkData.ContainsKey(attributeId))
                            {
                                parameterAttributesLinkData.Add(attributeId, linkData);
                            }
                            else
                            {
                                parameterAttributesLinkData[attributeId] = linkData;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a parameter descriptor to this configuration descriptor.
        /// </summary>
        /// <param name="parameterDescriptor">The parameter descriptor to attach to this configuration descriptor.</param>
        public void AddParameterDescriptor(IParameterDescriptor parameterDescriptor)
        {
            lock (this)
            {
                if (parameterDescriptor != null)
                {
                    // Adding a parameter whose id is already present is a no-op, so the first
                    // descriptor added for an id is kept.
                    if (!this.parameters.ContainsKey(parameterDescriptor))
                    {
                        this.parameters.Add(parameterDescriptor);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a configuration descriptor to this configuration descriptor.
        /// </summary>
        /// <param name="subConfigurationDescriptor">The configuration descriptor to attach to this configuration descriptor.</param>
        public void AddSubConfigurationDescriptor(ConfigurationDescriptor subConfigurationDescriptor)
        {
            lock (this)
            {
                if (subConfigurationDescriptor != null)
                {
                    // A duplicate id is ignored and leaves the earlier sub-configuration and its
                    // root flag unchanged.
                    if (!this.subSets.ContainsKey(subConfigurationDescriptor))
                    {
                        this.subSets.Add(subConfigurationDescriptor);
                        // Marking the child as non-root keeps it out of GetRootDescriptors; the
                        // field is written directly under this instance's lock, not the child's.
                        subConfigurationDescriptor.isRoot = false;
                    }
                }
            }
        }

        /// <summary>
        /// Add a link to an attribute of a parameter descriptor of this configuration descriptor.
        /// </summary>
        /// <param name="parameterId">The parameter identifier to link.</param>
        /// <param name="localId">The attribute link local identifier.</param>
        /// <param name="path">The attribute path to link.</param>
        public void AddParameterLinkToAttribute(string parameterId, string localId, string path)
        {
            lock (this)
            {
                bool add = false;
                // A link whose local id the template already defines for the same parameter is not
                // stored, so the template's link always takes precedence.
                if (template != null)
                {
                    IDictionary<string, IDictionary<string, string>>  parameterTemplateLinksToAttribute = template.GetParameterLinksToAttribute();
                    if (parameterTemplateLinksToAttribute.ContainsKey(parameterId))
                	{
                        add = !parameterTemplateLinksToAttribute[parameterId].ContainsKey(localId);
                    }
                    else
                    {
                        add = true;
                    } 
                }
                else
                {
                    add = true;
                }
                if (add)
                {
                    // An existing local id is never overwritten; the first path registered for a
                    // parameter and local id is kept.
                    if (this.parametersLinksToAttribute.ContainsKey(parameterId))
                    {
                        if (!this.parametersLinksToAttribute[parameterId].ContainsKey(localId))
                        {
                            this.parametersLinksToAttribute[parameterId].Add(localId, path);
                        }
                    }
                    else
                    {
                        this.parametersLinksToAttribute.Add(parameterId, new Dictionary<string, string> { { localId, path } });
                    }
                }
            }
        }

        /// <summary>
        /// Set the parameter attribute range of the parameter attribute in parameter.
        /// </summary>
        /// <param name="parameterId">The identifier of the parameter descriptor.</param>
        /// <param name="attributeId">The identifier of the attribute descriptor.</param>
        /// <param name="range">The range to set of the parameter attribute.</param>
        public void SetParameterAttributeRange(string parameterId, string attributeId, string range)
        {
            lock (this)
            {
                if ((parameterId != null) && (attributeId != null) && (range != null))
                {
                    // Ranges, like default values, can only be overridden for parameters declared
                    // directly here and for attributes the parameter knows.
                    if (this.parameters.ContainsKey(parameterId))
                    {
                        IParameterDescriptor parameterDescriptor = parameters[parameterId];
                        IExtendedAttributeDescriptor attributeDescriptor = parameterDescriptor.GetAttributeDescriptor(attributeId);
                        if (attributeDescriptor != null)
                        {
                            Dictionary<string, string> parameterAttributeRange;
                            if (!this.parametersAttributesRange.ContainsKey(parameterId))
                            {
                                parameterAttributeRange = new Dictionary<string, string>();
                                this.parametersAttributesRange.Add(parameterId, parameterAttributeRange);
                            }
                            else
                            {
                                parameterAttributeRange = this.parametersAttributesRange[parameterId];
                            }
                            if (!parameterAttributeRange.ContainsKey(attributeId))
                            {
                                parameterAttributeRange.Add(attributeId, range);
                            }
                            else
                            {
                                parameterAttributeRange[attributeId] = range;
                            }
                        }
                    }
                }
            }
        }

    }
}
