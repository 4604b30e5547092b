/*
 * Drives a two-state switch command whose first state means the command panel is active and whose
 * second means inactive. ActivateFirstState and ActivateSecondState turn local changes into
 * RequestActivation calls on the activation manager, falling back when a request is refused.
 * CommandPanelActiveStateChangedHandler mirrors manager changes back into the switch. Three shared
 * flags stop reentry and echoed requests between these paths. A nested tool interface, held in
 * Tool.CommandData from Initialize to Release, lets other callers keep the second state disabled
 * by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;

using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic;
using DeviceView.CommandPanel.Commands.Generic.Commutator;
using DeviceView.CommandPanel.Commands.Generic.Commutator.GraphicalInterface;
using DeviceView.CommandPanel.Commands.Generic.Switch;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using DeviceView.CommandPanel.Panels.Generic;

namespace DeviceView.CommandPanel.Commands.Standard.ActivateCommandPanel
{
	public abstract class ActivateCommandPanelCommandBase : SwitchCommand, IActivateCommandPanelCommand
	{
		#region Class constants

		private const string _FunctionNameConfigurationXsdFilePath   = "ConfigurationXsdFilePath";

		private const string _ErrorMsgNoTool                           = "{0}-{1} : no ICommandTool has"
                                                                         + " been provided. Use \"Tool\""
                                                                         + " accessor to provide one.";

		/// <summary>
		/// Relative path, resolved against the tool's data folder by ConfigurationXsdFilePath.
		/// </summary>
		private const string _CommandConfigurationXsdPath    = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\CommandPanel\\Commands\\Standard\\ActivateCommandPanel\\ActivateCommandPanelCommandBaseConfigurationSchema.xsd";

		private const string _RootXmlNodeName = "ActivateCommandPanelCommandBaseConfiguration";

		#endregion

		/// <summary>
		/// Each caller identifies itself by a string id, and a disable stays in force until that
		/// same id asks to enable again.
		/// </summary>
		public interface IActivateCommandPanelToolInterface
		{
			void DisableInactiveFunction(string callerId);
			void EnableInactiveFunction (string callerId);
		}

		/// <summary>
		/// Key of the nested tool interface in Tool.CommandData; it is added in Initialize and
		/// removed in Release.
		/// </summary>
		public const string _ActivateCommandPanelToolInterfaceId = "ActivateCommandPanelToolInterface";

		private readonly ActivateCommandPanelToolInterface activateCommandPanelToolInterface = null;
		private ICommandPanelActivationManager commandPanelActivationManager = null;

		/// <summary>
		/// Filled by GetStateTitlePictures; TitlePictureGraphicalStateUpdateHandler maps any state
		/// that is not one of these keys to Visible | Enabled.
		/// </summary>
		private readonly Dictionary<SwitchCommandGraphicalState, Image> stateTitlePictures = new Dictionary<SwitchCommandGraphicalState, Image>();

		/// <summary>
		/// Set while ActivateFirstState runs: a nested ActivateFirstState call does nothing, and
		/// ActivateSecondState skips its manager request.
		/// </summary>
		private bool isActivating = false;
		/// <summary>
		/// Set while ActivateSecondState runs, with the mirror-image effect of isActivating; the
		/// manager change handler ignores notifications while either flag is set.
		/// </summary>
		private bool isDeactivating = false;
		/// <summary>
		/// True only while the manager change handler is pushing the manager's state into the
		/// switch, so the switch methods do not send that change back as a new request.
		/// </summary>
		private bool isUpdatingFromCommandPanel = false;
		/// <summary>
		/// Holds the sender only for the length of a RequestActivation call and is reset to null
		/// right after.
		/// </summary>
		private object activationSender = null;

		protected ActivateCommandPanelCommandBase(string commandId, IKernel kernel) : base(commandId, kernel)
		{
			ConfigurationRootNodeName = _RootXmlNodeName;

			activateCommandPanelToolInterface = new ActivateCommandPanelToolInterface(this);
			// Every enable change of the second-state component now passes through
			// EnableInactiveChangedValidatorHandler before it is applied.
			SecondStateCommandInterfaceComponent.EnableChangedValidator = new CommandInterfaceComponentBase.EnableChangedValidatorHandler(EnableInactiveChangedValidatorHandler);
		}

		protected bool IsUpdatingFromCommandPanel
		{
			get { return isUpdatingFromCommandPanel; }
			set { isUpdatingFromCommandPanel = value; }
		}

		/// <summary>
		/// Changes from this command or its graphical interface always pass. Any other sender
		/// counts as a caller whose id is its hash code as a string. Disabling registers that id,
		/// and enabling releases it, but the enable is refused while any other id still holds a
		/// disable.
		/// </summary>
		protected bool EnableInactiveChangedValidatorHandler(Object sender, bool enable)
		{
			bool changeIsValid = true;

			// prevent function - interface conflicts
			if ((sender != this) && (sender != GraphicalInterface))
				changeIsValid = activateCommandPanelToolInterface.ProcessInactiveFunctionRequestCheck(sender.GetHashCode().ToString(), enable);
			return changeIsValid;
		}

		protected Dictionary<SwitchCommandGraphicalState, Image> StateTitlePictures
		{
			get { return stateTitlePictures; }
		}

		/// <summary>
		/// Example: panel enabled and visible with only the first state on gives Visible | Enabled
		/// | FirstStateOn (green light). If the manager reports IsEnabled false, or the component
		/// is hidden, the result is NullState (disabled light).
		/// </summary>
		protected virtual SwitchCommandGraphicalState TitlePictureGraphicalStateUpdateHandler(Object sender, SwitchCommandGraphicalState state)
		{
			bool commandPanelIsActivated = CommandInterfaceComponent.GetEnabled();
			if (CommandPanelActivationManager != null)
				commandPanelIsActivated = commandPanelIsActivated && CommandPanelActivationManager.IsEnabled;

			bool commandIsVisible = CommandInterfaceComponent.GetVisible();

			if (!commandPanelIsActivated || !commandIsVisible)
				state = SwitchCommandGraphicalState.NullState;
            else
			{
				state = SwitchCommandGraphicalState.Visible | 
						SwitchCommandGraphicalState.Enabled;

				bool isFirstStateOn = FirstStateIsActivated();
				if (isFirstStateOn)
					state |= SwitchCommandGraphicalState.FirstStateOn;

				bool isSecondStateOn = SecondStateIsActivated();
				if (isSecondStateOn)
					state |= SwitchCommandGraphicalState.SecondStateOn;
			}

			// A combination without a picture, such as both states on, falls back to Visible |
			// Enabled (gray light).
			bool isRegistered = StateTitlePictures.ContainsKey(state);
			if (!isRegistered)
				state = SwitchCommandGraphicalState.Visible | SwitchCommandGraphicalState.Enabled;

			return state;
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

		protected override ICommandBaseGraphicalInterface CreateGraphicalInterface()
		{
			return new CommutatorCommandGraphicalInterface();
		}

		/// <summary>
		/// The manager is subscribed and the tool interface published before base.Initialize, so
		/// they are in place during base setup. Starting in the second state also asks the manager
		/// to deactivate if it reports itself active. The title picture handler is hooked last.
		/// </summary>
		public override void Initialize()
		{
			if (CommandPanelActivationManager != null)
			{
				CommandPanelActivationManager.ActivatedChanged += new CommandPanelActivatedChangeDelegate(CommandPanelActiveStateChangedHandler);
				CommandPanelActivationManager.ActivationRequestValidator = new ActivationRequestValidatorDelegate(ActivationValidatorHandler);
			}
			Tool.CommandData.Add(_ActivateCommandPanelToolInterfaceId, activateCommandPanelToolInterface);

			base.Initialize();

            CommandMode = CommandModes.Switch;
            ActivateSecondState(InternalSenderTool, true);
			SetPreviousStates();

			if (GraphicalInterface != null)
			{
				GraphicalInterface.TitlePictureAutoUpdate = true;
				GraphicalInterface.TitlePictureVisible = true;
				GraphicalInterface.TitlePictureGraphicalStateUpdateHandler = new SwitchCommandGraphicalStateUpdateHandler(TitlePictureGraphicalStateUpdateHandler);
			}
		}

		/// <summary>
		/// Removing a new delegate with the same target and method unsubscribes the one added in
		/// Initialize, because delegates compare by target and method.
		/// </summary>
		public override void Release()
		{
			base.Release ();

			if (CommandPanelActivationManager != null)
			{
				CommandPanelActivationManager.ActivationRequestValidator = null;
				CommandPanelActivationManager.ActivatedChanged -= new CommandPanelActivatedChangeDelegate(CommandPanelActiveStateChangedHandler);
			}
			Tool.CommandData.Remove(_ActivateCommandPanelToolInterfaceId);
		}

		/// <summary>
		/// Each panel lifecycle notification forces the second, inactive state; only
		/// CommandPanelIsGoingToBeHidden passes InternalSenderTool rather than this as the sender.
		/// </summary>
		public override void CommandPanelIsInitialized()
		{
			ActivateSecondState(this, true);
		}

		public override void CommandPanelIsGoingToBeReleased()
		{
			ActivateSecondState(this, true);
		}

		public override void CommandPanelIsGoingToBeDisplayed()
		{
			ActivateSecondState(this, true);
		}

		public override void CommandPanelIsGoingToBeHidden()
		{
			ActivateSecondState(InternalSenderTool, true);
		}

		/// <summary>
		/// Must run at most once per instance, because Dictionary.Add throws ArgumentException for
		/// a key already present.
		/// </summary>
		protected override IDictionary<SwitchCommandGraphicalState, Image> GetStateTitlePictures()
		{
			StateTitlePictures.Add(SwitchCommandGraphicalState.NullState,   
				new Bitmap(Properties.Resources.DisabledLight));
			StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | 
                                   SwitchCommandGraphicalState.Enabled | 
                                   SwitchCommandGraphicalState.FirstStateOn,  
				new Bitmap(Properties.Resources.GreenLight));
			StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | 
                                   SwitchCommandGraphicalState.Enabled | 
                                   SwitchCommandGraphicalState.SecondStateOn, 
				new Bitmap(Properties.Resources.OrangeLight));
			StateTitlePictures.Add(SwitchCommandGraphicalState.Visible | 
                                   SwitchCommandGraphicalState.Enabled,      
				new Bitmap(Properties.Resources.GrayLight));

			return StateTitlePictures;
		}

		/// <summary>
		/// A request goes to the manager only when activating, when not mirroring the manager, and
		/// when the manager's IsActive differs. The base method is then called with the possibly
		/// changed sender and value, even when the request was skipped.
		/// </summary>
		public override void ActivateFirstState(Object sender, bool activate)
		{
			if (!isActivating)
			{
				isActivating = true;

				if (!isDeactivating)
				{
					if (activate && !isUpdatingFromCommandPanel)
					{
						// We have to verify if activation is changing to prevent
						// the useless call to the validator.
						if (CommandPanelActivationManager != null && CommandPanelActivationManager.IsActive != activate)
						{
							// Stores sender to pass it to command panel activation manager.
							activationSender = sender;
							if (CommandPanelActivationManager != null)
							{
								// Deactivate graphical state but continue if activation failed
								if (GraphicalInterface != null)
									GraphicalInterface.ActivateSecondState(this, false);

								bool requestAccepted = CommandPanelActivationManager.RequestActivation(true);
								// Example: manager inactive and RequestActivation(true) returns
								// false, so the base receives (this, false) and the switch does
								// not turn on.
								if (!requestAccepted)
								{
									activate = false;
									sender   = this;
									UpdateInterface();
								}
							}

							// End of use of sender store.
							activationSender = null;
						}
					}
				}

				base.ActivateFirstState(sender, activate);
				// Cleared only after the base call, so changes the base call triggers cannot
				// reenter this method.
				isActivating = false;
			}
		}

		/// <summary>
		/// Mirror of ActivateFirstState: a request is sent only when activating and the manager
		/// still reports IsActive true, meaning the panel has to be deactivated.
		/// </summary>
		public override void ActivateSecondState(Object sender, bool activate)
		{
			if (!isDeactivating)
			{
				isDeactivating = true;

				if (!isActivating)
				{
					if (activate && !isUpdatingFromCommandPanel)
					{
						// We have to verify if the activation is already done to prevent
						// the useless call to the validator.
						if (CommandPanelActivationManager != null && CommandPanelActivationManager.IsActive == activate)
						{
							// Stores sender to pass it to command panel activation manager.
							activationSender = sender;
							if (CommandPanelActivationManager != null)
							{
								// Deactivate graphical state but continue if activation failed
								if (GraphicalInterface != null)
									GraphicalInterface.ActivateFirstState(this, false);

								// activate is always true at this point, so this asks the manager
								// to deactivate the panel.
								bool requestAccepted = CommandPanelActivationManager.RequestActivation(!activate);
								// Example: panel active and deactivation refused, so the base
								// receives (this, false) and the second state stays off.
								if (!requestAccepted)
								{
									activate = false;
									sender   = this;
									UpdateInterface();
								}
							}

							// End of use of sender store.
							activationSender = null;
						}
					}
				}
				base.ActivateSecondState(sender, activate);
				isDeactivating = false;
			}
		}

		/// <summary>
		/// Initialize and Release subscribe and unsubscribe whichever manager this holds at that
		/// moment, so it should be set before Initialize and left unchanged until Release.
		/// </summary>
		public ICommandPanelActivationManager CommandPanelActivationManager
		{
			get { return commandPanelActivationManager; }

			set { commandPanelActivationManager = value; }
		}

		/// <summary>
		/// Installed as the manager's activation validator; this version accepts every request, and
		/// derived classes override it to veto.
		/// </summary>
		protected virtual bool ActivationValidatorHandler(bool activate)
		{
			return true;
		}

		private void CommandPanelActiveStateChangedHandler(bool activated)
		{
			Debug.WriteLine("\\\\\\\\> ActivateCommand CommandPanelActiveStateChangedHandler : " + CommandPanelActivationManager.IsActive.ToString());
			// Ignored while either switch method runs, because those methods caused the manager
			// change themselves.
			if (!isActivating && !isDeactivating)
			{
				isUpdatingFromCommandPanel = true;
				if (CommandPanelActivationManager != null)
				{
					if (CommandPanelActivationManager.IsActive)
						ActivateFirstState(InternalSenderTool, true);
					else
						ActivateSecondState(InternalSenderTool, true);
				}
				isUpdatingFromCommandPanel = false;
			}
		}

		/// <summary>
		/// Shared by the enable validator and outside callers; disables are counted by caller id in
		/// disableInactiveFunctionOwners.
		/// </summary>
		private class ActivateCommandPanelToolInterface : IActivateCommandPanelToolInterface
		{
			readonly ActivateCommandPanelCommandBase activateCommandPanelCommand = null;
			readonly List<string> disableInactiveFunctionOwners = new List<string>();
			/// <summary>
			/// The public methods take this lock and then call ProcessInactiveFunctionRequestCheck,
			/// which takes it again; C# lock is reentrant on the same thread, so the nested lock
			/// does not block.
			/// </summary>
			readonly object lockObject = new object();

			public ActivateCommandPanelToolInterface(ActivateCommandPanelCommandBase activateCommandPanelCommand)
			{
				this.activateCommandPanelCommand = activateCommandPanelCommand;
			}

			/// <summary>
			/// A disable check always returns true, so the second state is switched off at once.
			/// </summary>
			public void DisableInactiveFunction(string callerId)
			{
				lock(lockObject)
				{
					bool changeIsValid = ProcessInactiveFunctionRequestCheck(callerId, false);
					if (changeIsValid)
						UpdateInactiveFunctionState(false);
				}
			}

			/// <summary>
			/// Example: callers A and B disable; A then enables but B still holds a disable, so
			/// nothing changes; once B enables, the list is empty and the second state is enabled
			/// again.
			/// </summary>
			public void EnableInactiveFunction(string callerId)
			{
				lock(lockObject)
				{
					bool changeIsValid = ProcessInactiveFunctionRequestCheck(callerId, true);
					if (changeIsValid)
						UpdateInactiveFunctionState(true);
				}
			}

			private void AddDisableInactiveFunctionCaller(string callerId)
			{
				if (!disableInactiveFunctionOwners.Contains(callerId))
					disableInactiveFunctionOwners.Add(callerId);
			}

			private void RemoveDisableInactiveFunctionCaller(string callerId)
			{
				if (disableInactiveFunctionOwners.Contains(callerId))
					disableInactiveFunctionOwners.Remove(callerId);
			}

			/// <summary>
			/// Checks the current value first, so SecondStateEnabled is only assigned when it
			/// actually changes.
			/// </summary>
			private void UpdateInactiveFunctionState(bool enableRequest)
			{
				if(enableRequest)
				{
					if (disableInactiveFunctionOwners.Count <= 0)
					{
						if(!activateCommandPanelCommand.SecondStateEnabled)
							activateCommandPanelCommand.SecondStateEnabled = true;
					}
				}
				else
				{
					if (activateCommandPanelCommand.SecondStateEnabled)
						activateCommandPanelCommand.SecondStateEnabled = false;
				}
			}

			/// <summary>
			/// Registers or releases the id, then refuses an enable while any id remains; disable
			/// requests are always valid.
			/// </summary>
			public bool ProcessInactiveFunctionRequestCheck(string callerId, bool enableRequest)
			{
				bool changeIsValid = true;

				lock(lockObject)
				{
					if (!enableRequest)
						AddDisableInactiveFunctionCaller(callerId);
					else
						RemoveDisableInactiveFunctionCaller(callerId);

					if (enableRequest)
						if (disableInactiveFunctionOwners.Count > 0)
							changeIsValid = false;
				}

				return changeIsValid;
			}
		}
	}
}
