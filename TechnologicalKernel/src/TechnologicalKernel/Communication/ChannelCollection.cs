/*
 * Holds FDT channel objects in a dictionary keyed by channel path and exposes them through the FDT
 * collection interface. Channels can be added one at a time or in bulk. They can be looked up by
 * key or by a 1-based position, and enumerating the collection yields only the channel objects,
 * not their keys.
 */
using System.Collections;
using System.Collections.Generic;
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class ChannelCollection
        : IFdtChannelCollection
    {
        /// <summary>
        /// Keyed by channel path. The default string comparer makes lookups case-sensitive.
        /// </summary>
        private readonly Dictionary<string, IFdtChannel> channels;

        public ChannelCollection()
        {
            channels = new Dictionary<string, IFdtChannel>();
        }

        #region IFdtChannelCollectionItf Membres

        int IFdtChannelCollection.Count
        {
            get
            {
                return channels.Count;
            }
        }

        #endregion

        #region IEnumerable Membres

        public IEnumerator GetEnumerator()
        {
            ICollection<IFdtChannel> values = channels.Values;
            return values.GetEnumerator();
        }

        #endregion

        #region IFdtChannelCollectionItf Membres

        /// <summary>
        /// A string index is an exact key, and an int index is a 1-based position in the
        /// dictionary's enumeration order, which Dictionary does not specify. Any other index type,
        /// a missing key or an out-of-range position gives null.
        /// </summary>
        public IFdtChannel get_Item(ref object pvarIndex)
        {
            IFdtChannel result = null;
            if (pvarIndex is string)
            {
                string key = pvarIndex.ToString();
                if (channels.ContainsKey(key))
                {
                    result = channels[key];
                }
            }
            else if (pvarIndex is int)
            {
                int i = (int) pvarIndex;
                // Converts to a 0-based position: index 1 selects the first entry, while 0 or a
                // value above Count matches no entry and leaves null.
                i--;
                int current = 0;
                foreach (KeyValuePair<string, IFdtChannel> kpVP in channels)
                {
                    if (current == i)
                    {
                        result = kpVP.Value;
                        break;
                    }
                    current++;
                }
            }

            return result;
        }
        
        #endregion

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so a clash stops the loop part way, with the
        /// earlier entries already added.
        /// </summary>
        public void AddRange(IDictionary<string, IFdtChannel> channels)
        {
            foreach (KeyValuePair<string, IFdtChannel> kpVP in channels)
            {
                this.channels.Add(kpVP.Key, kpVP.Value);
            }
        }

        public void Add(string channelPath, IFdtChannel channel)
        {
            channels.Add(channelPath, channel);
        }
    }
}
