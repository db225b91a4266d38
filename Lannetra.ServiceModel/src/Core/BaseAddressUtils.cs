/*
 * Builds base-address URIs for HTTP, net.tcp and named-pipe endpoints, all on the host string from
 * MachineNameOrIp. The HTTP and TCP properties reserve a fresh port through GlobalPortLocker,
 * which keeps a bound socket per port until it is released. As a result, each read returns a
 * different port. The pipe address carries no port. Helpers also resolve a host's first IPv4
 * address and convert a machine name to its ASCII IDN form.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Hmg.Core.Diagnostics.Logging;

namespace Lannetra.ServiceModel.Core
{
    using System.Diagnostics.CodeAnalysis;

    public static class BaseAddressUtils
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        public static Uri AvailableHttpBaseAddress
        {
            get
            {
                string machineName = MachineNameOrIp;
                return new Uri("http://" + machineName + ":" + GlobalPortLocker.FindAndAllocatePort() + "/");
            }
        }

        /// <summary>
        /// Nothing is reserved here; the caller's port is placed into the URI as given.
        /// </summary>
        public static Uri GetHttpBaseAddress(int port)
        {
            string machineName = MachineNameOrIp;
            return new Uri("http://" + machineName + ":" + port + "/");
        }

        public static Uri AvailableIpcBaseAddress
        {
            get
            {
                string machineName = MachineNameOrIp;
                return new Uri("net.Pipe://" + machineName + "/");
            }
        }

        public static Uri AvailableTcpBaseAddress
        {
            get
            {
                string machineName = MachineNameOrIp;
                return new Uri("net.tcp://" + machineName + ":" + GlobalPortLocker.FindAndAllocatePort() + "/");
            }
        }

        /// <summary>
        /// TryAllocatePort keeps the requested port when it can bind it and otherwise replaces it
        /// with a free one. After the call, port holds the number actually used in the URI. For
        /// example, a busy 8080 may come back as 50321.
        /// </summary>
        public static Uri GetAvailableTcpBaseAddress(ref int port)
        {
            GlobalPortLocker.TryAllocatePort(ref port);
            return new Uri("net.tcp://" + MachineNameOrIp + ":" + port + "/");
        }

        /// <summary>
        /// Binding to port 0 makes the OS choose a free port, but the socket is disposed straight
        /// away, so the port is not held once this returns. The named mutex has the same name as
        /// the one in GlobalPortLocker, so probing is serialized across processes on the machine.
        /// </summary>
        internal static int FindAvailablePort()
        {
            int port;
            using (var mutex = new Mutex(false, "DiscoveryHelper.FindAvailablePort"))
            {
                mutex.WaitOne();
                try
                {
                    var addr = new IPEndPoint(IPAddress.Any, 0);
                    using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                    {
                        socket.ExclusiveAddressUse = true;
                        socket.Bind(addr);
                        var localEp = (IPEndPoint)socket.LocalEndPoint;
                        port = localEp.Port;
                    }
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            return port;
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal static string MachineNameOrIp
        {
            get
            {
                return "127.0.0.1";
            }
        }

        /// <summary>
        /// Returns the first IPv4 address in the host's DNS entry as text. It returns null when the
        /// entry has no IPv4 address or when the lookup throws, and in the throwing case the
        /// exception is logged as a warning.
        /// </summary>
        internal static string GetIpAddress(string hostName = null)
        {
            try
            {
                Logger.Info(CultureInfo.CurrentCulture, "Try to get ip address for host {0}.", hostName);
                var ipHostEntry = Dns.GetHostEntry(hostName);
                var firstIPv4Address = ipHostEntry.AddressList.FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                if (firstIPv4Address != null)
                {
                    Logger.Info(CultureInfo.CurrentCulture, "HostName {0} has resolved IP Address {1}", hostName, firstIPv4Address.ToString());
                    return firstIPv4Address.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Warn(ex, CultureInfo.CurrentCulture, "Fail to get ip address for host {0}.", hostName);
            }
            return null;
        }

        /// <summary>
        /// IdnMapping.GetAscii turns Unicode labels into their punycode "xn--" form and returns
        /// plain ASCII names unchanged.
        /// </summary>
        public static string GetIdnName(string machineName)
        {
            var idnMapping = new IdnMapping();
            var idnName = idnMapping.GetAscii(machineName);
            return idnName;
        }
    }
}
