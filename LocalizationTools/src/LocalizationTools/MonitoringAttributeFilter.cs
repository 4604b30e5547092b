/*
 * Narrows DefaultValuedAttributeFilter by also rejecting the "area1Value" attribute inside the
 * monitoring group path, unless the path mentions "ATS22". The base check runs first, so a blank
 * value may already have been rewritten before this rule is tested.
 */
using System;
using System.IO;
using ParametersManager.Valorizations;


namespace LocalizationTools
{
    /// <summary>
    /// Filtre les attributs de type Diagnostique
    /// </summary>
    public class MonitoringAttributeFilter : DefaultValuedAttributeFilter
    {
        public const string MONITORING_LABEL_PREFIX = "|GRP#Monitoring.TVMonitoring.DeviceParametersNode|GRP#Monitoring.TVMonitoring.";
        public const string MONITORING_LABEL_NOT_MANAGE = "ATS22";
        public const string MONITORING_LABEL_PROPERTY_ID = "area1Value";

        public MonitoringAttributeFilter(ILog log_p)
            : base(log_p)
        {
        }

        public override bool accepts(ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute_p, object customData_p)
        {
            bool accepted = base.accepts(attribute_p, customData_p);
            if (accepted)
            {
                // The prefix is matched anywhere in Path, not only at its start. An attribute with
                // Id "area1Value" and a path containing the monitoring prefix is rejected; the
                // same path with "ATS22" in it is kept.
                if (MONITORING_LABEL_PROPERTY_ID.Equals(attribute_p.Id) && attribute_p.Path.Contains(MONITORING_LABEL_PREFIX) && !attribute_p.Path.Contains(MONITORING_LABEL_NOT_MANAGE))
                {
                    accepted = false;
                }
            }
            return accepted;
        }
    }
}
