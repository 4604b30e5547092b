/*
 * A hierarchy node that keeps its children and parent and keeps selection consistent across the
 * tree. Setting a node's IsSelected pushes the same state down to every descendant. A parent
 * tracks which children are selected: it becomes selected when one child is, and deselected when
 * none is left. Each actual change first runs the virtual SelectedStateChanged hook and then
 * raises selectedStateChangedEvent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using Tools.Xml;

namespace GroupHierarchyTools.Tools
{
    [DebuggerDisplay("Node Name = {MyLabel}")]
    public class HierarchyNodeDataBase : IHierarchyNodeData
    {
        #region Delegates

        public delegate void SelectedStateChangedHandler(IHierarchyNodeData changedElement, bool isSelected);

        #endregion Delegates
        #region Events

        public event         SelectedStateChangedHandler  selectedStateChangedEvent;

        #endregion Events

        #region Messages

        protected const string _FunctionNameSelectedStateChanged              = "SelectedStateChanged";
        protected const string _FunctionNameAddChild                          = "AddChild";
        protected const string _FunctionNameRemoveChild                       = "RemoveChild";
        protected const string _ParameterNameChild                            = "child";
        protected const string _ErrorMsgCanBeCalledFromThisOrParentOrChild    = "{0}-{1} : this method can only be called from the object itself or its parent or its childs.";
        protected const string _ErrorMsgNullParameter                         = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgChildAlreadyRegistered                = "{0}-{1} : this child is already registered : \"{2}\".";
        protected const string _ErrorMsgChildDoesNotExists                    = "{0}-{1} : this child doesn't exists : \"{2}\".";

        #endregion Messages

        #region Members

        private readonly HierarchyNodeType      nodeType           = HierarchyNodeType.None;
        private string                          label              = null;
        private bool                            isSelected         = false;
        private IHierarchyNodeData              parent             = null;
        private readonly List<IHierarchyNodeData>    childs                            = new List<IHierarchyNodeData>();
        /// <summary>
        /// Subset of childs that are currently selected, kept by the child branch of
        /// SelectedStateChanged; the parent's own state is derived from its count.
        /// </summary>
        private readonly List<IHierarchyNodeData>    selectedChilds                    = new List<IHierarchyNodeData>();

        #endregion Members

        #region Constructor / Destructor

        public HierarchyNodeDataBase(HierarchyNodeType myNodeType)
        {
            nodeType = myNodeType;
        }

        #endregion Constructor / Destructor

        #region Properties

        public string MyLabel
        {
            get       { return label; }
            set       { label = value; }
        }

        public bool IsSelected
        {
            get       { return isSelected; }
            // Routed through the propagation logic, so setting it may change descendants and
            // ancestors too.
            set       { this.SelectedStateChanged(this, value); }
        }

        public HierarchyNodeType NodeType
        {
            get  { return nodeType; }
        }

        public IHierarchyNodeData Parent
        {
            get       { return parent; }
            set       { parent = value; }
        }

        public IList<IHierarchyNodeData> Childs
        {
            get  { return childs; }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Children must derive from HierarchyNodeDataBase, or the cast below throws; duplicates
        /// are refused, and only debug builds report them.
        /// </summary>
        public void AddChild(IHierarchyNodeData child)
        {
            Debug.Assert(child != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, this.GetType().FullName, _FunctionNameAddChild, _ParameterNameChild));

            bool exists              = this.Childs.Contains(child);
            if( exists == false )
            {
                // The child is added before the selection update, because the child branch of
                // SelectedStateChanged requires Childs to contain it.
                this.Childs.Add(child);
                child.Parent = this;

                this.ChildAdded(child);
                // E.g. a selected parent whose first child arrives unselected finds no selected
                // child and is deselected; a later selected child selects it again.
                this.SelectedStateChanged((HierarchyNodeDataBase) child, child.IsSelected);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgChildAlreadyRegistered, this.GetType().FullName, _FunctionNameAddChild, child));
            }
        }

        protected virtual void ChildAdded(IHierarchyNodeData child)
        {
        }

        /// <summary>
        /// Only this node's bookkeeping changes; the removed child keeps its own IsSelected.
        /// </summary>
        public void RemoveChild(IHierarchyNodeData child)
        {
            bool exists = this.Childs.Contains(child);
            if( exists == true )
            {
                // Run while the child is still in Childs so the child branch applies; this may
                // deselect this node if that child was its last selected one.
                this.SelectedStateChanged((HierarchyNodeDataBase) child, false);

                this.ChildRemoved(child);

                child.Parent = null;
                this.Childs.Remove(child);
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, this.GetType().FullName, _FunctionNameRemoveChild, child));
            }
        }

        protected virtual void ChildRemoved(IHierarchyNodeData child)
        {
        }

        /// <summary>
        /// Always removes index 0, so a shrinking list is never indexed past its end.
        /// </summary>
        public void RemoveChilds()
        {
            while( this.Childs.Count > 0 )
            {
                this.RemoveChild(this.Childs[0]);
            }
        }

        private void NotifySelectedStateChanged()
        {
            if( this.selectedStateChangedEvent != null )
            {
                this.selectedStateChangedEvent(this, this.isSelected);
            }
        }

        protected virtual void SelectedStateChanged(IHierarchyNodeData changeSourceElement)
        {
        }

        /// <summary>
        /// The field is set before the hook runs so that overrides see the new IsSelected.
        /// </summary>
        private void ChangeSelectedState(bool selectedState, IHierarchyNodeData changeSourceElement)
        {
            this.isSelected = selectedState;
            this.SelectedStateChanged(changeSourceElement);

            this.NotifySelectedStateChanged();
        }

        /// <summary>
        /// One entry point for three callers: this node itself or its parent (state pushed down),
        /// or one of its children (state re-derived from selectedChilds); any other caller is only
        /// reported in debug builds.
        /// </summary>
        private void SelectedStateChanged(HierarchyNodeDataBase changedNode, bool selectedState)
        {
            if( (changedNode == this.Parent) ||
                (changedNode == this) )
            {   // from parent (then update childs) or from ourself (then update childs)
                if( selectedState != this.IsSelected )
                {
                    this.ChangeSelectedState(selectedState, changedNode);

                    if( this.Parent != null )
                    {
                        if( this.Parent is HierarchyNodeDataBase )
                        {
                            ((HierarchyNodeDataBase) this.Parent).SelectedStateChanged(this, this.IsSelected);
                        }
                    }
                }

                // Runs even when this node's state did not change, so an explicit set still
                // reaches every descendant.
                int count = this.childs.Count;
                for( int c = 0; c < count; ++c )
                {
                    if( this.childs[c] is HierarchyNodeDataBase )
                    {
                        ((HierarchyNodeDataBase) this.childs[c]).SelectedStateChanged(this, selectedState);
                    }
                }
            }
            else if( this.childs.Contains(changedNode) == true )
            {
                // E.g. P has selected children A and B; deselecting A leaves one selected child,
                // so P stays selected; deselecting B too leaves none, so P is deselected and tells
                // its own parent.
                bool exists = this.selectedChilds.Contains(changedNode);
                if( selectedState == true )
                {    
                    if( exists == false )
                    {
                        this.selectedChilds.Add(changedNode);
                    }
                }
                else
                {
                    if( exists == true )
                    {
                        this.selectedChilds.Remove(changedNode);
                    }
                }

                // Deselecting through a child does not push down to the children, since none of
                // them is selected at that point.
                if( (this.selectedChilds.Count == 0) &&
                    (this.IsSelected == true) )
                {
                    this.ChangeSelectedState(false, changedNode);

                    if( this.Parent != null )
                    {
                        if( this.Parent is HierarchyNodeDataBase )
                        {
                            ((HierarchyNodeDataBase) this.Parent).SelectedStateChanged(this, this.IsSelected);
                        }
                    }
                }
                else if( (selectedState == true) &&
                         (this.selectedChilds.Count > 0) &&
                         (this.IsSelected == false)         )
                {
                    this.ChangeSelectedState(true, changedNode);

                    if( this.Parent != null )
                    {
                        if( this.Parent is HierarchyNodeDataBase )
                        {
                            ((HierarchyNodeDataBase) this.Parent).SelectedStateChanged(this, this.IsSelected);
                        }
                    }
                }
            }
            else
            {
                Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanBeCalledFromThisOrParentOrChild, this.GetType().FullName, _FunctionNameSelectedStateChanged));
            }
        }

        #endregion Methods
    }
}
