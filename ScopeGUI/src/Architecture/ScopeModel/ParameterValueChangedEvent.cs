/*
 * Event arguments that carry one SettingParameterInfo, set in the constructor and exposed
 * read-only.
 */
using System;

namespace ScopeGUI.Architecture.ScopeModel
{
    public class ParameterValueChangedEvent : EventArgs
    {
        private readonly SettingParameterInfo parameterInfo;

        public ParameterValueChangedEvent(SettingParameterInfo parameterInfo)
        {
            this.parameterInfo = parameterInfo;
        }

        public SettingParameterInfo ParameterInfo
        {
            get { return this.parameterInfo; }
        }
    }
}
