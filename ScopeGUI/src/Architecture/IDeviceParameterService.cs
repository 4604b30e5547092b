namespace ScopeGUI.Architecture
{
    #region Using Directives

    using System.Collections.Generic;

    using global::ParametersManager.Architecture;
    using global::ParametersManager.Valorizations.Parameters;

    #endregion

    /// <summary>
    /// Expose les services destinés à fournir  les données base sur la tree PM
    /// </summary>
    public interface IDeviceParameterService
    {
        #region Properties

        /// <summary>
        /// Accesseur lecture uniquement sur l'objet DeviceModel root.
        /// </summary>
        IDeviceModel RootDeviceModel { get; }

        /// <summary>
        /// Accesseur lecture uniquement sur la collection des DeviceModel
        /// </summary>
        List<IDeviceModel> DeviceModels { get; }

        /// <summary>
        /// Accesseur sur le Dictionnary qui contient tous les DeviceParameterTree, 
        /// </summary>
        Dictionary<string, IParametersManagerPort> DeviceParameterTreeCollection { get; }
        #endregion

        /// <summary>
        /// Looks up a parameter by path and device name; the generic argument is not used in the
        /// shown parameters.
        /// </summary>
        IParameter GetParameter<T>(string parameterPath, string deviceName);

        #region Properties

        /// <summary>
        /// Accesseur Devices Scopes Capabilities pour Fast Scope
        /// </summary>
        IDevicesScopeCapabilities FastScopeCapabilities { get; }

        /// <summary>
        /// Accesseur DevicesScopeCapabilities pour Slow Scope
        /// </summary>
        IDevicesScopeCapabilities SlowScopeCapabilities { get; }

        /// <summary>
        /// Accesseur DevicesScopeCapabilities courante
        /// </summary>
        IDevicesScopeCapabilities ActiveScopeCapabilities { get; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Evénement déclenché dès qu'un changement est effectué sur un DeviceParameterService
        /// </summary>
        event Changed OnChanged;

        #endregion
        #region Methods
        /// <summary>
        /// Change the active scope
        /// </summary>
        /// <param name="scopeType">Current scope type</param>
        void SetActiveScope(ScopeType scopeType);
        #endregion
    }
}
