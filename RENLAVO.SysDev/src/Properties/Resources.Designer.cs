namespace RENLAVO.SysDev.Properties
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources()
        {
        }

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("RENLAVO.SysDev.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string CONNECTION_LOST
        {
            get { return ResourceManager.GetString("CONNECTION_LOST", resourceCulture); }
        }

        internal static string Close_Window_Title
        {
            get { return ResourceManager.GetString("Close_Window_Title", resourceCulture); }
        }

        internal static string DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_MESSAGE
        {
            get { return ResourceManager.GetString("DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_MESSAGE", resourceCulture); }
        }

        internal static string DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_TITLE
        {
            get { return ResourceManager.GetString("DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_TITLE", resourceCulture); }
        }

        internal static string DTM_IS_OFFLINE
        {
            get { return ResourceManager.GetString("DTM_IS_OFFLINE", resourceCulture); }
        }

        internal static string MESSAGE_ANOTHER_DTM_IN_SYNC_MODE
        {
            get { return ResourceManager.GetString("MESSAGE_ANOTHER_DTM_IN_SYNC_MODE", resourceCulture); }
        }

        internal static string MESSAGE_IDENTIFICATION_ERROR
        {
            get { return ResourceManager.GetString("MESSAGE_IDENTIFICATION_ERROR", resourceCulture); }
        }

        internal static string MESSAGE_IDENTIFICATION_TITLE
        {
            get { return ResourceManager.GetString("MESSAGE_IDENTIFICATION_TITLE", resourceCulture); }
        }

        internal static string MESSAGE_IMPORT_ERROR
        {
            get { return ResourceManager.GetString("MESSAGE_IMPORT_ERROR", resourceCulture); }
        }

        internal static string MESSAGE_IMPORT_ERROR_TITLE
        {
            get { return ResourceManager.GetString("MESSAGE_IMPORT_ERROR_TITLE", resourceCulture); }
        }

        internal static string MESSAGE_TOPOLOGY_IS_NOT_CONSTISTENT
        {
            get { return ResourceManager.GetString("MESSAGE_TOPOLOGY_IS_NOT_CONSTISTENT", resourceCulture); }
        }

        internal static string Message_CommandActive
        {
            get { return ResourceManager.GetString("Message_CommandActive", resourceCulture); }
        }

        internal static string Message_MotorRunning
        {
            get { return ResourceManager.GetString("Message_MotorRunning", resourceCulture); }
        }

        internal static string NOT_SUPPORTED_IN_SYNCHRONIZED
        {
            get { return ResourceManager.GetString("NOT_SUPPORTED_IN_SYNCHRONIZED", resourceCulture); }
        }

        internal static string SCOPE_START_ACQUISITION_FAILED
        {
            get { return ResourceManager.GetString("SCOPE_START_ACQUISITION_FAILED", resourceCulture); }
        }

        internal static string SCOPE_STATE_NONE
        {
            get { return ResourceManager.GetString("SCOPE_STATE_NONE", resourceCulture); }
        }

        internal static string SCOPE_STATE_READY
        {
            get { return ResourceManager.GetString("SCOPE_STATE_READY", resourceCulture); }
        }

        internal static string SCOPE_STATE_READ_SETTINGS_PARAM
        {
            get { return ResourceManager.GetString("SCOPE_STATE_READ_SETTINGS_PARAM", resourceCulture); }
        }

        internal static string SCOPE_STATE_STOPPED
        {
            get { return ResourceManager.GetString("SCOPE_STATE_STOPPED", resourceCulture); }
        }

        internal static string SCOPE_STATE_TRIGGERING
        {
            get { return ResourceManager.GetString("SCOPE_STATE_TRIGGERING", resourceCulture); }
        }

        internal static string SCOPE_STATE_WAITING
        {
            get { return ResourceManager.GetString("SCOPE_STATE_WAITING", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_CONFIGURE_SCOPE", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_START", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_FORCE_TRIGGER_STOP", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_GET_SCOPE_DATA", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_START_ACQUISITION
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_START_ACQUISITION", resourceCulture); }
        }

        internal static string SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION
        {
            get { return ResourceManager.GetString("SCOPE_SYSTEM_SERVICE_STOP_ACQUISITION", resourceCulture); }
        }

        internal static string SUPPORTED_ONLY_IN_SYNCHRONIZED
        {
            get { return ResourceManager.GetString("SUPPORTED_ONLY_IN_SYNCHRONIZED", resourceCulture); }
        }
    }
}
