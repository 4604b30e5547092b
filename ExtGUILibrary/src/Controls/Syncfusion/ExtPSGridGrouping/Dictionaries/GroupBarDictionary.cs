/*
 * Maps node type ids to GroupBarSetting, with the entry keyed Default standing in for a null or
 * empty id. Add replaces an existing entry instead of throwing, and the indexer returns null when
 * nothing matches. These members hide the Dictionary ones, so they apply only through a
 * GroupBarDictionary reference.
 */
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    public sealed class GroupBarDictionary : Dictionary<string, GroupBarSetting>
    {
        const string _DEFAULT_NODETYPEID = "Default";

        #region Constructors/Destructors
        public GroupBarDictionary()
        {
        }
        #endregion  

        #region Overriden Methods
        public new void Add(string key, GroupBarSetting value)
        {
            if (base.ContainsKey(key))
            {
                this.Remove(key);
            }
            base.Add(key, value);
        }
        public new GroupBarSetting this[string key]
        {
            get
            {
                GroupBarSetting setting = null;
                string defaultNodeKey = string.Empty;
                // The Default check runs first so an empty key is served by the Default entry. A
                // non-empty key reaches Default only if it is stored under that exact name.
                if (this.ContainsDefaultKey(key, out defaultNodeKey))
                {
                    setting = base[defaultNodeKey];
                }
                else if (base.ContainsKey(key))
                {
                    setting = base[key];
                }
                return setting;
            }
        }

        public new bool ContainsKey(string key)
        {
            string defaultKey;
            // The key != null test keeps a null key away from base.ContainsKey when no Default
            // entry exists.
            return this.ContainsDefaultKey(key, out defaultKey) ||
                   (key != null && base.ContainsKey(key));
        }
        #endregion

        #region Private Methods
        private bool ContainsDefaultKey(string key, out string defaultKey)
        {
            bool bResult = false;
            defaultKey = string.Empty;
            if (string.IsNullOrEmpty(key) &&
                base.ContainsKey(_DEFAULT_NODETYPEID))
            {
                bResult = true;
                defaultKey = _DEFAULT_NODETYPEID;
            }
            return bResult;
        }
        #endregion
    }   
}
