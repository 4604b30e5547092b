namespace GUILibrary.Panels
{
    /// <summary>
    /// Links one PS property of a widget to an attribute of the shown parameter, or to a property
    /// of that attribute when IsProperty is set.
    /// </summary>
    public class WidgetMapping
    {
        public string PropertyName { get; set; }

        public string Attribute { get; set; }

        public string Property { get; set; }

        public bool IsProperty { get; set; }
    }
}
