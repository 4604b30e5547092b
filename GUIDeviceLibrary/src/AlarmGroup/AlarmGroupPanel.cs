using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ExtGUILibrary.Panels;
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping;

#if UseNLog
    using NLog;
#endif

namespace GUIDeviceLibrary.AlarmGroup
{
    public class AlarmGroupPanel : GridPanel
    {
        private const string _EDITING_MODE = "EDITING_MODE";
        private ParametersManager.Valorizations.Model.IModel devicePM = null;
        private string alarmGridPath = null;
        private const string CONDITION_TRIGGER_ATB_NAME = "ConditionTrigger";
        private const string WARNING_STATUS_PARAMETER = "WarningStatus";
        private bool initializationDone = false;

        private Dictionary<string, ParametersManager.Valorizations.Attributes.IExtendedAttribute> triggerAttributes =
            new Dictionary<string, IExtendedAttribute>();
        private Dictionary<string, ParametersManager.Valorizations.Attributes.IExtendedAttribute> warningStatusAttributes =
            new Dictionary<string, IExtendedAttribute>();

        private System.ComponentModel.IContainer components = null;

        public AlarmGroupPanel()
            : base()
        {
            InitializeComponent();

            // subscribe to cell change callback for styles
            this.Grid.QueryCellStyleInfo += new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(Grid_QueryCellStyleInfo);
        }

        public override void Unload()
        {
            this.Grid.QueryCellStyleInfo -= new Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventHandler(Grid_QueryCellStyleInfo);

            UnsubscribeTriggers();

            initializationDone = false;

            triggerAttributes.Clear();
            warningStatusAttributes.Clear();
            triggerAttributes = null;
            warningStatusAttributes = null;

            devicePM = null;

            base.Unload();
        }

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            base.SetPropertyValue(propertyName, propertyValue);

            switch (propertyName)
            {
                case _EDITING_MODE:
                    this.Enabled = (bool)propertyValue;
                    break;

                default:
                    break;
            }
        }

        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            if (propertyName == "DATA_SOURCE_PMPORT_MODELID")
            {
                KeyValuePair<ParametersManager.Architecture.IParametersManagerPort, string> tmp = (KeyValuePair<ParametersManager.Architecture.IParametersManagerPort, string>)propertyValue;

                if (tmp.Key != null && !string.IsNullOrEmpty(tmp.Value))
                {
                    //Get device PM
                    devicePM = tmp.Key.GetModel(tmp.Value);

                    if (initializationDone)
                    {
                        UnsubscribeTriggers();
                    }

                    SubscribeTriggers(devicePM);

                    initializationDone = true;
                }
            }

            bool retVal = base.UpdatePropertyValue(propertyName, propertyValue);

            if (propertyName == "DATA_SOURCE_DATASET")
            {
                // hide the WarningStatus parameter
                this.Grid.HideRow(WARNING_STATUS_PARAMETER);

                // disable any sorting on the grid
                this.Grid.TableOptions.AllowSortColumns = false;
            }

            return retVal;
        }

        protected virtual void SubscribeTriggers(ParametersManager.Valorizations.Model.IModel devicePM)
        {
            //Get dataset PM
            IGroup alarmGroup = devicePM.GetGroup(this.Grid.GridSetting.OptimizedRootDataSourceId);

            //Save dataset path
            alarmGridPath = alarmGroup.Path;

            //Get all parameters
            IDictionary<string, IParameter> allParameters = alarmGroup.GetParametersByLocalId();

            //Get all ConditionTrigger parameters and add an attribute change callback to all of them
            foreach (KeyValuePair<string, IParameter> parameterKVP in allParameters)
            {
                // get the condition trigger attribute callback
                BooleanAttribute triggerAttribute = parameterKVP.Value.GetAttribute(CONDITION_TRIGGER_ATB_NAME) as BooleanAttribute;
                if (triggerAttribute != null)
                {
                    // save a reference to the trigger attribute for querying the state in the Query_CellStyleInfo function
                    StringBuilder pathBuilder = new StringBuilder();
                    pathBuilder.Append(alarmGroup.Path);
                    pathBuilder.Append("|");
                    pathBuilder.Append("PRM");
                    pathBuilder.Append("#");
                    pathBuilder.Append(parameterKVP.Key);
                    triggerAttribute.ValueChanged += OnTrigger_ValueChanged;
                    triggerAttributes.Add(pathBuilder.ToString(), triggerAttribute);
                }
            }

            // get warning status attributes
            IParameter warningStatusParameter = alarmGroup.GetParameter(WARNING_STATUS_PARAMETER);
            Dictionary<string, IExtendedAttribute> attributesDictionary = warningStatusParameter.GetAttributes();
            if (attributesDictionary != null)
            {
                foreach (KeyValuePair<string, IExtendedAttribute> attribute in attributesDictionary)
                {
                    warningStatusAttributes.Add(attribute.Key, attribute.Value);
                    attribute.Value.ValueChanged += OnTrigger_ValueChanged;
                }
            }
        }

        protected virtual void UnsubscribeTriggers()
        {
            //Get all ConditionTrigger parameters and remove the attribute callback on all of them
            foreach (KeyValuePair<string, IExtendedAttribute> attribute in triggerAttributes)
            {
                attribute.Value.ValueChanged -= OnTrigger_ValueChanged;
            }
            triggerAttributes.Clear();

            foreach (KeyValuePair<string, IExtendedAttribute> attribute in warningStatusAttributes)
            {
                attribute.Value.ValueChanged -= OnTrigger_ValueChanged;
            }
            warningStatusAttributes.Clear();
        }

        #region Grid Callbacks

        /// <summary>
        /// Callback for setting grid cell style run-time. Change the 'Value' cew style if the attribute 'AffectedByTrigger' is null
        /// and the Grid Cell isn't focused (otherwise would brake the parameter edition functionality the ComboBox Combination Add Mode is on)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Grid_QueryCellStyleInfo(object sender, Syncfusion.Windows.Forms.Grid.Grouping.GridTableCellStyleInfoEventArgs e)
        {
            try
            {
                // check if it the trigger state
                ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CellDescriptor cell = this.Grid.GetCell(e.TableCellIdentity);
                if (cell != null && triggerAttributes.ContainsKey(cell.RowId))
                {
                    UpdateStyle(triggerAttributes[cell.RowId].AsBoolean(), e.Style);
                }
                else if (cell == null && IsWarningStatusColumnHeader(e.TableCellIdentity))
                {
                    if (e.TableCellIdentity.ColIndex - 1 >= 0 && // negative index prevents us from updating grid headers style
                        e.TableCellIdentity.ColIndex - 1 < this.Grid.GridSetting.ColumnSettings.Count) // prevent index out of range
                    { 
                        string warningStatusAttributeId = this.Grid.GridSetting.ColumnSettings[e.TableCellIdentity.ColIndex - 1].Id;
                        if (warningStatusAttributes.ContainsKey(warningStatusAttributeId))
                        {
                            UpdateStyle(warningStatusAttributes[warningStatusAttributeId].AsBoolean(), e.Style);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // this function is called on all grid paint (mouse over etc..), with the one cell that is out of context
                // => for some reason it makes the function crash, we can't do anything about it so we ignore the exception
                Debug.Assert(false, "Alarm Group Panel failed : " + ex.StackTrace);
            }
        }

        protected virtual bool IsWarningStatusColumnHeader(GridTableCellStyleInfoIdentity cell)
        {
            bool isWarningStatusColumnHeader = false;

            // we check the cell is in the 3rd row (1 for header, 2 for grouping header) for 
            // the warning status
            if (cell.RowIndex == 1 && // 3rd row in the grid
                cell.ColIndex >= this.Grid.GridSetting.ColumnSettings.Count - warningStatusAttributes.Count && // 3rd row starts at WarningStatus column
                cell.ColIndex <= this.Grid.GridSetting.ColumnSettings.Count) // 3rd row ends at the last column
            {
                isWarningStatusColumnHeader = true;
            }

            return isWarningStatusColumnHeader;
        }

        protected virtual void UpdateStyle(bool state, GridTableCellStyleInfo style)
        {
            if (state)
            {
                style.TextColor = Color.Red;
                style.Font.FontStyle = FontStyle.Bold;
            }
            else
            {
                style.TextColor = Color.Black;
                style.Font.FontStyle = FontStyle.Regular;
            }
        }

        /// <summary>
        /// Callback on ValueChanged events for ConditionTrigger attributes. Simply refreshes the 
        /// grid so that the styles are re-evaluated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="attribute"></param>
        protected virtual void OnTrigger_ValueChanged(object sender, IAttribute attribute)
        {
            // do a double refresh trick to force a full reload
            this.Grid.Visible = false;
            this.Grid.Refresh();
            this.Grid.Visible = true;
        }

        #endregion

        #region Disposal

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // psGrid1
            // 
            this.psGrid1.PSText.AttributeName = "";
            this.psGrid1.PSText.AttributeType = "";
            this.psGrid1.PSText.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.psGrid1.Size = new System.Drawing.Size(1329, 593);
            // 
            // AlarmGroupPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "AlarmGroupPanel";
            this.PSBackColor.AttributeName = "";
            this.PSBackColor.AttributeType = "";
            this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSVisible.AttributeName = "";
            this.PSVisible.AttributeType = "";
            this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.PSWidgetIdentifer.AttributeName = "";
            this.PSWidgetIdentifer.AttributeType = "";
            this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
            this.Size = new System.Drawing.Size(1329, 593);
            ((System.ComponentModel.ISupportInitialize)(this.psGrid1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
