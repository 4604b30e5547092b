/*
 * Gives a two-state command component a pair of services: one run when its boolean value is on,
 * another when it is off. The constructor hooks LoadRootDataConfiguration to the root XML reader,
 * so a defaultActivated attribute sets the starting value.
 * LoadBehaviourDataServiceDataConfiguration reads the two service ids. When
 * LaunchValueChangeService runs, the current value picks a launcher. That launcher checks its
 * allow flag and a non-empty id, then asks the kernel's services manager to run the service with
 * the tool's command data and the value.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Xml;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    public class CommandBooleanStateInterfaceComponentBase : CommandBooleanInterfaceComponentBase
    {
        #region Private constantes

        private const string _FunctionNameLoadRootDataConfiguration = "LoadRootDataConfiguration";
        /// <summary>
        /// Placeholders are, in order: runtime type name, function name, the rejected text, the
        /// target type and the attribute name.
        /// </summary>
        private const string _ErrorMsgCanNotConvertStringToData =
            "{0}-{1} : can not convert string \"{2}\" to value " +
            "of type \"{3}\" for data \"{4}\".";

        private const string _DefaultActivatedXmlAttributeName = "defaultActivated";
        private const string _EnterStateServiceIdXmlAttributeName = "enterStateServiceId";
        private const string _LeaveStateServiceIdXmlAttributeName = "leaveStateServiceId";

        #endregion

        #region Private members

        /// <summary>
        /// Null until configuration or a caller sets it; null or empty means no service is launched
        /// on activation.
        /// </summary>
        private string stateActivatedServiceId = null;
        private bool stateActivatedServiceLaunchAllowed = true;

        private string stateDeactivatedServiceId = null;
        private bool stateDeactivatedServiceLaunchAllowed = true;

        #endregion

        public CommandBooleanStateInterfaceComponentBase(IKernel kernel) : base(kernel)
        {
            // The root reader calls this handler back, so defaultActivated is applied when the
            // root node is read, not in the constructor.
            RootXmlReader.RootRead += new Tools.Xml.CustomNodeReader.RootReadEventHandler(LoadRootDataConfiguration);
        }

        ~CommandBooleanStateInterfaceComponentBase()
        {
            // A new delegate with the same target and method is equal to the one added, so this
            // removes the subscription made in the constructor.
            RootXmlReader.RootRead -= new Tools.Xml.CustomNodeReader.RootReadEventHandler(LoadRootDataConfiguration);
        }

        protected override void LaunchValueChangeService()
        {
            if (GetValue())
            {
                LaunchStateActivatedService();
            }
            else
            {
                LaunchStateDeactivatedService();
            }
        }

        public bool StateActivatedServiceLaunchAllowed
        {
            // Launching on activation also needs the component to be enabled; the deactivated
            // counterpart checks only its own flag.
            get { return (this.stateActivatedServiceLaunchAllowed && this.GetEnabled()); }
            set { this.stateActivatedServiceLaunchAllowed = value; }
        }

        public string StateActivatedServiceId
        {
            get { return this.stateActivatedServiceId; }
            set { this.stateActivatedServiceId = value; }
        }

        protected virtual void LaunchStateActivatedService()
        {
            if (StateActivatedServiceLaunchAllowed)
            {
                if (!String.IsNullOrEmpty(StateActivatedServiceId))
                {
                    // Passes the current value, which is true on this path, along with the tool's
                    // command data.
                    Tool.Kernel.ServicesManager.ExecuteInternalService(
                        StateActivatedServiceId, Tool.CommandData, GetValue());                
                }            
            }
        }

        public bool StateDeactivatedServiceLaunchAllowed
        {
            get { return this.stateDeactivatedServiceLaunchAllowed; }
            set { this.stateDeactivatedServiceLaunchAllowed = value; }
        }

        public string StateDeactivatedServiceId
        {
            get { return this.stateDeactivatedServiceId; }
            set { this.stateDeactivatedServiceId = value; }
        }

        protected virtual void LaunchStateDeactivatedService()
        {
            if (StateDeactivatedServiceLaunchAllowed)
            {
                if (!String.IsNullOrEmpty(StateDeactivatedServiceId))
                {
                    Tool.Kernel.ServicesManager.ExecuteInternalService(
                        StateDeactivatedServiceId, Tool.CommandData, GetValue());
                }         
            }
        }

        public virtual void LoadRootDataConfiguration(XmlReader configurationReader)
        {
            // The reader's indexer gives null for a missing attribute, so the value is left
            // untouched when defaultActivated is absent.
            String defaultActivatedStringValue =
                configurationReader[_DefaultActivatedXmlAttributeName];

            if (!String.IsNullOrEmpty(defaultActivatedStringValue))
            {
                Boolean defaultActivated = false;

                try
                {
                    // Boolean.Parse ignores case and surrounding white space, so " TRUE " parses,
                    // but "1" or "yes" throws FormatException.
                    defaultActivated = Boolean.Parse(defaultActivatedStringValue);
                }
                catch (FormatException e)
                {
                    Debug.Fail(
                        String.Format(
                            CultureInfo.InvariantCulture,
                            _ErrorMsgCanNotConvertStringToData,
                            GetType().FullName,
                            _FunctionNameLoadRootDataConfiguration,
                            defaultActivatedStringValue,
                            typeof(Boolean),
                            _DefaultActivatedXmlAttributeName));
                    
                    // With a tool, the bad text is reported as a warning and loading goes on;
                    // without one, the exception propagates to the caller.
                    if (Tool != null)
                    {
                        Tool.Kernel.ServicesManager.NotifyError(
                            ErrorLevel.Warning, e.Message);
                    }
                    else
                    {
                        throw e;
                    }
                }

                // On a parse failure that was only warned about, defaultActivated is still false,
                // so "yes" leaves the component deactivated.
                SetValue(this, defaultActivated);
            }
        }

        public override void LoadBehaviourDataServiceDataConfiguration(XmlReader configurationReader)
        {
            String enterStateServiceIdString =
                configurationReader[_EnterStateServiceIdXmlAttributeName];

            // Only a present attribute overrides the id; an empty attribute sets an empty id,
            // which the launchers then skip.
            if (enterStateServiceIdString != null)
            {
                StateActivatedServiceId = enterStateServiceIdString;
            }

            // The same local now holds the leave-state id.
            enterStateServiceIdString =
                configurationReader[_LeaveStateServiceIdXmlAttributeName];

            if (enterStateServiceIdString != null)
            {
                StateDeactivatedServiceId = enterStateServiceIdString;
            }
        }
    }
}
