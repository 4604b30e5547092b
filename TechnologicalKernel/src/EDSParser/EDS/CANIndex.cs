using System;
using System.Collections.Generic;

namespace EDSParser.EDS
{
    /// <summary>
    /// This class is used to create indexes in the CANopen dictionnary. 
    /// These indexes have access to subindexes, to deal with them.
    /// </summary>
    internal class CANIndex : CANobject
	{
		/// <summary>
		/// Separate from the base class index but always equal to it.
		/// </summary>
		private uint index;

		private readonly SortedDictionary<uint, CANobject> subIndexes;

		/// <summary>
		/// Index
		/// </summary>
		/// <param name="index"></param>
		public CANIndex(uint index) : base(index, 0)
		{
			this.index = index;

			// List of sub-indexes
			subIndexes = new SortedDictionary<uint, CANobject>();
		}

		/// <summary>
		/// Gets the CANObject corresponding to the indexed subindex
		/// </summary>
		/// <param name="subIndex"></param>
		/// <returns></returns>
		public CANobject GetCANobject(uint subIndex)
		{
			CANobject result;
			// An index with no sub-indexes stands for itself at sub-index 0; any other missing
			// sub-index throws KeyNotFoundException.
			if (subIndex == 0 && !subIndexes.ContainsKey(subIndex))
			{
				// The index is directly represented by a subIndex
				result = this;
			}
			else
			{
				result = subIndexes[subIndex];
			}
			return result;
		}

		/// <summary>
		/// Adds a new CANobject to the subIndexes list.
		/// </summary>
		/// <param name="canObject"></param>
		public void AddCANobject(CANobject canObject)
		{
			subIndexes.Add(canObject.SubIndex, canObject);
		}

		/// <summary>
		/// Gets an enumerator on all the subindexes.
		/// </summary>
		/// <returns></returns>
		public SortedDictionary<uint, CANobject>.Enumerator GetEnumerator()
		{
			// Enumerates in ascending sub-index order, which the mapping walk relies on to skip
			// the count entry at sub-index 0.
			return subIndexes.GetEnumerator();
		}
    }
}
