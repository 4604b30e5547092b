using System.Collections.Generic;

namespace ParametersManager.Descriptors
{
	/// <summary>
	/// Dictionary of identifiable objects keyed by their id.
	/// </summary>
	public sealed class IdentifiableDictionary<T> : Dictionary<string, T> where T : class
	{
		/// <summary>
		/// Adds the item under its id; an id already present is left as it is.
		/// </summary>
		public void Add(T item)
		{
			string itemId = ((Identifiable)(object)item).Id;
			if (!this.ContainsKey(itemId))
			{
				this.Add(itemId, item);
			}
		}

		public bool ContainsKey(T item)
		{
			return this.ContainsKey(((Identifiable)(object)item).Id);
		}
	}
}
