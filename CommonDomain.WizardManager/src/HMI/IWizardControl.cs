using System.Collections.Generic;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Configurations;
using CommonDomain.WizardManager.Common;
using CommonDomain.WizardManager.Architecture;

namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// Provides the WizardController for Create/Modify S&S Functionality.
    /// Obsolete API, Use InitializeWizardControl()
    /// </summary>
    public interface IWizardControl
    {
        /// <summary>
        /// Kept for older callers; new code uses the overload with no parameters.
        /// </summary>
        [System.Obsolete("Use InitializeWizardControl()")]
        void InitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardInfoPage);
        /// <summary>
        /// No parameters are taken here, so the configuration and the provider have to come from
        /// somewhere else.
        /// </summary>
        void InitializeWizardControl();
        /// <summary>
        /// Main wizard page xml has to call "Register BackWard Compatible name" after setting schema file to this method
        /// to support backward compatibility.
        /// </summary>
        /// <param name="wizardScreenCollection">WizardPages(as FunctionalPanel's) List.</param>
        void LoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection);
        /// <summary>
        /// To Get the available Wizard Screens
        /// </summary>
        /// <returns>String Value and are keys to the PanelId.</returns>
        Dictionary<string, string> GetWizardScreens();
        /// <summary>
        /// Kept for older callers; new code uses the overload with no parameters.
        /// </summary>
        [System.Obsolete("Use UnLoadWizardControl()")]
        void UnLoadWizardControl(IConfiguration configuration);
        void UnLoadWizardControl();
    }
}
