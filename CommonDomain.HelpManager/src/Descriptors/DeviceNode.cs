/*
 * A tree node for the help menu: a device id, its localized help entries keyed by lowercased
 * language code, and its sub devices keyed by id. HelpAccessor fills these dictionaries while
 * parsing the menu and reads them when resolving a sub device's help path.
 */
using System;
using System.Collections.Generic;

namespace CommonDomain.HelpManager.Descriptors
{
    public class DeviceNode : IDeviceNode
    {
        private string id;
        private Dictionary<string, ILocalizedInfo> langCollection;
        private Dictionary<String, IDeviceNode> subDeviceNodeList;
        public DeviceNode()
        {
            // Both dictionaries start empty so the parser can add to them directly.
            this.LanguageCollection = new Dictionary<string, ILocalizedInfo>();
            this.SubDeviceNodeList = new Dictionary<String, IDeviceNode>();
        }
        public string ID
        {
            get { return this.id; }
            set { this.id = value; }
        }
 
        public Dictionary<string, IDeviceNode> SubDeviceNodeList
        {
            get { return this.subDeviceNodeList; }
            set { this.subDeviceNodeList = value; }
        }
 
        public Dictionary<string, ILocalizedInfo> LanguageCollection
        {
            get { return this.langCollection; }
            set { this.langCollection = value; }
        }
    }
}
