/*
 * Builds or refreshes one property of an attribute, which is itself an Attribute instance, from
 * its descriptor and data type. Valorize reuses the given property or has the DataType create one,
 * copies the range-check flag, and brackets Fill with a push and pop of the property in the shared
 * context. Fill chooses the range and the default value, taking stored data first and then the
 * descriptor or data type as fallbacks. Fill reads Context.Attribute, so the caller must already
 * have pushed the owning attribute.
 */
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Valorizations.Attributes;

#pragma warning disable 1591

namespace ParametersManager.Valorizators
{
    /// <summary>
    /// The objects of this class provide tools to valorize the properties of an attribute
    /// </summary>
    internal sealed class PropertyValorizator : Valorizator
    {
        /// <summary>
        /// Stored data lookup keyed by attribute id and property id; when null, only descriptor and
        /// data type values are used.
        /// </summary>
        private IAttributeDatasGetter propertyDataGetter;

        public PropertyValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator) : base(myValorizationContext, rootValorizator) { }

        public IAttributeDatasGetter PropertyDatasGetter
        {
            set { propertyDataGetter = value; }
        }

        public Attribute Valorize(IAttributeDescriptor propertyDescriptor, IDataType dataType)
        {
            return Valorize(null, propertyDescriptor, dataType);
        }

        public Attribute Valorize(Attribute existingProperty, IAttributeDescriptor propertyDescriptor, IDataType dataType)
        {
            Attribute readProperty = null;

            if (propertyDescriptor != null)
            {
                if (existingProperty != null)
                {
                    readProperty = existingProperty;
                }
                else
                {
                    // A new property is created through the concrete DataType with the
                    // descriptor's id, false and the descriptor's value; dataType must be a
                    // DataType, otherwise the as-cast yields null and this call throws.
                    readProperty = (dataType as DataType).InstantiateAttribute(propertyDescriptor.Id, false, propertyDescriptor.GetValue());
                }
                // Set before Fill because Fill reads the flag from the property to decide whether
                // any range is looked up and applied.
                readProperty.RangeCheckRequired = propertyDescriptor.RangeCheckRequired();
                Context.PushProperty(propertyDescriptor);
    
                Fill(readProperty, propertyDescriptor, dataType);

                Context.PopProperty();
            }

            return readProperty;
        }

        private void Fill(Attribute property, IAttributeDescriptor propertyDescriptor, IDataType dataType)
        {
            if (property != null)
            {
                string defaultValue = null;
                string propertyRange = null;
                bool rangeCheckRequired = property.RangeCheckRequired;
                (propertyDescriptor as AttributeDescriptor).SetRootValorizator(rootValorizator);
                // Initialize runs before any stored range or value is applied.
                property.Initialize(propertyDescriptor);

                if (propertyDataGetter != null)
                {
                    // Both lookups use the id of the attribute on top of the context stack, so an
                    // empty attribute stack makes Peek throw.
                    defaultValue = propertyDataGetter.GetAttributePropertyDefaultValue(Context.Attribute.Id, property.Id);
                    propertyRange = propertyDataGetter.GetAttributePropertyRange(Context.Attribute.Id, property.Id);
                }

                // Range precedence is stored data, then the descriptor, then the given data type,
                // or the descriptor's own data type when none was given. For example, with the
                // getter returning null and the descriptor range null, a non-null dataType
                // supplies the range. When rangeCheckRequired is false, a stored range is fetched
                // but never applied.
                if (propertyRange == null && rangeCheckRequired)
                {
                    propertyRange = propertyDescriptor.GetRange();
                }

                if (propertyRange == null && rangeCheckRequired)
                {
                    if (dataType != null)
                    {
                        propertyRange = dataType.GetRange();
                    }
                    else
                    {
                        propertyRange = propertyDescriptor.GetDataType().GetRange();
                    }
                }

                // The range is updated before the default value is written below.
                if (propertyRange != null && rangeCheckRequired)
                {
                    property.UpdateRange(propertyRange);
                }

                // A stored default wins; otherwise the descriptor's value is used, and when both
                // are null the property keeps the value it already had.
                if (defaultValue == null)
                {
                    defaultValue = propertyDescriptor.GetValue();
                }

                if (defaultValue != null)
                {
                    property.ChangeFromString(null, defaultValue);
                }
            }
        } 

    }
}
