/*
 * Reports whether a file extension is registered under HKEY_CLASSES_ROOT, with a shortcut that
 * checks the ".slp" extension.
 */
using Microsoft.Win32;
using System.Windows.Forms;

namespace LocalizationTools
{
	//
	/// <summary>
	/// Description: Outil d'association
	/// </summary>     
	//
	public class AssociationTool
	{
        public static bool sisulizerExists()
        {
            return associationExists(".slp");
        }

        public static bool associationExists(string extension)
        {
            // Only the key's existence counts; its contents are not read. The key is opened
            // read-only.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension, false);
            return key != null;
        }
	}
}
