/*
 * Exposes one reflected property to the component model with a fixed attribute set given at
 * construction. Grids and binders therefore see the attributes chosen for that instance rather
 * than those declared on the property. Reads and writes go straight through reflection.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace GUILibraryInterfaces.Common
{
    /// <summary>
    /// Property descriptor over a PropertyInfo with the attributes that DynamicTypeDescriptor
    /// evaluated for one instance, so a DynamicReadonly attribute makes it read-only.
    /// </summary>
    public class PropertyInfoDescriptor : PropertyDescriptor
    {
        private readonly PropertyInfo info;

        public PropertyInfoDescriptor(PropertyInfo info, Attribute[] attributes)
            : base(info.Name, attributes)
        {
            this.info = info;
        }

        public override Type ComponentType
        {
            get { return info.DeclaringType; }
        }

        public override bool IsReadOnly
        {
            // The property is read-only when it has no setter, or when the given attributes
            // contain one equal to ReadOnlyAttribute.Yes; so ReadOnly(true) in the array locks an
            // otherwise writable property.
            get { return !info.CanWrite || Attributes.Contains(ReadOnlyAttribute.Yes); }
        }

        public override Type PropertyType
        {
            get { return info.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override object GetValue(object component)
        {
            return info.GetValue(component, null);
        }

        public override void ResetValue(object component)
        {
        }

        public override void SetValue(object component, object value)
        {
            info.SetValue(component, value, null);
            // ValueChanged is raised only after the reflected set returns; a setter that throws
            // raises nothing.
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
    }
}
