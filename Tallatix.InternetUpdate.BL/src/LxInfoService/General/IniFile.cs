/*
 * Reads and writes INI keys. On Windows it calls the kernel32 profile functions, and under Mono,
 * detected once at type load, it uses managed line parsing that imitates them. An instance only
 * stores a path for the two-argument GetValue; the static members take the file path explicitly.
 */
using System;
using System.Collections.Generic;
using System.IO;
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

        [DllImport("kernel32", EntryPoint = "WritePrivateProfileString")]
        private static extern bool WritePrivateProfileStringNative(string section, string key, string val, string filePath);

        // kernel32 does not exist under Mono: the profile functions are read and written managed there.
        private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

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
            // Both paths use the same 255-character buffer, so results match in length.
            if (IsMono)
                ReadManaged(section, Key, "", temp, 255, fullfileName);
            else
                GetPrivateProfileString(section, Key, "", temp, 255, fullfileName);
            return temp.ToString();
        }

        /// <summary>
        /// Fills a char array instead of a string, copying at most retVal.Length characters. No
        /// terminator is written, so callers must use the returned count. For example, "abcdef"
        /// with size 4 returns 3 and fills "abc".
        /// </summary>
        public static uint GetPrivateProfileString(string section, string key, string def, char[] retVal, int size, string filePath)
        {
            StringBuilder temp = new StringBuilder(size);
            int count = IsMono ? ReadManaged(section, key, def, temp, size, filePath)
                               : GetPrivateProfileString(section, key, def, temp, size, filePath);
            temp.CopyTo(0, retVal, 0, Math.Min(count, retVal.Length));
            return (uint)count;
        }

        /// <summary>
        /// A null value deletes the key.
        /// </summary>
        public static bool WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            // Passing null to the native call also deletes the key.
            if (!IsMono)
                return WritePrivateProfileStringNative(section, key, val, filePath);

            // The managed path reads the whole file, edits the line list, and writes it all back.
            var lines = File.Exists(filePath) ? new List<string>(File.ReadAllLines(filePath)) : new List<string>();
            // insertAt follows the last non-empty line of the section. With "[A]", "x=1", "",
            // "[B]" and a new key in A, it stops at 2, so the key lands after x=1 and before the
            // blank line.
            int sectionLine = -1, keyLine = -1, insertAt = lines.Count;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    // The scan stops at the next header after the target section, so only the
                    // first matching section is searched.
                    if (sectionLine >= 0)
                        break;
                    if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                        sectionLine = insertAt = i + 1;
                }
                else if (sectionLine >= 0)
                {
                    if (line.Length > 0)
                        insertAt = i + 1;
                    int eq = line.IndexOf('=');
                    // Only the first matching key counts; a line starting with "=" never matches.
                    if (keyLine < 0 && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        keyLine = i;
                }
            }
            if (keyLine >= 0)
            {
                // A null value deletes only a key that exists. Otherwise nothing changes, yet the
                // file is still rewritten, and created if missing.
                if (val == null)
                    lines.RemoveAt(keyLine);
                else
                    lines[keyLine] = key + "=" + val;
            }
            else if (val != null)
            {
                // A missing section is appended at the end of the file together with its key.
                if (sectionLine < 0)
                {
                    lines.Add("[" + section + "]");
                    insertAt = lines.Count;
                }
                lines.Insert(insertAt, key + "=" + val);
            }
            File.WriteAllLines(filePath, lines.ToArray());
            // Reaching here always returns true; I/O failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// As GetPrivateProfileString: section and key case-insensitive, the first match wins,
        /// the value is trimmed and cut to size-1 characters; a missing file or key gives def.
        /// </summary>
        private static int ReadManaged(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            // A null default is treated as empty.
            string value = def ?? "";
            if (File.Exists(filePath))
            {
                bool inSection = false;
                foreach (var raw in File.ReadAllLines(filePath))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        // Reading stops at the next header once inside the section; keys before
                        // any header never match.
                        if (inSection)
                            break;
                        inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (inSection && eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        value = line.Substring(eq + 1).Trim();
                        // Surrounding double quotes are stripped, so "a b" in quotes gives a b; a
                        // lone quote character stays.
                        if (value.Length > 1 && value[0] == '"' && value[value.Length - 1] == '"')
                            value = value.Substring(1, value.Length - 2);
                        break;
                    }
                }
            }
            // Math.Max keeps a size of 0 or less from going negative, giving "". A 300-character
            // value with size 255 keeps 254 characters.
            if (value.Length > size - 1)
                value = value.Substring(0, Math.Max(0, size - 1));
            retVal.Append(value);
            // The count excludes the terminator, as the native function's return does.
            return value.Length;
        }
    }
}
