namespace ArchitectureLayer.Architecture.States
{
    /// <summary>
    /// Enumération des fonctions pour préciser l'autorisation d'exécution.
    /// </summary>
    public enum Functions
    {
        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.Initialize"/>
        /// </summary>
        ArchiLayer_Initialize,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.GetInformationProvider"/>
        /// </summary>
        ArchiLayer_GetInformationProvider,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.GetServiceProvider"/>
        /// </summary>
        ArchiLayer_GetServiceProvider,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.GetDataToSave"/>
        /// </summary>
        ArchiLayer_GetDataToSave,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.SetDataToLoad"/>
        /// </summary>
        ArchiLayer_SetDataToLoad,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.PrepareToRelease"/>
        /// </summary>
        ArchiLayer_PrepareToRelease,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Architecture.IArchitectureLayer.UpdateDynamicModules"/>
        /// </summary>
        ArchiLayer_UpdateDynamicModules,



        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Services.IInternalServicesProvider.ExecuteInternalService"/>
        /// </summary>
        IInternalServicesProvider_ExecuteInternalService,

        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Services.IInternalServicesProvider.GetGraphicalServiceScreen"/>
        /// </summary>
        IInternalServicesProvider_GetGraphicalServiceScreen,



        /// <summary>
        /// Fonction de type synchrone uniquement.
        /// <see cref="ArchitectureLayer.Services.IServicesManager.StartDomainAction"/>
        /// </summary>
        IServicesManager_StartDomainAction
    }
}
