using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;

namespace SYSATIX.PrintManager.Services
{
    /// <summary>
    /// A PrintableDataElement is an object that represents an element that can be printed.
    /// Such an element can be a data to be printed or a category of datas.
    /// To avoid duplication, the PrintableDataElement objects are managed by the PrintableDataSet
    /// objects which are grouping them.
    /// </summary>
    public class PrintableDataElement
    {
#region const and static

        protected const string _FunctionNamePrintableDataElement = "PrintableDataElement";
        protected const string _FunctionNameAddChild = "AddChild";
        protected const string _FunctionNameInsertChild = "InsertChild";
        protected const string _FunctionNameReplaceChild = "ReplaceChild";
        protected const string _FunctionNameRemoveChild = "RemoveChild";
        protected const string _FunctionNameElementSelectedStateChanged = "ElementSelectedStateChanged";
        protected const string _ParameterNameMyId = "myId";
        protected const string _ParameterNameMyTitleId = "myTitleId";
        protected const string _ParameterNameMyOwner = "myOwner";
        protected const string _ParameterNameChild = "child";
        protected const string _ParameterNameOldChild = "oldChild";
        protected const string _ParameterNameNewChild = "newChild";
        protected const string _ParameterNameIndex = "index";

        protected const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";
        protected const string _ErrorMsgChildAlreadyRegistered = "{0}-{1} : this child is already registered : \"{2}\".";
        protected const string _ErrorMsgChildDoesNotExists = "{0}-{1} : this child doesn't exists : \"{2}\".";
        protected const string _ErrorMsgCanBeCalledFromThisOrParentOrChild = "{0}-{1} : this method can only be called from the object itself or its parent or its childs.";
        protected const string _ErrorMsgParameterHasAnInvalidValue = "{0}-{1} : this parameter has an invalid value : \"{2}\" = \"{3}\".";

#endregion   // const and static

#region member data

        private readonly string id = null;

        /// <summary>
        /// The id of the title of the element.
        /// </summary>
        private readonly string titleId = null;
        /// <summary>
        /// Title reads through the owner's manager, so an element built with a null owner throws
        /// when Title is read.
        /// </summary>
        private readonly PrintableDataSet owner = null;
        private PrintableDataElement parent = null;

        /// <summary>
        /// The enable state of the element.
        /// </summary>
        private bool isEnabled = false;

        /// <summary>
        /// The selected state of the element.
        /// </summary>
        private bool isSelected = false;

        /// <summary>
        /// The list of the childs.
        /// </summary>
        private readonly List<PrintableDataElement> childs = new List<PrintableDataElement>();
        /// <summary>
        /// The subset of direct children currently selected; a group is selected exactly when this
        /// list is non-empty.
        /// </summary>
        private readonly List<PrintableDataElement> selectedChilds = new List<PrintableDataElement>();

#endregion   // member data

#region constructors

        /// <summary>
        /// Standard constructor.
        /// </summary>
        /// <param name="myId">The id of the printable data.</param>
        /// <param name="myTitleId">The id of the title resource.</param>
        /// <param name="myOwner">the owner of this node.</param>
        public PrintableDataElement(string myId, string myTitleId, PrintableDataSet myOwner)
        {
            Debug.Assert(!string.IsNullOrEmpty(myId), string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNamePrintableDataElement, _ParameterNameMyId));
            Debug.Assert(myTitleId != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNamePrintableDataElement, _ParameterNameMyTitleId));

            id = myId;
            titleId = myTitleId;
            owner = myOwner;
        }

#endregion   // constructors

#region public events

        /// <summary>
        /// Declares the event delegate to notify a selected state change.
        /// </summary>
        /// <param name="changedElement">The element whose selected state changed.</param>
        /// <param name="isSelected">Indicates wether the object is selected or not.</param>
        public delegate void SelectedStateChangedHandler(PrintableDataElement changedElement, bool isSelected);

        /// <summary>
        /// This event notifies a selected state change.
        /// </summary>
        public event SelectedStateChangedHandler selectedStateChangedEvent;

#endregion   // public events

#region public properties

        /// <summary>
        /// Gets the id of the printable data.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Gets the title of the printable data.
        /// The string is obtained from the data to print manager of the owner.
        /// </summary>
        public string Title
        {
            get
            {
                return owner.MyDataToPrintManager.GetDataToPrintTitle(titleId);
            }
        }

        public PrintableDataSet Owner
        {
            get
            {
                return owner;
            }
        }

        public PrintableDataElement Parent
        {
            get
            {
                return parent;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                isEnabled = value;
            }
        }

        public IList<PrintableDataElement> Childs
        {
            get
            {
                return childs.AsReadOnly();
            }
        }

#endregion   // public properties

#region selected state management

        public bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Goes through the propagation logic rather than setting the field, so parents and
                // children are updated too.
                ElementSelectedStateChanged(this, value);
            }
        }

        /// <summary>
        /// Called after the field is updated but before the event fires, so overrides see the new
        /// IsSelected value.
        /// </summary>
        protected virtual void ReactToSelectedStateChange(PrintableDataElement changeSourceElement)
        {

        }
#endregion   // selected state management

#region child management

        /// <summary>
        /// Adds a child to the current element.
        /// </summary>
        /// <param name="child">The child to be added.</param>
        public void AddChild(PrintableDataElement child)
        {
            Debug.Assert(child != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameAddChild, _ParameterNameChild));

            bool containsChild = childs.Contains(child);
            if (!containsChild)
            {
                childs.Add(child);
                // The parent must be set before propagation, because ElementSelectedStateChanged
                // on the child accepts a change only from its parent or itself.
                child.parent = this;

                // Propagates this parent's side of the child's state: a selected child selects
                // this group and its ancestors. If the child is not selected, the child, already
                // equal, still pushes false to its own children.
                ElementSelectedStateChanged(child, child.IsSelected);
            }
            else
            {
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgChildAlreadyRegistered, GetType().FullName, _FunctionNameAddChild, child));
            }
        }

        /// <summary>
        /// Adds a child to the current element.
        /// This method is mainly used by the serializer.
        /// </summary>
        /// <param name="child">The child to be added.</param>
        /// <param name="index">The index where the child will be added.</param>
        public void InsertChild(PrintableDataElement child, int index)
        {
            Debug.Assert(child != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameInsertChild, _ParameterNameChild));
            Debug.Assert(index >= 0 && index <= childs.Count, string.Format(CultureInfo.InvariantCulture, _ErrorMsgParameterHasAnInvalidValue, GetType().FullName, _FunctionNameInsertChild, _ParameterNameIndex, index));

            bool containsChild = childs.Contains(child);
            if (!containsChild)
            {
                // Throws ArgumentOutOfRangeException in release builds when the index is outside
                // 0..Count, since the assert only checks in debug.
                childs.Insert(index, child);
                child.parent = this;

                ElementSelectedStateChanged(child, child.IsSelected);
            }
            else
            {
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgChildAlreadyRegistered, GetType().FullName, _FunctionNameInsertChild, child));
            }
        }

        /// <summary>
        /// Replaces a child by another child.
        /// </summary>
        /// <param name="oldChild">The child to be replaced.</param>
        /// <param name="newChild">The child that replace the oldChild.</param>
        public void ReplaceChild(PrintableDataElement oldChild, PrintableDataElement newChild)
        {
            Debug.Assert(oldChild != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameReplaceChild, _ParameterNameOldChild));
            Debug.Assert(newChild != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameReplaceChild, _ParameterNameNewChild));

            int index = childs.IndexOf(oldChild);
            if (index >= 0)
            {
                // The old child is deselected while still attached, so this group drops it from
                // selectedChilds before the link is cut.
                ElementSelectedStateChanged(oldChild, false);
                oldChild.parent = null;

                childs[index] = newChild;
                newChild.parent = this;

                ElementSelectedStateChanged(newChild, newChild.IsSelected);
            }
            else
            {
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, GetType().FullName, _FunctionNameReplaceChild, oldChild));
            }
        }

        /// <summary>
        /// Removes a child from the childs list of the parent.
        /// </summary>
        /// <param name="child">The child to be removed.</param>
        public void RemoveChild(PrintableDataElement child)
        {
            bool containsChild = childs.Contains(child);
            if (containsChild)
            {
                // Deselection must happen before the parent link is cleared; afterwards this group
                // would no longer accept the notification and selectedChilds would keep a stale
                // entry.
                ElementSelectedStateChanged(child, false);
                child.parent = null;
                childs.Remove(child);
            }
            else
            {
                Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, GetType().FullName, _FunctionNameRemoveChild, child));
            }
        }

#endregion   // child management

#region show state management

        private void NotifySelectedStateChange()
        {
            if (selectedStateChangedEvent != null)
            {
                selectedStateChangedEvent(this, isSelected);
            }
        }

#endregion   // show state management

#region selected state management

        private void ChangeSelectedState(bool selectedState, PrintableDataElement changeSourceElement)
        {
            // The field is set before the virtual reaction and the event, which both read the new
            // state.
            isSelected = selectedState;
            ReactToSelectedStateChange(changeSourceElement);
            NotifySelectedStateChange();
        }

        private void ElementSelectedStateChanged(PrintableDataElement changedElement, bool selectedState)
        {
            // A change from this element or its parent flows down; any other source must be a
            // direct child and flows up.
            if (changedElement == parent || changedElement == this)
            {
                // the changement comes from parent or myself (not my parent)
                if (selectedState != isSelected)
                {
                    ChangeSelectedState(selectedState, changedElement);
                    if (parent != null)
                    {
                        parent.ElementSelectedStateChanged(this, isSelected);
                    }
                }

                // Children are always pushed the requested state even when this element did not
                // change, so a group's selection reaches every leaf.
                int childCount = childs.Count;
                for (int i = 0; i < childCount; ++i)
                {
                    // Passing this as the source lets each child take the downward branch; the
                    // child, being in this list, answers only through the upward branch when it
                    // changes.
                    childs[i].ElementSelectedStateChanged(this, selectedState);
                }
            }
            else
            {
                // the changement comes from a child
                bool containsChild = childs.Contains(changedElement);
                if (containsChild)
                {
                    bool childIsInList = selectedChilds.Contains(changedElement);
                    if (selectedState)
                    {
                        if (!childIsInList)
                        {
                            selectedChilds.Add(changedElement);
                        }
                    }
                    else
                    {
                        if (childIsInList)
                        {
                            selectedChilds.Remove(changedElement);
                        }
                    }

                    // does not contain item >> unselected
                    // contains item >> selected
                    if (selectedChilds.Count == 0 && isSelected)
                    {
                        // Only this element's state changes here; its other children are not
                        // touched, so siblings keep their state.
                        ChangeSelectedState(false, changedElement);
                        if (parent != null)
                        {
                            parent.ElementSelectedStateChanged(this, isSelected);
                        }
                    }
                    else if (selectedState && selectedChilds.Count > 0 && !isSelected)
                    {
                        ChangeSelectedState(true, changedElement);
                        if (parent != null)
                        {
                            parent.ElementSelectedStateChanged(this, isSelected);
                        }
                    }
                }
                else
                {
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgCanBeCalledFromThisOrParentOrChild, GetType().FullName, _FunctionNameElementSelectedStateChanged));
                }

            }

        }

#endregion   // show state management
    }
}
