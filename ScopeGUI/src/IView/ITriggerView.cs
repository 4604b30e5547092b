/*
 * Trigger widget contract: a TriggerController presenter plus LoadData, which receives the trigger
 * data and the scope configuration.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The trigger widget.
    /// </summary>
    public interface ITriggerView
    {
        TriggerController Presenter { get; set; }
        bool IsVisible { get; }
        void LoadData(ScopeData.TriggerData triggerData, IScopeConfiguration iScopeConfiguration);
    }
}
