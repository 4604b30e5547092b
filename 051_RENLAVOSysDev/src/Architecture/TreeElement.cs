using System.Collections.Generic;
using ScopeGUI.tools;

namespace RENLAVO.SysDev.Architecture
{
    /// <summary>
    /// A node of the devices tree: a device's parameters manager under its id, and the trees of its sub-devices.
    /// </summary>
    public class TreeElement : ITreeElement
    {
        private string id;
        private object element;
        private readonly Dictionary<string, ITreeElement> childs = new Dictionary<string, ITreeElement>();

        public string Id { get { return id; } }

        public object Element { get { return element; } }

        public event ChildChanged OnChildAdded;

        public event ChildChanged OnChildRemoved;

        public event AllChildsRemoved OnAllChildsRemoved;

        public void SetElement(string elementId, object elementValue)
        {
            id = elementId;
            element = elementValue;
        }

        public void AddChild(string childId, TreeElement child)
        {
            childs[childId] = child;
            if (OnChildAdded != null) OnChildAdded(this, childId);
        }

        public void RemoveChild(string childId)
        {
            if (childs.Remove(childId) && OnChildRemoved != null) OnChildRemoved(this, childId);
        }

        public void RemoveAllChilds()
        {
            childs.Clear();
            if (OnAllChildsRemoved != null) OnAllChildsRemoved(this);
        }

        public ITreeElement GetChild(string childId)
        {
            ITreeElement child;
            childs.TryGetValue(childId, out child);
            return child;
        }

        public Dictionary<string, ITreeElement> GetChilds()
        {
            return childs;
        }
    }
}
