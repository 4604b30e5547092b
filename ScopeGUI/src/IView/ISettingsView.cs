/*
 * Parameter-settings widget contract; unlike the other widgets, its LoadData also receives the
 * DeviceScopeAttributeMapping alongside the settings data and the scope configuration.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The parameter-settings widget.
    /// </summary>
    public interface ISettingsView
    {
        SettingsController Presenter { get; set; }
        bool IsVisible { get; }
        void LoadData(ScopeData.SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping deviceScopeAttributeMapping);
    }
}
