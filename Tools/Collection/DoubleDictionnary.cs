using System.Collections.Generic;

namespace Tools.Collection
{
    /// <summary>
    /// A dictionary whose values are found by a pair of keys. Entries are grouped by their first
    /// key, so all entries of one first key can be counted or removed at once.
    /// </summary>
    public class DoubleDictionnary<FirstKeyType, SecundKeyType, ValueType>
    {
        private readonly Dictionary<FirstKeyType, Dictionary<SecundKeyType, ValueType>> entries = new Dictionary<FirstKeyType, Dictionary<SecundKeyType, ValueType>>();

        /// <summary>Gives the default value for a missing pair; setting adds or replaces.</summary>
        public ValueType this[FirstKeyType firstKey, SecundKeyType secundKey]
        {
            get
            {
                ValueType value = default(ValueType);
                Dictionary<SecundKeyType, ValueType> secundEntries;
                if (entries.TryGetValue(firstKey, out secundEntries))
                {
                    secundEntries.TryGetValue(secundKey, out value);
                }
                return value;
            }
            set { GetSecundEntries(firstKey)[secundKey] = value; }
        }

        /// <summary>Throws ArgumentException when the pair is already there.</summary>
        public void Add(FirstKeyType firstKey, SecundKeyType secundKey, ValueType value)
        {
            GetSecundEntries(firstKey).Add(secundKey, value);
        }

        public bool ContainsFirstKey(FirstKeyType firstKey)
        {
            return entries.ContainsKey(firstKey);
        }

        public bool ContainsKeys(FirstKeyType firstKey, SecundKeyType secundKey)
        {
            Dictionary<SecundKeyType, ValueType> secundEntries;
            return entries.TryGetValue(firstKey, out secundEntries) && secundEntries.ContainsKey(secundKey);
        }

        /// <summary>Number of entries under the first key.</summary>
        public int Count(FirstKeyType firstKey)
        {
            Dictionary<SecundKeyType, ValueType> secundEntries;
            return entries.TryGetValue(firstKey, out secundEntries) ? secundEntries.Count : 0;
        }

        /// <summary>The value of the only entry under the first key; default when there is not exactly one.</summary>
        public ValueType GetAloneEntry(FirstKeyType firstKey)
        {
            ValueType value = default(ValueType);
            if (Count(firstKey) == 1)
            {
                foreach (ValueType aloneValue in entries[firstKey].Values)
                {
                    value = aloneValue;
                }
            }
            return value;
        }

        /// <summary>A first key whose last entry is removed is removed too.</summary>
        public bool Remove(FirstKeyType firstKey, SecundKeyType secundKey)
        {
            Dictionary<SecundKeyType, ValueType> secundEntries;
            bool removed = entries.TryGetValue(firstKey, out secundEntries) && secundEntries.Remove(secundKey);
            if (removed && secundEntries.Count == 0)
            {
                entries.Remove(firstKey);
            }
            return removed;
        }

        public void RemoveAllFromFirstKey(FirstKeyType firstKey)
        {
            entries.Remove(firstKey);
        }

        public void RemoveAllFromSecundKey(SecundKeyType secundKey)
        {
            foreach (FirstKeyType firstKey in new List<FirstKeyType>(entries.Keys))
            {
                Remove(firstKey, secundKey);
            }
        }

        /// <summary>A copy of all values, so the dictionary may change while they are gone through.</summary>
        public List<ValueType> Values
        {
            get
            {
                List<ValueType> values = new List<ValueType>();
                foreach (Dictionary<SecundKeyType, ValueType> secundEntries in entries.Values)
                {
                    values.AddRange(secundEntries.Values);
                }
                return values;
            }
        }

        public void Clear()
        {
            entries.Clear();
        }

        private Dictionary<SecundKeyType, ValueType> GetSecundEntries(FirstKeyType firstKey)
        {
            Dictionary<SecundKeyType, ValueType> secundEntries;
            if (!entries.TryGetValue(firstKey, out secundEntries))
            {
                secundEntries = new Dictionary<SecundKeyType, ValueType>();
                entries.Add(firstKey, secundEntries);
            }
            return secundEntries;
        }
    }
}
