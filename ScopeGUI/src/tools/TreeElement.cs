using System.Collections.Generic;

namespace ScopeGUI.tools
{
    /// <summary>
    /// The devices tree that each device brick builds and hands to the scope through DevicesPMPort.
    /// </summary>
    public class TreeElement : ITreeElement
    {
        private readonly Dictionary<string, ITreeElement> childs = new Dictionary<string, ITreeElement>();

        public string Id { get; private set; }

        public object Element { get; private set; }

        public event ChildChanged OnChildAdded;

        public event ChildChanged OnChildRemoved;

        public event AllChildsRemoved OnAllChildsRemoved;

        public void SetElement(string id, object element)
        {
            Id = id;
            Element = element;
        }

        public void AddChild(string childId, ITreeElement child)
        {
            childs[childId] = child;
            if (OnChildAdded != null) { OnChildAdded(this, childId); }
        }

        /// <summary>
        /// Removes the child added under that id; the listeners are given the removed child's Id, which the scope's
        /// device models hold.
        /// </summary>
        public void RemoveChild(string childId)
        {
            ITreeElement child = GetChild(childId);
            if (childs.Remove(childId) && OnChildRemoved != null) { OnChildRemoved(this, child.Id); }
        }

        public void RemoveAllChilds()
        {
            childs.Clear();
            if (OnAllChildsRemoved != null) { OnAllChildsRemoved(this); }
        }

        public ITreeElement GetChild(string childId)
        {
            ITreeElement child;
            return childs.TryGetValue(childId, out child) ? child : null;
        }

        public Dictionary<string, ITreeElement> GetChilds()
        {
            return childs;
        }
    }
}
