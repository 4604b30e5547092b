namespace TeSysTResources.Properties
{
    /// <summary>
    /// The TeSysT parts' texts, read by key through ResourceManager.
    /// </summary>
    public class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("TeSysTResources.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static string ASK_PASSNEW1_EDS
        {
            get { return ResourceManager.GetString("ASK_PASSNEW1_EDS"); }
        }

        public static string F2_PASSNEW
        {
            get { return ResourceManager.GetString("F2_PASSNEW"); }
        }

        public static string ASK_PASSNEW2_EDS
        {
            get { return ResourceManager.GetString("ASK_PASSNEW2_EDS"); }
        }

        public static string ASK_PASSOLD_DESC
        {
            get { return ResourceManager.GetString("ASK_PASSOLD_DESC"); }
        }

        public static string F2_PASSDEL
        {
            get { return ResourceManager.GetString("F2_PASSDEL"); }
        }

        public static string ASK_PASSOLD_EDS
        {
            get { return ResourceManager.GetString("ASK_PASSOLD_EDS"); }
        }

        public static string STATUS_PASSLOC
        {
            get { return ResourceManager.GetString("STATUS_PASSLOC"); }
        }

        public static string F1_PASS
        {
            get { return ResourceManager.GetString("F1_PASS"); }
        }

        public static string ASK_PASS
        {
            get { return ResourceManager.GetString("ASK_PASS"); }
        }

        public static string F2_PASSCHG
        {
            get { return ResourceManager.GetString("F2_PASSCHG"); }
        }

        public static string F2_PASSCHG_DESC
        {
            get { return ResourceManager.GetString("F2_PASSCHG_DESC"); }
        }
    }
}
