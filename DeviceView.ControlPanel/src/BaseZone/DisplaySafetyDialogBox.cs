/*
 * Shows warning and confirmation dialogs by panel id through the first FunctionsManagerBrick the
 * kernel provides, and returns the integer in the first element of the dialog's result. Warning
 * screens ignore that result. The danger screen treats a result of 1 as acceptance and remembers
 * it for the lifetime of this instance. When no functions manager exists, the dialog methods
 * report through Debug.Fail and return 0.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using System.Globalization;
using RENLAVO.FM.Architecture;

namespace DeviceView.ControlPanel.BaseZone
{
    class DisplaySafetyDialogBox
    {
        private const string _FirstActivationDangerScreenGuiId = "DeviceView.CommandPanel.FirstActivationDangerScreen";
        protected const string _LocalForcingWarningScreenPanelId = "DeviceView.CommandPanel.LocalForcingWarningScreen";
        protected const string _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";

        private const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";
        private const string _FunctionNameDisplayModalDialogBox = "DisplayModalDialogBox";

        /// <summary>
        /// Set only after the user accepts the first-activation screen; a refusal leaves it false,
        /// so the screen is shown again on the next request.
        /// </summary>
        private bool activationhasBeenRequested = false;


        public bool DisplayLocalForcingScreen(IKernel kernel)
        {
            DisplayModalDialogBox(_LocalForcingWarningScreenPanelId, kernel); // No request , nothing to check in return
            return true;
        }

        public bool DisplayLocalStopScreen(IKernel kernel)
        {
            DisplayModalDialogBox(_LocalStopWarningScreenPanelId, kernel); // No request , nothing to check in return
            return true;
        }

       public bool DisplayDangerScreen(IKernel kernel)
       {
           bool activate = true;
           // Example: the first call shows the dialog. A result of 1 returns true, and later calls
           // then return true without showing it; a result of 0 returns false, and the next call
           // asks again.
           if (!this.activationhasBeenRequested)
           {
               activate = this.DisplayFirstActivationDangerScreen(kernel);
               if (activate)
               {
                   this.activationhasBeenRequested = true;
               }
           }

           return (activate);
       }

       private bool DisplayFirstActivationDangerScreen(IKernel kernel)
       {
           bool userResponse = false;
           int dialogResult = this.DisplayModalDialogBoxNoBorder(_FirstActivationDangerScreenGuiId, kernel);
           // Any result other than 1 counts as a refusal.
           if (dialogResult == 1)
           {
               userResponse = true;
           }

           return (userResponse);
       }
       

       public int DisplayModalDialogBox(string panelId, IKernel kernel)
       {
           return (this.DisplayModalDialogBox(panelId, kernel, null));
       }

       public int DisplayModalDialogBoxNoBorder(string panelId, IKernel kernel)
       {
           return (this.DisplayModalDialogBoxNoBorder(panelId, kernel, null));
       }

       #region Display dialog box functions

       public int DisplayModalDialogBox(string panelId, IKernel kernel,object[] userData)
       {
           int dialogResult = 0;
           // When several functions managers exist, only the first one is used.
           IList<FunctionsManagerBrick> functionsManagerList = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
           if (functionsManagerList.Count > 0)
           {
               FunctionsManagerBrick theFunctionsManager = functionsManagerList[0];
               // Display A modal dialogbox 
               object[] returns = theFunctionsManager.DisplayComplexDialogBox(panelId,userData);
               // The cast requires the first returned element to be a boxed int.
               dialogResult = (int)returns[0];
           }
           else
           {
               // Debug.Fail only acts in builds with DEBUG defined; otherwise this branch returns
               // 0 without any report.
               System.Diagnostics.Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetAFunctionsManagerBrick, this.GetType().FullName, _FunctionNameDisplayModalDialogBox));
           }

           return (dialogResult);
       }

       public int DisplayModalDialogBoxNoBorder(string panelId, IKernel kernel, object[] userData)
       {
           int dialogResult = 0;
           IList<FunctionsManagerBrick> functionsManagerList = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
           if (functionsManagerList.Count > 0)
           {
               FunctionsManagerBrick theFunctionsManager = functionsManagerList[0];
               // Display A modal dialogbox 
               object[] returns = theFunctionsManager.DisplayComplexDialogBoxNoBorder(panelId, userData);
               dialogResult = (int)returns[0];
           }
           else
           {
               // Reports the same function name as the bordered variant.
               System.Diagnostics.Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotGetAFunctionsManagerBrick, this.GetType().FullName, _FunctionNameDisplayModalDialogBox));
           }

           return (dialogResult);
       }
       #endregion
    }
}
