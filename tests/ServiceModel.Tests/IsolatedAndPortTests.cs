/*
 * Checks the isolated host mode, which hosts one assembly's services and prints their addresses,
 * and stops calls from working once it is stopped. Also checks the TCP base address helper, which
 * keeps a requested free port or hands out another once it is taken, without blocking other
 * threads.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using FabricSamples;
using Lannetra.ServiceModel.Core;
using Xunit;

namespace ServiceModel.Tests
{
    public class IsolatedAndPortTests
    {
        [Fact]
        public void IsolatedContainerHostsCallsAndDeletesAnApplication()
        {
            using (var host = new FabricHostProcess("isolated", Path.Combine(FabricHostProcess.Folder, "FabricSamples.dll")))
            {
                // The service's address is the last space-separated word of its host line.
                var address = host.Lines.Single(l => l.StartsWith("Host: FabricSamples.Calc Opened ")).Split(' ').Last();
                var factory = new ChannelFactory<ICalc>(new NetTcpBinding(SecurityMode.None), address);
                Assert.Equal(5, factory.CreateChannel().Add(2, 3));
                // Deleting closes the hosts; the unload after it aborts Mono now and then, so only the closed endpoint counts.
                host.Stop();
                Assert.ThrowsAny<Exception>(() => factory.CreateChannel().Add(2, 3));
            }
        }

        [Fact]
        public void RequestedPortIsHeldAndATakenOneIsReplacedWithoutBlockingOtherThreads()
        {
            int port = FabricHostProcess.FreePort();
            int requested = port;
            // A free requested port is returned unchanged and stays held afterwards.
            Assert.Equal(port, BaseAddressUtils.GetAvailableTcpBaseAddress(ref requested).Port);
            Assert.Equal(port, requested);
            // Asking again for the now-held port yields a different one and writes it back into
            // requested.
            var again = BaseAddressUtils.GetAvailableTcpBaseAddress(ref requested);
            Assert.NotEqual(port, requested);
            Assert.Equal(requested, again.Port);
            Uri next = null;
            var thread = new Thread(() => next = BaseAddressUtils.AvailableTcpBaseAddress) { IsBackground = true };
            thread.Start();
            // The five-second join shows that allocating on another thread does not wait behind
            // the port held on this one.
            Assert.True(thread.Join(5000), "port allocation on another thread blocks");
            Assert.NotEqual(port, next.Port);
        }
    }
}
