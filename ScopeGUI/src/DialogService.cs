using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;

namespace ScopeGUI
{
    /// <summary>
    /// Shows message boxes and dialog panels through the functions manager brick that the kernel holds.
    /// </summary>
    public static class DialogService
    {
        public static MsgBt DisplayMessageDialogBox(MsgConf msgConf, IKernel kernel, List<string> messages)
        {
            // Without a functions manager there is nobody to show the box; the default button answers.
            FunctionsManagerBrick functionsManager = GetFunctionsManager(kernel);
            return functionsManager == null ? msgConf.defaultResultButton : functionsManager.DisplayMessageDialogBox(msgConf, messages);
        }

        /// <summary>
        /// The dialog panel's answer; null when there is no functions manager to show it.
        /// </summary>
        public static object[] ShowDialog(string panelId, IKernel kernel, params object[] userData)
        {
            FunctionsManagerBrick functionsManager = GetFunctionsManager(kernel);
            return functionsManager == null ? null : functionsManager.DisplayComplexDialogBox(panelId, userData);
        }

        private static FunctionsManagerBrick GetFunctionsManager(IKernel kernel)
        {
            IList<FunctionsManagerBrick> bricks = kernel.ElementsProvider.GetElements<FunctionsManagerBrick>();
            return bricks == null || bricks.Count == 0 ? null : bricks[0];
        }
    }
}
