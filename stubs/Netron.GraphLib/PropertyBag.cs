// Stand-in for Netron.GraphLib: PropertyBag and PropertySpec, which show a shape's own properties in a PropertyGrid
// and hand each read and write back to the shape through the GetValue and SetValue events.
using System;
using System.ComponentModel;
using System.Linq;

namespace Netron.GraphLib
{
    public class PropertySpec
    {
        public PropertySpec(string name, Type type, string category, string description)
        {
            Name = name;
            Type = type;
            Category = category;
            Description = description;
        }

        public string Name { get; }

        public Type Type { get; }

        public string Category { get; }

        public string Description { get; }
    }

    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; }

        public object Value { get; set; }
    }

    public delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

    public class PropertyBag : ICustomTypeDescriptor
    {
        public PropertySpecCollection Properties { get; } = new PropertySpecCollection();

        public event PropertySpecEventHandler GetValue;

        public event PropertySpecEventHandler SetValue;

        private class SpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag bag;
            private readonly PropertySpec spec;

            public SpecDescriptor(PropertyBag bag, PropertySpec spec)
                : base(spec.Name, new Attribute[] { new CategoryAttribute(spec.Category), new DescriptionAttribute(spec.Description) })
            {
                this.bag = bag;
                this.spec = spec;
            }

            public override Type ComponentType { get { return typeof(PropertyBag); } }
            /// <summary>
            /// This stub has no default values: CanResetValue is always false, ResetValue does
            /// nothing and ShouldSerializeValue is always false, so the PropertyGrid can never
            /// reset a value or show it as changed. Netron's PropertyBag, taken from the well-known
            /// PropertyBag design, lets a PropertySpec carry a default value, resets to it and
            /// compares the current value against it.
            /// </summary>
            public override bool IsReadOnly { get { return false; } }
            public override Type PropertyType { get { return spec.Type; } }
            public override bool CanResetValue(object component) { return false; }
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) { return false; }

            public override object GetValue(object component)
            {
                PropertySpecEventArgs e = new PropertySpecEventArgs(spec, null);
                if (bag.GetValue != null)
                    bag.GetValue(bag, e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                if (bag.SetValue != null)
                    bag.SetValue(bag, new PropertySpecEventArgs(spec, value));
            }
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return new PropertyDescriptorCollection(Properties.Select(s => (PropertyDescriptor)new SpecDescriptor(this, s)).ToArray());
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() { return ((ICustomTypeDescriptor)this).GetProperties(null); }
        AttributeCollection ICustomTypeDescriptor.GetAttributes() { return TypeDescriptor.GetAttributes(this, true); }
        string ICustomTypeDescriptor.GetClassName() { return TypeDescriptor.GetClassName(this, true); }
        string ICustomTypeDescriptor.GetComponentName() { return TypeDescriptor.GetComponentName(this, true); }
        TypeConverter ICustomTypeDescriptor.GetConverter() { return TypeDescriptor.GetConverter(this, true); }
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() { return TypeDescriptor.GetDefaultEvent(this, true); }
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() { return null; }
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) { return TypeDescriptor.GetEditor(this, editorBaseType, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) { return TypeDescriptor.GetEvents(this, attributes, true); }
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() { return TypeDescriptor.GetEvents(this, true); }
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) { return this; }
    }
}
