// Stand-in for the Syncfusion styles library: a style whose properties are stored only when set, so that
// styles of a column, a row and a cell can be laid over each other.
using System.Collections.Generic;

namespace Syncfusion.Styles
{
    public abstract class StyleInfoBase
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        protected T Get<T>(string name, T defaultValue)
        {
            object value;
            return values.TryGetValue(name, out value) ? (T)value : defaultValue;
        }

        protected void Set(string name, object value)
        {
            values[name] = value;
        }

        public bool HasValue(string name)
        {
            return values.ContainsKey(name);
        }

        /// <summary>Copies every property that is set in the other style over this one.</summary>
        public void ModifyStyle(StyleInfoBase style)
        {
            if (style != null)
            {
                foreach (KeyValuePair<string, object> pair in style.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }
    }
}
