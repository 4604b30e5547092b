/*
 * Keeps a bounded, growable circular queue of items in an object array, with a read cursor that
 * lets consumers walk new items without removing them, and converts the queue to and from a
 * delimited text form. New values arrive as a List, a Queue or a string such as
 * "[min;max;step]{a§b§c}"; the string goes through the nested converter and becomes a
 * CircularQueueData, whose allocation numbers are applied before its items replace the queue or,
 * with a leading "+", are appended to it. Enqueue grows the array by ReallocationIncrement up to
 * MaxAllocationSize and otherwise drops the oldest item. Every path shares the head, tail, count
 * and read-cursor fields, which internalArrayReallocation, Enqueue, Dequeue and Read must keep
 * consistent with each other.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Diagnostics;              // for conditional method calls

using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Description résumée de CircularQueueTemplateAttribute.
    /// </summary>
    public abstract class CircularQueueTemplateAttribute<CircularQueueItemType> : CircularQueueBaseAttribute
    {

        #region Generic Queue Constant

        /// <summary>
        /// Floor for MaxAllocationSize, starting length of the internal array, and the bound that
        /// MinAllocationSize must exceed.
        /// </summary>
        protected const int _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE = 10;
        /// <summary>
        /// Marker meaning "not given" for parsed sizes and "no slot" for the queue indices.
        /// </summary>
        protected const int _CIRCULARQUEUE_NOT_SPECIFIED_SIZE = -1;
        /// <summary>
        /// Growth step used by the constructor and when a parsed string gives no positive step.
        /// </summary>
        protected const int _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE = 2000;

        #endregion

        /// <summary>
        /// Holds the delimiter strings that ConvertStringToCircularQueueData searches for; each is
        /// matched by its first occurrence in the trimmed input.
        /// </summary>
        public class CircularQueueStringFormatDataClass
        {
            #region Generic Queue StringFormatDataClass Fields

            private string circularQueueAppendFormat;       // use this char '+' at the start of protected as string type to enable Append mode
            private string circularQueueStartFormat;
            private string circularQueueEndFormat;
            private string circularQueueItemSeparator;
            private string circularQueueAllocationParametersStart;
            private string circularQueueAllocationParametersEnd;
            private string circularQueueAllocationParametersItemsSeparator;

            #endregion

            #region Generic Queue StringFormatDataClass Properties

            public string CircularQueueAppendFormat
            {
                get { return circularQueueAppendFormat; }
                set { circularQueueAppendFormat = value; }
            }

            public string CircularQueueStartFormat
            {
                get { return circularQueueStartFormat; }
                set { circularQueueStartFormat = value; }
            }

            public string CircularQueueEndFormat
            {
                get { return circularQueueEndFormat; }
                set { circularQueueEndFormat = value; }
            }

            public string CircularQueueItemSeparator
            {
                get { return circularQueueItemSeparator; }
                set { circularQueueItemSeparator = value; }
            }

            public string CircularQueueAllocationParametersStart
            {
                get { return circularQueueAllocationParametersStart; }
                set { circularQueueAllocationParametersStart = value; }
            }

            public string CircularQueueAllocationParametersEnd
            {
                get { return circularQueueAllocationParametersEnd; }
                set { circularQueueAllocationParametersEnd = value; }
            }

            public string CircularQueueAllocationParametersItemsSeparator
            {
                get { return circularQueueAllocationParametersItemsSeparator; }
                set { circularQueueAllocationParametersItemsSeparator = value; }
            }

            #endregion

            #region Generic Queue StringFormatDataClass Constructors

            /// <summary>
            /// Default Constructor 
            /// </summary>
            public CircularQueueStringFormatDataClass()
            {
                // Defaults give the form "+[min;max;step]{item§item}", where "+" selects append
                // mode.
                circularQueueAppendFormat = "+";
                circularQueueStartFormat = "{";
                circularQueueEndFormat = "}";
                circularQueueItemSeparator = "§";
                circularQueueAllocationParametersStart = "[";
                circularQueueAllocationParametersEnd = "]";
                circularQueueAllocationParametersItemsSeparator = ";";
            }

            /// <summary>
            /// Copy Constructor 
            /// </summary>
            /// <param name="sourceData"></param>
            public CircularQueueStringFormatDataClass(CircularQueueStringFormatDataClass sourceData)
            {
                // Copies every delimiter from sourceData, which must not be null or this throws a
                // NullReferenceException.
                circularQueueAppendFormat = sourceData.circularQueueAppendFormat;
                circularQueueStartFormat = sourceData.circularQueueStartFormat;
                circularQueueEndFormat = sourceData.circularQueueEndFormat;
                circularQueueItemSeparator = sourceData.circularQueueItemSeparator;
                circularQueueAllocationParametersStart = sourceData.circularQueueAllocationParametersStart;
                circularQueueAllocationParametersEnd = sourceData.circularQueueAllocationParametersEnd;
                circularQueueAllocationParametersItemsSeparator = sourceData.CircularQueueAllocationParametersItemsSeparator;
            }


            #endregion
        }

        /// <summary>
        /// Turns between text and CircularQueueData; a subclass supplies only the per-item parse,
        /// while the outer attribute calls the two whole-queue conversions.
        /// </summary>
        public abstract class CircularQueueConverter
        {
            #region Constants

            /// <summary>
            /// Method and parameter names placed into error messages.
            /// </summary>
            protected const string _FunctionNameConvertStringToCircularQueueData = "ConvertStringToCircularQueueData";
            protected const string _ParameterNameValue = "value";
            protected const string _FunctionNameConvertCircularQueueDataToString = "ConvertCircularQueueDataToString";

            /// <summary>
            /// {0} receives the rejected item text and {1} the method name.
            /// </summary>
            protected const string _ErrorMsgBadItemStringFormat = "Bad item string format (\"{0}\") for CircularQueueConverter class method {1}.";
            
            #endregion

            #region Fields

            /// <summary>
            /// Must be assigned before parsing, because ConvertStringToCircularQueueData reads its
            /// delimiters without a null check.
            /// </summary>
            private CircularQueueStringFormatDataClass circularQueueStringFormatData;

            #endregion

            #region Properties

            public CircularQueueStringFormatDataClass CircularQueueStringFormatData
            {
                get { return circularQueueStringFormatData; }
                set { circularQueueStringFormatData = value; }
            }

            #endregion

            #region Abstract Methods

            /// <summary>
            /// Returns a result whose IsValid flag decides whether the parse keeps the item or
            /// throws ArgumentException.
            /// </summary>
            public abstract ConvertStringToItemResult ConvertStringToItem(string itemValue);

            #endregion

            #region Virtual Methods

            /// <summary>
            /// ConvertCircularQueueDataToString calls ToString on each item directly rather than
            /// this method.
            /// </summary>
            public virtual string ConvertItemToString(CircularQueueItemType item)
            {
                return(item.ToString());
            }

            public virtual CircularQueueData ConvertStringToCircularQueueData(string value)
            {
                // Passes false so the parsed items are kept in Items.
                return ConvertStringToCircularQueueData(value, false);
            }

            /// <summary>
            /// Converts the specified value string to an internal generic data CircularQueueData.
            /// </summary>
            /// <param name="value">String to convert</param>
            /// <param name="isValidityTest">If true, a new List of CircularQueueItemType will not be created (to save time in case of validity check). False otherwise.</param>
            /// <returns>CircularQueueData instance from the converted string value.</returns>
            public virtual CircularQueueData ConvertStringToCircularQueueData(string value, bool isValidityTest)        // for CircularQueue<CircularQueueItemType>
            {
                #region Example
                // Generic Queue : Example value    = "[16000;128;8000]{element1§element2§....§lastElement}"
                //                                     |<--------------------------->||<---------------------->|
                //                                        Allocation Parameters                  Items           

                //               : Example append   = "+{element1§element2§....§lastElement}" 
                //               : NOTE: if value string is void (<=> length eq 0) the queue will be emptied. 
                //                                      That's the "Reset" mode. 
                //                                      The swithc between "Reset" & "Normal" Mode is 
                //                                      done by checking if the string start by StringFormatDataClass.CircularQueueAppendFormat
                #endregion

                CircularQueueData circularQueueData = new CircularQueueData();

                // Parses value in two passes over the trimmed text, first the allocation block and
                // then the item block; the result stays invalid unless the item block delimiters
                // are found in order, even when allocation numbers were read.
                circularQueueData.IsValid = false;

                // In a validity test Items stays null and parsed items are only checked, so
                // callers of that mode must not read Items.
                if (!isValidityTest)
                {
                    circularQueueData.Items = new List<CircularQueueItemType>();
                }

                // A null value throws a NullReferenceException at Trim.
                string itemString, trimedValue = value.Trim();
                int n = 0, indexItemSeparatorFound;

                /// Checks if all elements will be appended or replacedv
                circularQueueData.Append = trimedValue.StartsWith(CircularQueueStringFormatData.CircularQueueAppendFormat);
                // Append is true only when the trimmed text begins with the append prefix; the
                // prefix takes no further part in locating the blocks.
                if (circularQueueData.Append)
                {
                    n += CircularQueueStringFormatData.CircularQueueAppendFormat.Length;
                }

                /// Search FIRST the allocation parameters :
                /// [MinimumAllocationSize;MaximumAllocationSize;AllocationIncrementalStep]
                int maxAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                int minAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                int circularQueueReallocationIncrement = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                // The allocation block is found by the first start and first end delimiter
                // anywhere in the text, so it may also stand after the item block.
                int firstIndexOf = trimedValue.IndexOf(CircularQueueStringFormatData.CircularQueueAllocationParametersStart);
                int secondIndexOf = trimedValue.IndexOf(CircularQueueStringFormatData.CircularQueueAllocationParametersEnd);
                // When either delimiter is missing or they appear in the wrong order, all three
                // sizes stay at the "not given" marker.
                if ((firstIndexOf != -1) && (secondIndexOf != -1) && (firstIndexOf < secondIndexOf))
                {
                    string allocationParameters =
                        trimedValue.Substring(
                            firstIndexOf + CircularQueueStringFormatData.CircularQueueAllocationParametersStart.Length,
                            (secondIndexOf - firstIndexOf - CircularQueueStringFormatData.CircularQueueAllocationParametersStart.Length));

                    string description;
                    int fieldStart = 0, separatorIndex = allocationParameters.IndexOf(CircularQueueStringFormatData.CircularQueueAllocationParametersItemsSeparator, fieldStart);
                    // With one field, such as "[100]", only the maximum is set and the minimum and
                    // step stay unset.
                    if (separatorIndex == -1)
                    {
                        int.TryParse(allocationParameters, out maxAllocationSize);
                    }
                    else
                    {
                        // Fields are taken in the order minimum, maximum, step; for "[20;100;50]"
                        // this yields min 20, max 100, step 50.
                        description = allocationParameters.Substring(fieldStart, separatorIndex - fieldStart);
                        // int.TryParse writes 0 on failure, so an empty or non-numeric field
                        // becomes 0 rather than the "not given" marker.
                        int.TryParse(description, out minAllocationSize);
                        fieldStart = separatorIndex + 1;

                        separatorIndex = allocationParameters.IndexOf(CircularQueueStringFormatData.CircularQueueAllocationParametersItemsSeparator, fieldStart);
                        // With only two fields, as in "[20;100]", the maximum runs to the end of
                        // the block.
                        if (separatorIndex == -1)
                            separatorIndex = allocationParameters.Length;
                        description = allocationParameters.Substring(fieldStart, separatorIndex - fieldStart);
                        int.TryParse(description, out maxAllocationSize);
                        fieldStart = separatorIndex + 1;

                        // After a two-field block fieldStart lies past the end and the step is
                        // skipped; after "[20;100;]" it equals the length, an empty step is parsed
                        // and becomes 0.
                        if (fieldStart <= allocationParameters.Length)
                        {
                            description = allocationParameters.Substring(fieldStart, allocationParameters.Length - fieldStart);
                            int.TryParse(description, out circularQueueReallocationIncrement);
                        }
                    }
                }
                // Copied even when no block was found, leaving the marker for
                // ChangeValueFromString to recognise.
                circularQueueData.MaxAllocationSize = maxAllocationSize;
                circularQueueData.MinAllocationSize = minAllocationSize;
                circularQueueData.ReallocationIncrementSize = circularQueueReallocationIncrement;

                /// Search then the items :
                /// {ItemToString1§ItemToString2§ItemToString3§...§ItemToStringn}
                firstIndexOf = trimedValue.IndexOf(CircularQueueStringFormatData.CircularQueueStartFormat);
                secondIndexOf = trimedValue.IndexOf(CircularQueueStringFormatData.CircularQueueEndFormat);
                // The item block ends at the first end delimiter, so an item's text cannot contain
                // that delimiter.
                if ((firstIndexOf != -1) && (secondIndexOf != -1) && (firstIndexOf < secondIndexOf))
                {
                    // Important : we are at least in a Queue state, either a full/empty queue or at least on append state (no restricted to full queue)
                    circularQueueData.IsValid = true;

                    /// converting the value part of the parameter queue string composition...
                    /// determining the list of items
                    /// cutting the string formmated list value
                    itemString = trimedValue.Substring(
                        firstIndexOf + CircularQueueStringFormatData.CircularQueueStartFormat.Length,
                        (secondIndexOf - firstIndexOf - CircularQueueStringFormatData.CircularQueueStartFormat.Length));

                    // Is queue empty
                    bool isSourceStringQueueEmpty = string.IsNullOrEmpty(itemString);
                    // An empty item block is skipped entirely, leaving Items an empty list.
                    if (!isSourceStringQueueEmpty)
                    {
                        /// NOTE : If circular queue data items is empty, that is not a problem because of the append mode.
                        ///        Indeed, a user can get the valid state of the circular queue formatted string to know if it's empty or not.
                        ///        This array can be appended even if the Queue is not empty and as we want the queue as it is, then no exception with occur.

                        n = 0;
                        // Splits on the item separator; for "a§b§c" the loop takes "a", "b", then,
                        // with no separator left, "c" up to the end, and stops once n passes the
                        // length.
                        indexItemSeparatorFound = itemString.IndexOf(CircularQueueStringFormatData.CircularQueueItemSeparator, n);
                        string singleItemString;
                        ConvertStringToItemResult convertStringToItemResult;
                        while (true)
                        {
                            ///If last element compains only the separator (i.e. no already existing item), we force the reading up to the end of the queue array.
                            if (indexItemSeparatorFound < 0)
                                indexItemSeparatorFound = itemString.Length;
                            ///we get the substring containing the item
                            singleItemString = itemString.Substring(n, indexItemSeparatorFound - n);
                            ///converting the string into the array's item type.
                            convertStringToItemResult = ConvertStringToItem(singleItemString);
                            ///If everything is ok, we get the item and we store it in the array and we go to the next item...
                            Debug.Assert(convertStringToItemResult.IsValid,
                                        string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadItemStringFormat, singleItemString, _FunctionNameConvertStringToCircularQueueData));
                            
                            if (convertStringToItemResult.IsValid)
                            {
                                if (!isValidityTest)
                                    circularQueueData.Items.Add(convertStringToItemResult.Item);
                                // Steps past the separator; when that reaches the end, as after
                                // "a§", the loop exits.
                                n = indexItemSeparatorFound + 1;
                                ///if there are any items left, continue the loop otherwise, exit the loop. 
                                if (n < itemString.Length)
                                    indexItemSeparatorFound = itemString.IndexOf(CircularQueueStringFormatData.CircularQueueItemSeparator, n);
                                else
                                    break;
                            }
                            else
                            {
                                // One bad item aborts the whole parse, so no partial
                                // CircularQueueData is returned.
                                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadItemStringFormat, singleItemString, _FunctionNameConvertStringToCircularQueueData));
                            }
                        }
                    }
                }

                return circularQueueData;
            }

            /// <summary>
            /// Writes the allocation block in the same min;max;step order the parser reads, then
            /// the items, with no append prefix, so parsing the output replaces rather than
            /// appends; min 10, max 100, step 2000 and items 1, 2, 3 give "[10;100;2000]{1§2§3}".
            /// </summary>
            public virtual string ConvertCircularQueueDataToString(CircularQueueData circularQueueData)
            {
                // Builds a fresh default delimiter set, so the output uses the default delimiters
                // whatever CircularQueueStringFormatData holds.
                CircularQueueStringFormatDataClass data = new CircularQueueStringFormatDataClass();

                StringBuilder stringBuilder = new StringBuilder();
                stringBuilder.Append(data.CircularQueueAllocationParametersStart);
                stringBuilder.Append(circularQueueData.MinAllocationSize.ToString());
                stringBuilder.Append(data.CircularQueueAllocationParametersItemsSeparator);
                stringBuilder.Append(circularQueueData.MaxAllocationSize.ToString());
                stringBuilder.Append(data.CircularQueueAllocationParametersItemsSeparator);
                stringBuilder.Append(circularQueueData.ReallocationIncrementSize.ToString());
                stringBuilder.Append(data.CircularQueueAllocationParametersEnd);

                stringBuilder.Append(data.CircularQueueStartFormat);
                // Counts down the items still to write so the separator goes only between items;
                // an empty list yields "{}" and a null Items throws.
                int n = circularQueueData.Items.Count;
                foreach (CircularQueueItemType singleItem in circularQueueData.Items)
                {
                    stringBuilder.Append(singleItem.ToString());
                    --n;
                    if (n > 0)
                        stringBuilder.Append(data.CircularQueueItemSeparator);
                }
                stringBuilder.Append(data.CircularQueueEndFormat);
                return stringBuilder.ToString();
            }

            #endregion

            /// <summary>
            /// Pairs a parsed item with its validity flag; the parameterless constructor leaves
            /// IsValid false, so such a result is rejected unless the flag is set.
            /// </summary>
            public class ConvertStringToItemResult
            {
                private CircularQueueItemType item;
                private bool isValid = false;

                public ConvertStringToItemResult()
                {

                }

                public ConvertStringToItemResult(bool myIsValid, CircularQueueItemType myItem)
                {
                    isValid = myIsValid;
                    item = myItem;
                }

                #region Properties

                public bool IsValid
                {
                    get { return isValid; }
                    set { isValid = value; }
                }

                public CircularQueueItemType Item
                {
                    get { return item; }
                    set { item = value; }
                }

                #endregion
            }

            /// <summary>
            /// Carries a queue between text and the attribute; sizes and indices start at the "not
            /// given" marker and Items starts null until assigned.
            /// </summary>
            public class CircularQueueData
            {
                #region Fields

                private bool isValid = false;
                private List<CircularQueueItemType> items = null;
                private int maxAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                private int minAllocationSize = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                private int reallocationIncrement = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                
                private int firstElementToDequeue = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                private int firstElementToRead = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                private int lastElementEnqueued = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                private int count = 0;
                
                /// <summary>
                /// When true, ChangeValue enqueues the items after the existing content instead of
                /// clearing the queue first.
                /// </summary>
                private bool append = false;

                #endregion

                #region Properties

                public bool IsValid
                {
                    get { return isValid; }
                    set { isValid = value; }
                }

                public List<CircularQueueItemType> Items
                {
                    get { return items; }
                    set { items = value; }
                }

                public int MaxAllocationSize
                {
                    get { return maxAllocationSize; }
                    set { maxAllocationSize = value; }
                }

                public int MinAllocationSize
                {
                    get { return minAllocationSize; }
                    set { minAllocationSize = value; }
                }

                public int ReallocationIncrementSize
                {
                    get { return reallocationIncrement; }
                    set { reallocationIncrement = value; }
                }


                public int FirstToDequeue
                {
                    get { return firstElementToDequeue; }
                    set { firstElementToDequeue = value; }
                }

                public int FirstToRead
                {
                    get { return firstElementToRead; }
                    set { firstElementToRead = value; }
                }

                public int LastElementEnqueued
                {
                    get { return lastElementEnqueued; }
                    set { lastElementEnqueued = value; }
                }

                public int Count
                {
                    get { return count; }
                    set { count = value; }
                }

                public bool Append
                {
                    get { return append; }
                    set { append = value; }
                }

                #endregion
            }

        }

        #region Fields

        /// <summary>
        /// Set by the constructor and used by AsString and ChangeValueFromString, neither of which
        /// checks it for null.
        /// </summary>
        private CircularQueueConverter circularQueueConverter;
        /// <summary>
        /// Slots are addressed by indices that wrap at ActualAllocationSize; only the Count slots
        /// starting at firstElementToDequeue hold live items.
        /// </summary>
        private object[] internalValue = new object[_CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE];
        
        // Size Parameters
        private int maxAllocationSize;
        private int minAllocationSize;
        /// <summary>
        /// Kept equal to the array length by the constructor and internalArrayReallocation; every
        /// wrap test compares against it.
        /// </summary>
        private int actualAllocationSize;
        private int count;                    /// use to store the actual number of fresh element in the queue, deleted element are not not count as item
        private int reallocationIncrement;
        /// <summary>
        /// Slot the next Read returns; it is separate from the head, so reading never removes
        /// items.
        /// </summary>
        private int nextElementToRead;
        /// <summary>
        /// Needed because the cursor sits at the slot after the tail both when every item has been
        /// read and when it waits for the next enqueue, so the index alone cannot tell whether a
        /// read is possible.
        /// </summary>
        private bool haveNextElementToRead;
        /// <summary>
        /// Head index; Dequeue takes from here and advances with wrap-around.
        /// </summary>
        private int firstElementToDequeue;
        /// <summary>
        /// Tail index, -1 when nothing has been stored since a clear, so the pre-increment in
        /// Enqueue puts the first item in slot 0.
        /// </summary>
        private int lastElementEnqueued;
        /// <summary>
        /// Holds the items delivered by the latest ChangeValue; the List overload keeps the
        /// caller's own list object here.
        /// </summary>
        private IList<CircularQueueItemType> newItems; /// use to store the new points added since the last attribute changed (used in DataDescriptor)

        #endregion

        #region Constructors

        /// <summary>
        /// New CircularQueue generic Template constructor
        /// </summary>
        /// <param name="myCircularQueueConverter"></param>
        /// <param name="type"></param>
        /// <param name="myId"></param>
        /// <param name="asConstant"></param>
        /// <param name="initialValue"></param>
        protected CircularQueueTemplateAttribute(CircularQueueConverter myCircularQueueConverter,
                                                 Descriptors.DataTypes.IDataType type,
                                                 string myId, bool asConstant,
                                                 string initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // Debug.Assert checks vanish in release builds, so a null type or empty id is not
            // rejected there.
            Debug.Assert(
                        type != null,
                        string.Format(
                                        CultureInfo.InvariantCulture,
                                        "{0}-{1} : bad method parameter \"{2}\" value.",
                                        this.GetType().FullName, "ListTemplateAttribute", "type"
                                     )
                        );
            Debug.Assert(
                        !string.IsNullOrEmpty(myId),
                        string.Format(
                                        CultureInfo.InvariantCulture,
                                        "{0}-{1} : bad method parameter \"{2}\" value.",
                                        this.GetType().FullName, "ListTemplateAttribute", "myId"
                                     )
                        );

            // RangeCheckRequired and valuesRange belong to the base class; this only starts an
            // empty Range when checking is asked for.
            if ( RangeCheckRequired )
                valuesRange = new Range();

            MyCircularQueueConverter = myCircularQueueConverter;

            // Runs with Count 0, so the MaxAllocationSize setter dequeues nothing.
            MaxAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
            // The MinAllocationSize setter accepts only values above 10, so this call is ignored
            // and minAllocationSize keeps its default of 0.
            MinAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;

            // Matches the length of the array built by the field initializer.
            ActualAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
            ReallocationIncrement = _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE;

            Count = 0;
            // The head and read cursor start at -1; ClearInternal, run by every ChangeValue
            // overload, sets them to 0 before any items are stored.
            NextElementToRead = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
            HaveNextElementToRead = false;
            FirstElementToDequeue = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
            LastElementEnqueued = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Accessors lock on this; Monitor locks are re-entrant, so setters that call Dequeue or
        /// internalArrayReallocation can take the lock again on the same thread.
        /// </summary>
        protected CircularQueueConverter MyCircularQueueConverter
        {
            [DebuggerStepThrough()]
            get { lock (this) { return circularQueueConverter; } }
            [DebuggerStepThrough()]
            set { lock (this) { circularQueueConverter = value; } }
        }

        /// <summary>
        /// Locks on the array object itself rather than on this, and the setter locks the array
        /// being replaced.
        /// </summary>
        private object[] InternalValue
        {
            [DebuggerStepThrough()]
            get { lock (internalValue) { return internalValue; } }
            [DebuggerStepThrough()]
            set { lock (internalValue) { internalValue = value; } }
        }

        public int MaxAllocationSize
        {
            [DebuggerStepThrough()]
            get { lock (this) { return maxAllocationSize; } }
            [DebuggerStepThrough()]
            set 
            {
                lock (this) 
                {
                    // Values below 10 are raised to 10, so the maximum can never be below the
                    // default array size.
                    if (value < _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE)
                    {
                        value = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                    }

                    // Only a maximum below the current count shrinks the array; when the count
                    // still fits, the array keeps its present length.
                    if (value < this.Count)
                    {
                        // in case of reduction of the max array size, 
                        // we must dequeue elements to get the right number of elements
                        while (this.Count > value)
                        {
                            // Drops the oldest items first; with Count 25 and value 20, five
                            // Dequeue calls run before the array is reallocated to exactly 20
                            // slots.
                            this.Dequeue();
                        }

                        // Must follow the dequeues, because internalArrayReallocation copies every
                        // live item into the new array and would overflow if more items than slots
                        // remained.
                        internalArrayReallocation(value);
                    }

                    maxAllocationSize = value; 
                }
            }
        }

        public int MinAllocationSize
        {
            [DebuggerStepThrough()]
            get { lock (this) { return minAllocationSize; } }
            [DebuggerStepThrough()]
            set 
            {
                lock (this) 
                {
                    // Accepts only values strictly between 10 and the current maximum; anything
                    // else is dropped without error, so a minimum of 10 or one not below the
                    // maximum leaves the old value.
                    if ((value > _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE)
                        && (value < this.MaxAllocationSize))
                    {

                        // Grows the array at once to reach the minimum, for example from 10 to 50
                        // slots when the maximum is 100; it never shrinks it.
                        if (value > this.ActualAllocationSize)
                        {
                            this.internalArrayReallocation(value);
                        }

                        minAllocationSize = value;
                    }
                }
            }
        }

        /// <summary>
        /// The public setter writes the count directly without touching the indices or the array.
        /// </summary>
        public int Count
        {
            [DebuggerStepThrough()]
            get { lock (this) { return count; } }
            [DebuggerStepThrough()]
            set { lock (this) { count = value; } }
        }

        public int ReallocationIncrement
        {
            [DebuggerStepThrough()]
            get { lock (this) { return reallocationIncrement; } }
            [DebuggerStepThrough()]
            set 
            { 
                lock (this) 
                {
                    // A negative step keeps the current one; ChangeValueFromString passes only
                    // steps above zero.
                    if (value < 0)
                    {
                        value = reallocationIncrement;
                    }

                    reallocationIncrement = value;
                }
            }
        }

        public int ActualAllocationSize
        {
            [DebuggerStepThrough()]
            get { lock (this) { return actualAllocationSize; } }
            [DebuggerStepThrough()]
            set { lock (this) { actualAllocationSize = value; } }
        }

        protected int NextElementToRead
        {
            [DebuggerStepThrough()]
            get { lock (this) { return nextElementToRead; } }
            [DebuggerStepThrough()]
            set { lock (this) { nextElementToRead = value; } }
        }

        public bool HaveNextElementToRead
        {
            [DebuggerStepThrough()]
            get { lock (this) { return haveNextElementToRead; } }
            [DebuggerStepThrough()]
            set { lock (this) { haveNextElementToRead = value; } }
        }

        protected int FirstElementToDequeue
        {
            [DebuggerStepThrough()]
            get { lock (this) { return firstElementToDequeue; } }
            [DebuggerStepThrough()]
            set { lock (this) { firstElementToDequeue = value; } }
        }

        protected int LastElementEnqueued
        {
            [DebuggerStepThrough()]
            get { lock (this) { return lastElementEnqueued; } }
            [DebuggerStepThrough()]
            set { lock (this) { lastElementEnqueued = value; } }
        }


        #endregion

        #region Circular Queue class specific methods

        /// <summary>
        /// Drains the queue through Dequeue into a new array so the items land in slots 0..n-1 in
        /// FIFO order, then head becomes 0 and tail n-1; newAllocationSize must be at least Count
        /// or the copy overflows.
        /// </summary>
        protected void internalArrayReallocation(int newAllocationSize)
        {
            object[] newInternalArray = new object[newAllocationSize];
            // Count is saved because each Dequeue decrements it; the old array and old
            // ActualAllocationSize stay in place during the loop so Dequeue reads and wraps
            // against the old layout.
            int n = 0, savedCount = this.Count, newNextElementToRead = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
            while (this.Count > 0)
            {
                // The read cursor is moved to the new slot of the item it pointed at. The new slot
                // is kept aside and set after the copy, because Dequeue advances the cursor when
                // it equals the head.
                if ((newNextElementToRead == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE) && (this.FirstElementToDequeue == this.NextElementToRead))
                {
                    // Example: four slots, items at 2, 3, 0 with the head at 2 and the cursor at
                    // 3; the second pass finds head equal to cursor and records new slot 1, which
                    // is restored after the copy.
                    newNextElementToRead = n;
                }

                newInternalArray[n] = this.Dequeue();
                ++n;
            }

            // When the cursor matched no live slot, as when all items were read and it waits after
            // the tail, Dequeue leaves it at the old head-plus-count value, which after the copy
            // is the slot Enqueue fills next.
            if (newNextElementToRead != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                this.NextElementToRead = newNextElementToRead;
            // The new array and size are installed only after the drain, so the old ones served
            // every Dequeue above.
            this.InternalValue = newInternalArray;
            this.ActualAllocationSize = newAllocationSize;
            this.Count = savedCount;
            this.FirstElementToDequeue = 0;
            // An empty queue yields -1, so the next Enqueue writes slot 0.
            this.LastElementEnqueued = n - 1;
        }

        /// <summary>
        /// Adds at the tail; when the array is full it grows by ReallocationIncrement capped at
        /// MaxAllocationSize, or, when already at the maximum, drops the oldest item to make room.
        /// </summary>
        public virtual void Enqueue(CircularQueueItemType newItem)
        {
            int n;

            // if Queue is full
            if (this.Count == this.ActualAllocationSize)
            {
                // only if we can reallocate
                if (this.MaxAllocationSize > this.ActualAllocationSize)
                {
                    // With 10 slots, a maximum of 25 and the default step of 2000, n is 2010 and
                    // is capped to 25.
                    n = this.ActualAllocationSize + this.ReallocationIncrement;
                    if (n > this.MaxAllocationSize)
                        n = this.MaxAllocationSize;
                    internalArrayReallocation(n);
                }
                // else we dequeue an element
                else  /// we cannot reallocate so we dequeue the first element and then we enqueu the new one
                {
                    // The dropped item is lost even if it has not been read; if the cursor was on
                    // it, Dequeue moves the cursor to the next item.
                    this.Dequeue();
                }
            }
            /// If FirstElementToRead == FirstElementToDequeue, then the queue was empty and 
            /// the next read = the first enqueued = NextElementToRead.
            /// We must set HaveNextElementToRead but not move FirstElementToDequeue
            if ((this.NextElementToRead == this.FirstElementToDequeue) && (!this.HaveNextElementToRead))
            {
                // Covers the empty queue after a clear, where head and cursor are both 0 and the
                // slot about to be filled is the one the cursor waits at.
                this.HaveNextElementToRead = true;
            }

            /// Let's enqueue the new element at the first available position
            ++this.LastElementEnqueued;
            // Wraps the tail to slot 0 after the last slot.
            if (this.LastElementEnqueued >= this.ActualAllocationSize)
                this.LastElementEnqueued = 0;
            this.InternalValue[this.LastElementEnqueued] = newItem;
            this.Count++;
            
            /// In the case where we are not reading in the middle of the internal array, we got 
            /// to the end of the array, in that case the NextElementToRead = (FirstElementToDequeue if Queue is empty)
            if (this.NextElementToRead == this.LastElementEnqueued)
            {
                // The cursor was parked at the slot just filled, so a read is possible again.
                this.HaveNextElementToRead = true;
            }
        }

        /// <summary>
        /// Removes and returns the head item; it throws on an empty queue and clears the slot so
        /// the array no longer holds that item.
        /// </summary>
        public virtual CircularQueueItemType Dequeue()
        {
            CircularQueueItemType item;

            // if Queue is empty
            if (this.Count == 0)
            {
                throw new Exception("ParametersManager : CircularQueueTemplateAttribute : Dequeue. Cannot dequeue " +
                                    "if Queue is empty");
            }

            // Decremented before the slot is read, which internalArrayReallocation relies on to
            // end its drain loop.
            this.Count--;             
            // Get the item to dequeue
            item = (CircularQueueItemType)this.InternalValue[this.FirstElementToDequeue];
            // set null to the item value in the internal array, supposed obsolete element value
            this.InternalValue[this.FirstElementToDequeue] = null;
            // update NextToRead if equal to the element dequeued. that will say to the 
            // next read request, that the Queue is empty.
            if (this.FirstElementToDequeue == this.NextElementToRead)
            {
                // The cursor moves with the head so it never points at a freed slot;
                // HaveNextElementToRead is not changed here.
                ++this.NextElementToRead;
                if (this.NextElementToRead >= this.ActualAllocationSize)
                    this.NextElementToRead = 0;
            }
            // Incrementing & updating FirstElementToDequeue
            ++this.FirstElementToDequeue;
            // Head wraps to slot 0 after the last slot.
            if (this.FirstElementToDequeue >= this.ActualAllocationSize)
                this.FirstElementToDequeue = 0;

            // Return the dequeued item
            return item;
        }

        /// <summary>
        /// Attribute Clear Event. Raised when the Clear() method is called.
        /// Use to update dependancy when emptying simulation data queue.
        /// </summary>
        public event IAttributeValueChangedHandler ValueCleared;

        /// <summary>
        /// Clear the Queue content... compatibility purpose only
        /// </summary>
        public override void Clear(object sender)
        {
            // Empties the queue, then raises ValueCleared with the caller's sender and this
            // attribute.
            this.ClearInternal();
            if (ValueCleared != null)
            {
                ValueCleared(sender, this);
            }
            // The debug output runs only in debug builds, where a null sender throws a
            // NullReferenceException.
            System.Diagnostics.Debug.WriteLine("CIRCULAR CLEARED1: Sender: " + sender.GetType().ToString());
            System.Diagnostics.Debug.WriteLine("CIRCULAR CLEARED2: Path: " + this.Path);
        }

        /// <summary>
        /// Resets the indices only; the array keeps its length and its old contents until later
        /// enqueues overwrite them.
        /// </summary>
        private void ClearInternal()
        {
                this.Count = 0;
                this.FirstElementToDequeue = 0;
                this.NextElementToRead = 0;
                this.LastElementEnqueued = _CIRCULARQUEUE_NOT_SPECIFIED_SIZE;
                // With Count 0 this leaves the cursor at slot 0 and HaveNextElementToRead false.
                this.ResetReadIndex(); /// to resync NextElementToRead, FirstElementToDequeue & HaveNextElementToRead
        }

        /// <summary>
        /// Copies the live items in FIFO order without moving the head or the read cursor; with
        /// four slots, head 3 and Count 2 it reads slots 3 then 0.
        /// </summary>
        public List<CircularQueueItemType> ToList()
        {
            List<CircularQueueItemType> retList = new List<CircularQueueItemType>();
            int count = this.Count, count2 = this.FirstElementToDequeue;

            while (count > 0)
            {
                retList.Add((CircularQueueItemType)this.InternalValue[count2]);
                count--;
                count2++;
                if (count2 >= this.ActualAllocationSize)
                    count2 = 0;
            }
            return retList;
        }

        /// <summary>
        /// Null until the first ChangeValue, and not locked like the other accessors.
        /// </summary>
        public IList<CircularQueueItemType> NewPoints
        {
            [DebuggerStepThrough()]
            get { return newItems; }
        }

        /// <summary>
        /// Returns the item at the cursor without removing it and advances with wrap-around; it
        /// throws when nothing is left to read.
        /// </summary>
        public CircularQueueItemType Read()
        {
            if (!this.HaveNextElementToRead)
            {
                throw new Exception("No more element to read");
            }

            // Reading the tail item ends the run, so the next call throws until Enqueue or
            // ResetReadIndex sets the flag again.
            if (this.NextElementToRead == this.LastElementEnqueued)
            {
                this.HaveNextElementToRead = false;
            }

            CircularQueueItemType item = (CircularQueueItemType)this.InternalValue[this.NextElementToRead];

            // Incrementing the NextElementToRead
            ++this.NextElementToRead;
            if (this.NextElementToRead >= this.ActualAllocationSize)
                this.NextElementToRead = 0;

            return item;
        }

        /// <summary>
        /// Rewinds the cursor to the oldest item so every stored item can be read again; an empty
        /// queue leaves reading off.
        /// </summary>
        public void ResetReadIndex()
        {
            this.NextElementToRead = this.FirstElementToDequeue;
            if (this.Count > 0)
                this.HaveNextElementToRead = true;
            else
                this.HaveNextElementToRead = false;
        }

        #endregion

        #region Attribute class's abstract methods implementation

        #region Get the attribute value (CommandProtocol)

        public override string AsHexString()
        {
            string value = this.AsString();
            // Passes the AsString text through Utilities._ConvertToHexString.
            return Utilities._ConvertToHexString(value);
        }
        

        /// <summary>
        /// Gathers a snapshot of the items and settings and lets the converter format it; the text
        /// holds only the allocation numbers and items.
        /// </summary>
        public override string AsString()
        {
            CircularQueueConverter.CircularQueueData circularQueueData = new CircularQueueConverter.CircularQueueData();

            circularQueueData.Items = this.ToList();
            circularQueueData.FirstToDequeue = this.FirstElementToDequeue;
            circularQueueData.FirstToRead = this.NextElementToRead;
            circularQueueData.MaxAllocationSize = this.MaxAllocationSize;
            circularQueueData.MinAllocationSize = this.MinAllocationSize;
            circularQueueData.ReallocationIncrementSize = this.ReallocationIncrement;
            circularQueueData.Count = this.Count;

            return this.MyCircularQueueConverter.ConvertCircularQueueDataToString(circularQueueData);
        }

        #endregion

        #region Set the attribute value (CommandProtocol)

        /// <summary>
        /// Accepts a List or a Queue of the item type; anything else, null included, since "is" is
        /// false for null, throws ArgumentException.
        /// </summary>
        protected override bool From(object sender, object value)
        {
            bool changed = false;

            if (value is List<CircularQueueItemType>)
            {
                List<CircularQueueItemType> list = value as List<CircularQueueItemType>;
                changed = ChangeValue(sender, list);
            }
            else if (value is Queue<CircularQueueItemType>)
            {
                Queue<CircularQueueItemType> queue = value as Queue<CircularQueueItemType>;
                changed = ChangeValue(sender, queue);
            }
            else
            {
                throw new ArgumentException
                    (string.Format(
                            CultureInfo.InvariantCulture, 
                            "{0}-{1} : bad method parameter \"{2}\" value.",
                            this.GetType().FullName, "From", "value"
                        )
                    );
            }
            return changed;
        }

        protected override bool FromString(object sender, string value)
        {
            return ChangeValueFromString(sender, value);
        }

        /// <summary>
        /// Decodes the hex text with Utilities._ConvertFromHexString and handles the result as an
        /// ordinary string value.
        /// </summary>
        protected override bool FromHexString(object sender, string value)
        {
            string tempValue = Utilities._ConvertFromHexString(value);
            return FromString(sender, tempValue);
        }
        #endregion

        #endregion

        #region Change value methods

        /// <summary>
        /// A null or empty string clears the queue and notifies; a string without a valid item
        /// block returns false and changes nothing, whitespace only included since the parser trims
        /// it.
        /// </summary>
        protected bool ChangeValueFromString(object sender, string value)        // for circular queue attribute
        {
            bool changed = false;
            List<CircularQueueItemType> list;        /// it is allocated in method ChangeValue(object, List<CircularQueueItemType>)
            if ((value != null) && (!string.IsNullOrEmpty(value)))
            {
                ///converrting the string into string circular data items
                CircularQueueConverter.CircularQueueData circularQueueData = this.MyCircularQueueConverter.ConvertStringToCircularQueueData(value, false);
                
                if (circularQueueData.IsValid)
                {
                    /// set up the max allocation size and the reallocation increment, 
                    /// we do it before the new string is handled
                    if ((circularQueueData.MaxAllocationSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE) && (circularQueueData.MaxAllocationSize >= _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE))
                    {
                        this.MaxAllocationSize = circularQueueData.MaxAllocationSize;
                    }
                    else
                    {
                        if (this.MaxAllocationSize == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.MaxAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                        }
                    }

                    /// set up the min allocation size and the reallocation increment, 
                    /// we do it before the new string is handled
                    if ((circularQueueData.MinAllocationSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        && (circularQueueData.MinAllocationSize >= _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE))
                    {
                        // The setter also needs the minimum below the maximum just applied, so
                        // "[50;40;5]" is rejected and the old minimum kept.
                        this.MinAllocationSize = circularQueueData.MinAllocationSize;
                    }
                    else
                    {
                        if (this.MinAllocationSize == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.MinAllocationSize = _CIRCULARQUEUE_DEFAULT_MIN_ARRAYSIZE;
                        }
                    }

                    /// set up the reallocation increment, 
                    /// we do it before the new string is handled
                    if ((circularQueueData.ReallocationIncrementSize != _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        && (circularQueueData.ReallocationIncrementSize > 0))
                    {
                        // Only a step above zero is taken, so a step parsed as 0 from an empty or
                        // bad field is ignored.
                        this.ReallocationIncrement = circularQueueData.ReallocationIncrementSize;
                    }
                    else
                    {
                        if (this.ReallocationIncrement == _CIRCULARQUEUE_NOT_SPECIFIED_SIZE)
                        {
                            this.ReallocationIncrement = _CIRCULARQUEUE_DEFAULT_REALLOCATION_ARRAYSIZE;
                        }
                    }

                    // To append, we directly go to an append function
                    if (circularQueueData.Append)
                    {
                        // Settings are applied before the items, so limits take effect while
                        // enqueuing; a maximum of 20 with 30 items leaves the last 20.
                        changed = ChangeValue(sender, circularQueueData);
                    }
                    else // else the type of value used is a List, so we use the ChangeValue using a List of CircularQueueItemType
                    {
                        // Replace mode clears the queue and enqueues the parsed list, which is
                        // also what NewPoints then returns.
                        list = circularQueueData.Items;
                        changed = ChangeValue(sender, list);
                    }
                }
            }
            else  /// The string is empty or invalid. So we will force an empty Queue that will erase the data queue
            {
                list = new List<CircularQueueItemType>();
                changed = ChangeValue(sender, list);
            }
            return changed;
        }

        /// <summary>
        /// Append mode enqueues after the existing items and reports NewPoints as just those; it
        /// notifies only when at least one item came, yet always returns true. Otherwise it hands
        /// the items to the replacing overload.
        /// </summary>
        protected bool ChangeValue(object sender, CircularQueueConverter.CircularQueueData circularQueueData)
        {
            bool changed = true;
            if (circularQueueData.Append)
            {
                foreach (CircularQueueItemType item in circularQueueData.Items)
                {
                    this.Enqueue(item);
                }
                this.newItems = circularQueueData.Items;
                if (circularQueueData.Items.Count > 0)
                    NotifyValueChanged(sender);
            }
            else
            {
                changed = ChangeValue(sender, circularQueueData.Items);
            }
            return changed;
        }

        /// <summary>
        /// Clears, enqueues every item in order and always notifies and returns true, even for an
        /// empty list; a null list throws in the loop.
        /// </summary>
        protected bool ChangeValue(object sender, IList<CircularQueueItemType> newValue)        // for circular queue attribute
        {
            ClearInternal(); /// We first clear all fields to get an empty Queue

            // List handling
            foreach (CircularQueueItemType item in newValue)
            {
                this.Enqueue(item);
            }
            // The caller's list object itself is stored, so later changes made to it show through
            // NewPoints.
            this.newItems = newValue;
            NotifyValueChanged(sender);
            return true;
        }

        protected bool ChangeValue(object sender, Queue<CircularQueueItemType> newValue)   // for circular queue attribute
        {
            // A Queue enumerates from its oldest item, so FIFO order is kept; NewPoints gets a new
            // List copy of it.
            ClearInternal(); /// We first clear all fields to get an empty Queue

            // Generic Queue handling
            foreach (CircularQueueItemType item in newValue)
            {
                this.Enqueue(item);
            }
            this.newItems = new List<CircularQueueItemType>(newValue);
            NotifyValueChanged(sender);
            return true;
        }
    
        #endregion

        #region IAttribute Members


        public override void UpdateRange(string newRange)
        {
            // When range checking is on and a range exists, this only empties it; the newRange
            // text is not read here.
            if (RangeCheckRequired)
                if (valuesRange != null)
                    valuesRange.Clear();
        }

        #endregion
    }
}
