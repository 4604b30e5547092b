/*
 * Reads and writes string values under per-section subkeys of the application's per-user registry
 * key.
 */
using Microsoft.Win32;

namespace Localization.Dtm.tools
{
    class RegistryTools
    {
        /// <summary>
        /// A subkey that cannot be created, or a value that cannot be set, is ignored without
        /// notice; an opened key is closed in either case.
        /// </summary>
        public static void SaveSetting(string Section, string Key, string Setting)
        {
            RegistryKey skey = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey(Section);
            if (skey == null)
                return;
            try
            {
                skey.SetValue(Key, Setting);
            }
            catch
            {
                return;
            }
            finally
            {
                skey.Close();
            }
        }

        public static string GetSetting(string Section, string Key, string Default)
        {
            if (Default == null)
                Default = "";

            RegistryKey skey = System.Windows.Forms.Application.UserAppDataRegistry.OpenSubKey(Section);
            if (skey != null)
            {
                // A missing section returns Default and a missing value also yields Default, but a
                // stored value that is not a string returns null.
                object myObject = skey.GetValue(Key, Default);
                skey.Close();
                if (myObject != null)
                {
                    if (!(myObject is string))
                    {
                        return null;
                    }
                    return (string)myObject;
                }
                return null;
            }
            return Default;
        }
    }
}
