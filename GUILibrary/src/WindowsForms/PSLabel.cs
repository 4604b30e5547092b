/*
 * Label widget with one bindable string property, PSText, which a handler pushes in through
 * SetPropertyValue and reads back through GetPropertyValue. Once the PSText model has an attribute
 * name, ordinary assignments to Text are dropped outside the designer. After that, only
 * SetPropertyValue changes the shown text, because it writes base.Text directly. Calls from other
 * threads are moved onto the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSLabel : Label, IWidgetControl
    {
        private System.ComponentModel.IContainer components = null;
        private IUIHandler uiHandler;
        protected const string _PSTEXT_PROPERTY_NAME = "PSText";
        protected readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        
        public PSLabel() {
            InitializeComponent();
            propertiesList.Add(_PSTEXT_PROPERTY_NAME, new PropertyModel(0));
            propertiesList[_PSTEXT_PROPERTY_NAME].AttributeType = "String";
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
        System.ComponentModel.Description("Specify the Text of the Label"),
        System.ComponentModel.Browsable(true)]
        public PropertyModel PSText
        {
            get { return propertiesList[_PSTEXT_PROPERTY_NAME]; }
            set { propertiesList[_PSTEXT_PROPERTY_NAME] = value; }            
        }

        /// <summary>
        /// Always null; assignments are discarded.
        /// </summary>
        public Type PropertyObjectType
        {
            set
            {
            }
            get
            {
                return null;
            }
        }

        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return this.propertiesList;
        }

        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.uiHandler = guiHandler;
        }

        public virtual void SetPropertyValue(string propertyName, Object propertyValue)
        {
            // Off the UI thread the call is queued with BeginInvoke, and this invocation returns
            // before the text changes.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new MethodInvoker(() => { SetPropertyValue(propertyName, propertyValue); }));
                return;
            }
            // Only string values are applied. Null or any other type gives null here and leaves
            // the text unchanged.
            String text = propertyValue as String;            
            if (text != null)
            {
                switch (propertyName)
                {
                    case _PSTEXT_PROPERTY_NAME:
                        // Writing base.Text goes past the Text override below, which would drop
                        // the assignment once PSText is bound.
                        base.Text = text;
                        break;
                }
            }
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            Object obj = null;
            switch (propertyName)
            {
                case _PSTEXT_PROPERTY_NAME:
                    obj = Text;
                    break;
            }
            return obj;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Required method for Designer support - do not modify
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion        

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {                
                // Assignments pass through only while PSText has no attribute name, or in the
                // designer so the text can still be edited there. At run time a bound label
                // changes only through SetPropertyValue.
                if (String.IsNullOrEmpty(propertiesList[_PSTEXT_PROPERTY_NAME].AttributeName) || this.DesignMode)
                {
                    base.Text = value;
                }
            }
        }
    }
}
