/*
 * Gives typed access to the control panel's embedded strings and bitmaps. Every property asks one
 * shared ResourceManager, created on first read, for its entry by name. Strings therefore follow
 * the current UI culture, and a missing entry comes back as null.
 */
namespace DeviceView.ControlPanel.Properties
{
    /// <summary>
    /// The control panel's texts and images; the images are blank placeholders.
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must be the embedded resource's full name in this assembly. If
                    // it is not, the first lookup throws MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("DeviceView.ControlPanel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string COMMAND_PANEL_TITLE_DIALOGBOX
        {
            // GetString looks the name up for the current UI culture and falls back to the neutral
            // resources.
            get { return ResourceManager.GetString("COMMAND_PANEL_TITLE_DIALOGBOX"); }
        }

        internal static string String1
        {
            get { return ResourceManager.GetString("String1"); }
        }

        internal static global::System.Drawing.Bitmap Information
        {
            // GetObject returns object, so each bitmap property casts the result. A missing entry
            // casts to null instead of failing.
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Information"); }
        }

        internal static global::System.Drawing.Bitmap GreenLight
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("GreenLight"); }
        }

        internal static global::System.Drawing.Bitmap OrangeLight
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("OrangeLight"); }
        }

        internal static global::System.Drawing.Bitmap Stop
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Stop"); }
        }

        internal static global::System.Drawing.Bitmap EnabledUpLever
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EnabledUpLever"); }
        }

        internal static global::System.Drawing.Bitmap EnabledDownLever
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("EnabledDownLever"); }
        }

        internal static global::System.Drawing.Bitmap DisabledUpLever
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DisabledUpLever"); }
        }

        internal static global::System.Drawing.Bitmap DisabledDownLever
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("DisabledDownLever"); }
        }
    }
}
