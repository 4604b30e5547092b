/*
 * Capture-data widget contract: a CaptureDataController presenter is attached through Presenter,
 * and LoadData fills the widget from the capture data together with the scope configuration.
 */
using System.Collections.Generic;
using System.Drawing;
using ScopeGUI.Architecture;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The capture-data widget.
    /// </summary>
    public interface ICaptureView
    {
        CaptureDataController Presenter { get; set; }
        bool IsVisible { get; }
        void LoadData(ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration);
    }
}
