/*
 * Decides whether a value is acceptable using two lists of value ranges, forbidden and allowed: a
 * forbidden match always wins, and otherwise the value must match some allowed entry. The lists
 * live in an InternalRange that may be shared with a data type's default range. Every mutator
 * first calls PrepareInternalRangeForModification, which clones a shared instance so that the
 * default is not changed. The lists are filled either through the Add methods or by parsing a
 * range string of bracketed numeric ranges and braced value sets, each optionally prefixed with
 * '+' or '-'. Turning CheckRangeEnabled off makes every value pass.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using System.Diagnostics;
using ParametersManager.Valorizations.Attributes.Enum;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    // thread safe
    public class Range : IValueRange, IRange
    {
        /// <summary>
        /// Created lazily by the mutators; while it is null, IsInRange rejects every value unless
        /// range checking is off.
        /// </summary>
        private InternalRange internalRange = null;
        /// <summary>
        /// Bit flags: DefaultStaticRange marks internalRange as shared with a default, and
        /// CheckRangeEnabled gates IsInRange.
        /// </summary>
        private RangeConstants.RangeState state = RangeConstants.RangeState.None;

        /// <summary>
        /// Range checking starts enabled, and the lists start absent.
        /// </summary>
        public Range()
        {
            this.CheckRangeEnabled = true;
        }

        /// <summary>
        /// Parses the data type's own range string into fresh lists instead of sharing its default
        /// range, unlike UpdateRange.
        /// </summary>
        public Range(IDataType dataType)
            : this()
        {
            this.UpdateInternalRange(dataType, dataType.GetRange());
        }

        #region IRange Members

        /// <summary>
        /// Returns a copy of the list taken under the lock, so adding to or removing from it leaves
        /// the Range unchanged; the range objects inside are the same instances.
        /// </summary>
        public IList<IValueRange> AllowedValues
        {
            get 
            {
                InitializeInternalRange();

                lock (internalRange)
                {
                    return new List<IValueRange>(internalRange.AllowedValues);
                }
            }
        }

        public IList<IValueRange> ForbiddenValues
        {
            get
            {
                InitializeInternalRange();

                lock (internalRange)
                {
                    return new List<IValueRange>(internalRange.ForbiddenValues);
                }
            }
        }

        /// <summary>
        /// Adds the value to the allowed list unless an allowed entry already covers it, then
        /// strips it from the forbidden entries. For example, with forbidden 1..10, allowing 4
        /// leaves forbidden 1..3 and 5..10.
        /// </summary>
        public void AddAllowedValue(object allowedValue)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.AllowedValues, allowedValue);
                RemoveFromValues(internalRange.ForbiddenValues, allowedValue);
            }
        }

        /// <summary>
        /// Unlike AddAllowedValue, this leaves the forbidden list untouched, so a value that is
        /// also forbidden still fails IsInRange; the parser uses it to keep both lists exactly as
        /// written.
        /// </summary>
        public void AddRawAllowedValue(object allowedValue)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.AllowedValues, allowedValue);
            }
        }

        public void AddForbiddenValue(object forbiddenValue)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.ForbiddenValues, forbiddenValue);
                RemoveFromValues(internalRange.AllowedValues, forbiddenValue);
            }
        }

        public void AddRawForbiddenValue(object forbiddenValue)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                AddToValues(internalRange.ForbiddenValues, forbiddenValue);
            }
        }

        /// <summary>
        /// Removing a value from one list is done by adding it to the other, which also strips it
        /// from this list.
        /// </summary>
        public void RemoveAllowedValue(object allowedValue)
        {
            AddForbiddenValue(allowedValue);
        }

        public void RemoveForbiddenValue(object forbiddenValue)
        {
            AddAllowedValue(forbiddenValue);
        }

        public bool CheckRangeEnabled
        {
            get
            {
                return _isCheckRangeEnabled(this.state);
            }
            set
            {
                // Toggles the bit only when the requested state differs, because XOR on a bit that
                // already matches would flip it the wrong way.
                if (_isCheckRangeEnabled(this.state) != value)
                {
                    this.state ^= RangeConstants.RangeState.CheckRangeEnabled;
                }
            }
        }

        public bool IsDefaultRange
        {
            get
            {
                return _isDefaultStaticRange(this.state);
            }
        }

        #endregion

        private void InitializeInternalRange()
        {
            if (this.internalRange == null)
            {
                this.internalRange = new InternalRange();
            }
        }

        /// <summary>
        /// Forbidden entries are checked first and win: with allowed 1..10 and forbidden {5}, 5 is
        /// rejected, 6 is accepted, and 11 is rejected because no allowed entry holds it. With
        /// checking disabled, every value is accepted.
        /// </summary>
        public bool IsInRange(object valueToCheck)
        {
            bool ret = false;
            bool inForbiddenRanges = false;

            if (CheckRangeEnabled)
            {
                if (null != this.internalRange)
                {
                    lock (internalRange)
                    {
                        foreach (IValueRange r in this.internalRange.ForbiddenValues)
                        {
                            if (false == r.IsInRange(valueToCheck))
                            {
                                continue;
                            }

                            inForbiddenRanges = true;
                            break;
                        }

                        if (false == inForbiddenRanges)
                        {
                            foreach (IValueRange r in this.internalRange.AllowedValues)
                            {
                                if (false == r.IsInRange(valueToCheck))
                                {
                                    continue;
                                }

                                ret = true;
                                break;
                            }
                        }
                    }
                }
            }
            else
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Only the first entry that contains the value is changed. A set loses the value and is
        /// dropped once it is empty; a numeric range is replaced by the pieces Split returns, so
        /// 1..10 minus 4 becomes 1..3 and 5..10. An entry of any other type is left as it is.
        /// </summary>
        private void RemoveFromValues(List<IValueRange> values, object value)
        {
            IValueRange remodifiedRange = null;
            foreach (IValueRange rangeValue in values)
            {
                if (false == rangeValue.IsInRange(value))
                {
                    continue;
                }

                remodifiedRange = rangeValue;
                break;
            }

            if (null != remodifiedRange)
            {
                if (typeof(SetRange).IsInstanceOfType(remodifiedRange))
                {
                    SetRange r = (SetRange)remodifiedRange;

                    r.RemoveValue(value);

                    if (0 == r.Count)
                    {
                        values.Remove(r);
                    }
                }

                else if (typeof(NumericRange).IsInstanceOfType(remodifiedRange))
                {
                    NumericRange r = (NumericRange)remodifiedRange;

                    IValueRange[] newRanges = r.Split(value);

                    values.Remove(remodifiedRange);
                    values.AddRange (newRanges);
                }
            }
        }
 
        /// <summary>
        /// Single values are kept in the first set entry of the list, which is created and appended
        /// when the list has none. A value already covered by any entry, set or numeric, is not
        /// added again: for allowed 1..10, adding 12 creates the set {12}, adding 15 then joins it,
        /// and adding 5 changes nothing.
        /// </summary>
        private void AddToValues(ICollection<IValueRange> values, object value)
        {
            bool inRange = false;
            SetRange setRange = null;

            foreach (IValueRange valueRange in values)
            {
                if (typeof(ISetRange).IsInstanceOfType(valueRange))
                {
                    setRange = (SetRange)valueRange;
                    break;
                }
            }

            foreach (IValueRange valueRange in values)
            {
                if (false == valueRange.IsInRange(value))
                {
                    continue;
                }

                inRange = true;
                break;
            }

            if (false == inRange)
            {
                if (null == setRange)
                {
                    setRange = new SetRange();
                    values.Add(setRange);
                }
                setRange.AddValue(value);
            }
        }

        private static bool _isCheckRangeEnabled(RangeConstants.RangeState s)
		{
		    return (s & RangeConstants.RangeState.CheckRangeEnabled) == RangeConstants.RangeState.CheckRangeEnabled;
		}
		
		private static bool _isDefaultStaticRange(RangeConstants.RangeState s)
		{
		    return (s & RangeConstants.RangeState.DefaultStaticRange) == RangeConstants.RangeState.DefaultStaticRange;
		}

        /// <summary>
        /// Copy-on-write for a shared default range: the instance is cloned and the flag cleared,
        /// so later edits go to this Range's own copy. It must run before the caller reads
        /// internalRange's lists, because it may replace the field.
        /// </summary>
        private void PrepareInternalRangeForModification()
        {
            if (_isDefaultStaticRange(this.state))
            {
                if (null != this.internalRange)
                {
                    lock (internalRange)
                    {
                        this.internalRange = this.internalRange.Clone();
                        this.state &= ~RangeConstants.RangeState.DefaultStaticRange;
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the lists with those the string describes. Each entry is an optional '+'
        /// (allowed, also the default) or '-' (forbidden), followed either by a bracketed pair of
        /// bounds, which becomes a numeric range, or by a braced list of values, each added to the
        /// matching list without touching the other. Entries are read left to right. A malformed
        /// entry stops parsing with a debug failure and keeps the entries already added, and a null
        /// or empty string just leaves the lists cleared.
        /// </summary>
        private void UpdateInternalRange(IDataType dataType, String newRange)
        {
            Clear();

            if (false == String.IsNullOrEmpty(newRange))
            {
                char[] arrChars = newRange.ToCharArray();

                bool isAllowed = false;

                int s = 0;
                int e = 0;
                for (int i = 0; i < arrChars.Length; i++)
                {
                    if ('+' == arrChars[i])
                    {
                        isAllowed = true;
                        s = i + 1;
                    }
                    else if ('-' == arrChars[i])
                    {
                        isAllowed = false;
                        s = i + 1;
                    }
                    else
                    {
                        isAllowed = true;
                        s = i;
                    }

                    if ('[' == arrChars[s])
                    {
                        try
                        {
                            // A missing closing bracket gives -1 and makes Substring throw into
                            // the catch; only the first two elements are used as min and max, and
                            // fewer than two also throws.
                            e = newRange.IndexOf(']', s + 1);

                            String rangeValues = newRange.Substring(s + 1, e - s - 1);
                            
                            String[] rangeElements = rangeValues.Split(AttributsConstants.rangeValueSep, StringSplitOptions.RemoveEmptyEntries);

                            NumericRange range = dataType.CreateValueRange(dataType.ParseStringValue(rangeElements[0]),
                                                                            dataType.ParseStringValue(rangeElements[1]));

                            if (isAllowed)
                            {
                                AddAllowedValueRange(range);
                            }
                            else
                            {
                                AddForbiddenValueRange(range);
                            }
                        }
                        catch
                        {
                            Debug.Fail("Range is not well formatted.");
                            break;
                        }
                    }
                    else if ('{' == arrChars[s])
                    {
                        try
                        {
                            e = newRange.IndexOf('}', s + 1);

                            String rangeValues = newRange.Substring(s + 1, e - s - 1);

                            // Empty elements are dropped, so consecutive separators add nothing.
                            String[] rangeElements = rangeValues.Split(AttributsConstants.setValueSep, StringSplitOptions.RemoveEmptyEntries);

                            foreach (String elem in rangeElements)
                            {
                                object value = dataType.ParseStringValue(elem);
                                if (isAllowed)
                                {
                                    AddRawAllowedValue(value);
                                }
                                else
                                {
                                    AddRawForbiddenValue(value);
                                }
                            }
                        }
                        catch
                        {
                            Debug.Fail("Range is not well formatted.");
                            break;
                        }
                    }
                    else
                    {
                        Debug.Fail("Range is not well formatted.");
                        break;
                    }

                    // Jumps to the closing bracket, so the loop's increment starts the next entry
                    // right after it.
                    i = e;
                }
            }
        }

        /// <summary>
        /// Appends the range as given, with no merging and no check for overlap with entries
        /// already present; the same holds for the three methods below.
        /// </summary>
        public void AddAllowedValueRange(NumericRange range)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.AllowedValues.Add(range);
            }
        }

        public void AddForbiddenValueRange(NumericRange range)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.ForbiddenValues.Add(range);
            }
        }

        public void AddAllowedRange(IValueRange range)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.AllowedValues.Add(range);
            }
        }

        public void AddForbiddenRange(IValueRange range)
        {
            InitializeInternalRange();

            lock (internalRange)
            {
                PrepareInternalRangeForModification();
                internalRange.ForbiddenValues.Add(range);
            }
        }

        /// <summary>
        /// Clones a shared default first, so clearing never empties the default itself; when no
        /// lists exist yet it does nothing.
        /// </summary>
        public void Clear()
        {
            if (null != this.internalRange)
            {
                lock (internalRange)
                {
                    PrepareInternalRangeForModification();

                    internalRange.AllowedValues.Clear();
                    internalRange.ForbiddenValues.Clear();
                }
            }
        }

        /// <summary>
        /// Exposes the live instance, not a copy; UpdateRange takes another Range's instance this
        /// way in order to share it.
        /// </summary>
        public InternalRange InternalRange
        {
            get
            {
                return this.internalRange;
            }
        }

        /// <summary>
        /// Shares the given instance instead of copying it; the flag makes the next modification
        /// clone it first.
        /// </summary>
        public void SetDefaultStaticRange(InternalRange defaultStaticRange)
        {
            this.internalRange = defaultStaticRange;
            this.state |= RangeConstants.RangeState.DefaultStaticRange;
        }

        /// <summary>
        /// When the new string equals the data type's own range string and the data type has a
        /// default Range, that default's lists are shared instead of reparsed. Any other string, or
        /// a missing default, is parsed into this Range's own lists.
        /// </summary>
        public virtual void UpdateRange(IDataType dataType, String newRange)
        {
            if (dataType.GetRange() == newRange)
            {
                if (null != dataType.GetDefaultRange())
                {
                    SetDefaultStaticRange(dataType.GetDefaultRange().InternalRange);
                    return;
                }
            }

            UpdateInternalRange(dataType, newRange);
        }
    }
}
