/*
 * Three synchronous services fan one call out over the owner device's tree of sub-devices:
 * configure scope, force trigger start and force trigger stop. Each DoExecute keeps the
 * ScopeInterfaceAttributes from its first call's single argument. It then walks the owner's direct
 * sub-devices in order through a static recursive helper and stops at the first failing branch.
 * The helper visits a device's children depth-first, then runs the named per-device service on the
 * device itself when it reports scope support, and folds the replies into one { bool, string }
 * pair. An owner with no sub-devices yields failure and sets the acquisition state to STOPPED. On
 * success the start service sets TRIGGERING, the stop service sets READY, and configure leaves the
 * state unchanged.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Scope.ScopeInterface;
using ParametersManager.Valorizations.Attributes;
using System.Xml.Serialization;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope.System
{
    [DefaultServiceAttribute(true)]
    public class SystemConfigureScope : SynchronousService
    {
        protected const string SERVICE_ID = "SystemConfigureScope";
        /// <summary>
        /// Name of the per-device service run on every scope-supported device in the tree.
        /// SERVICE_ID is the name given to the base class.
        /// </summary>
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceConfigureScope";
        /// <summary>
        /// The owning device, whose SubDevices are the roots of the walk and whose SlotId and
        /// DeviceId fill the failure messages.
        /// </summary>
        protected readonly DeviceBrick deviceBrick = null;
        /// <summary>
        /// Null until the first DoExecute, and the property returns it as is.
        /// </summary>
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return this.scopeInterfaceAttrs; }
        }

        /// <summary>
        /// Latch so that only the first call's argument is stored. Later calls still forward their
        /// own argument array to every device but do not replace the stored attributes.
        /// </summary>
        protected bool bInitialized = false;

        public SystemConfigureScope(IServiceOwner serviceOwner)
            :
            base(SERVICE_ID, serviceOwner)
        {
            // Direct cast: an owner that is not a DeviceBrick throws InvalidCastException, while a
            // null owner only trips the assert in debug builds.
            deviceBrick = (DeviceBrick)serviceOwner;
            Debug.Assert(null != deviceBrick);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(null != arguments);
            // The single argument is the ScopeInterfaceAttributes, and the whole array is passed
            // unchanged to every device service.
            Debug.Assert(1 == arguments.Length);
            if (false == this.bInitialized)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(null != scopeInterfaceAttrs);
                bInitialized = true;
            }

            object[] result = null;
            bool bCompleteSucceeded = false;
            // After the loop, result holds the first failing branch reply, or the last branch
            // reply when all succeed.
            foreach (IDeviceBrick subDevice in this.deviceBrick.SubDevices.Values)
            {
                result = CallDeviceConfigureScopeOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)result[0];
                if (false == bCompleteSucceeded)
                {
                    break;
                }
            }

            // Any reply from a branch, success or failure, is returned without changing the
            // acquisition state.
            if (null != result)
            {
                if ((bool)result[0])
                {
                }
                else
                {
                }
            }
            else
            {
                // Reached only when the owner has no sub-devices, since each loop pass assigns
                // result.
                this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionAttributes.ScopeStateValues.STOPPED.ToString());
                string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                result = new object[] { false, message };
            }

            return result;
        }

        /// <summary>
        /// Depth-first over one branch. The first failing child's reply is remembered, but a
        /// scope-supported device still runs its own service, and a child failure wins over that
        /// reply. Example: children A succeeds and B fails on a supported device, so B's reply is
        /// returned. If the device's reply has fewer than two items, the device's own failure
        /// message is returned instead.
        /// </summary>
        public static object[] CallDeviceConfigureScopeOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            bool bCompleteSucceeded = false;
            object[] subResult = null;
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                subResult = CallDeviceConfigureScopeOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)subResult[0];
                // result is assigned only once, from a failing child. subResult keeps the last
                // child reply seen, which the unsupported branch below returns.
                if (false == bCompleteSucceeded && result == null)
                {
                    result = subResult;
                    break;
                }
            }
            if (deviceBrick.ScopeSupported)
            {
                subResult = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                if (null != subResult)
                {
                    // A short reply overrides everything before it, including a child failure.
                    if (subResult.Length < 2)
                    {
                        Debug.Fail("SystemConfigureScope: unknown return 1");
                        string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                        result = new object[] { false, message };
                    }
                    else if (null == result)
                    {
                        // No child failed, so this device's reply becomes the branch result.
                        result = subResult;
                    }
                    else
                    {
                        // result here can only hold a failing child reply, so its flag is false
                        // and that child failure is kept.
                        if ((bool)result[0])
                        {
                            result = subResult;
                        }
                    }
                }
                else
                {
                    Debug.Fail("SystemConfigureScope: unknown return 2");
                    string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE, deviceBrick.SlotId, deviceBrick.DeviceId);
                    result = new object[] { false, message };
                }
            }
            else
            {
                // Not scope-supported: pass up the last child reply, which is the failing one if
                // the loop broke. A leaf reports success with an empty message.
                if (null != subResult)
                {
                    result = subResult;
                }
                else
                {
                    result = new object[] { true, String.Empty };
                }
            }

            return result;
        }
    }

    [DefaultServiceAttribute(true)]
    public class SystemForceTriggerStart : SynchronousService
    {
        protected const string SERVICE_ID = "SystemForceTriggerStart";
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceForceTriggerStart";
        protected readonly DeviceBrick deviceBrick = null;
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return this.scopeInterfaceAttrs; }
        }

        protected bool bInitialized = false;

        public SystemForceTriggerStart(IServiceOwner serviceOwner)
            :
            base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
            Debug.Assert(null != deviceBrick);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(null != arguments);
            Debug.Assert(1 == arguments.Length);
            if (false == this.bInitialized)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(null != scopeInterfaceAttrs);
                bInitialized = true;
            }

            object[] result = null;
            bool bCompleteSucceeded = false;
            foreach (IDeviceBrick subDevice in this.deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStartOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)result[0];
                if (false == bCompleteSucceeded)
                {
                    break;
                }
            }

            // A null result means the owner has no sub-devices; a failing branch reply is returned
            // unchanged.
            if (null != result)
            {
                if ((bool)result[0])
                {
                    string selectedScopeName = this.ScopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString();
                    ScopeSubConfigAttributes scopeSubConfigAttrs = null;
                    // When the selected scope name has no entry, the per-channel pass is skipped.
                    bool bContainsScope = this.ScopeInterfaceAttrs.ScopeConfig.ScopeSubConfigDic.TryGetValue(selectedScopeName, out scopeSubConfigAttrs);
                    if (bContainsScope)
                    {
                        IList<PairDoubleAttribute> enableChannelDecalages = new List<PairDoubleAttribute>();
                        for (int channelId = 0; channelId < 10; ++channelId)
                        {
                            ChannelAttributes channelAttrs = scopeSubConfigAttrs.ChannelsConfig.ChannelsArray[channelId];
                            ScopeTraceChannelLinkAttributes traceLinkAttrs = this.ScopeInterfaceAttrs.ScopeTraceChannelLinks.ChannelsLinksArray[channelId];
                            int selectedTraceId = traceLinkAttrs.ActiveTraceAttr.Value;
                            if (traceLinkAttrs.TracesAttrsDic.ContainsKey(selectedTraceId))
                            {
                                string selectedTraceName = traceLinkAttrs.TracesAttrsDic[selectedTraceId].AsString();
                            }
                        }
                    }
                    // DateTime.Now.Ticks counts 100 ns intervals in local time, so dividing by 10
                    // gives microseconds. One second, 10,000,000 ticks, becomes 1,000,000.
                    double startRecordingTime = (double)DateTime.Now.Ticks / 10;
                    this.ScopeInterfaceAttrs.ScopeAcquisition.StartRecordingTimeAttr.Value = startRecordingTime;
                    // TRIGGERING is set only after every branch succeeded and the start time is
                    // stored.
                    this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionAttributes.ScopeStateValues.TRIGGERING.ToString());
                }
                else
                {
                }
            }
            else
            {
                this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionAttributes.ScopeStateValues.STOPPED.ToString());
                string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START, deviceBrick.SlotId, deviceBrick.DeviceId);
                result = new object[] { false, message };
            }
            return result;
        }

        /// <summary>
        /// Unlike the configure helper, a failing child stops this device's own service from
        /// running.
        /// </summary>
        public static object[] CallDeviceForceTriggerStartOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            // Starts true so that a device with no children counts as successful and its own
            // service runs.
            bool bCompleteSucceeded = true;
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                // result tracks the latest child reply; after a break it is the failing one.
                result = CallDeviceForceTriggerStartOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)result[0];
                if (false == bCompleteSucceeded)
                {
                    break;
                }
            }
            if (deviceBrick.ScopeSupported)
            {
                if (bCompleteSucceeded)
                {
                    // A null reply is returned as is. Only a reply with fewer than two items
                    // becomes a failure.
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                    if (null != result)
                    {
                        if (result.Length < 2)
                        {
                            Debug.Fail("SystemForceTriggerStart: unknown return 1");
                            string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START, deviceBrick.SlotId, deviceBrick.DeviceId);
                            result = new object[] { false, message };
                        }
                    }
                }
                else
                {
                    // A child branch failed on a scope-supported device: the child's reply is
                    // replaced by this device's failure message.
                    Debug.Fail("SystemForceTriggerStart: unknown return 2");
                    string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START, deviceBrick.SlotId, deviceBrick.DeviceId);
                    result = new object[] { false, message };
                }
            }
            else
            {
                // Not scope-supported: pass up the last child reply, or report success with an
                // empty message when there are no children.
                if (result == null)
                {
                    result = new object[] { true, String.Empty };
                }
            }
            return result;
        }
    }

    [DefaultServiceAttribute(true)]
    public class SystemForceTriggerStop : SynchronousService
    {
        protected const string SERVICE_ID = "SystemForceTriggerStop";
        protected const string SUB_DEVICE_SERVICE_ID = "DeviceForceTriggerStop";
        protected readonly DeviceBrick deviceBrick = null;
        private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
        public ScopeInterfaceAttributes ScopeInterfaceAttrs
        {
            get { return this.scopeInterfaceAttrs; }
        }

        protected bool bInitialized = false;

        public SystemForceTriggerStop(IServiceOwner serviceOwner)
            :
            base(SERVICE_ID, serviceOwner)
        {
            deviceBrick = (DeviceBrick)serviceOwner;
            Debug.Assert(null != deviceBrick);
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            Debug.Assert(null != arguments);
            Debug.Assert(1 == arguments.Length);
            if (false == this.bInitialized)
            {
                this.scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
                Debug.Assert(null != scopeInterfaceAttrs);
                bInitialized = true;
            }

            object[] result = null;
            bool bCompleteSucceeded = false;
            foreach (IDeviceBrick subDevice in this.deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStopOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)result[0];
                if (false == bCompleteSucceeded)
                {
                    break;
                }
            }

            if (null != result)
            {
                if ((bool)result[0])
                {
                    // Every branch succeeded, so the scope goes back to READY.
                    this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionAttributes.ScopeStateValues.READY.ToString());
                }
                else
                {
                }
            }
            else
            {
                // As in configure, this is reached only when the owner has no sub-devices.
                this.ScopeInterfaceAttrs.ScopeAcquisition.ScopeStateNewAttr.ChangeFromString(this, ScopeAcquisitionAttributes.ScopeStateValues.STOPPED.ToString());
                string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);
                result = new object[] { false, message };
            }

            return result;
        }

        /// <summary>
        /// Same walk as the start helper, with two differences. A null device reply becomes a
        /// failure. A failing child on a scope-supported device has its own reply passed up
        /// unchanged, because no branch here replaces it.
        /// </summary>
        public static object[] CallDeviceForceTriggerStopOnSubDevice(IDeviceBrick deviceBrick, object[] arguments)
        {
            object[] result = null;
            bool bCompleteSucceeded = true;
            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                result = CallDeviceForceTriggerStopOnSubDevice(subDevice, arguments);
                bCompleteSucceeded = (bool)result[0];
                if (false == bCompleteSucceeded)
                {
                    break;
                }
            }
            if (deviceBrick.ScopeSupported)
            {
                // When a child failed, this device's service is skipped and result still holds
                // that child's failing reply.
                if (bCompleteSucceeded)
                {
                    result = deviceBrick.ExecuteSynchronousDeviceService(SUB_DEVICE_SERVICE_ID, arguments);
                    if (null != result)
                    {
                        if (result.Length < 2)
                        {
                            Debug.Fail("SystemForceTriggerStop: unknown return 1");
                            string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);
                            result = new object[] { false, message };
                        }
                    }
                    else
                    {
                        Debug.Fail("SystemForceTriggerStop: unknown return 2");
                        string message = String.Format(Resources.SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP, deviceBrick.SlotId, deviceBrick.DeviceId);
                        result = new object[] { false, message };
                    }
                }
            }
            else
            {
                // A device without scope support and without children reports success with an
                // empty message.
                if (result == null)
                {
                    result = new object[] { true, String.Empty };
                }
            }
            return result;
        }
    }
}
