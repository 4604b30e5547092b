/*
 * Answers attribute lookups for the attributes of a parameter by going through the configuration
 * descriptor and the parameter currently held by the shared valorization context. Property
 * defaults, property ranges and data types come from the parameter descriptor found in that
 * configuration. Attribute defaults, ranges and external link data come from the configuration,
 * keyed by parameter id and attribute id. Unlike the set-level getter, it has no fallback to the
 * model's descriptors, so a null result is passed back to the caller as it is.
 */
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Valorizators
{
    using ParametersManager.Valorizations;

    /// <summary>
    /// Implements both getter interfaces, so the same instance can serve parameter lookups and
    /// attribute lookups.
    /// </summary>
    internal sealed class ParameterSetDatasGetter : IParameterSetDatasGetter, IAttributeDatasGetter
    {
        #region members

        /// <summary>
        /// Read at call time, so callers must have the configuration pushed and the parameter set
        /// on the context before any lookup.
        /// </summary>
        readonly Valorizator.IValorizationContext valorizationContext = null;

        #endregion
        #region constructor

        public ParameterSetDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            valorizationContext = myValorizationContext;
        }
        #endregion
        #region IParameterSetDatasGetter Members

        /// <summary>
        /// Here attributeId selects the attribute within the parameter descriptor, unlike the
        /// set-level getter, which uses the context's current attribute.
        /// </summary>
        public string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
        {
            string retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            // The parameter descriptor is found again by id on every call instead of being cached,
            // so it follows changes to the context's current parameter.
            IParameterDescriptor paramDescriptor = config.GetParameterDescriptor(valorizationContext.Parameter.Id);
            retVal = paramDescriptor.GetPropertyDefaultValue(attributeId, propertyId);
            return retVal;
        }

        public string GetAttributePropertyRange(string attributeId, string propertyId)
        {
            string retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            IParameterDescriptor paramDescriptor = config.GetParameterDescriptor(valorizationContext.Parameter.Id);
            retVal = paramDescriptor.GetPropertyRange(attributeId, propertyId);
            return retVal;
        }

        public IDataType GetDataType(string attributeId)
        {
            IDataType retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            IParameterDescriptor paramDescriptor = config.GetParameterDescriptor(valorizationContext.Parameter.Id);
            retVal = paramDescriptor.GetAttributeDataType(attributeId);
            return retVal;
        }

        public ExternalLinkData GetExternalLinkData(string attributeId)
        {
            ExternalLinkData retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            // Link data comes from the configuration, not from the parameter descriptor, keyed by
            // the pair of parameter id and attribute id.
            retVal = config.GetParameterAttributeExternalLinkData(valorizationContext.Parameter.Id, attributeId);
            return retVal;
        }

        // implements IAttributeDatasGetter Members

        public string GetAttributeDefaultValue( string attributeId)
        {
            string retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            // Defaults, and ranges below, for parameter attributes are looked up in the
            // configuration by the pair of parameter id and attribute id.
            retVal = config.GetParameterAttributeDefaultValue(valorizationContext.Parameter.Id, attributeId);
            return retVal;
        }

        public string GetAttributeRange( string attributeId)
        {
            string retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            retVal = config.GetParameterAttributeRange(valorizationContext.Parameter.Id, attributeId);
            return retVal;
        }

        #endregion
    }
}
