/*
 * Pairs a data type name with the id of the grid cell widget that edits it. Both values are set
 * once in the constructor and cannot change afterwards. The static factories supply the default
 * pair for each supported type. Each call builds a new instance.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting
{
    /// <summary>
    /// The widget (a grid cell type) that edits the values of one data type. Data type names that
    /// end with '_' stand for every type that starts with them.
    /// </summary>
    public sealed class EditionWidgetSetting
    {
        public EditionWidgetSetting(string dataTypeName, string widgetCtrlId)
        {
            DataTypeName = dataTypeName;
            WidgetCtrlId = widgetCtrlId;
        }

        public string DataTypeName { get; private set; }

        public string WidgetCtrlId { get; private set; }

        /// <summary>
        /// Every factory returns a fresh instance, so changing the list that holds one leaves the
        /// others untouched.
        /// </summary>
        public static EditionWidgetSetting _DefaultBooleanWidgetSetting()
        {
            return new EditionWidgetSetting("Boolean", "CheckBox");
        }

        public static EditionWidgetSetting _DefaultDoubleWidgetSetting()
        {
            return new EditionWidgetSetting("Double", "TextBox");
        }

        public static EditionWidgetSetting _DefaultEnumWidgetSetting()
        {
            // For example, a type named Enum_Colors falls under this entry and is edited with a
            // ComboBox.
            return new EditionWidgetSetting("Enum_", "ComboBox");
        }

        public static EditionWidgetSetting _DefaultInt16WidgetSetting()
        {
            // Int16 and UInt16 share NumericUpDown, while the 32-bit types each get their own
            // widget id.
            return new EditionWidgetSetting("Int16", "NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultInt32WidgetSetting()
        {
            return new EditionWidgetSetting("Int32", "Int32NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultListWidgetSetting()
        {
            return new EditionWidgetSetting("List_", "ComboBox");
        }

        public static EditionWidgetSetting _DefaultMixedWidgetSetting()
        {
            return new EditionWidgetSetting("Mixed_", "TextBox");
        }

        public static EditionWidgetSetting _DefaultRegisterWidgetSetting()
        {
            return new EditionWidgetSetting("Reg_", "TextBox");
        }

        public static EditionWidgetSetting _DefaultStringWidgetSetting()
        {
            return new EditionWidgetSetting("String", "TextBox");
        }

        public static EditionWidgetSetting _DefaultUInt16WidgetSetting()
        {
            return new EditionWidgetSetting("UInt16", "NumericUpDown");
        }

        public static EditionWidgetSetting _DefaultUInt32WidgetSetting()
        {
            return new EditionWidgetSetting("UInt32", "UInt32NumericUpDown");
        }
    }
}
