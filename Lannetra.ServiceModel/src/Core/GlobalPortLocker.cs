/*
 * Reserves TCP ports by binding a socket and holding it open in a static dictionary keyed by port.
 * While that socket stays open, another socket cannot bind the same port; UnlockAndReleasePort or
 * UnlockAndReleaseAllPorts disposes it. Allocation runs under a machine-wide named mutex with the
 * same name BaseAddressUtils uses, so processes probe ports one at a time.
 */
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Lannetra.ServiceModel.Core
{
    internal static class GlobalPortLocker
    {
        /// <summary>
        /// Holds the only reference to each reserving socket; an entry stays until one of the
        /// release methods disposes and removes it.
        /// </summary>
        private static readonly ConcurrentDictionary<int, Socket> PortsLocked = new ConcurrentDictionary<int, Socket>();

        /// <summary>
        /// Disposes the held socket before dropping its entry, which frees the port; a port with no
        /// entry is ignored.
        /// </summary>
        internal static void UnlockAndReleasePort(int port)
        {
            if (PortsLocked.ContainsKey(port))
            {
                var socket = PortsLocked[port];
                socket.Dispose();
                PortsLocked.TryRemove(port, out socket);
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Expected behavior here, users of the class has to be aware of disposing the sockets")]
        internal static int FindAndAllocatePort()
        {
            int port;
            using (var mutex = new Mutex(false, "DiscoveryHelper.FindAvailablePort"))
            {
                mutex.WaitOne();
                try
                {
                    // Port 0 lets the OS pick any free port; unlike FindAvailablePort, the bound
                    // socket is kept rather than disposed, which is what keeps the port reserved.
                    var addr = new IPEndPoint(IPAddress.Any, 0);
                    var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                    socket.ExclusiveAddressUse = true;
                    socket.Bind(addr);
                    var localEp = (IPEndPoint)socket.LocalEndPoint;
                    port = localEp.Port;

                    PortsLocked.GetOrAdd(port, socket);
                }
                finally
                {
                    mutex.ReleaseMutex();
                }
            }
            return port;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        internal static bool TryAllocatePort(ref int port)
        {
            bool isPortAlreadyInUse;
            try
            {
                using (var mutex = new Mutex(false, "DiscoveryHelper.FindAvailablePort"))
                {
                    mutex.WaitOne();
                    try
                    {
                        var addr = new IPEndPoint(IPAddress.Any, port);
                        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        socket.ExclusiveAddressUse = true;
                        socket.Bind(addr);
                        var localEp = (IPEndPoint)socket.LocalEndPoint;
                        port = localEp.Port;
                        PortsLocked.GetOrAdd(port, socket);
                        isPortAlreadyInUse = true;
                    }
                    finally
                    {
                        mutex.ReleaseMutex();
                    }
                }
            }
            catch
            {
                port = FindAndAllocatePort();
                isPortAlreadyInUse = false;
            }
            return isPortAlreadyInUse;
        }

        public static void UnlockAndReleaseAllPorts()
        {
            // The keys are read lazily while entries are removed; ConcurrentDictionary enumeration
            // tolerates changes made during the loop.
            var portList = PortsLocked.Select(kv => kv.Key);
            foreach (var port in portList)
            {
                var socket = PortsLocked[port];
                socket.Dispose();
                PortsLocked.TryRemove(port, out socket);
            }
        }
    }
}
