namespace ScopeGUI.Architecture.ScopeModel
{
    #region Using Directives

    using System;
    using System.Collections.Generic;

    using global::ParametersManager.Valorizations.Attributes;
    using global::ParametersManager.Valorizations.Configurations;

    using Services;

    #endregion

    /// <summary>
    /// Modèle d'un déclenchement
    /// </summary>
    public class TriggerData
    {
        #region Member Variables

        /// <summary>
        /// La configuration pour le trigger
        /// </summary>
        private readonly IConfiguration triggerConfiguration;

        /// <summary>
        /// Le delay
        /// </summary>
        private double delay;

        /// <summary>
        /// Le delay du model
        /// </summary>
        private DoubleAttribute modelDelay;

        /// <summary>
        /// Le filter du model
        /// </summary>
        private DoubleAttribute modelFilter;

        /// <summary>
        /// Le conditions
        /// </summary>
        private readonly List<TriggerCondition> conditions = new List<TriggerCondition>();

        /// <summary>
        /// L'Id de la configuration du trigger
        /// </summary>
        private readonly string triggerId;

        /// <summary>
        /// Le Service Manager
        /// </summary>
        private readonly ServiceManager serviceManager;

        private readonly ScopeType scopeType;

        private double filter;
        #endregion

        #region Constructors

        /// <summary>
        /// Constructeur: crée un déclenchement
        /// </summary>
        /// <param name='triggerConfiguration'> La configuration pour le trigger </param>
        /// <param name="serviceManager">'Le service Manager'</param>
        /// <param name="scopeType"> Le type de trigger</param>
        public TriggerData(IConfiguration triggerConfiguration, ServiceManager serviceManager, ScopeType scopeType)
        {
            this.triggerConfiguration = triggerConfiguration;
            this.triggerId = triggerConfiguration.Id;
            this.serviceManager = serviceManager;
            this.scopeType = scopeType;
            // LoadModel needs the configuration, service manager and scope type already set.
            this.LoadModel();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Accesseur en lecture/écriture sur le delays
        /// </summary>
        public double Delay
        {
            get
            {
                return this.delay;
            }

            set
            {
                // Writes the attribute only when the value changes; an exact double comparison is
                // enough, since only stored values are compared.
                if (this.delay != value)
                {
                    this.delay = value;
                    this.modelDelay.Value = this.delay;
                }
            }
        }

        /// <summary>
        /// Accesseur en lecture/écriture sur le filter de la config
        /// </summary>
        public double Filter
        {
            get
            {
                return this.filter;
            }

            set
            {
                if (this.filter != value)
                {
                    this.filter = value;
                    this.modelFilter.Value = this.filter;
                }
            }
        }

        /// <summary>
        /// Accesseur lecture sur les conditions
        /// </summary>
        public List<TriggerCondition> Conditions
        {
            get
            {
                return this.conditions;
            }
        }

        /// <summary>
        /// Accesseur lecture sur le triggerId
        /// </summary>
        public string TriggerId
        {
            get
            {
                return this.triggerId;
            }
        }

        #endregion

        #region Methodes

        /// <summary>
        /// Permet de charger les données
        /// </summary>
        private void LoadModel()
        {
            // Delay
            this.modelDelay = (DoubleAttribute)this.triggerConfiguration.GetAttribute(Constants.SelectedDelay);
            this.delay = this.modelDelay.Value;

            // Filter
            this.modelFilter = this.triggerConfiguration.GetAttribute(Constants.SelectedFilter) as DoubleAttribute;
            // A missing or non-double filter attribute fails in debug builds only; in release it
            // fails on the next line.
            System.Diagnostics.Debug.Assert(this.modelFilter != null);

            this.filter = this.modelFilter.Value;

            // One condition per stored parameter, in store order; the list is never resized
            // afterwards, and empty slots mark free conditions.
            foreach (var iParameter in this.triggerConfiguration.GetParameters())
            {
                var condition = new TriggerCondition(iParameter, this.serviceManager, this.scopeType);
                this.conditions.Add(condition);
            }
        }

        /// <summary>
        /// Methode qui permet d'ajouter un parameter
        /// </summary>
        /// <param name="parameterInfo">Le parametre à ajouter</param>
        /// <returns>True si le parameter a ete ajouté correctement</returns>
        internal bool AddParameter(TriggerParameterInfo parameterInfo)
        {
            int index = 0;

            foreach (var condition in this.conditions)
            {
                if ((string.IsNullOrEmpty(condition.ParameterDeviceName))
                    && (string.IsNullOrEmpty(condition.ParameterPath)))
                {
                  
                    // The path is written before the device name. Both are non-empty here, so the
                    // clearing in their setters does not run.
                    condition.ParameterPath = parameterInfo.Path;
                    condition.Enabled = parameterInfo.Enabled;
                    condition.Linked = false;
                    condition.Type = parameterInfo.Type;
                    condition.Value1 = parameterInfo.HighLevel;
                    condition.Value2 = parameterInfo.LowLevel;
                    condition.ParameterDeviceName = parameterInfo.DeviceName;
                    condition.ParameterId = parameterInfo.Id;
                    condition.LinkType = parameterInfo.ConditionLinkWithNext;
                    
                    // This comes after the path and device-name setters, which skip their clearing
                    // branch, and makes the passed object the one the getter will refresh.
                    condition.TriggerParameter = parameterInfo;

                    if (index > 0)
                    {
                        // The earlier condition is marked Linked, so the UI can show it as chained
                        // to this newly filled slot.
                        this.conditions[index - 1].Linked = true;
                    }

                    return true;
                }

                index++;
            }

            // Returns false when every slot is already in use.
            return false;
        }

        /// <summary>
        /// Permet d'ajouter un parameter à un index donné
        /// </summary>
        /// <param name="parameterInfo">Le parametre à ajouter</param>
        /// <param name="index">L'index où ajouter le parametre</param>
        /// <returns>True si le parametre a ete ajouté correctement</returns>
        internal bool AddParameter(TriggerParameterInfo parameterInfo, int index)
        {
            TriggerCondition condition = null;
            if (this.conditions.Count > 0)
            {
                // The index is not range-checked: an index past the end throws, and an empty list
                // returns false.
                condition = this.conditions[index];
            }

            if (condition != null)
            {
                condition.ParameterPath = parameterInfo.Path;
                condition.Enabled = parameterInfo.Enabled;
                condition.Linked = false;
                condition.Type = parameterInfo.Type;
                condition.Value1 = parameterInfo.HighLevel;
                condition.Value2 = parameterInfo.LowLevel;
                condition.ParameterDeviceName = parameterInfo.DeviceName;
                condition.ParameterId = parameterInfo.Id;
                condition.LinkType = parameterInfo.ConditionLinkWithNext;
                
                condition.TriggerParameter = parameterInfo;
                
                return true;
            }

            return false;
        }

        /// <summary>
        /// Permet de modifier un trigger
        /// </summary>
        /// <param name="oldParameterInfo">Le vieux parametre</param>
        /// <param name="newParameterInfo">Le nouveau parametre</param>
        /// <returns>True si le trigger a ete modifié correctement</returns>
        internal bool ModifyParameter(TriggerParameterInfo oldParameterInfo, TriggerParameterInfo newParameterInfo)
        {
            foreach (var condition in this.conditions)
            {
                // Empty slots are skipped so that Equals is never called on an empty field.
                if ((string.IsNullOrEmpty(condition.ParameterDeviceName)) || (string.IsNullOrEmpty(condition.ParameterPath)))
                {
                    continue;
                }

                // A match needs both path and device name; only the first match is replaced.
                if ((condition.ParameterPath.Equals(oldParameterInfo.Path)) && (condition.ParameterDeviceName.Equals(oldParameterInfo.DeviceName)))
                {
                    condition.ParameterPath = newParameterInfo.Path;
                    condition.Enabled = newParameterInfo.Enabled;
                    condition.Linked = false;
                    condition.Type = newParameterInfo.Type;
                    condition.Value1 = newParameterInfo.HighLevel;
                    condition.Value2 = newParameterInfo.LowLevel;
                    condition.ParameterDeviceName = newParameterInfo.DeviceName;
                    condition.ParameterId = newParameterInfo.Id;
                    condition.LinkType = newParameterInfo.ConditionLinkWithNext;
                    
                    condition.TriggerParameter = newParameterInfo;
                    
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Permet de supprimer un parametre
        /// </summary>
        /// <param name="parameterInfo">Le parametre à supprimer</param>
        /// <returns>True si le parametre a ete supprimé correctement</returns>
        internal bool RemoveParameter(TriggerParameterInfo parameterInfo)
        {
            bool flagfound = false;

            // The loop stops one before the end, so from the match onward each slot takes the
            // values of the next one, closing the gap. For example, removing B from [A,B,C,empty]
            // gives [A,C,empty,empty].
            for (int i = 0; i < this.conditions.Count - 1; i++)
            {
                // ParameterPath or ParameterDeviceName being null would throw here.
                if (this.conditions[i].ParameterPath.Equals(parameterInfo.Path) && this.conditions[i].ParameterDeviceName.Equals(parameterInfo.DeviceName))
                {
                    flagfound = true;
                }

                if (flagfound)
                {
                    this.conditions[i].ParameterPath = this.conditions[i + 1].ParameterPath;
                    this.conditions[i].Enabled = this.conditions[i + 1].Enabled;
                    this.conditions[i].Type = this.conditions[i + 1].Type;
                    this.conditions[i].Linked = this.conditions[i + 1].Linked;
                    this.conditions[i].Value1 = this.conditions[i + 1].Value1;
                    this.conditions[i].Value2 = this.conditions[i + 1].Value2;
                    this.conditions[i].ParameterDeviceName = this.conditions[i + 1].ParameterDeviceName;
                    this.conditions[i].ParameterId = this.conditions[i + 1].ParameterId;
                    this.conditions[i].LinkType = this.conditions[i + 1].LinkType;
                    // The cached parameter is moved too, so the getter of the shifted slot
                    // refreshes the same object.
                    this.conditions[i].TriggerParameter = this.conditions[i + 1].TriggerParameter;
                }
            }

            // The last slot is emptied only when a match was found, including a match in the last
            // slot. An empty list would throw here.
            var listCount = this.conditions.Count - 1;
            if (!flagfound && !(string.Equals(this.conditions[listCount].ParameterPath, parameterInfo.Path) && string.Equals(this.conditions[listCount].ParameterDeviceName, parameterInfo.DeviceName)))
            {
                return false;
            }

            // The stored attributes of the last slot are cleared through this empty-path setter.
            this.conditions[listCount].ParameterPath = string.Empty;
            this.conditions[listCount].Enabled = false;
            this.conditions[listCount].Linked = false;
            this.conditions[listCount].Value1 = string.Empty;
            this.conditions[listCount].Value2 = string.Empty;
            this.conditions[listCount].ParameterDeviceName = string.Empty;
            this.conditions[listCount].ParameterId = string.Empty;
            
            this.conditions[listCount].TriggerParameter = null;

            return false;
        }

        #endregion
    }
}
