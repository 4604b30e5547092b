/*
 * Builds a parameter's display label: its Id, then " > ", then its long label, or its short label
 * when the long label's displayed value is null or empty. The monitoring panel uses it as the
 * notification tooltip title.
 */
using System.Diagnostics;

using ParametersManager.Valorizations.Parameters;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    internal class CommonUtils
    {
        #region Public methods

        internal static string BuildParameterLabel(IParameter parameter)
        {
            string result;

            ParametersManager.Valorizations.Attributes.IExtendedAttribute attLongLabel = parameter.GetAttribute("LongLabel");
            Debug.Assert(attLongLabel != null);
            if (string.IsNullOrEmpty(attLongLabel.AsDisplayedValue()))
            {
                ParametersManager.Valorizations.Attributes.IExtendedAttribute attShortLabel = parameter.GetAttribute("ShortLabel");
                Debug.Assert(attShortLabel != null);
                result = attShortLabel.AsDisplayedValue();
            }
            else
            {
                result = attLongLabel.AsDisplayedValue();
            }

            // Example: Id "P1", empty long label and short label "Temp" give "P1 > Temp". If both
            // labels are empty the result still keeps the prefix, "P1 > ".
            result = parameter.Id + " > " + result;

            return result;
        }

        #endregion
    }
}
