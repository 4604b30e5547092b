/*
 * Gives typed access to the firmware dialog's embedded resources: the ResourceManager property
 * builds one manager on first use and keeps it in resourceMan, and Warning1 reads its bitmap
 * through that shared manager.
 */
namespace TeSysTUtilities.Properties
{
    /// <summary>
    /// The firmware dialog's warning image (FirResource.resx), a blank placeholder.
    /// </summary>
    internal class FirResource
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TeSysTUtilities.Properties.FirResource", typeof(FirResource).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap Warning1
        {
            // GetObject returns null when no entry is named Warning1, so callers get a null Bitmap
            // rather than an exception.
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("Warning1"); }
        }
    }
}
