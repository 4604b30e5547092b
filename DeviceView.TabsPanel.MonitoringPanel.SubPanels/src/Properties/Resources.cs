/*
 * Gives typed access to the monitoring board's embedded tooltip string and two bitmaps. All of
 * them are read by name through one ResourceManager that is created on first use.
 */
namespace DeviceView.TabsPanel.MonitoringPanel.SubPanels.Properties
{
    /// <summary>
    /// The monitoring board's hint text and menu images; the images are blank placeholders.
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
                    // The base name must match the embedded resource's full name, or every lookup
                    // throws.
                    resourceMan = new global::System.Resources.ResourceManager("DeviceView.TabsPanel.MonitoringPanel.SubPanels.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string TOOLTIP_TEXT
        {
            // Resolved for the current UI culture on every read, and null if the entry is missing.
            get { return ResourceManager.GetString("TOOLTIP_TEXT"); }
        }

        internal static global::System.Drawing.Bitmap AlignToGridHS
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("AlignToGridHS"); }
        }

        internal static global::System.Drawing.Bitmap delete_12x12
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("delete_12x12"); }
        }
    }
}
