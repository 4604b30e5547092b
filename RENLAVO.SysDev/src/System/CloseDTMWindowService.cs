/*
 * Decides whether the DTM window may close. DoExecute resolves the owner's managers, the
 * Environment and ExtraDataPM models, the ApplicativeStates configuration and its IsEditing
 * attribute; if any of these is missing, closing is reported as not valid. Otherwise
 * ManageCloseAction reads the control-panel and motor-running states, and refuses the close with
 * an information dialog while the control panel is active. The answer is a two-element array: the
 * decision as the text of a bool, then a message string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;

using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.System
{
  /// <summary>
  /// Close DTM Service
  /// </summary>
  [DefaultServiceAttribute(true)]
  public class CloseDTMWindowService : SynchronousService
  {
    protected const string CONTROL_ACTIVE_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
    protected const string motorRunningAttPath = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#MotorRunning|ATB#value";
    private const string STATE_RUNNING = "MDL#Environment|CFG#ATVCommandState|PRM#State_Running|ATB#command.state";
    private SystemDeviceBrick systemDevice;
    // DTM mode
    private const string DIRECT_MODE = "DIRECT_MODE";
    private IAttribute            dtmMode;

    private const string SERVICE_ID = "CloseDTMWindowService";
    public CloseDTMWindowService(ArchitectureLayer.Services.IServiceOwner serviceOwner)
      : base(SERVICE_ID, serviceOwner)
    {
      // The owner must be a SystemDeviceBrick; any other owner leaves systemDevice null, and
      // DoExecute then always reports that closing is not valid.
      systemDevice = serviceOwner as SystemDeviceBrick;
    }

    protected override object[] DoExecute(params object[] arguments)
    {
      Debug.WriteLine("CloseDTMWindowService::I am in CloseDTMWindowService");
      // Stays false unless every lookup below succeeds, so a missing model, configuration or
      // attribute refuses the close.
      Boolean isClosingValid = false;
      String message = String.Empty;

      if (systemDevice != null && systemDevice.extraDataParametersManager != null && systemDevice.functionManager != null)
      {
        // Get necessary models
        IModel extraDataPM = systemDevice.extraDataParametersManager.GetModel("ExtraDataPM");
        IModel environmentModel = systemDevice.extraDataParametersManager.GetModel("Environment");

        if (extraDataPM != null && environmentModel != null)
        {
          // Get necessary configurations
          IConfiguration applicativeStateConfiguration = environmentModel.GetConfiguration("ApplicativeStates");
          if (applicativeStateConfiguration != null)
          {
            // Get necessary attributes
            IExtendedAttribute isEditingStatus = applicativeStateConfiguration.GetAttribute("IsEditing");

            //DTM mode
            dtmMode = applicativeStateConfiguration.GetAttribute("DtmMode");
            if ( isEditingStatus != null)
            {
              // closeUI starts true and becomes false only when this attribute exists and reads
              // true.
              IAttribute isPS3FDT = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#IsPS3Fdt");
              bool closeUI = true;
              if (isPS3FDT != null)
              {
                closeUI = !isPS3FDT.AsBoolean();
              }
              isClosingValid = ManageCloseAction(arguments,  isEditingStatus, ref message, closeUI);
            }
          }
        }
      }
      // Boolean.ToString gives "True" or "False", so callers receive the decision as text,
      // followed by the message.
      return new object[] { isClosingValid.ToString(), message };
    }


    /// <summary>
    /// Checks whether the window may be closed and informs the user when the drive is under command.
    /// </summary>
    /// <returns>true if closing is allowed, false otherwise.</returns>
    private bool ManageCloseAction(object[] arguments, IAttribute isEditingStatus, ref string message, bool closeUI)
    {  

      // A missing control-panel attribute counts as inactive, and a missing motor-running
      // attribute counts as not running.
      IAttribute isCommandPanelActive = systemDevice.extraDataParametersManager.GetAttribute(CONTROL_ACTIVE_STATE);
      IAttribute motorRunning = systemDevice.extraDataParametersManager.GetAttribute(motorRunningAttPath);
      bool isControlPanelActive = isCommandPanelActive != null && isCommandPanelActive.AsBoolean();
      bool isMotorRunning = motorRunning != null && motorRunning.AsBoolean();
      Debug.WriteLine("CloseDTMWindowService:::" + isControlPanelActive + " motorRunning  " + isMotorRunning);

      // Only the control-panel state decides the result; the motor state changes nothing but the
      // dialog text.
      if (isControlPanelActive)
      {
        MsgConf msgConf = new MsgConf()
        {
          buttonsList = MsgStyle.Ok,
          iconType = MsgIco.Information,
          title = Resources.Close_Window_Title
        };
        // Motor running selects the motor-running message, otherwise the command-active message is
        // shown; the close is refused in both cases.
        if (isMotorRunning)
        {
          systemDevice.functionManager.DisplayMessageDialogBox(msgConf, new List<string>() { Resources.Message_MotorRunning });
        }
        else
          systemDevice.functionManager.DisplayMessageDialogBox(msgConf, new List<string>() { Resources.Message_CommandActive });
        Debug.WriteLine("CloseDTMWindowService::: " + isControlPanelActive + " motorRunning  " + isMotorRunning);
        return false;
      }

      // With the control panel inactive, closing is allowed whatever the motor state.
      return true;

    }
  }
}
