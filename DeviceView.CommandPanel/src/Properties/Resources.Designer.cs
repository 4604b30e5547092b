namespace DeviceView.CommandPanel.Properties {
    /// <summary>
    ///   The command panel's strings and images (Resources.resx); the images are blank placeholders.
    /// </summary>
    internal class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("DeviceView.CommandPanel.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string COMMAND_PANEL_TITLE_DIALOGBOX {
            get { return ResourceManager.GetString("COMMAND_PANEL_TITLE_DIALOGBOX", resourceCulture); }
        }

        internal static string String1 {
            get { return ResourceManager.GetString("String1", resourceCulture); }
        }

        internal static global::System.Drawing.Bitmap DisabledDownLever {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("DisabledDownLever", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap DisabledLight {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("DisabledLight", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap DisabledUpLever {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("DisabledUpLever", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap EnabledDownLever {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("EnabledDownLever", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap EnabledUpLever {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("EnabledUpLever", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap Information {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Information", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap GrayLight {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("GrayLight", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap GreenLight {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("GreenLight", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap OrangeLight {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("OrangeLight", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap Start {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Start", resourceCulture))); }
        }

        internal static global::System.Drawing.Bitmap Stop {
            get { return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Stop", resourceCulture))); }
        }
    }
}
