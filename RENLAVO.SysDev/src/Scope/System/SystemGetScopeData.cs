/*
 * Polls the scope state of a device tree and drives its acquisition state machine. DoExecute first
 * collects a reply from each sub device's subtree through the recursive
 * CallDeviceGetScopeDataOnSubDevice. Only when the collected result is a success does it read the
 * current scope state. For the "SlowScope" sub-configuration, a per-state handler may then request
 * a new state: WAITING to TRIGGERING to READY, then back to WAITING or on to STOPPED. The trigger
 * handlers combine selected trigger conditions through CalculateTrigger, and a stop trigger with a
 * positive delay leaves the READY request to stopDelayTimer. The ScopeInterfaceAttributes captured
 * on the first call, readOnce and waitingForStopDealy are the state shared between calls and the
 * timer callback.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using RENLAVO.SysDev.Properties;
using any = System.Object;
using uint16_t = System.UInt16;
using float_t = System.Double;

using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Scope.ScopeInterface;

using ParametersManager.Architecture;
using ScopeGUI.tools;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using System.Timers;

namespace RENLAVO.SysDev.Scope.System
{
	#region SystemGetScopeData

	/// <summary>
	///		Get Scpe Data
	/// </summary>
	/// 
	[DefaultService(true)]
	public class SystemGetScopeData : SynchronousService
	{
		private const string SERVICE_ID = "SystemGetScopeData";
		/// <summary>
		/// Name of the per-device service invoked on every scope-capable brick in the tree.
		/// </summary>
		private const string SUB_DEVICE_SERVICE_ID = "DeviceGetScopeData";

		public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return this.scopeInterfaceAttrs; } }

		/// <summary>
		/// The owning brick, cast from the service owner; its SubDevices and DevicePMTree are the
		/// roots of every traversal here.
		/// </summary>
		protected readonly DeviceBrick deviceBrick = null;
		/// <summary>
		/// Captured from the first DoExecute argument and reused by all later calls and by the
		/// timer callback.
		/// </summary>
		private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
		/// <summary>
		/// Set once that capture has happened, so arguments[0] of later calls is not read again.
		/// </summary>
		protected bool bInitialized = false;
        /// <summary>
        /// Set while a delayed stop is pending, so TRIGGERING polls skip the stop trigger; cleared
        /// only by ProcessScopeWaitingState.
        /// </summary>
        private bool waitingForStopDealy = false;

        /// <summary>
        /// Used one shot at a time: started for a stop delay and stopped in its own Elapsed
        /// handler, since System.Timers.Timer repeats by default (AutoReset is true).
        /// </summary>
        private Timer stopDelayTimer = new Timer();
        /// <summary>
        /// True once parameter settings have been read in the current WAITING period; reset by
        /// STOPPED, TRIGGERING and NONE so the next acquisition reads them again.
        /// </summary>
        private bool readOnce = false;


		public SystemGetScopeData(IServiceOwner serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
			// Throws InvalidCastException if the owner is not a DeviceBrick; the assert only
			// catches a null owner.
			this.deviceBrick = (DeviceBrick)serviceOwner;
			Debug.Assert(this.deviceBrick != null);

			this.checkAuthorization = false;        // don't check any autorization for the service

            // The handler is attached once here; each delayed stop only sets Interval and calls
            // Start.
            stopDelayTimer.Elapsed += new ElapsedEventHandler(stopDelayTimer_Elapsed);
		}

		/// <summary>
		/// Always allows execution; no precondition is checked before DoExecute.
		/// </summary>
		public override bool BeforeExecute()
		{
			return true;
		}
		protected override any[] DoExecute(params any[] arguments)
		{
			// Expects exactly one argument, the ScopeInterfaceAttributes; the same arguments array
			// is forwarded unchanged to every device service in the tree.
			Debug.Assert(arguments != null);
			Debug.Assert(arguments.Length == 1);
			if (this.bInitialized == false)
			{
				this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
				Debug.Assert(this.scopeInterfaceAttrs != null);
				this.bInitialized = true;
			}
			any[] result = null;

			bool ok = false;

			//first call sub devices to get their ScopeData
			foreach (IDeviceBrick deviceBrick in this.deviceBrick.SubDevices.Values)
			{
				// Each direct child's subtree is queried in turn; the first failure stops the loop
				// and becomes the returned result, so later children are not queried. Element 0
				// must be a boxed bool or the cast throws.
				result = CallDeviceGetScopeDataOnSubDevice(deviceBrick, arguments);
				ok = (bool)result[0];
				if (ok == false)
					break; // the for loop
			}
			// The state machine advances only when the last collected result is a success; on
			// failure the device's message is returned as is.
			if (result != null)
			{
				if ((bool)result[0])
				{
                    ProcessProductScopeState();
				}
			}
			else // if there is none result, then something went wrong
			{
				// result stays null only when the brick has no sub devices, so a childless system
				// brick always reports this formatted failure.
				string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, this.deviceBrick.SlotId, this.deviceBrick.DeviceId);
				result = new any[] { false, errorMessage };
			}

			return result;
		}

		#region public static CallDeviceGetScopeDataOnSubDevice
		/// <summary>
		/// Depth-first: a brick's children are queried before the brick itself. Replies are arrays
		/// whose element 0 is a boxed bool success flag, and device replies must hold at least two
		/// elements. Precedence: a null or short reply from this brick wins, then an earlier child
		/// failure, then this brick's own reply. A brick without scope support passes on its last
		/// child's result, or {true, ""} when it has no children.
		/// </summary>
		public static any[] CallDeviceGetScopeDataOnSubDevice(IDeviceBrick deviceBrick, any[] arguments)
		{
			any[] result = null;

			bool ok = false;
			any[] symbolsSubResults = null;
			foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
			{
				symbolsSubResults = SystemGetScopeData.CallDeviceGetScopeDataOnSubDevice(subDeviceBrick, arguments);
				ok = (bool)symbolsSubResults[0];
				// result is only assigned here, so this records the first failing child and stops
				// querying its siblings.
				if ((ok == false) && (result == null))
				{
					// return false with a diagnostic message as soon as possible (i.e. top-down)
					result = symbolsSubResults;
					break; // the for loop
				}
			}
			// A scope-capable brick is still asked for its own data even after a child failed.
			if (deviceBrick.ScopeSupported)
			{
				symbolsSubResults = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
				if (symbolsSubResults != null)
				{
					// A reply with fewer than two elements is replaced by a failure naming this
					// brick's slot and device id.
					if (symbolsSubResults.Length < 2) // at least two parameters expected!
					{
						Debug.Fail("SystemGetScopeData: unknown return 1");
						string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, deviceBrick.SlotId, deviceBrick.DeviceId);
						result = new any[] { false, errorMessage };
					}
					else
					{
						// result is non-null here only when a child failed, and in that case the
						// child's failure is kept.
						if (result == null)
						{
							result = symbolsSubResults;
						}
						else
						{
							if ((bool)result[0])
							{
								// keeps the less ok symbol result
								result = symbolsSubResults;
							}
						}
					}
				}
				else
				{
					Debug.Fail("SystemGetScopeData: unknown return 2");
					string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA, deviceBrick.SlotId, deviceBrick.DeviceId);
					result = new any[] { false, errorMessage };
				}
			}
			else
			{
				// symbolsSubResults holds the last child reply visited: the failing one if the
				// loop broke, otherwise the last successful one.
				if (symbolsSubResults != null)
				{
					result = symbolsSubResults;
				}
				else
				{
					// A brick with no children and no scope support counts as a success with an
					// empty message.
					result = new any[] { true, string.Empty };
				}
			}
			return result;
		}
		#endregion

		#region private ProcessProductScopeState

        /// <summary>
        /// Runs only after every queried subtree succeeded. For the "SlowScope" sub-configuration
        /// it runs the full state machine; for any other selection it only keeps readOnce in step
        /// and reads parameter settings, without requesting state changes.
        /// </summary>
        private void ProcessProductScopeState()
        {
            string selectedScopeSubConfig = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();

            if (selectedScopeSubConfig.Equals("SlowScope"))
            {
                switch (scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString())
                {
                    case "STOPPED":
                        // Leaving an acquisition clears readOnce so the next WAITING period reads
                        // settings again.
                        readOnce = false;
                        ProcessScopeStoppedState();
                        break;
                    case "WAITING":
                        bool keepTrace = this.scopeInterfaceAttrs.ScopeAcquisition.KeepTraceActivatedAttr.AsBoolean();
                        Debug.WriteLine("RetrieveParametersSettings - in GetScopeData KeepTrace : " + keepTrace.ToString());
                        // With KeepTrace on, parameter settings are read once per WAITING period,
                        // before the trigger is checked; RetrieveParametersSettingsValues sets
                        // readOnce, so later polls in the same state skip the read.
                        if (keepTrace)
                        {
                            if (!readOnce)
                            {
                                RetrieveParametersSettingsValues();
                                // Restores the waiting status text, which
                                // RetrieveParametersSettingsValues replaces with the
                                // reading-settings text when it found parameters to read.
                                scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(  Resources.SCOPE_STATE_WAITING  );

                            }
                        }
                        ProcessScopeWaitingState();
                        break;
                    case "TRIGGERING":
                        readOnce = false;
                        ProcessScopeTriggeringState();
                        break;
                    // READY does not reset readOnce; TRIGGERING, which comes before it, has
                    // already cleared it.
                    case "READY":
                        ProcessScopeReadyState();
                        break;
                    case "NONE":
                        readOnce = false;
                        ProcessScopeNoneState();
                        break;

                    // Any other state string only raises a debug failure; no transition is
                    // requested.
                    default:
                        Debug.Fail("");
                        break;
                }
            }
            else
            {
                // Same readOnce bookkeeping and settings read as above, but READY and unknown
                // states are ignored and no new state is ever requested.
                switch (scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString())
                {
                    case "STOPPED":
                            readOnce = false;
                            break;

                    case "NONE":
                            readOnce = false;
                            break;
                        
                    case "WAITING":
                            bool keepTrace = this.scopeInterfaceAttrs.ScopeAcquisition.KeepTraceActivatedAttr.AsBoolean();
                            Debug.WriteLine("RetrieveParametersSettings - in GetScopeData KeepTrace : " + keepTrace.ToString());
                            if (keepTrace)
                            {
                                if (!readOnce)
                                {
                                    RetrieveParametersSettingsValues();
                                    scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_WAITING);
                                }
                            }
                            break;

                    case "TRIGGERING":
                            readOnce = false;
                            break;
                    default:
                        break;
                }
            }
            
        }


        /// <summary>
        /// Collects the settings parameters of the trace shown on each active channel link and has
        /// the sub devices read them. It then copies each parameter's display attribute, named by
        /// MappedDisplayedValueAttr, as a string into every selected trace's
        /// ParametersSettingsValuesAttr. readOnce is set whenever that attribute name is present,
        /// even if no parameter was found.
        /// </summary>
        private void RetrieveParametersSettingsValues()
        {
            List<ScopeTraceAttributes> listOfSelectedTraces = new List<ScopeTraceAttributes>();
            List<IParameter> listOfSettingsParameter = new List<IParameter>();


            ScopeTraceChannelLinkAttributes[] traceChannelsLinks = ScopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray;
            Dictionary<string, ScopeTraceAttributes> ScopeTracesDic = ScopeInterfaceAttrs.ScopeTraces.TracesDic;

            ITreeElement deviceRootPMTreeElement = deviceBrick.DevicePMTree;

            // retrieve the device attribute edit name (it should be defined in the Scope.xml definition file --> Service)
            string deviceParameterEditAttrName = ScopeInterfaceAttrs.DeviceScopeAttributeMapping.MappedDisplayedValueAttr.Value;

            // Stays 0 when NextActiveTraceAttr is null.
            int activeTraceId = 0;
            string  activeTraceName = "";

            // Stays null unless at least one trace name resolved, which gates the copy-back step
            // below.
            IList<string> ParameterDeviceId = null;

            if (!string.IsNullOrEmpty(deviceParameterEditAttrName))
            {
                foreach (ScopeTraceChannelLinkAttributes traceChannelLink in traceChannelsLinks)
                {

                    if (scopeInterfaceAttrs.ScopeAcquisition.NextActiveTraceAttr != null)
                    {
                        // The attribute's object value must be a boxed int, or the unboxing cast
                        // throws.
                        activeTraceId = (int)scopeInterfaceAttrs.ScopeAcquisition.NextActiveTraceAttr.AsObject();
                    }


                    // A link whose ActiveTraceAttr is 0 contributes no trace.
                    if (traceChannelLink.ActiveTraceAttr.Value != 0)
                    {
                        // Picks the TracesAttrsDic key: a next active trace id above 1 is used as
                        // is, an id of 1 only when the link's own value is 4, and otherwise the
                        // link's own value. E.g. id 0 with link value 2 gives key 2, id 1 with
                        // link value 4 gives key 1, and id 1 with link value 3 gives key 3.
                        if (activeTraceId > 1)
                           activeTraceName = traceChannelLink.TracesAttrsDic[activeTraceId].Value;
                        else if( (traceChannelLink.ActiveTraceAttr.Value == 4) && ( activeTraceId == 1))
                           activeTraceName = traceChannelLink.TracesAttrsDic[activeTraceId].Value;
                        else
                           activeTraceName = traceChannelLink.TracesAttrsDic[traceChannelLink.ActiveTraceAttr.Value].Value;


                        if (!string.IsNullOrEmpty(activeTraceName))
                        {
                            ScopeTraceAttributes trace = null;
                            if (ScopeTracesDic.TryGetValue(activeTraceName, out trace))
                            {
                                listOfSelectedTraces.Add(trace);
                                // Device names and paths are parallel lists: the i-th name selects
                                // the tree child and the i-th path the parameter inside it.
                                ParameterDeviceId = trace.ParametersSettingsDeviceNamesAttr.Value;
                                IList<string> ParameterPath = trace.ParametersSettingsPathsAttr.Value;

                                // Lists of different lengths skip all of this trace's parameters,
                                // though the trace stays selected.
                                if (ParameterDeviceId.Count == ParameterPath.Count)
                                {
                                    int i = 0;
                                    foreach (string deviceID in ParameterDeviceId)
                                    {
                                        string path = ParameterPath[i];

                                        // An unknown device id, or a child that is not an
                                        // IParametersManagerPort, is skipped silently; only a
                                        // missing parameter path raises a debug failure.
                                        ITreeElement slotElt = deviceRootPMTreeElement.GetChild(deviceID);

                                        if (slotElt != null)
                                        {
                                            IParametersManagerPort deviceIface = slotElt.Element as IParametersManagerPort;

                                            if (deviceIface != null)
                                            {

                                                IParameter prm = deviceIface.GetElement(path) as IParameter;
                                                if (prm != null)
                                                {

                                                    // Parameters shared by several traces are kept once,
                                                    // compared by Id, so each is read only once.
                                                    IParameter prmContains = listOfSettingsParameter.Find(delegate(IParameter p) { return (p.Id == prm.Id);  } );
                                                    if (prmContains == null)
                                                    {
                                                        listOfSettingsParameter.Add(prm);

                                                        Debug.WriteLine("Settings: parameter id = " + prm.Id);
                                                    }

                                                }
                                                else
                                                {
                                                    Debug.Fail("Device Parameter not founds");
                                                }
                                            }
                                        }

                                        i++;
                                    }

                                }
                                else
                                {
                                    Debug.Fail("Problem with ParametersSettings Parameters");
                                }

                            }
                            else
                            {
                                Debug.Fail("Unknown active trace name");
                            }
                        }
                        else
                        {
                            Debug.Fail("No active Trace name found");
                        }
                    }
                }

                // The status switches to the reading-settings text before the sub devices are
                // asked to read the collected parameters.
                if (listOfSettingsParameter.Count > 0)
                {
                    scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.ChangeFrom(this,Resources.SCOPE_STATE_READ_SETTINGS_PARAM);
                    CallExecueReadParamOnSubDevices(deviceBrick, listOfSettingsParameter); // recursivity on sub-devices 
                }

                readOnce = true;
              
                if (ParameterDeviceId != null)
                {
                    // Values are indexed by position in the combined, deduplicated list, not by
                    // the trace's own path list. E.g. trace A with p1,p2 and trace B with p2,p3
                    // give [p1,p2,p3], and both traces get items 0 to 2 set from those three
                    // parameters.
                    foreach (ScopeTraceAttributes trace in listOfSelectedTraces)
                    {
                        int i = 0;
                        foreach (IParameter prm in listOfSettingsParameter)
                        {
                            if (i < listOfSettingsParameter.Count)
                            {

                                IAttribute attr = prm.GetAttribute(deviceParameterEditAttrName);
                                string str = attr.AsString();

                                trace.ParametersSettingsValuesAttr.SetItem(i,str);

                                i++;

                            }
                        }
                    }
                }
            }
            else
            {
                Debug.Fail("Device Parameter Edit Attribute name not found");
            }
        }


        /// <summary>
        /// Visits only direct sub devices. Each one that offers a ReadSynchronizedParameter
        /// synchronous service gets the whole parameter list through
        /// UpdateSynchronizedAttribute.ExecuteReadParam. Every sub device must be a DeviceBrick, or
        /// the foreach cast throws.
        /// </summary>
        private void CallExecueReadParamOnSubDevices(DeviceBrick deviceBrick,IList<IParameter> listOfSettingsParameter)
        {
            foreach (DeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
            {

                if( subDeviceBrick.SynchronousServiceExists("ReadSynchronizedParameter") == true)
                {
                    UpdateSynchronizedAttribute updateSynchronizedAttr = new UpdateSynchronizedAttribute(listOfSettingsParameter, this.kernel, subDeviceBrick);
                    updateSynchronizedAttr.ExecuteReadParam();
                }
                 
             }
        }


        private void ProcessScopeStoppedState()
        {
            // nothing to do
        }


        /// <summary>
        /// Evaluates the start trigger, element 0 of the selected trigger mode's array, for the
        /// selected sub-configuration. When it fires, the start time is stored and TRIGGERING is
        /// requested; otherwise the state is left as is.
        /// </summary>
        private void ProcessScopeWaitingState()
        {
            Debug.WriteLine("Scope: ProcessingScopeWaitingState");

            bool triggerActivated = false;
            string currentState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
            string lastState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateLastAttr.AsString();

            // retrieve selected scope subconfiguration
            string selectedScopeSubConfig = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();

            ScopeSubConfigAttributes scopeSubConfig = null;

            bool bOk = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScopeSubConfig, out scopeSubConfig);

            if (bOk)
            {
                // retrieve triggers order to handle
                string selectedDisplayedTriggersMode = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();

                // retrieve the triggers mode to display
                ScopeTriggersSubConfigAttributes scopeTriggers =null;
                bOk = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplayedTriggersMode, out scopeTriggers);

                if (bOk)
                {
                    // retrieve the triggers order to handle
                    ScopeTriggersSubConfigAttributes scopeTriggersSubConfig 
                        = scopeSubConfig.TriggersConfig.TriggersSubConfigDic[selectedDisplayedTriggersMode];

                    ScopeTriggerAttributes startTrigger = scopeTriggersSubConfig.ScopeTriggersArray[0];
                    triggerActivated = CalculateTrigger(startTrigger.TriggerConditionsArray);

                    if (triggerActivated)
                    {
                        // if the trigger has been activated, and if this is a start trigger, then we should start the timer
                        // and retrieve the time when the trigger has been signed
                        double tickTime = DateTime.Now.Ticks / 10.0;
                        // Ticks count 100 ns intervals, so dividing by 10 stores local time in
                        // microseconds since 0001-01-01; e.g. 10 ticks become 1.0.
                        scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = tickTime;

                        this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "TRIGGERING");
                    }
                    else
                    {
                        // no action: remains in the waiting state
                    }
                }
            }

            // Runs on every WAITING poll, even when the lookups fail; only here is the
            // pending-delay flag cleared, so stop triggers can be evaluated again in the next
            // TRIGGERING state.
            this.waitingForStopDealy = false;

            if (bOk == false)
                Debug.WriteLine("Interface using Error While retrieving new Scope Data");

           
        }

        /// <summary>
        /// Evaluates the stop trigger, element 1 of the selected trigger mode's array, while no
        /// stop delay is pending. When it fires with no positive delay, READY is requested at once;
        /// with a positive delay the timer is started and READY is left to its Elapsed handler.
        /// </summary>
        private void ProcessScopeTriggeringState()
        {
            bool stopTriggerHookedup = false;
            string selectedScopeSubConfig = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();

            ScopeSubConfigAttributes scopeSubConfig = null;

            bool bOk = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScopeSubConfig, out scopeSubConfig);

            if (bOk)
            {
                // retrieve triggers order to handle
                string selectedDisplayedTriggersMode = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();

                // retrieve the triggers mode to display
                ScopeTriggersSubConfigAttributes scopeTriggers = null;
                bOk = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplayedTriggersMode, out scopeTriggers);

                if (bOk)
                {
                    string lastTriggerModeSelected = scopeTriggers.SelectedModeAttr.AsString();
                    // Only Auto, Single and StartStop are handled; any other mode raises a debug
                    // failure and requests no transition.
                    if( lastTriggerModeSelected.Equals("Auto") || lastTriggerModeSelected.Equals("Single") || lastTriggerModeSelected.Equals("StartStop"))
                    {
                        if (stopTriggerHookedup == false)
                        {
                            // Once a delayed stop is pending, later TRIGGERING polls do nothing
                            // until the timer fires.
                            if (waitingForStopDealy == false)
                            {
                                ScopeTriggerAttributes stopTrigger = scopeTriggers.ScopeTriggersArray[1]; //array[1] contains the stop trigger

                                stopTriggerHookedup = CalculateTrigger(stopTrigger.TriggerConditionsArray);

                                if (stopTriggerHookedup == true)
                                {
                                    //so, we stop here if we are not using the Delay,
                                    // We start the delay if needed

                                    double stopDelayValue = 0;
                                    // The delay is parsed from the attribute's object text; an
                                    // unparsable value, or one of 0 or less, falls through with
                                    // stopTriggerHookedup still true, so READY is requested
                                    // immediately.
                                    if (double.TryParse(stopTrigger.SelectedDelayAttr.AsObject().ToString(), out stopDelayValue))  //convert from PVT file type 1234567.0 to 1234567
                                    {
                                        if (stopDelayValue > 0)
                                        {
                                            // the stop trigger has been signed, and there is a delay to wait befaore stopping
                                            // start the timer

                                            stopDelayTimer.Interval = stopDelayValue / 1000.0;
                                            // Interval, set just above to the delay divided by
                                            // 1000, is in milliseconds: a delay of 5000 gives 5
                                            // ms.
                                            stopDelayTimer.Start();

                                            waitingForStopDealy = true;

                                            // Cleared so that this poll does not also request
                                            // READY; the timer will.
                                            stopTriggerHookedup = false;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.Fail("SystemGetScopeDataProcessScopeTriggeringState: Unknown Trigger Mode");
                    }
                }
            }

            if (stopTriggerHookedup )
            {
                // if the trigger has been activated, and if this is a stop trigger, then we should stop the acquisition
                this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "READY");
            }

        }

        /// <summary>
        /// Raised on a thread-pool thread, since no SynchronizingObject is set. Stop is needed
        /// because AutoReset defaults to true, and without it the timer would keep requesting
        /// READY.
        /// </summary>
        private void stopDelayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            Debug.WriteLine("Scope::stopDelayTimer_Elapsed");
            stopDelayTimer.Stop();
           // set the state ready to update all parameters back
            this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "READY");
        }

        /// <summary>
        /// Completes one acquisition: Auto starts a new one by requesting WAITING, while Single and
        /// StartStop request STOPPED.
        /// </summary>
        private void ProcessScopeReadyState()
        {
            // retrieve selected scope subconfiguration
            string selectedScopeSubConfig = ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();

            ScopeSubConfigAttributes scopeSubConfig = null;

            bool bOk = ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScopeSubConfig, out scopeSubConfig);

            if (bOk)
            {
                // retrieve triggers order to hande
                string selectedDisplayedTriggersMode = scopeSubConfig.TriggersConfig.SelectedDisplayAttr.AsString();

                // retrieve the triggers mode to display
                ScopeTriggersSubConfigAttributes scopeTriggers = null;
                bOk = scopeSubConfig.TriggersConfig.TriggersSubConfigDic.TryGetValue(selectedDisplayedTriggersMode, out scopeTriggers);

                if (bOk)
                {
                    string triggerMode = scopeTriggers.SelectedModeAttr.AsString();
                    if (triggerMode.Equals("Auto"))
                    {
                        // when the new trace has been completetd, and if this is an auto Mode, then we should restart a new acquisition
                        this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "WAITING");
                    }

                    else if (triggerMode.Equals("StartStop") || triggerMode.Equals("Single"))
                    {
                        // go to the stop state
                        this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                    }
                    else
                    {
                        Debug.Fail("SystemGetScopeDataProcessScopeTriggeringState: Unknown Trigger Mode");
                    }
                }
            }
        }

        private void ProcessScopeNoneState()
        {
            //  nothing has to be done
        }
        #region ProcessScopeTriggeringState + new CalculateTrigger code

        /// <summary>
        /// Combines the selected conditions left to right, with no precedence. The first selected
        /// condition seeds the result, and each later one is joined by the link stored on the
        /// previous selected condition: And, Or, any other text forces false, and a null link
        /// leaves the result unchanged. Unselected conditions and their links are skipped. E.g. A
        /// selected true with And, B unselected, C selected false with Or, D selected true gives
        /// true And false = false, then false Or true = true. No selected condition gives false.
        /// </summary>
        private bool CalculateTrigger(TriggerConditionAttributes[] triggerConditions)
        {
            Debug.Assert(triggerConditions != null);
            bool triggerActivated = false;
            string linkWithNextCondition = null;
            bool firstSelectedFound = false;

            for (int iTriggerCondition = 0; iTriggerCondition < triggerConditions.Length; iTriggerCondition++)
            {
                TriggerConditionAttributes triggerCondition = triggerConditions[iTriggerCondition];
                Debug.Assert(triggerCondition != null);

                if (triggerCondition.SelectedAttr.Value)
                {
                    // The first selected condition, at whatever index, seeds the value.
                    if (!firstSelectedFound)        // first conditionis simple: it just takes the trigger state as is
                    {
                        firstSelectedFound = true;
                        triggerActivated = triggerCondition.TriggeredAttr.Value;
                    }
                    else
                    {
                        if (linkWithNextCondition != null)
                        {
                            if (linkWithNextCondition.Equals("And"))
                            {
                                triggerActivated = triggerActivated & triggerCondition.TriggeredAttr.Value;
                            }
                            else if (linkWithNextCondition.Equals("Or"))
                            {
                                triggerActivated = triggerActivated | triggerCondition.TriggeredAttr.Value;
                            }
                            else
                            {
                                triggerActivated = false;
                            }
                        }
                        else
                        {
                            Debug.WriteLine("Error: CalculateTrigger: linkWithNextCondition is null");
                        }
                        
                    }

                    // memorize the link for the next conditionupdate the linkWithNextCondition    
                    linkWithNextCondition = triggerCondition.LinkWithNextConditionAttr.AsString();
                }
            }

            return triggerActivated;
        }
        #endregion
		#endregion
	}
	#endregion
}
