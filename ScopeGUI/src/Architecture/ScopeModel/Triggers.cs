namespace ScopeGUI.Architecture.ScopeModel
{
    #region Using Directives

    using System.Collections.Generic;


    using global::ParametersManager.Architecture;
    using global::ParametersManager.Valorizations.Attributes;
    using global::ParametersManager.Valorizations.Configurations;
    using global::ParametersManager.Valorizations.Model;

    using Services;

    #endregion

    /// <summary>
    /// Triggers Scope Model
    /// Tous les types des déclenchements  : standard ou expert
    /// </summary>
    public class Triggers
    {
        #region Member Variables

        /// <summary>
        /// Le device parameter service
        /// </summary>
        private readonly IDeviceParameterService iDeviceParameterService;

        /// <summary>
        /// L'objet parametres pour le scope
        /// </summary>
        private readonly IParametersManagerPort scopeParameter;

        /// <summary>
        /// Le type de scope
        /// </summary>
        private readonly ScopeType scopeType;

        /// <summary>
        /// l'attribut de l'expert trigger
        /// </summary>
        private StandardExpertTrigger expertTrigger;

        /// <summary>
        /// Le model pour l'affichage
        /// </summary>
        private StringAttribute modelSelectedDisplay;

        /// <summary>
        /// Le type de l'dsiaplay pour standart ou expert
        /// </summary>
        private TriggerType selectedDisplay;

        /// <summary>
        /// l'attribut du standardTrigger
        /// </summary>
        private StandardExpertTrigger standardTrigger;

        /// <summary>
        /// Le Service Manager
        /// </summary>
        private ServiceManager serviceManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructeur: crée un Scope de type Standard ou Expert selon la configuration
        /// </summary>
        /// <param name="scopeType">Le type de scope</param>
        /// <param name="scopeParameter">L'objet parametres pour le scope</param>
        /// <param name="serviceManager">Le service manager</param>
        public Triggers(ScopeType scopeType, IParametersManagerPort scopeParameter, ServiceManager serviceManager)
        {
            this.scopeType = scopeType;
            this.scopeParameter = scopeParameter;
            this.serviceManager = serviceManager;

            this.iDeviceParameterService = serviceManager.GetService<IDeviceParameterService>();

            this.LoadModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Accesseur lecture sur le activeTrigger
        /// </summary>
        public StandardExpertTrigger ActiveTrigger
        {
            get
            {
                // Any value other than Expert selects the standard trigger set.
                return this.selectedDisplay == TriggerType.Expert ? this.expertTrigger : this.standardTrigger;
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur le selectedDisplay
        /// </summary>
        public TriggerType SelectedDisplay
        {
            get
            {
                return this.selectedDisplay;
            }

            set
            {
                if (!this.selectedDisplay.Equals(value))
                {
                    this.selectedDisplay = value;
                    this.modelSelectedDisplay.Value = this.selectedDisplay.ToString();
                }
            }
        }

        /// <summary>
        /// Accesseur lecture sur le expertTrigger
        /// </summary>
        public StandardExpertTrigger Expert
        {
            get
            {
                return this.expertTrigger;
            }
        }

        /// <summary>
        /// Accesseur lecture sur le standardTrigger
        /// </summary>
        public StandardExpertTrigger Standard
        {
            get
            {
                return this.standardTrigger;
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Permet de charger les données pour le trigger
        /// </summary>
        private void LoadModel()
        {
            // Recuperation du model ExtraDataPM
            var scopeTriggersModel = this.scopeParameter.GetModel(Constants.ScopeModelName);
            if (scopeTriggersModel == null)
            {
                // Returning early leaves both trigger sets and the display model null, so
                // ActiveTrigger and the later methods fail.
                return;
            }

            // Recupération de la config ScopeConfig
            IConfiguration scopeConfig = scopeTriggersModel.GetConfiguration(Constants.ScopeConfig);
            if (scopeConfig == null)
            {
                return;
            }

            // Recupération de la config du type du scope
            var scopeTypeConfig = scopeTriggersModel.GetConfiguration(this.scopeType.ToString());

            IConfiguration scopeTriggerConfig;
            // Slow and fast differ only in the sub-configuration key; every non-slow type, None
            // included, reads the fast key.
            if (this.scopeType == ScopeType.SlowScope)
            {
                scopeTriggerConfig = scopeTypeConfig.GetSubConfiguration(Constants.SlowTriggers);
                if (scopeTriggerConfig == null)
                {
                    return;
                }

                // Expert Trigger
                this.expertTrigger = new StandardExpertTrigger(
                    this.scopeType, Constants.Expert, scopeTriggerConfig, this.serviceManager);

                // Standard Trigger
                this.standardTrigger = new StandardExpertTrigger(
                    this.scopeType, Constants.Standard, scopeTriggerConfig, this.serviceManager);
            }
            else
            {
                scopeTriggerConfig = scopeTypeConfig.GetSubConfiguration(Constants.FastTriggers);
                if (scopeTriggerConfig == null)
                {
                    return;
                }

                // Expert Trigger
                this.expertTrigger = new StandardExpertTrigger(
                   this.scopeType, Constants.Expert, scopeTriggerConfig, this.serviceManager);

                // Standard Trigger
                this.standardTrigger = new StandardExpertTrigger(
                    this.scopeType, Constants.Standard, scopeTriggerConfig, this.serviceManager);
            }

            // Set selected Display
            this.modelSelectedDisplay = (StringAttribute)scopeTriggerConfig.GetAttribute(Constants.SelectedDisplay);
            var selectedTypeStr = this.modelSelectedDisplay.Value;
            // Any stored value other than the Expert string, including an empty one, shows the
            // standard display.
            this.selectedDisplay = selectedTypeStr.Equals(Constants.Expert) ? TriggerType.Expert : TriggerType.Standard;
        }

        /// <summary>
        /// Retourne la liste des trigger parameter
        /// </summary>
        /// <returns>Liste de de ParameterInfo</returns>
        internal List<ParameterInfo> GetSelectedParameterList()
        {
            List<ParameterInfo> parameterInfos = new List<ParameterInfo>();

            // Only the first trigger of the active set is read; empty conditions are skipped, and
            // the list can still contain nulls when no trigger parameter was resolved.
            foreach (TriggerCondition condition in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if ((string.IsNullOrEmpty(condition.ParameterDeviceName)) || (string.IsNullOrEmpty(condition.ParameterPath)))
                {
                    continue;
                }

                parameterInfos.Add(condition.TriggerParameter);
            }

            return parameterInfos;
        }

        /// <summary>
        /// Retourne la liste des trigger Start, Stop parameter
        /// </summary>
        /// <returns>Liste de de ParameterInfo</returns>
        internal List<ParameterInfo> GetSelectedStartStopParameterList()
        {
            var parameterInfos = new List<ParameterInfo>();

            foreach (TriggerCondition condition in this.ActiveTrigger.TriggerList[0].Conditions)
            {
                if ((string.IsNullOrEmpty(condition.ParameterDeviceName)) || (string.IsNullOrEmpty(condition.ParameterPath)))
                {
                    continue;
                }

                parameterInfos.Add(condition.TriggerParameter);
            }

            // Start and stop come from the first two triggers, so the active set must hold at
            // least two.
            foreach (TriggerCondition condition in this.ActiveTrigger.TriggerList[1].Conditions)
            {
                if ((string.IsNullOrEmpty(condition.ParameterDeviceName)) || (string.IsNullOrEmpty(condition.ParameterPath)))
                {
                    continue;
                }

                parameterInfos.Add(condition.TriggerParameter);
            }

            return parameterInfos;
        }

        /// <summary>
        /// Permet de recharger une liste de parameters
        /// </summary>
        /// <param name="scopeType">Le type de scope</param>
        internal void ReloadParameterList(ScopeType scopeType)
        {
            // Standard Trigger
            foreach (TriggerData trigger in this.standardTrigger.TriggerList)
            {
                foreach (var triggerCondition in trigger.Conditions)
                {
                    // Both sets are reloaded whichever one is displayed, so switching display does
                    // not need its own reload.
                    triggerCondition.ReloadParameterList(scopeType, this.serviceManager);
                }
            }

            // Expert Trigger
            foreach (var trigger in this.expertTrigger.TriggerList)
            {
                foreach (var triggerCondition in trigger.Conditions)
                {
                    triggerCondition.ReloadParameterList(scopeType, this.serviceManager);
                }
            }
        }

        #endregion
    }
}
