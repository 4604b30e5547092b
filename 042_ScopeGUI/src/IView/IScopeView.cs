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
    }
}
