/*
 * Wraps a ComboBox as a widget with two bindable properties, the item list and the selected item,
 * for an IUIHandler. Values come in through SetPropertyValue, which moves onto the UI thread and
 * then rebuilds the list or changes the selection. Values go out through GetPropertyValue. Once
 * SetPropertiesSubscriber has supplied a handler, OnSelectedIndexChanged reports every selection
 * change to it, whether the user made it or SetPropertyValue did. On validation, typed text that
 * matches no item is replaced by the first item.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.Architecture;

namespace GUILibrary.Controls.WindowsForms
{
    public class PSComboBoxAdv: ComboBox, IWidgetControl
    {
        protected Type propertyObjectType;
        protected IUIHandler uiHandler;        
        protected const string _PSITEMS_PROPERTY_NAME = "PSItems";
        protected const string _PSSELECTED_ITEM_PROPERTY_NAME = "PSSelectedItem";
        /// <summary>
        /// Keyed by the PS* property names. The PSItems and PSSelectedItem properties and
        /// GetAttributesPropertiesList all hand out these same entries, so a change made through
        /// one is seen by the others.
        /// </summary>
        protected readonly Dictionary<string, PropertyModel> propertiesList = new Dictionary<string, PropertyModel>();

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        public PSComboBoxAdv()
        {
            InitializeComponent();
            propertiesList.Add(_PSITEMS_PROPERTY_NAME, new PropertyModel(0));
            propertiesList.Add(_PSSELECTED_ITEM_PROPERTY_NAME, new PropertyModel(1));
            // Every selection change is forwarded to the handler, including those made by
            // SetPropertyValue and OnValidating.
            SelectedIndexChanged += new EventHandler(OnSelectedIndexChanged);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Specify the list of items to populate"),
        Browsable(true)]
        public PropertyModel PSItems
        {
            get { return propertiesList[_PSITEMS_PROPERTY_NAME]; }
            set { propertiesList[_PSITEMS_PROPERTY_NAME] = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Description("Specify the selected Item"),
        Browsable(true)]
        public PropertyModel PSSelectedItem
        {
            get { return propertiesList[_PSSELECTED_ITEM_PROPERTY_NAME]; }
            set { propertiesList[_PSSELECTED_ITEM_PROPERTY_NAME] = value; }
        }

        protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
        {
            base.OnValidating(e);
            if (!String.IsNullOrEmpty(Text))
            {
                // Text that is neither an item nor the display text of the current selection is
                // rejected. For example, with items "Red" and "Green", typing "Blu" selects index
                // 0 and shows "Red". Items.Contains compares with Equals, so only string items can
                // match Text here.
                if(!Items.Contains(Text) && (SelectedIndex < 0 || GetItemText(SelectedItem) != Text))
                {
                    if (Items.Count > 0)
                    {
                        SelectedIndex = 0;
                    }
                    else
                    {
                        // With no items the selection is cleared instead.
                        SelectedIndex = -1;
                    }
                }
            }
        }

        public virtual void SetPropertyValue(string propertyName, Object propertyValue)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the call and returns at once, so when called from another
                // thread the control changes after this method has returned.
                this.BeginInvoke(new MethodInvoker(() => { SetPropertyValue(propertyName, propertyValue); }));
                return;
            }
            // BeginUpdate and EndUpdate suspend redrawing while the list or selection changes.
            base.BeginUpdate();
            switch (propertyName)
            {
                case _PSITEMS_PROPERTY_NAME:
                    // The value must be a non-null IList. It is copied before Clear, so the items
                    // survive even when the value is this control's own Items collection, which
                    // GetPropertyValue returns.
                    ArrayList enumeratedItems = new ArrayList((System.Collections.IList)propertyValue);
                    if (this.Items.Count!=0) Items.Clear();
                    Items.AddRange(enumeratedItems.ToArray());
                    break;
                case _PSSELECTED_ITEM_PROPERTY_NAME:
                    // A null value leaves the selection as it is. A value that IndexOf cannot find
                    // in the list clears the selection.
                    if (propertyValue != null)
                    {
                        int itemIndex = Items.IndexOf(propertyValue);
                        if (itemIndex < 0)
                        {
                            SelectedIndex = -1;
                            break;
                        }
                        SelectedIndex = itemIndex;
                    }
                    break;
            }
            base.EndUpdate();
        }

        public virtual object GetPropertyValue(string propertyName)
        {
            Object obj = null;
            switch (propertyName)
            {
                case _PSITEMS_PROPERTY_NAME:
                    // Returns the control's own Items collection rather than a copy.
                    obj = Items;                                        
                    break;
                case _PSSELECTED_ITEM_PROPERTY_NAME:
                    obj = SelectedItem;
                    break;
            }
            return obj;
        }
                
        public Type PropertyObjectType
        {
            get
            {
                return this.propertyObjectType;
            }
            set
            {
                // A null assignment is ignored and the previous type is kept.
                if (value!=null) this.propertyObjectType = value;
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

        private void OnSelectedIndexChanged(object sender, EventArgs e)
        {   
            // Without a subscriber, selection changes are not reported.
            if (uiHandler != null) uiHandler.OnWidgetPropertyChanged(this,_PSSELECTED_ITEM_PROPERTY_NAME);            
        }
    }
}
