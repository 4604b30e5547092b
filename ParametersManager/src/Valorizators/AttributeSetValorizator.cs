/*
 * Supplies the shared attribute step for valorizators of attribute sets. FillAttributes visits
 * each attribute descriptor of the set descriptor, valorizes it with one AttributeValorizator
 * bound to a set-level data getter, and adds only the attributes that were newly instantiated.
 */
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Valorizators
{
    internal class AttributeSetValorizator : Valorizator
    {
        #region members

        /// <summary>
        /// Built once per valorizator from the same context, so every attribute filled here reads
        /// its set-level values through it.
        /// </summary>
        readonly AttributeSetDatasGetter setAttributeDatasGetter = null;
        #endregion

        #region constructor

        protected AttributeSetValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
            this.setAttributeDatasGetter = new AttributeSetDatasGetter(myValorizationContext);
        }
        #endregion

        #region implementation
        protected void FillAttributes(IAttributeSetDescriptor setDescriptor, AttributeSet set)
        {
            var attributeDescriptors = setDescriptor.GetAttributeDescriptors();
            // One valorizator serves every attribute; its getter lets set-level default values and
            // ranges take precedence over the descriptor's.
            AttributeValorizator valorizator =
                new AttributeValorizator(Context, rootValorizator) { AttributeDatasGetter = setAttributeDatasGetter };
            IExtendedAttributeDescriptor attributeDescriptor;
            foreach (var kvp in attributeDescriptors)
            {
                attributeDescriptor = kvp.Key;
                // A null result means the attribute is not in the set yet, and Valorize will
                // instantiate it.
                var existingAttribute = (Attribute)set.GetAttribute(attributeDescriptor.Id);
                var newAttribute = valorizator.Valorize(existingAttribute, attributeDescriptor, kvp.Value);
                // Valorize hands back the existing attribute, refilled in place, whenever one was
                // found, so only new attributes need adding.
                if (!(newAttribute == existingAttribute))
                {
                    set.AddAttribute(newAttribute);
                }
            }
        }
        #endregion
    }
}
