/*
 * Holds the sampling rate, duration and preset name for one scope type. They are read once from
 * the parameter model when the object is built, and each is written back to its model attribute
 * when its property is set to a new value. No handlers are attached to the model attributes, so
 * changes made in the model afterwards are not reflected in these properties.
 */
using GUIManager;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class SamplingData
    {
        private double duration;
        private ParametersManager.Valorizations.Attributes.DoubleAttribute modelDuration;
        private ParametersManager.Valorizations.Attributes.StringAttribute modelPreset;
        private ParametersManager.Valorizations.Attributes.DoubleAttribute modelRate;
        private readonly IParametersManagerPort scopeParameter;
        private string preset;
        private readonly ScopeType scopeType;
        private double rate;

        public SamplingData(ScopeType scopeType, IParametersManagerPort scopeParameter)
        {
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            LoadModel();
        }

        public double Duration
        {
            get { return duration; }
            set
            {
                // Setting the value it already holds does nothing, so the model is not told about
                // changes that did not happen. Otherwise ChangeFrom receives this instance
                // together with the new value.
                if (duration != value)
                {
                    duration = value;
                    modelDuration.ChangeFrom(this, duration);
                }
            }
        }

        public double Rate
        {
            get { return rate; }
            set
            {
                if (rate != value)
                {
                    rate = value;
                    modelRate.ChangeFrom(this, rate);
                }
            }
        }

        public string PresetRate
        {
            get { return preset; }
            set
            {
                if (preset != value)
                {
                    preset = value;
                    modelPreset.ChangeFrom(this, preset);
                }
            }
        }

        /// <summary>
        /// Looks up the model, then the configuration named after scopeType, then its Sampling
        /// parameter and its three attributes. The values are copied straight into the backing
        /// fields, bypassing the setters, so nothing is pushed back to the model while loading.
        /// </summary>
        private void LoadModel()
        {
            var scopeModel = scopeParameter.GetModel("ExtraDataPM");
            // If the model or the ScopeConfig configuration is missing, loading stops early. The
            // attribute references stay null, and the cached values stay at 0 or null.
            if (scopeModel == null)
                return;
            var configurationConfig = scopeModel.GetConfiguration("ScopeConfig");
            if (configurationConfig == null)

                return;
            // ScopeConfig is only tested for presence. The sampling attributes come from the
            // configuration whose name is the text of scopeType.
            var modelConfig = scopeModel.GetConfiguration(scopeType.ToString());
            IParameter samplingParameter = modelConfig.GetParameter("Sampling");
            modelRate = (ParametersManager.Valorizations.Attributes.DoubleAttribute)samplingParameter.GetAttribute("SelectedRate");
            modelDuration = (ParametersManager.Valorizations.Attributes.DoubleAttribute)samplingParameter.GetAttribute("SelectedDuration");
            modelPreset = (ParametersManager.Valorizations.Attributes.StringAttribute)samplingParameter.GetAttribute("SelectedPresetRate");
            rate = modelRate.Value;
            duration = modelDuration.Value;
            preset = modelPreset.Value;
        }
    }
}
