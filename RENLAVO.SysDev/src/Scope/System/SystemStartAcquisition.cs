/*
 * Starts scope acquisition across a device tree and sets the resulting scope state. DoExecute
 * disables SystemConfigureScopeEnablePrt, then starts each direct sub device's subtree through the
 * recursive CallDeviceStartAcquisitionOnSubDevice. On the first failure it stops all direct sub
 * devices through SystemStopAcquisition's static method and requests STOPPED. On success it
 * requests WAITING, the state in which SystemGetScopeData checks the start trigger.
 */
using System;
using System.Diagnostics;
using RENLAVO.SysDev.Properties;
using any = System.Object;

using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Architecture;

using RENLAVO.SysDev.Scope.ScopeInterface;
using ScopeGUI.tools;
using ParametersManager.Valorizations.Attributes;


namespace RENLAVO.SysDev.Scope.System
{
	#region SystemStartAcquisition

    /// <summary>
    ///		Starts Scope acquisition
    /// </summary>
    /// <SumUp>
    /// 
    /// starts the acquisition
    /// 
    /// </SumUp>
    /// <DoXml>
    /// 
    ///   <!-- Start Acquisition Service -->
    ///   <Service ID="SystemStartAcquisition" xlink:label="SystemStartAcquisition">
    ///      <Authorization Type="READ_ONLY"/>
    ///      <Paragraph xml:space="preserve">
    ///Start scope acquisition
    ///      </Paragraph>
    ///   </Service>
    /// 
    /// </DoXml>
    /// 
    [DefaultService(true)]
    public class SystemStartAcquisition : SynchronousService
    {
        private const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";
        protected const string SERVICE_ID = "SystemStartAcquisition";
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceStartAcquisition";

        public ScopeInterfaceAttributes ScopeInterfaceAttrs { get { return this.scopeInterfaceAttrs; } }

        protected readonly DeviceBrick deviceBrick = null;
        /// <summary>
        /// Captured from the first call's argument only; later calls reuse it.
        /// </summary>
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        protected bool bInitialized = false;

        public SystemStartAcquisition(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
            // Throws InvalidCastException if the owner is not a DeviceBrick.
            this.deviceBrick = (DeviceBrick)serviceOwner;
            Debug.Assert(this.deviceBrick != null);
        }

        protected override any[] DoExecute(params any[] arguments)
        {
            Debug.Assert(arguments != null);
            Debug.Assert(arguments.Length == 1);
            if (this.bInitialized == false)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(this.scopeInterfaceAttrs != null);
                bInitialized = true;
            }


            // Cleared before any sub device is started, on every call whatever the outcome.
            scopeInterfaceAttrs.ScopeServices.SystemConfigureScopeEnablePrt.Value = false;
            any[] result = null;

            bool ok = false;

            //first call sub devices to start the acquisition
            foreach (IDeviceBrick deviceBrick in this.deviceBrick.SubDevices.Values)
            {
                // The first failure ends the loop after stopping acquisition on every direct sub
                // device, including those not yet started; the stop results are ignored.
                result = CallDeviceStartAcquisitionOnSubDevice(deviceBrick, arguments);
                ok = (bool)result[0];
                if (ok == false)
                {
                    StopAcquisition(arguments); // If an error occured, the acquisition must be stopped for the others OperationalPieces (FEM and SCOPE)

                    break; // the for loop
                }
            }
            // A success requests WAITING and a failure STOPPED; the sub device's result is
            // returned either way.
            if (result != null)
            {
                if ((bool)result[0])
                {
                    // the acquisition has been started: go to the waiting state
                    this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "WAITING");
                }
                else
                {
                    this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");
                }
            }
            else // if there is none result, then something went wrong
            {
                // result is null only when there are no sub devices, so a childless system brick
                // never starts.
                this.scopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, "STOPPED");

                string errorMessage = string.Format(Resources.SCOPE_SYSTEM_SERVICE_START_ACQUISITION, this.deviceBrick.SlotId, this.deviceBrick.DeviceId);
                result = new any[] { false, errorMessage };
            }

            return result;
        }

        #region public static CallDeviceStartAcquisitionOnSubDevice
        /// <summary>
        /// Depth-first, children before the brick; ok starts true so a brick without children can
        /// start itself. After a child fails, a scope-capable brick is not started and the failing
        /// child's result is returned. Otherwise the brick's own reply replaces the child result,
        /// and a null or shorter-than-two reply becomes a failure. A brick without scope support
        /// returns its last child's result, or {true, ""} when it has none.
        /// </summary>
        public static any[] CallDeviceStartAcquisitionOnSubDevice(IDeviceBrick deviceBrick, any[] arguments)
        {
            any[] result = null;

            bool ok = true;
            foreach (IDeviceBrick subDeviceBrick in deviceBrick.SubDevices.Values)
            {
                result = SystemStartAcquisition.CallDeviceStartAcquisitionOnSubDevice(subDeviceBrick, arguments);
                ok = (bool)result[0];
                if (ok == false)
                {
                    // return false with a diagnostic message as soon as possible
                    break; // the for loop
                }
            }
            if (deviceBrick.ScopeSupported)
            {
                if (ok)
                {
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                    if (result != null)
                    {
                        if (result.Length < 2) // at least two parameters expected!
                        {
                            Debug.Fail("SystemStartAcquisition: unknown return 1");
                            string errorMessage = string.Format(Resources.SCOPE_START_ACQUISITION_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);
                            result = new any[] { false, errorMessage };
                        }
                    }
                    else
                    {
                        Debug.Fail("SystemStartAcquisition: unknown return 2");
                        string errorMessage = string.Format(Resources.SCOPE_START_ACQUISITION_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);
                        result = new any[] { false, errorMessage };
                    }
                }
            }
            else
            {
                if (result == null)
                {
                    result = new any[] { true, string.Empty };
                }
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Asks each direct sub device's subtree to stop via SystemStopAcquisition's static method;
        /// replies, including failures, are discarded.
        /// </summary>
        private void StopAcquisition(any[] arguments)
        {
            foreach (IDeviceBrick deviceBrick in this.deviceBrick.SubDevices.Values)
            {
                SystemStopAcquisition.CallDeviceStopAcquisitionOnSubDevice(deviceBrick, arguments);
            }
        }
    }
	#endregion
}
