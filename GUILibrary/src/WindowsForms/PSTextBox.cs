/*
 * Text box widget with one bindable string property, PSText, which a handler sets through
 * SetPropertyValue and reads through GetPropertyValue. The text is reported back to the handler
 * only on validation, not on each keystroke. Validation happens when focus leaves and the
 * Validating event fires, or when Enter is pressed. Subclasses hook in by overriding OnValidating
 * and by calling BaseKeyPress and NotifyOnTextChanged.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;
using GUILibrary.Controls.WindowsForms;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSTextBox : TextBox, IWidgetControl
    {        
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Set by SetPropertiesSubscriber; until then NotifyOnTextChanged does nothing.
        /// </summary>
        private IUIHandler handlerIGUIEvents;
        protected const string _PSTEXT_PROPERTY_NAME = "PSText";
        protected readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        public PSTextBox()
        {
            InitializeComponent();
            // OnValidating is virtual, so when focus leaves this subscription also runs a subclass
            // override.
            Validating += new System.ComponentModel.CancelEventHandler(OnValidating);
            int index = 0;
            propertiesList.Add(_PSTEXT_PROPERTY_NAME, new PropertyModel(index++));
            propertiesList[_PSTEXT_PROPERTY_NAME].AttributeType = "String";
        }

        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content),
        System.ComponentModel.Description("Specify the Text of the TexBox"),
        System.ComponentModel.Browsable(true)]
        public PropertyModel PSText
        {
            get { return propertiesList[_PSTEXT_PROPERTY_NAME]; }
            set { propertiesList[_PSTEXT_PROPERTY_NAME] = value; }            
        }
                
        public virtual void SetPropertyValue(string propertyName, Object propertyValue)
        {
            if (this.InvokeRequired)
            {
                // Calls from other threads are queued on the UI thread, and this call returns
                // before the text changes.
                this.BeginInvoke(new MethodInvoker(() => { SetPropertyValue(propertyName, propertyValue); }));
                return;
            }
            // Convert.ToString turns null into an empty string and other values into their
            // current-culture text. So a null value clears the box, and a number such as 3.5 is
            // shown in the local format.
            String value = Convert.ToString(propertyValue);
            if (value!=null)
            {
                switch (propertyName)
                {
                    case _PSTEXT_PROPERTY_NAME:
                        // Setting Text does not notify the handler; only validation does.
                        this.Text = value;
                        break;
                }
            }
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            Object obj=null;
            switch (propertyName)
            {
                case _PSTEXT_PROPERTY_NAME:
                    obj = this.Text;
                    break;
            }
            return obj;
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
            this.handlerIGUIEvents = guiHandler;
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

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Standard KeyPress handling runs first, then Enter triggers validation with a null e.
            BaseKeyPress(e);
            // Auto-validation sample by calling overrided methodbase.OnValidating
            if (e.KeyChar.Equals('\r'))            
            {
                // Auto-validation sample by calling overrided methodbase.OnValidating                
                OnValidating(this, null);
            }
        }

        /// <summary>
        /// Lets subclasses that override OnKeyPress run TextBox's handling without this class's
        /// Enter check.
        /// </summary>
        protected void BaseKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
        }        

        /// <summary>
        /// The base behaviour only notifies the handler. Overrides that rewrite the text should
        /// call NotifyOnTextChanged afterwards, as PSNumericTextBox does.
        /// </summary>
        protected virtual void OnValidating(Object sender, System.ComponentModel.CancelEventArgs e)
        {            
            NotifyOnTextChanged();
        }

        public void NotifyOnTextChanged()
        {
            // Reports the PSText property as changed to the subscribed handler, if there is one.
            if (this.handlerIGUIEvents!=null) this.handlerIGUIEvents.OnWidgetPropertyChanged(this, _PSTEXT_PROPERTY_NAME);            
        }
    }
}
