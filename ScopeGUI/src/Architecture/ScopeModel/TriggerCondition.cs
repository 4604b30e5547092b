namespace ScopeGUI.Architecture.ScopeModel
{
    #region Using Directives

    using System;


    using global::ParametersManager.Valorizations.Attributes;
    using global::ParametersManager.Valorizations.Parameters;

    using Services;

    #endregion

    /// <summary>
    /// Modèle d'une condition
    /// </summary>
    public class TriggerCondition
    {
        #region Private Member Variables

        /// <summary>
        /// L'identifiant de la condition
        /// </summary>
        private readonly string id;

        /// <summary>
        /// Le parametre associé
        /// </summary>
        private readonly IParameter parameter;

        /// <summary>
        /// Flag d'activation
        /// </summary>
        private bool enabled;

        /// <summary>
        /// Type de liaison avec la condition suivante
        /// </summary>
        private EnumDataObject linkType;

        /// <summary>
        /// Variable représentant le Nom du periferique utilisé
        /// </summary>
        private string parameterDeviceName;

        /// <summary>
        /// Un attribut pour la condition
        /// </summary>
        private StringAttribute modelCondition;

        /// <summary>
        /// Un attribut pour le nom de device utilisé
        /// </summary>
        private StringAttribute modelParameterDeviceName;

        /// <summary>
        /// Un attribut pour le chemin du parametre
        /// </summary>
        private StringAttribute modelParameterPath;

        /// <summary>
        /// Un attribut pour se sélectioné
        /// </summary>
        private BooleanAttribute modelSelected;

        /// <summary>
        /// Un attribut pour le type
        /// </summary>
        private StringAttribute modelType;

        /// <summary>
        /// La première valeur
        /// </summary>
        private StringAttribute modelValue1;

        /// <summary>
        /// La deuxième valeur
        /// </summary>
        private StringAttribute modelValue2;

        /// <summary>
        /// La troisième valeur
        /// </summary>
        private StringAttribute modelValue3;

        /// <summary>
        /// La quatrième valeur
        /// </summary>
        private StringAttribute modelValue4;

        /// <summary>
        /// La cinquième valeur
        /// </summary>
        private StringAttribute modelValue5;

        /// <summary>
        /// Variable représentant le chemin du parametre
        /// </summary>
        private string parameterPath;

        /// <summary>
        /// Le parametre trigger à mettre a jouer dans la condition de branchement
        /// </summary>
        private TriggerParameterInfo triggerParameter;

        /// <summary>
        /// Variable représentant le type de trigger utilisé
        /// </summary>
        private EnumDataObject type;

        /// <summary>
        /// Variable représentant la valeur 1
        /// </summary>
        private string value1;

        /// <summary>
        /// Variable représentant la valeur 2
        /// </summary>
        private string value2;

        /// <summary>
        /// Variable représentant la valeur 3
        /// </summary>
        private string value3;

        /// <summary>
        /// Variable représentant la valeur 4
        /// </summary>
        private string value4;

        /// <summary>
        /// Variable représentant la valeur 5
        /// </summary>
        private string value5;

        /// <summary>
        /// Le service Manager
        /// </summary>
        private readonly ServiceManager serviceManager;

        private readonly ScopeType m_ScopeType;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructeur: crée un TriggerCondition
        /// </summary>
        /// <param name='parameter'>'Le parametre associé'</param>
        /// <param name="serviceManager">'Le service Manager'</param>
        /// <param name="scopeType"> Le type de trigger</param>
        public TriggerCondition(IParameter parameter, ServiceManager serviceManager, ScopeType scopeType)
        {
            // The parameter must not be null: its Id is read at once and LoadModel reads every
            // attribute from it.
            this.parameter = parameter;
            this.id = parameter.Id;
            this.serviceManager = serviceManager;
            m_ScopeType = scopeType;
            // LoadModel must run last, since it needs the service manager and scope type set
            // above.
            this.LoadModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant le type
        /// </summary>
        public EnumDataObject Type
        {
            get
            {
                return this.type;
            }

            set
            {
                // The backing field is set first, so the getter returns the new object even though
                // the store keeps only its Id; a null type is stored as an empty string.
                this.type = value;
                if (this.type != null)
                {
                    this.modelType.Value = this.type.Id;
                }
                else
                {
                    this.modelType.Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant le flag d'activation
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
                // Every setter writes through to its attribute in the parameter store, so a change
                // here is persisted with no separate save step.
                this.modelSelected.Value = this.enabled;
            }
        }

        /// <summary>
        /// Valeur indiquant si le trigger dans l'UI doit être indicé ou non
        /// </summary>
        public bool Linked
        {
            // Linked lives only in memory: it has no attribute and is not restored when the model
            // is reloaded.
            get;
            set;
        }

        /// <summary>
        /// Linktype
        /// </summary>
        public EnumDataObject LinkType
        {
            get
            {
                return this.linkType;
            }

            set
            {
                this.linkType = value;
                if (this.linkType != null)
                {
                    this.modelCondition.Value = this.linkType.Id;
                }
                else
                {
                    this.modelCondition.Value = string.Empty;
                }
            }
        }

        /// <summary>
        /// Accesseur lecture sur l'Id
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur le parameter path
        /// </summary>
        public string ParameterPath
        {
            get
            {
                return this.parameterPath;
            }

            set
            {
                // A null current path throws here; LoadModel reads it straight from the attribute,
                // so the attribute is expected to hold a string.
                if (!this.parameterPath.Equals(value))
                {
                    this.parameterPath = value;
                    this.modelParameterPath.Value = this.parameterPath;
                    if (string.IsNullOrEmpty(this.parameterPath))
                    {
                        // Setting an empty path clears the stored values, type, selection, device
                        // name and link, together with the matching in-memory fields.
                        this.ClearData();
                    }
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur le nom du device utilisé
        /// </summary>
        public string ParameterDeviceName
        {
            get
            {
                return this.parameterDeviceName;
            }

            set
            {
                // Same rule as ParameterPath: equal values are ignored, and an empty name clears
                // the stored attributes.
                if (!this.parameterDeviceName.Equals(value))
                {
                    this.parameterDeviceName = value;
                    this.modelParameterDeviceName.Value = this.parameterDeviceName;
                    if (string.IsNullOrEmpty(this.parameterDeviceName))
                    {
                        this.ClearData();
                    }
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant la valeur 1
        /// </summary>
        public string Value1
        {
            get
            {
                return this.value1;
            }

            set
            {
                // Null is stored as an empty string, so the getters never return null after a set.
                this.value1 = (value ?? "");
                this.modelValue1.Value = this.value1;
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant la valeur 2
        /// </summary>
        public string Value2
        {
            get
            {
                return this.value2;
            }

            set
            {
                this.value2 = (value ?? "");
                this.modelValue2.Value = this.value2;
            }
        }

        /// <summary>
        ///  Accesseur en lecture/écriture sur la Variable représentant la valeur 3
        /// </summary>
        public string Value3
        {
            get
            {
                return this.value3;
            }

            set
            {
                this.value3 = (value ?? "");
                this.modelValue3.Value = this.value3;
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant la valeur 4
        /// </summary>
        public string Value4
        {
            get
            {
                return this.value4;
            }

            set
            {
                this.value4 = (value ?? "");
                this.modelValue4.Value = this.value4;
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur la Variable représentant la valeur 5
        /// </summary>
        public string Value5
        {
            get
            {
                return this.value5;
            }

            set
            {
                this.value5 = (value ?? "");
                this.modelValue5.Value = this.value5;
            }
        }

        /// <summary>
        /// Variable representant le triggerParameter associé a la condition de trigger
        /// </summary>        
        public TriggerParameterInfo TriggerParameter
        {
            get
            {
                //Si l'un des attributes est null ou vide on retourne un trigger null
                if (string.IsNullOrEmpty(this.parameterDeviceName) || string.IsNullOrEmpty(this.parameterPath))
                {
                    return null;
                }

                if (this.triggerParameter != null)
                {
                    // The cached object is refreshed from the current fields on every read, so
                    // callers always see the latest type, levels, enabled flag and link; Value1 is
                    // the high level and Value2 the low level.
                    this.triggerParameter.Type = this.type;
                    this.triggerParameter.HighLevel = this.value1;
                    this.triggerParameter.LowLevel = this.value2;
                    this.triggerParameter.Enabled = this.enabled;
                    this.triggerParameter.ConditionLinkWithNext = this.linkType;

                    return this.triggerParameter;
                }

                return null;
            }

            set
            {
                this.triggerParameter = value;
                if (this.triggerParameter != null)
                {
                    // Only the in-memory fields are updated here, not the stored attributes;
                    // callers set ParameterPath and ParameterDeviceName first so that the store is
                    // written.
                    this.parameterDeviceName = this.triggerParameter.DeviceName;
                    this.parameterPath = this.triggerParameter.Path;
                }
            }
        }

        /// <summary>
        /// Variable representant LE NOM DE L'ID du parametre
        /// </summary>                
        public string ParameterId
        {
            get;
            set;
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Permet de charger les données concernant la condition
        /// </summary>
        private void LoadModel()
        {
            // This is checked only in debug builds; in release a null service manager fails on the
            // next line.
            System.Diagnostics.Debug.Assert(this.serviceManager != null);

            var scopeConfiguration = this.serviceManager.GetService<IScopeConfiguration>();

            //Recuperation du nom du device utilisé
            this.modelParameterDeviceName = (StringAttribute)this.parameter.GetAttribute(Constants.ParameterDeviceName);

            //Recuperation du parameter path
            this.modelParameterPath = (StringAttribute)this.parameter.GetAttribute(Constants.ParameterPath);

            this.parameterDeviceName = this.modelParameterDeviceName.Value;
            this.parameterPath = this.modelParameterPath.Value;

            // Get Selected
            this.modelSelected = (BooleanAttribute)this.parameter.GetAttribute(Constants.Selected);
            this.enabled = this.modelSelected.Value;

            // Get Type
            this.modelType = (StringAttribute)this.parameter.GetAttribute(Constants.Type);
            var strType = this.modelType.AsString();

            // An empty stored type takes the first entry of the list. An Id that matches no entry
            // leaves the type null.
            foreach (EnumDataObject item in scopeConfiguration.FmkTriggerConditionTypeList)
            {
                if (string.IsNullOrEmpty(strType))
                {
                    this.type = item;
                    break;
                }

                if (item.Id.Equals(strType))
                {
                    this.type = item;
                    break;
                }
            }

            // Get link With Next Condition
            this.modelCondition = (StringAttribute)this.parameter.GetAttribute(Constants.LinkWithNextCondition);

            // The link type follows the same rule: empty takes the first entry, and an unknown Id
            // leaves it null.
            foreach (EnumDataObject item in scopeConfiguration.FmkTriggerMultiConditionLinksList)
            {
                if (string.IsNullOrEmpty(this.modelCondition.Value))
                {
                    this.linkType = item;
                    break;
                }

                if (item.Id.Equals(this.modelCondition.Value))
                {
                    this.linkType = item;
                    break;
                }
            }

            // Get Value 1
            this.modelValue1 = (StringAttribute)this.parameter.GetAttribute(Constants.Value1);
            this.value1 = this.modelValue1.Value;

            // Get Value 2
            this.modelValue2 = (StringAttribute)this.parameter.GetAttribute(Constants.Value2);
            this.value2 = this.modelValue2.Value;

            // Get Value 3
            this.modelValue3 = (StringAttribute)this.parameter.GetAttribute(Constants.Value3);
            this.value3 = this.modelValue3.Value;

            // Get Value 4
            this.modelValue4 = (StringAttribute)this.parameter.GetAttribute(Constants.Value4);
            this.value4 = this.modelValue4.Value;

            // Get Value 5
            this.modelValue5 = (StringAttribute)this.parameter.GetAttribute(Constants.Value5);
            this.value5 = this.modelValue5.Value;

            // A trigger parameter is resolved only when both the path and the device name are set;
            // otherwise the getter returns null.
            if (!string.IsNullOrEmpty(this.parameterPath) && !string.IsNullOrEmpty(this.parameterDeviceName))
            {
                //Recupération de DeviceManagerService
                var deviceParameterService = this.serviceManager.GetService<IDeviceParameterService>();

                //Recuperation du triggerparameter
                var trigParameterinfo = deviceParameterService.RootDeviceModel.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(m_ScopeType,
                                                                                                                       this.parameterDeviceName,
                                                                                                                       this.parameterPath);

                //Creation du trigger parameter va contenir les valeurs de limite
                //High, Low, Ouverture, condition de liaison
                if (trigParameterinfo != null)
                {
                    this.triggerParameter = CopyWithThisCondition(trigParameterinfo);
                }
            }
        }

        /// <summary>
        /// A new object is built, not the device-model instance, so the levels and link set here do
        /// not change the shared device model.
        /// </summary>
        private TriggerParameterInfo CopyWithThisCondition(TriggerParameterInfo trigParameterinfo)
        {
            return new TriggerParameterInfo(trigParameterinfo.Id,
                                            trigParameterinfo.Parameter,
                                            trigParameterinfo.ScopeMapping)
                       {
                           Type = this.type,
                           HighLevel = this.value1,
                           LowLevel = this.value2,
                           Enabled = this.enabled,
                           DeviceName = trigParameterinfo.DeviceName,
                           Tooltip = trigParameterinfo.Tooltip,
                           ConditionLinkWithNext = this.linkType
                       };
        }

        /// <summary>
        /// Efface les données reliées
        /// </summary>
        private void ClearData()
        {
            // Values 3 to 5 are not cleared here.
            this.modelValue2.Value = string.Empty;
            this.modelValue1.Value = string.Empty;
            this.modelType.Value = string.Empty;
            this.modelSelected.Value = false;
            this.modelParameterDeviceName.Value = string.Empty;
            this.modelParameterPath.Value = string.Empty;
            this.modelCondition.Value = string.Empty;
            this.value2 = string.Empty;
            this.value1 = string.Empty;
            this.type = null;
            this.enabled = false;
            this.parameterDeviceName = string.Empty;
            this.parameterPath = string.Empty;
            this.linkType = null;
        }

        /// <summary>
        /// Permet de recharger une liste de parameter
        /// </summary>
        /// <param name="scopeType">Le type de scope</param>
        /// <param name="servicesManager">Le service Manager</param>
        internal void ReloadParameterList(ScopeType scopeType, ServiceManager servicesManager)
        {
            var deviceParameterService = servicesManager.GetService<IDeviceParameterService>();

            // This rebuilds the copy from the device-model instance, and can set it to null
            // when the path or device is empty or not found.
            var trigParameterinfo = deviceParameterService.RootDeviceModel.GetParameterInfoFromDeviceModel<TriggerParameterInfo>(scopeType,
                                                                                                                  this.parameterDeviceName,
                                                                                                                  this.parameterPath);
            this.triggerParameter = trigParameterinfo == null ? null : CopyWithThisCondition(trigParameterinfo);
        }

        #endregion
    }
}
