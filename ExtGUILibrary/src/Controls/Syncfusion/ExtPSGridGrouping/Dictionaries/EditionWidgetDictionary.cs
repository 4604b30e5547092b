/*
 * Maps data type names to the EditionWidgetSetting used to edit values of that type, starting from
 * eleven default settings keyed by their DataTypeName. Add replaces an existing entry instead of
 * throwing. Lookups fall back to an entry keyed exactly Enum_, Mixed_, Reg_ or List_ when the key
 * starts with that prefix, and the indexer returns null when nothing matches. These members hide
 * the Dictionary ones rather than override them, so the behavior only applies through a reference
 * typed as EditionWidgetDictionary.
 */
using ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.GridSetting;
using System;
using System.Collections.Generic;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.Dictionaries
{
    public sealed class EditionWidgetDictionary : Dictionary<string, EditionWidgetSetting>    
    {
        #region Constructors/Destructors
        public EditionWidgetDictionary()
        {
             EditionWidgetSetting[] dataTypes =
             {
                EditionWidgetSetting._DefaultBooleanWidgetSetting(),
                EditionWidgetSetting._DefaultDoubleWidgetSetting(),
                EditionWidgetSetting._DefaultEnumWidgetSetting(),
                EditionWidgetSetting._DefaultInt16WidgetSetting(),
                EditionWidgetSetting._DefaultInt32WidgetSetting(),
                EditionWidgetSetting._DefaultListWidgetSetting(),
                EditionWidgetSetting._DefaultMixedWidgetSetting(),
                EditionWidgetSetting._DefaultRegisterWidgetSetting(),
                EditionWidgetSetting._DefaultStringWidgetSetting(),
                EditionWidgetSetting._DefaultUInt16WidgetSetting(),
                EditionWidgetSetting._DefaultUInt32WidgetSetting(),
             };
             // Goes through the hiding Add, so a default whose DataTypeName repeats an earlier one
             // replaces it.
             foreach (EditionWidgetSetting dataTypeSetting in dataTypes)
             {
                 this.Add(dataTypeSetting.DataTypeName, dataTypeSetting);
             }
        }
        #endregion

        #region Overriden Methods
        public new void Add(string key, EditionWidgetSetting value)
        {
            if (base.ContainsKey(key))
            {
                this.Remove(key);
            }
            base.Add(key, value);
        }
        public new EditionWidgetSetting this[string key]
        {
            get
            {
                EditionWidgetSetting setting = null;
                string genericTypeName = string.Empty;
                // An exact match wins over the prefix entry. With both Enum_Color and Enum_
                // stored, Enum_Color returns its own setting, while Enum_Size falls back to Enum_.
                if (base.ContainsKey(key))
                {
                    setting = base[key];
                }
                else if (this.ContainsGenericKey(key, out genericTypeName))
                {
                    setting = base[genericTypeName];
                }
                return setting;
            }
        }

        /// <summary>
        /// Uses the same exact-then-prefix rule as the indexer, so it is true exactly when the
        /// indexer would return an entry.
        /// </summary>
        public new bool ContainsKey(string key)
        {
            string genericKey;
            return base.ContainsKey(key) ||
                   this.ContainsGenericKey(key, out genericKey);
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Finds the generic entry ("Enum_", "Mixed_", "Reg_" or "List_") whose prefix
        /// starts the given key.
        /// </summary>
        private bool ContainsGenericKey(string key, out string genericKey)
        {
            bool bResult = false;
            genericKey = string.Empty;
#region Enum Type
            // The prefixes are tested in this order and the first whose entry exists wins.
            // genericKey stays empty when none matches.
            if (key.StartsWith("Enum_") &&
                base.ContainsKey("Enum_"))
            {
                bResult = true;
                genericKey = "Enum_";
            }
#endregion

#region Mixed Type
            else if (key.StartsWith("Mixed_") &&
                     base.ContainsKey("Mixed_"))
            {
                bResult = true;
                genericKey = "Mixed_";
            }
#endregion

#region Reg Type
            else if (key.StartsWith("Reg_") &&
                     base.ContainsKey("Reg_"))
            {
                bResult = true;
                genericKey = "Reg_";
            }
#endregion

#region List Type
            else if (key.StartsWith("List_") &&
                     base.ContainsKey("List_"))
            {
                bResult = true;
                genericKey = "List_";
            }
#endregion

            return bResult;
        }
        #endregion
    }
}
