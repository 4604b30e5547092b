#define DEBUG

using System.Collections.Generic;
using System.Diagnostics;

namespace LocalizationTools
{
    /// <summary>
    /// A implementation of a two dimension dictionary<br>
    /// First search on a string "code" then on an integer "lang"
    /// </summary>
    public class Translations
    {
        private readonly Dictionary<string, Dictionary<int, string>> innerDico;

        public Translations()
        {
            this.innerDico = new Dictionary<string, Dictionary<int, string>>();
        }



        /// <summary>
        /// Adds a value
        /// </summary>
        /// <param name="code">key 1</param>
        /// <param name="lang">key 2</param>
        /// <param name="value">value</param>
        public void Add(string code, int lang, string value)
        {
            // Adding a code/lang pair that already exists throws from Dictionary.Add; use the
            // indexer to overwrite.
            Dictionary<int, string> test = null;
            if (this.innerDico.ContainsKey(code))
            {
                test = this.innerDico[code];
            }
            else
            {
                test = new Dictionary<int, string>();
                this.innerDico[code] = test;
            }
            test.Add(lang, value);
        }

        /// <summary>
        /// Remove a value
        /// </summary>
        /// <param name="code">key 1</param>
        /// <param name="lang">key 2</param>
        public void Remove(string code, int lang)
        {
            // The asserts only run in debug builds; in any build a missing code or lang still
            // throws KeyNotFoundException from the lookup.
            Debug.Assert(this.innerDico.ContainsKey(code));
            Dictionary<int, string> test = this.innerDico[code];

            Debug.Assert(test.ContainsKey(lang));
            test.Remove(lang);
            if (test.Count == 0)
            {
                // Dropping the empty sub-dictionary keeps ContainsFirstKey and Count consistent
                // with the entries that remain.
                this.innerDico.Remove(code);
            }
        }

        /// <summary>
        /// Removes all entries for the given first index
        /// </summary>
        /// <param name="key"></param>
        public void RemoveAllFromFirstKey(string key)
        {
            Debug.Assert(this.innerDico.ContainsKey(key));
            Dictionary<int, string> subDico = this.innerDico[key];
            subDico.Clear();
            this.innerDico.Remove(key);
        }

        /// <summary>
        /// Removes all entries for the given second index
        /// </summary>
        /// <param name="key"></param>
        public void RemoveAllFromSecundKey(int key)
        {
            // Codes are collected and removed after the loop because the outer dictionary cannot
            // be modified while it is being enumerated.
            List<string> keysToRemove = new List<string>();
            foreach (KeyValuePair<string, Dictionary<int, string>> kvp in this.innerDico)
            {
                Dictionary<int, string> subDico = kvp.Value;
                if (subDico.ContainsKey(key))
                {
                    subDico.Remove(key);
                    if (subDico.Count == 0) keysToRemove.Add(kvp.Key);
                }
            }
            foreach (string k in keysToRemove) this.innerDico.Remove(k);
        }

        /// <summary>
        /// The Index
        /// </summary>
        /// <param name="code">key 1</param>
        /// <param name="lang">key 2</param>
        /// <returns>The value</returns>
        public string this[string code, int lang]
        {
        	get
			{
                Debug.Assert(this.innerDico.ContainsKey(code));
                Dictionary<int, string> test = this.innerDico[code];

                Debug.Assert(test.ContainsKey(lang));
                return test[lang];
			}
        	set
			{
                // Set removes the old value first so that Add never sees a duplicate key.
                if (this.ContainsKeys(code,lang))
                    this.Remove(code,lang);

                this.Add(code, lang, value);
			}
        }

        /// <summary>
        /// All values of the dictionary
        /// </summary>
        public IEnumerable<string> Values
        {
            get
            {
                // Returns a snapshot list; later changes to the dictionary do not show up in it.
                List<string> list = new List<string>();
                foreach (Dictionary<int, string> dic in innerDico.Values)
                {
                    list.AddRange(dic.Values);
                }
                return list;
            }
        }


        /// <summary>
        /// Returns if contains the two keys
        /// </summary>
        /// <param name="code">key 1</param>
        /// <param name="lang">key 2</param>
        /// <returns>if contains the two keys</returns>
        public bool ContainsKeys(string code, int lang)
        {
            bool result = false;
            if (this.innerDico.ContainsKey(code))
            {
                Dictionary<int, string> test = this.innerDico[code];
                if (test.ContainsKey(lang))
                {
                    result = true;
                }
            }
            return result;
        }

        public bool ContainsFirstKey(string key)
        {
            return this.innerDico.ContainsKey(key);
        }

        /// <summary>
        /// Number or entries in a subdictionnary
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int Count(string key)
        {
            Debug.Assert(this.innerDico.ContainsKey(key));
            return this.innerDico[key].Count;
        }

        public string GetAloneEntry(string key)
        {
            Debug.Assert(this.innerDico.ContainsKey(key));
            Dictionary<int, string> test = this.innerDico[key];
            // Callers must check Count(key) == 1 first; with several entries the value returned
            // depends on dictionary order.
            Debug.Assert(test.Count == 1);

            Dictionary<int, string>.ValueCollection values = test.Values;
            Dictionary<int, string>.ValueCollection.Enumerator enumer = values.GetEnumerator();
            enumer.MoveNext();
            return enumer.Current;
        }

        /// <summary>
        /// Clears all dictionaries
        /// </summary>
        public void Clear()
        {
            foreach (Dictionary<int, string> dico in this.innerDico.Values)
            {
                dico.Clear();
            }
            this.innerDico.Clear();
        }

        /// <summary>
        /// Gets the value for the given lang of the first code that contains the given code.
        /// Ex:
        /// If the dictionary contains the code "Setting_foo",
        /// invoking this method with "foo" or "_foo" finds it.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="lang"></param>
        /// <returns>The value, string.Empty otherwise</returns>
        public string Contains(string code, int lang)
        {
            foreach (string s in this.innerDico.Keys)
            {
                // Substring match over all codes in enumeration order, so with several codes
                // containing the search text the one that wins is not defined. An empty code
                // matches every key.
                if (s.Contains(code) || s == code)
                {
                    Dictionary<int, string> test = this.innerDico[s];
                    if (test.ContainsKey(lang))
                    {
                        return test[lang];
                    }
                }
            }

            // string.Empty means either nothing matched or the stored value was itself empty.
            return string.Empty;
        }
    }
}
