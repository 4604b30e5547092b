/*
 * Concrete activation command driven through LaunchCommand. It unpacks a sender and a bool and
 * passes them to ActivateFirstState, so true asks the manager to activate the panel and false only
 * updates the switch through the base method.
 */
using System;
using System.Diagnostics;
using System.Globalization;

using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Commutator;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel
{
	public class ActivateCommandPanelCommandDefault : ActivateCommandPanelCommandBase
	{
		#region Class constants

		private const string _FunctionNameLaunchCommand        = "LaunchCommand";

		private const string _ErrorMsgBadArgumentsCountForFunction     = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
		private const string _ErrorMsgCanNotConvertArgumentToType      = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";

		#endregion

		/// <summary>
		/// Positions in the LaunchCommand argument array; their count is also the expected array
		/// length.
		/// </summary>
		public enum LaunchCommandArgumentIds
		{
			Sender,
			ActiveState  // Activate command panel if true
		}

		/// <summary>
		/// Protected, so only derived classes can call this constructor.
		/// </summary>
		protected ActivateCommandPanelCommandDefault(string commandId, IKernel kernel) : base(commandId, kernel)
		{
		}

		#region Command interface related methodes

		public override void LaunchCommand(params Object[]  arguments)
		{
			// Checked only in debug builds; with fewer than two arguments, the array indexing
			// below throws IndexOutOfRangeException.
			Debug.Assert(arguments.Length == Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length, String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadArgumentsCountForFunction, GetType().FullName, _FunctionNameLaunchCommand, arguments.Length, Enum.GetValues(typeof(LaunchCommandArgumentIds)).Length));

			Object sender = null;
			try
			{
				sender = arguments[(int) LaunchCommandArgumentIds.Sender];
			}
			catch (InvalidCastException)
			{
				Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Sender, typeof(Object).FullName));
				throw;
			}

			bool activeState = false;
			try
			{
				// Unboxing any value that is not a bool throws InvalidCastException, which is
				// reported with Debug.Fail and then rethrown.
				activeState = (bool)arguments[(int) LaunchCommandArgumentIds.ActiveState];
			}
			catch (InvalidCastException)
			{
				Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.ActiveState, typeof(bool).FullName));
				throw;
			}

			// ActivateFirstState sends a manager request only when activeState is true.
			ActivateFirstState(sender, activeState);
		}
	
		#endregion
	}
}
