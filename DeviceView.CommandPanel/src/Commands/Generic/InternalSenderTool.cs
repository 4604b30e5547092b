/*
 * Keeps a list of internal sender objects. GetSenderForOutside swaps any of them for the one
 * outward sender given to the constructor, so outside code sees a single sender, and returns any
 * other sender unchanged.
 */
using System;
using System.Collections.Generic;

namespace DeviceView.CommandPanel.Commands.Generic
{
	public class InternalSenderTool
	{
		readonly object senderForOutside = null;
		readonly List<object> internalSenders = new List<object>();

		public InternalSenderTool(Object senderForOutside)
		{
			this.senderForOutside = senderForOutside;
		}

		public void RegisterInternalSender(Object internalSender)
		{
			// Duplicates are skipped, so one UnregisterInternalSender call fully removes a sender.
			if (!internalSenders.Contains(internalSender))
				internalSenders.Add(internalSender);
		}

		public void UnregisterInternalSender(Object internalSender)
		{
			if (internalSenders.Contains(internalSender))
				internalSenders.Remove(internalSender);
		}

		public void UnregisterInternalSender()
		{
			internalSenders.Clear();
		}

		public bool IsInternalSender(Object sender)
		{
			return internalSenders.Contains(sender);
		}

		/// <summary>
		/// Example: after RegisterInternalSender(a), GetSenderForOutside(a) returns the
		/// constructor's object and GetSenderForOutside(b) returns b.
		/// </summary>
		public object GetSenderForOutside(object sender)
		{
			object newSender = sender;
			if (internalSenders.Contains(sender))
				newSender = senderForOutside;
			return newSender;
		}
	}
}
