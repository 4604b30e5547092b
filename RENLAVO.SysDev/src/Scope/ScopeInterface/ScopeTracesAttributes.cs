/*
 * Builds the forty trace attribute sets of the scope interface from the scope model, keyed
 * "TraceDatas1" to "TraceDatas40". The data-reading service resolves a channel's active trace name
 * through this dictionary and appends samples to that trace.
 */
namespace RENLAVO.SysDev.Scope.ScopeInterface
{
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using ParametersManager.Architecture;

    public class ScopeTracesAttributes : ScopeAttributes
    {
        private readonly Dictionary<string, ScopeTraceAttributes> tracesDic =
         new Dictionary<string, ScopeTraceAttributes>();

        public ScopeTracesAttributes(IParametersManagerPort scopeIntPM)
            : base(scopeIntPM)
        {
        }

        public Dictionary<string, ScopeTraceAttributes> TracesDic
        {
            get { return tracesDic; }
        }

        /// <summary>
        /// Returns false, after a debug-only Debug.Fail, if the scope model is missing or any trace
        /// fails to load. A second call throws, because Dictionary.Add meets keys that are already
        /// present.
        /// </summary>
        public override bool GetAttributes()
        {
            var success = false;

            if (ScopeModel != null)
            {
                var tracesConfig = ScopeModel.GetConfiguration("ScopeTraces");
                // The key is built from the 1-based index: index 7 gives "TraceDatas7". Success
                // becomes true on the first pass, then is ANDed with each trace's result.
                for (int idxConfiguration = 1; idxConfiguration <= 40; idxConfiguration++)
                {
                    if (idxConfiguration == 1)
                    {
                        success = true;
                    }

                    string dictionaryKey = "TraceDatas" + idxConfiguration.ToString();
                    ScopeTraceAttributes scopeTraceAttributes = new ScopeTraceAttributes(ScopeInterfacePM, dictionaryKey);

                    success &= scopeTraceAttributes.GetAttributes();
                    // The trace is stored even when its own loading failed, so all forty keys
                    // exist after the loop.
                    tracesDic.Add(dictionaryKey, scopeTraceAttributes);
                }
            }

            if (!success)
            {
                Debug.Fail("ScopeTracesAttributes: Scope Interface incorrect");
            }

            return success;
        }
    }
}
