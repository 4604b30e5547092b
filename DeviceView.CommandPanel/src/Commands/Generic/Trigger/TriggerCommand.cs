/*
 * Base for commands whose state is a single on/off trigger, kept consistent between a private
 * flag, a registered state interface component and an optional graphical interface. Changes from
 * the component (ValueChanged) and from the graphical interface (TriggerLaunched, TriggerReleased)
 * are routed into ActivateTrigger. It updates the flag, pushes it to each party except the sender,
 * and raises TriggerStateChanged. In AutoRelease mode the trigger falls back to off right after
 * activation. When command requests are used, activation opens a request instead, and
 * OnCommandRequestStateChanged accepts, cancels or rolls it back using the saved previous state.
 * Initialize subscribes the handlers and Release removes them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Drawing;

using System.Xml;

using ArchitectureLayer.Architecture;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
	public abstract class TriggerCommand : CommandBase
	{
		public delegate void TriggerEventHandler(object sender, bool state);

		public event TriggerEventHandler TriggerStateChanged;
		public enum CommandModes { AutoRelease, UserRelease }

		#region Constants
		private const bool _TriggerActivatedDefaultState= false;
		private const string _FunctionNameActivateTrigger= "ActivateTrigger";
		private const string _FunctionNameGraphicalInterface= "GraphicalInterface";
		private const string _FunctionNameConfigurationXsdFilePath= "ConfigurationXsdFilePath";
		private const string _ParameterNameTriggerActivated= "triggerActivated";
		private const string _ParameterNameTriggerStateCommandInterfaceGetValue= "TriggerCommandInterfaceComponent.GetValue";
		protected const string _TriggerCommandConfigurationXsdPath= @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\Trigger\TriggerCommandConfigurationSchema.xsd";
		private const string _RootXmlNodeName= "TriggerCommandConfiguration";
		private const string _TriggerGenericDataXmlNodeName= "GenericData";
		private const string _TriggerBehaviourDataXmlNodeName= "BehaviourData";
		private const string _TriggerBehaviourReleaseModeXmlAttributeName= "mode";
		private const string _TriggerStateDataXmlNodeName= "TriggerStateData";
		private const string _AutoReleaseCommandModeXmlValueName= "Auto release";
		private const string _UserReleaseCommandModeXmlValueName= "User release";

		private const string _ErrorMsgBadCommandGraphicalInterfaceType= "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
		private const string _ErrorMsgValueInconsistency= "{0}-{1} : value inconsistency between \"{2}\" and \"{3}\".";
		private const string _ErrorMsgNoTool= "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
		#endregion //-- Constants

		private TriggerCommand.CommandModes commandMode= CommandModes.AutoRelease;

		/// <summary>
		/// Builds the configuration reader tree. The custom data reader gets a GenericData reader,
		/// which owns a BehaviourData reader whose RootRead event reads the release mode. The
		/// custom data reader also gets the state component's own TriggerStateData reader. The
		/// reader fields are initialized before this body runs, so they can be wired here.
		/// </summary>
		protected TriggerCommand(string commandId, IKernel kernel) : base(commandId, kernel)
		{
			triggerCommandInterfaceComponent= new TriggerCommandStateInterfaceComponentBase(_TriggerStateDataXmlNodeName, kernel);
			RegisterInterfaceComponent(TriggerCommandInterfaceComponent);

			genericDataBehaviourDataXmlReader.RootRead += new CustomNodeReader.RootReadEventHandler(ReadReleaseModeDataConfiguration);

			genericDataXmlReaderProvider= new CustomNodeReader.StaticReaderProviderFromName(genericDataXmlReader, _TriggerGenericDataXmlNodeName);
			genericDataBehaviourDataXmlReaderProvider= new CustomNodeReader.StaticReaderProviderFromName(genericDataBehaviourDataXmlReader, _TriggerBehaviourDataXmlNodeName);
			GenericDataXmlReader.RegisterChildReader(genericDataBehaviourDataXmlReaderProvider);
			CustomDataXmlReader.RegisterChildReader(genericDataXmlReaderProvider);
			CustomDataXmlReader.RegisterChildReader(TriggerCommandInterfaceComponent.RootXmlReaderProvider);
			ConfigurationRootNodeName= _RootXmlNodeName;
		}

		/// <summary>
		/// Only the reader subscription is removed here; the subscriptions made by Initialize are
		/// removed by Release.
		/// </summary>
		~TriggerCommand()
		{
			genericDataBehaviourDataXmlReader.RootRead -= new CustomNodeReader.RootReadEventHandler(ReadReleaseModeDataConfiguration);
		}

		/// <summary>
		/// Returns null when the base has no graphical interface. When it has one of another type,
		/// Debug.Assert reports it in debug builds and the as-cast still yields null, so callers
		/// null-check.
		/// </summary>
		protected virtual ITriggerCommandGraphicalInterface GraphicalInterface
		{
			get
			{
				ITriggerCommandGraphicalInterface graphicalInterface= null;

				ICommandBaseGraphicalInterface commandGraphicalInterface= base.GraphicalInterface;
				if (commandGraphicalInterface != null)
				{
					graphicalInterface= commandGraphicalInterface as ITriggerCommandGraphicalInterface;
					Debug.Assert(graphicalInterface != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, GetType().FullName, _FunctionNameGraphicalInterface, commandGraphicalInterface.GetType().FullName, typeof(ITriggerCommandGraphicalInterface).FullName));
				}
				return graphicalInterface;
			}
		}

		/// <summary>
		/// Setting the mode also pushes it to the graphical interface when one exists.
		/// </summary>
		public TriggerCommand.CommandModes CommandMode { get { return commandMode; } set { commandMode= value; if (GraphicalInterface != null) { GraphicalInterface.CommandMode= commandMode; } } }

		/// <summary>
		/// previousTriggerActivated is the rollback point used when a command request is refused;
		/// restoringPreviousCommandState lets that rollback pass ActivateTrigger's request check
		/// without opening a new request.
		/// </summary>
		private bool triggerActivated= _TriggerActivatedDefaultState;
		private bool triggerInternalEnabled= true;
		private bool restoringPreviousCommandState= false;
		private bool previousTriggerActivated= _TriggerActivatedDefaultState;

		protected void SetPreviousStates()
		{
			previousTriggerActivated= TriggerIsActivated();
		}
		private void RestorePreviousStates()
		{
			restoringPreviousCommandState= true;
			ActivateTrigger(this, previousTriggerActivated);

			restoringPreviousCommandState= false;
		}

		private readonly TriggerCommandStateInterfaceComponentBase triggerCommandInterfaceComponent;
		protected TriggerCommandStateInterfaceComponentBase TriggerCommandInterfaceComponent { get { return triggerCommandInterfaceComponent; } }

		#region Trigger management
		/// <summary>
		/// A change is accepted only when the value differs, the trigger is enabled or the caller
		/// is this command or its state component, and no request is pending, unless requests are
		/// unused or a rollback is running. Without requests, the old flag is saved first so it can
		/// be restored.
		/// </summary>
		public virtual void ActivateTrigger(object sender, bool activate)
		{
			bool triggerStateChanging= (triggerActivated != activate) &&
				(TriggerEnabled || sender == this || sender == TriggerCommandInterfaceComponent) &&
				((CommandRequestState == (int)CommandRequestStates.None || restoringPreviousCommandState) || !UseCommandRequest);
			if (triggerStateChanging)
			{
				if (!UseCommandRequest) { SetPreviousStates(); }
				triggerActivated= activate;
			}

			// Each party is updated except the one that sent the change, so a value is not echoed
			// back to its source. This also runs when the change was rejected, so the other side
			// is reset to the unchanged flag.
			if (sender != TriggerCommandInterfaceComponent) { TriggerCommandInterfaceComponent.SetValue(this, triggerActivated); }
			if (sender != GraphicalInterface)
			{
				if (GraphicalInterface != null) { UpdateTriggerActivatedInterface(this, triggerActivated); }
			}
			if (triggerStateChanging)
			{
				// Fires only on a real change, with the sender passed through
				// InternalSenderTool.GetSenderForOutside.
				if (TriggerStateChanged != null) { TriggerStateChanged(InternalSenderTool.GetSenderForOutside(sender), triggerActivated); }
			}
			// Example, AutoRelease without requests: a click sends true and the flag goes from
			// false to true. The component, the graphical interface and the event all see true.
			// The recursive call, with sender this, then sets the flag back to false and they all
			// see false.
			if (CommandMode == CommandModes.AutoRelease)
			{
				if (!UseCommandRequest)
				{
					if (triggerActivated)
					{
						ActivateTrigger(this, false);
					}
				}
			}
			// Only outside senders open a request, and never during a rollback. In AutoRelease
			// only activation opens one; in UserRelease both activation and release do. Example:
			// in UserRelease with requests, the interface sends true, the state becomes Request,
			// and the handler below disables the trigger until the request is answered.
			if (sender != this)
			{
				if (triggerStateChanging && (!restoringPreviousCommandState))
				{
					if (((triggerActivated) || (CommandMode == CommandModes.UserRelease)) && UseCommandRequest)
					{
						CommandRequestState= (int)CommandRequestStates.Request;
					}
				}
			}
		}
		public bool TriggerIsActivated() { return triggerActivated; }

		protected virtual void UpdateTriggerActivatedInterface(object sender, bool value)
		{
			if (GraphicalInterface != null)
			{
				if (sender != GraphicalInterface) { GraphicalInterface.ActivateTrigger(sender, value); }
			}
		}

		/// <summary>
		/// Ignores notifications whose sender is this command, so values it pushed itself do not
		/// re-enter ActivateTrigger through the component.
		/// </summary>
		private void TriggerActivatedChangedHandler(object sender, bool state)
		{
			if (sender != this) { ActivateTrigger(sender, state); }
		}
		#endregion //-- Trigger management

		#region Trigger display management
		protected virtual void UpdateTriggerLabelInterface(object sender, string title)
		{
			if (TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				if (GraphicalInterface != null)
				{
					if (sender != GraphicalInterface)
					{
						// A null title is shown as an empty label.
						if (title == null) { title= string.Empty; }
						GraphicalInterface.TriggerLabel= title;
					}
				}
			}
		}
		protected virtual void UpdateTriggerBackColorInterface(object sender, Color color)
		{
			if (TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				// Color.Empty means no color is set, so the interface keeps its current color
				// instead of being cleared; the fore color method does the same.
				bool update= !color.Equals(Color.Empty);
				if (update)
				{
					if (GraphicalInterface != null)
					{
						if (sender != GraphicalInterface) { GraphicalInterface.TriggerBackColor= color; }
					}
				}
			}
		}
		protected virtual void UpdateTriggerForeColorInterface(object sender, Color color)
		{
			if (TriggerCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
			{
				bool update= !color.Equals(Color.Empty);
				if (update)
				{
					if (GraphicalInterface != null)
					{
						if (sender != GraphicalInterface) { GraphicalInterface.TriggerForeColor= color; }
					}
				}
			}
		}

		/// <summary>
		/// The trigger counts as enabled only when the component is enabled and no pending request
		/// has internally disabled it; the setter changes only the component's flag.
		/// </summary>
		public bool TriggerEnabled { get { return TriggerCommandInterfaceComponent.GetEnabled() && TriggerInternalEnabled; } protected set { TriggerCommandInterfaceComponent.SetEnabled(this, value); } }
		protected bool TriggerInternalEnabled
		{
			get { return triggerInternalEnabled; }
			set
			{
				// Only a real change pushes the combined TriggerEnabled to the graphical
				// interface; setting the same value again does nothing.
				bool valueHasChanged= (TriggerInternalEnabled != value);
				if (valueHasChanged)
				{
					triggerInternalEnabled= value;
					UpdateTriggerEnabledInterface(this, TriggerEnabled);
				}
			}
		}
		protected virtual void UpdateTriggerEnabledInterface(object sender, bool enabled)
		{
			if (GraphicalInterface != null)
			{
				if (sender != GraphicalInterface) { GraphicalInterface.TriggerEnabled= enabled; }
			}
		}

		public bool TriggerStateVisible { get { return TriggerCommandInterfaceComponent.GetVisible(); } protected set { TriggerCommandInterfaceComponent.SetVisible(this, value); } }

		protected virtual void UpdateTriggerVisibleInterface(object sender, bool visible)
		{
			if (GraphicalInterface != null)
			{
				if (sender != GraphicalInterface) { GraphicalInterface.TriggerVisible= visible; }
			}
		}
		#endregion //-- Trigger display management

		/// <summary>
		/// After the base update, pushes the full trigger state to the graphical interface with
		/// this as sender, so each guarded update goes through.
		/// </summary>
		protected override void UpdateInterface()
		{
			base.UpdateInterface();
			UpdateTriggerLabelInterface(this, TriggerCommandInterfaceComponent.GetTitleValue());
			UpdateTriggerBackColorInterface(this, TriggerCommandInterfaceComponent.GetTitleBackColor());
			UpdateTriggerForeColorInterface(this, TriggerCommandInterfaceComponent.GetTitleForeColor());
			UpdateTriggerActivatedInterface(this, TriggerIsActivated());
			UpdateTriggerEnabledInterface(this, TriggerCommandInterfaceComponent.GetEnabled());
			UpdateTriggerVisibleInterface(this, TriggerCommandInterfaceComponent.GetVisible());
		}

		#region Handlers (graphical interface)
		/// <summary>
		/// Both handlers ignore the state argument: Launched always activates and Released always
		/// deactivates, and events from this command itself are dropped.
		/// </summary>
		private void TriggerLaunchedHandler(object sender, bool state) { if (sender != this) { ActivateTrigger(sender, true); } }
		private void TriggerReleasedHandler(object sender, bool state) { if (sender != this) { ActivateTrigger(sender, false); } }
		#endregion //-- Handlers (graphical interface)

		#region Serialization
		#region Input
		protected override string ConfigurationXsdFilePath
		{
			get
			{
				string xsdFilePath= null;
				// The schema path is resolved through the Tool; without one, Debug.Fail reports it
				// and null is returned.
				if (Tool != null) { xsdFilePath= Tool.GetFullAbsoluteDataPath(null, _TriggerCommandConfigurationXsdPath); }
				else { Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, GetType().FullName, _FunctionNameConfigurationXsdFilePath)); }
				return xsdFilePath;
			}
		}

		private readonly CustomNodeReader genericDataXmlReader= new CustomNodeReader(_TriggerGenericDataXmlNodeName);
		protected CustomNodeReader GenericDataXmlReader { get { return genericDataXmlReader; } }
		private readonly CustomNodeReader.StaticReaderProviderFromName genericDataXmlReaderProvider= null;
		protected CustomNodeReader.StaticReaderProviderFromName GenericDataXmlReaderProvider { get { return genericDataXmlReaderProvider; } }
		private readonly CustomNodeReader genericDataBehaviourDataXmlReader= new CustomNodeReader(_TriggerBehaviourDataXmlNodeName);
		protected CustomNodeReader GenericDataBehaviourDataXmlReader { get { return genericDataBehaviourDataXmlReader; } }
		private readonly CustomNodeReader.StaticReaderProviderFromName genericDataBehaviourDataXmlReaderProvider= null;
		protected CustomNodeReader.StaticReaderProviderFromName GenericDataBehaviourDataXmlReaderProvider { get { return genericDataBehaviourDataXmlReaderProvider; } }
		/// <summary>
		/// A missing or empty mode attribute, or a value matching neither Auto release nor User
		/// release, leaves the current mode unchanged.
		/// </summary>
		protected virtual void ReadReleaseModeDataConfiguration(XmlReader triggerDataReader)
		{
			string releaseMode= triggerDataReader[_TriggerBehaviourReleaseModeXmlAttributeName];
			if (!string.IsNullOrEmpty(releaseMode))
			{
				switch (releaseMode)
				{
				case _AutoReleaseCommandModeXmlValueName: CommandMode= CommandModes.AutoRelease; break;
				case _UserReleaseCommandModeXmlValueName: commandMode= CommandModes.UserRelease; break;
				}
			}
		}
		#endregion //-- Input
		#endregion //-- Serialization

		#region Initialization
		/// <summary>
		/// Runs after base.Initialize. It hands the current mode to the graphical interface if one
		/// exists, and takes the current trigger flag as the first rollback point.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();

			TriggerCommandInterfaceComponent.ValueChanged+= new DeviceView.CommandPanel.Commands.Generic.InterfaceComponent.CommandValueInterfaceComponentBase<bool>.ValueEventHandler(TriggerActivatedChangedHandler);

			TriggerCommandInterfaceComponent.TitleValueChanged+= new InterfaceComponent.CommandInterfaceComponentBase.TitleValueEventHandler(UpdateTriggerLabelInterface);
			TriggerCommandInterfaceComponent.TitleForeColorChanged+= new InterfaceComponent.CommandInterfaceComponentBase.ColorEventHandler(UpdateTriggerForeColorInterface);
			TriggerCommandInterfaceComponent.TitleBackColorChanged+= new InterfaceComponent.CommandInterfaceComponentBase.ColorEventHandler(UpdateTriggerBackColorInterface);

			TriggerCommandInterfaceComponent.EnabledChanged += new InterfaceComponent.CommandInterfaceComponentBase.EnabledEventHandler(UpdateTriggerEnabledInterface);
			TriggerCommandInterfaceComponent.VisibleChanged += new InterfaceComponent.CommandInterfaceComponentBase.VisibleEventHandler(UpdateTriggerVisibleInterface);

			if (GraphicalInterface != null)
			{
				GraphicalInterface.CommandMode= CommandMode;
				GraphicalInterface.TriggerLaunched+= new TriggerCommandStateEventHandler(TriggerLaunchedHandler);
				GraphicalInterface.TriggerReleased+= new TriggerCommandStateEventHandler(TriggerReleasedHandler);
			}

			SetPreviousStates();
		}

		/// <summary>
		/// Unsubscribes everything Initialize attached before calling base.Release; removal with
		/// new delegates works because delegates compare by target and method.
		/// </summary>
		public override void Release()
		{
			if (GraphicalInterface != null)
			{
				GraphicalInterface.TriggerLaunched-= new TriggerCommandStateEventHandler(TriggerLaunchedHandler);
				GraphicalInterface.TriggerReleased-= new TriggerCommandStateEventHandler(TriggerReleasedHandler);
			}

			TriggerCommandInterfaceComponent.ValueChanged-= new DeviceView.CommandPanel.Commands.Generic.InterfaceComponent.CommandValueInterfaceComponentBase<bool>.ValueEventHandler(TriggerActivatedChangedHandler);
			TriggerCommandInterfaceComponent.TitleValueChanged-= new InterfaceComponent.CommandInterfaceComponentBase.TitleValueEventHandler(UpdateTriggerLabelInterface);
			TriggerCommandInterfaceComponent.TitleForeColorChanged-= new InterfaceComponent.CommandInterfaceComponentBase.ColorEventHandler(UpdateTriggerForeColorInterface);
			TriggerCommandInterfaceComponent.TitleBackColorChanged-= new InterfaceComponent.CommandInterfaceComponentBase.ColorEventHandler(UpdateTriggerBackColorInterface);
			TriggerCommandInterfaceComponent.EnabledChanged-= new InterfaceComponent.CommandInterfaceComponentBase.EnabledEventHandler(UpdateTriggerEnabledInterface);
			TriggerCommandInterfaceComponent.VisibleChanged-= new InterfaceComponent.CommandInterfaceComponentBase.VisibleEventHandler(UpdateTriggerVisibleInterface);

			base.Release();
		}
		#endregion //-- Initialization

		/// <summary>
		/// Each panel activation resets the rollback point to the current trigger flag.
		/// </summary>
		public override void CommandPanelIsGoingToBeActivated()
		{
			base.CommandPanelIsGoingToBeActivated();

			SetPreviousStates();
		}

		#region Miscelleneous properties
		/// <summary>
		/// Reads back the base value after setting it and forwards it to the state component with
		/// this as sender, so the component's flag matches the command's.
		/// </summary>
		public override bool Enabled
		{
			set
			{
				base.Enabled = value;
				TriggerCommandInterfaceComponent.SetEnabled(this, Enabled);
			}
		}
		public override bool Visible
		{
			set
			{
				base.Visible = value;
				TriggerCommandInterfaceComponent.SetVisible(this, Visible);
			}
		}
		#endregion //-- Miscelleneous properties

		/// <summary>
		/// Request disables the trigger. Accepted makes the current flag the new rollback point and
		/// closes the request. None re-enables the trigger, releases it in AutoRelease and records
		/// the rollback point. Refused restores the saved flag and closes the request. Example: in
		/// UserRelease the trigger is off, the interface turns it on, and the request is refused,
		/// so RestorePreviousStates turns it off again.
		/// </summary>
		protected override void OnCommandRequestStateChanged(object sender, int requestState)
		{
			if (UseCommandRequest)
			{
				switch (requestState)
				{
				case (int)CommandRequestStates.Request://-- Command request activated
					TriggerInternalEnabled= false;
					break;
				case (int)CommandRequestStates.Accepted://-- Command request accepted
					SetPreviousStates();
					CommandRequestState= (int)CommandRequestStates.None;
					break;
				case (int)CommandRequestStates.None://-- Command request canceled back to 0
					TriggerInternalEnabled= true;
					if (CommandMode == CommandModes.AutoRelease)
					{
						if (triggerActivated) { ActivateTrigger(this, false); }
					}
					previousTriggerActivated= TriggerIsActivated();
					break;
				case (int)CommandRequestStates.Refused://-- Command request refused
					RestorePreviousStates();
					CommandRequestState= (int)CommandRequestStates.None;
					break;
				}
			}
		}
	}
}
