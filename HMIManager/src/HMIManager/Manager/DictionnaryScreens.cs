/*
 * Keeps each screen in two maps, one flat by panel id and one grouped by UI owner. Add writes to
 * both maps, and RemoveUIOwner and Clear empty both, so the two stay in step. Lookups and
 * enumeration read the flat map.
 */
using System.Collections.Generic;

namespace HMIManager.Manager
{
    /// <summary>
    /// View-side twin of the GUIManager's DictionnaryPanels: the same screens indexed flat by
    /// panel id and by UI owner then panel id.
    /// </summary>
    public class DictionnaryScreens : IEnumerable<KeyValuePair<string, ScreenData>>
    {
        /// <summary>
        /// Panel ids must be unique across all owners, because adding to this map throws on a
        /// duplicate key.
        /// </summary>
        private readonly Dictionary<string, ScreenData> screensByIdsMap = new Dictionary<string, ScreenData>();
        private readonly Dictionary<string, Dictionary<string, ScreenData>> screensByIdsMapByUIOwner = new Dictionary<string, Dictionary<string, ScreenData>>();

        public bool ContainsKey(string uiOwner)
        {
            return this.screensByIdsMapByUIOwner.ContainsKey(uiOwner);
        }

        /// <summary>
        /// Returns the live map itself, so a caller's changes also change this index.
        /// </summary>
        public Dictionary<string, ScreenData> GetScreenIdsList()
        {
            return this.screensByIdsMap;
        }

        /// <summary>
        /// Adds a screen under its UI module owner; throws on a panel id already there.
        /// </summary>
        public void Add(string uiOwnerId, ScreenData screenData)
        {
            if (!this.screensByIdsMapByUIOwner.ContainsKey(uiOwnerId))
            {
                this.screensByIdsMapByUIOwner.Add(uiOwnerId, new Dictionary<string, ScreenData>());
            }
            // The flat map is filled first, so a duplicate id throws before the owner's map
            // changes. An owner entry created just above stays behind, empty.
            this.screensByIdsMap.Add(screenData.Id, screenData);
            this.screensByIdsMapByUIOwner[uiOwnerId].Add(screenData.Id, screenData);
        }

        public void Clear()
        {
            this.screensByIdsMapByUIOwner.Clear();
            this.screensByIdsMap.Clear();
        }

        public Dictionary<string, ScreenData> GetScreensByUIOwner(string uiOwner)
        {
            // Stays null for an unknown owner, so callers must check the result.
            Dictionary<string, ScreenData> screenIdsList = null;
            this.screensByIdsMapByUIOwner.TryGetValue(uiOwner, out screenIdsList);
            return screenIdsList;
        }

        public void RemoveUIOwner(string uiOwner)
        {
            if (this.screensByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                // Each of the owner's ids leaves the flat map before the owner's entry is dropped.
                // Otherwise the flat map would keep screens that no owner lists.
                foreach (string screenId in this.screensByIdsMapByUIOwner[uiOwner].Keys)
                {
                    this.screensByIdsMap.Remove(screenId);
                }
                this.screensByIdsMapByUIOwner.Remove(uiOwner);
            }
        }

        public ScreenData GetScreenData(string panelId)
        {
            // Null is returned, rather than an exception, for an unknown panel id.
            ScreenData screenData = null;
            this.screensByIdsMap.TryGetValue(panelId, out screenData);
            return screenData;
        }

        #region IEnumerable Members

        /// <summary>
        /// Enumerates the flat map by panel id.
        /// </summary>
        public IEnumerator<KeyValuePair<string, ScreenData>> GetEnumerator()
        {
            return this.screensByIdsMap.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
