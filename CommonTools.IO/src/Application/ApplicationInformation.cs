using System;
using System.IO;

namespace CommonTools.Application
{
    /// <summary>
    /// Tells where an application's folders are: its bin folder is the program's own folder, its
    /// data sit beside it (under "data"), and its temp folder is a per vendor and application
    /// folder in the user's temp folder.
    /// </summary>
    public static class ApplicationInformation
    {
        /// <summary>
        /// Returns the folder that the key ("Bin", "Data" or "Temp") names for the application,
        /// or null for another key.
        /// </summary>
        public static string GetAppInformation(string vendorName, string appId, string key)
        {
            string binFolder = AppDomain.CurrentDomain.BaseDirectory;
            switch (key)
            {
                case "Bin":
                case "Data":
                    return binFolder;
                case "Temp":
                    string tempFolder = Path.Combine(Path.Combine(Path.GetTempPath(), vendorName), appId);
                    Directory.CreateDirectory(tempFolder);
                    return tempFolder;
                default:
                    return null;
            }
        }

        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
