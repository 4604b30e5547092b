/*
 * Drives the trace view by passing acquisition commands straight to IScopeServices and keeping
 * trace and channel state in IScopeConfiguration in step with the view. Acquired traces are
 * cleared in place, while imported ones are removed from the view and their slot freed. The
 * Channel property links a ChannelController whose view changes when a trace is selected, so it
 * has to be set before SelectTrace runs.
 */
using System;
using ScopeGUI;
using ScopeGUI.Services;
using ScopeGUI.IView;

using ScopeGUI.Architecture;
using System.Diagnostics;
using ScopeGUI.Architecture.ScopeModel;

namespace ScopeGUI.Controller
{
    public class TraceController : Controller<ITraceView>
    {
        private readonly IScopeServices iScopeServices;
        /// <summary>
        /// Assigned from outside through Channel; SelectTrace dereferences it without a null check.
        /// </summary>
        private ChannelController channel = null;
        private readonly IScopeConfiguration iScopeConfiguration;

        public TraceController(ServiceManager serviceManager)
            : base(serviceManager)
        {
            iScopeServices = serviceManager.GetService<IScopeServices>();
            iScopeConfiguration = serviceManager.GetService<IScopeConfiguration>();
        }


        public IScopeConfiguration ScopeConfiguration
        {
            get { return iScopeConfiguration; }
        }


        protected override void OnViewSet()
        {
            View.LoadData(iScopeConfiguration);
            base.OnViewSet();
        }

        public ChannelController Channel
        {
            set{channel= value;}
            get { return channel; }
        }


        public void SelectTrace(string channelId, string traceId)
        {
            bool parameterSet = false;
            // Uses the first channel whose Id matches and that has parameter info; a matching
            // channel without parameter info is passed over and the search goes on.
            foreach (ChannelData item in iScopeConfiguration.ChannelLinkList)
            {
                if (item.Id.Equals(channelId))
                {
                    if (item.ChannelParamInfo != null)
                    {
                        channel.View.SelectTrace(item.ChannelParamInfo.Path, item.ChannelParamInfo.DeviceName, traceId);
                        parameterSet = true;
                        break;
                    }
                }
            }
            // No qualifying channel was found, so the channel view's selection is cleared instead.
            if (!parameterSet)
            {
                channel.View.UnSelectChannels();
            }
        }

        public void TraceDeleted(string traceId)
        {
            // An unknown traceId gives null and nothing happens; traces of other types are left
            // untouched as well.
            TraceData trace = iScopeConfiguration.GetTraceData(traceId);
            if (trace != null)
            {
                if (trace.Type == TraceType.Acquired)
                {
                    trace.ClearDataPoints();
                }
                else if (trace.Type == TraceType.Imported)
                {
                    View.RemoveChannel(trace.Id);
                    iScopeConfiguration.SetFreeTraceById(traceId);
                }
            }
        }

        public void PrepareStartDataAcquisition()
        {
            iScopeServices.PrepareStartAcquisition();
        }


        public void StartDataAcquisition()
        {
            iScopeServices.StartAcquisition();
        }


        public void StopDataAcquisition()
        {
            iScopeServices.StopAcquisition();
        }


        public void ForceTrigger()
        {
            iScopeServices.ForceTriggerStart();
        }

        public void DeleteAllTrace()
        {
            Debug.WriteLine("Scope::TraceController::DeleteAllTraces");
            // Applies the same per-trace handling as TraceDeleted to every entry, skipping null
            // ones.
            foreach (TraceData trace in iScopeConfiguration.TraceDataList)
            {
                if (trace != null)
                {
                    if (trace.Type == TraceType.Acquired)
                    {
                        trace.ClearDataPoints();
                    }
                    else if (trace.Type == TraceType.Imported)
                    {
                        View.RemoveChannel(trace.Id);
                        iScopeConfiguration.SetFreeTraceById(trace.Id);
                    }
                }
            }

            foreach (ChannelData item in iScopeConfiguration.ChannelLinkList)
            {
                // Channels showing a trace go back to the first trace and have their trace age
                // reset; channels with no active trace stay as they are.
                if (item.ActiveTrace != TraceId.None)
                {
                    item.ActiveTrace = TraceId.First;
                    View.ResetTraceAge(item);
                }
            }
            // FirstRun is set only after all traces and channels have been reset.
            View.FirstRun = true;
        }

    }
}
