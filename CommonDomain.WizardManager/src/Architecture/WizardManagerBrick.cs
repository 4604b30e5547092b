/*
 * Maintains the wizard-set registry behind the provided wizard port. Loading creates a
 * WizardManager wrapper that forwards registration calls back into this brick. Registration
 * resolves the provider's WizardSetId to a configuration in the first model of the parameters
 * port. It then reads that configuration's panel id, fetches the panel data from the GUI port and
 * stores the configuration and provider on it. Only when panel data is found is the configuration
 * Id recorded, and that entry is dropped again by unregistering or when a consumed port is
 * released.
 */
#region Standard Assemblies
using System;
using System.Xml;
using System.Collections.Generic;
#endregion

#region External Assemblies
using ParametersManager.Architecture;
using DependenciesEngine;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using GUIManager.Architecture;
using CommonDomain.WizardManager.Common;
using GUIManager.Common;
using System.Xml.Serialization;
#endregion

namespace CommonDomain.WizardManager.Architecture
{
    public class WizardManagerBrick : Brick
    {
        #region Private Field Declaration
        /// <summary>
        /// Keyed by wizard-set configuration Id, each value an OwnerUI built from the registering
        /// owner; this class only reads the keys, to remove entries.
        /// </summary>
        private readonly Dictionary<string, OwnerUI> _serviceIdDict = new Dictionary<string, OwnerUI>();
        #endregion

        #region Consumed Ports Declaration
        [ConsumedPort(Constants._DEPENDENCY_ENGINE_PORT_ID, ArchitectureLayer.Architecture.Attributes.InitializationRequired.NO_INITIALIZATION)]
        public DependenciesEngine.IDependenciesEngine dependencyPort = null;

        /// <summary>
        /// Used without a null check during registration to fetch panel data; Releasing sets it
        /// back to null.
        /// </summary>
        [ConsumedPort(Constants._GUIMANAGER_PORT_ID, ArchitectureLayer.Architecture.Attributes.InitializationRequired.NO_INITIALIZATION)]
        public GUIManager.Architecture.IGUIManagerPort guiManagerPort = null;

        /// <summary>
        /// RegisterWizardProvider throws while this is null, and GetWizardSetConfiguration reads
        /// its models, so it must be bound before any registration.
        /// </summary>
        [ConsumedPort(Constants._PARAMETER_MANAGER_PORT_ID, ArchitectureLayer.Architecture.Attributes.InitializationRequired.NO_INITIALIZATION)]
        public ParametersManager.Architecture.IParametersManagerPort parameterPort =null;

        #endregion

        #region Provided Ports Declaration
        /// <summary>
        /// Stays null until Loading assigns the WizardManager wrapper; Releasing sets it back to
        /// null.
        /// </summary>
        [ProvidedPort(Constants._WIZARD_MANAGER_PORT_ID)]
        public Architecture.IWizardManager wizardPort = null;
        #endregion

        #region IWizardManager Functions
        
        /// <summary>
        /// Internal implementation of the  RegisterWizardProvider() method.
        /// </summary>
        /// <param name="owner">IArchitectureElement owner.</param>
        /// <param name="iWizardProvider">WizardProvider implementation.</param>
        /// <returns>True if the wizard provider is registered, otherwise false.</returns>
        public bool RegisterWizardProvider(IArchitectureElement owner, IWizardProvider iWizardProvider)
        {
            bool bSuccess= false;

            // The owner is checked before the parameters port, so a call with both missing reports
            // the owner; a null provider is not an error and only yields false.
            if (owner == null) throw new ArgumentNullException(Constants._EXCEPTION_OWNER);
            if (parameterPort == null) throw new ArgumentNullException(Constants._EXCEPTION_PARAMETERPORT);

            if (iWizardProvider != null)
            {
                bSuccess = RegisterWizardSet(owner, iWizardProvider);
            }
            return bSuccess;
        }

        /// <summary>
        /// Internal implementation of the  UnRegisterWizard() method .
        /// </summary>
        /// <param name="wizardProvider">WizardProvider.</param> 
        public void UnRegisterWizard(IWizardProvider wizardProvider)
        {
            // A null provider is ignored.
            if (wizardProvider != null)
            {
                // Removal uses the provider's WizardSetId, while registration stores the Id of the
                // configuration that was found for that same WizardSetId.
                UnregisterWizardSet(wizardProvider.WizardSetId);
            }
        }

        #endregion

        #region Life Cycle Management

        protected override void Loading(XmlDocument architectureElementConfiguration)
        {
            // The wrapper holds this brick, so its calls can only reach the registry after this
            // step has run.
            wizardPort = new WizardManager(this);
        }

        protected override void Initializing()
        {
        }

        protected override void LoadingData(XmlElement dataElement)
        {  
        }

        protected override void Releasing()
        { 
            // Only the GUI and provided ports are cleared here; the dependency and parameters
            // fields keep their references.
            guiManagerPort = null;
            wizardPort = null;
        }

        protected override void Saving(XmlElement savedDataElement)
        {
        }
        #endregion
           
        #region Port Evolution COntrol

        protected override void PortReleasing(string consumedPortId, IFunctionalPort releasingFunctionalPort)
        {
            // Runs for any consumed port being released: if both are still set, the parameters
            // port is first withdrawn as an attribute provider from the dependency engine.
            if (dependencyPort != null)
            {
                if (parameterPort != null)
                {
                    dependencyPort.UnregisterAttributeProvider(parameterPort);
                }
            }
            if (guiManagerPort != null)
             {
                 if (parameterPort != null)
                 {
                     // CAI00012393: Only release those wizard panel those belonged to wizard manager.
                     // Releasing all may result in Released operation when access other manager's wizard panel(that are still existing).
                     List<string> keyStrings = new List<string>(this._serviceIdDict.Keys);
                     // Loops over a copied key list, because removing from the dictionary while
                     // enumerating its own Keys would throw InvalidOperationException.
                     foreach (string s in keyStrings)
                     {
                         UnregisterWizardSet(s);
                     }
                     // Leaves the registry empty whenever both the GUI and parameters ports were
                     // set at release.
                     _serviceIdDict.Clear();
                 }
             }
        }

        protected override void PortInitialized(string consumedPortId, IFunctionalPort initializedFunctionalPort)
        {
        }

        protected override void DomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
        }

        protected override void RemoteDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
        }

        protected override void RemoteDomainRemoved(string removedRemoteDomainId)
        {
        }
        #endregion

        #region Other Life Cycle Management Methods

        public override void BeforeRelease()
        {
        }

        public override void Start()
        {
        }

        public override void Stop()
        {
        }

        protected override void OnLoadContext(XmlElement elementContext)
        {
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Registers a wizard set
        /// </summary>
        /// <param name="owner">IArchitectureElement owner</param>
        /// <param name="iWizardProvider">IWizardProvider owner</param>
        /// <returns>Boolean indicating that registration is successfull or not.</returns>
        private bool RegisterWizardSet(IArchitectureElement owner, IWizardProvider iWizardProvider)
        {
            bool bSuccess = false;

            // The OwnerUI is built up front but kept only if registration succeeds.
            OwnerUI ownerUI = new OwnerUI(owner, owner.Id);
            // A WizardSetId unknown to the first model, or no model at all, gives null, and the
            // method then returns false.
            IConfiguration iWizardConfig = this.GetWizardSetConfiguration(iWizardProvider.WizardSetId);
            if (iWizardConfig != null)
            {
                string strWizardSetPanelId = GetWizardSetPanelId(iWizardConfig);
                // Looked up by the configuration's PanelId attribute; when that attribute is
                // missing, an empty id is passed here.
                PanelData wizardSetPanelData = guiManagerPort.GetPanelData(strWizardSetPanelId);
                if (wizardSetPanelData != null)
                {
                    // Both values are attached to the panel data under the names "iConfig" and
                    // "iWizardProvider", so code that reads that panel can reach the configuration
                    // and the provider.
                    wizardSetPanelData.StoreFunctionnalProperty(new FunctionalProperty("iConfig", iWizardConfig, false));
                    wizardSetPanelData.StoreFunctionnalProperty(new FunctionalProperty("iWizardProvider", iWizardProvider, false));

                    bSuccess = true;
                }
                // Registering the same wizard set twice reaches Dictionary.Add with an existing
                // key, which throws ArgumentException after the panel properties have already been
                // stored.
                if (bSuccess)
                {
                    // UnRegisterWizardSet() hnadled in PortReleasing()
                    _serviceIdDict.Add(iWizardConfig.Id, ownerUI);
                }
            }
            return bSuccess;
        }

        /// <summary>
        /// UnRegister a Wizard Set
        /// </summary>
        /// <param name="wizardSetId">String wizardSetId</param>
        private void UnregisterWizardSet(string wizardSetId)
        {
            // Unknown ids are ignored, so unregistering twice, or before registering, does
            // nothing.
            if (_serviceIdDict.ContainsKey(wizardSetId))
            {
                _serviceIdDict.Remove(wizardSetId);
            }
        }

        /// <summary>
        /// Gets the configuration of the WizardSet given its id
        /// </summary>
        /// <param name="strWizardSetId">WizardSet Id</param>
        /// <returns>The configuration of the WizardSet, or null if there is none</returns>
        private IConfiguration GetWizardSetConfiguration(string strWizardSetId)
        {
            IConfiguration wizardSetConfiguration = null;

            IList<IModel> models = parameterPort.GetModels();
            // Only the first model is consulted, and an empty model list gives null; for example,
            // with models [A, B] the id is looked up in A only.
            if (models.Count > 0)
            {
                IModel model = models[0];
                wizardSetConfiguration = model.GetConfiguration(strWizardSetId);
            }

            return wizardSetConfiguration;
        }

        /// <summary>
        /// Gets the id of the WizardSet panel from the wizard configuration
        /// </summary>
        /// <param name="wizardSetConfig">Wizard configuration</param>
        /// <returns>String with Wizarda Panel ID</returns>
        private static string GetWizardSetPanelId(IConfiguration wizardSetConfig)
        {
            string strWizardSetPanelId = String.Empty;
            // Returns String.Empty rather than null when the configuration has no PanelId
            // attribute.
            IExtendedAttribute panelId = wizardSetConfig.GetAttribute(Constants._PANELID);
            if (panelId != null)
            {
                strWizardSetPanelId = panelId.AsString();
            }
            return strWizardSetPanelId;
        }
        #endregion 
    }
}
