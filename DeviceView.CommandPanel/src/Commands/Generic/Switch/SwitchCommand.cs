/*
 * Implements a two-state command whose first and second states are each held by a boolean
 * interface component and may be shown on a switch-style graphical interface. A change can come
 * from that graphical interface, from either component or from code. ActivateFirstState and
 * ActivateSecondState apply the change, adjust the other state according to CommandMode, write the
 * value back to the component and the graphical interface, and raise FirstStateChanged or
 * SecondStateChanged. When UseCommandRequest is set, an outside change makes the command request
 * pending and locks both states. An acknowledgement then keeps the new states, and an error rolls
 * them back to a saved snapshot. Configuration XML is read through nested node readers that the
 * constructor wires together. Initialize must run before any component or graphical event reaches
 * the command, and Release removes that wiring.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Xml;
using ArchitectureLayer.Architecture;
using DeviceView.CommandPanel.Commands.Generic.InterfaceComponent;
using Tools.Xml;

namespace DeviceView.CommandPanel.Commands.Generic.Switch
{
    public abstract class SwitchCommand : CommandBase
    {
        private const string _FunctionNameGraphicalInterface = "GraphicalInterface";
        private const string _FunctionNameConfigurationXsdFilePath = "ConfigurationXsdFilePath";
        private const string _ErrorMsgBadCommandGraphicalInterfaceType = "{0}-{1} : the graphical interface for this command has a bad type \"{2}\". Type \"{3}\" is expected.";
        private const string _ErrorMsgNoTool = "{0}-{1} : no ICommandTool has been provided. Use \"Tool\" accessor to provide one.";
        
        /// <summary>
        /// Sets how the two states depend on each other. Switch keeps them opposite. ThreeStates
        /// lets both be off but never both on. FourStates leaves them independent, so all four
        /// on/off pairs are possible.
        /// </summary>
        public enum CommandModes
        {
            Switch,
            ThreeStates,
            FourStates
        }

        /// <summary>
        /// Both states start deactivated, and the snapshot used for rollback starts with these same
        /// values.
        /// </summary>
        protected const bool _FirstStateActivatedDefault = false;
        protected const bool _SecondStateActivatedDefault = false;

        /// <summary>
        /// Each state has its own component with its own root XML node name. The component holds
        /// that state's value, title, colours, enabled and visible flags, and raises the events
        /// that Initialize subscribes to.
        /// </summary>
        private readonly SwitchCommandStateInterfaceComponentBase firstStateCommandInterfaceComponent;
        private readonly SwitchCommandStateInterfaceComponentBase secondStateCommandInterfaceComponent;

        private SwitchCommand.CommandModes commandMode = SwitchCommand.CommandModes.Switch;
        /// <summary>
        /// Set only while RestorePreviousStates runs. It lets the activate methods change state
        /// even though a command request is not yet back to Null, and it stops the rollback from
        /// starting a new pending request.
        /// </summary>
        private bool restoringPreviousCommandState = false;

        /// <summary>
        /// Snapshot of both states taken by SetPreviousStates, and the values that
        /// RestorePreviousStates rolls back to when a command request fails.
        /// </summary>
        private bool previousFirstStateActivated = _FirstStateActivatedDefault;
        private bool previousSecondStateActivated = _SecondStateActivatedDefault;

        private bool firstStateActivated = _FirstStateActivatedDefault;
        private bool firstStateInternalEnabled = true;
        /// <summary>
        /// Re-entrancy guard. While ActivateFirstState runs, a nested call to it (for example from
        /// ActivateSecondState in Switch mode) returns at once, so the two states cannot bounce
        /// back and forth without end.
        /// </summary>
        private bool activatingFirstState = false;

        private bool secondStateActivated = _SecondStateActivatedDefault;
        private bool secondStateInternalEnabled = true;
        private bool activatingSecondState = false;

        protected const string _SwitchCommandConfigurationXsdPath = @".\data\Schemas\DtmFmk\DeviceDomain\DeviceView\CommandPanel\Commands\Generic\Switch\SwitchCommandConfigurationSchema.xsd";
        private const string _RootXmlNodeName = "SwitchCommandConfiguration";
        private const string _SwitchGenericDataXmlNodeName = "GenericData";

        /// <summary>
        /// Reads the GenericData node; its child reader handles the BehaviourData node, where the
        /// mode attribute is read.
        /// </summary>
        private readonly CustomNodeReader genericDataXmlReader = new CustomNodeReader(_SwitchGenericDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName genericDataXmlReaderProvider = null;

        private readonly CustomNodeReader genericDataBehaviourDataXmlReader = new CustomNodeReader(_SwitchBehaviourDataXmlNodeName);
        private readonly CustomNodeReader.StaticReaderProviderFromName genericDataBehaviourDataXmlReaderProvider = null;
        private const string _SwitchBehaviourDataXmlNodeName = "BehaviourData";
        private const string _SwitchBehaviourSwitchModeXmlAttributeName = "mode";

        private const string _FirstStateDataXmlNodeName = "FirstStateData";
        private const string _SecondStateDataXmlNodeName = "SecondStateData";
        private const string _SwitchCommandModeXmlValueName = "Switch";
        private const string _3StatesCommandModeXmlValueName = "3 states";
        private const string _4StatesCommandModeXmlValueName = "4 states";
        
        /// <summary>
        /// The readers are nested so that the configuration's custom data holds GenericData (which
        /// contains BehaviourData) and the FirstStateData and SecondStateData nodes, each read by
        /// its own component. The RootRead subscription on the BehaviourData reader is what makes
        /// ReadSwitchModeDataConfiguration run when that node is reached.
        /// </summary>
        protected SwitchCommand(string commandId, IKernel kernel)
            : base(commandId, kernel)
        {
            this.firstStateCommandInterfaceComponent = new SwitchCommandStateInterfaceComponentBase(_FirstStateDataXmlNodeName, kernel);
            this.secondStateCommandInterfaceComponent = new SwitchCommandStateInterfaceComponentBase(_SecondStateDataXmlNodeName, kernel);
            
            RegisterInterfaceComponent(FirstStateCommandInterfaceComponent);
            RegisterInterfaceComponent(SecondStateCommandInterfaceComponent);

            genericDataBehaviourDataXmlReader.RootRead += this.ReadSwitchModeDataConfiguration;
            this.genericDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.genericDataXmlReader, _SwitchGenericDataXmlNodeName);
            this.genericDataBehaviourDataXmlReaderProvider = new CustomNodeReader.StaticReaderProviderFromName(this.genericDataBehaviourDataXmlReader, _SwitchBehaviourDataXmlNodeName);
            
            GenericDataXmlReader.RegisterChildReader(this.genericDataBehaviourDataXmlReaderProvider);
            CustomDataXmlReader.RegisterChildReader(this.genericDataXmlReaderProvider);
            CustomDataXmlReader.RegisterChildReader(FirstStateCommandInterfaceComponent.RootXmlReaderProvider);
            CustomDataXmlReader.RegisterChildReader(SecondStateCommandInterfaceComponent.RootXmlReaderProvider);

            ConfigurationRootNodeName = _RootXmlNodeName;
        }

        /// <summary>
        /// Detaches the mode reader's handler when the command is finalized.
        /// </summary>
        ~SwitchCommand()
        {
            this.genericDataBehaviourDataXmlReader.RootRead -= this.ReadSwitchModeDataConfiguration;
        }

        #region GraphicalInterface
        /// <summary>
        /// Returns the base graphical interface cast to the switch interface. It returns null when
        /// there is none. In a debug build an assert fires when the interface has another type, and
        /// the cast then yields null.
        /// </summary>
        protected virtual ISwitchCommandGraphicalInterface GraphicalInterface
        {
            get
            {
                ISwitchCommandGraphicalInterface graphicalInterface = null;
                ICommandBaseGraphicalInterface commandGraphicalInterface = base.GraphicalInterface;

                if (commandGraphicalInterface != null)
                {
                    graphicalInterface = (commandGraphicalInterface as ISwitchCommandGraphicalInterface);
                    Debug.Assert(graphicalInterface != null, string.Format(CultureInfo.InvariantCulture, _ErrorMsgBadCommandGraphicalInterfaceType, this.GetType().FullName, _FunctionNameGraphicalInterface, commandGraphicalInterface.GetType().FullName, typeof(ISwitchCommandGraphicalInterface).FullName));
                }
                
                return graphicalInterface;
            }
        }
        #endregion

        #region CommandMode
        public SwitchCommand.CommandModes CommandMode
        {
            get
            {
                return this.commandMode;
            }
            // Pushes the new mode to the graphical interface straight away, if there is one. When
            // there is none, Initialize passes the mode on later.
            set
            {
                this.commandMode = value;
                
                if (this.GraphicalInterface != null)
                {
                    this.GraphicalInterface.CommandMode = this.commandMode;
                }
            }
        }
        #endregion

        /// <summary>
        /// Hook for subclasses to give the graphical interface its state title pictures during
        /// Initialize. The default null supplies none.
        /// </summary>
        protected virtual IDictionary<SwitchCommandGraphicalState, Image> GetStateTitlePictures()
        {
            return null;
        }

        /// <summary>
        /// Records the current states as the point to roll back to. It is called at Initialize,
        /// when the panel is about to be activated, when a request is acknowledged, and at the
        /// start of each non-request change.
        /// </summary>
        protected void SetPreviousStates()
        {
            this.previousFirstStateActivated = this.FirstStateIsActivated();
            this.previousSecondStateActivated = this.SecondStateIsActivated();
        }

        /// <summary>
        /// The restoring flag must be set before both calls: while a request is not Null, the
        /// activate methods refuse changes unless this flag is true. It also keeps the rollback
        /// from marking a new pending request.
        /// </summary>
        private void RestorePreviousStates()
        {
            this.restoringPreviousCommandState = true;

            this.ActivateFirstState(this, this.previousFirstStateActivated);
            this.ActivateSecondState(this, this.previousSecondStateActivated);

            this.restoringPreviousCommandState = false;
        }

        #region FirstState
        #region FirstStateInterfaceComponent
        protected SwitchCommandStateInterfaceComponentBase FirstStateCommandInterfaceComponent
        {
            get
            {
                return this.firstStateCommandInterfaceComponent;
            }
        }
        #endregion

        public event SwitchCommand.StateEventHandler FirstStateChanged;
        public delegate void StateEventHandler(object sender, bool state);

        /// <summary>
        /// The sender matters throughout. Passing this or the first-state component overrides a
        /// disabled state. The graphical interface or the component that sent the change is not
        /// written back to. Only a sender other than this can start a command request.
        /// </summary>
        public virtual void ActivateFirstState(object sender, bool activate)
        {
            if (!this.activatingFirstState)
            {
                // Without command requests, the snapshot is taken before each top-level change,
                // but not when this call is nested inside ActivateSecondState, because the outer
                // call already took it.
                if ((!this.activatingSecondState) && (!UseCommandRequest))
                {
                    SetPreviousStates();
                }

                this.activatingFirstState = true;

                // A change needs three things: the value must really differ; the state must be
                // enabled, or the call must come from this command or its own component; and no
                // request may be in progress unless it is being rolled back or requests are off.
                // For example, while a request is Pending, a user click is ignored, but
                // RestorePreviousStates still passes.
                bool firstStateChanging = (this.firstStateActivated != activate) && (this.FirstStateEnabled || sender == this || sender == this.FirstStateCommandInterfaceComponent) && ((CommandRequestState == _CommandRequestStateNull || this.restoringPreviousCommandState) || (!UseCommandRequest));
                if (firstStateChanging)
                {
                    this.firstStateActivated = activate;

                    // Switch example: with first off and second on, ActivateFirstState(ui, true)
                    // sets first on and calls ActivateSecondState(this, false). That call turns
                    // second off and tries ActivateFirstState(this, true), which the guard stops.
                    if (CommandMode == SwitchCommand.CommandModes.Switch)
                    {
                        ActivateSecondState(this, !activate);
                    }
                    else if (CommandMode == SwitchCommand.CommandModes.ThreeStates)
                    {
                        if (this.firstStateActivated)
                        {
                            ActivateSecondState(this, false);
                        }
                    }
                    
                    if (sender != this.FirstStateCommandInterfaceComponent)
                    {
                        this.FirstStateCommandInterfaceComponent.SetValue(this, this.firstStateActivated);
                    }
                }

                // The graphical interface is refreshed even when the value did not change, so a
                // click that was refused is redrawn with the real state. The sender that is passed
                // on is this command, not the original sender.
                if (sender != this.GraphicalInterface)
                {
                    if (this.GraphicalInterface != null)
                    {
                        UpdateFirstStateActivatedInterface(this, this.firstStateActivated);
                    }
                }

                if (firstStateChanging)
                {
                    if (this.FirstStateChanged != null)
                    {
                        // Listeners see the sender only after it goes through
                        // InternalSenderTool.GetSenderForOutside, and they are notified only after
                        // the other state has already been adjusted.
                        this.FirstStateChanged(InternalSenderTool.GetSenderForOutside(sender), this.firstStateActivated);
                    }

                    // Only an outside change starts a request. The nested coupling call uses
                    // sender this and a rollback sets the restoring flag, so neither one does.
                    if ((sender != this) && (!this.restoringPreviousCommandState) && UseCommandRequest)
                    {
                        CommandRequestState = _CommandRequestStatePending;
                    }
                }

                this.activatingFirstState = false;
            }
        }

        public bool FirstStateIsActivated()
        {
            return this.firstStateActivated;
        }

        protected virtual void UpdateFirstStateActivatedInterface(object sender, bool value)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.ActivateFirstState(sender, value);
                }
            }
        }

        /// <summary>
        /// Runs only when the component allows title updates. A null title is shown as an empty
        /// label rather than passed on.
        /// </summary>
        protected virtual void UpdateFirstStateLabelInterface(object sender, string title)
        {
            if (this.FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                if (this.GraphicalInterface != null)
                {
                    if (sender != this.GraphicalInterface)
                    {
                        if (title == null)
                        {
                            title = string.Empty;
                        }

                        this.GraphicalInterface.FirstStateLabel = title;
                    }
                }
            }
        }

        /// <summary>
        /// Color.Empty means no colour has been set, so it is skipped and the colour on the
        /// graphical interface stays as it was.
        /// </summary>
        protected virtual void UpdateFirstStateBackColorInterface(object sender, Color color)
        {
            if (this.FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorIsNotEmpty = !color.Equals(Color.Empty);
                if (colorIsNotEmpty)
                {
                    if (this.GraphicalInterface != null)
                    {
                        if (sender != this.GraphicalInterface)
                        {
                            this.GraphicalInterface.FirstStateBackColor = color;
                        }
                    }
                }
            }
        }

        protected virtual void UpdateFirstStateForeColorInterface(object sender, Color color)
        {
            if (this.FirstStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorIsNotEmpty = !color.Equals(Color.Empty);
                if (colorIsNotEmpty)
                {
                    if (this.GraphicalInterface != null)
                    {
                        if (sender != this.GraphicalInterface)
                        {
                            this.GraphicalInterface.FirstStateForeColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A state counts as enabled only when its component is enabled and no pending command
        /// request has disabled it internally. The setter changes only the component side.
        /// </summary>
        public bool FirstStateEnabled
        {
            get
            {
                return FirstStateCommandInterfaceComponent.GetEnabled() && this.FirstStateInternalEnabled;
            }
            protected set
            {
                this.FirstStateCommandInterfaceComponent.SetEnabled(this, value);
            }
        }
        /// <summary>
        /// Cleared and set by OnCommandRequestStateChanged. The graphical interface is updated only
        /// on a real change, and it gets the combined FirstStateEnabled value, not just this flag.
        /// </summary>
        protected bool FirstStateInternalEnabled
        {
            get
            {
                return this.firstStateInternalEnabled;
            }
            set
            {
                if (FirstStateInternalEnabled != value)
                {
                    this.firstStateInternalEnabled = value;
                    UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
                }
            }
        }

        protected virtual void UpdateFirstStateEnabledInterface(object sender, bool enabled)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.FirstStateEnabled = enabled;
                }
            }
        }

        public bool FirstStateVisible
        {
            get
            {
                return FirstStateCommandInterfaceComponent.GetVisible();
            }
            protected set
            {
                this.FirstStateCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        protected virtual void UpdateFirstStateVisibleInterface(object sender, bool visible)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.FirstStateVisible = visible;
                }
            }
        }
        #endregion

        #region SecondState
        #region SecondStateInterfaceComponent
        protected SwitchCommandStateInterfaceComponentBase SecondStateCommandInterfaceComponent
        {
            get
            {
                return this.secondStateCommandInterfaceComponent;
            }
        }
        #endregion

        public event SwitchCommand.StateEventHandler SecondStateChanged;

        /// <summary>
        /// Mirrors ActivateFirstState with the roles swapped. The two guards together mean that a
        /// change started on either side runs each method at most once, and only the outermost call
        /// takes the snapshot.
        /// </summary>
        public virtual void ActivateSecondState(object sender, bool activate)
        {
            if (!this.activatingSecondState)
            {
                if ((!this.activatingFirstState) && (!UseCommandRequest))
                {
                    SetPreviousStates();
                }

                this.activatingSecondState = true;

                // Same three conditions as for the first state: the value differs, the state is
                // enabled or the call comes from this command or its own component, and no request
                // is in progress unless it is being rolled back or requests are off.
                bool secondStateChanging = (this.secondStateActivated != activate) && (this.SecondStateEnabled || sender == this || sender == this.SecondStateCommandInterfaceComponent) && ((CommandRequestState == _CommandRequestStateNull || this.restoringPreviousCommandState) || (!UseCommandRequest));
                if (secondStateChanging)
                {
                    this.secondStateActivated = activate;

                    // In Switch mode this state being on forces the first state off, and this
                    // state being off forces it on. The nested call is sent as this, so it passes
                    // even if the first state is disabled.
                    if (CommandMode == SwitchCommand.CommandModes.Switch)
                    {
                        ActivateFirstState(this, !activate);
                    }
                    else if (CommandMode == SwitchCommand.CommandModes.ThreeStates)
                    {
                        if (this.secondStateActivated)
                        {
                            ActivateFirstState(this, false);
                        }
                    }

                    if (sender != this.SecondStateCommandInterfaceComponent)
                    {
                        this.SecondStateCommandInterfaceComponent.SetValue(this, this.secondStateActivated);
                    }
                }

                // Refreshes the graphical interface unless it sent the change, so a refused click
                // is redrawn with the real state.
                if (sender != this.GraphicalInterface)
                {
                    if (this.GraphicalInterface != null)
                    {
                        UpdateSecondStateActivatedInterface(this, this.secondStateActivated);
                    }
                }

                if (secondStateChanging)
                {
                    if (this.SecondStateChanged != null)
                    {
                        this.SecondStateChanged(InternalSenderTool.GetSenderForOutside(sender), this.secondStateActivated);
                    }

                    // Marks the request pending only for outside changes, so coupling calls and
                    // rollbacks never start a new request.
                    if ((sender != this) && (!this.restoringPreviousCommandState) && UseCommandRequest)
                    {
                        CommandRequestState = _CommandRequestStatePending;
                    }
                }

                this.activatingSecondState = false;
            }
        }
        public bool SecondStateIsActivated()
        {
            return this.secondStateActivated;
        }

        protected virtual void UpdateSecondStateActivatedInterface(object sender, bool value)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.ActivateSecondState(sender, value);
                }
            }
        }

        /// <summary>
        /// A null label is replaced by an empty string before it reaches the graphical interface,
        /// and nothing is sent unless the component allows title updates.
        /// </summary>
        protected virtual void UpdateSecondStateLabelInterface(object sender, string label)
        {
            if (this.SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                if (this.GraphicalInterface != null)
                {
                    if (sender != this.GraphicalInterface)
                    {
                        if (label == null)
                        {
                            label = string.Empty;
                        }

                        this.GraphicalInterface.SecondStateLabel = label;
                    }
                }
            }
        }

        /// <summary>
        /// Skips Color.Empty so that an unset colour does not overwrite the one already shown.
        /// </summary>
        protected virtual void UpdateSecondStateBackColorInterface(object sender, Color color)
        {
            if (this.SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorIsNotEmpty = !color.Equals(Color.Empty);
                if (colorIsNotEmpty)
                {
                    if (this.GraphicalInterface != null)
                    {
                        if (sender != this.GraphicalInterface)
                        {
                            this.GraphicalInterface.SecondStateBackColor = color;
                        }
                    }
                }
            }
        }

        protected virtual void UpdateSecondStateForeColorInterface(object sender, Color color)
        {
            if (this.SecondStateCommandInterfaceComponent.TitleInterfaceUpdateAllowed)
            {
                bool colorIsNotEmpty = !color.Equals(Color.Empty);
                if (colorIsNotEmpty)
                {
                    if (this.GraphicalInterface != null)
                    {
                        if (sender != this.GraphicalInterface)
                        {
                            this.GraphicalInterface.SecondStateForeColor = color;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True only when the component is enabled and the internal request lock is off.
        /// </summary>
        public bool SecondStateEnabled
        {
            get
            {
                return SecondStateCommandInterfaceComponent.GetEnabled() && this.SecondStateInternalEnabled;
            }
            protected set
            {
                this.SecondStateCommandInterfaceComponent.SetEnabled(this, value);
            }
        }
        /// <summary>
        /// Written only by the command-request logic. A change pushes the combined
        /// SecondStateEnabled value to the graphical interface.
        /// </summary>
        protected bool SecondStateInternalEnabled
        {
            get
            {
                return this.secondStateInternalEnabled;
            }
            set
            {
                if (SecondStateInternalEnabled != value)
                {
                    this.secondStateInternalEnabled = value;
                    UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
                }
            }
        }

        protected virtual void UpdateSecondStateEnabledInterface(object sender, bool enabled)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.SecondStateEnabled = enabled;
                }
            }
        }

        public bool SecondStateVisible
        {
            get
            {
                return SecondStateCommandInterfaceComponent.GetVisible();
            }
            protected set
            {
                this.SecondStateCommandInterfaceComponent.SetVisible(this, value);
            }
        }

        protected virtual void UpdateSecondStateVisibleInterface(object sender, bool visible)
        {
            if (this.GraphicalInterface != null)
            {
                if (sender != this.GraphicalInterface)
                {
                    this.GraphicalInterface.SecondStateVisible = visible;
                }
            }
        }
        #endregion

        /// <summary>
        /// Pushes every property of both states to the graphical interface after the base refresh.
        /// Each call passes this as the sender, so none of them is skipped by the sender check.
        /// </summary>
        protected override void UpdateInterface()
        {
            base.UpdateInterface();

            UpdateFirstStateLabelInterface(this, FirstStateCommandInterfaceComponent.GetTitleValue());
            UpdateFirstStateBackColorInterface(this, FirstStateCommandInterfaceComponent.GetTitleBackColor());
            UpdateFirstStateForeColorInterface(this, FirstStateCommandInterfaceComponent.GetTitleForeColor());
            UpdateFirstStateActivatedInterface(this, FirstStateIsActivated());
            UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
            UpdateFirstStateVisibleInterface(this, FirstStateCommandInterfaceComponent.GetVisible());

            UpdateSecondStateLabelInterface(this, SecondStateCommandInterfaceComponent.GetTitleValue());
            UpdateSecondStateBackColorInterface(this, SecondStateCommandInterfaceComponent.GetTitleBackColor());
            UpdateSecondStateForeColorInterface(this, SecondStateCommandInterfaceComponent.GetTitleForeColor());
            UpdateSecondStateActivatedInterface(this, SecondStateIsActivated());
            UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
            UpdateSecondStateVisibleInterface(this, SecondStateCommandInterfaceComponent.GetVisible());
        }

        #region Event handling
        /// <summary>
        /// Shared by the component's ValueChanged and by the graphical interface's enter and leave
        /// events. The state argument gives the direction. Events sent by this command itself are
        /// ignored, so they do not start another change.
        /// </summary>
        private void FirstStateChangedHandler(object sender, bool state)
        {
            if (sender != this)
            {
                ActivateFirstState(sender, state);
            }
        }

        private void SecondStateChangedHandler(object sender, bool state)
        {
            if (sender != this)
            {
                ActivateSecondState(sender, state);
            }
        }
        #endregion

        #region Configurable
        /// <summary>
        /// Needs Tool to turn the relative schema path into an absolute one. Without it, a debug
        /// build fails an assertion and the property returns null.
        /// </summary>
        protected override string ConfigurationXsdFilePath
        {
            get
            {
                string xsdFilePath = null;

                if (Tool != null)
                {
                    xsdFilePath = Tool.GetFullAbsoluteDataPath(null, _SwitchCommandConfigurationXsdPath);
                }
                else
                {
                    Debug.Fail(string.Format(CultureInfo.InvariantCulture, _ErrorMsgNoTool, this.GetType().FullName, _FunctionNameConfigurationXsdFilePath));
                }

                return xsdFilePath;
            }
        }
        #endregion

        #region Initialize / Release
        /// <summary>
        /// The base is initialized first, so that the graphical interface is in place before
        /// CommandMode, the handlers and the title pictures are given to it. The final snapshot
        /// sets the starting point that a first failed request rolls back to.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            FirstStateCommandInterfaceComponent.ValueChanged += this.FirstStateChangedHandler;
            FirstStateCommandInterfaceComponent.TitleValueChanged += this.UpdateFirstStateLabelInterface;
            FirstStateCommandInterfaceComponent.TitleForeColorChanged += this.UpdateFirstStateForeColorInterface;
            FirstStateCommandInterfaceComponent.TitleBackColorChanged += this.UpdateFirstStateBackColorInterface;
            FirstStateCommandInterfaceComponent.EnabledChanged += this.UpdateFirstStateEnabledInterface;
            FirstStateCommandInterfaceComponent.VisibleChanged += this.UpdateFirstStateVisibleInterface;

            SecondStateCommandInterfaceComponent.ValueChanged += this.SecondStateChangedHandler;
            SecondStateCommandInterfaceComponent.TitleValueChanged += this.UpdateSecondStateLabelInterface;
            SecondStateCommandInterfaceComponent.TitleForeColorChanged += this.UpdateSecondStateForeColorInterface;
            SecondStateCommandInterfaceComponent.TitleBackColorChanged += this.UpdateSecondStateBackColorInterface;
            SecondStateCommandInterfaceComponent.EnabledChanged += this.UpdateSecondStateEnabledInterface;
            SecondStateCommandInterfaceComponent.VisibleChanged += this.UpdateSecondStateVisibleInterface;

            if (this.GraphicalInterface != null)
            {
                this.GraphicalInterface.CommandMode = this.CommandMode;
                this.GraphicalInterface.FirstStateEntered += this.FirstStateChangedHandler;
                this.GraphicalInterface.FirstStateLeft += this.FirstStateChangedHandler;
                this.GraphicalInterface.SecondStateEntered += this.SecondStateChangedHandler;
                this.GraphicalInterface.SecondStateLeft += this.SecondStateChangedHandler;
                this.GraphicalInterface.StateTitlePictures = GetStateTitlePictures();
            }

            SetPreviousStates();
        }

        /// <summary>
        /// Removes handlers in the opposite order to Initialize, with the graphical interface
        /// first, and calls the base Release last.
        /// </summary>
        public override void Release()
        {
            if (this.GraphicalInterface != null)
            {
                this.GraphicalInterface.FirstStateEntered -= this.FirstStateChangedHandler;
                this.GraphicalInterface.FirstStateLeft -= this.FirstStateChangedHandler;
                this.GraphicalInterface.SecondStateEntered -= this.SecondStateChangedHandler;
                this.GraphicalInterface.SecondStateLeft -= this.SecondStateChangedHandler;
            }

            FirstStateCommandInterfaceComponent.ValueChanged -= this.FirstStateChangedHandler;
            FirstStateCommandInterfaceComponent.TitleValueChanged -= this.UpdateFirstStateLabelInterface;
            FirstStateCommandInterfaceComponent.TitleForeColorChanged -= this.UpdateFirstStateForeColorInterface;
            FirstStateCommandInterfaceComponent.TitleBackColorChanged -= this.UpdateFirstStateBackColorInterface;
            FirstStateCommandInterfaceComponent.EnabledChanged -= this.UpdateFirstStateEnabledInterface;
            FirstStateCommandInterfaceComponent.VisibleChanged -= this.UpdateFirstStateVisibleInterface;

            SecondStateCommandInterfaceComponent.ValueChanged -= this.SecondStateChangedHandler;
            SecondStateCommandInterfaceComponent.TitleValueChanged -= this.UpdateSecondStateLabelInterface;
            SecondStateCommandInterfaceComponent.TitleForeColorChanged -= this.UpdateSecondStateForeColorInterface;
            SecondStateCommandInterfaceComponent.TitleBackColorChanged -= this.UpdateSecondStateBackColorInterface;
            SecondStateCommandInterfaceComponent.EnabledChanged -= this.UpdateSecondStateEnabledInterface;
            SecondStateCommandInterfaceComponent.VisibleChanged -= this.UpdateSecondStateVisibleInterface;

            base.Release();
        }

        /// <summary>
        /// Takes a fresh snapshot each time the panel is about to be shown, so a later rollback
        /// returns to the states seen at that moment.
        /// </summary>
        public override void CommandPanelIsGoingToBeActivated()
        {
            base.CommandPanelIsGoingToBeActivated();
            SetPreviousStates();
        }
        #endregion

        /// <summary>
        /// Passes on the value the base getter reports after the assignment, not the raw value, so
        /// both components follow what the base actually kept.
        /// </summary>
        public override bool Enabled
        {
            set
            {
                base.Enabled = value;

                FirstStateCommandInterfaceComponent.SetEnabled(this, Enabled);
                SecondStateCommandInterfaceComponent.SetEnabled(this, Enabled);
            }
        }

        public override bool Visible
        {
            set
            {
                base.Visible = value;

                this.FirstStateCommandInterfaceComponent.SetVisible(this, Visible);
                this.SecondStateCommandInterfaceComponent.SetVisible(this, Visible);
            }
        }

        /// <summary>
        /// Runs only when command requests are in use. Pending locks both states. Executed keeps
        /// the new states as the snapshot, and Error rolls back to it; both then return the request
        /// to Null, which unlocks both states. The enabled state is pushed to the graphical
        /// interface in every case.
        /// </summary>
        protected override void OnCommandRequestStateChanged(object sender, int requestState)
        {
            if (UseCommandRequest)
            {
                switch (requestState)
                {
                    case _CommandRequestStatePending:     // Waiting for reply
                        FirstStateInternalEnabled = false;
                        SecondStateInternalEnabled = false;
                        break;
                    case _CommandRequestStateExecuted:     // Acknowledgement
                        SetPreviousStates();
                        CommandRequestState = _CommandRequestStateNull;
                        break;
                    case _CommandRequestStateNull:     // Inactive
                        FirstStateInternalEnabled = true;
                        SecondStateInternalEnabled = true;
                        break;
                    case _CommandRequestStateError:    // Cancelled
                        RestorePreviousStates();
                        CommandRequestState = _CommandRequestStateNull;
                        break;
                }

                UpdateFirstStateEnabledInterface(this, FirstStateEnabled);
                UpdateSecondStateEnabledInterface(this, SecondStateEnabled);
            }
        }

        protected CustomNodeReader GenericDataXmlReader
        {
            get
            {
                return this.genericDataXmlReader;
            }
        }
        protected CustomNodeReader.StaticReaderProviderFromName GenericDataXmlReaderProvider
        {
            get
            {
                return this.genericDataXmlReaderProvider;
            }
        }
        protected CustomNodeReader GenericDataBehaviourDataXmlReader
        {
            get
            {
                return this.genericDataBehaviourDataXmlReader;
            }
        }
        protected CustomNodeReader.StaticReaderProviderFromName GenericDataBehaviourDataXmlReaderProvider
        {
            get
            {
                return this.genericDataBehaviourDataXmlReaderProvider;
            }
        }
        /// <summary>
        /// Reads the mode attribute of the BehaviourData node. An empty, missing or unrecognised
        /// value leaves CommandMode as it was.
        /// </summary>
        protected virtual void ReadSwitchModeDataConfiguration(XmlReader switchDataReader)
        {
            string mode = switchDataReader[_SwitchBehaviourSwitchModeXmlAttributeName];

            bool modeIsNotEmpty = !string.IsNullOrEmpty(mode);
            if (modeIsNotEmpty)
            {
                switch (mode)
                {
                    case _SwitchCommandModeXmlValueName:
                        CommandMode = CommandModes.Switch;
                        break;
                    case _3StatesCommandModeXmlValueName:
                        commandMode = CommandModes.ThreeStates;
                        break;
                    case _4StatesCommandModeXmlValueName:
                        CommandMode = CommandModes.FourStates;
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
