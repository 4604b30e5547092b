using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Xml;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Configurations;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// CheckIsServiceAuthorized find all service according to given rules and mode.
  /// </summary>
  [DefaultServiceAttribute(true)]
  public class CheckIsServiceAuthorized : SynchronousService
  {
    #region Constants
    /// <summary>
    /// Id of the service
    /// </summary>
    private const string _ServiceID = "CheckIsServiceAuthorized";

    /// <summary>
    /// The current UC value from the drive
    /// </summary>
    protected const string CURRENT_UC = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";

    /// <summary>
    /// The attribute that give information about the color of the compare button
    /// </summary>
    protected const string COMPARE_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CompareMode";

    /// <summary>
    /// Param of panel active Attribute.
    /// </summary>
    protected const string COMMAN_ACTIVE_STATE = "MDL#Environment|CFG#CommandStates|PRM#Command.Connect|ATB#command.state";

    /// <summary>
    /// Path that give Control panel active state 
    /// </summary>
    protected const string CONTROL_ACTIVE_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";

    /// <summary>
    /// Path that give info about scope state 
    /// </summary>
    protected const string SCOPE_STATE = "MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent";
    /// <summary>
    /// Connexion status path
    /// </summary>
    protected const string CONNEXION_STATUS_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

    /// <summary>
    /// drive states path
    /// </summary>
    protected const string DRIVE_STATES_PATH = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#";

    /// <summary>
    /// Attribute value;
    /// </summary>
    protected const string ATB_VALUE = "|ATB#value";

    /// <summary>
    /// MemoInProgress Path
    /// </summary>
    protected const string MEMO_IN_PROGRESS = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#MemoInProgress|ATB#value";

    /// <summary>
    /// Path of HighPowerSupply attribute
    /// </summary>
    protected const string HIGH_POWER_SUPPLY = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#HighPowerSupply|ATB#value";

    /// <summary>
    /// Path of MotorRunning attribute
    /// </summary>
    protected const string MOTOR_RUNNING = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#MotorRunning|ATB#value";

    /// <summary>
    /// Path of CurrentInjection attribute
    /// </summary>
    protected const string CURRENT_INJECTION = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#CurrentInjection|ATB#value";

    /// <summary>
    /// Path of RunningForward attribute
    /// </summary>
    protected const string RUNNING_FORWARD = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#RunningForward|ATB#value";

    /// <summary>
    /// Path of InFault attribute
    /// </summary>
    protected const string IN_FAULT = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#InFault|ATB#value";

    /// <summary>
    /// Path of FaultDetails attribute
    /// </summary>
    protected const string FAULT_DETAILS = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#FaultDetails|ATB#value";

    /// <summary>
    /// Path of FaultResetAllowed attribute
    /// </summary>
    protected const string FAULT_RESET_ALLOWED = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#FaultResetAllowed|ATB#value";

    /// <summary>
    /// Path of DeviceControledByAnotherPS3 attribute
    /// </summary>
    protected const string DEVICE_CONTROLED_BY_ANOTHER_PS3 = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#DeviceControledByAnotherPS3|ATB#value";

    /// <summary>
    /// Path of DeviceControledByPS3 attribute
    /// </summary>
    protected const string DEVICE_CONTROLED_BY_PS3 = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#DeviceControledByPS3|ATB#value";

    /// <summary>
    /// Path of LocalModeForced attribute
    /// </summary>
    protected const string LOCAL_MODE_FORCED = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#LocalModeForced|ATB#value";

    /// <summary>
    /// Path of ReadyForGatingRequest attribute
    /// </summary>
    protected const string READY_FOR_GATING_REQUEST = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#ReadyForGatingRequest|ATB#value";

    /// <summary>
    /// Path of NotReadyForGatingRequest_DisableVolta attribute
    /// </summary>
    protected const string DISABLE_VOLTA = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#NotReadyForGatingRequest_DisableVolta|ATB#value";

    /// <summary>
    /// Path of NotReadyForGatingRequest_DCStop attribute
    /// </summary>
    protected const string DC_STOP = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#NotReadyForGatingRequest_DCStop|ATB#value";

    /// <summary>
    /// Path of NotReadyForGatingRequest_FastStop attribute
    /// </summary>
    protected const string FAST_STOP = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#NotReadyForGatingRequest_FastStop|ATB#value";

    /// <summary>
    /// Path of NotReadyForGatingRequest_PowerRemoval attribute
    /// </summary>
    protected const string POWER_REMOVAL = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#NotReadyForGatingRequest_PowerRemoval|ATB#value";

    /// <summary>
    /// Path of Velocity attribute
    /// </summary>
    protected const string VELOCITY = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#Velocity|ATB#value";

    /// <summary>
    /// Path of LocalStop attribute
    /// </summary>
    protected const string LOCAL_STOP = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#LocalStop|ATB#value";

    /// <summary>
    /// Path of ForcedLocal attribute
    /// </summary>
    protected const string FORCED_LOCAL = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#ForcedLocal|ATB#value";

    /// <summary>
    /// Path of ForceRun attribute
    /// </summary>
    protected const string FORCE_RUN = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#ForceRun|ATB#value";
    
    /// <summary>
    /// Path of NoPower attribute
    /// </summary>
    protected const string NO_POWER = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#NoPower|ATB#value";

    /// <summary>
    /// Path of Autotune Running attribute
    /// </summary>
    protected const string AUTOTUNE_RUNNING = "MDL#Environment|CFG#States|CFG#ApplicativeStates|CFG#AdditionnalStates|CFG#AutotuneStates|PRM#Running|ATB#value";
    #endregion

    #region Fields
    /// <summary>
    /// Connection status Attribute.
    /// </summary>
    private IAttribute connectedAtt;

    /// <summary>
    /// The commandPanelActive Attribute.
    /// </summary>
    protected IAttribute isCommandPanelActive;

    /// <summary>
    /// Scope State
    /// </summary>
    protected Int32EnumAttribute scopeState;

    /// <summary>
    /// Control panel active Attribute.
    /// </summary>
    protected IAttribute isControlPanelActive;

    /// <summary>
    /// MemoInProgress Attribute.
    /// </summary>
    protected IAttribute memoInProgress;

    /// <summary>
    /// HighPowerSupply attribute
    /// </summary>
    protected IAttribute highPowerSupply;

    /// <summary>
    /// MotorRunning attribute
    /// </summary>
    protected IAttribute motorRunning;

    /// <summary>
    /// CurrentInjection attribute
    /// </summary>
    protected IAttribute currentInjection;

    /// <summary>
    /// RunningForward attribute
    /// </summary>
    protected IAttribute runningForward;

    /// <summary>
    /// InFault attribute
    /// </summary>
    protected IAttribute inFault;

    /// <summary>
    /// FaultDetails attribute
    /// </summary>
    protected UInt16Attribute faultDetails;

    /// <summary>
    /// FaultResetAllowed attribute
    /// </summary>
    protected IAttribute faultResetAllowed;

    /// <summary>
    /// DeviceControledByAnotherPS3 attribute
    /// </summary>
    protected IAttribute deviceControledByAnotherPS3;

    /// <summary>
    /// DeviceControledByPS3 attribute
    /// </summary>
    protected IAttribute deviceControledByPS3;

    /// <summary>
    /// LocalModeForced attribute
    /// </summary>
    protected IAttribute localModeForced;

    /// <summary>
    /// ReadyForGatingRequest attribute
    /// </summary>
    protected IAttribute readyForGatingRequest;

    /// <summary>
    /// NotReadyForGatingRequest_DisableVolta attribute
    /// </summary>
    protected IAttribute notReadyForGatingRequest_DisableVolta;

    /// <summary>
    /// NotReadyForGatingRequest_DCStop attribute
    /// </summary>
    protected IAttribute notReadyForGatingRequest_DCStop;

    /// <summary>
    /// NotReadyForGatingRequest_FastStop attribute
    /// </summary>
    protected IAttribute notReadyForGatingRequest_FastStop;

    /// <summary>
    /// NotReadyForGatingRequest_PowerRemoval attribute
    /// </summary>
    protected IAttribute notReadyForGatingRequest_PowerRemoval;

    /// <summary>
    /// Velocity attribute
    /// </summary>
    protected Int16Attribute velocity;

    /// <summary>
    /// LocalStop attribute
    /// </summary>
    protected IAttribute localStop;

    /// <summary>
    /// ForcedLocal attribute
    /// </summary>
    protected IAttribute forcedLocal;

    /// <summary>
    /// ForceRun attribute
    /// </summary>
    protected IAttribute forceRun;

    /// <summary>
    /// Autotune Running Attribute
    /// </summary>
    protected IAttribute autotuneRunning;

    /// <summary>
    /// The current UC attribute.
    /// </summary>
    protected IAttribute currentUC;

    /// <summary>
    /// dataModel
    /// </summary>
    protected readonly SystemDeviceBrick systemDevice;

    /// <summary>
    /// Compare mode attribute
    /// </summary>
    private IAttribute compareModeAtt;

    /// <summary>
    /// Specifies whether this is the first warning displayed or not.
    /// </summary>
    protected Boolean isFirstWarning = true;

    /// <summary>
    /// Provides the table of services authorizations which are linked to this product
    /// </summary>
    private Dictionary<String, AddCustomizedServiceAutorization> authorizationsServicesTable = new Dictionary<String, AddCustomizedServiceAutorization>();
    #endregion

    #region Construction

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="serviceOwner">Back reference to element owner of this service.</param>
    public CheckIsServiceAuthorized(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner)
      : base(_ServiceID, (IServiceOwner)serviceOwner)
    {
      this.systemDevice = serviceOwner as SystemDeviceBrick;
    }

    #endregion

    #region IBrick Implementation

    /// <see cref="ArchitectureLayer.Services.SynchronousService::BeforeExecute()"/>
    public override bool BeforeExecute()
    {
      // Attributes are looked up once; currentUC serves as the marker that the cache is filled. If
      // CURRENT_UC resolves to null, the lookups are repeated on every call.
      if (currentUC == null)
      {
        this.currentUC = systemDevice.extraDataParametersManager.GetAttribute(CURRENT_UC);
        this.connectedAtt = this.systemDevice.extraDataParametersManager.GetAttribute(CONNEXION_STATUS_PATH);
        this.compareModeAtt = this.systemDevice.extraDataParametersManager.GetAttribute(COMPARE_MODE);
        this.isCommandPanelActive = this.systemDevice.extraDataParametersManager.GetAttribute(COMMAN_ACTIVE_STATE);
        this.isControlPanelActive = this.systemDevice.extraDataParametersManager.GetAttribute(CONTROL_ACTIVE_STATE);
        // Hard casts: if the attribute at this path has another type, this throws
        // InvalidCastException. The same applies to faultDetails and velocity below.
        this.scopeState = (Int32EnumAttribute)this.systemDevice.extraDataParametersManager.GetAttribute(SCOPE_STATE);
        this.memoInProgress = this.systemDevice.extraDataParametersManager.GetAttribute(MEMO_IN_PROGRESS);
        this.highPowerSupply = this.systemDevice.extraDataParametersManager.GetAttribute(HIGH_POWER_SUPPLY);
        this.motorRunning = this.systemDevice.extraDataParametersManager.GetAttribute(MOTOR_RUNNING);
        this.currentInjection = this.systemDevice.extraDataParametersManager.GetAttribute(CURRENT_INJECTION);
        this.runningForward = this.systemDevice.extraDataParametersManager.GetAttribute(RUNNING_FORWARD);
        this.inFault = this.systemDevice.extraDataParametersManager.GetAttribute(IN_FAULT);
        this.faultDetails = (UInt16Attribute)this.systemDevice.extraDataParametersManager.GetAttribute(FAULT_DETAILS);
        this.faultResetAllowed = this.systemDevice.extraDataParametersManager.GetAttribute(FAULT_RESET_ALLOWED);
        this.deviceControledByAnotherPS3 = this.systemDevice.extraDataParametersManager.GetAttribute(DEVICE_CONTROLED_BY_ANOTHER_PS3);
        this.deviceControledByPS3 = this.systemDevice.extraDataParametersManager.GetAttribute(DEVICE_CONTROLED_BY_PS3);
        this.localModeForced = this.systemDevice.extraDataParametersManager.GetAttribute(LOCAL_MODE_FORCED);
        this.readyForGatingRequest = this.systemDevice.extraDataParametersManager.GetAttribute(READY_FOR_GATING_REQUEST);
        this.notReadyForGatingRequest_DisableVolta = this.systemDevice.extraDataParametersManager.GetAttribute(DISABLE_VOLTA);
        this.notReadyForGatingRequest_DCStop = this.systemDevice.extraDataParametersManager.GetAttribute(DC_STOP);
        this.notReadyForGatingRequest_FastStop = this.systemDevice.extraDataParametersManager.GetAttribute(FAST_STOP);
        this.notReadyForGatingRequest_PowerRemoval = this.systemDevice.extraDataParametersManager.GetAttribute(POWER_REMOVAL);
        this.velocity = (Int16Attribute)this.systemDevice.extraDataParametersManager.GetAttribute(VELOCITY);
        this.localStop = this.systemDevice.extraDataParametersManager.GetAttribute(LOCAL_STOP);
        this.forcedLocal = this.systemDevice.extraDataParametersManager.GetAttribute(FORCED_LOCAL);
        this.forceRun = this.systemDevice.extraDataParametersManager.GetAttribute(FORCE_RUN);
        this.autotuneRunning = this.systemDevice.extraDataParametersManager.GetAttribute(AUTOTUNE_RUNNING);
      }
      return base.BeforeExecute();
    }

    /// <see cref="ArchitectureLayer.Services.ASynchronousService::Execute(Object[])"/>
    protected override object[] DoExecute(params object[] arguments)
    {
      ServiceResult retVal = ServiceResult.Accepted;

      // Called here so the attribute cache is filled even when a caller runs DoExecute without
      // going through BeforeExecute.
      this.BeforeExecute();

      // arguments[0] is the id of the service to check, and optional arguments[1] must be an
      // object[] holding that service's own arguments. A missing or non-string id leaves the
      // result at accepted.
      if (arguments != null && arguments.Length != 0 && arguments[0] is string)
      {
        String serviceToCheck = (String)arguments[0];
        Object[] serviceArgs = null;

        if (arguments.Length > 1)
        {
          // Hard cast: a non-array second argument throws InvalidCastException.
          serviceArgs = (Object[])arguments[1];
        }

        // Services that are not registered, whether synchronous, synchronous for this device or
        // asynchronous, are accepted without any check.
        if (!string.IsNullOrEmpty(serviceToCheck) && (kernel.ServicesManager.SynchronousServiceRegistered(serviceToCheck)
            || kernel.ServicesManager.SynchronousServiceRegistered(serviceToCheck, this.systemDevice) || kernel.ServicesManager.AsynchronousServiceRegistered(serviceToCheck)))
        {
          // A customized rule for the id fully replaces IsAuthorizedService; the default checks do
          // not run for it.
          retVal = authorizationsServicesTable.ContainsKey(serviceToCheck) ? authorizationsServicesTable[serviceToCheck](serviceToCheck, serviceArgs) : this.IsAuthorizedService(serviceToCheck, serviceArgs);
        }
      }

      // The leading true is returned with every result; the decision itself is in the second
      // element.
      return new object[] { true, retVal };
    }

    #endregion

    #region Public or protected Methods
    /// <summary>
    /// Adds the customized service autorization fals.
    /// </summary>
    /// <param name="serviceId">The service id.</param>
    /// <param name="addCustomizedServiceAuthorization">The add customized service authorization fals.</param>
    protected void AddCustomizedServiceAutorization(String serviceId, AddCustomizedServiceAutorization addCustomizedServiceAuthorization)
    {
      // The first rule registered for an id wins; later registrations for the same id are ignored
      // without notice.
      if (!authorizationsServicesTable.ContainsKey(serviceId))
      {
        this.authorizationsServicesTable.Add(serviceId, addCustomizedServiceAuthorization);
      }
    }

    /// <summary>
    /// checks the given service and service args and performs the necessary action.    
    /// </summary>
    /// <param name="serviceId">The given service.</param>
    /// <param name="serviceArgs">Service args.</param>
    /// <returns>Service result</returns>
    protected virtual ServiceResult IsAuthorizedService(String serviceId, object[] serviceArgs)
    {
      ServiceResult retVal = ServiceResult.Accepted;

      switch (serviceId)
      {
        case "Disconnect":
          // connectedAtt and both panel attributes are dereferenced without a null check, so a
          // missing one throws here. Disconnect is blocked while online and either the command
          // panel or the control panel is active.
          bool isCommandActive = (connectedAtt.AsString() == "ONLINE") && (this.isCommandPanelActive.AsBoolean() || this.isControlPanelActive.AsBoolean());

          if (isCommandActive)
          {
            this.systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("SafetyPopup.SafetyCommandActiveDanger");
            retVal = ServiceResult.Rejected;
          }
          else
          {
            retVal = ServiceResult.Accepted;
          }

          // Reject disconnect during scope acquisition
          if (retVal == ServiceResult.Accepted && connectedAtt != null && connectedAtt.AsString() == "ONLINE" &&
              scopeState != null && (scopeState.AsString() == "TRIGGERING" || scopeState.AsString() == "READY"))
          {
            // "Application disconnection"
            // Disconnection from drive is not possible in this phase. Please try again later.
            this.systemDevice.functionManager.DisplayMessageDialogBox(
              new MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok,
                          Properties.Resources.DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_TITLE),
              new List<String>() { Properties.Resources.DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_MESSAGE }
              );
            retVal = ServiceResult.Rejected;
          }
          break;
        case "Connect":
          // Once the first warning has been confirmed, later Connect requests pass without a
          // prompt.
          retVal = this.DisplayFirstActivationDangerScreen(serviceId) ? ServiceResult.Accepted : ServiceResult.Rejected;
          break;

        case "Upload":
        case "Download":
          {
            bool isUserOk = this.DisplayFirstActivationDangerScreen(serviceId);

            if (!isUserOk)
            {
              // serviceArgs[0] must be the progress id string; a null serviceArgs throws inside
              // the notifier.
              this.NotifyUploadOrDownloadCancelled(serviceId, serviceArgs);

              // In PS3 FDT mode a refusal is reported as cancelled rather than rejected, which
              // matches the success=false sent in the notification.
              retVal = this.systemDevice.IsPS3FDT() ? ServiceResult.Cancelled : ServiceResult.Rejected;
            }
            else
            {
              retVal = ServiceResult.Accepted;
            }
          }
          break;
        default:
          retVal = ServiceResult.Accepted;
          break;
      }

      return retVal;
    }

    /// <summary>
    /// Shows the FirstActivationDangerScreen message and returns whether download mode is successfully activated.
    /// through the complex dialog box.
    /// </summary>
    /// <param name="serviceId">Service Id</param>
    /// <returns>true if first dialog confirmed, false otherwise.</returns>
    protected bool DisplayFirstActivationDangerScreen(String serviceId)
    {
      Boolean isServiceAuthorized = false;

      // The prompt is shown at most until the user confirms it once for this service instance.
      // After that every service id is authorized.
      if (this.isFirstWarning)
      {
        // On the first call, any other service id returns false without a prompt.
        if (serviceId == "Upload" || serviceId == "Download" || serviceId == "Connect")
        {
          // If the drive is in COMPARE_MODE i.e. compareMode = DOWNLOAD_COMPARE then do not display any warning
          if (compareModeAtt != null && "DOWNLOAD_COMPARE".Equals(compareModeAtt.AsString()))
          {
            Debug.WriteLine("JDO::compareModeAtt.AsString()=" + compareModeAtt.AsString());
            Debug.WriteLine("JDO::CheckIsServiceAuthorised::DisplayFirstActivationDangerScreen()::DOWLOAD_COMPARE Active, donot display warning");
            isServiceAuthorized = true;
          }
          else
          {
            Object[] dialogResult = this.systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("SafetyPopup.FirstActivationDangerScreen");
            // Only a first result element equal to 1 counts as confirmation. A null result, or
            // closing the dialog any other way, refuses the request and asks again next time.
            if (dialogResult != null && (int)dialogResult[0] == 1)
            {
              isServiceAuthorized = true;
              this.isFirstWarning = false;
            }
          }
        }
      }
      else
      {
        isServiceAuthorized = true;
      }

      return isServiceAuthorized;
    }

    /// <summary>
    /// Send the event "URX_UPLOAD-DOWNLOAD_CANCELLED" to SystemProtocolManager.
    /// </summary>
    /// <param name="serviced">Service Id</param>
    /// <param name="serviceArgs">serviceArgument</param>
    protected void NotifyUploadOrDownloadCancelled(String serviced, Object[] serviceArgs)
    {
      String progressUuid = (String)serviceArgs[0];
      String eventTag;
      String travelTag;

      StringBuilder message = new StringBuilder();
      XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, message);

      if (serviced == "Upload")
      {
        eventTag = "UploadFinished";
        travelTag = "OnUploadFinished";
      }
      else if (serviced == "Download")
      {
        eventTag = "DownloadFinished";
        travelTag = "OnDownloadFinished";
      }
      else
      {
        // Only Upload and Download are valid here; any other id throws before anything is written.
        throw new Exception("CheckIsServiceAuthorized notification unknown");
      }

      Tools.Xml.Writing.StartBuffer(writer, eventTag);
      writer.WriteAttributeString("invokeId", progressUuid);
      // The success flag is false in PS3 FDT mode and true otherwise, even though the operation
      // was cancelled in both cases.
      Boolean success = systemDevice.IsPS3FDT() ? false : true;
      writer.WriteAttributeString("success", success.ToString());
      Tools.Xml.Writing.CloseBuffer(writer);

      // Use an asynchronous notification in order to avoid freeze in ProtocolEvent loop if something goes wrong after in upload/download finished
      systemDevice.Kernel.ServicesManager.NotifyEvent(travelTag, message.ToString());
    }

    #endregion
  }
}
