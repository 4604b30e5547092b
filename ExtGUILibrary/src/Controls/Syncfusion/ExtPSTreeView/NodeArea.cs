using ExtGUILibrary.Common;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    /// <summary>
    /// One area of a tree node: its label text or the path of a bitmap, and the style applied to it.
    /// </summary>
    internal sealed class NodeArea
    {
        public NodeArea(eAreaType type, string value)
        {
            Type = type;
            Value = value;
        }

        public eAreaType Type { get; private set; }

        public string Value { get; set; }

        public StyleDefinitionSetting Style { get; set; }
    }
}
