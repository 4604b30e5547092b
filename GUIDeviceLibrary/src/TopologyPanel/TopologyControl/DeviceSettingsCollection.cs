/*
 * Keeps an ordered list of SettingsGroup objects behind the non-generic IList interface, raising
 * SettingsGroupAdded after Add and Insert and SettingsGroupRemoved after Remove and RemoveAt.
 * UpdateTheSelectionStateOfSettingsGroup walks each group recursively, pushing a selection state
 * into every ParameterItem and reporting whether every parameter has a value selected. The three
 * ExpandableObjectConverter subclasses give ParameterItem, SettingsGroup and
 * DeviceSettingsCollection a one-line text in a property grid and expose their own properties as
 * expandable children.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using System.ComponentModel;
using System.Collections;

using System.Windows.Forms;

namespace GUIDeviceLibrary.TopologyPanel.TopologyControl
{ 
    //Class created to establish a better way to browse an IList
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class DeviceSettingsCollection : IList
    {
        /// <summary>
        /// Backing store whose order defines the indexes used by every IList member below.
        /// </summary>
        protected List<SettingsGroup> settingsGroup2List;

        TopologyControl owner;

        #region constructors
        /// <summary>
        /// Internal, so only code in this assembly can create the collection.
        /// </summary>
        internal DeviceSettingsCollection()
        {
            this.settingsGroup2List = new List<SettingsGroup>();
        }
        
        #endregion

        #region IList Members

        /// <summary>
        /// The event fires after the item is appended, so handlers already see the new Count.
        /// </summary>
        public int Add(object value)
        {
            this.settingsGroup2List.Add(value as SettingsGroup);

            this.OnSettingsGroupAdded();

            // Returns the index of the stored position, as IList.Add is meant to return.
            return this.settingsGroup2List.Count - 1;
        }

        public void Clear()
        {
            this.settingsGroup2List.Clear();
        }

        public bool Contains(object value)
        {
            return this.settingsGroup2List.Contains(value as SettingsGroup);
        }

        public int IndexOf(object value)
        {
            return this.settingsGroup2List.IndexOf(value as SettingsGroup);
        }

        public void Insert(int index, object value)
        {
            this.settingsGroup2List.Insert(index, value as SettingsGroup);
            // Insert shifts later items up one place before handlers are notified.
            this.OnSettingsGroupAdded();  
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// List.Remove drops only the first equal entry and does nothing if none matches, yet the
        /// removed event is raised in either case.
        /// </summary>
        public void Remove(object value)
        {
            this.settingsGroup2List.Remove(value as SettingsGroup);

            this.OnSettingsGroupRemoved();            
        }

        /// <summary>
        /// An out-of-range index throws from RemoveAt before any event is raised.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.settingsGroup2List.RemoveAt(index);

            this.OnSettingsGroupRemoved();            
        }

        /// <summary>
        /// Typed indexer; replacing an entry here raises neither event.
        /// </summary>
        public virtual SettingsGroup this[int index]
        {
            get
            {                
                return this.settingsGroup2List[index];
            }
            set
            {
                this.settingsGroup2List[index] = value; 
            }
        }

        /// <summary>
        /// Explicit IList indexer so callers using the interface get object while direct callers
        /// get SettingsGroup.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                return this.settingsGroup2List[index];
            }
            set
            {                
                this.settingsGroup2List[index] = value as SettingsGroup;      
            }
        }

        #endregion

        #region ICollection Members

        /// <summary>
        /// Copies into a typed array first, then Array.Copy places it at index; a destination too
        /// short or of an incompatible element type makes Array.Copy throw.
        /// </summary>
        public void CopyTo(Array array, int index)
        {
            SettingsGroup[] values = new SettingsGroup[this.Count];

            for (int i = 0; i < this.Count; i++)
            {
                values[i] = this.settingsGroup2List[i];
            }

            Array.Copy(values, 0, array, index, this.Count);
        }

        public int Count
        {
            get { return this.settingsGroup2List.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            get { return this; }
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// Returns the list's own enumerator, so adding or removing groups during a foreach throws
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return settingsGroup2List.GetEnumerator();
        }

        #endregion

        #region protected functions

        /// <summary>
        /// The null check keeps the raise from failing when no handler is attached.
        /// </summary>
        protected virtual void OnSettingsGroupAdded()
        {
            if (this.SettingsGroupAdded != null)
                this.SettingsGroupAdded(this, EventArgs.Empty);
        }

        protected virtual void OnSettingsGroupRemoved()
        {
            if (this.SettingsGroupRemoved != null)
                this.SettingsGroupRemoved(this, EventArgs.Empty);
        }
        #endregion

        #region TopologyView Members
        //Returns TRUE if all parameters have at least one value selected.
        public bool UpdateTheSelectionStateOfSettingsGroup()
        {
            // Starts true; an empty collection returns true.
            bool retValue = true;
            //We have to iterate each SettingGroup analizing its parameters values to mark them
            //If at least one parameter has no value them the function returns false.
            foreach (SettingsGroup settGroup in this.settingsGroup2List)
            {
                // Every group is updated even after one fails, because the result only lowers
                // retValue instead of breaking; with groups A (complete) and B (missing a value),
                // both get state true and the method returns false.
                if (!this.UpdateSettingsGroup(settGroup, true))
                    retValue = false;
            }
            return retValue;
        }

        //Returns TRUE if all parameters have at least one value selected.
        public bool UpdateSettingsGroup(SettingsGroup settingsGroup,bool state)
        {           
            // Tracks whether all items of this group, and of the sub-groups visited so far, have a
            // value selected.
            bool retValue = true;
            foreach (ParameterItem item in settingsGroup.ParameterItemsList)
            {                
                // Once retValue is false the && short-circuits, so IsValueSelected is not called
                // on later items.
                if (retValue && !item.IsValueSelected())
                {
                    retValue = false;
                }
                // Every item receives the incoming state, whether or not it has a selection.
                item.UpdateSelectionState(state);
            }

            // Each sub-group gets the current retValue as its state, so a missing value in the
            // parent, or in an earlier sibling, passes false down; e.g. parent items x selected
            // and y not, then sub-group S is updated with false.
            foreach (SettingsGroup sg in settingsGroup.SubSettingsGroupsCollection)
            {
                if (!this.UpdateSettingsGroup(sg, retValue))
                    retValue = false;
            }
            return retValue;
        }
        #endregion

        #region events

        /// <summary>
        /// Sender is the collection and the args are empty, so handlers must inspect the list to
        /// see what changed.
        /// </summary>
        public event EventHandler SettingsGroupAdded;
        
        public event EventHandler SettingsGroupRemoved;
        #endregion
    }

    #region ParameterItemPropertyConverter

    /// <summary>
    /// Gives ParameterItem a comma-style summary line and expandable child properties in a property
    /// grid.
    /// </summary>
    class ParameterItemPropertyConverter : ExpandableObjectConverter
    {
        // Method overrides ConvertTo to convert the ParameterItem
        // object into a string representation. 
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {
            object sReturn = null;

            // Create string representation of ParameterItem object

            ParameterItem paramItem = (ParameterItem)value;

            // The trailing null joins as an empty string, so the text ends with the separator,
            // e.g. "Name, Kind, " when the list separator is a comma.
            if (destType == typeof(System.String))
            {
                // A null culture falls back to the current culture so the list separator is still
                // defined.
                if (culture == null)
                    culture = CultureInfo.CurrentCulture;

                sReturn = String.Join(culture.TextInfo.ListSeparator + " ",
                   new String[] 
                   {
                       paramItem.DescriptionName,    
                       paramItem.EditControlType.ToString(),                        
                       null
                    });
            }
            else
                sReturn = base.ConvertTo(context, culture, value, destType);

            return sReturn; 
            
        }

        // Overrides the GetCreateInstanceSupported method of TypeConverter.
        public override bool GetCreateInstanceSupported(
          ITypeDescriptorContext context)
        {
            // False tells the grid not to rebuild the object from edited child values.
            return false;
        }

        // Overrides the GetProperties method of TypeConverter.
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // Returns the properties for the ParameterItem class.
        public override PropertyDescriptorCollection GetProperties(
           ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Returns the value's own properties filtered by the given attributes, which is what
            // makes the entry expandable.
            return TypeDescriptor.GetProperties(value, attributes);
        }

        public override bool CanConvertFrom
          (ITypeDescriptorContext context, Type sourceType)
        {
            // Reports string as a source type; any other type is left to the base converter's
            // answer.
            bool bReturn = (sourceType == typeof(System.String));

            if (!bReturn)
                bReturn = base.CanConvertFrom(context, sourceType);

            return bReturn;
        }
    }

    #endregion

    /// <summary>
    /// Shows a fixed caption for a SettingsGroup instead of its type name while keeping it
    /// expandable.
    /// </summary>
    class SettingsGroupCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {

            // Both checks must pass; any other destination or value falls through to the base
            // conversion.
            if (destType == typeof(string) && value is SettingsGroup)
            {
                return "Settings group properties";
            }
            else
                return base.ConvertTo(context, culture, value, destType);
        }

        // Overrides the GetCreateInstanceSupported method of TypeConverter.
        public override bool GetCreateInstanceSupported(
          ITypeDescriptorContext context)
        {
            return false;
        }

        // Overrides the GetProperties method of TypeConverter.
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // Returns the properties for the SettingsGroup class.
        public override PropertyDescriptorCollection GetProperties(
           ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Same property passthrough as the ParameterItem converter, applied to SettingsGroup
            // values.
            return TypeDescriptor.GetProperties(value, attributes);
        }
    }

    /// <summary>
    /// Shows a fixed caption for a DeviceSettingsCollection and lets its properties expand beneath
    /// it.
    /// </summary>
    class DeviceSettingsCollectionConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context,
            CultureInfo culture, object value, Type destType)
        {

            // Only a string target for a DeviceSettingsCollection gets the caption; everything
            // else uses the base converter.
            if (destType == typeof(string) && value is DeviceSettingsCollection)
            {
                return "Device Settings properties";
            }
            else
                return base.ConvertTo(context, culture, value, destType);
        }

        // Overrides the GetCreateInstanceSupported method of TypeConverter.
        public override bool GetCreateInstanceSupported(
          ITypeDescriptorContext context)
        {
            return false;
        }

        // Overrides the GetProperties method of TypeConverter.
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        // Returns the properties for the DeviceSettingsCollection class.
        public override PropertyDescriptorCollection GetProperties(
           ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            // Returns the collection object's own public properties, filtered by the given
            // attributes.
            return TypeDescriptor.GetProperties(value, attributes);
        }
    }
}
