/*
 * Base for parameter services that look up device parameters by CANopen index and sub-index. On
 * the first execution it walks every model and root configuration of the owner's parameters
 * manager, recursing through sub-configurations. It indexes each parameter carrying both COIndex
 * and COSubIndex attributes. Subclasses implement InternalDoExecute against that index, and each
 * indexed parameter's Value change raises the owner's parameter change event.
 */
using ArchitectureLayer.Services;

using Tools.Collection;

using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Architecture;

using RENLAVO.SysDev.Architecture;

namespace DefaultServiceCANopen
{
    public abstract class ParametersIndex : SynchronousService
    {
        /// <summary>
        /// Keyed by index, then sub-index; built lazily, so it is null until the first DoExecute.
        /// </summary>
        protected DoubleDictionnary<uint, uint, IParameter> indexDictionary;

        private bool firstExecution;
        protected DeviceBrick deviceOwner;

        protected ParametersIndex(string serviceId, IServiceOwner serviceOwner)
            :   base(serviceId, serviceOwner)
	    {
            this.firstExecution = true;
            this.deviceOwner = (DeviceBrick)serviceOwner;
	    }

        private void BuildDictionary()
        {
            this.indexDictionary = new DoubleDictionnary<uint, uint, IParameter>();

            IParametersManagerPort parametersManager = this.deviceOwner.ParametersManager;
            foreach (IModel model in parametersManager.GetModels())
            {
                foreach (IConfiguration root in model.GetRootConfigurations())
                {
                    this.BuildDictionary(root);
                }
            }
        }

        private void BuildDictionary(IConfiguration config)
        {
            uint index;
            uint subIndex;

            foreach (IParameter parameter in config.GetParameters())
            {
                IAttribute coIndexAttribute = parameter.GetAttribute("COIndex");

                if (coIndexAttribute != null)
                {
                    IAttribute coSubIndexAttribute = parameter.GetAttribute("COSubIndex");

                    if (coSubIndexAttribute != null)
                    {
                        IAttribute valueAttribute = parameter.GetAttribute("Value");
                        // The handler is attached before the duplicate check, so a parameter whose
                        // keys are already taken is still watched but cannot be reached by lookup.
                        valueAttribute.ValueChanged += new IAttributeValueChangedHandler(OnAttributeChanged);

                        // Both attributes must hold decimal text, such as "4096" and "1";
                        // uint.Parse throws on forms like "0x1000" or "-1".
                        index = uint.Parse(coIndexAttribute.AsString());
                        subIndex = uint.Parse(coSubIndexAttribute.AsString());

                        // When two parameters share a key, the first one met in traversal order is
                        // kept.
                        if (!this.indexDictionary.ContainsKeys(index, subIndex))
                        {
                            this.indexDictionary.Add(index, subIndex, parameter);
                        }
                    }
                }
            }

            foreach (IConfiguration subConfiguration in config.GetSubConfigurations())
            {
                this.BuildDictionary(subConfiguration);
            }
        }

        private void OnAttributeChanged(object sender, IAttribute attribute)
        {
            // The event carries an empty string, so listeners learn only that some parameter
            // changed, not which.
            kernel.ServicesManager.NotifyEvent(DeviceBrick.PARAMETER_CHANGE_EVENT_NAME, "");
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            if (this.firstExecution)
            {
                this.BuildDictionary();
                this.firstExecution = false;
            }

            return this.InternalDoExecute(arguments);
        }

        protected abstract object[] InternalDoExecute(params object[] arguments);
    }
}
