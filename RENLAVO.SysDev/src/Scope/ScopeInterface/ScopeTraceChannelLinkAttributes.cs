using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Scope Trace Channel Link Attributes class.
    /// </summary>
    //******************************************************************************
    public class ScopeTraceChannelLinkAttributes : ScopeAttributes
    {

        /// <summary>
        /// Appended to "ChannelLink" to form the parameter name, for example 2 gives
        /// "ChannelLink2"; -1 marks it as not given.
        /// </summary>
        private readonly int scopeChannelLinkNumber = -1;

        private Int32Attribute activeTraceAttr = null;
        public Int32Attribute ActiveTraceAttr
        {
            get { return activeTraceAttr; }
        }

        /// <summary>
        /// Keys 1 to 4 hold the attributes "Trace1" to "Trace4"; a missing one is stored as a null
        /// value.
        /// </summary>
        private readonly Dictionary<int, StringAttribute> tracesAttrsDic = new Dictionary<int, StringAttribute>();
        public Dictionary<int, StringAttribute> TracesAttrsDic
        {
            get { return tracesAttrsDic; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a scope trace channel link attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        /// <param name="scpChannelLinkNumber">the scope channel link number.</param>
        //******************************************************************************
        public ScopeTraceChannelLinkAttributes(IParametersManagerPort scopeIntPM, int scpChannelLinkNumber)
            : base(scopeIntPM)
        {
            scopeChannelLinkNumber = scpChannelLinkNumber;
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Scope Trace Channel Link attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Only a found "ActiveTrace" can set this to true; the trace loop can only keep or
            // clear it.
            bool result = false;

            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model

            if (ScopeModel != null)
            {
                // ************//////////////////////////////////////////////////////////////////////////////////////
                //             ***You can get your attribute information here***
                // ************//////////////////////////////////////////////////////////////////////////////////////

                //Scope Trace Channel Links
                IConfiguration scopeTraceChannelLinksConfig = ScopeModel.GetConfiguration("ScopeTraceChannelLinks");
                if (scopeTraceChannelLinksConfig != null)
                {
                    IParameter scopeTraceChannelLinkParam = scopeTraceChannelLinksConfig.GetParameter("ChannelLink" + scopeChannelLinkNumber.ToString());
                    if (scopeTraceChannelLinkParam != null)
                    {
                        // ************//////////////////////////////////////////////////////////////////////////////////////
                        //             ***You may valorize your attribute here***
                        // ************//////////////////////////////////////////////////////////////////////////////////////

                        activeTraceAttr = scopeTraceChannelLinkParam.GetAttribute("ActiveTrace") as Int32Attribute;
                        if (activeTraceAttr != null)
                        { result = true; }

                        // Dictionary.Add throws on a key already present, so GetAttributes can run
                        // only once per instance once the link parameter has been found.
                        for (int i = 1; i <= 4; i++)
                        {
                            StringAttribute traceAttr = scopeTraceChannelLinkParam.GetAttribute("Trace" + i.ToString()) as StringAttribute;
                            tracesAttrsDic.Add(i, traceAttr);
                            // All four trace attributes and ActiveTrace are required for success.
                            if (traceAttr != null)
                            { result &= true; }
                            else
                            { result = false; }
                        }
                    }
                }
            }
            if (result == false)
            {
                Debug.Fail("ScopeTraceChannelLinkAttributes: Scope Interface incorrect");
            }


            return result;
        }

    }
}
