namespace Localization.Dtm.Properties {
    /// <summary>
    ///   The tool's resources: the "Build" image of the main form.
    /// </summary>
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Localization.Dtm.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static System.Drawing.Bitmap Build {
            get {
                return ((System.Drawing.Bitmap)(ResourceManager.GetObject("Build")));
            }
        }
    }
}
