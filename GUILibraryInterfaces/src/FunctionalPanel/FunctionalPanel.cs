/*
 * A panel that keeps its named property values in a string-to-object dictionary. ApplyProperty and
 * SetPropertyValue insert or overwrite a value, and the GetPropertyValue, IsPropertySupported and
 * UpdatePropertyValue members read that same dictionary. An IGUITool supplied through SetGUITool
 * is used to look up other panels and to acquire or release referenced panels. Unload runs the
 * base unload and then empties the dictionary. GetPanel needs SetGUITool to have been called
 * first, while the referenced-panel methods do nothing until a tool is set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using GUILibraryInterfaces.BaseClassContainer;


namespace GUILibraryInterfaces.FunctionalPanel
{
    public class FunctionalPanel : PanelContainer
    {
        #region Constructor

        private const string FUNCTIONAL_PROPERTY_ALREADY_ADDED_EXCEPTION = "PanelExtended: Unable to add the Functionnal Property: %1 already added";

        /// <summary>
        /// SetPropertyValue fills this dictionary, keyed by property name, and Unload clears it.
        /// GetPropertiesValues hands out this same instance, so a caller's reference always shows
        /// the panel's current contents.
        /// </summary>
        readonly Dictionary<string, object>  functionalProperties = new Dictionary<string,object>();
        /// <summary>
        /// Null until SetGUITool is called, and the only assignment is in SetGUITool.
        /// </summary>
        private IGUITool guiTool;

        #region Properties

        /// <summary>
        /// The name of the kernel property
        /// </summary>
        public const string KERNEL_PROPERTY = "KERNEL";
        public const string GUI_MANAGER_PROPERTY = "GUI_MANAGER_PROPERTY";
        public const string UI_OWNER_ID_NAME_PROPERTY = "UI_OWNER_ID_NAME_PROPERTY";
        #endregion


        public FunctionalPanel()
        {
            InitializeComponent();
        }

        #endregion

        /// <summary>
        /// Recover the property value from the Kernel and apply the property
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override void ApplyProperty(string propertyName, object propertyValue)
        {
            // On this panel, applying a property only stores it, through the same path as
            // SetPropertyValue.
            SetPropertyValue(propertyName,propertyValue);
        }

        /// <summary>
        /// Recover the property value from the Kernel and store it
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // Debug output is compiled only when DEBUG is defined, and it does not affect the
            // storage below.
            Debug.WriteLine(!InvokeRequired, "Invoke Required" + panelId + " propertyName=" + propertyName);
            // Inserts a new name or overwrites an existing one. For example, storing "KERNEL"
            // twice leaves one entry holding the second value.
            if (!functionalProperties.ContainsKey(propertyName)) functionalProperties.Add(propertyName, propertyValue); else functionalProperties[propertyName] = propertyValue;
        }

        /// <summary>
        /// Returns the property value
        /// </summary>
        /// <param name="propertyName"></param>
        public override object GetPropertyValue(string propertyName)
        {
            // Starts as null so that an unknown name returns null; a name stored with a null value
            // gives the same result.
            object value = null;

            if (functionalProperties.ContainsKey(propertyName))
            {
                value = functionalProperties[propertyName];
            }

            return value;
        }

        public override bool IsPropertySupported(string propertyName)
        {
            // True only for names already stored through SetPropertyValue or ApplyProperty.
            return functionalProperties.ContainsKey(propertyName);
        }

        public override bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            var result = false;
            // Unlike SetPropertyValue, this never adds a name: for an unknown name nothing changes
            // and false is returned.
            if (functionalProperties.ContainsKey(propertyName))
            {
                functionalProperties[propertyName] = propertyValue;
                result = true;
            }

            return result;
        }


        public override Dictionary<string, object> GetPropertiesValues()
        {
            // Returns the live dictionary, not a snapshot, so a caller's edits change the panel's
            // values.
            return functionalProperties;
        }

        #region Private Methods

        public void SetGUITool(IGUITool myGuiTool)
        {
            this.guiTool = myGuiTool;
        }


		public IGUITool GUITool
		{
			get
			{
                return this.guiTool;
			}
		}

        protected IPanelContainer GetPanel(string thePanelId)
        {
            // Unlike the two methods below, this has no null check, so calling it before
            // SetGUITool throws NullReferenceException.
            return this.guiTool.GetPanel(thePanelId);
        }

        public void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            // When no tool has been set, the call is silently skipped.
            if (guiTool != null)
            {
                guiTool.GetReferencedPanel(uiOwner, referencedPanelContainer);
            }
        }
        public void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer)
        {
            if (guiTool != null)
            {
                guiTool.ReleaseReferencedPanel(uiOwner, referencedPanelContainer);
            }
        }

		public override void Unload()
		{
			// Base unload runs first; the stored property values are then discarded.
			base.Unload();			
            functionalProperties.Clear();
		}
        #endregion

        #region Component Designer generated code

		/// <summary>
		/// Designer setup: sets the auto-scale dimensions and the name while layout is suspended.
		/// </summary>
		private void InitializeComponent()
		{
            this.SuspendLayout();
            // 
            // FunctionalPanel
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "FunctionalPanel";
            PSWidgetIdentifer.AttributeName = "";
            PSWidgetIdentifer.AttributeType = "";
            this.ResumeLayout(false);
		}

		#endregion

        /// <summary>
        /// Interface to the GUITool
        /// </summary>
        public interface IGUITool
        {
            /// <summary>
            /// Resolves a panel from its id; FunctionalPanel.GetPanel forwards here.
            /// </summary>
            IPanelContainer GetPanel(string thePanelId);
            void GetReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);
            void ReleaseReferencedPanel(string uiOwner, ReferencedPanelContainer referencedPanelContainer);
            /// <summary>
            /// Shows or hides the panel with the given id.
            /// </summary>
            void ChangePanelVisibility(string panelId, Boolean visible);
            void Unload();
        }

    }

}
