/*
 * Default ICommandTool that holds the kernel, an owning architecture element and the command
 * dictionaries, and passes path and dialog requests on to the kernel. Path resolution forwards to
 * Kernel.GetFullAbsoluteDataPath, either with the stored owner or with an element the caller
 * gives. Modal dialogs go to the first functions manager brick the kernel's elements provider
 * returns. The user's choice is read from slot _UserChoiceIndex of the array that brick returns.
 * Kernel must be assigned before any of these calls.
 */
using ArchitectureLayer.Architecture;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace DeviceView.CommandPanel.Panels.Generic
{
    public class DefaultCommandTool : ICommandTool
    {
        const string _FunctionNameDisplayModalDialogBox = "DisplayModalDialogBox";
        const string _FunctionNameGetFullAbsoluteDataPathFromCommandPanelOwner = "GetFullAbsoluteDataPathFromCommandPanelOwner";

        const string _ErrorMsgNoKernelProvided = "{0}-{1} : no Kernel has been provided. Use the \"Kernel\" accessor.";
        const string _ErrorMsgCanNotGetAFunctionsManagerBrick = "{0}-{1} : can not get a functions manager brick";

        public IArchitectureElement ArchitectureElementOwner
        {
            get
            {
                return architectureElementOwner;
            }
            set
            {
                architectureElementOwner = value;
            }
        }

        public IKernel Kernel
        {
            get
            {
                return kernel;
            }
            set
            {
                kernel = value;
            }
        }

        /// <summary>
        /// Resolves against ArchitectureElementOwner, which is still null if never assigned;
        /// returns null after Debug.Fail when Kernel is missing.
        /// </summary>
        public string GetFullAbsoluteDataPathFromCommandPanelOwner(string dataRelativePath)
        {
            string result = null;

            if (Kernel != null)
            {
                result = Kernel.GetFullAbsoluteDataPath(ArchitectureElementOwner, dataRelativePath);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                    _ErrorMsgNoKernelProvided,
                    GetType().FullName, _FunctionNameGetFullAbsoluteDataPathFromCommandPanelOwner));
            }

            return result;
        }

        /// <summary>
        /// Same as the owner-based method, but the element comes from the caller and may be null.
        /// </summary>
        public string GetFullAbsoluteDataPath(IArchitectureElement archiElement, string dataRelativePath)
        {
            string result = null;
            if (Kernel != null)
            {
                result = Kernel.GetFullAbsoluteDataPath(archiElement, dataRelativePath);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                    _ErrorMsgNoKernelProvided,
                    GetType().FullName, _FunctionNameGetFullAbsoluteDataPathFromCommandPanelOwner));
            }
            return result;
        }

        /// <summary>
        /// Precondition: the kernel field is read without a null check, so it must be set. With no
        /// brick the result stays _UserChoiceIndex, which is 0. Otherwise element 0 of the brick's
        /// returned array must be a boxed int, e.g. an array whose element 0 is 2 gives 2.
        /// </summary>
        public int DisplayModalDialogBox(string panelId, params object[] userData)
        {
            int result = _UserChoiceIndex;

            IList<RENLAVO.FM.Architecture.FunctionsManagerBrick> functionsManagerBricks = kernel.ElementsProvider.GetElements<RENLAVO.FM.Architecture.FunctionsManagerBrick>();
            if (functionsManagerBricks.Count > 0)
            {
                // Only the first brick is used when several are returned.
                RENLAVO.FM.Architecture.FunctionsManagerBrick functionsManagerBrick = functionsManagerBricks[0];
                object[] parameters = functionsManagerBrick.DisplayComplexDialogBox(panelId, userData);
                result = (int)parameters[_UserChoiceIndex];
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture,
                    _ErrorMsgCanNotGetAFunctionsManagerBrick,
                    GetType().FullName, _FunctionNameDisplayModalDialogBox));
            }

            return result;
        }

        /// <summary>
        /// Plain holder: null until assigned, and the stored dictionary instance itself is handed
        /// back.
        /// </summary>
        public IDictionary<string, ICommand> Commands
        {
            get
            {
                return commands;
            }
            set
            {
                commands = value;
            }
        }
        public IDictionary<string, object> CommandData
        {
            get
            {
                return commandData;
            }
            set
            {
                commandData = value;
            }
        }

        private IKernel kernel = null;

        private IDictionary<string, ICommand> commands = null;
        private IDictionary<string, object> commandData = null;

        /// <summary>
        /// Index into the array returned by DisplayComplexDialogBox, and also the fallback result
        /// when no brick exists.
        /// </summary>
        public const int _UserChoiceIndex = 0;
        private IArchitectureElement architectureElementOwner = null;
    }
}
