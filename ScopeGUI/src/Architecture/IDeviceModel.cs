namespace ScopeGUI.Architecture
{
    #region Using Directives

    using System.Collections.Generic;

    using ParametersManager.Valorizations.Parameters;

    #endregion

    /// <summary>
    /// Modèle d'un device
    /// Ces types de devices: Démodulateur, Pic Module, Mostsignal, DRV, ...
    /// où commencent tous les périparique (dispositif) a afficher dans UI
    /// </summary>
    public interface IDeviceModel
    {
        #region Properties
        /// <summary>
        /// Accesseur Active Scope type
        /// </summary>
        ScopeType ActiveScopeType { get; set; }

        /// <summary>
        /// Accesseur Fast Scope Settings Model
        /// </summary>
        ScopeSettings FastScopeSettings { get; set; }

        /// <summary>
        /// Accesseur Slow Scope Settings Model
        /// </summary>
        ScopeSettings SlowScopeSettings { get; set; }

        /// <summary>
        /// Accesseur Active Scope Settings Model
        /// </summary>
        ScopeSettings ActiveScopeSettings { get; }

        /// <summary>
        /// Accesseur lecture uniquement sur la liste des sous devices.
        /// </summary>
        List<IDeviceModel> DeviceModels { get; }

        /// <summary>
        /// Accesseur lecture uniquement sur l'Id
        /// </summary>        
        string Id { get; }

        /// <summary>
        /// Accesseur sur le Parent de l'élément courant
        /// Le parent d'un élément racine est null
        /// </summary>
        IDeviceModel Parent { get; set; }

        /// <summary>
        /// Accesseur lecture uniquement sur le device name
        /// </summary>
        string DeviceName { get; }

        /// <summary>
        /// Accesseur sur le device Label
        /// </summary>
        string DeviceLabel { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Retourne un sous device à partir de son  Id
        /// </summary>
        /// <param name="subDeviceId">Le sub device Id</param>
        /// <returns>Le sub device model si trouvé ou null si aucun sub device ne correspond a l'Id</returns>
        IDeviceModel GetSubDeviceById(string subDeviceId);
        #endregion
    }
}
