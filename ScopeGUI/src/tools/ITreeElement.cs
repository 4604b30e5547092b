using System.Collections.Generic;

namespace ScopeGUI.tools
{
    public delegate void ChildChanged(ITreeElement parent, string childId);

    public delegate void AllChildsRemoved(ITreeElement parent);

    /// <summary>
    /// A node of the devices tree: a device's parameters manager and the trees of its sub-devices.
    /// </summary>
    public interface ITreeElement
    {
        string Id { get; }

        object Element { get; }

        event ChildChanged OnChildAdded;

        event ChildChanged OnChildRemoved;

        event AllChildsRemoved OnAllChildsRemoved;

        ITreeElement GetChild(string childId);

        Dictionary<string, ITreeElement> GetChilds();
    }
}
