using System;
using System.Collections.Generic;
using Syncfusion.Windows.Forms.Grid.Grouping;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using System.Windows.Forms;
using System.ComponentModel;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Represents the PSGridGrouping UI element. 
    /// </summary>
    public class PSGridGrouping : GridGroupingControl, IWidgetControl
    {

        #region IWidgetControl   members

        /// <summary>
        /// List of Properties of the widget
        /// </summary>
        private readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        /// <summary>
        /// UIHandler instance
        /// </summary>
        private IUIHandler handlerIGUIEvents;
        /// <summary>
        /// Created by InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion IWidgetControl   members

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PSGridGrouping"/> class.
        /// </summary>
        public PSGridGrouping()
            : base()
        {
            InitializeComponent();

            //Widget Properties 
            int index = 0;

            // Only PSText is exposed. It maps straight to the grid's Text and never raises a
            // change notification.
            propertiesList.Add(_PSTEXT_PROPERTY_NAME, new PropertyModel(index++));
        }

        #endregion Constructor

        #region Properties

        /// <summary>
        /// Gets or sets the text of the grid
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the Text of the TexBox")]
        [Browsable(true)]
        public PropertyModel PSText
        {
            get
            {
                return propertiesList[_PSTEXT_PROPERTY_NAME];
            }
            set
            {
                propertiesList[_PSTEXT_PROPERTY_NAME] = value;
            }
        }

        #endregion Properties

        #region PSXControlWidgetMembers

        /// <summary>
        /// Name of the property Text.
        /// </summary>
        private const string _PSTEXT_PROPERTY_NAME = "PSText";

        /// <summary>
        /// Set the value of a property.
        /// </summary>
        public void SetPropertyValue(string propertyName, object propertyValue)
        {
            // May be called from any thread. The update is queued on the UI thread and the call
            // returns before Text has changed.
            if (this.InvokeRequired)    // if we are not on the UI thread
            {
                BeginInvoke((MethodInvoker)delegate { SetPropertyValue(propertyName, propertyValue); });    // get back on it
            }
            else //if on the UI thread
            {

                // Only strings are applied. Null or any other type is dropped with no notice,
                // which includes values that are not strings.
                string val = propertyValue as string;
                if (val != null)
                {
                    switch (propertyName)
                    {
                        case _PSTEXT_PROPERTY_NAME:
                            Text = val;
                            break;
                    }
                }
            }     // else: end 
        }


        /// <summary>
        /// Get the value of a property.
        /// </summary>
        /// <param name="propertyName"></param>
        public object GetPropertyValue(string propertyName)
        {
            // Returns null for any name other than PSText.
            object value = null;
            switch (propertyName)
            {
                case _PSTEXT_PROPERTY_NAME:
                    value = Text;
                    break;
            }
            return value;
        }


        /// <summary>
        /// Get the type of the Value
        /// </summary>
        public Type PropertyObjectType
        {
            get
            {
                // Always null; the setter discards its value.
                return null;
            }
            set
            {
            }
        }


        /// <summary>
        /// Get the list of the properties.
        /// </summary>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return propertiesList;
        }

        /// <summary>
        /// Set the Ihm object
        /// </summary>
        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.handlerIGUIEvents = guiHandler;
        }
        #endregion PSXControlWidgetMembers

        /// <summary>
        /// Disposes the container made by InitializeComponent before the base grid is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
    }
}
