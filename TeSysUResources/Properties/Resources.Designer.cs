namespace TeSysUResources.Properties
{
    /// <summary>
    /// The TeSysU parts' texts, read by key through ResourceManager.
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
                    resourceMan = new global::System.Resources.ResourceManager("TeSysUResources.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// The culture of the texts read through the properties; null reads them in the current UI culture.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string ASK_TESTSHUNT
        {
            get { return ResourceManager.GetString("ASK_TESTSHUNT", Culture); }
        }

        public static string ASK_TESTTHO
        {
            get { return ResourceManager.GetString("ASK_TESTTHO", Culture); }
        }

        public static string MENUID_TESTSHUNT
        {
            get { return ResourceManager.GetString("MENUID_TESTSHUNT", Culture); }
        }

        public static string MENUID_TESTTHO
        {
            get { return ResourceManager.GetString("MENUID_TESTTHO", Culture); }
        }

        public static string REPORT_COMMANDNOK
        {
            get { return ResourceManager.GetString("REPORT_COMMANDNOK", Culture); }
        }

        public static string REPORT_COMMANDOK
        {
            get { return ResourceManager.GetString("REPORT_COMMANDOK", Culture); }
        }

        public static string REPORT_STATUSDEPENDENT
        {
            get { return ResourceManager.GetString("REPORT_STATUSDEPENDENT", Culture); }
        }
    }
}
