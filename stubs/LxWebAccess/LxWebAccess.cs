// Stand-in for the managed LxWebAccess wrapper (Tallatix.Components.LxWebAccess): the entry object. It keeps the
// configuration values (proxy/*) for all instances of the process, as the native server keeps one configuration.
using System;
using System.Collections.Generic;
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

        public ILxWebSession CreateSession(IntPtr windowHandle, CreateSessionFlags flags)
        {
            return new LxWebSession(this);
        }

        public void CheckShutdown()
        {
        }

        /// <summary>The native proxy dialog does not exist here; the values are set through SetConfigurationValue.</summary>
        public void ShowConfigurationDialog(IntPtr parent)
        {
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
                Configuration[name] = value;
        }

        public void Dispose()
        {
        }
    }
}
