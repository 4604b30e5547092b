namespace Operate.HMI.Properties
{
    /// <summary>
    /// The operate panel's resources: the settings' refresh time-stamp text and the add button's image.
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
                    resourceMan = new global::System.Resources.ResourceManager("Operate.HMI.Properties.Resources", typeof(Resources).Assembly);
                }

                return resourceMan;
            }
        }

        internal static string Refresh_TimeStamp
        {
            get { return ResourceManager.GetString("Refresh_TimeStamp"); }
        }

        internal static System.Drawing.Bitmap add
        {
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("add"); }
        }
    }
}
