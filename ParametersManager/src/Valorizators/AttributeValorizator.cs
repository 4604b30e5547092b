/*
 * Turns an attribute descriptor into a filled attribute. Valorize reuses an existing attribute or
 * instantiates one from the data type, then Fill initializes it from the descriptor, applies range
 * and default value, attaches external link data and recurses into its properties through a
 * PropertyValorizator. Values come from the data getter first and from the descriptor or data type
 * otherwise. The descriptor stays pushed on the shared context while Fill runs, so getters that
 * read the current attribute see this one.
 */
using System.Diagnostics;

namespace ParametersManager.Valorizators
{
    using System.Collections.Generic;
    using Descriptors.Attributes;
    using Descriptors.DataTypes;
    using Descriptors.Properties;
    using Descriptors.RemoteAccess;
    using Valorizations.Attributes;

    internal sealed class AttributeValorizator : Valorizator
    {
        #region members 
        /// <summary>
        /// Set through the write-only property before Valorize is called; it is also handed on to
        /// the property valorizator.
        /// </summary>
        private IAttributeDatasGetter _attributeDatasGetter;
        #endregion

        #region constructors 
        public AttributeValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }
        #endregion

        #region accessors
        public IAttributeDatasGetter AttributeDatasGetter
        {
            set { _attributeDatasGetter = value; }
        }
        #endregion

        #region implementation

        /// <summary>
        /// Convenience overload with no existing attribute, so a new one is instantiated whenever
        /// the descriptor is not null.
        /// </summary>
        public Attribute Valorize(IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            return Valorize(null, attributeDescriptor, dataType);
        }
        /// <summary>
        /// Returns null for a null descriptor; otherwise the existing attribute (kept, then
        /// refilled) or a newly instantiated one.
        /// </summary>
        public Attribute Valorize(Attribute existingAttribute, IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            Attribute retVal = null;

            if (attributeDescriptor != null)
            {
                if (existingAttribute != null)
                {
                    retVal = existingAttribute;
                }
                else
                {
                    string value;
					//Checking if the inheritance wasn't broken
					IDataType inheritedType = attributeDescriptor.GetDataType();
					// Reference comparison: the descriptor's own value is used only when its data
					// type is the very object passed in; otherwise the passed type's default value
					// is used.
					if(inheritedType == dataType)
					{
                        value = attributeDescriptor.GetValue();
                        // A descriptor value that the type cannot parse is replaced by the type's
                        // default, so instantiation always receives a value the type accepts.
                        if (!dataType.CanParse(value))
                        {
                            value = dataType.GetDefaultValue();    
                        }
                     
					}
					else
					{
						value = dataType.GetDefaultValue();
					}
                
					retVal = (dataType as DataType).InstantiateAttribute(attributeDescriptor.Id,false, value);
                }                
                Debug.Assert( retVal != null );
                // Set before Fill, which reads this flag to decide whether any range is applied.
                retVal.RangeCheckRequired = attributeDescriptor.RangeCheckRequired();
                // Pushed before Fill and popped after it, so getters that look up the context's
                // current attribute, such as the set-level property lookups, resolve to this
                // attribute while it and its properties are filled.
                Context.PushAttribute(attributeDescriptor);
                Fill(retVal, attributeDescriptor, dataType);
                Context.PopAttribute();
            }
            return retVal;
        }

        /// <summary>
        /// Order matters: Initialize from the descriptor first, then range, default value, external
        /// link data, and finally the properties, each valorized recursively.
        /// </summary>
        private void Fill(Attribute attribute, IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            if (attribute != null)
            {
                string attDefaultValue = null;
                string attRange = null;

                // Captured before Initialize runs, so the range decisions below follow the flag
                // that Valorize set.
                bool oldCheck = attribute.RangeCheckRequired;
                (attributeDescriptor as AttributeDescriptor).SetRootValorizator(this.rootValorizator);
                attribute.Initialize(attributeDescriptor);
                // Values from the getter take precedence over the descriptor's for both the
                // default value and the range.
                if (_attributeDatasGetter != null)
                {
                    attDefaultValue = _attributeDatasGetter.GetAttributeDefaultValue( attribute.Id );
                    attRange = _attributeDatasGetter.GetAttributeRange( attribute.Id );
                }
                
                // Range fallback chain, used only when range checks are required: getter, then
                // descriptor range, then data type range. For example, a null getter range and a
                // non-null descriptor range means the descriptor range is applied and the data
                // type is never consulted.
                if (attRange == null && oldCheck)
                {
                    attRange = attributeDescriptor.GetRange();
                }
                
                if (attRange == null && oldCheck)
                {
					// When no data type was passed, the descriptor's own data type supplies the
					// range.
					if(dataType != null)
						attRange = dataType.GetRange();
					else
						attRange = attributeDescriptor.GetDataType().GetRange();
				}
                
                // With range checks off, no range is applied even if the getter returned one.
                if (attRange != null && oldCheck)
                {
                    attribute.UpdateRange(attRange);
                }
                
                // Default value comes from the getter first, then from the descriptor's value; if
                // both are null the attribute's default is left unchanged.
                if (attDefaultValue == null)
                {
                    attDefaultValue = attributeDescriptor.GetValue();
                }                
                if (attDefaultValue != null)
                {
                    attribute.SetDefaultValue(attDefaultValue);
                }

                ExternalLinkData newLinkData = _attributeDatasGetter.GetExternalLinkData(attribute.Id);
                ExternalLinkData currentLinkData = attribute.ExternalLinkManager != null ? attribute.ExternalLinkManager.LinkData : null;

                // The link manager is rebuilt only for non-null link data that differs from the
                // current one; null new link data keeps whatever manager the attribute already
                // has.
                if (newLinkData != null && !newLinkData.Equals(currentLinkData))
                {
                    attribute.ExternalLinkManager = BuildExternalLinkManager(newLinkData);
                }

                IList<IAttributeDescriptor> propertyDescriptors = attributeDescriptor.GetPropertyDescriptors();
                // Shares this attribute's data getter, so property defaults and ranges are looked
                // up in the same set or parameter scope.
                PropertyValorizator valorizator = new PropertyValorizator(Context, rootValorizator) { PropertyDatasGetter = _attributeDatasGetter };
                IAttributeDescriptor property;
                int nbProperties = propertyDescriptors.Count;
                for (int i = 0; i < nbProperties; i++)
                {
                    property = propertyDescriptors[i];
                    // Properties flagged as not loaded are skipped unless the context asks to
                    // valorize with all properties.
                    if (!property.NotLoadedAttribute() || Context.ValorizeWithAllProperties)
                    {
                        Attribute existingProp = (Attribute)attribute.GetProperty(property.Id);
                        IDataType propDataType = property.GetDataType();
                        Attribute newProp = valorizator.Valorize(existingProp, property, propDataType);
                        // Same add-if-new rule as for attributes: an existing property is refilled
                        // in place and is not added again.
                        if (!(newProp == existingProp))
                        {
                            attribute.AddProperty(newProp);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
