/*
 * Keeps panels in two maps that are updated together: one keyed by panel id across all owners, and
 * one keyed by UI owner id that holds that owner's own id-to-panel map. Add, RemoveUIOwner,
 * RemovePanelData and Clear change both maps, so a panel added or removed through them is found,
 * or gone, both by id and under its owner. Lookups by id return null for unknown keys, while the
 * indexer throws. Enumeration walks the flat id map.
 */
using System.Collections.Generic;

namespace GUIManager.Common
{
    public class DictionnaryPanels : System.Collections.IEnumerable
    {
        /// <summary>
        /// Flat map from panel id to panel across every owner; a panel id must be unique here,
        /// since Dictionary.Add throws on a repeated key.
        /// </summary>
        private readonly Dictionary<string, PanelData> panelsByIdsMap = new Dictionary<string, PanelData>();
        /// <summary>
        /// Map from UI owner id to that owner's own panel-id map; each inner entry added through
        /// this class is also in the flat map.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, PanelData>> panelsByIdsMapByUIOwner = new Dictionary<string, Dictionary<string, PanelData>>();

        public System.Collections.ICollection Keys
        {
            get
            {
                return this.panelsByIdsMap.Keys;
            }
        }

        public System.Collections.ICollection Values
        {
            get
            {
                return this.panelsByIdsMap.Values;
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an unknown id, whereas GetPanelData returns null.
        /// </summary>
        public object this[string key]
        {
            get
            {
                return this.panelsByIdsMap[key];
            }
        }

        public bool ContainsKey(string key)
        {
            return this.panelsByIdsMapByUIOwner.ContainsKey(key);
        }

        /// <summary>
        /// Returns the live flat map itself, not a copy, so changes made through it are not
        /// mirrored in the owner map.
        /// </summary>
        public Dictionary<string, PanelData> GetPanelIdsList()
        {
            return this.panelsByIdsMap;
        }

        /// <summary>
        /// Registers the owner's map as is, then copies each of its entries into the flat map; an
        /// owner id already present throws before anything is copied.
        /// </summary>
        private void Add(string uiOwner, Dictionary<string, PanelData> panelsList)
        {
            this.panelsByIdsMapByUIOwner.Add(uiOwner, panelsList);

            foreach (KeyValuePair<string, PanelData> pairIdPanel in panelsList)
                this.panelsByIdsMap.Add(pairIdPanel.Key, pairIdPanel.Value);
        }

        /// <summary>
        /// Returns the live owner map, not a copy.
        /// </summary>
        public Dictionary<string, Dictionary<string, PanelData>> GetUIOwnersList()
        {
            return this.panelsByIdsMapByUIOwner;
        }

        /// <summary>
        /// adds a panel with its id UI modul owner
        /// </summary>
        /// <param name="uiOwnerId"></param>
        /// <param name="panelData"></param>
        public void Add(string uiOwnerId, PanelData panelData)
        {
            //if it still doesn't contain the owner
            if (!this.panelsByIdsMapByUIOwner.ContainsKey(uiOwnerId))
            {
                // The first panel for an owner creates an empty inner map, so the private Add
                // copies nothing into the flat map at this point.
                Dictionary<string, PanelData> panelsList = new Dictionary<string, PanelData>();
                this.Add(uiOwnerId, panelsList);
            }

            // The id goes into the owner map first and then into the flat map; an id repeated
            // under the same owner throws on the first Add, and an id already held by another
            // owner throws on the second.
            this.panelsByIdsMapByUIOwner[uiOwnerId].Add(panelData.Id, panelData);
            this.panelsByIdsMap.Add(panelData.Id, panelData);

        }

        public void Clear()
        {
            this.panelsByIdsMapByUIOwner.Clear();
            this.panelsByIdsMap.Clear();
        }

        /// <summary>
        /// Returns null, not an empty map, when the owner is unknown; otherwise it returns the live
        /// inner map.
        /// </summary>
        public Dictionary<string, PanelData> GetPanelsByUIOwner(string uiOwner)
        {
            Dictionary<string, PanelData> panelIdsList = null;
            if (this.panelsByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                panelIdsList = this.panelsByIdsMapByUIOwner[uiOwner];
            }
            return panelIdsList;
        }

        /// <summary>
        /// Removes each of the owner's panel ids from the flat map before dropping the owner; an
        /// unknown owner is ignored.
        /// </summary>
        public void RemoveUIOwner(string uiOwner)
        {
            if (this.panelsByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                foreach (KeyValuePair<string, PanelData> panelIdPair in this.panelsByIdsMapByUIOwner[uiOwner])
                {
                    this.panelsByIdsMap.Remove(panelIdPair.Key);
                }

                // Clearing the inner map also empties any reference a caller got earlier from
                // GetPanelsByUIOwner.
                this.panelsByIdsMapByUIOwner[uiOwner].Clear();
                this.panelsByIdsMapByUIOwner.Remove(uiOwner);
            }
        }

        public PanelData GetPanelData(string panelId)
        {
            PanelData panelData = null;
            if (this.panelsByIdsMap.ContainsKey(panelId))
            {
                panelData = this.panelsByIdsMap[panelId];
            }
            return panelData;
        }

        public bool RemovePanelData(string panelId)
        {
            // True only when the id was in the flat map; every owner map is scanned because the
            // owner is not stored alongside the panel.
            bool isOK = false;

            if (this.panelsByIdsMap.ContainsKey(panelId))
            {
                // Removes from the flat map and from the owner map that holds the entry.
                this.panelsByIdsMap.Remove(panelId);
                foreach (Dictionary<string, PanelData> ownerPanels in this.panelsByIdsMapByUIOwner.Values)
                    ownerPanels.Remove(panelId);
                isOK = true;
            }

            return isOK;
        }

        /// <summary>
        /// Null when either the owner or the id under that owner is unknown; the id is looked up
        /// only in that owner's map, not in the flat map.
        /// </summary>
        public PanelData GetPanelData(string uiOwner, string id)
        {
            PanelData panelData = null;

            if (this.panelsByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                if (this.GetPanelsByUIOwner(uiOwner).ContainsKey(id))
                {
                    panelData = this.GetPanelsByUIOwner(uiOwner)[id];
                }
            }
            return panelData;
        }

        #region IEnumerable Membres

        /// <summary>
        /// Yields KeyValuePair&lt;string, PanelData&gt; items from the flat map, boxed as object.
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return ((System.Collections.IEnumerable)this.panelsByIdsMap).GetEnumerator();
        }

        #endregion
    }
}
