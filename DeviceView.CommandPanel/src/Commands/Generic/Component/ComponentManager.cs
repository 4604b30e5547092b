/*
 * Stores components by string id and keeps the Tool of each stored component equal to the
 * manager's command tool. Add, the indexer setter and the Tool setter assign it, and CopyTo
 * assigns it to the copied entries. Remove clears it. The bulk methods apply Initialize, Release,
 * Enabled or Activated to every stored component.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using DeviceView.CommandPanel.Panels;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Generic.Component
{

	/// <summary>
	/// This class declares a tool to serve as a manager of components.
	/// </summary>
	public class ComponentManager : IDictionary<String, IComponent>, ICommandToolCustomer
	{
		public void InitializeComponents()
		{
			foreach (IComponent component in components.Values)
			{
				component.Initialize();
			}
		}

		public void ReleaseComponents()
		{
			foreach (IComponent component in components.Values)
			{
				component.Release();
			}
		}
		public void EnabledComponents(bool enabled)
		{
			foreach (IComponent component in components.Values)
			{
				component.Enabled									= enabled;
			}
		}
		public void ActivateComponents(bool activated)
		{
			foreach (IComponent component in components.Values)
			{
				component.Activated									= activated;
			}
		}

		#region IDictionary<string, IComponent> Members

		public IEnumerator<KeyValuePair<string, IComponent>> GetEnumerator()
		{
			return components.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void Add(KeyValuePair<string, IComponent> item)
		{
			Add(item.Key, item.Value);
		}

		public void Clear()
		{
			// Iterates over a snapshot because Remove changes the dictionary, which would break a
			// live enumeration. Each Remove also clears that component's Tool.
			foreach (KeyValuePair<string, IComponent> item in new List<KeyValuePair<string, IComponent>>(components))
			{
				Remove(item);
			}
			components.Clear();
		}

		public bool Contains(KeyValuePair<string, IComponent> item)
		{
			// ContainsValue searches all entries, so this is true whenever the key exists and the
			// value is stored under any key.
			return components.ContainsKey(item.Key) && components.ContainsValue(item.Value);
		}

		public void CopyTo(KeyValuePair<string, IComponent>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<String, IComponent>>)components).CopyTo(array, arrayIndex);
			// Each copied entry's component gets the manager's tool, starting at arrayIndex.
			for (int index = arrayIndex; index < arrayIndex + components.Count; index++)
			{
				array[index].Value.Tool								= commandTool;
			}
		}

		public bool Remove(KeyValuePair<string, IComponent> item)
		{
			// Tool is cleared only when Contains matched. The actual removal requires both key and
			// value to match.
			bool	ret													= Contains(item);
			if (ret)
			{
				components[item.Key].Tool							= null;
			}
			return ((ICollection<KeyValuePair<String, IComponent>>)components).Remove(item);
		}

		public int Count
		{
			get { return ((ICollection<KeyValuePair<String, IComponent>>)components).Count; }
		}

		public bool IsReadOnly
		{
			get { return ((ICollection<KeyValuePair<String, IComponent>>)components).IsReadOnly; }
		}

		public bool ContainsKey(string key)
		{
			return components.ContainsKey(key);
		}

		public void Add(string key, IComponent value)
		{
			// Tool is assigned before insertion. A duplicate key makes Dictionary.Add throw
			// ArgumentException.
			value.Tool												= commandTool;
			components.Add(key, value);
		}

		public bool Remove(string key)
		{
			bool	ret													= false;
			// A missing key returns false without touching any component.
			bool    containsKey											= components.ContainsKey(key);
			if (containsKey)
			{
				components[key].Tool								= null;
				ret													= components.Remove(key);
			}
			return ret;
		}

		public bool TryGetValue(string key, out IComponent value)
		{
			return components.TryGetValue(key, out value);
		}

		public IComponent this[string key]
		{
			get
			{
				return components[key];
			}
			set
			{
				// Adds or replaces the entry, then gives the new value the manager's tool.
				components[key] = value;
				value.Tool										= commandTool;
			}
		}

		public ICollection<string> Keys
		{
			get { return components.Keys; }
		}

		public ICollection<IComponent> Values
		{
			get { return components.Values; }
		}

		#endregion

		#region ICommandToolCustomer Members

		public ICommandTool Tool
		{
			get
			{
				return commandTool;
			}
			// Assigning the tool pushes it to every component currently stored.
			set
			{
				commandTool										= value;
				foreach (IComponent component in components.Values)
				{
					component.Tool								= commandTool;
				}
			}
		}

		#endregion
		/// <summary>
		/// Backing store. commandTool starts null, so components added before Tool is set get a
		/// null tool.
		/// </summary>
		private readonly	Dictionary<String, IComponent> components		= new Dictionary<String, IComponent>();
		private ICommandTool								commandTool		= null;
	}

}
