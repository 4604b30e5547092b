using System;
using System.Collections.Generic;
using ExtGUILibrary.Common;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSTreeView
{
    /// <summary>
    /// The data of a tree node, read from a group of the tree structure. Its areas are, in order,
    /// the bitmap of the "leftBitmap" attribute, the text of the "label" attribute (the group id
    /// when there is none) and the bitmap of the "rightBitmap" attribute. The attributes
    /// "selectable" (true by default), "multiSelection", "dragAllowed", "expanded" and "selected"
    /// give its behaviour; a change of an area's attribute is raised as AreaValueChanged.
    /// </summary>
    internal sealed class TreeViewStructureNode
    {
        private readonly IGroup m_group;
        private readonly Dictionary<IAttribute, NodeArea> m_areaAttributes = new Dictionary<IAttribute, NodeArea>();
        private readonly IAttribute m_expandedAttribute;
        private readonly IAttribute m_selectedAttribute;
        private bool m_bExpanded;
        private bool m_bSelected;

        public event EventHandler<AreaChangedEventArgs> AreaValueChanged;
        public event EventHandler<AreaChangedEventArgs> AreaStyleChanged;

        public TreeViewStructureNode(string id, IGroup group)
        {
            Id = id;
            m_group = group;
            Areas = new List<NodeArea>();
            AddArea(eAreaType.Bitmap, "leftBitmap", null);
            LabelIndex = Areas.Count;
            AddArea(eAreaType.Text, "label", id);
            AddArea(eAreaType.Bitmap, "rightBitmap", null);

            Selectable = ReadBoolean("selectable", true);
            MultiSelection = ReadBoolean("multiSelection", false);
            DragAllowed = ReadBoolean("dragAllowed", false);
            m_expandedAttribute = group.GetAttribute("expanded");
            m_bExpanded = ReadBoolean("expanded", false);
            m_selectedAttribute = group.GetAttribute("selected");
            m_bSelected = ReadBoolean("selected", false);
        }

        public string Id { get; private set; }

        public List<NodeArea> Areas { get; private set; }

        public int LabelIndex { get; private set; }

        public string Label
        {
            get { return Areas[LabelIndex].Value ?? string.Empty; }
        }

        public bool Selectable { get; set; }

        public bool MultiSelection { get; private set; }

        public bool DragAllowed { get; private set; }

        /// <summary>
        /// Kept in the "expanded" attribute when the group has one, so that the state outlives the tree.
        /// </summary>
        public bool Expanded
        {
            get { return m_bExpanded; }
            set
            {
                m_bExpanded = value;
                if (m_expandedAttribute != null)
                {
                    m_expandedAttribute.ChangeFrom(this, value);
                }
            }
        }

        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                m_bSelected = value;
                if (m_selectedAttribute != null)
                {
                    m_selectedAttribute.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Applies a node style application of this node to the area it numbers, when the area's
        /// value is the application's element value or the application names no value.
        /// </summary>
        public void SetStyleApplication(StyleApplicationSetting styleApplication, IParametersManagerPort pmPort, string modelId)
        {
            if (styleApplication.AreaNumber >= 0 && styleApplication.AreaNumber < Areas.Count)
            {
                NodeArea area = Areas[styleApplication.AreaNumber];
                if (string.IsNullOrEmpty(styleApplication.StyleElementValue) || styleApplication.StyleElementValue == area.Value)
                {
                    area.Style = styleApplication.Style;
                    if (AreaStyleChanged != null)
                    {
                        AreaStyleChanged(this, new AreaChangedEventArgs(area));
                    }
                }
            }
        }

        public void Release()
        {
            foreach (IAttribute attribute in m_areaAttributes.Keys)
            {
                attribute.ValueChanged -= new IAttributeValueChangedHandler(OnAreaAttributeValueChanged);
            }
            m_areaAttributes.Clear();
        }

        private void AddArea(eAreaType type, string attributeName, string defaultValue)
        {
            IAttribute attribute = m_group.GetAttribute(attributeName);
            if (attribute != null || defaultValue != null)
            {
                NodeArea area = new NodeArea(type, (attribute != null) ? attribute.AsString() : defaultValue);
                Areas.Add(area);
                if (attribute != null)
                {
                    m_areaAttributes.Add(attribute, area);
                    attribute.ValueChanged += new IAttributeValueChangedHandler(OnAreaAttributeValueChanged);
                }
            }
        }

        private void OnAreaAttributeValueChanged(object sender, IAttribute attribute)
        {
            NodeArea area;
            if (m_areaAttributes.TryGetValue(attribute, out area))
            {
                area.Value = attribute.AsString();
                if (AreaValueChanged != null)
                {
                    AreaValueChanged(this, new AreaChangedEventArgs(area));
                }
            }
        }

        private bool ReadBoolean(string attributeName, bool defaultValue)
        {
            bool value;
            IAttribute attribute = m_group.GetAttribute(attributeName);
            if (attribute == null || !bool.TryParse(attribute.AsString(), out value))
            {
                value = defaultValue;
            }
            return value;
        }
    }
}
