// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess): the entry object. It keeps the
// configuration values (proxy/*) for all instances of the process, as the native server keeps one configuration,
// in the user's file <ApplicationData>/Tallatix/LxWebAccess/LxWebAccess.config (name=value lines); its dialog sets them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Tallatix.Components.LxWebAccess.Impl;

namespace Tallatix.Components.LxWebAccess
{
    public class LxWebAccess : ILxWebAccess
    {
        private static readonly Dictionary<string, string> Configuration = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "proxy/useSystemProxy", "true" },
            { "proxy/mode", "0" }
        };

        private static readonly string ConfigurationFile = Path.Combine(Path.Combine(Path.Combine(
            Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Tallatix"), "LxWebAccess"), "LxWebAccess.config");

        static LxWebAccess()
        {
            if (!File.Exists(ConfigurationFile))
                return;
            foreach (string line in File.ReadAllLines(ConfigurationFile))
            {
                int separator = line.IndexOf('=');
                if (separator > 0)
                    Configuration[line.Substring(0, separator)] = line.Substring(separator + 1);
            }
        }

        public ILxWebSession CreateSession(IntPtr windowHandle, CreateSessionFlags flags)
        {
            return new LxWebSession(this);
        }

        public void CheckShutdown()
        {
        }

        /// <summary>The connection settings dialog: system proxy or none, automatic, manual (address, port) or script.</summary>
        public void ShowConfigurationDialog(IntPtr parent)
        {
            using (var dialog = new ConfigurationDialog(this))
                dialog.ShowDialog(Control.FromHandle(parent));
        }

        public object GetInfo(string query)
        {
            if (string.Equals(query, "Version", StringComparison.OrdinalIgnoreCase))
                return typeof(LxWebAccess).Assembly.GetName().Version.ToString();
            return null;
        }

        public string GetConfigurationValue(string name)
        {
            lock (Configuration)
            {
                string value;
                return Configuration.TryGetValue(name, out value) ? value : string.Empty;
            }
        }

        public void SetConfigurationValue(string name, string value)
        {
            lock (Configuration)
            {
                Configuration[name] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(ConfigurationFile));
                var lines = new List<string>();
                foreach (var pair in Configuration)
                    lines.Add(pair.Key + "=" + pair.Value);
                File.WriteAllLines(ConfigurationFile, lines);
            }
        }

        public void Dispose()
        {
        }
    }
}
