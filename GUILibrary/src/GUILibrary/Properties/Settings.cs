namespace GUILibrary.Properties
{
    /// <summary>
    /// User settings of the library: the folder last shown by the file and folder dialogs.
    /// </summary>
    internal sealed class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [global::System.Configuration.UserScopedSetting()]
        [global::System.Configuration.DefaultSettingValue("")]
        public string CurrentFolder
        {
            get { return (string)this["CurrentFolder"]; }
            set { this["CurrentFolder"] = value; }
        }
    }
}
