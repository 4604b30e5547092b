using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Valorizators;

namespace ParametersManager.Descriptors.Attributes
{
    /// <summary>
    /// Class implementing the IAttributeDescriptor interface.
    /// </summary>
    sealed class AttributeDescriptor : Descriptor, IExtendedAttributeDescriptor
    {
        /// <summary>
        /// Value of the datatype.
        /// </summary>
        readonly IDataType dataType;
        /// <summary>
        /// The attribute descriptor used as template from this attribute descriptor.
        /// </summary>
        readonly AttributeDescriptor template;
        /// <summary>
        /// Dictionary of default Value of the sub attributes.
        /// </summary>
        readonly Dictionary<string, string> subAttributeDefaultValues = new Dictionary<string, string>();
        /// <summary>
        /// Dictionary of the sub attributes ranges.
        /// </summary>
        readonly Dictionary<string, string> subAttributeRanges = new Dictionary<string, string>();
        /// <summary>
        /// Dictionary of the sub attributes.
        /// </summary>
        readonly IdentifiableDictionary<AttributeDescriptor> subAttributes = new IdentifiableDictionary<AttributeDescriptor>();
        /// <summary>
        /// the default Value of the Attribute.
        /// </summary>
        string defaultValue = string.Empty;
        /// <summary>
        /// the range of the attribute.
        /// </summary>
        string range = null;
        /// <summary>
        /// Indicate whether the attribute is static or not.
        /// </summary>
        bool isStaticAttribute = false;
        /// <summary>
        /// Indicate wether a range check is required or not.
        /// </summary>
        bool rangeCheckRequired = true;
        /// <summary>
        /// Indicate whether the attribute is load or not.
        /// </summary>
        bool notLoadedAttribute = false;
        /// <summary>
        /// The valorizator of the attribute.
        /// </summary>
        IValorizator rootValorizator = null;

        /// <summary>
        /// Constructor of the AttributeDescriptor class.
        /// </summary>
        /// <param name="myId">The identifier of the sub-attribute of the attribute descriptor.</param>
        /// <param name="myDataType">The datatype of the attribute descriptor.</param>
        /// <param name="myIsStaticAttribute">Indicate whether the attribute of not.</params>
        /// <param name="myNotLoadedAttribute">Indicate whether the attribute is load or not.</params>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool myNotLoadedAttribute)
            : base(myId)
        {
            lock (this)
            {
                this.dataType = myDataType;
                // The data type must not be null here, because its default value seeds the
                // attribute value.
                this.defaultValue = myDataType.GetDefaultValue();
                this.isStaticAttribute = myIsStaticAttribute;
                this.notLoadedAttribute = myNotLoadedAttribute;
            }
        }

        /// <summary>
        /// Constructor of the AttributeDescriptor class.
        /// </summary>
        /// <param name="myId">The identifier of the sub-attribute of the attribute descriptor.</param>
        /// <param name="myDataType">The datatype of the attribute descriptor.</param>
        /// <param name="myIsStaticAttribute">Indicate whether the attribute of not.</params>
        /// <param name="myNotLoadedAttribute">Indicate whether the attribute is load or not.</params>
        /// <param name="rangeCheckEnable">Indicate wether a range check is required or not.</params>        
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool myNotLoadedAttribute, bool rangeCheckEnable)
            : this(myId, myDataType, myIsStaticAttribute, myNotLoadedAttribute)
        {
            // This runs outside the lock, unlike the other constructors, since no other thread can
            // see the instance yet.
            this.rangeCheckRequired = rangeCheckEnable;
        }

        /// <summary>
        /// Constructor of the AttributeDescriptor class.
        /// </summary>
        /// <param name="myId">The identifier of the sub-attribute of the attribute descriptor.</param>
        /// <param name="myDataType">The datatype of the attribute descriptor.</param>
        /// <param name="myIsStaticAttribute">Indicate whether the attribute of not.</params>
        /// <param name="noLoadAttribute">Indicate whether the attribute is load or not.</params>
        /// <param name="myTemplate">The attribute descriptor used as template from this attribute descriptor.</param>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool noLoadAttribute, AttributeDescriptor myTemplate)
            : this(myId, myDataType, myIsStaticAttribute, noLoadAttribute)
        {
            lock (this)
            {
                this.template = myTemplate;
            }
        }

        /// <summary>
        /// Constructor of the AttributeDescriptor class.
        /// </summary>
        /// <param name="myId">The identifier of the sub-attribute of the attribute descriptor.</param>
        /// <param name="myDataType">The datatype of the attribute descriptor.</param>
        /// <param name="myIsStaticAttribute">Indicate whether the attribute of not.</params>
        /// <param name="noLoadAttribute">Indicate whether the attribute is load or not.</params>
        /// <param name="myTemplate">The attribute descriptor used as template from this attribute descriptor.</param>
        /// <param name="rangeCheckEnable">Indicate wether a range check is required or not.</params>        
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool noLoadAttribute, AttributeDescriptor myTemplate, bool rangeCheckEnable)
            : this(myId, myDataType, myIsStaticAttribute, noLoadAttribute, myTemplate)
        {
            lock (this)
            {
                this.rangeCheckRequired = rangeCheckEnable;
            }
        }

        /// <summary>
        /// Returns the template of the attribute descriptor.
        /// </summary>
        /// <returns>The template of the attribute descriptor.</returns>
        public IExtendedAttributeDescriptor GetTemplate()
        {
            lock (this)
            {
                return this.template;
            }
        }

        /// <summary>
        /// Returns all property descriptors attached to this attribute descriptor.
        /// </summary>
        /// <returns><txt>IList<IAttributeDescriptor></txt> all property descriptors attached to this attribute descriptor..</returns>
        public IList<IAttributeDescriptor> GetPropertyDescriptors()
        {
            lock (this)
            {
                // Own sub-attributes come first, then all those of the template chain, so an id
                // defined at both levels appears twice.
                List<IAttributeDescriptor> list = new List<IAttributeDescriptor>(this.subAttributes.Count);
                foreach (AttributeDescriptor attribute in this.subAttributes.Values)
                {
                    list.Add(attribute);
                }
                if (this.template != null)
                {
                    IList<IAttributeDescriptor> fromTemplate = this.template.GetPropertyDescriptors();
                    list.AddRange(fromTemplate);
                }
                return list;
            }
        }

        /// <summary>
        /// Returns the property descriptor attached to this attribute descriptor with the right identifier.
        /// Null is returned if there are no property descriptors with this identifier.
        /// </summary>
        /// <param name="propertyId">The identifier of the property descriptor.</param>
        /// <returns>The property descriptor attached to this attribute descriptor with the right identifier.</returns>
        public IAttributeDescriptor GetPropertyDescriptor(string propertyId)
        {
            lock (this)
            {
                return this.GetSubAttribute(propertyId);
            }
        }

        /// <summary>
        /// Returns the default value of the sub-attribute attached to this attribute descriptor.
        /// </summary>
        /// <param name="attributeId">The identifier of the sub-attribute descriptor.</param>
        /// <returns>The default value of the sub attribute.</returns>
        public string GetPropertyDefaultValue(string attributeId)
        {
            lock (this)
            {
                return this.GetSubAttributeDefaultValue(attributeId);
            }
        }

        /// <summary>
        /// Returns the range of the sub-attribute attached to this attribute descriptor.
        /// Null is returned if there are no modification made to the range.
        /// </summary>
        /// <param name="propertyId">The identifier of the property descriptor.</param>
        /// <returns>The range of the sub-attribute of the attribute descriptor.</returns>
        public string GetPropertyRange(string propertyId)
        {
            lock (this)
            {
                return this.GetSubAttributeRange(propertyId);
            }
        }

        /// <summary>
        /// Returns the datatype of the attribute descriptor.
        /// </summary>
        /// <returns>The datatype of the attribute descriptor.</returns>
        public IDataType GetDataType()
        {
            lock (this)
            {
                return this.dataType;
            }
        }

        /// <summary>
        /// Returns the value of the attribute descriptor.
        /// </summary>
        /// <returns>The value of the attribute descriptor.</returns>
        public string GetValue()
        {
            lock (this)
            {
                return this.defaultValue;
            }
        }

        /// <summary>
        /// Return the range of the attribute if it exists.
        /// Otherwise return the template attribute range if a template is used,
        /// otherwise return null.
        /// </summary>
        /// <returns>The value of the range attribute.</returns>
        public string GetRange()
        {
            lock (this)
            {
                string range = null;
                // A locally set range hides the template's; setting the range back to null makes
                // the template's range visible again.
                if (this.range != null)
                {
                    range = this.range;
                }
                else
                {
                    if (this.template != null)
                    {
                        range = this.template.GetRange();
                    }
                }
                return range;
            }
        }

        /// <summary>
        /// Indicate whether the attribute descriptor is a static attribute descriptor.
        /// </summary>
        /// <returns>true if the attribute descriptor is static; otherwise, false.</returns>
        public bool IsStaticAttribute()
        {
            lock (this)
            {
                return this.isStaticAttribute;
            }
        }

        /// <summary>
        /// Ask a range check is needed or not.
        /// </summary>
        /// <returns>true if a range check is needed; otherwise, false.</returns>
        public bool RangeCheckRequired()
        {
            // This flag and the root valorizator are read and written without the lock, unlike the
            // other members.
            return this.rangeCheckRequired;
        }

        /// <summary>
        /// Indicate whether the attribute is load or not.
        /// </summary>
        /// <returns>true if the attribute should not be loaded ; otherwise, false.</returns>
        public bool NotLoadedAttribute()
        {
            lock (this)
            {
                return this.notLoadedAttribute;
            }
        }

        /// <summary>
        /// Returns the root valorizator of the attribute.
        /// </summary>
        /// <returns>The root valorizator of the attribute if it exists; otherwise, null.</returns>
        public IValorizator GetRootValorizator()
        {
            return this.rootValorizator;
        }

        /// <summary>
        /// Set the root vorizator of the attribute.
        /// </summary>
        /// <params name="myRootValorizator">The new value of the root valorizator.</params>
        public void SetRootValorizator(IValorizator myRootValorizator)
        {
            this.rootValorizator = myRootValorizator;
        }

        /// <summary>
        /// Set the value of the attribute descriptor.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public void SetValue(string value)
        {
            lock (this)
            {
                this.defaultValue = value;
            }
        }

        /// <summary>
        /// Indicate wether the sub-attribute attached to this attriubte descriptor
        /// has a default value.
        /// </summary>
        /// <param name="subAttributeId">The identifier of the sub-attribute descriptor.</param>
        /// <returns>True if the sub-attribute has a default value; otherwise, false.</returns>
        public bool HasSubAttributeDefaultValue(string subAttributeId)
        {
            lock (this)
            {
                bool valueExist = false;
                if (subAttributeId != null)
                {
                    // A sub-attribute counts as having a default value when an override exists,
                    // when the sub-attribute exists here or in the template, or when the template
                    // reports one.
                    valueExist = this.subAttributeDefaultValues.ContainsKey(subAttributeId);
                    if (!valueExist)
                    {
                        IAttributeDescriptor subAttributeDescriptor = GetSubAttribute(subAttributeId);
                        if (subAttributeDescriptor != null)
                        {
                            valueExist = true;
                        }
                        else
                        {
                            if (this.template != null)
                            {
                                valueExist = this.template.HasSubAttributeDefaultValue(subAttributeId);
                            }
                        }
                    }
                }
                return valueExist;
            }
        }

        /// <summary>
        /// Set the default value of the sub-attribute attached to this attribute descriptor.
        /// </summary>
        /// <param name="subAttributeId">The identifier of the sub-attribute descriptor.</param>
        /// <param name="value">The value to set.</param>
        public void SetSubAttributeDefaultValue(string subAttributeId, string value)
        {
            lock (this)
            {
                if ((subAttributeId != null) && (value != null))
                {
                    // Overrides are accepted only for sub-attributes known here or through the
                    // template; unknown ids and null arguments are ignored.
                    IAttributeDescriptor subAttributeDescriptor = GetSubAttribute(subAttributeId);
                    if (subAttributeDescriptor != null)
                    {
                        if (this.subAttributeDefaultValues.ContainsKey(subAttributeId))
                        {
                            this.subAttributeDefaultValues[subAttributeId] = value;
                        }
                        else
                        {
                            this.subAttributeDefaultValues.Add(subAttributeId, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the default value of the sub-attribute attached to this attribute descriptor.
        /// </summary>
        /// <param name="subAttributeId">The identifier of the sub-attribute descriptor.</param>
        /// <returns>The default value of the sub-attribute.</returns>
        public string GetSubAttributeDefaultValue(string subAttributeId)
        {
            lock (this)
            {
                string value = null;
                if (subAttributeId != null)
                {
                    // Resolution order is local override, then template chain, then the local
                    // sub-attribute's own value, so a template override beats this descriptor's
                    // own sub-attribute value.
                    if (this.subAttributeDefaultValues.ContainsKey(subAttributeId))
                    {
                        value = this.subAttributeDefaultValues[subAttributeId];
                    }

                    if (value == null)
                    {
                        if (this.template != null)
                        {
                            value = this.template.GetSubAttributeDefaultValue(subAttributeId);
                        }
                    }

                    if (value == null)
                    {
                        if (this.subAttributes.ContainsKey(subAttributeId))
                        {
                            IAttributeDescriptor subAttributeDescriptor = this.subAttributes[subAttributeId];
                            value = subAttributeDescriptor.GetValue();
                        }
                    }
                }
                return value;
            }
        }

        /// <summary>
        /// Add a sub attribute to this attribute descriptor.
        /// </summary>
        /// <param name="subAttributeDescriptor">The sub attribute descriptor to attach to the attribute descriptor.</param>
        public void AddSubAttribute(AttributeDescriptor subAttributeDescriptor)
        {
            lock (this)
            {
                // The sub-attribute must not be null; a duplicate id is ignored and the first one
                // added is kept.
                if (!this.subAttributes.ContainsKey(subAttributeDescriptor.Id))
                {
                    this.subAttributes.Add(subAttributeDescriptor);
                }
            }
        }

        /// <summary>
        /// Returns the sub-attribute attached to this attribute descriptor with the right identifier.
        /// Null is returned if there are no property descriptors with this identifier.
        /// </summary>
        /// <param name="subAttributeId">The identifier of the sub-attribute descriptor.</param>
        /// <returns>The sub-attribute attached to this parameter descriptor with the right identifier.</returns>
        public IAttributeDescriptor GetSubAttribute(string subAttributeId)
        {
            lock (this)
            {
                IAttributeDescriptor attribute = null;
                // A null id reaches the dictionary here unchecked, unlike the other lookups that
                // test for null first.
                if (this.subAttributes.ContainsKey(subAttributeId))
                {
                    attribute = this.subAttributes[subAttributeId];
                }
                else
                {
                    if (this.template != null)
                    {
                        attribute = this.template.GetPropertyDescriptor(subAttributeId);
                    }
                }
                return attribute;
            }
        }

        /// <summary>
        /// Set the range of the attribute attached to this attribute descriptor.
        /// </summary>
        /// <param name="rangeToSet">The range to set for the attribute.</param>
        public void SetRange(string rangeToSet)
        {
            lock (this)
            {
                range = rangeToSet;
            }
        }

        /// <summary>
        /// Set the range of the sub-attribute attached to this attribute descriptor.
        /// </summary>
        /// <param name="subAttributeId">The identifier of the range to set of range of one of the sub-attribute of the attribute descriptor.</param>
        /// <param name="propertyRange">The sub attribute of the attribute descriptor.</param>
        public void SetSubAttributeRange(string subAttributeId, string propertyRange)
        {
            lock (this)
            {
                if ((subAttributeId != null) && (propertyRange != null))
                {
                    // Ranges can be overridden for sub-attributes inherited from the template as
                    // well as for local ones.
                    IAttributeDescriptor attributeDescriptor = GetSubAttribute(subAttributeId);
                    if (attributeDescriptor != null)
                    {
                        if (this.subAttributeRanges.ContainsKey(subAttributeId))
                        {
                            this.subAttributeRanges[subAttributeId] = propertyRange;
                        }
                        else
                        {
                            this.subAttributeRanges.Add(subAttributeId, propertyRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the range of the sub-attribute attached to this attribute descriptor.
        /// Null is returned if there are no modification made to the range.
        /// </summary>
        /// <param name="subAttributeId">The identifier of a sub-attribute of the attribute descriptor.</param>
        /// <returns>The range of the sub-attribute of the attribute descriptor.</returns>
        public string GetSubAttributeRange(string subAttributeId)
        {
            lock (this)
            {
                string _range = null;
                if (subAttributeId != null)
                {
                    // Same order as default values: local override, then template chain, then the
                    // local sub-attribute's own range, which itself may fall back to its template.
                    if (this.subAttributeRanges.ContainsKey(subAttributeId))
                    {
                        _range = this.subAttributeRanges[subAttributeId];
                    }

                    if (_range == null)
                    {
                        if (this.template != null)
                        {
                            _range = this.template.GetSubAttributeRange(subAttributeId);
                        }
                    }

                    if (_range == null)
                    {
                        if (this.subAttributes.ContainsKey(subAttributeId))
                        {
                            IAttributeDescriptor subAttributeDescriptor = this.subAttributes[subAttributeId];
                            _range = subAttributeDescriptor.GetRange();
                        }
                    }
                }
                return _range;
            }
        }
    }
}
