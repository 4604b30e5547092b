/*
 * Shows an image file as the control's background and shows a tooltip text; both are set as
 * bindable string properties through IWidgetControl. An image path is resolved against the
 * handler's bin folder and loaded by ImageFromFile, so SetPropertiesSubscriber must run before an
 * image path is set. GetPropertyValue reports back the stored relative path; for the tooltip name
 * it returns null. Entering the control with the mouse restarts the tooltip.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;
using GUILibrary.Controls.WindowsForms;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSImage : UserControl, IWidgetControl
    {
        protected String imageFilePath;
        protected ToolTip toolTip;
        protected IUIHandler uiHandler;

        protected const string _PSBITMAP_FILE_PROPERTY_NAME = "PSImageFilePath";
        protected const string _PSTOOLTIP_TEXT_PROPERTY_NAME = "PSTooltipText";
        protected readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        public PSImage()
        {
            InitializeComponent();
            toolTip = new ToolTip();            
            propertiesList.Add(_PSBITMAP_FILE_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSTOOLTIP_TEXT_PROPERTY_NAME, new PropertyModel(1));
            // Both attributes are declared as strings, matching the casts to String in
            // SetPropertyValue.
            propertiesList[_PSBITMAP_FILE_PROPERTY_NAME].AttributeType = "String";
            propertiesList[_PSTOOLTIP_TEXT_PROPERTY_NAME].AttributeType = "String";
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Specify the Path of the Image"),
        Browsable(true)]
        public PropertyModel PSImageFilePath
        {
            get { return propertiesList[_PSBITMAP_FILE_PROPERTY_NAME]; }
            set { propertiesList[_PSBITMAP_FILE_PROPERTY_NAME] = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Specify the text of the tooltip"),
        Browsable(true)]
        public PropertyModel PSTooltipText
        {
            get { return propertiesList[_PSTOOLTIP_TEXT_PROPERTY_NAME]; }
            set { propertiesList[_PSTOOLTIP_TEXT_PROPERTY_NAME] = value; }
        }

        [Category("PSMisceleaneous"),
        Description("Specify the Image Layout"),
        Browsable(true)]
        public ImageLayout ImageLayout
        {
            get
            {
                return this.BackgroundImageLayout;
            }
            set
            {
                this.BackgroundImageLayout = value;
            }
        }

        /// <summary>
        /// This widget has no property object type: the getter always returns null and assignments
        /// are discarded.
        /// </summary>
        public Type PropertyObjectType
        {
            get
            {
                return null;
            }
            set
            {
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

        /// <summary>
        /// Implemented explicitly, so it is reachable only through an IWidgetControl reference.
        /// Null values are ignored, so a null cannot clear the image or the tooltip.
        /// </summary>
        void IWidgetControl.SetPropertyValue(string propertyName, Object propertyValue)
        {
            if (propertyValue != null)
            {
                switch (propertyName)
                {
                    case _PSBITMAP_FILE_PROPERTY_NAME:
                        // The relative path is kept as given so that GetPropertyValue can return
                        // it; only the loaded image uses the full path.
                        this.imageFilePath = propertyValue as String;                        
                        // When the file is missing or not a readable image, ImageFromFile returns
                        // null, which clears any previous background image.
                        this.BackgroundImage = ImageFromFile(imageFilePath);
                        break;
                    case _PSTOOLTIP_TEXT_PROPERTY_NAME:
                        string text = propertyValue as String;
                        toolTip.SetToolTip(this, text);
                        break;
                }
            }            
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            Object obj=null;
            switch (propertyName)
            {
                case _PSBITMAP_FILE_PROPERTY_NAME:
                    obj = imageFilePath;
                    break;
            }
            return obj;
        }

        /// <summary>
        /// Creates a new image from a file
        /// </summary>
        /// <param name="filename">The file name of the image</param>
        /// <returns>The new Image object</returns>
        private Image ImageFromFile(string filename)
        {
            Image image = null;
            // The file name is treated as relative to the handler's bin folder and joined to it
            // with a backslash; for example, "icons\ok.png" becomes "<bin folder>\icons\ok.png".
            filename = this.uiHandler.GetFullAbsoluteBinPath() + @"\" + filename;
            bool exists = System.IO.File.Exists(filename);
            if (exists)
            {
                try
                {
                    // Image.FromFile throws OutOfMemoryException for a file that is not a valid
                    // image format. Such a file therefore also yields null, after the message is
                    // written to debug output.
                    image = Image.FromFile(filename);
                }
                catch (OutOfMemoryException ex)
                {
                    System.Diagnostics.Debug.WriteLine(string.Format("Exception::Message={0}", ex.Message));
                }
            }
            return image;            
        }

        /// <summary>
        /// Attached to MouseEnter in InitializeComponent.
        /// </summary>
        private void OnMouseEnter(object sender, EventArgs e)
        {
            //??refresh the tooltip so it can be called while is not focused
            toolTip.Active = false;
            toolTip.Active = true;
        }
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if( disposing && (components != null) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PSImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;            
            this.Name = "PSImage";            
            this.MouseEnter+=new EventHandler(OnMouseEnter);
            this.ResumeLayout(false);

        }
        #endregion
    }
}
