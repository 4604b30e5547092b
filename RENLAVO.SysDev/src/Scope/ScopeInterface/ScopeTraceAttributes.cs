/*
 * Reads one scope trace from the ScopeTraces configuration of the inherited scope model, using the
 * identifier given at construction as the parameter name. GetAttributes stores eleven attributes
 * of that parameter: the traced device name and path, the trace data as a circular queue of double
 * pairs, its type as a UInt32 enumeration, a comment and a configuration description, three string
 * lists of parameter settings, and the X and Y unit labels. The properties return null until a
 * lookup succeeds. The method returns true only when all eleven were found with their expected
 * types; otherwise it fires Debug.Fail and returns false.
 */
using ParametersManager.Valorizations.Attributes;using ParametersManager.Valorizations.Attributes.Enum;using ParametersManager.Architecture;using ParametersManager.Valorizations.Configurations;using ParametersManager.Valorizations.Parameters;using global::System.Diagnostics;

namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    //******************************************************************************
    /// <summary>
    /// The Scope Trace Attributes class.
    /// </summary>
    //******************************************************************************
    public class ScopeTraceAttributes : ScopeAttributes
    {
        /// <summary>
        /// Used as the parameter name inside ScopeTraces; it is set only by the constructor.
        /// </summary>
        private string scopeTraceIdentifier = null;

        private StringAttribute parameterDeviceNameAttr = null;
        public StringAttribute ParameterDeviceNameAttr
        {
            get { return parameterDeviceNameAttr; }
        }

        private StringAttribute parameterPathAttr = null;
        public StringAttribute ParameterPathAttr
        {
            get { return parameterPathAttr; }
        }

        /// <summary>
        /// The getter returns the same attribute object that GetAttribute returned, so reading its
        /// samples reads the object the model holds.
        /// </summary>
        private CircularQueueOfPairDoubleAttribute traceAttr = null;
        public CircularQueueOfPairDoubleAttribute TraceAttr
        {
            get { return traceAttr; }
        }

        private UInt32EnumAttribute traceTypeAttr = null;
        public UInt32EnumAttribute TraceTypeAttr
        {
            get { return traceTypeAttr; }
        }

        private StringAttribute commentAttr = null;
        public StringAttribute CommentAttr
        {
            get { return commentAttr; }
        }

        private StringAttribute configDescriptionAttr = null;
        public StringAttribute ConfigDescriptionAttr
        {
            get { return configDescriptionAttr; }
        }

        /// <summary>
        /// The three settings lists are loaded as separate attributes; this class does not relate
        /// their entries to one another.
        /// </summary>
        private ListOfStringsAttribute parametersSettingsDeviceNamesAttr = null;
        public ListOfStringsAttribute ParametersSettingsDeviceNamesAttr
        {
            get { return parametersSettingsDeviceNamesAttr; }
        }

        private ListOfStringsAttribute parametersSettingsValuesAttr = null;
        public ListOfStringsAttribute ParametersSettingsValuesAttr
        {
            get { return parametersSettingsValuesAttr; }
        }

        private ListOfStringsAttribute parametersSettingsPathsAttr = null;
        public ListOfStringsAttribute ParametersSettingsPathsAttr
        {
            get { return parametersSettingsPathsAttr; }
        }

        private StringAttribute unitXLabelAttr = null;
        public StringAttribute UnitXLabelAttr
        {
            get { return unitXLabelAttr; }
        }

        private StringAttribute unitYLabelAttr = null;
        public StringAttribute UnitYLabelAttr
        {
            get { return unitYLabelAttr; }
        }

        //******************************************************************************
        /// <summary>
        /// The constructor of a scope trace attributes.
        /// </summary>
        /// <param name="scopeIntPM">the parameters manager used.</param>
        /// <param name="scpTraceIdentifier">the scope trace identifier.</param>
        //******************************************************************************
        public ScopeTraceAttributes(IParametersManagerPort scopeIntPM, string scpTraceIdentifier)
            : base(scopeIntPM)
        {
            scopeTraceIdentifier = scpTraceIdentifier;
        }

        //******************************************************************************
        /// <summary>
        /// Gets the Scope Trace attributes from the SI.
        /// </summary>
        /// <returns>the flag that indicates if all the attributes have been got from the scope interface.</returns>
        //******************************************************************************
        public override bool GetAttributes()
        {
            // Starts false, so a missing model, configuration or parameter ends in the failure
            // report.
            bool result = false;

            //////////////////////////////////////////////////////////
            // We get the attributes from the Scope Model

            if (ScopeModel != null)
            {
                //Scope Traces
                IConfiguration scopeTracesConfig = ScopeModel.GetConfiguration("ScopeTraces");
                if (scopeTracesConfig != null)
                {
                    IParameter scopeTraceParam = scopeTracesConfig.GetParameter(scopeTraceIdentifier);
                    // If the identifier names no parameter, no field is assigned, so each field
                    // keeps its previous value (null on a first call).
                    if (scopeTraceParam != null)
                    {
                        // ************//////////////////////////////////////////////////////////////////////////////////////
                        //             ***You may valorize your attribute here***
                        // ************//////////////////////////////////////////////////////////////////////////////////////
                        parameterDeviceNameAttr = scopeTraceParam.GetAttribute("ParameterDeviceName") as StringAttribute;
                        parameterPathAttr = scopeTraceParam.GetAttribute("ParameterPath") as StringAttribute;
                        traceAttr = scopeTraceParam.GetAttribute("Trace") as CircularQueueOfPairDoubleAttribute;
                        traceTypeAttr = scopeTraceParam.GetAttribute("TraceType") as UInt32EnumAttribute;
                        commentAttr = scopeTraceParam.GetAttribute("Comment") as StringAttribute;
                        configDescriptionAttr = scopeTraceParam.GetAttribute("ConfigDescription") as StringAttribute;
                        parametersSettingsDeviceNamesAttr = scopeTraceParam.GetAttribute("ParametersSettingsDeviceNames") as ListOfStringsAttribute;
                        parametersSettingsValuesAttr = scopeTraceParam.GetAttribute("ParametersSettingsValues") as ListOfStringsAttribute;
                        // Read from the key ParametersSettingsPath, singular, although the field
                        // and the property are named with Paths.
                        parametersSettingsPathsAttr = scopeTraceParam.GetAttribute("ParametersSettingsPath") as ListOfStringsAttribute;
                        unitXLabelAttr = scopeTraceParam.GetAttribute("UnitXLabel") as StringAttribute;
                        unitYLabelAttr = scopeTraceParam.GetAttribute("UnitYLabel") as StringAttribute;

                        // All eleven must be non-null. The as casts above turn a present attribute
                        // of another type into null, so a Trace entry that is not a circular queue
                        // of double pairs fails here like a missing one.
                        if ((parameterDeviceNameAttr != null)
                            && (parameterPathAttr != null)
                            && (traceAttr != null)
                            && (traceTypeAttr != null)
                            && (commentAttr != null)
                            && (configDescriptionAttr != null)
                            && (parametersSettingsDeviceNamesAttr != null)
                            && (parametersSettingsValuesAttr != null)
                            && (parametersSettingsPathsAttr != null)
                            && (unitXLabelAttr != null)
                            && (unitYLabelAttr != null))
                        {
                            result = true;
                        }
                        else
                        { result = false; }
                    }
                }
            }

            // Debug.Fail acts only in builds with DEBUG defined; callers must rely on the returned
            // flag.
            if (result == false)
            {
                Debug.Fail("ScopeTraceAttributes: Scope Interface incorrect");
            }


            // Example: a trace that has every attribute except UnitYLabel sets ten fields and
            // returns false.
            return result;
        }
    }
}
