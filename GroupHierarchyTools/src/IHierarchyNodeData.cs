/*
 * Tree node contract for the hierarchy: each node has a label, a selection flag, a kind and a
 * settable parent. It also exposes a child list alongside methods to add, remove or clear
 * children.
 */
using System.Collections.Generic;


namespace GroupHierarchyTools.Tools
{
    public interface IHierarchyNodeData 
    {

        #region Properties

        string MyLabel { get; set; }
        bool IsSelected { get; set; }

        HierarchyNodeType NodeType { get; }
        IHierarchyNodeData Parent { get; set; }
        IList<IHierarchyNodeData> Childs { get; }

        
        #endregion

        #region Public Methods

        void AddChild(IHierarchyNodeData child);
        void RemoveChild(IHierarchyNodeData child);
        void RemoveChilds();
        #endregion
    }
}
