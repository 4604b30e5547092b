using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Tools.Collection
{
    /// <summary>A read-only view over a live dictionary: later changes to it show through.</summary>
    public class ReadOnlyGenericDictionary<KeyType, ValueType> : ReadOnlyDictionary<KeyType, ValueType>
    {
        public ReadOnlyGenericDictionary(IDictionary<KeyType, ValueType> dictionary) : base(dictionary)
        {
        }
    }
}
