/*
 * Keeps a scope's acquisition state in step with the product devices and the HMI, as a loop
 * service owned by a system device. BeforeRun builds the shared ScopeInterfaceAttributes, forces
 * STOPPED, clears pending HMI requests, and initializes the scope services of every sub-device and
 * of the system. Each DoOneStep polls SystemGetScopeData, applies any state the product reported,
 * then runs at most one pending HMI request. ChangeState is where each state's enable ports, flags
 * and status text are set. AfterRun drops the duration subscription, returns to STOPPED and ends
 * the scope services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Services = ArchitectureLayer.Services;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ParamsMngr = ParametersManager;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.Properties;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Services;
using ScopeGUI.tools;

namespace RENLAVO.SysDev.Scope
{
    /// <summary>
    /// Runs as a loop service: BeforeRun prepares, DoOneStep is called repeatedly, AfterRun tears
    /// down. Every private method reads scopeInterfaceAttrs, so each one needs BeforeRun to have
    /// run first.
    /// </summary>
    [DefaultService(true)]
    public class ScopeSynchroService : Services.AsynchronousServiceLoop
    {
        /// <summary>
        /// Identifier handed to the base service in the constructor.
        /// </summary>
        private const string SERVICE_ID = "ScopeSynchroService";
        /// <summary>
        /// Id of the synchronous service that GetCaptureData asks for the display-mode text of an
        /// attribute. The call is made only when a service with this id is registered.
        /// </summary>
        private const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";

        //our interface to access to scope informations
        private RENLAVO.SysDev.Architecture.IDeviceBrick systemDevice = null;
        /// <summary>
        /// Extra-data parameters manager of the owning device, read in BeforeRun and used to build
        /// scopeInterfaceAttrs.
        /// </summary>
        private ParamsMngr.Architecture.IParametersManagerPort scopePM = null;
        /// <summary>
        /// Single-element array holding scopeInterfaceAttrs. It is passed to every system device
        /// service call, so the product services read and write the same attributes this class
        /// inspects.
        /// </summary>
        private object[] serviceArguments = null; //Services arguments used to call the product services
        /// <summary>
        /// Configuration of the single ScopeGUIBrick found in BeforeRun. It stays null if BeforeRun
        /// has not reached that point, and the duration handler and AfterRun check for that.
        /// </summary>
        private ScopeGUI.Architecture.ScopeModel.IScopeConfiguration iScopeConfiguration;
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null; //Our access point to our scope attributes

        //Time watch utility
        private Stopwatch stopwatch = new Stopwatch();
        /// <summary>
        /// Incremented once per DoOneStep and never reset.
        /// </summary>
        private ulong stepCount = 0;

        //used to detect in real time that SelectedDurationAttr was changed
        private ScopeInterface.ScopeSubConfigAttributes scopeSubConfiguration = null;

        /// <summary>
        /// ScopeSynchroService constructor
        /// </summary>
        /// <param name="serviceOwner"></param>
        public ScopeSynchroService(RENLAVO.SysDev.
                                    Architecture.IDeviceBrick serviceOwner)
            : base(SERVICE_ID, (Services.IServiceOwner)serviceOwner)
        {
            // The owner arrives as IDeviceBrick and is passed to the base as IServiceOwner. It is
            // kept here typed as a device because the service works on its sub-devices, services
            // and parameter trees.
            systemDevice = (RENLAVO.SysDev.Architecture.IDeviceBrick)(serviceOwner);

            Debug.Assert(systemDevice != null);
        }


        /// <summary>
        /// BeforeRun overriden method
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Becomes the result of InitScopeServices. A false result is logged, but the rest of
            // BeforeRun still runs.
            bool isOk = false;

            // Only used to time the debug traces. DoOneStep later resets it at the start of each
            // step.
            stopwatch.Start();
            Debug.WriteLine("ScopeSynchroService:BeforeRun:Begin: " + stopwatch.ElapsedMilliseconds + "ms");


            // Every attribute built below comes from this parameters manager, so it must be
            // available before the service runs.
            scopePM = systemDevice.ExtraDataParametersManager;

            Debug.Assert(scopePM != null);


            // GetAttributes has to fill the interface before ChangeState and ResetHmiServices
            // below touch its ports and attributes.
            scopeInterfaceAttrs = new ScopeInterfaceAttributes(scopePM);
            scopeInterfaceAttrs.GetAttributes();
            serviceArguments = new object[] { scopeInterfaceAttrs };


            //We must not be in a scope state that perturb us during the initialisation
            this.ChangeState(ScopeInterface.Scope.Attributes.States.STOPPED);
            // Sets every HMI request back to None, so a request left over from before the start is
            // not executed on the first step.
            this.ResetHmiServices();

            // Starts the sub-device services first and the system services after them. It stops at
            // the first device that lacks a required service.
            isOk = InitScopeServices();

            if (!isOk)
            {
                // Even on failure, the interface, GUI configuration and duration subscription
                // below are still set up.
                Debug.WriteLine("ScopeSynchro will not be launched");
            }


            Debug.WriteLine("ScopeSynchroService:BeforeRun:End: " + stopwatch.ElapsedMilliseconds + "ms");

            //Set the interface to the system device
            systemDevice.ScopeInterface = scopeInterfaceAttrs;

            // Exactly one ScopeGUIBrick is expected. An empty list would fail on the index below
            // in release builds.
            IList<ScopeGUI.ScopeGUIBrick> scopeGUIBrickList = kernel.ElementsProvider.GetElements<ScopeGUI.ScopeGUIBrick>();
            Debug.Assert(scopeGUIBrickList.Count == 1);
            iScopeConfiguration = scopeGUIBrickList[0].ScopeConfiguration;

            // The selected scope name is the key into ScopeSubConfigDic. When the key is absent,
            // TryGetValue leaves scopeSubConfiguration null and no handler is attached.
            string strScopeConfigName = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            bool scopeConfigFound = scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(strScopeConfigName, out scopeSubConfiguration);
            // A plain substring test, so any configuration whose name contains "Fast" gets the
            // handler, while GetCaptureData and ChangeState compare the name exactly against
            // FastScope/SlowScope.
            if ((scopeSubConfiguration != null) && (strScopeConfigName.Contains("Fast")))
            {
                // From now on, each change of the selected duration is copied to the GUI's active
                // scope sampling duration. AfterRun removes this handler.
                scopeSubConfiguration.SelectedDurationAttr.ValueChanged += SelectedDurationAttr_ValueChanged;
            }

            return isOk;
        } //End of BeforeRun

        /// <summary>
        /// Copies a new selected duration into the GUI sampling settings. The attribute's value is
        /// turned into text and parsed back as a double. Text that does not parse, a null
        /// attribute, or a GUI configuration not yet fetched leaves the sampling duration
        /// unchanged.
        /// </summary>
        void SelectedDurationAttr_ValueChanged(object sender, IAttribute attribute)
        {
            if ((iScopeConfiguration != null) && (attribute != null))
            {
                double durationValue = 0.0;
                // Double.TryParse without a culture uses the current culture. For example, "2.5"
                // gives 2.5 under an invariant-style culture, and unparseable text just skips the
                // update.
                if (Double.TryParse(attribute.AsObject().ToString(), out durationValue))
                {
                    Debug.WriteLine("PS3_00074856_a1: SelectedDurationAttr_ValueChanged - selectedSamplingDuration=" + durationValue);
                    iScopeConfiguration.ActiveScope.Sampling.Duration = durationValue;
                }
            }
        }

        /// <summary>
        /// AfterRun overriden method
        /// </summary>
        /// <param name="interupted"></param>
        /// <param name="arguments"></param>
        /// <returns></returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Removing a handler that was never added is a no-op for C# events, so this holds even
            // when the selected name did not contain "Fast".
            if ((iScopeConfiguration != null) && (scopeSubConfiguration != null))
            {
                scopeSubConfiguration.SelectedDurationAttr.ValueChanged -= SelectedDurationAttr_ValueChanged;
            }


            // ChangeState(STOPPED) sets the start-acquisition enable port to true. The next line
            // then overrides it to false, so after shutdown acquisition cannot be started. Keep
            // the two lines in this order.
            this.ChangeState(ScopeInterface.Scope.Attributes.States.STOPPED);

            this.scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            // Pending HMI requests are dropped before the services are ended, so none is left
            // asked once the loop is gone.
            this.ResetHmiServices();
            //Close our Scope services
            this.EndScopeServices();

            // The flag is always true, whether or not the run was interrupted.
            return new object[] { true };
        } //End of AfterRun

        /// <summary>
        /// DoOneStep overriden method: execute one step of the synchronous service
        /// </summary>
        protected override void DoOneStep()
        {
            // The stopwatch is restarted here, so its elapsed time counts from the beginning of
            // this step.
            stepCount++;
            stopwatch.Reset();
            stopwatch.Start();
            // The state is captured before any update. For example, if the step starts in WAITING
            // and the product data moves it to TRIGGERING, Current ends as TRIGGERING and Last as
            // WAITING.
            string previousState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();

            //read the current state
            this.UpdateScopeStateFromProductData();

            // Once a stop has been requested, for example by a failed product-data poll, no HMI
            // request is executed in this step.
            if (!this.StopRequired())
            {
                this.UpdateScopeStateFromHmi();
            }
            // Written on every step. Per the inline note, an unchanged value does not fire
            // ValueChanged, so listeners only see real transitions.
            scopeInterfaceAttrs.ScopeAcquisition.ScopeStateLastAttr.ChangeFromString(this, previousState);//if last == new, no fire ValueChanged event
        } //End of DoOneStep

        /// <summary>
        /// Turns off all five system service enable ports, including configure.
        /// </summary>
        private void DisableScopeServices()
        {
            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
        }

        /// <summary>
        /// Same as DisableScopeServices, except that configuring stays enabled.
        /// </summary>
        private void DisConnectScopeServices()
        {
            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = true;
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
        }

        /// <summary>
        /// Change the state of the scope and perform modification it induced
        /// </summary>
        /// <param name="newState"></param>
        private bool ChangeState(string newState)
        {
            bool isOk = true;
            // Read before anything is written. The TRIGGERING and READY cases use it to act only
            // when the state is really changing, not when the same state is applied again.
            string currentState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString();
            if (newState != null)
            {
                switch (newState)
                {
                    // Idle: only start and configure are offered, and both recording times are
                    // zeroed.
                    case ScopeInterface.Scope.Attributes.States.STOPPED:
                        scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0.0;
                        scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0.0;
                        scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_STOPPED);
                        break;
                    // Armed and waiting: stop and force-trigger-start are offered. The recording
                    // times are zeroed here too.
                    case ScopeInterface.Scope.Attributes.States.WAITING:
                        scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0.0;
                        scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0.0;
                        scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_WAITING);
                        break;
                    // Triggering: stop and force-trigger-stop are offered. Recording times are
                    // left as they are.
                    case ScopeInterface.Scope.Attributes.States.TRIGGERING:
                        scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;

                        //For FS1: In Fast Acquisition mode, while in Triggering
                        //state, we ask to systemPidim to keep traces, and we do not call ClearTracesData to not perturb graphics
                        string scopeConfigName = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                        // Runs only on entry into TRIGGERING with the SlowScope configuration.
                        // Re-applying TRIGGERING, or any other configuration, skips the keep-trace
                        // flag and the trace clearing.
                        if ((newState != currentState) && (scopeConfigName == ScopeInterface.Scope.Configuration.Attributes.SelectedScopeAttrRange.SlowScope))
                        {
                            //put true to ScopeStartAcquisitionProcessKeepTracePrt (if it exist) to inform product services to not clear the traces
                            if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            {
                                // The keep-trace port is optional. When present, it is true only
                                // while the traces are being cleared, because the next statement
                                // resets it to false.
                                scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = true;
                            }
                            //Initialize the current traces corresponding to the active channel
                            this.ClearTracesData();
                        }
                        // Runs on every TRIGGERING call, so the keep-trace port never stays true
                        // after ChangeState returns.
                        if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            // Clear SystemScopeStartAcquisitionProcessKeepTrace
                            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = false;

                        scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_TRIGGERING);

                        // Updates Scope Interface Attributes
                        if (scopeConfigName == ScopeInterface.Scope.Configuration.Attributes.SelectedScopeAttrRange.SlowScope)
                            GetCaptureData();

                        break;
                    // Ready: only stop is offered. The traces are cleared on entry when the
                    // configuration is FastScope, mirroring the SlowScope handling in TRIGGERING.
                    case ScopeInterface.Scope.Attributes.States.READY:
                        scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
                        // ClearTracesData() is moved to ScopeInterface.Scope.Attributes.States.TRIGGERING in case of "slow scope".
                        string scopeConfigNameAcqTrig = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                        // Same entry test as in TRIGGERING, but for FastScope. For example, READY
                        // followed by READY with FastScope clears the traces only the first time.
                        if ((newState != currentState) && (scopeConfigNameAcqTrig == ScopeInterface.Scope.Configuration.Attributes.SelectedScopeAttrRange.FastScope))
                        {
                            //put true to ScopeStartAcquisitionProcessKeepTracePrt (if it exist) to inform product services to not clear the traces
                            if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            {
                                scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = true;
                            }
                            //Initialize the current traces corresponding to the active channel
                            this.ClearTracesData();
                        }
                        if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt != null)
                            // Clear SystemScopeStartAcquisitionProcessKeepTrace
                            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionProcessKeepTracePrt.Value = false;

                        scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = true;
                        scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_READY);
                        break;
                    // NONE offers only stop, and sets Run, StartEnable and StopEnable all false.
                    // The recording times are not touched.
                    case ScopeInterface.Scope.Attributes.States.NONE:
                        scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionEnablePrt.Value = true;
                        scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopEnablePrt.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.RunAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StartEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StopEnableAttr.Value = false;
                        scopeInterfaceAttrs.ScopeAcquisition.StatusAttr.Value = string.Format(Resources.SCOPE_STATE_NONE);
                        break;
                    // Any other string, including an empty one, is rejected here.
                    default:
                        scopeInterfaceAttrs.ScopeAcquisition.RemainingRecordingTimeAttr.Value = 0.0;
                        scopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = 0.0;
                        Debug.WriteLine("ScopeSynchroService:ChangeState Error");
                        isOk = false;
                        break;
                }
                // The state attribute is written only for the recognised states, after all the
                // ports and flags above are in place.
                if (isOk)
                {   // Update scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr's UI, which is not updated in this function
                    Debug.WriteLine("ButtonStateIssue - ChangeState(): Changing ScopeStateCurrentAttr from [" + scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.AsString() + "] to [" + newState + "]");

                    scopeInterfaceAttrs.ScopeAcquisition.ScopeStateCurrentAttr.ChangeFromString(this, newState);
                }
            } //if (newState != null)
            return isOk;
        }

        /// <summary>
        /// Fills CaptureDataValuesAttr of the selected sub-configuration, item by item, with values
        /// read from device parameters. CaptureDataDeviceNamesAttr and CaptureDataPathsAttr are
        /// parallel lists: entry i names a child of the device tree and a parameter path inside its
        /// parameters manager. The attribute read on that parameter is the one named by
        /// MappedDisplayedValueAttr.
        /// </summary>
        private void GetCaptureData()
        {
            Debug.WriteLine("ScopeSynchroService::GetCaptureData() Start");

            Debug.Assert(scopeInterfaceAttrs != null);

            // The attribute name is read once and used for every captured parameter.
            string deviceParameterScopeAttr = scopeInterfaceAttrs.DeviceScopeAttributeMapping.MappedDisplayedValueAttr.Value;
            ScopeGUI.tools.ITreeElement deviceTreeRoot = systemDevice.DevicePMTree;

            string strScopeConfigName = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            // This local hides the field of the same name, so the field set in BeforeRun is not
            // changed here.
            ScopeInterface.ScopeSubConfigAttributes scopeSubConfiguration = null;

            // FS1 - no CaptureData is used in Fast Acquisition Mode.
            if (strScopeConfigName == ScopeInterface.Scope.Configuration.Attributes.SelectedScopeAttrRange.FastScope)
            { ; }
            else
            {
                // If the selected name has no sub-configuration, nothing is captured.
                scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(strScopeConfigName, out scopeSubConfiguration);
                if (scopeSubConfiguration != null)
                {
                    bool pidimCaptureDataEnabled = scopeSubConfiguration.CaptureDataEnabledAttr.Value;
                    Debug.WriteLine("ScopeSynchroService::GetCaptureData() Enable=" + pidimCaptureDataEnabled);

                    // With capture disabled, the method returns before touching any value.
                    if (pidimCaptureDataEnabled == false)
                        return;



                    IList<string> deviceNames = scopeSubConfiguration.CaptureDataDeviceNamesAttr.Value;
                    IList<string> devicePaths = scopeSubConfiguration.CaptureDataPathsAttr.Value;

                    // Lists of different lengths are skipped entirely, because entries could no
                    // longer be paired by index.
                    if (deviceNames.Count == devicePaths.Count)
                    {
                        int i = 0;
                        foreach (string deviceName in deviceNames)
                        {
                            string devicePath = devicePaths[i];

                            // The device is looked up by name among the children of the system
                            // device's parameter tree. An unknown name leaves item i unchanged.
                            ITreeElement treeNode = deviceTreeRoot.GetChild(deviceName);

                            if (treeNode != null)
                            {
                                ParametersManager.Architecture.IParametersManagerPort devicePM = (treeNode.Element as ParametersManager.Architecture.IParametersManagerPort);

                                if (devicePM != null)
                                {
                                    // The path must lead to an IParameter. Any other element, or
                                    // none, triggers the debug failure below and leaves item i
                                    // unchanged.
                                    ParametersManager.Valorizations.Parameters.IParameter deviceParameter = devicePM.GetElement(devicePath) as ParametersManager.Valorizations.Parameters.IParameter;

                                    if (deviceParameter != null)
                                    {
                                        ParametersManager.Valorizations.Attributes.IAttribute attrToGet = deviceParameter.GetAttribute(deviceParameterScopeAttr);

                                        // The raw string value is the fallback, used when the
                                        // display-mode service is absent, throws, or returns
                                        // nothing.
                                        string valuetoPopulate = attrToGet.AsString();

                                        if (kernel.ServicesManager.SynchronousServiceRegistered(PARAMETERS_MANAGER_SERVICES_ID))
                                        {
                                            object[] results = null;
                                            try
                                            {
                                                // The display-mode service is called with the
                                                // attribute itself. Its first result, cast to
                                                // string, replaces the raw value.
                                                results = kernel.ServicesManager.ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, PMServicesType.GetDisplayModeValueOfAttribute, attrToGet);
                                            }
                                            catch
                                            {
                                                // A failing display-mode call is swallowed and the
                                                // raw value is kept.
                                                results = null;
                                            }
                                            if (results != null)
                                            {
                                                if (results.Length > 0)
                                                {
                                                    valuetoPopulate = (string)results[0];
                                                }
                                            }
                                        }

                                        Debug.WriteLine("ScopeSynchroService::GetCaptureData() Set " + "->" + devicePath + " = " + valuetoPopulate);

                                        // Written at index i, which matches the position in the
                                        // names list.
                                        scopeSubConfiguration.CaptureDataValuesAttr.SetItem(i, valuetoPopulate);
                                    }
                                    else
                                    {
                                        Debug.Fail("Device Parameter not founds");
                                    }
                                }
                            }
                            // Incremented for every name, including skipped ones. For example,
                            // with names [A, B, C] and B missing from the tree, items 0 and 2 are
                            // written and item 1 keeps its old value.
                            i++;
                        }
                    }

                }
                Debug.WriteLine("ScopeSynchroService::GetCaptureData() End");
            }
        }

        /// <summary>
        /// For each of the ten channels, clears the trace the channel currently shows. The
        /// channel's active trace index picks a trace path from TracesAttrsDic, and that path keys
        /// TracesDic. A missing index or path skips that channel. If the selected name has no
        /// sub-configuration, nothing is cleared.
        /// </summary>
        private void ClearTracesData()
        {
            string strScopeConfigName = scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
            ScopeInterface.ScopeSubConfigAttributes scopeSubCfg = null;
            bool scopeSubConfigFound = scopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(strScopeConfigName, out scopeSubCfg);
            if (scopeSubConfigFound)
            {
                // The count is fixed at ten, so ChannelsArray and ChannelsLinksArray must each
                // hold at least ten entries, or the indexing throws.
                for (int i = 0; i < 10; i++)
                {
                    ScopeInterface.ChannelAttributes channel = scopeSubCfg.ChannelsConfig.ChannelsArray[i];
                    ScopeInterface.ScopeTraceChannelLinkAttributes traceChannelLink = scopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[i];
                    // For example, an active index of 1 selects TracesAttrsDic[1], whose string
                    // value is the key of the trace to clear.
                    int activeTraceAttrIndex = traceChannelLink.ActiveTraceAttr.Value; //trace index 0; 1 and so on

                    if (traceChannelLink.TracesAttrsDic.ContainsKey(activeTraceAttrIndex))
                    {
                        string tracePath = traceChannelLink.TracesAttrsDic[activeTraceAttrIndex].AsString();
                        if (scopeInterfaceAttrs.ScopeTraces.TracesDic.ContainsKey(tracePath))
                        {
                            ScopeInterface.ScopeTraceAttributes currTrace = null;
                            currTrace = scopeInterfaceAttrs.ScopeTraces.TracesDic[tracePath]; //the trace corresponding to the active channel
                            if (currTrace != null)
                            {
                                // Clear is given this service as the source of the change.
                                currTrace.TraceAttr.Clear(this);
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// InitScopeServices
        /// </summary>
        private bool InitScopeServices()
        {
            // With no system device or no sub-device collection, the result is false and nothing
            // is initialized.
            bool isOk = false;
            if ((systemDevice != null) && (systemDevice.SubDevices != null))
            {
                isOk = true;
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    // A failing sub-device ends the loop, so later sub-devices and the system
                    // services are left uninitialized.
                    isOk &= InitSubDeviceScopeServices(device);
                    if (!isOk)
                    {
                        break;
                    }
                }

                if (isOk)
                {
                    // The system services are started only after every sub-device succeeded. With
                    // no sub-devices at all, they are started directly.
                    isOk &= InitSystemScopeServices();
                }
            }

            return isOk;
        }

        private bool InitSystemScopeServices()
        {
            // The flag accumulates over the six services, in the order listed. Once one is
            // missing, none of the later ones is initialized, even those that exist. For example,
            // a missing SystemConfigureScope leaves only SystemGetScopeData initialized, and the
            // result is false.
            bool isServiceExisting = true;

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemGetScopeData");
            if (isServiceExisting)
            {
                // The result of initializing a service is not checked. Only existence counts
                // toward the return value.
                systemDevice.InitSynchronousDeviceService("SystemGetScopeData");
            }

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemConfigureScope");
            if (isServiceExisting)
            {
                systemDevice.InitSynchronousDeviceService("SystemConfigureScope");
            }

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemStartAcquisition");
            if (isServiceExisting)
            {
                systemDevice.InitSynchronousDeviceService("SystemStartAcquisition");
            }

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemStopAcquisition");
            if (isServiceExisting)
            {
                systemDevice.InitSynchronousDeviceService("SystemStopAcquisition");
            }

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemForceTriggerStart");
            if (isServiceExisting)
            {
                systemDevice.InitSynchronousDeviceService("SystemForceTriggerStart");
            }

            isServiceExisting &= systemDevice.SynchronousServiceExists("SystemForceTriggerStop");
            if (isServiceExisting)
            {
                systemDevice.InitSynchronousDeviceService("SystemForceTriggerStop");
            }


            // True only when all six system scope services exist.
            return isServiceExisting;
        }

        //return true if all sub-devices have Scope services, false otherwise.
        private bool InitSubDeviceScopeServices(RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick)
        {
            // A null device returns false, which makes InitScopeServices fail.
            bool isOk = false;
            if (deviceBrick != null)
            {
                isOk = true;
                // Depth-first: children are handled before their parent. SubDevices must not be
                // null here.
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick childDevice in deviceBrick.SubDevices.Values)//runs through each sub devices of the device
                {
                    // Plain assignment. The first failing child ends the loop, and its false is
                    // returned.
                    isOk = InitSubDeviceScopeServices(childDevice);
                    if (isOk == false)
                    {
                        break;
                    }
                }
                // A device without scope support still returns true when all its children
                // succeeded.
                if ((isOk) && (deviceBrick.ScopeSupported))
                {
                    // All six services must exist before any of them is initialized. One missing
                    // service makes the device fail without initializing anything.
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceStartAcquisition");
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceStopAcquisition");
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceGetScopeData");
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceConfigureScope");
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceForceTriggerStart");
                    isOk &= deviceBrick.SynchronousServiceExists("DeviceForceTriggerStop");
                    if (isOk)
                    {
                        // &= does not short-circuit, so all six initializations are attempted even
                        // after one fails, and the device fails if any of them did.
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceStartAcquisition");
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceStopAcquisition");
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceGetScopeData");
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceConfigureScope");
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceForceTriggerStart");
                        isOk &= deviceBrick.InitSynchronousDeviceService("DeviceForceTriggerStop");
                    }
                }
            }
            return isOk;
        }


        /// <summary>
        /// Unlike initialization, every sub-device is ended whatever happens to the others, then
        /// the system services.
        /// </summary>
        private void EndScopeServices()
        {
            if ((systemDevice != null) && (systemDevice.SubDevices != null))
            {
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick device in systemDevice.SubDevices.Values)
                {
                    EndSubDeviceScopeServices(device);
                }
                this.EndSystemScopeServices();
            }
        }

        private void EndSystemScopeServices()
        {
            // Each service is checked on its own with plain assignment, so one missing service
            // does not prevent ending the others.
            bool isServiceExisting = true;

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemGetScopeData");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemGetScopeData");
            }

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemConfigureScope");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemConfigureScope");
            }

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemStartAcquisition");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemStartAcquisition");
            }

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemStopAcquisition");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemStopAcquisition");
            }

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemForceTriggerStart");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemForceTriggerStart");
            }

            isServiceExisting = systemDevice.SynchronousServiceExists("SystemForceTriggerStop");
            if (isServiceExisting)
            {
                systemDevice.EndSynchronousDeviceService("SystemForceTriggerStop");
            }

        }

        /// <summary>
        /// Ends the scope services of a device tree, children first, mirroring
        /// InitSubDeviceScopeServices. Each service is ended only if it exists, and devices without
        /// scope support are only walked through.
        /// </summary>
        private void EndSubDeviceScopeServices(RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick)
        {
            bool isServiceExisting = false;
            if (deviceBrick != null)
            {
                // SubDevices must not be null here, as in the initialization.
                foreach (RENLAVO.SysDev.Architecture.IDeviceBrick childDevice in deviceBrick.SubDevices.Values)//runs through each sub devices of the devive
                {
                    EndSubDeviceScopeServices(childDevice);//call it recursively
                }
                if (deviceBrick.ScopeSupported)//test if the current devive can deal with scope.
                {
                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceStartAcquisition");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceStartAcquisition");
                    }

                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceStopAcquisition");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceStopAcquisition");
                    }

                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceGetScopeData");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceGetScopeData");
                    }

                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceConfigureScope");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceConfigureScope");
                    }

                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceForceTriggerStart");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceForceTriggerStart");
                    }

                    isServiceExisting = deviceBrick.SynchronousServiceExists("DeviceForceTriggerStop");
                    if (isServiceExisting)
                    {
                        deviceBrick.EndSynchronousDeviceService("DeviceForceTriggerStop");
                    }
                }
            }
        }

        /// <summary>
        /// Update the internal state of the Service depending on the Hmi states
        /// </summary>
        private void UpdateScopeStateFromHmi()
        {
            // ScopeConfigChangedAttr acts as a one-step pulse: it is set after a configure request
            // is processed and cleared at the start of the next HMI pass.
            if (scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value)
            {
                scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value = false;
            }

            // At most one request is run per step, by priority: stop, configure, start,
            // force-trigger-start, force-trigger-stop. A lower-priority request stays in
            // ExecuteServiceAsked until a later step.
            if (scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr.AsString().Equals(ExecutionStates.ExecuteServiceAsked))
            {
                this.ProcessHmiScopeService(scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr);
            }
            else if (scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr.AsString().Equals(ExecutionStates.ExecuteServiceAsked))
            {
                this.ProcessHmiScopeService(scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr);
                // Raised whether the configure call succeeded or failed, since
                // ProcessHmiScopeService reports nothing back.
                scopeInterfaceAttrs.ScopeAcquisition.ScopeConfigChangedAttr.Value = true;
            }
            else if (scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr.AsString().Equals(ExecutionStates.ExecuteServiceAsked))
            {
                this.ProcessHmiScopeService(scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr);
            }
            else if (scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr.AsString().Equals(ExecutionStates.ExecuteServiceAsked))
            {
                this.ProcessHmiScopeService(scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr);
            }
            else if (scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr.AsString().Equals(ExecutionStates.ExecuteServiceAsked))
            {
                this.ProcessHmiScopeService(scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr);
            }
            else
            {
                //nothing to do for the other attributes
            }
        }
        /// <summary>
        /// ProcessHmiScopeSercice: execute a call to product service if serviceAttr asks for execution and manage the return of the call 
        /// </summary>
        /// <param name="serviceAttr"></param>
        private void ProcessHmiScopeService(IExtendedAttribute serviceAttr)
        {
            // Runs the system device service whose name is the request attribute's Id, then
            // records the outcome on that attribute. Success leaves ExecutionSucceeded, a false
            // result leaves ExecutionFailed plus the last-error service and message, and any
            // exception (for example an empty result array or a wrong type) leaves None after
            // notifying the error.
            Debug.Assert(serviceAttr != null);

            object[] results = null;
            try
            {
                // The service receives serviceArguments and reports the state it wants through
                // ScopeStateNewAttr.
                results = systemDevice.ExecuteSynchronousDeviceService(serviceAttr.Id, serviceArguments);

                bool retOk = (bool)results[0];
                if (retOk)
                {
                    string newScopeState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.AsString();
                    // NONE means the service reported no new state, so the current state is kept.
                    if (newScopeState.Equals(ScopeInterface.Scope.Attributes.States.NONE))
                    {
                        //WDM_00063492 ScopeState
                        //nothing to do, the state will be set on next service execution cycle called by SystemDevices 
                    }
                    else
                    {
                        this.ChangeState(newScopeState);
                        // Resetting the new-state attribute to NONE keeps the same state from
                        // being applied again on a later call.
                        scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeInterface.Scope.Attributes.States.NONE);
                    }
                    //update the state of the service attr
                    serviceAttr.ChangeFromString(this, ExecutionStates.ExecutionSucceeded);
                }
                else
                {
                    // On failure, the second result is expected to be the error text. The cast
                    // throws if it is anything other than a string or null.
                    string errMsg = (string)results[1];
                    scopeInterfaceAttrs.ScopeAcquisition.LastErrorServiceAttr.ChangeFromString(this, serviceAttr.Id);
                    scopeInterfaceAttrs.ScopeAcquisition.LastErrorMessageAttr.ChangeFromString(this, errMsg);
                    //update the state of the service attr
                    serviceAttr.ChangeFromString(this, ExecutionStates.ExecutionFailed);
                }
            }
            catch (Exception ex)
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.DEVELOPER, "Hmi Scope Service Call error:" + ex.Message);
                // After an exception the request goes back to None rather than Failed, so it is
                // neither retried nor reported as failed.
                serviceAttr.ChangeFromString(this, ExecutionStates.None);
            }
        }

        /// <summary>
        /// Reset all the HMI Scope Service in a default state
        /// </summary>
        private void ResetHmiServices()
        {
            // Clears all five request attributes, so none is considered asked on the next HMI
            // pass.
            scopeInterfaceAttrs.ScopeServices.SystemStopAcquisitionAttr.ChangeFromString(this, ExecutionStates.None);
            scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeAttr.ChangeFromString(this, ExecutionStates.None);
            scopeInterfaceAttrs.ScopeServices.SystemStartAcquisitionAttr.ChangeFromString(this, ExecutionStates.None);
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStartAttr.ChangeFromString(this, ExecutionStates.None);
            scopeInterfaceAttrs.ScopeServices.SystemForceTriggerStopAttr.ChangeFromString(this, ExecutionStates.None);
        }

        #region Update States

        /// <summary>
        /// Read scope state from product data
        /// </summary>
        private void UpdateScopeStateFromProductData()
        {
            try
            {
                // Called on every step. The service reports the product's scope state by writing
                // ScopeStateNewAttr in the shared interface.
                object[] results = systemDevice.ExecuteSynchronousDeviceService("SystemGetScopeData", serviceArguments);

                //check return
                bool retOk = (bool)results[0];
                // With the as operator, a missing or non-string message becomes null instead of
                // throwing.
                string serviceNameErr = results[1] as string;
                if (retOk)
                {
                    string newScopeState = scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.AsString();
                    // NONE means the product reported no new state, so nothing changes this step.
                    if (newScopeState.Equals(ScopeInterface.Scope.Attributes.States.NONE))
                    {
                        //WDM_00068315
                        //nothing to do, the state will be set by the SystemDevices via the IScope interface on next update (new NbData attribute value) 
                    }
                    else
                    {
                        // The reported state is applied, then reset to NONE so it is used only
                        // once.
                        this.ChangeState(newScopeState);
                        scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeInterface.Scope.Attributes.States.NONE);
                    }

                }
                else
                {
                    Debug.WriteLine("ScopeSynchroService:DoOneStep: Service SystemGetScopeDatamsg=" + serviceNameErr);
                    string errMsg = results[1] as string;
                    // The failure is recorded on the interface for the HMI, and the state is left
                    // as it was.
                    scopeInterfaceAttrs.ScopeAcquisition.LastErrorServiceAttr.ChangeFromString(this, "SystemGetScopeData");
                    scopeInterfaceAttrs.ScopeAcquisition.LastErrorMessageAttr.ChangeFromString(this, errMsg);

                }
            }
            catch
            {
                //we stop the task
                this.Stop();
            }
        }
        #endregion

    } //End of class ScopeSynchroService
} //End of namespace RENLAVO.SysDev.Scope
