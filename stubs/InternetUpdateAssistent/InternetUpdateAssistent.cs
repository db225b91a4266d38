// Stand-in for InternetUpdateAssistent, the wrapper over the maker's native LDC engine Lxiuum20.dll.
// Managed, written from its callers' contract (DownloadManager, InstallationManager, FeedManager).
//
// Registry (per product, HKLM\<regBase>\<product>; regBase e.g. Software\Tallatix\Installiert):
//   LDC       full path of the product's local catalogue (required)
//   Name      display name (default: the key name)
//   RedirURL  server folder the catalogue is fetched from
//   LocalUrl  optional server copy for network setups, "/rHKLM\Key;Value" syntax
//   Push      "1": a push catalogue, listed also when only push catalogues are asked for
//   Guid      product id; a product matches the asked product (e.g. g_lxinstalliert "<folder>;<Guid>") when its
//             key name or Guid is one of its parts (split at ; , space / \)
//   RegSubPath optional sub path (below regBase) of the key whose value "reg" names the registration INI
// Catalogue (LDC, INI): every section but [Header] with a File key is an update package:
//   File, FileURL (default RedirURL of the LDC's header + File), Name, InfoText, Size, InfoFile, DateVer,
//   Version, CheckFile: a file whose first line holds the installed version ("/rHKLM\Key\Value;file": below the
//   folder a registry value names); the package is installable while that file is missing or holds a lower
//   version than Version.
// News: GetNews reads <feed dir>\<prodId>.feed and returns the RSS that its LxFeed entries were downloaded to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Win32;

namespace Tallatix.InternetUpdate.BL
{
    public static class InternetUpdateAssistent
    {
        public static string GetLdcToDownload3(string product, bool pushOnly, string regBase)
        {
            var sb = new StringBuilder("<ldcs>");
            using (var baseKey = Registry.LocalMachine.OpenSubKey(regBase))
            {
                if (baseKey != null)
                {
                    foreach (var name in baseKey.GetSubKeyNames())
                    {
                        using (var key = baseKey.OpenSubKey(name))
                        {
                            string ldc = Value(key, "LDC");
                            if (string.IsNullOrEmpty(ldc))
                                continue;
                            string guid = Value(key, "Guid");
                            if (!string.IsNullOrEmpty(product)
                                && !product.Split(new[] { ';', ' ', ',', '/', '\\' }, StringSplitOptions.RemoveEmptyEntries).Any(t => string.Equals(t, name, StringComparison.OrdinalIgnoreCase) || string.Equals(t, guid, StringComparison.OrdinalIgnoreCase)))
                                continue;
                            if (pushOnly && Value(key, "Push") != "1")
                                continue;
                            sb.Append("<ldc>");
                            Element(sb, "LDCFilename", ldc);
                            Element(sb, "Name", Value(key, "Name", name));
                            Element(sb, "RedirURL", Value(key, "RedirURL"));
                            Element(sb, "LocalUrl", Value(key, "LocalUrl"));
                            string regSubPath = Value(key, "RegSubPath");
                            if (!string.IsNullOrEmpty(regSubPath))
                                Element(sb, "regSubPath", regSubPath);
                            sb.Append("</ldc>");
                        }
                    }
                }
            }
            return sb.Append("</ldcs>").ToString();
        }

        /// <summary>
        /// Lists the packages of the catalogue ldc; backupLdc, the previous catalogue, is read when
        /// ldc is missing. bAll lists every package, else only the installable ones; bLocal and
        /// checkAssi take no further part here.
        /// </summary>
        public static string GetUpdates(string backupLdc, string ldc, bool bAll, bool bLocal, bool checkAssi)
        {
            string file = File.Exists(ldc) ? ldc : backupLdc;
            var ini = Ini.Read(file);
            var sb = new StringBuilder("<Updates>");
            Dictionary<string, string> header;
            ini.TryGetValue("Header", out header);
            foreach (var section in ini)
            {
                string fileName = Get(section.Value, "File");
                if (string.Equals(section.Key, "Header", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(fileName))
                    continue;
                if (!bAll && !IsInstallable(section.Value))
                    continue;
                string url = Get(section.Value, "FileURL");
                if (string.IsNullOrEmpty(url))
                    url = Get(header, "RedirURL").TrimEnd('/') + "/" + fileName;
                sb.Append("<Update>");
                Element(sb, "Section", section.Key);
                Element(sb, "FileURL", url);
                Element(sb, "File", fileName);
                Element(sb, "Name", Get(section.Value, "Name"));
                Element(sb, "InfoText", Get(section.Value, "InfoText"));
                Element(sb, "Size", Get(section.Value, "Size", "0"));
                if (Get(section.Value, "InfoFile") != "")
                    Element(sb, "InfoFile", Get(section.Value, "InfoFile"));
                if (Get(section.Value, "DateVer") != "")
                    Element(sb, "DateVer", Get(section.Value, "DateVer"));
                sb.Append("</Update>");
            }
            return sb.Append("</Updates>").ToString();
        }

        public static bool IsItemInstallable(string ldc, string section)
        {
            Dictionary<string, string> values;
            return Ini.Read(ldc).TryGetValue(section, out values) && IsInstallable(values);
        }

        public static XmlDocument GetNews(string prodId, string reserved, string regFeedDir)
        {
            string feedDir = RegString(regFeedDir);
            string feedFile = Path.Combine(feedDir, prodId + ".feed");
            if (string.IsNullOrEmpty(feedDir) || !File.Exists(feedFile))
                return null;
            var feed = new XmlDocument { XmlResolver = null };
            feed.Load(feedFile);
            XmlDocument result = null;
            foreach (XmlElement lxFeed in feed.DocumentElement.SelectNodes("LxFeed"))
            {
                var dest = (XmlElement)lxFeed.SelectSingleNode("Destination|RegistryDestination");
                var url = lxFeed.SelectSingleNode("Url");
                if (dest == null || url == null)
                    continue;
                string dir = dest.Name == "Destination"
                    ? dest.GetAttribute("dir").Replace("#commonappdata#", Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData))
                    : RegString(dest.InnerText);
                string rss = Path.Combine(dir, url.InnerText.Substring(url.InnerText.LastIndexOfAny("\\/".ToCharArray()) + 1));
                if (!File.Exists(rss))
                    continue;
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(rss);
                if (result == null)
                {
                    result = doc;
                    continue;
                }
                var channel = result.SelectSingleNode("rss/channel");
                foreach (XmlNode item in doc.SelectNodes("rss/channel/item"))
                    channel.AppendChild(result.ImportNode(item, true));
            }
            return result;
        }

        private static bool IsInstallable(Dictionary<string, string> section)
        {
            string checkFile = ResolvePath(Get(section, "CheckFile"));
            Version wanted;
            if (string.IsNullOrEmpty(checkFile) || !Version.TryParse(Get(section, "Version"), out wanted))
                return true;
            if (!File.Exists(checkFile))
                return true;
            string[] lines = File.ReadAllLines(checkFile);
            Version installed;
            return lines.Length == 0 || !Version.TryParse(lines[0].Trim(), out installed) || installed < wanted;
        }

        /// <summary>
        /// A path, or "/rHKLM\Key\Value;file": the file below the folder the registry value names.
        /// </summary>
        private static string ResolvePath(string path)
        {
            if (!path.StartsWith("/r", StringComparison.Ordinal))
                return path;
            var parts = path.Substring(2).Split(';');
            string dir = RegString(parts[0]);
            if (string.IsNullOrEmpty(dir))
                return "";
            return parts.Length > 1 ? Path.Combine(dir, parts[1]) : dir;
        }

        private static string RegString(string hklmPath)
        {
            int pos = hklmPath.IndexOf('\\');
            string keyName = hklmPath.Substring(pos + 1, hklmPath.LastIndexOf('\\') - pos - 1);
            using (var key = (hklmPath.StartsWith("HKCU", StringComparison.OrdinalIgnoreCase) ? Registry.CurrentUser : Registry.LocalMachine).OpenSubKey(keyName))
                return Value(key, hklmPath.Substring(hklmPath.LastIndexOf('\\') + 1));
        }

        private static string Value(RegistryKey key, string name, string def = "")
        {
            return key == null ? def : (key.GetValue(name) as string ?? def);
        }

        private static string Get(Dictionary<string, string> values, string key, string def = "")
        {
            string v;
            return values != null && values.TryGetValue(key, out v) ? v : def;
        }

        private static void Element(StringBuilder sb, string name, string value)
        {
            sb.Append('<').Append(name).Append('>').Append(System.Security.SecurityElement.Escape(value ?? "")).Append("</").Append(name).Append('>');
        }

        /// <summary>
        /// Reads an INI file into sections of keys, both case-insensitive; the first entry wins.
        /// </summary>
        private static class Ini
        {
            public static Dictionary<string, Dictionary<string, string>> Read(string file)
            {
                var result = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);
                if (string.IsNullOrEmpty(file) || !File.Exists(file))
                    return result;
                Dictionary<string, string> current = null;
                foreach (var raw in File.ReadAllLines(file))
                {
                    string line = raw.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        string name = line.Substring(1, line.Length - 2).Trim();
                        if (!result.TryGetValue(name, out current))
                            result[name] = current = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                        continue;
                    }
                    int eq = line.IndexOf('=');
                    if (current != null && eq > 0 && !line.StartsWith(";"))
                    {
                        string key = line.Substring(0, eq).Trim();
                        if (!current.ContainsKey(key))
                            current[key] = line.Substring(eq + 1).Trim();
                    }
                }
                return result;
            }
        }
    }
}
