#define DEBUG

#region Using directives
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using System.Globalization; 
#endregion

namespace SYSATIX.PrintManager.Services
{
    public class PrintableDataSet
    {
        #region Consants

        /// <summary>
        /// Zero based index unit value for list index.
        /// </summary>
        private const int _ListIndexUnitValue = 1;

        /// <summary>
        /// Default length of the stringBuilder for the printable datas.
        /// </summary>
        private const int _DatasToPrintBufferDefaultLength = 2048;

        /// <summary>
        /// The function name "PrintableDataSet".
        /// </summary>
        private const string _FunctionNamePrintableDataSet = "PrintableDataSet";

        /// <summary>
        /// The function name "MyDataToPrintManager".
        /// </summary>
        private const string _FunctionNameMyDataToPrintManager = "MyDataToPrintManager";

        /// <summary>
        /// The function name "SetRootPrintableDataElement".
        /// </summary>
        private const string _FunctionNameSetRootPrintableDataElement = "SetRootPrintableDataElement";

        /// <summary>
        /// The function name "AddChild".
        /// </summary>
        private const string _FunctionNameAddChild = "AddChild";

        /// <summary>
        /// The function name "RemoveChild".
        /// </summary>
        private const string _FunctionNameRemoveChild = "RemoveChild";

        /// <summary>
        /// The function name "LinkPrintableDataElementsFromChild".
        /// </summary>
        private const string _FunctionNameLinkPrintableDataElementsFromChild = "LinkPrintableDataElementsFromChild";

        /// <summary>
        /// The function name "UnlinkPrintableDataElementsFromChild".
        /// </summary>
        private const string _FunctionNameUnlinkPrintableDataElementsFromChild = "UnlinkPrintableDataElementsFromChild";

        /// <summary>
        /// The parameter name "myId".
        /// </summary>
        private const string _ParameterNameMyId = "myId";

        /// <summary>
        /// The parameter name "newRootType".
        /// </summary>
        private const string _ParameterNameNewRootType = "newRootType";

        /// <summary>
        /// The parameter name "value".
        /// </summary>
        private const string _ParameterNameValue = "value";

        /// <summary>
        /// The parameter name "child".
        /// </summary>
        private const string _ParameterNameChild = "child";

        /// <summary>
        /// The error message "{0}-{1} : null is not allowed for parameter : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgNullParameter = "{0}-{1} : null is not allowed for parameter : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgNullOrEmptyParameter = "{0}-{1} : null or empty value is not allowed for parameter : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this child is already registered : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgChildAlreadyRegistered = "{0}-{1} : this child is already registered : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this child doesn't exists : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgChildDoesNotExists = "{0}-{1} : this child doesn't exists : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this printable datas set has no root printable data : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgNoRootPrintableDataForSet = "{0}-{1} : this printable datas set has no root printable data : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this printable datas for this set are already linked : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgPrintableDataAlreadyLinkedForSet = "{0}-{1} : this printable datas for this set are already linked : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this printable datas for this set are already unlinked : \"{2}\".".
        /// </summary>
        private const string _ErrorMsgPrintableDataAlreadyUnlinkedForSet = "{0}-{1} : this printable datas for this set are already unlinked : \"{2}\".";

        /// <summary>
        /// The error message "{0}-{1} : this parameter has an invalid value : \"{2}\" = \"{3}\".".
        /// </summary>
        private const string _ErrorMsgParameterHasAnInvalidValue = "{0}-{1} : this parameter has an invalid value : \"{2}\" = \"{3}\".";

        #endregion

        #region RootPrintableDataElementType

        /// <summary>
        /// This enum is used to define the root printable data elements type.
        /// </summary>
        private enum RootPrintableDataElementType
        {
            /// <summary>
            /// Slot order matters: a higher value takes over as the active root when it is set, so
            /// Registered outranks Default.
            /// </summary>
            Default,

            Registered,

            /// <summary>
            /// Number of slots, used to size the root array; never a valid root slot.
            /// </summary>
            Count,
        }

        #endregion

        #region RootPrintableDataElementData

        /// <summary>
        /// Holds one root element and the number of children it had when it was assigned; that
        /// count marks where children's elements start.
        /// </summary>
        private struct RootPrintableDataElementData
        {
            private PrintableDataElement rootElement;

            private int customChildsCount;

            public PrintableDataElement RootElement
            {
                get
                {
                    return rootElement;
                }

                set
                {
                    rootElement = value;

                    if( null != rootElement )
                    {
                        customChildsCount = rootElement.Childs.Count;
                    }
                    else
                    {
                        customChildsCount = 0;
                    }
                }
            }

            public int CustomChildsCount
            {
                get
                {
                    return customChildsCount;
                }
            }
        } 

        #endregion

        #region ChildData

        /// <summary>
        /// Tracks for one child whether its root element is inserted in this set's active root.
        /// </summary>
        private class ChildData
        {
            private readonly PrintableDataSet child = null;

            private bool printableDatasLinked = false;

            public ChildData( PrintableDataSet myChild )
            {
                child = myChild;
            }

            public PrintableDataSet Child
            {
                get
                {
                    return child;
                }
            }

            public bool PrintableDatasLinked
            {
                get
                {
                    return printableDatasLinked;
                }

                set
                {
                    printableDatasLinked = value;
                }
            }
        } 

        #endregion

        #region ChildMatcher

        /// <summary>
        /// A single shared matcher is reused for FindIndex, so the lookup methods assume no
        /// overlapping calls.
        /// </summary>
        private class ChildMatcher
        {
            private PrintableDataSet child = null;

            public PrintableDataSet Child
            {
                get
                {
                    return child;
                }

                set
                {
                    child = value;
                }
            }

            public bool ChildDataMatches( ChildData childData )
            {
                // start by setting to false
                bool result = false;

                // check if child is the same
                if( childData.Child == child )
                {
                    // child is matched
                    result = true;
                }

                // return result
                return result;
            }
        } 

        #endregion 

        #region Attributes

        private readonly string id = string.Empty;

        private bool isEnabled = false;

        private bool inHierarchy = false;

        private bool isRegistered = false;

        /// <summary>
        /// True while this set's root sits inside the parent's root; the Parent setter turns it on,
        /// and root changes turn it off and on again.
        /// </summary>
        private bool isLinkedToParent = false;

        private PrintableDataSet parent = null;

        private readonly List<PrintableDataSet> childs = new List<PrintableDataSet>();

        private readonly List<ChildData> childsDatas = new List<ChildData>();

        /// <summary>
        /// One entry per root slot, indexed by RootPrintableDataElementType.
        /// </summary>
        private readonly RootPrintableDataElementData[] rootPrintableDataElementDatas = new RootPrintableDataElementData[(int)RootPrintableDataElementType.Count];

        private RootPrintableDataElementType currentRootPrintableDataElementType = RootPrintableDataElementType.Default;

        private DataToPrintManager dataToPrintManager = null;

        private readonly ChildMatcher childMatcher = new ChildMatcher(); 

        #endregion

        #region Constructor

        public PrintableDataSet( string myId )
        {
            // Params are not null.
            Debug.Assert( false == string.IsNullOrEmpty( myId ), string.Format( CultureInfo.InvariantCulture, _ErrorMsgNullOrEmptyParameter, GetType().FullName, _FunctionNamePrintableDataSet, _ParameterNameMyId ) );

            // set attribute.
            id = myId;
        } 

        #endregion

        #region Properties

        public string Id
        {
            get
            {
                return id;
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

        public DataToPrintManager MyDataToPrintManager
        {
            get
            {
                return dataToPrintManager;
            }

            set
            {
                // Params are not null.
                Debug.Assert( null != value, string.Format( CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameMyDataToPrintManager, _ParameterNameValue ) );

                // set attribute.
                dataToPrintManager = value;
            }
        }

        public PrintableDataSet Parent
        {
            get
            {
                return parent;
            }

            set
            {
                // Setting the parent marks the set as linked only when it has a root, since
                // AddChild links the child right after this assignment.
                parent = value;
                isLinkedToParent = (null != RootPrintableDataElement);
            }
        }

        public IList<PrintableDataSet> Childs
        {
            get
            {
                return childs.AsReadOnly();
            }
        }

        public bool InHierarchy
        {
            get
            {
                return inHierarchy;
            }

            set
            {
                inHierarchy = value;
            }
        }

        public bool IsRegistered
        {
            get
            {
                return isRegistered;
            }
        }

        /// <summary>
        /// May return null when the slot is empty.
        /// </summary>
        private PrintableDataElement GetRootPrintableDataElement( RootPrintableDataElementType rootType )
        {
            // Returns the root element.
            return rootPrintableDataElementDatas[(int)rootType].RootElement;
        }

        private void SetRootPrintableDataElement( RootPrintableDataElementType newRootType, PrintableDataElement newRootElement )
        {
            // Params are ok.
            Debug.Assert( RootPrintableDataElementType.Count != newRootType, string.Format( CultureInfo.InvariantCulture, _ErrorMsgParameterHasAnInvalidValue, GetType().FullName, _FunctionNameSetRootPrintableDataElement, _ParameterNameNewRootType, newRootType ) );

            // Call to setter.
            PrintableDataElement currentRootElement = rootPrintableDataElementDatas[(int)currentRootPrintableDataElementType].RootElement;
            PrintableDataElement newRootElementToSet = rootPrintableDataElementDatas[(int)newRootType].RootElement;

            // Check if element are different.
            if( newRootElement != newRootElementToSet )
            {
                // Links are rebuilt when the slot being changed is the active one, or when a
                // non-null element lands in an empty active slot or a higher slot than the active
                // one. Setting a lower slot while a higher one is active only stores the element.
                bool updatePrintableElements = (currentRootPrintableDataElementType == newRootType) || ((null != newRootElement) && ((null == currentRootElement) || ( (int)newRootType > (int)currentRootPrintableDataElementType )) );

                if( true == updatePrintableElements )
                {
                    // Unlink all.
                    if( null != currentRootElement )
                    {
                        // The parent holds this set's current root inside its own root, so it must
                        // be unlinked from the parent before the root is replaced, or the parent
                        // would keep the old element.
                        if( false == ((null == parent) || (false == isLinkedToParent )) )
                        {
                            parent.UnlinkPrintableDataElementsFromChild( this );

                            isLinkedToParent = false;
                        }

                        // Each child's element is removed from the old root while that root is
                        // still active, because the unlink methods read the active slot.
                        int count = childsDatas.Count;

                        for( int index = 0; index < count; index++ )
                        {
                            if( true == childsDatas[index].PrintableDatasLinked )
                            {
                                UnlinkPrintableDataElementsFromChild( index );
                            }
                        }
                    }
                } 

                // Update root element.
                rootPrintableDataElementDatas[(int)newRootType].RootElement = newRootElement;

                if( true == updatePrintableElements )
                {
                    // Update current root element type correctly.
                    currentRootPrintableDataElementType = RootPrintableDataElementType.Default;

                    // The active slot becomes the highest non-null slot at or below the changed
                    // one, falling back to Default. Example: clearing Registered while Default is
                    // set makes Default active again.
                    for( int index =  ( int )newRootType; index >= 0; index-- )
                    {
                        if( null != rootPrintableDataElementDatas[index].RootElement )
                        {
                            currentRootPrintableDataElementType = ( RootPrintableDataElementType )index;
                            break;
                        }                        
                    }

                    // Link all.
                    currentRootElement = rootPrintableDataElementDatas[(int)currentRootPrintableDataElementType].RootElement;

                    if( null != currentRootElement )
                    {
                        int count = childsDatas.Count; 

                        // Children are relinked in list order so each one's insert position counts
                        // only the siblings already linked before it.
                        for( int index = 0; index < count; index++ )
                        {
                            LinkPrintableDataElementsFromChild( index );
                        }

                        // The set links itself back into the parent only once it has a non-null
                        // root again and is not already linked.
                        if( false == ((null == parent) || (true == isLinkedToParent )) )
                        {
                            parent.LinkPrintableDataElementsFromChild( this );

                            isLinkedToParent = true;
                        }
                    }
                } 
            }
        }

        public PrintableDataGroup DefaultRootPrintableDataGroup
        {
            get
            {
                // Returns default root element.
                return (PrintableDataGroup)GetRootPrintableDataElement( RootPrintableDataElementType.Default );
            }

            set
            {
                // Set default root element.
                SetRootPrintableDataElement( RootPrintableDataElementType.Default, value );
            }
        }

        public PrintableDataGroup RegisteredRootPrintableDataGroup
        {
            get
            {
                // Returns registered root element.
                return (PrintableDataGroup)GetRootPrintableDataElement( RootPrintableDataElementType.Registered );
            }

            // Registered state follows only whether a non-null group was assigned here, not which
            // slot becomes active.
            set
            {
                // Set registered root element.
                SetRootPrintableDataElement( RootPrintableDataElementType.Registered, value );

                // Update registered state depending on registered root element.
                if( null == value )
                {
                    isRegistered = false;
                } 
                else
                {
                    isRegistered = true;
                }
            }
        }

        /// <summary>
        /// Returns the group in the active slot, which may be null if no root is set.
        /// </summary>
        public PrintableDataGroup RootPrintableDataElement
        {
            get
            {
                // Get current root.
                PrintableDataGroup currentRootElement = (PrintableDataGroup)GetRootPrintableDataElement( currentRootPrintableDataElementType );

                // Returns root element.
                return currentRootElement;
            }
        }
        
        #endregion

        #region Methods

        private void LinkPrintableDataElementsFromChild( int childIndex )
        {
            // Get current root element.
            RootPrintableDataElementData currentrootPrintableDataElementData = rootPrintableDataElementDatas[(int)currentRootPrintableDataElementType];

            if( null != currentrootPrintableDataElementData.RootElement )
            {
                // Links printable data of child.
                
                // Get child.
                ChildData childData = childsDatas[childIndex];

                // Linking twice would insert the same element twice, so an already linked child
                // only raises a debug failure.
                if( false == childData.PrintableDatasLinked )
                {
                    // Get child printable element.
                    PrintableDataElement childPrintableElement = childData.Child.RootPrintableDataElement;

                    // A child with no root of its own stays unlinked, and a later root change in
                    // that child links it into this set.
                    if( null != childPrintableElement )
                    {
                        // Retrieved index from child.
                        int childCompleteIndexToInsert = currentrootPrintableDataElementData.CustomChildsCount;

                        // Complete child index if this is last printable data.
                        if( childIndex == childs.Count - _ListIndexUnitValue )
                        {
                            // The last child always goes to the end of the root's current
                            // children, so anything the root gained after it was set stays before
                            // it.
                            childCompleteIndexToInsert = currentrootPrintableDataElementData.RootElement.Childs.Count;
                        }
                        else
                        {
                            // Only earlier siblings that are linked count, so a child whose own
                            // root is null takes no slot and later children close up behind it.
                            for( int index = 0; index < childIndex; index++ )
                            {
                                bool isPrintableDatasLinked = childsDatas[index].PrintableDatasLinked;

                                if( true == isPrintableDatasLinked )
                                {
                                    childCompleteIndexToInsert++;
                                }
                            }
                        }

                        // Add child printable element.
                        currentrootPrintableDataElementData.RootElement.InsertChild( childPrintableElement, childCompleteIndexToInsert );

                        // Set state.
                        childData.PrintableDatasLinked = true;
                    }
                } 
                else
                {
                    Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgPrintableDataAlreadyLinkedForSet, GetType().FullName, _FunctionNameLinkPrintableDataElementsFromChild, childData.Child ) );                    
                }
            } 
            else
            {
                // No root.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgNoRootPrintableDataForSet, GetType().FullName, _FunctionNameLinkPrintableDataElementsFromChild, this ) );                                    
            }
        }

        private void LinkPrintableDataElementsFromChild( PrintableDataSet child )
        {
            // Get index of data set.
            childMatcher.Child = child;
            // Matches by reference, so only the same instance is found.
            int childIndex = childsDatas.FindIndex( childMatcher.ChildDataMatches );

            // Check index.
            if( childIndex >= 0 )
            {
                LinkPrintableDataElementsFromChild( childIndex );
            }
            else
            {
                // No index.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, GetType().FullName, _FunctionNameLinkPrintableDataElementsFromChild, child ) );                                    
            }
        }

        private void UnlinkPrintableDataElementsFromChild( int childIndex )
        {
            // Get current root element.
            RootPrintableDataElementData currentrootPrintableDataElementData = rootPrintableDataElementDatas[(int)currentRootPrintableDataElementType];

            if( null != currentrootPrintableDataElementData.RootElement )
            {
                // UnLinks printable data of child.
                
                // Get child.
                ChildData childData = childsDatas[childIndex];

                if( true == childData.PrintableDatasLinked )
                {
                    // Get child printable element.
                    PrintableDataElement childPrintableElement = childData.Child.RootPrintableDataElement;

                    // Check if child printable element.
                    Debug.Assert( null != childPrintableElement, string.Format( CultureInfo.InvariantCulture, _ErrorMsgNoRootPrintableDataForSet, GetType().FullName, _FunctionNameUnlinkPrintableDataElementsFromChild, childData.Child ) );

                    // Remove child printable element.
                    currentrootPrintableDataElementData.RootElement.RemoveChild( childPrintableElement );
                    
                    // Set state.
                    childData.PrintableDatasLinked = false;
                }
                else
                {
                    Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgPrintableDataAlreadyUnlinkedForSet, GetType().FullName, _FunctionNameUnlinkPrintableDataElementsFromChild, childData.Child ) );                    
                }
            } 
            else
            {
                // No root.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgNoRootPrintableDataForSet, GetType().FullName, _FunctionNameUnlinkPrintableDataElementsFromChild, this ) );                                    
            }
        }

        private void UnlinkPrintableDataElementsFromChild( PrintableDataSet child )
        {
            // Get index of data set.
            childMatcher.Child = child;
            int childIndex = childsDatas.FindIndex( childMatcher.ChildDataMatches );

            // Check index.
            if( childIndex >= 0 )
            {
                UnlinkPrintableDataElementsFromChild( childIndex );
            }
            else
            {
                // No index.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, GetType().FullName, _FunctionNameUnlinkPrintableDataElementsFromChild, child ) );                                    
            }
        }

        /// <summary>
        /// A set counts as having content only when its Registered root is active; otherwise it
        /// looks for any child that does, recursively. A set with no children and no registered
        /// root gives false.
        /// </summary>
        public bool HasPrintableDatas
        {
            get
            {
                // Initializes result.
                bool result = true;

                // Only registered elements are taken in account.
                if( RootPrintableDataElementType.Registered != currentRootPrintableDataElementType )
                {
                    // Start to false.
                    result = false;

                    int childsCount = childs.Count;

                    // Loop for all childs.
                    for( int childIndex = 0; childIndex < childsCount; childIndex++ )
                    {
                        if( true == childs[childIndex].HasPrintableDatas )
                        {
                            result = true;
                            break;
                        }
                    }
                }

                // Returns result.
                return result;
            }
        }

        /// <summary>
        /// A root should exist before adding, otherwise the child is recorded and parented but its
        /// element is not inserted.
        /// </summary>
        public void AddChild( PrintableDataSet child )
        {
            // Params are ok.
            Debug.Assert( null != child, string.Format( CultureInfo.InvariantCulture, _ErrorMsgNullParameter, GetType().FullName, _FunctionNameAddChild, _ParameterNameChild ) );

            // Check if child is not already registered.
            bool isRegisteredChild = childs.Contains( child );

            if( false == isRegisteredChild )
            {
                // Root printable element exists.
                Debug.Assert( null != RootPrintableDataElement, string.Format( CultureInfo.InvariantCulture, _ErrorMsgNoRootPrintableDataForSet, GetType().FullName, _FunctionNameAddChild, child ) );

                // Get index to set.
                int newChildIndex = childs.Count;

                // Add child to list.
                childs.Add( child );

                // Add child data.
                childsDatas.Add( new ChildData( child ) );

                // Update child parent.
                child.Parent = this;

                // Link printable element of child.
                LinkPrintableDataElementsFromChild( newChildIndex );
            } 
            else
            {
                // Child is already registered.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgChildAlreadyRegistered, GetType().FullName, _FunctionNameAddChild, child ) );
            }
        }

        /// <summary>
        /// Unlinking runs first while the child is still at its index, because the position lookup
        /// reads the linked flags of the lists.
        /// </summary>
        public void RemoveChild( PrintableDataSet child )
        {
            // Get index of child.
            int childIndex = childs.IndexOf( child );

            // Check child index.
            if( childIndex >= 0 )
            {
                // Unlink printable element of child.
                UnlinkPrintableDataElementsFromChild( childIndex );

                // Update child parent.
                child.Parent = null;

                // Remove child from list.
                childs.Remove( child );

                // Remove child data.
                childsDatas.RemoveAt( childIndex );
            }
            else
            {
                // Child is not in the list.
                Debug.Fail( string.Format( CultureInfo.InvariantCulture, _ErrorMsgChildDoesNotExists, GetType().FullName, _FunctionNameRemoveChild, child ) );
            }
        }

        /// <summary>
        /// Removal goes from the end so indices of the remaining children do not shift during the
        /// loop.
        /// </summary>
        public void RemoveChilds()
        {
            for( int index =  childs.Count - _ListIndexUnitValue; index >= 0; index-- )
            {
                RemoveChild( childs[index] );
            }
        }

        /// <summary>
        /// Output is this set's own text followed by each child's text in child order, recursively;
        /// a set with no manager and no children gives an empty string.
        /// </summary>
        public string GetDataToPrint()
        {
            // initialize constants and variables
            StringBuilder datasToPrintBuffer = new StringBuilder( _DatasToPrintBufferDefaultLength );

            // call private method
            GetDataToPrint( datasToPrintBuffer );

            // get datasToPrint
            string datasToPrint = datasToPrintBuffer.ToString();

            // return datasToPrint
            return datasToPrint;
        }

        /// <summary>
        /// Children are read from childs by indices counted on childsDatas; both lists are always
        /// added to and removed from together.
        /// </summary>
        private void GetDataToPrint( StringBuilder datasToPrintBuffer )
        {
            // check if there is a DataToPrintManager
            if( null != dataToPrintManager )
            {
                // insert datas to print from dataToPrintManager
                datasToPrintBuffer.Append( dataToPrintManager.GetDatasToPrint() );
            }
            
            // get iVariable count
            int iVariableCount = childsDatas.Count;

            // loop through iVariable count
            for( int iVariable = 0; iVariable < iVariableCount; iVariable++ )
            {
                // insert datas to print from child
                datasToPrintBuffer.Append( childs[iVariable].GetDataToPrint() );
            }
        }

        /// <summary>
        /// Clears this set's manager list, then every child's, recursively down the tree.
        /// </summary>
        public void ClearDataToPrintList()
        {
            // update dataToPrintManager
            if( null != dataToPrintManager )
            {
                dataToPrintManager.ClearDataToPrintIdList();
            }

            // initialize constants and variables
            int iVariableCount = childsDatas.Count;

            // loop through count
            for( int iVariable = 0; iVariable < iVariableCount; iVariable++ )
            {
                // call clear method
                childs[iVariable].ClearDataToPrintList();
            }
        }

        #endregion
    }
}
