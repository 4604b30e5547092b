using System;
using GUILibraryInterfaces.LinkerWidgetToPM;
using Linker;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.UIPresenter;

namespace GUILibraryInterfaces.BaseClassContainer
{
    /// <summary>
    /// Panel container object interface to have a generic referenced panel
    /// </summary>
    public interface IPanelContainer : IWidgetControl, IUICulture, Linker.ILinkerOwner
    {
        #region Component initialization
        /// <summary>
        /// Set or get UI Panel container owner
        /// </summary>
        IPanelContainerOwner PanelContainerOwner { get; set; }
        #endregion
        #region Layout management
        /// <summary>
        /// Display widget inside Layout
        /// </summary>
        void BuildLayout(String context);

        /// <summary>
        /// Destroy layout uses to prepare UnitUI unloading
        /// </summary>
        void DestroyLayout();
        /// <summary>
        /// Unload Ui Resource
        /// </summary>
        void Unload();
        /// <summary>
        /// Determine if UI is unloaded
        /// </summary>
        bool IsUnloaded { get; }
        #endregion

        #region HMI Behavior Panels
        /// <summary>
        /// Flag permitting to get when UI is visible for VHMI modules
        /// </summary>
        bool Visible { get; set; }
        /// <summary>
        /// Flag inidicating UI panel can be hidden
        /// </summary>
        bool CanBeClosed { get; set; }
        /// <summary>
        /// Flag invisible to display a warning window before closing panel
        /// </summary>
        bool DisplayWarningBeforeClosing { get; set; }
        /// <summary>
        /// Determine if panel can be hidden (simulate native UserControl closing event)
        /// </summary>
        /// <returns></returns>
        bool BeforeClosing();
        #endregion


        /// <summary>
        /// Set a property value
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        void SetPresenterProperty(string propertyName, string propertyValue);


        /// <summary>
        /// Called when data from PM has changed in order to permit the HMI to update/recalculate custom behavior 
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        void OnPresenterPropertyChanged(string propertyName, string propertyValue);

        /// <summary>
        /// Create HMI presenter
        /// </summary>
        /// <param name="panelId">unique identifier of HMI Presenter</param>
        HMIPresenter CreateHMIPresenter(string panelId);
    }
}
