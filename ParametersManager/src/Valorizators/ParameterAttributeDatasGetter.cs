/*
 * Supplies attribute data for the parameter that the valorization context is currently on. Default
 * values come first from the context's configuration descriptor and then from the model's own
 * parameter descriptor. Every method takes the parameter id from the context's Parameter, and
 * property defaults also take the attribute id from its Attribute, so these must be set before a
 * call. The context is stored once in the constructor and never replaced.
 */
using System;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizators
{

    internal sealed partial class ParameterAttributeDatasGetter : IParameterSetDatasGetter, IAttributeDatasGetter
    {
        #region members

        /// <summary>
        /// Read on every call rather than copied, so each call sees the context's current
        /// parameter, attribute and configuration.
        /// </summary>
        readonly Valorizator.IValorizationContext valorizationContext = null;

        #endregion

        #region constructor

        /// <summary>
        /// Every method dereferences the context without a check, so it must not be null.
        /// </summary>
        public ParameterAttributeDatasGetter(Valorizator.IValorizationContext myValorizationContext)
        {
            valorizationContext = myValorizationContext;
        }
        #endregion
        #region IAttributeDatasGetter Members

        /// <summary>
        /// Falls back to the model's parameter descriptor when the configuration gives no default.
        /// </summary>
        String IAttributeDatasGetter.GetAttributeDefaultValue(String attributeId)
        {
            string retVal;
            IConfigurationDescriptor config = valorizationContext.Configuration;
            // Only null triggers the fallback below; any other value, even an empty string, is
            // returned as it is.
            retVal = config.GetParameterAttributeDefaultValue(valorizationContext.Parameter.Id, attributeId);
            if (retVal == null)
            {
                IModelDescriptor model = valorizationContext.Model.GetDescriptor();
                // The model-level descriptor is the fallback, so a default set by the
                // configuration overrides it, but only for this configuration.
                IParameterDescriptor prmDesc = model.GetParameterDescriptor(valorizationContext.Parameter.Id);
                retVal = prmDesc.GetAttributeDefaultValue(attributeId);
            }
            return retVal;
        }

        /// <summary>
        /// Always null, so callers must take the data type from the descriptor instead.
        /// </summary>
        IDataType IAttributeDatasGetter.GetDataType(String attributeId)
        {
            return null;
        }

        public Descriptors.RemoteAccess.ExternalLinkData GetExternalLinkData(string attributeId)
        {
            Descriptors.RemoteAccess.ExternalLinkData retVal = null;

            IConfigurationDescriptor config = valorizationContext.Configuration;
            // Requires a concrete ConfigurationDescriptor, or the cast throws.
            Descriptors.Configurations.ConfigurationDescriptor confDesc = (Descriptors.Configurations.ConfigurationDescriptor)config;
            // The parameter id comes from the context, and only attributeId comes from the caller.
            retVal = confDesc.GetParameterAttributeExternalLinkData(valorizationContext.Parameter.Id, attributeId);
            return retVal;
        }

        /// <summary>
        /// Uses the context's current attribute rather than attributeId, and reads only from the
        /// model descriptor.
        /// </summary>
        public string GetAttributePropertyDefaultValue(String attributeId, string propertyId)
        {
            string retVal = null;

            IModelDescriptor model = valorizationContext.Model.GetDescriptor();
            IParameterDescriptor paramDescriptor = model.GetParameterDescriptor(valorizationContext.Parameter.Id);
            retVal = paramDescriptor.GetPropertyDefaultValue(valorizationContext.Attribute.Id, propertyId);
            return retVal;
        }

        #endregion
    }
}
