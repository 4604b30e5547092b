/*
 * Abstract command panel that tracks three safety flags (local stop, forced local, force run) and
 * two drive-command flags, each bound to a device attribute whose full path is read from optional
 * XML attributes of the panel configuration. Assigning a safety attribute subscribes to its
 * ValueChanged event and seeds the cached flag. Later changes made by others reach the flag
 * setters, which call the matching UpdateFrom method only when the value really changes. Those
 * methods notify registered IStieCommand instances, show modal warning screens, and for forced
 * local and force run disable the panel. Activation is refused while forced local or force run is
 * on.
 */
using System;
using System.Xml;
using System.Diagnostics;
using System.Globalization;
using DeviceView.CommandPanel.Panels.Generic;
using DeviceView.CommandPanel.Commands.Stie;
using DeviceView.CommandPanel.Commands.Stie.ActivateCommandPanel;
using ParametersManager.Valorizations.Attributes;

namespace DeviceView.CommandPanel.Panels.Stie
{
    public abstract class CommandPanelStieBase : CommandPanelBase
    {
        #region Constants
        /// <summary>
        /// These labels serve only as the second argument of the Debug.Assert and Debug.Fail
        /// messages below.
        /// </summary>
        private const string _FunctionNameLoadBehaviourDataSafetyDataConfiguration = "LoadBehaviourDataSafetyDataConfiguration";
        private const string _FunctionNameValidateActivationRequest = "ValidateActivationRequest";
        private const string _FunctionNameHasDriveCommand = "HasDriveCommand";
        private const string _FunctionNameHasNotDriveCommand = "HasNotDriveCommand";
        private const string _FunctionNameLocalStopAttributeValueChanged = "LocalStopAttributeValueChanged";
        private const string _FunctionNameForceRunAttributeValueChanged = "ForceRunAttributeValueChanged";
        private const string _FunctionNameForcedLocalAttributeValueChanged = "ForcedLocalAttributeValueChanged";
        private const string _FunctionNameLocalStopAttribute = "LocalStopAttribute";
        private const string _FunctionNameForceRunAttribute = "ForceRunAttribute";
        private const string _FunctionNameForcedLocalAttribute = "ForcedLocalAttribute";
          
        /// <summary>
        /// Placeholders: {0} is the runtime type's full name, {1} the function label and {2} the
        /// attribute path that GetAttribute could not resolve.
        /// </summary>
        private const string _ErrorMsgCanNotFindAttribute = "{0}-{1} : can not find the attribute \"{2}\".";
        /// <summary>
        /// Placeholders: {0} type, {1} function label, {2} expected type, {3} attribute path. With
        /// typeof(bool) the text reads like: X-HasDriveCommand : can not get a "System.Boolean"
        /// value type from the attribute "p".
        /// </summary>
        private const string _ErrorMsgCanNotGetValueTypeFromAttribute = "{0}-{1} : can not get a \"{2}\" value type from the attribute \"{3}\".";
        #endregion

        #region Constructors
        protected CommandPanelStieBase()
        {
            // Gives CommandPanelConfigurationRootNodeName the root element name used by this panel
            // family's configuration.
            CommandPanelConfigurationRootNodeName = _RootXmlNodeName;
        }
        #endregion

        #region Overriden properties & methods
        /// <summary>
        /// Schema for the panel configuration, built from the relative path constant below through
        /// CommandTool.GetFullAbsoluteDataPath with a null first argument.
        /// </summary>
        protected override String ConfigurationXsdFilePath
        {
            get
            {
                return CommandTool.GetFullAbsoluteDataPath(null, _CommandPanelConfigurationXsdPath);
            }
        }
 
        /// <summary>
        /// Extends base loading with five optional XML attributes, each holding an attribute full
        /// path. A missing or empty value leaves the matching property untouched. A path
        /// GetAttribute cannot resolve stores null and only trips Debug.Assert in debug builds.
        /// Assigning a safety attribute already reads its value and may run an UpdateFrom method
        /// during loading.
        /// </summary>
        protected override void LoadBehaviourDataSafetyDataConfiguration(XmlReader configurationReader)
        {
            // Base safety data is loaded first, then the STIE-specific attributes are read from
            // the same reader.
            base.LoadBehaviourDataSafetyDataConfiguration(configurationReader);

            String attributeFullPath = configurationReader[_BehaviourDataSafetyDataHasDriveCommandXmlAttributeName];
            // The XmlReader name indexer returns null for an absent attribute, so both absent and
            // empty values skip the block.
            bool result = (!String.IsNullOrEmpty(attributeFullPath));
            if (result)
            {
                IAttribute attribute = GetAttribute(attributeFullPath);
                HasDriveCommandAttribute = attribute;
                Debug.Assert(attribute != null,
                               String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
                                             GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, attributeFullPath));
            }

            attributeFullPath = configurationReader[_BehaviourDataSafetyDataHasNotDriveCommandXmlAttributeName];
            result = (!String.IsNullOrEmpty(attributeFullPath));
            if (result)
            {
                IAttribute attribute = GetAttribute(attributeFullPath);
                HasNotDriveCommandAttribute = attribute;
                Debug.Assert(attribute != null,
                             String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
                                            GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, attributeFullPath));
            }

            // Local stop, forced local and force run are assigned in this order, so their flags
            // are seeded and any resulting updates run in that order.
            attributeFullPath = configurationReader[_BehaviourDataSafetyDataLocalStopXmlAttributeName];
            result = (!String.IsNullOrEmpty(attributeFullPath));
            if (result)
            {
                IAttribute attribute = GetAttribute(attributeFullPath);
                LocalStopAttribute = attribute;
                Debug.Assert(attribute != null,
                             String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
                                            GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, attributeFullPath));
            }

            attributeFullPath = configurationReader[_BehaviourDataSafetyDataForcedLocalXmlAttributeName];
            result = (!String.IsNullOrEmpty(attributeFullPath));
            if (result)
            {
                IAttribute attribute = GetAttribute(attributeFullPath);
                ForcedLocalAttribute = attribute;
                Debug.Assert(attribute != null,
                             String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
                                            GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, attributeFullPath));
            }

            attributeFullPath = configurationReader[_BehaviourDataSafetyDataForceRunXmlAttributeName];
            result = (!String.IsNullOrEmpty(attributeFullPath));
            if (result)
            {
                IAttribute attribute = GetAttribute(attributeFullPath);
                ForceRunAttribute = attribute;
                Debug.Assert(attribute != null,
                             String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotFindAttribute,
                                            GetType().FullName, _FunctionNameLoadBehaviourDataSafetyDataConfiguration, attributeFullPath));
            }

        }
        #endregion Overriden properties & methods

        #region ICommanPanel Members
        /// <summary>
        /// After the base layout is built, all three safety states are replayed. This lets flags
        /// seeded during loading reach the registered commands and the panel's enabled state.
        /// </summary>
        public override void BuildLayout(String context)
        {
            base.BuildLayout(context);

            // Update commands on current safety state => update commands and some panels properties
            UpdateFromSafetyStates();
        }
        #endregion

        #region Properties

        /// <summary>
        /// Panel ids handed to CommandTool.DisplayModalDialogBox by the Display methods at the end
        /// of the class.
        /// </summary>
        protected const String _LocalStopWarningScreenPanelId = "DeviceView.CommandPanel.LocalStopWarningScreen";
        protected const String _LocalForcingWarningScreenPanelId = "DeviceView.CommandPanel.LocalForcingWarningScreen";
        protected const String _LocalRuningWarningScreenPanelId = "DeviceView.CommandPanel.LocalRuningWarningScreen";
        protected const String _CommandAlreadyActiveWarningScreenPanelId = "DeviceView.CommandPanel.CommandAlreadyActiveWarningScreen";

        /// <summary>
        /// Relative path turned into an absolute one by ConfigurationXsdFilePath.
        /// </summary>
        private const String _CommandPanelConfigurationXsdPath = ".\\data\\Schemas\\DtmFmk\\DeviceDomain\\DeviceView\\CommandPanel\\Panels\\Stie\\CommandPanelStieBaseConfigurationSchema.xsd";
        private const String _RootXmlNodeName = "CommandPanelStieBaseDescription";

        // custom configuration reader
        private const String _BehaviourDataSafetyDataHasDriveCommandXmlAttributeName = "hasDriveCommandAttributeFullPath";
        /// <summary>
        /// Names of the optional XML attributes read by LoadBehaviourDataSafetyDataConfiguration.
        /// Each holds an attribute full path.
        /// </summary>
        private const String _BehaviourDataSafetyDataHasNotDriveCommandXmlAttributeName = "hasNotDriveCommandAttributeFullPath";
        private const String _BehaviourDataSafetyDataForcedLocalXmlAttributeName = "forcedLocalAttributeFullPath";
        private const String _BehaviourDataSafetyDataForceRunXmlAttributeName = "forceRunAttributeFullPath";
        private const String _BehaviourDataSafetyDataLocalStopXmlAttributeName = "localStopAttributeFullPath";

        /// <summary>
        /// Bound device attributes stay null until the configuration names a resolvable path. The
        /// three safety ones are also null after Release, or when their value did not parse as a
        /// bool.
        /// </summary>
        private IAttribute hasDriveCommandAttribute = null;
        private IAttribute hasNotDriveCommandAttribute = null;
        private IAttribute localStopAttribute = null;
        private IAttribute forceRunAttribute = null;
        private IAttribute forcedLocalAttribute = null;
        /// <summary>
        /// Cached safety flags. Only their property setters write them, so every real change goes
        /// through an update method.
        /// </summary>
        private bool localStopIsActivated = false;
        private bool forceRunIsActivated = false;
        private bool forcedLocalIsActivated = false;
        /// <summary>
        /// True only while the safety check inside ValidateActivationRequest runs. It lets the
        /// update methods show warnings, and lets ComputeActivateCommandPanelCommandEnabled refuse
        /// activation, while the panel is not yet active.
        /// </summary>
        private bool activatedIsAsked = false;

        protected bool ActivatedIsAsked
        {
            get
            {
                return activatedIsAsked;
            }
            set
            {
                activatedIsAsked = value;
            }

        }

        /// <summary>
        /// The getter reads the attribute live each time, with no cached copy. bool.TryParse
        /// accepts True or false in any letter case, with surrounding spaces. So TRUE gives true,
        /// while 1 fails, yields false and calls Debug.Fail. Without a bound attribute the result
        /// is false.
        /// </summary>
        protected virtual bool HasDriveCommand
        {
            get
            {
                bool result = false;
                if (HasDriveCommandAttribute != null)
                {
                    if (!bool.TryParse(HasDriveCommandAttribute.AsString(), out result))
                    {
                        Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameHasDriveCommand, typeof(bool), HasDriveCommandAttribute.Path));
                    }
                }
     
                return result;
            }
            // The setter writes through ChangeFrom with this panel as sender, and is ignored when
            // no attribute is bound.
            set
            {
                if (HasDriveCommandAttribute != null)
                {
                    HasDriveCommandAttribute.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Same live parsing and fallback to false as HasDriveCommand, applied to the second
        /// drive-command attribute.
        /// </summary>
        protected virtual bool HasNotDriveCommand
        {
            get
            {
                bool result = false;
                if (HasNotDriveCommandAttribute != null)
                {
                    if (!bool.TryParse(HasNotDriveCommandAttribute.AsString(), out result))
                    {
                        Debug.Fail(String.Format(System.Globalization.CultureInfo.InvariantCulture, _ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameHasNotDriveCommand, typeof(bool), HasNotDriveCommandAttribute.Path));
                    }
                }
                return result;
            }
            set
            {
                if (HasNotDriveCommandAttribute != null)
                {
                    HasNotDriveCommandAttribute.ChangeFrom(this, value);
                }
            }
        }

        /// <summary>
        /// Starts from the base answer and can only narrow it: with forced local or force run on,
        /// activation is disabled if the panel is active or being asked to activate. Example: force
        /// run on with IsActive and ActivatedIsAsked both false keeps the base value, while the
        /// same with IsActive true gives false.
        /// </summary>
        protected override bool ComputeActivateCommandPanelCommandEnabled()
        {
            bool result = base.ComputeActivateCommandPanelCommandEnabled();
            if (ForcedLocalIsActivated || ForceRunIsActivated)
            {
                if (IsActive || ActivatedIsAsked)
                {
                    result = false;
                }
            }
            return result;
        }


        /// <summary>
        /// Only activation requests are checked here; a deactivation request goes straight to the
        /// base. Example: with only local stop on, its warning is shown but result stays true and
        /// the base decides. With force run on, its warning is shown and false is returned without
        /// asking the base.
        /// </summary>
        protected override bool ValidateActivationRequest(bool wantedActiveState)
        {
            bool result = true;

            // If we want active the command panel
            if (wantedActiveState)
            {
                // If one of the safety is activated
                if (LocalStopIsActivated || ForcedLocalIsActivated || ForceRunIsActivated)
                {
                    // Set before the resync so the update methods treat the panel as about to be
                    // active and show the warnings, then cleared once the check is done.
                    ActivatedIsAsked = true;
                    UpdateFromSafetyStates();
                    if (ForcedLocalIsActivated || ForceRunIsActivated)
                    {
                        result = false;
                    }
                    ActivatedIsAsked = false;
                }
            }

            // The base validation is consulted only when the safety check passed.
            if (result)
            {
                result = base.ValidateActivationRequest(wantedActiveState);
            }

            return result;
        }

        protected IAttribute HasDriveCommandAttribute 
        {
            get
            {
                return hasDriveCommandAttribute;
            }
            set
            {
                hasDriveCommandAttribute = value;
            }
        }

        protected IAttribute HasNotDriveCommandAttribute
        {
            get
            {
                return hasNotDriveCommandAttribute;
            }
            set
            {
                hasNotDriveCommandAttribute = value;
            }
        }

        /// <summary>
        /// The setter detaches the old attribute first, then keeps the new one only if its current
        /// value parses as a bool. Only then is the handler attached and the flag seeded, which may
        /// run UpdateFromLocalStopState. An unparsable value leaves the field null and the flag
        /// unchanged. Assigning null, as Release does, only detaches and keeps the last flag value.
        /// </summary>
        protected IAttribute LocalStopAttribute
        {
            get
            {
                return localStopAttribute;
            }
            set
            {
                if (localStopAttribute != null)
                {
                    // Removing a freshly built delegate works because delegates compare equal by
                    // target and method. This also keeps a reassigned same attribute from
                    // receiving the handler twice.
                    localStopAttribute.ValueChanged -= new IAttributeValueChangedHandler(LocalStopAttributeValueChanged);
                }

                localStopAttribute = null;
                if (value != null)
                {
                    bool result = false;
                    if (bool.TryParse(value.AsString(), out result))
                    {
                        localStopAttribute = value;
                        localStopAttribute.ValueChanged += new IAttributeValueChangedHandler(LocalStopAttributeValueChanged);
                        LocalStopIsActivated = result;
                    }
                    else
                    {
                        Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameLocalStopAttribute, typeof(bool), value.Path));
                    }
                }
            }
        }

        /// <summary>
        /// Same detach, parse and seed sequence as LocalStopAttribute. Seeding goes through
        /// ForceRunIsActivated, which skips the update when force run is on and the panel is
        /// inactive.
        /// </summary>
        protected IAttribute ForceRunAttribute
        {
            get
            {
                return forceRunAttribute;
            }
            set
            {
                if (forceRunAttribute != null)
                {
                    forceRunAttribute.ValueChanged -= new IAttributeValueChangedHandler(ForceRunAttributeValueChanged);
                }

                forceRunAttribute = null;
                if (value != null)
                {
                    bool result = false;
                    if (bool.TryParse(value.AsString(), out result))
                    {
                        forceRunAttribute = value;
                        forceRunAttribute.ValueChanged += new IAttributeValueChangedHandler(ForceRunAttributeValueChanged);
                        ForceRunIsActivated = result;
                    }
                    else
                    {
                        Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameForceRunAttribute, typeof(bool), value.Path));
                    }
                }
            }
        }

 
        /// <summary>
        /// Same detach, parse and seed sequence for forced local. Seeding goes through
        /// ForcedLocalIsActivated and its activity rule.
        /// </summary>
        private IAttribute ForcedLocalAttribute
        {
            get
            {
                return forcedLocalAttribute;
            }
            set
            {
                if (forcedLocalAttribute != null)
                {
                    forcedLocalAttribute.ValueChanged -= new IAttributeValueChangedHandler(ForcedLocalAttributeValueChanged);
                }

                forcedLocalAttribute = null;
                if (value != null)
                {
                    bool result = false;
                    if (bool.TryParse(value.AsString(), out result))
                    {
                        forcedLocalAttribute = value;
                        forcedLocalAttribute.ValueChanged += new IAttributeValueChangedHandler(ForcedLocalAttributeValueChanged);
                        ForcedLocalIsActivated = result;
                    }
                    else
                    {
                        Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameForcedLocalAttribute, typeof(bool), value.Path));
                    }
                }
            }
        }
 
        /// <summary>
        /// The safety attributes are detached with the base ones, so a released panel no longer
        /// follows them.
        /// </summary>
        public override void Release()
        {
            // Assigning null through the setters unsubscribes the handlers, so later attribute
            // changes no longer reach this panel.
            base.Release();
            LocalStopAttribute = null;
            ForceRunAttribute = null;
            ForcedLocalAttribute = null;
        }

        /// <summary>
        /// Changes whose sender is this panel are skipped. Other values are parsed and passed to
        /// LocalStopIsActivated; an unparsable value keeps the previous flag.
        /// </summary>
        private void LocalStopAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If message not send by myself
            if (sender != this)
            {
                bool result = false;
                if (bool.TryParse(attribute.AsString(), out result))
                {
                    LocalStopIsActivated = result;
                }
                else
                {
                    Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameLocalStopAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Same sender filtering and parsing as the local stop handler, feeding
        /// ForceRunIsActivated.
        /// </summary>
        private void ForceRunAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If message not send by myself
            if (sender != this)
            {
                bool result = false;
                if (bool.TryParse(attribute.AsString(), out result))
                {
                    ForceRunIsActivated = result;
                }
                else
                {
                    Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameForceRunAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Same sender filtering and parsing as the local stop handler, feeding
        /// ForcedLocalIsActivated.
        /// </summary>
        private void ForcedLocalAttributeValueChanged(object sender, IAttribute attribute)
        {
            // If message not send by myself
            if (sender != this)
            {
                bool result = false;
                if (bool.TryParse(attribute.AsString(), out result))
                {
                    ForcedLocalIsActivated = result;
                }
                else
                {
                    Debug.Fail(String.Format(_ErrorMsgCanNotGetValueTypeFromAttribute, GetType().FullName, _FunctionNameForcedLocalAttributeValueChanged, typeof(bool), attribute.Path));
                }
            }
        }

        /// <summary>
        /// Runs UpdateFromLocalStopState on every real change in either direction. Assigning the
        /// current value again does nothing.
        /// </summary>
        protected virtual bool LocalStopIsActivated
        {
            get
            {
                return localStopIsActivated;
            }
            set
            {
                if (localStopIsActivated != value)
                {
                    localStopIsActivated = value;
                    UpdateFromLocalStopState();
                }
            }
        }
        /// <summary>
        /// Turning force run on while the panel is inactive only records the flag: commands are not
        /// notified and no warning is shown. Turning it off always runs the update. Example:
        /// inactive panel, true is stored only; a later false runs the update and sets Enabled to
        /// true.
        /// </summary>
        protected virtual bool ForceRunIsActivated
        {
            get
            {
                return forceRunIsActivated;
            }
            set
            {
                if (forceRunIsActivated != value)
                {
                    forceRunIsActivated = value;
                    if (IsActive || !value)
                        UpdateFromForceRunState();
                }
            }
        }
        /// <summary>
        /// Same rule as ForceRunIsActivated: turning forced local on is propagated only while the
        /// panel is active, while turning it off always is.
        /// </summary>
        protected virtual bool ForcedLocalIsActivated
        {
            get
            {
                return forcedLocalIsActivated;
            }
            set
            {
                if (forcedLocalIsActivated != value)
                {
                    forcedLocalIsActivated = value;
                    if (IsActive || !value)
                        UpdateFromForcedLocalState();
                }
            }
        }

        /// <summary>
        /// Commands that are not IStieCommand are skipped. The warning appears only when local stop
        /// is on and the panel is active or being asked to activate. Unlike the other two states,
        /// the panel is left enabled and active.
        /// </summary>
        protected virtual void UpdateFromLocalStopState()
        {
            // Update commands
            foreach (ICommand command in RegisteredCommands.Values)
            {
                IStieCommand stieCommand = command as IStieCommand;
                if (stieCommand != null)
                    stieCommand.NotifyLocalStopState(LocalStopIsActivated);
            }

            // Update panel
            if (IsActive || ActivatedIsAsked)
            {
                // If we really want to switch to the new state
                if (LocalStopIsActivated)
                {
                    DisplayLocalStopWarningScreen();
                }
            }
        }

        /// <summary>
        /// Works in three steps: notify the commands, warn if force run is on and the panel is
        /// active or being asked, then adjust the panel when it is active or force run is off. The
        /// recompute runs before IsActive is cleared, so an active panel with force run on still
        /// sees IsActive true, disables activation, and is then made inactive and disabled. With
        /// force run off, Enabled becomes true.
        /// </summary>
        protected virtual void UpdateFromForceRunState()
        {
            // Update commands
            foreach (ICommand command in RegisteredCommands.Values)
            {
                IStieCommand stieCommand = command as IStieCommand;
                if (stieCommand != null)
                    stieCommand.NotifyForceRunState(ForceRunIsActivated);
            }

            // Update panel
            if (IsActive || ActivatedIsAsked)
            {
                if (ForceRunIsActivated)
                {
                    DisplayForceRunWarningScreen();
                }
            }
            if (IsActive || !ForceRunIsActivated)
            {
                ActivateCommandPanelCommandEnabled = ComputeActivateCommandPanelCommandEnabled();

                if (ForceRunIsActivated)
                {
                    IsActive = false;
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                }
            }
        }

        /// <summary>
        /// Unlike the force run update, this one also counts Enabled. When reached through
        /// UpdateFromSafetyStates, an enabled but inactive panel still gets the forced local
        /// warning and is then made inactive and disabled. The recompute again runs before IsActive
        /// is cleared.
        /// </summary>
        protected virtual void UpdateFromForcedLocalState()
        {
            // Update commands
            foreach (ICommand command in RegisteredCommands.Values)
            {
                IStieCommand stieCommand = command as IStieCommand;
                if (stieCommand != null)
                    stieCommand.NotifyForcedLocalState(ForcedLocalIsActivated);
            }
            if (IsActive || Enabled || ActivatedIsAsked)
            {
                // If we really want to switch to the new state
                if (ForcedLocalIsActivated)
                {
                    DisplayForcedLocalWarningScreen();
                }
            }
            if (IsActive || Enabled || !ForcedLocalIsActivated)
            {
                ActivateCommandPanelCommandEnabled = ComputeActivateCommandPanelCommandEnabled();

                if (ForcedLocalIsActivated)
                {
                    IsActive = false;
                    Enabled = false;
                }
                else
                {
                    Enabled = true;
                }
            }
        }

        /// <summary>
        /// Replays all three states whether or not they changed, local stop first. BuildLayout and
        /// ValidateActivationRequest use it to resync commands and the panel.
        /// </summary>
        protected virtual void UpdateFromSafetyStates()
        {
            UpdateFromLocalStopState();
            UpdateFromForceRunState();
            UpdateFromForcedLocalState();
        }


        /// <summary>
        /// Each Display method opens its warning screen modally through CommandTool by panel id,
        /// with a null second argument.
        /// </summary>
        protected void DisplayLocalStopWarningScreen()
        {
            // Display the panel
            CommandTool.DisplayModalDialogBox(_LocalStopWarningScreenPanelId, null);
        }

        protected void DisplayForcedLocalWarningScreen()
        {
            CommandTool.DisplayModalDialogBox(_LocalForcingWarningScreenPanelId, null);
        }

        protected void DisplayForceRunWarningScreen()
        {
            CommandTool.DisplayModalDialogBox(_LocalRuningWarningScreenPanelId, null);
        }


        /// <summary>
        /// Opens the already-active warning screen the same way as the other Display methods.
        /// </summary>
        protected void DisplayCommandAlreadyActiveWarningScreen()
        {
            CommandTool.DisplayModalDialogBox(_CommandAlreadyActiveWarningScreenPanelId, null);
        }
            
        #endregion
    }
}
