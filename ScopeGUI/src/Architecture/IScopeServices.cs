/*
 * Exposes the scope's commands together with their enable state. Each of the start, stop,
 * configure and force-trigger commands has a boolean property, and changes in those states are
 * announced through events that carry ScopeStateEnableEventArgs.
 */
using System;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// The scope's system services (start, stop, force trigger, configure) and the enable state of their buttons.
    /// </summary>
    public interface IScopeServices
    {
        event EventHandler<ScopeStateEnableEventArgs> ScopeStartEnable;
        event EventHandler<ScopeStateEnableEventArgs> ScopeStopEnable;
        event EventHandler<ScopeStateEnableEventArgs> ScopeConfigureEnable;
        event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStartEnable;
        event EventHandler<ScopeStateEnableEventArgs> ScopeForceTriggerStopEnable;
        /// <summary>
        /// PrepareToExecute carries its own argument type, while ProcessKeepTrace reuses the
        /// enable-state one.
        /// </summary>
        event EventHandler<PrepareToExecuteEventArgs> PrepareToExecute;
        event EventHandler<ScopeStateEnableEventArgs> ProcessKeepTrace;
        bool StartEnable { get; }
        bool StopEnable { get; }
        bool ForceStartEnable { get; }
        bool ForceStopEnable { get; }
        bool ConfigureEnable { get; }
        void StopAcquisition();
        void StartAcquisition();
        void PrepareStartAcquisition();
        void ForceTriggerStart();
        void ConfigureScope();
    }
}
