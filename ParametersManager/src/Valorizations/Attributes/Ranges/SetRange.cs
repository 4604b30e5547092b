/*
 * Keeps distinct values in a Hashtable that maps each value to a rising insertion rank, so Values
 * can list them in the order they were added. Membership uses the keys' own Equals with no numeric
 * conversion, so a boxed Int16 5 does not match a boxed Int32 5. After construction, every read
 * and write locks the table.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    // thread safe
    internal sealed class SetRange : IValueRange, ISetRange
    {
        private Hashtable values = new Hashtable();
        /// <summary>
        /// Only grows: a value that is removed and added again gets a new, higher rank and moves to
        /// the end of Values.
        /// </summary>
        private int rank = 0;

        private class SetRangeValueComparer : Comparer<DictionaryEntry>
        {
            public override int Compare(DictionaryEntry x, DictionaryEntry y)
            {
                return ((int)x.Value).CompareTo((int)y.Value);
            }
        }

        public SetRange()
        {
        }

        /// <summary>
        /// Hashtable.Add throws on a duplicate in defaultValues, whereas AddValue skips duplicates.
        /// </summary>
        public SetRange(params Object[] defaultValues)
        {
            foreach (object value in defaultValues)
            {
                values.Add(value, rank++);
            }
        }

        #region ISetRange Members

        public List<Object> Values
        {
            get 
            {
                lock (values)
                {
                    List<object> l = new List<object>();

                    // Copies the entries and sorts them by rank, so the returned list follows
                    // insertion order.
                    ArrayList al = new ArrayList(values);
                    al.Sort(new SetRangeValueComparer());

                    foreach (DictionaryEntry entry in al)
                    {
                        l.Add(entry.Key);
                    }

                    return l;
                }
            }
        }

        public int Count
        {
            get
            {
                lock (values)
                {
                    return values.Count;
                }
            }
        }

        public void AddValue(Object valueToAdd)
        {
            lock (values)
            {
                if (!values.Contains(valueToAdd))
                {
                    values.Add(valueToAdd, rank++);
                }
            }
        }

        public void RemoveValue(Object valueToRemove)
        {
            lock (values)
            {
                if (values.Contains(valueToRemove))
                {
                    values.Remove(valueToRemove);
                }
            }
        }

        #endregion

        #region IValueRange Members

        /// <summary>
        /// Hashtable lookup throws for a null value, so null is never simply reported as absent.
        /// </summary>
        public bool IsInRange(object valueToCheck)
        {
            lock (values)
            {
                return values.Contains(valueToCheck);
            }
        }

        #endregion

    }
}
