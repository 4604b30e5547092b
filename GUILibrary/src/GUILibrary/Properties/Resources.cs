/*
 * Serves the texts of the file and folder dialogs from one resource manager that is created on
 * first use. Each static property asks that manager for the string whose key is written as a
 * literal equal to the property's name, so each read follows the thread's current UI culture. A
 * new text needs both a property and a matching entry in the resources.
 */
namespace GUILibrary.Properties
{
    /// <summary>
    /// Texts of the file and folder dialogs, read from GUILibrary.Properties.Resources.
    /// </summary>
    internal class Resources
    {
        /// <summary>
        /// Cached manager. It stays null until the first read of ResourceManager, and every later
        /// read reuses the same instance.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    // The base name must match the name of the embedded resources in this
                    // assembly, otherwise GetString fails with a MissingManifestResourceException.
                    resourceMan = new global::System.Resources.ResourceManager("GUILibrary.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string FILE_DIALOG_CANCEL_BUTTON
        {
            // GetString looks the key up for the current UI culture and falls back toward the
            // neutral resources; a key found nowhere gives null.
            get { return ResourceManager.GetString("FILE_DIALOG_CANCEL_BUTTON"); }
        }

        internal static string FILE_DIALOG_FILE_DOESNOT_EXIST
        {
            get { return ResourceManager.GetString("FILE_DIALOG_FILE_DOESNOT_EXIST"); }
        }

        internal static string FILE_DIALOG_FILE_EXIST_ASK_TO_REPLACE
        {
            get { return ResourceManager.GetString("FILE_DIALOG_FILE_EXIST_ASK_TO_REPLACE"); }
        }

        internal static string FILE_DIALOG_INVALID_PATH
        {
            get { return ResourceManager.GetString("FILE_DIALOG_INVALID_PATH"); }
        }

        internal static string FILE_DIALOG_INVALID_PATH_TITLE
        {
            get { return ResourceManager.GetString("FILE_DIALOG_INVALID_PATH_TITLE"); }
        }

        internal static string FILE_DIALOG_NETWORK_PATH_NOT_SUPPORTED
        {
            get { return ResourceManager.GetString("FILE_DIALOG_NETWORK_PATH_NOT_SUPPORTED"); }
        }

        internal static string FILE_DIALOG_OK_BUTTON
        {
            get { return ResourceManager.GetString("FILE_DIALOG_OK_BUTTON"); }
        }

        internal static string FILE_DIALOG_OPEN_BUTTON
        {
            get { return ResourceManager.GetString("FILE_DIALOG_OPEN_BUTTON"); }
        }

        internal static string FILE_DIALOG_OPEN_TITLE_DIALOG
        {
            get { return ResourceManager.GetString("FILE_DIALOG_OPEN_TITLE_DIALOG"); }
        }

        internal static string FILE_DIALOG_SAVE_BUTTON
        {
            get { return ResourceManager.GetString("FILE_DIALOG_SAVE_BUTTON"); }
        }

        internal static string FILE_DIALOG_SAVE_TITLE_DIALOG
        {
            get { return ResourceManager.GetString("FILE_DIALOG_SAVE_TITLE_DIALOG"); }
        }
    }
}
