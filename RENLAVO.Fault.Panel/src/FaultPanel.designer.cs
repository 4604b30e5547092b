using System;
using System.Collections.Generic;

namespace RENLAVO.Fault.Panel
{
	public class FaultPanel : ExtGUILibrary.Panels.TreeViewScreenPanel
	{
		#region Component Designer generated code
		
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.splitContainerAdv = new Syncfusion.Windows.Forms.Tools.SplitContainerAdv();
			this.displayPanel = new System.Windows.Forms.Panel();
			this.checkBoxPanel = new System.Windows.Forms.Panel();
			this.chkPersist = new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).BeginInit();
			this.splitContainerAdv.Panel1.SuspendLayout();
			this.splitContainerAdv.Panel2.SuspendLayout();
			this.splitContainerAdv.SuspendLayout();
			this.checkBoxPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeViewTabsControl
			// 
			this.treeViewTabsControl.ActiveTabColor = System.Drawing.SystemColors.ControlLightLight;
			this.treeViewTabsControl.Alignment = System.Windows.Forms.TabAlignment.Bottom;
			this.treeViewTabsControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.treeViewTabsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeViewTabsControl.FixedSingleBorderColor = System.Drawing.SystemColors.ActiveBorder;
			this.treeViewTabsControl.Font = new System.Drawing.Font("Arial", 10F);
			this.treeViewTabsControl.InactiveTabColor = System.Drawing.Color.Transparent;
			this.treeViewTabsControl.Size = new System.Drawing.Size(198, 576);
			this.treeViewTabsControl.TabPanelBackColor = System.Drawing.Color.Transparent;
			// 
			// splitContainerAdv
			// 
			this.splitContainerAdv.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainerAdv.Location = new System.Drawing.Point(6, 6);
			this.splitContainerAdv.Name = "splitContainerAdv";
			// 
			// splitContainerAdv.Panel1
			// 
			this.splitContainerAdv.Panel1.Controls.Add(this.treeViewTabsControl);
			// 
			// splitContainerAdv.Panel2
			// 
			this.splitContainerAdv.Panel2.Controls.Add(this.displayPanel);
			this.splitContainerAdv.Panel2.Controls.Add(this.checkBoxPanel);
			this.splitContainerAdv.Size = new System.Drawing.Size(992, 576);
			this.splitContainerAdv.SplitterDistance = 198;
			this.splitContainerAdv.TabIndex = 0;
			this.splitContainerAdv.Text = "splitContainerAdv";
			// 
			// displayPanel
			// 
			this.displayPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.displayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.displayPanel.Location = new System.Drawing.Point(0, 35);
			this.displayPanel.Name = "displayPanel";
			this.displayPanel.Padding = new System.Windows.Forms.Padding(6);
			this.displayPanel.Size = new System.Drawing.Size(787, 541);
			this.displayPanel.TabIndex = 1;
			// 
			// checkBoxPanel
			// 
			this.checkBoxPanel.BackColor = System.Drawing.SystemColors.ActiveBorder;
			this.checkBoxPanel.Controls.Add(this.chkPersist);
			this.checkBoxPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.checkBoxPanel.Location = new System.Drawing.Point(0, 0);
			this.checkBoxPanel.Name = "checkBoxPanel";
			this.checkBoxPanel.Padding = new System.Windows.Forms.Padding(6);
			this.checkBoxPanel.Size = new System.Drawing.Size(787, 35);
			this.checkBoxPanel.TabIndex = 2;
			// 
			// chkPersist
			// 
			this.chkPersist.AutoSize = true;
			this.chkPersist.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.chkPersist.Location = new System.Drawing.Point(9, 8);
			this.chkPersist.Name = "chkPersist";
			this.chkPersist.Size = new System.Drawing.Size(320, 19);
			this.chkPersist.TabIndex = 0;
			this.chkPersist.Text = "Save Errors status and History as part of the project";
			this.chkPersist.UseVisualStyleBackColor = true;
			this.chkPersist.CheckedChanged += new System.EventHandler(this.chkPersist_CheckedChanged);
			// 
			// FaultPanel
			// 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.splitContainerAdv);
			this.Name = "FaultPanel";
			this.Padding = new System.Windows.Forms.Padding(6);
			this.PSBackColor.AttributeName = "";
			this.PSBackColor.AttributeType = "";
			this.PSBackColor.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSVisible.AttributeName = "";
			this.PSVisible.AttributeType = "";
			this.PSVisible.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.PSWidgetIdentifer.AttributeName = "";
			this.PSWidgetIdentifer.AttributeType = "";
			this.PSWidgetIdentifer.Operation = GUILibraryInterfaces.Common.PropertyModel.OperationValue.NoOperation;
			this.Size = new System.Drawing.Size(1004, 588);
			((System.ComponentModel.ISupportInitialize)(this.treeViewTabsControl)).EndInit();
			this.splitContainerAdv.Panel1.ResumeLayout(false);
			this.splitContainerAdv.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainerAdv)).EndInit();
			this.splitContainerAdv.ResumeLayout(false);
			this.checkBoxPanel.ResumeLayout(false);
			this.checkBoxPanel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		#region Constants

		private const string _COLORS           = "COLORS";

		private const string _EXPAND_ALL       = "EXPAND_ALL";

		private const string _ENVIRONMENT_MODELID = "Environment";

        private const string _EXTRA_DATA_MODELID = "ExtraDataPM";

		private const string _SYNCHRONIZATION_ATTR_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

		private const string _FAULT_ROOTNAME = "Fault.";

		#endregion

		private Syncfusion.Windows.Forms.Tools.SplitContainerAdv splitContainerAdv;

        private System.Drawing.Color mainColor;

        private System.Drawing.Color darkColor;

        /// <summary>
        /// Indicates if HMI is synchronized with the system
        /// </summary>
        public bool IsSynchronized
        {
            get
            {
                return isSynchronized;
            }
        }

        private System.Windows.Forms.Panel						displayPanel				= null;

        private readonly System.Drawing.Color					notSynchronizedMainColor	= System.Drawing.Color.FromArgb(0x93, 0xC6, 0xE3);

        private readonly System.Drawing.Color					notSynchronizedDarkColor	= System.Drawing.Color.FromArgb(0,    0x99, 0xCB);

        private readonly System.Drawing.Color					synchronizedMainColor		= System.Drawing.Color.FromArgb(0xFF, 0xCD, 0x7A);

        private readonly System.Drawing.Color					synchronizedDarkColor		= System.Drawing.Color.FromArgb(0xFE, 0x9F, 0x41);

        private ParametersManager.Valorizations.Attributes.IAttribute synchronizedAttr		= null;

        // --- Persist error status ---
        private const string _PERSIST_ATTR_PATH = "MDL#ExtraDataPM|CFG#ErrorStaus|ATB#Persist";
        private const string _SHOW_PERSIST_ATTR_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#ShowPersistCheckbox";

        private System.Windows.Forms.Panel checkBoxPanel;

        private System.Windows.Forms.CheckBox chkPersist;

        private ParametersManager.Valorizations.Attributes.IAttribute showPersistCheckboxAttribute = null;

        private ParametersManager.Valorizations.Attributes.IAttribute persistAttribute = null;

        private bool loading = false;

        private bool persistErrorStatus = false;

        private FM.Architecture.FunctionsManagerBrick functionManager = null;
        #region Fields

        private bool isSynchronized = false;

		#endregion

		#region Constructors
		/// <summary>
		///		Constructor.
		/// </summary>
		public FaultPanel()
		{
            RootConfigName = _FAULT_ROOTNAME;
            InitializeComponent();

            InitDisplayArea();
            mainColor = notSynchronizedMainColor;
            darkColor = notSynchronizedDarkColor;

            this.OnNodeSelected += new OnNodeSelectedEventHandler(
				this.TreeViewsTabs_OnNodeSelected);
		}

        ~FaultPanel()
		{
			this.OnNodeSelected -= new OnNodeSelectedEventHandler(
				this.TreeViewsTabs_OnNodeSelected);
		}
        #endregion

        public override void BuildLayout(string context)
        {
            base.BuildLayout(context);

            loading = true;

            if (showPersistCheckboxAttribute != null)
            {
                checkBoxPanel.Visible = showPersistCheckboxAttribute.AsBoolean();
            }
            
            if (persistAttribute != null)
            {
                chkPersist.Checked = persistAttribute.AsBoolean();
            }
            
            loading = false;
        }

		#region Methods
		/// <summary>
		/// Sets the value of the property whose name is passed as a parameter.
		/// This method is overriden to treat specific properties.
		/// </summary>
		/// <param name="propertyName">Name of the posted property.</param>
		/// <param name="propertyValue">Value of the posted property.</param>
		public override void SetPropertyValue(string propertyName, object propertyValue)
		{
			// Always call base
			base.SetPropertyValue(propertyName, propertyValue);

			switch(propertyName)
			{
			    // Kernel update
			    case "KERNEL":
					kernel = (ArchitectureLayer.Architecture.IKernel)propertyValue;

					if (kernel != null)
                    {
                        System.Collections.Generic.IList<ParametersManager.Architecture.ParametersManagerBrick> paramMgrBricks = kernel.ElementsProvider.GetElements<ParametersManager.Architecture.ParametersManagerBrick>();
                        foreach (ParametersManager.Architecture.ParametersManagerBrick brick in paramMgrBricks)
                        {
                            ParametersManager.Valorizations.Model.IModel envMdl = brick.parameterManagerPort.GetModel(_ENVIRONMENT_MODELID);
                            if (envMdl != null)
                            {
                                synchronizedAttr = brick.parameterManagerPort.GetAttribute(_SYNCHRONIZATION_ATTR_PATH);
                                if (synchronizedAttr != null)
                                {
                                    synchronizedAttr.ValueChanged += new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(this.OnSynchronizationChanged);
                                    this.OnSynchronizationChanged(this, synchronizedAttr);
                                }
                                else
                                {
                                    System.Diagnostics.Debug.WriteLine("FaultPanel:SetPropertyValue: MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#valueNot Found");
                                }

                                showPersistCheckboxAttribute = brick.parameterManagerPort.GetAttribute(_SHOW_PERSIST_ATTR_PATH);
                                break;
                            }
                        }

                        // Access extra data model to get persist attribute
                        foreach (ParametersManager.Architecture.ParametersManagerBrick brick in paramMgrBricks)
                        {
                            ParametersManager.Valorizations.Model.IModel extraDataMdl = brick.parameterManagerPort.GetModel(_EXTRA_DATA_MODELID);
                            if (extraDataMdl != null)
                            {
                                persistAttribute = brick.parameterManagerPort.GetAttribute(_PERSIST_ATTR_PATH);
                                break;
                            }
                        }
                    }
					else
					{
						if(synchronizedAttr != null)
						{
                            synchronizedAttr.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(this.OnSynchronizationChanged);
						}				
					}
					break;

				case "REGISTER_CLIENT":
					// Base treated it
					break;

				case "UNREGISTER_CLIENT":
					// Base treated it
					break;

				case "UPDATE_CURRENT_SELECTED_PANEL":
					// It always exists a selected panel if this message is triggered
					DisplayPanel(base.CurrentSelectedPanel);
					break;
			}
		}
        public override void Unload()
        {
            base.Unload();
            this.OnNodeSelected -= new OnNodeSelectedEventHandler(
                this.TreeViewsTabs_OnNodeSelected);
            if (synchronizedAttr != null)
            {
                synchronizedAttr.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(this.OnSynchronizationChanged);
                synchronizedAttr = null;
            }
        }


		#region Private methods

        private void InitDisplayArea()
        {
        }

        private delegate void InvokeDisplayPanel(GUILibraryInterfaces.BaseClassContainer.IPanelContainer panelToDisplay);

        private void DisplayPanel(GUILibraryInterfaces.BaseClassContainer.IPanelContainer panelToDisplay)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeDisplayPanel(this.DisplayPanel), new object[] { panelToDisplay });
            }
            else
            {
                // As main panel only supports one children panel, if already exists a panel displayed,
                // then remove it before attempting to add new panel
                this.displayPanel.Controls.Clear();

                if (panelToDisplay != null)
                {
                    // Add new panel
                    this.displayPanel.Controls.Add((System.Windows.Forms.Control)panelToDisplay);
                    this.UpdatePanelColors(panelToDisplay);
                }
            }
        }

		private void TreeViewsTabs_OnNodeSelected(
			ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView.ExtPSTreeView trView,
			Syncfusion.Windows.Forms.Tools.TreeNodeAdv selectedNode,
			GUILibraryInterfaces.BaseClassContainer.IPanelContainer panel)
		{
            if (panel != this.CurrentSelectedPanel)
            {
				DisplayPanel(panel);
			}

			this.UpdatePanelProperty(panel, _EXPAND_ALL, true);
		}

        private delegate void InvokeOnSynchronizationChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute);

        private void OnSynchronizationChanged(object sender, ParametersManager.Valorizations.Attributes.IAttribute attribute)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new InvokeOnSynchronizationChanged(this.OnSynchronizationChanged), new object[] { sender, attribute });
            }
            else
            {
				ParametersManager.Valorizations.Attributes.Enum.EnumAttribute<UInt32> enumAttribute = (ParametersManager.Valorizations.Attributes.Enum.EnumAttribute<UInt32>)attribute;
				if (enumAttribute != null)
				{
					if ((UInt32)enumAttribute.AsObject() == 0)
					{
						this.isSynchronized = false;
						mainColor = notSynchronizedMainColor;
						darkColor = notSynchronizedDarkColor;
					}
					else if ((UInt32)enumAttribute.AsObject() == 1)
					{
						this.isSynchronized = true;
						mainColor = synchronizedMainColor;
						darkColor = synchronizedDarkColor;
					}
				}

				// Now all fault panels will be updated whatever is the visible attribute value
				foreach(string clientOwnerId in ClientOwnerIds)
				{
					foreach(GUILibraryInterfaces.BaseClassContainer.IPanelContainer faultPanel in PanelsListClientOwners[clientOwnerId])
					{
						this.UpdatePanelColors(faultPanel);
					}
				}
            }
        }

        private void UpdatePanelColors(GUILibraryInterfaces.BaseClassContainer.IPanelContainer panel)
        {
			System.Drawing.Color[] colorValues = { mainColor, darkColor };

			if (panel != null)
			{
				this.UpdatePanelProperty(panel, _COLORS, colorValues);
			}
        }
        #endregion

        private void chkPersist_CheckedChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            if (chkPersist.Checked == false)
            {
                if (functionManager == null)
                {
                    functionManager = kernel.ElementsProvider.GetElement<FM.Architecture.FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
                }

                FM.MsgConf config = new FM.MsgConf(FM.MsgIco.Warning, FM.MsgStyle.YesNo, FM.MsgBt.No, RENLAVO.Fault.Panel.Properties.Resources.Warning_Persist_Error_Status_Title);

                FM.MsgBt response = functionManager.DisplayMessageDialogBox(config, new List<string> { RENLAVO.Fault.Panel.Properties.Resources.Warning_Persist_Error_Status });

                if (response == FM.MsgBt.No)
                {
                    chkPersist.Checked = true;
                    return;
                }
            }
            
            persistErrorStatus = chkPersist.Checked;

            if (persistAttribute != null)
            {
                persistAttribute.ChangeFrom(this, persistErrorStatus);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (this.IsHandleCreated)
            {
                this.BeginInvoke((System.Windows.Forms.MethodInvoker)delegate { base.OnSizeChanged(e); });
            }
        }
        #endregion
	}
}
