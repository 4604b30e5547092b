/*
 * Panel-level contract: it reloads and clears what the widgets show, switches between the slow and
 * fast scope, returns widgets by WidgetType typed as the caller's T, and exposes the setting panel
 * width.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The scope panel that holds the widgets.
    /// </summary>
    public interface IScopeView
    {
        void ReloadData();
        void ClearTraceHMI();
        void ScopeTypeChanged(ScopeType scopeType);
        void SelectSlowScope();
        void SelectFastScope();
        T GetWidget<T>(WidgetType widgetType);
        ITraceView GetTraceWidget();
        int SettingPanelWidth { get; set; }
        // Called by the scope's function services (100).
        void ToggleWidget(WidgetType widgetType, bool show);
        void OpenScopeConfiguration();
        void SaveScopeConfiguration();
        void ImportScopeTrace();
        void ExportScopeTrace();
        void AddTraceComment();
        void SaveCopyTraceImage();
        void GetFftConfiguration();
    }
}
