/*
 * Lets the user view and change the process channel option of the TeSysT controller. BuildLayout
 * finds the system device, its CONTROLLER sub-device and the Value attribute of parameter PC in
 * configuration conf1, caches that attribute, then checks the radio button whose constant matches
 * the attribute's text. Apply writes the checked option back as a number, sets a
 * process-parameter-modified flag, raises an OnParameterChanged event and shows a confirmation
 * dialog. If the attribute was never found, the radio buttons keep their designer state and Apply
 * does nothing.
 */
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TeSysTProcessChannelPanel
{
    /// <summary>
    /// The user interface of the "Process Channel" service.
    /// </summary>
    public partial class ProcessChannelPanel : GUILibraryInterfaces.FunctionalPanel.FunctionalPanel
    {
        #region Fields

        /// <summary>
        /// Used both to find the device in GetParamPCValueAtt and again to reach its
        /// FunctionManager for the dialog after Apply.
        /// </summary>
        private const string SYSTEMDEVICE_PATH = "TeSysT#SystemDeviceModule#SystemDeviceModule.DD.SystemDevice";
        private const string CONTROLLER_SUBDEVICEKEY = "CONTROLLER";
        private const string VAR_DEVICEPARAMETERS = "DeviceParameters";
        private const string CONFIGURATION1 = "conf1";
        private const string VAR_VALUE = "Value";
        private const string PARAM_PC = "PC";

        /// <summary>
        /// These match the Tag values of the three radio buttons and the text compared against the
        /// PC value attribute.
        /// </summary>
        private const string FAST_STATIC = "FAST_STATIC";
        private const string SLOW_STATIC = "SLOW_STATIC";
        private const string NONE = "NONE";

        /// <summary>
        /// Set together with paramPCValueAttr, so whenever the attribute is non-null this device is
        /// non-null too, which btnApply_Click relies on.
        /// </summary>
        private SystemDeviceBrick systemDevice = null;
        private ParametersManager.Valorizations.Attributes.IExtendedAttribute paramPCValueAttr = null;
        #endregion Fields

        #region Constructor

        /// <summary>
        /// Creates and intializes a new instance of the ProcessChannelPanel class.
        /// </summary>
        public ProcessChannelPanel()
        {
            InitializeComponent();
        }

        #endregion Constructor

        #region Standard Implementation

        /// <see cref="INotifiedElement.SetKernel"/>
        public override void SetKernel(ArchitectureLayer.Architecture.IKernel kernel)
        {
            base.SetKernel(kernel);
        }

        /// <see cref="INotifiedElement.BuildLayout"/>.
        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);
            // The attribute must be resolved first; otherwise UpdatePCSelectionInfo sees null and
            // leaves the buttons unchanged.
            GetParamPCValueAtt();
            UpdatePCSelectionInfo();
        }

        #endregion Standard Implementation

        #region Private Methods
        private void GetParamPCValueAtt()
        {
            // Once found, the attribute is reused; if any lookup step fails, the search is
            // repeated on the next BuildLayout.
            if (this.paramPCValueAttr == null)
            {
                //Get TeSysT system device
                systemDevice =
                    this.kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH);
                if (systemDevice != null)
                {
                    IDeviceBrick controller = null;
                    if (systemDevice.SubDevices.ContainsKey(CONTROLLER_SUBDEVICEKEY))
                    {
                        controller = systemDevice.SubDevices[CONTROLLER_SUBDEVICEKEY];
                    }
                    // The type test also rejects null, and the cast is needed to reach
                    // parametersManager.
                    if (controller != null && controller is DeviceBrick)
                    {
                        IParameter paramPC =
                            (controller as DeviceBrick).parametersManager.GetModel(VAR_DEVICEPARAMETERS).
                            GetConfiguration(CONFIGURATION1).GetParameter(PARAM_PC);
                        if (paramPC != null)
                        {
                            this.paramPCValueAttr = paramPC.GetAttribute(VAR_VALUE);
                        }
                    }
                }
            }
        }

        private void UpdatePCSelectionInfo()
        {
            if (this.paramPCValueAttr != null)
            {
                // Each button is set from its own comparison: a value of "SLOW_STATIC" checks only
                // the slow button, and text matching none of the three constants checks none of
                // them.
                rbFastIOScanner.Checked = this.paramPCValueAttr.AsString().Equals(FAST_STATIC);
                rbSlowIOScanner.Checked = this.paramPCValueAttr.AsString().Equals(SLOW_STATIC);
                rbNone.Checked = this.paramPCValueAttr.AsString().Equals(NONE);
            }
        }

        //Click brn Apply
        private void btnApply_Click(object sender, EventArgs args)
        {
            if (this.paramPCValueAttr != null)
            {
                //Change attribute PC value
                if (this.rbFastIOScanner.Checked) this.paramPCValueAttr.ChangeFrom(this, 0);
                else if (this.rbSlowIOScanner.Checked) this.paramPCValueAttr.ChangeFrom(this, 1);
                else if (this.rbNone.Checked) this.paramPCValueAttr.ChangeFrom(this, 3);


                // Marks the device's process parameters as modified, provided this flag attribute
                // exists.
                IAttribute paramModifiedAttr = systemDevice.ExtraDataParametersManager.GetAttribute(
                                                                    "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#ProcessParameterModified");
                if (paramModifiedAttr != null) paramModifiedAttr.ChangeFrom(this, "true");

                //Notify to FDT
                NotifyToFDTOnParameterChanged();

                // Confirmation shown after every Apply that finds the attribute, whichever option
                // was chosen.
                RENLAVO.FM.MsgConf msgConf = new RENLAVO.FM.MsgConf(MsgIco.Information, MsgStyle.Ok, MsgBt.Ok, "Process Channel");
                List<String> listText = new List<String>();
                listText.Add("Changed");
                (kernel.ElementsProvider.GetElement<SystemDeviceBrick>(SYSTEMDEVICE_PATH)).FunctionManager
                    .DisplayMessageDialogBox(msgConf, listText);
            }
        }
        //Notify to FDT function OnParameterChanged 
        private const string ON_PARAMETER_CHANGED_ROOT = "<OnParameterChanged/>";
        private void NotifyToFDTOnParameterChanged()
        {
            // Sends the event name with a bare XML element as its payload.
            kernel.ServicesManager.NotifyEvent("OnParameterChanged", ON_PARAMETER_CHANGED_ROOT);
        }
        #endregion Private Methods
    }
}
