/*
 * Opens a scope configuration, through the view when present and otherwise by calling the
 * controller's OpenConfig with null. Two controller failures are turned into error dialogs, a
 * device mismatch and an invalid configuration file, each with its own resource message. Any other
 * exception propagates. Returns false only when there is no scope GUI.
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
	/// The service «Open Scope Configuration»
	/// </summary> 

	public class ScopeOpenConfigurationService : ScopeFunction
	{
		private const string _functionModelId = "ScopeOpenConfigurationService";
		private const string _ServiceId = "ScopeOpenConfigurationService";
        

        public ScopeOpenConfigurationService(IArchitectureElement serviceOwner)
			: base("ScopeOpenConfigurationService", "ScopeOpenConfigurationService", serviceOwner)
		{
		}

        protected override bool ExecuteFunction()
        {
            if (ScopeGui != null)
            {
                if (ScopeGui.Controller.View != null)
                {
                    ScopeGui.Controller.View.OpenScopeConfiguration();
                }
                else
                {
                    try
                    {
                        ScopeGui.Controller.OpenConfig(null);
                    }
                    catch (DeviceMismatchException)
                    {
                        List<string> messageInts = new List<string>();
                        messageInts.Add(Resources.Exception_OpenConfig_DeviceMisMatch);
                        // Both catch blocks build the same dialog and differ only in the resource
                        // string they show.
                        MsgConf msgConf = new MsgConf((MsgIco)3, (MsgStyle)1, (MsgBt)3, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(msgConf, kernel, messageInts);
                    }
                    catch (InvalidScopeConfigFileException)
                    {
                        List<string> messageInts = new List<string>();
                        messageInts.Add(Resources.Exception_OpenConfig_InvalidFile);
                        MsgConf msgConf = new MsgConf((MsgIco)3, (MsgStyle)1, (MsgBt)3, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(msgConf, kernel, messageInts);
                    }
                }
                // Handled failures still return true, just like a successful open.
                return true;
            }
            return false;
        }
	}
}
