/*
 * Shows one parameter in a closable child panel that offers a set of widgets through a combo box,
 * showing only the selected widget at a time. Linked-data notifications carry a registration item
 * and a raw value. When both a related attribute and a formatting service are set, the value is
 * converted first, and then it goes either to the item's widget or to this child's own PSHidden
 * handling. The constructor runs designer setup, then the setup that uses the parameter, widget
 * list and kernel, and only then stores the parameter. Dispose unloads the linker once and clears
 * it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

using ArchitectureLayer.Architecture;
using GUILibrary;
using GUILibrary.Panels;
using GUILibraryInterfaces.LinkerWidgetToPM;
using KernelInterfaces.Architecture;
using Linker;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels
{
    public partial class MonitoringDynamicPanelChild : DynamicPanelChild, ILinkerOwner, IPropertyValue
    {
        #region Private types definition

        /// <summary>
        /// Combo box entry that pairs a display label with the widget it shows.
        /// </summary>
        private class CmbViewItem
        {
            #region Public properties

            public string Label { get; set; }
            public Control Widget { get; set; }
            
            #endregion

            #region Public methods

            /// <summary>
            /// The ComboBox shows items through ToString, so this returns the label.
            /// </summary>
            public override string ToString()
            {
                return Label;
            }

            #endregion
        }

        /// <summary>
        /// The type test in NotificationLinkedDataHasChanged sends values for this item to Widget;
        /// a plain RegisteredBaseItem sends them to the child instead.
        /// </summary>
        private class RegisteredItem : RegisteredBaseItem
        {
            #region Public properties
            public IWidgetControl Widget { get; set; }

            #endregion
        }

        /// <summary>
        /// PsPropertyName is the property name the value is applied under. When RelatedAttribute is
        /// set, it is what the formatting service converts against.
        /// </summary>
        private class RegisteredBaseItem
        {
            #region Public Properties
            public string PsPropertyName { get; set; }
            public IAttribute RelatedAttribute { get; set; }

            #endregion

        }

        #endregion

        #region Constants
        /// <summary>
        /// Compared in the SetPropertyValue switch; it is the only property name this child acts
        /// on.
        /// </summary>
        private const string _PSHIDDEN_PROPERTY_NAME = "PSHidden";
        #endregion

        /// <summary>
        /// Dispose unloads this through Clean only while it is non-null, and then clears it so a
        /// second Dispose does not unload it again.
        /// </summary>
        private ILinker linker;

        private IParameter currentParameter;
        public IParameter CurrentParameter
        {
            get
            {
                return currentParameter;
            }
            set
            {
                currentParameter = value;
            }
        }

        /// <summary>
        /// Throws if CurrentParameter is null.
        /// </summary>
        public string PMid
        {
            get
            {
                return currentParameter.PMId;
            }
        }

        private ComboBox cmbView;
        private Panel panel1;

        private IContainer components = null;

        #region Public methods

        /// <summary>
        /// The parameter is assigned last, in InitializeComponent3, so CurrentParameter is null
        /// during the first two initialisation steps.
        /// </summary>
        public MonitoringDynamicPanelChild(IParameter parameterToDisplay, IList<WidgetDescription> allowedWidgets, IKernel kernel)
            : base()
        {
            InitializeComponent();
            InitializeComponent2(parameterToDisplay, allowedWidgets, kernel);
            InitializeComponent3(parameterToDisplay);
        }

        /// <summary>
        /// Called when linked data changes. If a formatting service is set, the raw value is passed
        /// through service 9 with the attribute. A service exception or an empty result keeps the
        /// raw string. The objectId must be a RegisteredBaseItem, and newValue must not be null.
        /// </summary>
        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            var value = newValue.ToString();
            var registerdInfo = (RegisteredBaseItem)objectId;

            if (registerdInfo.RelatedAttribute != null && m_ExecuteInternalService != null)
            {
                object[] result = null;
                try
                {
                    // The argument array is the service type, the attribute and the raw value as a
                    // string.
                    result = m_ExecuteInternalService(PARAMETERS_MANAGER_SERVICES_ID, new object[]{ParametersManager.Services.PMServicesType.GetEditModeValueFromRawValue,
                    registerdInfo.RelatedAttribute,
                    newValue.ToString()});
                }
                catch
                {
                    result = null;
                }

                if (result != null)
                {
                    if (result.Length > 0)
                    {
                        // The first element must be a string or the cast throws. A null first
                        // element sends null on instead of the raw value.
                        value = (string)result[0];
                    }
                }
            }

            // Values for a RegisteredItem go to its widget. Any other item applies to this child,
            // where only PSHidden has an effect.
            if (objectId is RegisteredItem)
            {
                var container = objectId as RegisteredItem;
                container.Widget.SetPropertyValue(container.PsPropertyName, value);
            }
            else
            {
                SetPropertyValue(registerdInfo.PsPropertyName, value);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Until this runs, CurrentParameter is null and PMid throws.
        /// </summary>
        private void InitializeComponent3(IParameter parameterToDisplay)
        {
            currentParameter = parameterToDisplay;
        }

        /// <summary>
        /// Counts only direct children that implement IWidgetControl; widgets nested deeper are not
        /// counted, and an empty container gives 0.
        /// </summary>
        private int CountPS3WidgetFrom(Control container)
        {
            int result = 0;

            foreach (Control control in container.Controls)
            {
                if (control is IWidgetControl)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first direct child that implements IWidgetControl in Controls order, or null
        /// when there is none.
        /// </summary>
        private IWidgetControl GetPS3WidgetFrom(Control container)
        {
            IWidgetControl result = null;

            foreach (Control control in container.Controls)
            {
                if (control is IWidgetControl)
                {
                    result = control as IWidgetControl;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Called from Dispose when disposing explicitly, and only if the linker was created.
        /// </summary>
        private void Clean()
        {
            linker.Unload();
        }

        #endregion

        #region Control events

        /// <summary>
        /// Shows only the selected widget, filling the container and brought to the front. The
        /// other widgets are hidden and undocked so they take no layout space. Each item in the
        /// combo box must be a CmbViewItem, or the cast throws.
        /// </summary>
        private void cmbView_SelectedIndexChanged(object sender, EventArgs e)
        {
            CmbViewItem selectedItem = (CmbViewItem)cmbView.SelectedItem;
            Debug.Assert(selectedItem != null);

            // Layout is suspended so that all the docking and visibility changes are applied in
            // one pass on ResumeLayout.
            pnContainer.SuspendLayout();
            foreach (CmbViewItem item in cmbView.Items)
            {
                if (item == selectedItem)
                {
                    item.Widget.BringToFront();
                    // Docking with Fill after BringToFront makes the selected widget take all the
                    // space left by the bottom-docked controls.
                    item.Widget.Dock = DockStyle.Fill;
                    item.Widget.Visible = true;
                }
                else
                {
                    item.Widget.Dock = DockStyle.None;
                    item.Widget.Visible = false;
                }
            }
            pnContainer.ResumeLayout();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && linker != null)
            {
                Clean();
                linker = null;
            }
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region PM support

        /// <summary>
        /// Passed as the service id on every call to m_ExecuteInternalService.
        /// </summary>
        public const string PARAMETERS_MANAGER_SERVICES_ID = "ParametersManagerServices";
        
        /// <summary>
        /// While this is null, linked values are delivered as raw strings with no conversion.
        /// </summary>
        private ServicesManagerExecuteInternalService m_ExecuteInternalService = null;

        public delegate object[] ServicesManagerExecuteInternalService(string serviceId, params object[] arguments);

        #endregion

        #region PS support

        /// <summary>
        /// For example, PMId "M", Path "G/P" and attribute "Value" give "M|G/P|Value".
        /// </summary>
        private string BuildCompletePath(IParameter parameter, string attributeID)
        {
            // Path format: "PMId|Path|attributeId".
            string path = parameter.PMId + "|" + parameter.Path + "|" + attributeID;

            // Debug.WriteLine is compiled only in builds that define DEBUG, so release builds
            // write no trace.
            System.Diagnostics.Debug.WriteLine("Trace1::BuildCompletePath=" + path);

            return path;
        }

        #endregion

        /// <summary>
        /// Every other property name is silently ignored. A null value throws at ToString when the
        /// name is PSHidden.
        /// </summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            switch (propertyName)
            {
                // PSHidden is inverted: the text "true" hides the child. Values that do not parse
                // as a bool are ignored.
                case _PSHIDDEN_PROPERTY_NAME:
                    bool visible = false;
                    // bool.TryParse ignores case, so "True" gives visible = true and the child is
                    // hidden, while "1" or "yes" fail to parse and leave visibility unchanged.
                    if (bool.TryParse(propertyValue.ToString(), out visible))
                    {
                        Visibility(!visible);
                    }
                    break;
            }
        }

        /// <summary>
        /// Always returns null, whatever the name.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return null;
        }

        /// <summary>
        /// Has the same signature as Visibility, so BeginInvoke can call Visibility again on the UI
        /// thread.
        /// </summary>
        private delegate void InvokePanelFunction(bool visible);

        #region Private Methods
        /// <summary>
        /// Calls from other threads are posted to the UI thread before Visible is set.
        /// </summary>
        private void Visibility(bool bVisible)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke does not wait, so Visible changes only once the UI thread handles
                // the call.
                this.BeginInvoke(new InvokePanelFunction(Visibility), new object[] { bVisible });
            }
            else
            {
                this.Visible = bVisible;
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// pnContainer, pnTop and btnClose are not created here but only configured. Both cmbView
        /// and panel1 dock to the bottom: panel1 fills 191 to 206 and cmbView sits above it at 170
        /// to 191, which leaves the top 170 pixels for the widgets.
        /// </summary>
        private void InitializeComponent()
        {
            this.panel1 = new System.Windows.Forms.Panel();
            this.cmbView = new System.Windows.Forms.ComboBox();
            this.pnContainer.SuspendLayout();
            this.pnTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnContainer
            // 
            this.pnContainer.BackColor = System.Drawing.SystemColors.ControlLight;
            this.pnContainer.Controls.Add(this.cmbView);
            this.pnContainer.Controls.Add(this.panel1);
            this.pnContainer.Size = new System.Drawing.Size(260, 206);
            // 
            // pnTop
            // 
            this.pnTop.Size = new System.Drawing.Size(260, 24);
            // 
            // btnClose
            // 
            this.btnClose.FlatAppearance.BorderSize = 0;
            this.btnClose.Location = new System.Drawing.Point(236, 0);
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(0, 191);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(260, 15);
            this.panel1.TabIndex = 1;
            // 
            // cmbView
            // 
            this.cmbView.Cursor = System.Windows.Forms.Cursors.Hand;
            this.cmbView.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.cmbView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbView.FormattingEnabled = true;
            this.cmbView.Items.AddRange(new object[] {
            "Angular gauge",
            "Bar gauge",
            "Led"});
            this.cmbView.Location = new System.Drawing.Point(0, 170);
            this.cmbView.Name = "cmbView";
            this.cmbView.Size = new System.Drawing.Size(260, 21);
            this.cmbView.TabIndex = 2;
            this.cmbView.SelectedIndexChanged += new System.EventHandler(this.cmbView_SelectedIndexChanged);
            // 
            // MonitoringDynamicPanelChild
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.CaptionTitle = "A frequency";
            this.CaptionTitleFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "MonitoringDynamicPanelChild";
            this.Size = new System.Drawing.Size(260, 230);
            this.pnContainer.ResumeLayout(false);
            this.pnTop.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
