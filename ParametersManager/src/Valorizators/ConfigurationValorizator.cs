/*
 * Valorizes a configuration descriptor into a Configuration together with its whole subtree. While
 * the descriptor is pushed on the shared context, Fill first valorizes the sub-configurations,
 * registering each in the model and under its parent, then the parameters through a
 * ParameterValorizator bound to a parameter-set data getter, and finally the configuration's own
 * attributes through the inherited FillAttributes. Existing configurations, parameters and
 * attributes are reused and refilled instead of being replaced.
 */
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Valorizators
{
    using System.Collections.Generic;
    using Valorizations.Configurations;
    using Valorizations.Parameters;

    internal sealed class ConfigurationValorizator : AttributeSetValorizator
    {
        private readonly AttributeSetDatasGetter configurationAttributeDatasGetter;
        /// <summary>
        /// Reads the context's current configuration and parameter, so its answers only apply while
        /// Valorize has this configuration pushed.
        /// </summary>
        private readonly ParameterSetDatasGetter parameterAttributeDatasGetter;

        #region constructors 
        public ConfigurationValorizator(IValorizationContext myValorizationContext, Valorizator rootValorizator)
            : base( myValorizationContext, rootValorizator)
        {
            configurationAttributeDatasGetter = new AttributeSetDatasGetter(myValorizationContext);
            parameterAttributeDatasGetter = new ParameterSetDatasGetter(myValorizationContext);
        }

        #endregion
        #region implementation

        public Configuration Valorize(IConfigurationDescriptor configurationDescriptor)
        {
            return Valorize( null, configurationDescriptor);
        }
        /// <summary>
        /// Returns null for a null descriptor; otherwise the existing configuration, or a new one
        /// built from the descriptor and its id.
        /// </summary>
        public Configuration Valorize(Configuration existingConfiguration, IConfigurationDescriptor configurationDescriptor)
        {
            Configuration retVal = null;

            if (configurationDescriptor != null)
            {
                if (existingConfiguration != null)
                {
                    retVal = existingConfiguration;
                }
                else
                {
                    retVal = new Configuration( configurationDescriptor.Id, configurationDescriptor );
                }
                
                // Pushed before Fill and popped after it, so getters reading the context's
                // configuration see this one; nested calls for sub-configurations push and pop
                // their own, leaving this one current again before the parameters are filled.
                Context.PushConfiguration(configurationDescriptor);

                Fill(retVal, configurationDescriptor);
                Context.PopConfiguration();
            }

            return retVal;
        }

        private void Fill(Configuration configuration, IConfigurationDescriptor configurationDescriptor)
        {
            IList<IConfigurationDescriptor> subConfigDescriptors = configurationDescriptor.GetSubConfigurationDescriptors();
            // One child valorizator, sharing this context, handles every sub-configuration in
            // turn.
            ConfigurationValorizator configurationValorizator = new ConfigurationValorizator(Context, rootValorizator);
            IConfigurationDescriptor configDescriptor;

            int nbSubConfigurations = subConfigDescriptors.Count;
            for (int i = 0; i < nbSubConfigurations; i++)
            {
                configDescriptor = subConfigDescriptors[i];
                // Get Existing Configuration
                Configuration existingConfiguration = (Configuration)Context.Model.GetConfiguration(configDescriptor.Id);
                // Existing sub-configurations are looked up in the model by id, not under this
                // configuration.
                Configuration valorizedConfiguration = configurationValorizator.Valorize(existingConfiguration, configDescriptor);

                // Each valorized child is registered both in the model and under this parent, even
                // when it already existed.
                Context.Model.AddConfiguration(valorizedConfiguration);
                configuration.AddSubConfiguration(valorizedConfiguration);
            }


            IList<IParameterDescriptor> paramDescriptors = configurationDescriptor.GetParameterDescriptors();
            // With the parameter-set getter, parameter attribute defaults and ranges come from
            // this configuration's descriptor.
            ParameterValorizator paramValorizator = new ParameterValorizator( Context, rootValorizator) { ParameterDataGetter = parameterAttributeDatasGetter };
            int nbParams = paramDescriptors.Count;
            for (int i = 0; i < nbParams; i++)
            {
                IParameterDescriptor paramDescriptor = paramDescriptors[i];
                Parameter existingParameter = (Parameter)configuration.GetParameter(paramDescriptor.Id);
                Parameter newParam = paramValorizator.Valorize(existingParameter, paramDescriptor);


                // A reused parameter is already in the configuration; only newly created ones are
                // added.
                if (!(newParam == existingParameter))
                {
                    configuration.AddParameter(newParam);
                }
            }
            // Attributes come last, after the sub-configurations and parameters have been filled.
            base.FillAttributes(configurationDescriptor, configuration);
        }

        #endregion
    }
}
