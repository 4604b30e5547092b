/*
 * A two-state switch command where the first state is Forward and the second is Reverse.
 * LaunchCommand picks the state from a string argument. Initialize sets switch mode, starts in
 * Forward and hooks the title picture handler. The title picture reflects only whether the command
 * is enabled and visible, not the current direction.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;

using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Commutator;
using DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Generic.Switch;

namespace DeviceView.CommandPanel.Commands.Standard.ForwardReverse
{
	public class ForwardReverseCommandBase : SwitchCommand
	{
		#region Class constants

		private const string _FunctionNameGraphicalInterface   = "GraphicalInterface";
		private const string _FunctionNameLaunchCommand        = "LaunchCommand";
		private const string _FunctionNameConfigurationXsdFilePath   = "ConfigurationXsdFilePath";

		private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
		private const string _ErrorMsgBadArgumentsCountForFunction     = "{0}-{1} : Bad arguments count : found {2} and should be {3}.";
		private const string _ErrorMsgCanNotConvertArgumentToType      = "{0}-{1} : can not convert argument \"{2}\" to type \"{3}\".";
		private const string _ErrorMsgNoTool                           = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
		private const string _ErrorMsgUnknownLaunchCommand             = "{0}-{1} : unknown command parameter \"{2}\" in call to \"LaunchCommand\".";


		private const string _CommandConfigurationXsdPath     = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\CommandPanel\\Commands\\Standard\\ForwardReverse\\ForwardReverseCommandBaseConfigurationSchema.xsd";

		private const string _RootXmlNodeName = "ForwardReverseCommandBaseConfiguration";

		private const string _LaunchCommandForwardCommand = "Forward";
		private const string _LaunchCommandReverseCommand = "Reverse";

		#endregion

		/// <summary>
		/// Filled by GetStateTitlePictures; the title picture handler uses these keys to decide
		/// whether a state has a picture.
		/// </summary>
		private readonly Dictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<SwitchCommandGraphicalState, Image>();

		/// <summary>
		/// Positions in the LaunchCommand argument array; their count is also the expected array
		/// length.
		/// </summary>
		public enum LaunchCommandArgumentIds
		{
			Sender,
			Command       // "Forward" or "Reverse"
		}

		protected ForwardReverseCommandBase(string commandId, IKernel kernel) : base(commandId, kernel)
		{
			ConfigurationRootNodeName = _RootXmlNodeName;
		}

		protected Dictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
		{
			get { return stateTitlePictures; }
		}

		/// <summary>
		/// Ignores the incoming state and the direction. A disabled or hidden component gives
		/// NullState (disabled light); otherwise the result is Visible | Enabled (green light).
		/// </summary>
		protected virtual SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandler(Object sender, SwitchCommandGraphicalState state)
		{
			bool commandPanelIsActivated = CommandInterfaceComponent.GetEnabled();
			bool commandIsVisible = CommandInterfaceComponent.GetVisible();

			if (!commandPanelIsActivated || !commandIsVisible)
				state = SwitchCommandGraphicalState.NullState;
			else
			{
				if (commandPanelIsActivated)
					state = SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled;
				else
					state = SwitchCommandGraphicalState.Visible;
			}

			// Any state without a picture falls back to Visible | Enabled.
			bool isRegistered = StateTitlePictures.ContainsKey(state);
			if (!isRegistered)
				state = SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled;

			return state;
		}

		/// <summary>
		/// Gives the base graphical interface typed as a switch interface. It returns null when
		/// there is none, and also returns null, after a debug assertion, when it is of another
		/// type.
		/// </summary>
		protected virtual ISwitchCommandGraphicalInterface GraphicalInterface
		{
			get
			{
				ISwitchCommandGraphicalInterface graphicalInterface = null;
				ICommandBaseGraphicalInterface _graphicalInterface = base.GraphicalInterface;
				if (_graphicalInterface != null)
				{
                    graphicalInterface = _graphicalInterface as ISwitchCommandGraphicalInterface;
					Debug.Assert(graphicalInterface != null, String.Format(CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, GetType().FullName, _FunctionNameGraphicalInterface, _graphicalInterface.GetType().FullName, typeof(ISwitchCommandGraphicalInterface).FullName));
				}

				return graphicalInterface;
			}
		}

		/// <summary>
		/// Returns null and raises a debug failure when no Tool is set.
		/// </summary>
		protected override string ConfigurationXsdFilePath
		{
			get
			{
				string commandConfigurationXsdFilePath = null;
				if (Tool != null)
				{
					commandConfigurationXsdFilePath = Tool.GetFullAbsoluteDataPath(null, _CommandConfigurationXsdPath);
				}
				else Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, GetType().FullName, _FunctionNameConfigurationXsdFilePath));
				return commandConfigurationXsdFilePath;
			}
		}

		#region Command interface related methodes

		/// <summary>
		/// The command string is matched case-insensitively. Example: "forward" calls
		/// ActivateFirstState(sender, true), and "REVERSE" calls ActivateSecondState(sender, true).
		/// Any other value, null included, only raises a debug failure and leaves the state
		/// unchanged.
		/// </summary>
		public override void LaunchCommand(params Object[]  arguments)
		{
			// Checked only in debug builds; with fewer than two arguments, the indexing below
			// throws IndexOutOfRangeException.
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

			String command = null;
			try
			{
				// A non-string argument throws InvalidCastException, which is reported with
				// Debug.Fail and rethrown; null casts to a null string.
				command = (string)arguments[(int) LaunchCommandArgumentIds.Command];
			}
			catch (InvalidCastException)
			{
				Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgCanNotConvertArgumentToType, GetType().FullName, _FunctionNameLaunchCommand, LaunchCommandArgumentIds.Command, typeof(string).FullName));
				throw;
			}

			if (String.Compare(_LaunchCommandForwardCommand, command, true) == 0)
			    ActivateFirstState(sender, true);
			else if (String.Compare(_LaunchCommandReverseCommand, command, true) == 0)
				ActivateSecondState(sender, true);
			else
				Debug.Fail(String.Format(CultureInfo.InvariantCulture, _ErrorMsgUnknownLaunchCommand, GetType().FullName, _FunctionNameLaunchCommand, command));
		}
	
		#endregion

		protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
		{
			return new CommutatorCommandGraphicalInterface();
		}

		/// <summary>
		/// The base is initialized first, so the switch mode and the initial Forward state are
		/// applied to a fully set-up command before the title picture handler is attached.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize ();

            CommandMode = CommandModes.Switch;
			ActivateFirstState(this, true);
			SetPreviousStates();

			if (GraphicalInterface != null)
			{
				GraphicalInterface.TitlePictureAutoUpdate = true;
				GraphicalInterface.TitlePictureVisible = true;
				GraphicalInterface.TitlePictureGraphicalStateUpdateHandler = new SwitchCommandGraphicalStateUpdateHandler(TitlePictureGraphicalStateUpdateHandler);
			}
		}

		/// <summary>
		/// Must run at most once per instance, because Dictionary.Add throws ArgumentException for
		/// a key already present.
		/// </summary>
		protected override IDictionary<SwitchCommandGraphicalState, Image> GetStateTitlePictures()
		{
			StateTitlePictures.Add(SwitchCommandGraphicalState.NullState, new Bitmap(Properties.Resources.DisabledLight));
			StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled, new Bitmap(Properties.Resources.GreenLight));
			StateTitlePictures.Add(SwitchCommandGraphicalState.Visible, new Bitmap(Properties.Resources.OrangeLight));

			return StateTitlePictures;
		}
	}
}
