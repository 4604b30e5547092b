/*
 * Opens the FFT configuration, through the view when one exists and otherwise through the
 * controller directly. When the controller path throws InvalidOperationException, its message is
 * shown in an error dialog instead of propagating. Other exceptions are not caught, and false is
 * returned only when there is no scope GUI.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using ScopeGUI;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Services;
using System.Collections.Generic;
using ScopeGUI.Architecture.ScopeModel;
using ScopePanel.Properties;

namespace ScopePanel.UserFunction
{
    /// <summary>  
	/// The service «FFT Configuration»
	/// </summary> 

	public class ScopeFFTConfigurationService : ScopeFunction
	{
		private const string _functionModelId = "ScopeFFTConfigurationService";
		private const string _ServiceId = "ScopeFFTConfigurationService";
        

        public ScopeFFTConfigurationService(IArchitectureElement serviceOwner)
			: base("ScopeFFTConfigurationService", "ScopeFFTConfigurationService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.GetFftConfiguration();
                }
                else
                {
                    try
                    {
                        ScopeGui.Controller.GetFftConfiguration();
                    }
                    catch (System.InvalidOperationException e)
                    {
                        List<string> messageInts = new List<string>();
                        messageInts.Add(e.Message);
                        // Uses the same numeric dialog settings and error title as the open
                        // configuration service. The exception's own message is the dialog body.
                        MsgConf msgConf = new MsgConf((MsgIco)3, (MsgStyle)1, (MsgBt)3, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(msgConf, kernel, messageInts);
                    }
                }
                // The dialog path still returns true, so a handled failure counts as executed.
                return true;
            }
            return false;
        }
	}
}
