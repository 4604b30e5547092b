/*
 * Writes a node data tree as nested XML elements by recursing from the given node down through its
 * children. Device nodes become DeviceGroupHierarchy elements and group nodes become Group
 * elements; when BuilSelectedOnly is true, an unselected node is left out together with its whole
 * subtree.
 */
using System;
using System.Xml;
using System.Collections.Generic;

namespace GroupHierarchyTools.Tools
{
    /// <summary>
    /// This class defines a default implementation for writing a device group hierarchy to xml
    /// </summary>
    public class GroupHierarchyXmlWriterDefault
    {
        #region Members

        private bool   builSelectedOnly                 = true;

        #region XML file format

        private const String _DeviceXmlNodeName          = "DeviceGroupHierarchy";
        private const String _LabelXmlAttributeName      = "label";
        private const String _SelectedXmlAttributeName   = "selected";
        private const String _VersionXmlAttributeName    = "version";
        private const string _CurrentXmlVersion          = "1.0.0.0";
        private const String _DeviceIdXmlAttributeName   = "deviceId";
        private const String _GroupXmlNodeName           = "Group";
        private const String _GroupIdXmlAttributeName    = "groupId";

        #endregion XML file format

        #endregion Members

        #region Constructor / Destructor

        public GroupHierarchyXmlWriterDefault()
        {
        }

        #endregion Constructor / Destructor

        #region Properties

        public bool BuilSelectedOnly
        {
            get       { return builSelectedOnly; }
            set       { builSelectedOnly = value; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// The caller owns the writer and the document start and end; this writes only elements.
        /// Node types other than Device and Group write nothing.
        /// </summary>
        public void BuildSelectedFactorySettingsXmlNode(XmlWriter xmlWriter, IHierarchyNodeData hierarchyNodeData)
        {
            switch( hierarchyNodeData.NodeType )
            {
                case HierarchyNodeType.Device :
                {
                    // With BuilSelectedOnly true, an unselected node is skipped without visiting
                    // its children, so selected descendants under it are dropped as well.
                    if( builSelectedOnly == false ||
                        hierarchyNodeData.IsSelected )
                    {
                        xmlWriter.WriteStartElement(_DeviceXmlNodeName);

                        _WriteCommonGroupHierarchyXmlNodeAttributes(xmlWriter, hierarchyNodeData);

                        // Device nodes must implement IDeviceNodeData, or the cast throws
                        // InvalidCastException.
                        xmlWriter.WriteAttributeString(_DeviceIdXmlAttributeName, ((IDeviceNodeData) hierarchyNodeData).DeviceId);

                        // Written on every device element, nested ones included.
                        xmlWriter.WriteAttributeString(_VersionXmlAttributeName, _CurrentXmlVersion);

                        IList<IHierarchyNodeData> childs  = hierarchyNodeData.Childs;
                        int                       count   = childs.Count;
                        for( int c = 0; c < count; ++c )
                        {
                            this.BuildSelectedFactorySettingsXmlNode(xmlWriter, childs[c]);
                        }

                        xmlWriter.WriteEndElement();
                    }
                }
                break;

                case HierarchyNodeType.Group :
                {
                    if( builSelectedOnly == false ||
                        hierarchyNodeData.IsSelected )
                    {
                        xmlWriter.WriteStartElement(_GroupXmlNodeName);

                        _WriteCommonGroupHierarchyXmlNodeAttributes(xmlWriter, hierarchyNodeData);

                        // Group nodes must implement IGroupNodeData, or the cast throws
                        // InvalidCastException.
                        xmlWriter.WriteAttributeString(_GroupIdXmlAttributeName, ((IGroupNodeData) hierarchyNodeData).GroupId);

                        IList<IHierarchyNodeData> childs  = hierarchyNodeData.Childs;
                        int                       count   = childs.Count;
                        for( int c = 0; c < count; ++c )
                        {
                            this.BuildSelectedFactorySettingsXmlNode(xmlWriter, childs[c]);
                        }

                        xmlWriter.WriteEndElement();
                    }
                }
                break;
            }
        }

        /// <summary>
        /// The label comes from MyLabel, which may differ from the label id used to look it up.
        /// </summary>
        private static void _WriteCommonGroupHierarchyXmlNodeAttributes(XmlWriter xmlWriter, IHierarchyNodeData hierarchyNodeData)
        {
            xmlWriter.WriteAttributeString(_LabelXmlAttributeName,    hierarchyNodeData.MyLabel);
            // bool.ToString gives "True" or "False", lowered here to "true" or "false".
            xmlWriter.WriteAttributeString(_SelectedXmlAttributeName, hierarchyNodeData.IsSelected.ToString().ToLower());
        }

        #endregion Methods
    }
}
