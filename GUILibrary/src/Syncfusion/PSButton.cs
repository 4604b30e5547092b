using System;
using System.Collections.Generic;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.Common;
using System.Windows.Forms;
using System.Drawing;
using Syncfusion.Windows.Forms.Tools;
using System.ComponentModel;
using System.IO;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// This class presents the Syncfusion + Buttonen widget class
    /// </summary>
    public class PSButton : global::Syncfusion.Windows.Forms.ButtonAdv, IWidgetControl, IActionsControl
    {
        #region Fields

        /// <summary>
        /// IHM object
        /// </summary>
        private IUIHandler handlerIGUIEvents;


        #endregion Fields

        #region Widget properties

        /// <summary>
        /// List of Label property
        /// </summary>
        private const string _PSLABEL_PROPERTY_NAME = "PSLabel";

        /// <summary>
        /// List of ToolTip property
        /// </summary>
        private const string _PSTOOLTIP_PROPERTY_NAME = "PSToolTip";

        /// <summary>
        /// List of Bitmap property
        /// </summary>
        private const string _PSBITMAP_PROPERTY_NAME = "PSBitmap";

        /// <summary>
        /// List of Visible property
        /// </summary>
        private const string _PSVISIBLE_PROPERTY_NAME = "PSVisible";

        /// <summary>
        /// List of Enabled property
        /// </summary>
        private const string _PSENABLED_PROPERTY_NAME = "PSEnabled";

        #endregion Widget properties

        #region Action properties

        /// <summary>
        /// Ihm handler averaged
        /// </summary>
        private IUIHandler handlerActionEvents;

        /// <summary>
        /// List of Click property
        /// </summary>
        private const string _EVENT_CLICK_ACTION_NAME = "EVTClick";

        #endregion Action properties

        #region Value Fields

        /// <summary>
        /// Label value : store the value before the HandleCreated in case
        /// of an early update
        /// </summary>
        private string _Text;

         /// <summary>
        /// textUpdated, indicate that the value has been updated early
        /// </summary>
        private bool textUpdated;

        /// <summary>
        /// Image : store the value before the HandleCreated in case
        /// of an early update
        /// </summary>
        private bool imageUpdated;
        
       /// <summary>
        /// Visible  value : store the value before the HandleCreated in case
        /// of an early update
        /// </summary>
        private bool? _Visible;

        /// <summary>
        /// Enabled value : store the value before the HandleCreated in case
        /// of an early update
        /// </summary>
        private bool? _Enabled;

        #endregion Value Fields

        /// <summary>
        /// List of Widget properties
        /// </summary>
        private readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        /// <summary>
        /// List of EVT/Actions properties
        /// </summary>
        private readonly Dictionary<string, ActionProperty> eventActionsList = new Dictionary<string, ActionProperty>();

        /// <summary>
        /// ToolTip object
        /// </summary>
        private ToolTip toolTip = null;

        /// <summary>
        /// path of the button image
        /// </summary>
        private string imagePath = null;

        /// <summary>
        /// Created by InitializeComponent.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="PSButton"/> class.
        /// </summary>
        public PSButton() 
        {
            // Created before any property can be set, because SetPropertyValue uses it even before
            // the handle exists.
            this.toolTip = new ToolTip();

            //Widget Properties 
            this.propertiesList.Add(_PSTOOLTIP_PROPERTY_NAME, new PropertyModel(0));
            // Indexes 0 to 4 give the listing order: tooltip, label, bitmap, visible, enabled.
            this.propertiesList.Add(_PSLABEL_PROPERTY_NAME, new PropertyModel(1));
            this.propertiesList.Add(_PSBITMAP_PROPERTY_NAME, new PropertyModel(2));
            this.propertiesList.Add(_PSVISIBLE_PROPERTY_NAME, new PropertyModel(3));
            this.propertiesList.Add(_PSENABLED_PROPERTY_NAME, new PropertyModel(4));

            //Action
            this.eventActionsList.Add(_EVENT_CLICK_ACTION_NAME, new ActionProperty());
            InitializeComponent();
            // Click is raised to the action subscriber only, never to the property subscriber.
            this.Click += new EventHandler(this.OnButtonClick);
            this.MouseEnter += new EventHandler(this.Button_OnMouseEnter);
           
        }

        /// <summary>
        /// Handle the OnHandleCreated
        /// 
        /// This routine treats the case when a SetPropertyValue occurs
        /// before the handle creation. The values are stored and after
        /// the creation the fistrt values are set.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnHandleCreated(EventArgs e)
        {
            // The base runs first, then any values buffered by SetPropertyValue before the handle
            // existed are replayed.
            base.OnHandleCreated(e);
            // check if the value was updated before the handle was created
            if (textUpdated)
            {
                base.Text = this._Text; // set it now
            }
            
            // The NOT operation was already applied when this value was stored, so it is used as
            // it stands.
            if(_Visible != null)
            {
                this.Visible = (bool)_Visible;
            }
            
             if(_Enabled != null)
            {
                this.Enabled = (bool)_Enabled;
            }
            
            if (imageUpdated)
            {
                // A missing file gives no image rather than an error. FromFile keeps the file open
                // while the image is in use.
                this.Image = File.Exists(imagePath) ? Image.FromFile(imagePath) : null; 
            }
        }

        #endregion Constructor

        #region Properties

        #region WidgetProperties


        /// <summary>
        /// Gets or sets the Label value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the Label value of the Caption Button")]
        [Browsable(true)]
        public PropertyModel PSLabel
        {
            get
            {
                return this.propertiesList[_PSLABEL_PROPERTY_NAME];
            }
            set
            {
                this.propertiesList[_PSLABEL_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// Gets or sets the ToolTip value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the Label value of the Tooltip")]
        [Browsable(true)]
        public PropertyModel PSToolTip
        {
            get
            {
                return this.propertiesList[_PSTOOLTIP_PROPERTY_NAME];
            }
            set
            {
                this.propertiesList[_PSTOOLTIP_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// Gets or sets the PSBitmap value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the Bitmap File Path value")]
        [Browsable(true)]
        public PropertyModel PSBitmap
        {
            get
            {
                return this.propertiesList[_PSBITMAP_PROPERTY_NAME];
            }
            set
            {
                this.propertiesList[_PSBITMAP_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Visible value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Determines whether the control is visible or hidden")]
        [Browsable(true)]
        public PropertyModel PSVisible
        {
            get
            {
                return this.propertiesList[_PSVISIBLE_PROPERTY_NAME];
            }
            set
            {
                this.propertiesList[_PSVISIBLE_PROPERTY_NAME] = value;
            }
        }

        /// <summary>
        /// Gets or sets the Enabled value
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Indicates whether the control is enabled")]
        [Browsable(true)]
        public PropertyModel PSEnabled
        {
            get
            {
                return this.propertiesList[_PSENABLED_PROPERTY_NAME];
            }
            set
            {
                this.propertiesList[_PSENABLED_PROPERTY_NAME] = value;
            }
        }

        #endregion WidgetProperties

        #region Actions and Handler

        /// <summary>
        /// Gets or sets the Click event action Id
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Description("Specify the action Id on the Click event ")]
        [Browsable(true)]
        public ActionProperty EVTClick
        {
            get
            {
                return eventActionsList[_EVENT_CLICK_ACTION_NAME];
            }
            set
            {
                eventActionsList[_EVENT_CLICK_ACTION_NAME] = value;
            }
        }

        public void ListTheActionMembers()
        {
        }

        #endregion Actions and Handler

        #endregion Properties

        #region IWidgetControl members

        #region Properties Setters/Getters

        /// <summary>
        /// Set the value to the member
        /// </summary>
        /// <param name="propertyName">Name of the property</param>
        /// <param name="propertyValue">Value to set</param>
        public virtual void SetPropertyValue(string propertyName, object propertyValue)
        {
            // May be called from any thread. Before the handle exists, text, image, visible and
            // enabled values are stored and replayed in OnHandleCreated. The tooltip is applied at
            // once in both branches.
            if (this.InvokeRequired)    // if we are not on the UI thread
            {
                BeginInvoke((MethodInvoker)delegate { SetPropertyValue(propertyName, propertyValue); });    // get back on it
            }
            else if (!this.IsHandleCreated) // Test wether IsHandle created
            {
                // An unknown name throws KeyNotFoundException here. A value of the wrong type
                // throws InvalidCastException on the cast.
                PropertyModel.OperationValue operation = this.propertiesList[propertyName].Operation;
                
                switch (propertyName)
                {
                    case _PSLABEL_PROPERTY_NAME:
                        this.textUpdated = true;
                        this._Text = (string)propertyValue;
                        break;
                    case _PSTOOLTIP_PROPERTY_NAME:
                        this.toolTip.SetToolTip(this, (string)propertyValue);
                        break;
                    case _PSBITMAP_PROPERTY_NAME:
                        this.imageUpdated = true;
                        this.imagePath = (string)propertyValue;
                        break;
                    case _PSVISIBLE_PROPERTY_NAME:
                        // The NOT operation inverts the bound value, for example true from the
                        // model makes the button hidden.
                        if (operation == PropertyModel.OperationValue.NOT)
                        {
                            this._Visible = !(bool)propertyValue;
                        }
                        else
                        {
                            this._Visible = (bool)propertyValue;
                        }
                        break;
                    case _PSENABLED_PROPERTY_NAME:
                        if (operation == PropertyModel.OperationValue.NOT)
                        {
                            this._Enabled = !(bool)propertyValue;
                        }
                        else
                        {
                            this._Enabled = (bool)propertyValue;
                        }
                        break;
                }
            }
            else //if (this.IsHandleCreated)
            {
                PropertyModel.OperationValue operation = this.propertiesList[propertyName].Operation;
                switch (propertyName)
                {
                    case _PSLABEL_PROPERTY_NAME:
                        base.Text = (string)propertyValue;
                        break;
                    case _PSTOOLTIP_PROPERTY_NAME:  
                        this.toolTip.SetToolTip(this, (string)propertyValue);
                        break;
                    case _PSBITMAP_PROPERTY_NAME:  
                        this.imagePath = (string)propertyValue;
                        // The path is kept even when the file is missing, so ImagePath can name a
                        // file that shows no image.
                        this.Image = File.Exists(imagePath) ? Image.FromFile(imagePath) : null;
                        break;
                    case _PSVISIBLE_PROPERTY_NAME:  
                        if (operation == PropertyModel.OperationValue.NOT)
                        {
                            this.Visible = !(bool)propertyValue;
                        }
                        else
                        {
                            this.Visible = (bool)propertyValue;
                        }
                        break;
                    case _PSENABLED_PROPERTY_NAME:  
                        if (operation == PropertyModel.OperationValue.NOT)
                        {
                            this.Enabled = !(bool)propertyValue;
                        }
                        else
                        {
                            this.Enabled = (bool)propertyValue;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Get the value for a member
        /// </summary>
        /// <param name="propertyName"></param>
        /// <returns></returns>
        public virtual object GetPropertyValue(string propertyName)
        {
            object propertyValue = null; 

            switch (propertyName)
            {
                case _PSLABEL_PROPERTY_NAME:
                    propertyValue = (this as Control).Text;
                    break;
                case _PSTOOLTIP_PROPERTY_NAME:
                    propertyValue = this.toolTip.GetToolTip(this);
                    break;
                case _PSBITMAP_PROPERTY_NAME:
                    // Returns the last path set, not a property of the image shown.
                    propertyValue = this.ImagePath;
                    break;
                case _PSVISIBLE_PROPERTY_NAME:
                    // Returns the control's state after any NOT operation, not the value the model
                    // sent.
                    propertyValue = this.Visible;
                    break;
                case _PSENABLED_PROPERTY_NAME:
                    propertyValue = this.Enabled;
                    break;
            }

            return propertyValue;
        }

        /// <summary>
        /// Get the path of the buttom image
        /// </summary>
        public string ImagePath
        {
           get { return this.imagePath; }
        }
        #endregion Properties Setters/Getters

        #region Misceleanous

        /// <summary>
        /// Get the list of the properties.
        /// </summary>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return this.propertiesList;
        }

        /// <summary>
        /// Set the Ihm object
        /// </summary>
        public void SetPropertiesSubscriber(IUIHandler guiHandler)
        {
            this.handlerIGUIEvents = guiHandler;
        }
        #endregion Misceleanous

        #endregion IWidgetControl members

        #region IActionsControl members

        /// <summary>
        /// Get the members containing action properties
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, ActionProperty> GetEventActionsList()
        {
            return this.eventActionsList;
        }

        /// <summary>
        /// Set the handler which recevied the action event
        /// </summary>
        public void SetActionSubscriber(IUIHandler handlerIGUIOccured)
        {
            this.handlerActionEvents = handlerIGUIOccured;
        }

        #endregion IActionsControl members

        #region Default event and method

        /// <summary>
        /// OnButtonClick : Rise the action OnClick
        /// </summary>
        private void OnButtonClick(object sender, EventArgs e)
        {
            // Nothing happens until an action subscriber is set and the Click action entry is not
            // null.
            if (this.handlerActionEvents != null)
            {
                ActionProperty actionProperty = this.eventActionsList[_EVENT_CLICK_ACTION_NAME];
                if (actionProperty != null)
                {
                    this.handlerActionEvents.OnWidgetAction(this, _EVENT_CLICK_ACTION_NAME, actionProperty);
                }
            }
        }

        /// <summary>
        /// OnMouseEnter : treat the mouse over event on the button
        /// </summary>
        private void Button_OnMouseEnter(object sender, EventArgs e)
        {
            // Switching the tooltip off and on again on each mouse enter gets it shown again.
            toolTip.Active = false;
            toolTip.Active = true;
        }
        #endregion Default event and method

        /// <summary>
        /// Text property of the control.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            // When PSLabel is bound by AttributeName, text assigned outside design mode is
            // ignored.
            set
            {
                // Check whether the is an operation on attributes values list
                if (String.IsNullOrEmpty(propertiesList[_PSLABEL_PROPERTY_NAME].AttributeName) || this.DesignMode)
                {
                    base.Text = value;
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
     }
}
