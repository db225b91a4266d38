using System.Runtime.InteropServices;
using System.Text;

namespace LxInfoService.General
{
    public class IniFile
    {
        /// <summary>
        /// Used by the instance overload GetValue(section, Key).
        /// </summary>
        public string _path;   //INI File Name

        [DllImport("kernel32", EntryPoint = "GetPrivateProfileString")]
        private static extern int GetPrivateProfileString(string section,
            string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            _path = INIPath;
        }

        public string GetValue(string section, string Key)
        {
            return GetValue(_path, section, Key);
        }

        public static string GetValue(string fullfileName, string section, string Key)
        {
            // Values longer than 254 characters are truncated, because the buffer holds 255
            // characters including the terminator. A missing key or a missing file gives "".
            StringBuilder temp = new StringBuilder(255);
            GetPrivateProfileString(section, Key, "", temp, 255, fullfileName);
            return temp.ToString();
        }

    }
}
