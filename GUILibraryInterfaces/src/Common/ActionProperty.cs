/*
 * Holds an action's settings for a property grid: an ActionType and one service id for each type.
 * Setting ActionType updates two hidden flags, HasSyncTypeFlag and HasAsyncTypeFlag. The class
 * describes itself through ICustomTypeDescriptor. GetProperties hands it to DynamicTypeDescriptor,
 * which reads those flags to turn the DynamicBrowsable attributes on the id properties into
 * Browsable(true) or Browsable(false). RefreshProperties.All makes the grid query the properties
 * again after an edit, so changing ActionType shows or hides AsynchronousServiceId.
 * ActionPropertyConverter supplies the one-line text the grid shows while the object is collapsed.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace GUILibraryInterfaces.Common
{
    [Category("PSActions"),
    TypeConverterAttribute(typeof(ActionPropertyConverter))]
    public class ActionProperty : ICustomTypeDescriptor
    {
        private ActionType actionType;
        private string synchronousServiceId;
        private string aSynchronousServiceId;
        private bool hasAsyncTypeFlag;
        private bool hasSyncTypeFlag;

        public ActionProperty()
            : base()
        {
            // Goes through the property setter rather than the field, so both flags are set from
            // the start: Synchronous gives sync true and async false.
            ActionType = ActionType.Synchronous;
            synchronousServiceId = "";
            aSynchronousServiceId = "";
        }

        /// <summary>
        /// Read by DynamicTypeDescriptor through reflection for AsynchronousServiceId. It has no
        /// setter and changes only through ActionType.
        /// </summary>
        [Browsable(false), DefaultValue(false), RefreshProperties(RefreshProperties.All)]
        public bool HasAsyncTypeFlag
        {
            get { return this.hasAsyncTypeFlag; }
        }

        [Browsable(false), DefaultValue(true), RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool HasSyncTypeFlag
        {
            get { return this.hasSyncTypeFlag; }
        }


        [RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("Type of the Service to launch")]
        public ActionType ActionType
        {
            get { return this.actionType; }
            set
            {
                this.actionType = value;
                // Asynchronous sets both flags, so both id rows stay visible, while Synchronous
                // hides only the asynchronous id. A value that matches neither case leaves both
                // flags as they were.
                switch (actionType)
                {
                    case ActionType.Synchronous:
                        hasSyncTypeFlag = true;
                        hasAsyncTypeFlag = false;
                        break;
                    case ActionType.Asynchronous:
                        hasSyncTypeFlag = true;
                        hasAsyncTypeFlag = true;
                        break;
                }
            }
        }
        /// <summary>
        /// Visible while HasSyncTypeFlag is true, and each of the two handled ActionType values
        /// sets it to true.
        /// </summary>
        [DynamicBrowsable("HasSyncTypeFlag"), RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("Synchronous Service Id ex: service1#arg1#arg2#arg ...")]
        public string SynchronousServiceId
        {
            get { return this.synchronousServiceId; }
            set { this.synchronousServiceId = value; }
        }

        [DynamicBrowsable("HasAsyncTypeFlag"), RefreshProperties(RefreshProperties.All), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        Description("Asynchronous Service Id ex: service1#arg1#arg2#arg ...")]
        public string AsynchronousServiceId
        {
            get { return this.aSynchronousServiceId; }
            set { this.aSynchronousServiceId = value; }
        }

        #region ICustomTypeDescriptor Members

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        /// <summary>
        /// Every descriptor reads and writes against this same instance.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        /// <summary>
        /// The filter array is ignored, and the same collection as GetProperties() is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        public PropertyDescriptorCollection GetProperties()
        {
            return DynamicTypeDescriptor.GetProperties(this);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        #endregion
    }
}
