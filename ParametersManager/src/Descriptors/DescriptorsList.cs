using System.Collections.Generic;

namespace ParametersManager.Descriptors
{
	/// <summary>
	/// Descriptors kept by id, in the order they were added.
	/// </summary>
	public class DescriptorsList<T> where T : class
	{
		protected readonly object lockObject = new object();

		private readonly IdentifiableDictionary<T> descriptors = new IdentifiableDictionary<T>();

		private readonly List<T> orderedDescriptors = new List<T>();

		/// <summary>
		/// A descriptor whose id is already listed replaces the listed one.
		/// </summary>
		public void AddDescriptor(T descriptor)
		{
			lock (lockObject)
			{
				if (descriptors.ContainsKey(descriptor))
				{
					orderedDescriptors.Remove(descriptors[((Identifiable)(object)descriptor).Id]);
					descriptors.Remove(((Identifiable)(object)descriptor).Id);
				}
				descriptors.Add(descriptor);
				orderedDescriptors.Add(descriptor);
			}
		}

		/// <summary>
		/// Returns null for a null or unknown id.
		/// </summary>
		public T GetDescriptor(string descriptorId)
		{
			lock (lockObject)
			{
				T descriptor;
				if (descriptorId == null || !descriptors.TryGetValue(descriptorId, out descriptor))
				{
					descriptor = null;
				}
				return descriptor;
			}
		}

		public List<T> GetDescriptors()
		{
			lock (lockObject)
			{
				return new List<T>(orderedDescriptors);
			}
		}

		protected List<T> BuildCustomDescriptorsList(IDescriptorValidator<T> validator)
		{
			lock (lockObject)
			{
				return orderedDescriptors.FindAll(validator.IsValid);
			}
		}
	}
}
