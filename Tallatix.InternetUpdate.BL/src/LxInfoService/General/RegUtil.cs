/*
 * Reads and writes registry string values addressed by one path such as "HKCU\Software\App\Value".
 * Both methods take the text before the first slash or backslash as the root hive, accepting only
 * local machine or current user in short or long form. They then split the remainder into subkey
 * and value name with Path helpers. For a malformed path or an unknown hive, reading returns ""
 * and writing does nothing.
 */
using System;
using Microsoft.Win32;
using System.IO;

namespace LxInfoService.General
{
	/// <summary>
	/// Registry functions
	/// </summary>
	public class RegUtil
	{
		/// <summary>
		/// Reads the contents of a registry string value.
		/// </summary>
		/// <param name="keyValueName">registry entry location</param>
		/// <returns>empty string if an error occurs</returns>
		public static string GetRegString(string keyValueName)
		{
			string fullKeyValueName = keyValueName;
			RegistryKey rootKey = null;
			string result = "";

			// The first separator of either kind ends the hive name, e.g. "HKLM/Software\X\V"
			// gives "HKLM".
			int pos = fullKeyValueName.IndexOfAny(new char[] {'\\', '/'});
			if (pos == -1)
			{
				return "";
			}

			// Upper-casing makes the hive prefix case-insensitive, so "hkcu" is accepted.
			string fullKeyName = fullKeyValueName.Substring(0, pos).ToUpper();
			switch (fullKeyName)
			{
				case "HKLM":
				case "HKEY_LOCAL_MACHINE":
					rootKey = Registry.LocalMachine;
					break;
				case "HKCU":
				case "HKEY_CURRENT_USER":
					rootKey = Registry.CurrentUser;
					break;
				default:
					return "";
			}

			string localKeyValueName = fullKeyValueName.Substring(pos + 1);

			if (rootKey != null)
			{
				// The last separator divides key from value name: "Software\App\Path" opens
				// "Software\App" and reads "Path".
				string keyName = Path.GetDirectoryName(localKeyValueName);
				using (RegistryKey regKey = rootKey.OpenSubKey(keyName))
				{
					if (regKey == null) return "";
					string valueName = Path.GetFileName(localKeyValueName);
					// Non-string values, such as numbers, fail the cast and come back as "".
					result = regKey.GetValue(valueName) as string;
					if (result == null) return "";
				}
			}
			return result;
		}

		/// <summary>
		/// Writes a string value to registry.
		/// </summary>
		/// <param name="keyValueName">registry entry location</param>
		/// <param name="keyValue">string value to write</param>
		public static void SetRegString(string keyValueName, string keyValue)
		{
			string fullKeyValueName = keyValueName;
			RegistryKey rootKey = null;

			int pos = fullKeyValueName.IndexOfAny(new char[] {'\\', '/'});
			if (pos == -1)
			{
				return;
			}

			string keyName = fullKeyValueName.Substring(0, pos).ToUpper();
			switch (keyName)
			{
				case "HKLM":
				case "HKEY_LOCAL_MACHINE":
					rootKey = Registry.LocalMachine;
					break;
				case "HKCU":
				case "HKEY_CURRENT_USER":
					rootKey = Registry.CurrentUser;
					break;
				default:
					return;
			}

			string localKeyValueName = fullKeyValueName.Substring(pos + 1);

			if (rootKey != null)
			{
				string regDir = Path.GetDirectoryName(localKeyValueName);
				// CreateSubKey opens the key path, creating any missing keys along it, before the
				// value is written.
				using (RegistryKey regKey = rootKey.CreateSubKey(regDir))
				{
					string valueName = Path.GetFileName(localKeyValueName);
					regKey.SetValue(valueName, keyValue);
					regKey.Close();
				}
			}
		}
	}
}
