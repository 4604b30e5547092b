using System;
using System.Collections.Generic;

namespace EDSParser.EDS
{
	/// <summary>
	/// This class represents a CANopen object and provides accesses to its attributes.
	/// </summary>
	internal class CANobject : AttributesOwner
    {
        private uint index;

        private uint subIndex;
        
        /// <summary>
        /// Tells whether an object has already been included in a process channel
        /// </summary>
		private List<string> includedInChannels;

		public CANobject(uint index, uint subIndex)
		{
			this.index = index;
			this.subIndex = subIndex;
			this.includedInChannels = new List<string>();
		}

		public uint Index
		{
			get { return this.index; }
		}
		
		public uint SubIndex
		{
			get { return this.subIndex; }
		}

		/// <summary>
		/// Ignores duplicate ids, so each channel is recorded once per object.
		/// </summary>
		public void AddLinkedProcessChannel(string processChannelId)
		{
			if (!includedInChannels.Contains(processChannelId))
			{
				includedInChannels.Add(processChannelId);
			}
		}

		public List<string> GetLinkedProcessChannels()
		{
			// Returns the live list, so changes made by the caller are visible here.
			return includedInChannels;
		}
	}
}
