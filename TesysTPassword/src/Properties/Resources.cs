/*
 * Gives the password dialogs typed access to their embedded resources. A single ResourceManager,
 * made on the first read of ResourceManager and cached in resourceMan, serves every lookup,
 * including the Warning bitmap.
 */
namespace TesysTPassword.Properties
{
    /// <summary>
    /// The password dialogs' warning image (Resources.resx), a blank placeholder.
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
                    resourceMan = new global::System.Resources.ResourceManager("TesysTPassword.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Warning
        {
            // The name passed must match the resource key exactly; a missing key gives null, and
            // the cast passes that null through.
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Warning"); }
        }
    }
}
