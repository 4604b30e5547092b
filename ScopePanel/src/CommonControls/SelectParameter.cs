/*
 * Opens the parameter selection dialog through DialogService and hands the picked parameters back
 * to the caller. The constructor stores the source tree, the parameters already in use, the
 * WidgetType and the kernel. MaxParameterAllowed must be set before ShowDialog, which passes all
 * four values to the dialog and reads its result. SelectedNodes holds the picked list only after
 * ShowDialog returns OK, and Dispose drops the references.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using ScopeGUI;
using ScopePanel.Properties;
using ScopeGUI.Services;
using ArchitectureLayer.Architecture;
using System.Diagnostics;
using RENLAVO.FM;

namespace ScopePanel.CommonControls
{
    public class SelectParameter : IDisposable
    {
        #region Variable Declararation

        TreeNode parameterList;

        List<ParameterInfo> existingParameters;

        readonly WidgetType widgetType;

        /// <summary>
        /// Defaults to 0 until set; it is passed to the dialog as its selection limit, where -1
        /// means no limit.
        /// </summary>
        int maxParameterAllowed;
        List<ParameterInfo> selectedParameters;
        private readonly IKernel kernel;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructor, initialize stuff
        /// </summary>
        /// <param name="parameterList"></param>
        /// <param name="existingParameters"></param>
        /// <param name="widgetType"></param>
        /// <param name="kernel"></param>
        public SelectParameter(TreeNode parameterList, List<ParameterInfo> existingParameters,

                                WidgetType widgetType,IKernel kernel)
        {
            this.kernel = kernel;
            this.parameterList = parameterList;

            this.existingParameters = existingParameters;

            this.widgetType = widgetType;
        }
        #endregion

        #region Public

        /// <summary>
        /// Creates a dialog box to return the DialogResult to the calling form
        /// </summary>
        /// <returns></returns>
        public DialogResult ShowDialog()
        {
            // The arguments follow the positions PSSelectParameterDialog.SetUserData reads: tree,
            // existing parameters, widget type, limit.
            object[] obj = DialogService.ShowDialog("SelectScopeParameter", kernel, parameterList, existingParameters, widgetType, maxParameterAllowed);

            // A null return is logged and shown as an error message, and the call reports Cancel.
            if (obj == null)
            {
                #region Show Message Dialog
                Debug.WriteLine(string.Format(ScopePanel.Properties.Resources.Exception_DialogPanelNotDefined, "SelectScopeParameter"));
                List<string> resultList = new List<string>();
                resultList.Add(string.Format(ScopePanel.Properties.Resources.Exception_DialogPanelNotDefined, "SelectScopeParameter"));
                MsgConf msgConf = new MsgConf(MsgIco.Error, MsgStyle.Ok, MsgBt.Ok, Resources.Message_Title_Error);
                DialogService.DisplayMessageDialogBox(msgConf, kernel, resultList);
                #endregion
                return DialogResult.Cancel;
            }

            // Element 0 is expected to hold an outcome array such as { "OK", list } or { "Cancel"
            // }; anything else counts as Cancel.
            object[] result = obj[0] as object[];

            if (result == null)
            {
                return DialogResult.Cancel;
            }

            if (result.Length > 0)
            {
                string status = result[0] as string;

                if (status.Equals("OK"))
                {
                    // The list is kept for SelectedNodes; after a Cancel, SelectedNodes keeps
                    // whatever it held before.
                    selectedParameters = result[1] as List<ParameterInfo>;
                    return DialogResult.OK;
                }
            }


            return DialogResult.Cancel;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// The maximum number of parameters that may be selected
        /// </summary>
        public int MaxParameterAllowed
        {
            get
            {
                return maxParameterAllowed;
            }
            set
            {
                maxParameterAllowed = value;
            }
        }

        /// <summary>
        /// the nodes that have been checked
        /// called after the form is closed
        /// </summary>
        public List<ParameterInfo> SelectedNodes
        {
            get
            {
                return selectedParameters;
            }
            set
            {
                selectedParameters = value;
            }
        }


        /// <summary>
        /// Dispose the existing fields or classes
        /// </summary>
        public void Dispose()
        {
            // Drops references only; the caller's tree and lists are not otherwise touched.
            parameterList = null;
            existingParameters = null;
            selectedParameters = null;
        }

        #endregion
    }
}
