using System.Diagnostics;
using CommonDomain.WizardManager.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
namespace CommonDomain.WizardManager.Services
{
    /// <summary>The synchronous service for register/unregister wizards.
    /// It is shared by all Wizard Owners (the legacy or new guils).
    /// And it is shared globally.
    /// </summary>
    [DefaultServiceAttribute(true)]
    public class WizardRegistrationService : SynchronousService
    {
        /// <summary>Enumeration of services type.</summary>
        public enum WizardRegistrationServiceType
        {
            /// <summary>Default.</summary>
            None = 0,
            /// <summary>Service type to register a wizard.</summary>
            RegisterWizard = 1,
            /// <summary>Service type to unregister a wizard.</summary>
            UnregisterWizard = 2
        }
        /// <summary>The service id.</summary>
        public const string SERVICE_ID = "WizardRegistrationService";
        /// <summary>
        /// Set only by Initialize; DoExecute dereferences it for register and unregister, so
        /// Initialize must run before the first request of either kind.
        /// </summary>
        IWizardManager wizardManager;
        public WizardRegistrationService(IServiceOwner serviceOwner)
            : base(WizardRegistrationService.SERVICE_ID, serviceOwner)
        {
        }
        /// <summary>Initialize method, according to architecture.</summary>
        /// <param name="wizardManager"></param>
        public void Initialize(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
        }
        /// <summary>Synchronous request. Returns an empty array or an array containing
        /// the boolean result of the registration.</summary>
        /// <param name="arguments">Arguments depending on the service type.</param>
        /// <returns>An empty array or an array containing
        /// the boolean result of the registration.</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // The owner passed to the manager on registration is the service owner seen as an
            // architecture element; a non-element owner becomes null here.
            IArchitectureElement owner = this.owner as IArchitectureElement;
            Debug.Assert(owner != null);
            Debug.Assert(arguments.Length > 0);
            // Public service type
            WizardRegistrationServiceType aType = WizardRegistrationServiceType.None;
            // A first argument of any other type, including null or a plain int, leaves the type
            // at None and takes the failure branch.
            if (typeof(WizardRegistrationServiceType).IsInstanceOfType(arguments[0]))
            {
                aType = (WizardRegistrationServiceType)arguments[0];
            }
            switch (aType)
            {
                case WizardRegistrationServiceType.None:
                    Debug.Fail("No service type provided to service WizardRegistrationService");
                    return new object[] { };
                // Returns a one-element array holding the manager's bool, so callers read
                // result[0] only for this type.
                case WizardRegistrationServiceType.RegisterWizard:
                    {
                        Debug.Assert(arguments.Length > 1);
                        // private Wizard
                        IWizardProvider aWizardProvider = arguments[1] as IWizardProvider;
                        Debug.Assert(aWizardProvider != null);
                        // Within the Wizard Manager
                        bool success = wizardManager.RegisterWizard(owner, aWizardProvider);
                        return new object[] { success };
                    }
                // Unregistration does not pass the owner and reports nothing back, so the result
                // array is always empty.
                case WizardRegistrationServiceType.UnregisterWizard:
                    {
                        Debug.Assert(arguments.Length > 1);
                        // private Wizard
                        IWizardProvider aWizardProvider = arguments[1] as IWizardProvider;
                        Debug.Assert(aWizardProvider != null);
                        // Within the Wizard Manager
                        wizardManager.UnRegisterWizard(aWizardProvider);
                        return new object[] { };
                    }
                // Reached for an enum value outside the three declared ones, such as a cast
                // integer.
                default:
                    Debug.Fail("Unknown service type provided to service WizardRegistrationService");
                    return new object[] { };
            }
        }
    }
}
