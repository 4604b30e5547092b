/*
 * Aggregates the whole scope interface. GetAttributes creates six child readers, for
 * configuration, traces, trace-channel links, acquisition, services and the device attribute
 * mapping, all sharing this object's parameters manager port, and asks each one to load. The
 * combined result is true only when every child reports success. The children stay reachable
 * through read-only properties so callers can read their attributes. A failure also triggers
 * Debug.Fail here, on top of any that the children raise.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Scope Interface Attributes class.
    /// </summary>
    //******************************************************************************
    public class ScopeInterfaceAttributes : ScopeAttributes
    {
        /// <summary>
        /// All six child fields are null until GetAttributes runs; each call replaces them with new
        /// instances and does not reload the old ones.
        /// </summary>
        private ScopeConfigAttributes scopeConfig = null;
        public ScopeConfigAttributes ScopeConfig
        {
            get { return scopeConfig; }
        }
        private ScopeTracesAttributes scopeTraces = null;
        public ScopeTracesAttributes ScopeTraces
        {
            get { return scopeTraces; }
        }
        private ScopeTraceChannelLinksAttributes scopeTraceChannelLinks = null;
        public ScopeTraceChannelLinksAttributes ScopeTraceChannelLinks
        {
            get { return scopeTraceChannelLinks; }
        }
        private ScopeAcquisitionAttributes scopeAcquisition = null;
        public ScopeAcquisitionAttributes ScopeAcquisition
        {
            get { return scopeAcquisition; }
        }
        private ScopeServicesAttributes scopeServices = null;
        public ScopeServicesAttributes ScopeServices
        {
            get { return scopeServices; }
        }

        /// <summary>
        /// This child must find the nine mapping attributes described in
        /// DeviceScopeAttributeMappingAttributes for the combined load to succeed.
        /// </summary>
        private DeviceScopeAttributeMappingAttributes deviceScopeAttributeMapping = null;
        public DeviceScopeAttributeMappingAttributes DeviceScopeAttributeMapping
        {
            get { return deviceScopeAttributeMapping; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a scope interface attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        //******************************************************************************
        public ScopeInterfaceAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Scope Interface attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Overwritten by the first child's result below, so this initial value never reaches
            // the return.
            bool result = false;
            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model and the SI
            scopeConfig = new ScopeConfigAttributes(ScopeInterfacePM);
            scopeTraces = new ScopeTracesAttributes(ScopeInterfacePM);
            scopeTraceChannelLinks = new ScopeTraceChannelLinksAttributes(ScopeInterfacePM);
            scopeAcquisition = new ScopeAcquisitionAttributes(ScopeInterfacePM);
            scopeServices = new ScopeServicesAttributes(ScopeInterfacePM);
            deviceScopeAttributeMapping = new DeviceScopeAttributeMappingAttributes(ScopeInterfacePM);

            // The non-short-circuit &= runs every child's GetAttributes even after an earlier one
            // has failed, so all children are filled as far as possible and each reports its own
            // failure.
            result = scopeConfig.GetAttributes();
            result &= scopeTraces.GetAttributes();
            result &= scopeTraceChannelLinks.GetAttributes();
            result &= scopeAcquisition.GetAttributes();
            result &= scopeServices.GetAttributes();
            result &= deviceScopeAttributeMapping.GetAttributes();
            if (result == false)
            {
                Debug.Fail("ScopeInterfaceAttributes: Scope Interface incorrect");
            }


            // Example: if only the traces child fails, the result turns false at that step and
            // stays false through the four calls that follow.
            return result;
        }

    }
}
