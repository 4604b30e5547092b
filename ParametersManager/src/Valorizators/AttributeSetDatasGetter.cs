/*
 * Answers per-attribute lookups for an attribute set by reading the set descriptor that the shared
 * valorization context holds at the moment of each call, so one instance can serve several sets as
 * the context changes. Plain lookups (default value, range, data type, external link data) go
 * straight to that set descriptor. Property lookups try the set first and fall back to the model's
 * descriptor for the attribute when the set gives null.
 */
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Valorizators
{
    using System;

    internal sealed class AttributeSetDatasGetter : IAttributeDatasGetter
    {
        #region members

        /// <summary>
        /// Held by reference, so pushes and pops made on the context by the valorizators are seen
        /// by every lookup here.
        /// </summary>
        private readonly Valorizator.IValorizationContext valorizationContext;

        #endregion
        #region constructor
        public AttributeSetDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            valorizationContext = myValorizationContext;
        }
        #endregion
        #region IAttributeDatasGetter Members

        /// <summary>
        /// Reads the set again on every call instead of caching it, so the answer follows the
        /// context's current set.
        /// </summary>
        public string GetAttributeDefaultValue(String attributeId)
        {
            string retVal = null;
            IAttributeSetDescriptor set = valorizationContext.Set;
            retVal = set.GetAttributeDefaultValue(attributeId);
            return retVal;
        }

        public string GetAttributeRange(String attributeId)
        {
            string retVal = null;
            IAttributeSetDescriptor set = valorizationContext.Set;
            retVal = set.GetAttributeRange(attributeId);
            return retVal;
        }

        public IDataType GetDataType(String attributeId)
        {
            IDataType retVal = null;
            IAttributeSetDescriptor set = valorizationContext.Set;
            retVal = set.GetAttributeDataType(attributeId);
            return retVal;
        }

        public ExternalLinkData GetExternalLinkData(string attributeId)
        {
            ExternalLinkData retVal = null;
            IAttributeSetDescriptor set = valorizationContext.Set;
            retVal = set.GetAttributeExternalLinkData(attributeId);
            return retVal;
        }

        /// <summary>
        /// The attribute is taken from the context's current attribute, not from attributeId, so
        /// callers must have pushed the attribute on the context before asking.
        /// </summary>
        public string GetAttributePropertyDefaultValue(String attributeId, string propertyId)
        {
            string retVal = null;

            IAttributeSetDescriptor set = valorizationContext.Set;
            retVal = set.GetPropertyDefaultValue(valorizationContext.Attribute.Id, propertyId);
            // Null from the set means there is no set-level value, so the model-wide descriptor of
            // the same attribute supplies it; that value may itself be null.
            if (retVal == null)
            {
                IModelDescriptor model = valorizationContext.Model.GetDescriptor();
                IExtendedAttributeDescriptor attDesc = model.GetAttributeDescriptor(valorizationContext.Attribute.Id);
                retVal = attDesc.GetPropertyDefaultValue(propertyId);
            }
            return retVal;
        }

        public string GetAttributePropertyRange(string attributeId, string propertyId)
        {
            string retVal = null;

            IAttributeSetDescriptor set = valorizationContext.Set;
            // Same two-level lookup as for the default value: the set first, then the model's
            // attribute descriptor.
            retVal = set.GetPropertyRange(valorizationContext.Attribute.Id, propertyId);
            if (retVal == null)
            {
                IModelDescriptor model = valorizationContext.Model.GetDescriptor();
                IExtendedAttributeDescriptor attDesc = model.GetAttributeDescriptor(valorizationContext.Attribute.Id);
                retVal = attDesc.GetPropertyRange(propertyId);
            }

            return retVal;
        }

        #endregion
    }
}
