using System;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// Carries whether the scope state is being enabled or disabled.
    /// </summary>
    public class ScopeStateEnableEventArgs :EventArgs {
        private readonly bool enable;

        public ScopeStateEnableEventArgs(bool enable)
        {
            this.enable = enable;
        }

        public bool Enable
        {
            get { return enable; }
        }
    }

    /// <summary>
    /// Carries the name of the service about to be run.
    /// </summary>
    public class PrepareToExecuteEventArgs : EventArgs
    {
        private readonly string serviceName;

        public PrepareToExecuteEventArgs(string serviceName)
        {
            this.serviceName = serviceName;
        }

        public string ServiceName
        {
            get { return serviceName; }
        }
    }
}
