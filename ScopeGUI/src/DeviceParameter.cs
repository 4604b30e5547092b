/*
 * Node of a tree of parameters: each node holds a list of ParameterInfo, an id, a parent link and
 * children keyed by their ids. AddChild links a child to this node as its parent. Lookups,
 * removals and clearing all work on the child dictionary. GetChilds hands out that dictionary
 * itself, so changes a caller makes to it change the node.
 */
using System.Collections.Generic;
using ParametersManager;

namespace ScopeGUI
{
    public class DeviceParameter : IDeviceParameter
    {
        private readonly List<ParameterInfo> element;
        protected Dictionary<string, IDeviceParameter> childs;
        protected IDeviceParameter parent;
        protected string id;

        public DeviceParameter(string theId, List<ParameterInfo> theObject)
        {
            element = theObject;
            id = theId;
            parent = null;
            childs = new Dictionary<string, IDeviceParameter>();
        }

        public List<ParameterInfo> Element
        {
            get { return element; }
        }

        public string Id
        {
            get { return id; }
        }

        public IDeviceParameter Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }

        public IDeviceParameter GetChild(string theId)
        {
            if (!childs.ContainsKey(theId))
            {
                return null;
            }
            return childs[theId];
        }

        public Dictionary<string, IDeviceParameter> GetChilds()
        {
            return childs;
        }

        /// <summary>
        /// A child whose id is already present is rejected with false, and its Parent is left as it
        /// was; only an accepted child is pointed at this node.
        /// </summary>
        public bool AddChild(IDeviceParameter theObject)
        {
            string childId = theObject.Id;
            if (!childs.ContainsKey(childId))
            {
                theObject.Parent = this;
                childs.Add(childId, theObject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only the dictionary entry goes; the removed child's Parent link is not reset here.
        /// </summary>
        public bool RemoveChild(string theId)
        {
            return childs.Remove(theId);
        }

        /// <summary>
        /// Recurses depth first, but only into children that have children of their own, then
        /// empties this node's dictionary.
        /// </summary>
        public void RemoveAllChild()
        {
            foreach (IDeviceParameter element in childs.Values)
            {
                if (element.GetChilds().Count > 0)
                {
                    element.RemoveAllChild();
                    element.GetChilds().Clear();
                }
            }
            childs.Clear();
        }
    }
}
