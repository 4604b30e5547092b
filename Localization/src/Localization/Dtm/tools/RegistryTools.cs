/*
 * Stores and reads string settings under the per-user application registry key, one subkey per
 * section and one value per key. Missing sections or values give the default, and save errors are
 * ignored.
 */
using Microsoft.Win32;

namespace Localization.Dtm.tools
{
	class RegistryTools
	{
		public static void SaveSetting(string Section, string Key,string Setting)
		{	
			RegistryKey oKey = System.Windows.Forms.Application.UserAppDataRegistry.CreateSubKey(Section);

			if (oKey == null)
				return;
			try
			{
				oKey.SetValue(Key, Setting);
			}
			catch
			{
			}
			finally
			{
				oKey.Close();
			}

		}


		public static string GetSetting(string Section, string Key,string Default)
		{		

			if (Default == null)
				Default = "";

			RegistryKey oKey = System.Windows.Forms.Application.UserAppDataRegistry.OpenSubKey(Section);

			if (oKey != null)
			{
				object objValue = oKey.GetValue(Key, Default);
				oKey.Close();

				if (objValue != null)
				{
					// A value stored with another registry type, such as a DWORD, yields null
					// rather than the default.
					if (!(objValue is string))
						return null;

					string sValue = (string)objValue;

					return sValue;
				}
				else
					return null;

			}
			else
				return Default;

		}		
	}
}
