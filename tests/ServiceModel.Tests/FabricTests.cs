/*
 * Starts the fabric host on the sample service assemblies and checks it from the client side. The
 * tests cover the admin listing, typed proxies over TCP, HTTP and duplex, and lookup by machine
 * name. They also cover property and constraint filters, contracts matched by simple name,
 * stopping and rerunning applications, and a plain channel to a fabric-listed address. Each test
 * instance takes a free port in a field and hands it to both the host and the client, so the two
 * meet.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using FabricConfigSample;
using FabricSamples;
using Lannetra.ServiceModel.Runtime;
using Lannetra.ServiceModel.ServiceDiscovery;
using Xunit;

namespace ServiceModel.Tests
{
    /// <summary>
    /// Each test starts its own fabric host on the sample services (a free port) and calls it as a client: under Mono a
    /// host's net.tcp listeners now and then stall after some rounds of client sessions (more so when clients reach it
    /// under different host names), so one host serves one client.
    /// </summary>
    public class FabricTests
    {
        /// <summary>
        /// Used both to open the client and to wait for the duplex callback.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(20);
        private readonly int _port = FabricHostProcess.FreePort();

        private FabricHostProcess StartFabric()
        {
            // The host gets the unique name fabtest, the folder, an assembly pattern, the port and
            // the property Site=test, which the admin test reads back.
            return new FabricHostProcess("fabtest", FabricHostProcess.Folder, "Fabric*Sample*.dll", _port.ToString(), "Site=test");
        }

        private ServiceFabricClient Open()
        {
            var client = ServiceFabricClient.NewFromLocalEnvironment(_port);
            client.Open(Timeout);
            return client;
        }

        /// <summary>
        /// Calls Add(2, 3) through a typed ICalc proxy created with optional lookup properties; the
        /// result leaves the lambda through a captured local, so success gives 5.
        /// </summary>
        private static int Add(ServiceFabricClient client, NameValueCollection properties = null)
        {
            int sum = 0;
            using (var calc = client.CreateClient<ICalc>(properties))
            {
                calc.DoAction(c => sum = c.Add(2, 3));
            }
            return sum;
        }

        [Fact]
        public void HostOpensTheAdminServiceAndEveryApplication()
        {
            using (var host = StartFabric())
            using (var client = Open())
            {
                // The host prints the admin endpoint before Ready, so the line is already in
                // Lines.
                Assert.Contains("Admin: net.tcp://127.0.0.1:" + _port + "/Admin", host.Lines);
                var hosts = client.AdminService.ServiceHosts();
                // The service type names are sorted before comparing, so the assert does not
                // depend on the order of the listing.
                Assert.Equal(new[] { "FabricConfigSample.ConfigCalc", "FabricSamples.Calc", "FabricSamples.HttpCalc", "FabricSamples.Notify" },
                    hosts.Select(h => h.ServiceTypeName).OrderBy(n => n));
                Assert.All(hosts, h => Assert.Equal(CommunicationState.Opened, h.State));
            }
        }

        [Fact]
        public void ClientGetsTypedProxiesOverTcpHttpAndDuplex()
        {
            using (StartFabric())
            {
                using (var client = Open())
                {
                    Assert.Equal(5, Add(client));
                    int product = 0;
                    using (var http = client.CreateClient<IHttpCalc>())
                    {
                        http.DoAction(c => product = c.Multiply(4, 5));
                    }
                    Assert.Equal(20, product);
                    // A contract that no loaded service implements throws when the proxy is
                    // created.
                    Assert.Throws<ServiceEndpointNotFoundException>(() => client.CreateClient<IUnknownContract>());
                    var callback = new Callback();
                    // The callback object receives the server's call; the sent text comes back
                    // upper-cased.
                    using (var notify = client.CreateClient<INotify>(null, callback))
                    {
                        notify.DoAction(c => c.Send("hallo"));
                        Assert.True(callback.Received.Wait(Timeout));
                    }
                    Assert.Equal("HALLO", callback.Text);
                }
            }
        }

        [Fact]
        public void LegacyClientFindsTheFabricByMachineName()
        {
            // The legacy constructor takes a host name and a port; here the machine's own name
            // leads to the local fabric.
            using (StartFabric())
            using (var legacy = new ServiceFabricClient(Environment.MachineName, _port))
            {
                legacy.Open(Timeout);
                Assert.Equal(5, Add(legacy));
            }
        }

        [Fact]
        public void LookupsFilterByServicePropertyAndDiscoveryConstraint()
        {
            using (StartFabric())
            using (var client = Open())
            {
                // REGION=North finds the calculator, while Region=south finds no service.
                Assert.Equal(5, Add(client, new NameValueCollection { { "REGION", "North" } }));
                Assert.Throws<ServiceEndpointNotFoundException>(() => Add(client, new NameValueCollection { { "Region", "south" } }));
                // A discovery constraint filters the endpoint list: one ICalc endpoint has Tier
                // gold, and none has silver.
                Assert.Single(client.GetEndpointAddresses<ICalc>(false, new DiscoveryConstraint("Tier", "gold")));
                Assert.Empty(client.GetEndpointAddresses<ICalc>(false, new DiscoveryConstraint("Tier", "silver")));
            }
        }

        [Fact]
        public void ContractsMatchByTheirSimpleName()
        {
            // A client's own copy of the contract, in another namespace, finds the service and calls it.
            using (StartFabric())
            using (var client = Open())
            using (var calc = client.CreateClient<Contracts.ICalc>())
            {
                int sum = 0;
                calc.DoAction(c => sum = c.Add(1, 2));
                Assert.Equal(3, sum);
            }
        }

        [Fact]
        public void AdminServiceStopsAndRunsTheApplications()
        {
            using (StartFabric())
            using (var client = Open())
            {
                var admin = client.AdminService;
                Assert.Equal("fabtest", admin.GetUniqueName());
                Assert.Contains(admin.GetServiceFabricInfo().Properties, p => p.Key == "Site" && (string)p.Value == "test");
                // After stopping, no host is Opened; running again reopens every host, and calls
                // succeed once more.
                admin.StopAllApplications();
                Assert.All(admin.ServiceHosts(), h => Assert.NotEqual(CommunicationState.Opened, h.State));
                admin.RunAllApplications();
                Assert.All(admin.ServiceHosts(), h => Assert.Equal(CommunicationState.Opened, h.State));
                Assert.Equal(5, Add(client));
            }
        }

        [Fact]
        public void ConfigFileServiceAnswers()
        {
            using (StartFabric())
            using (var client = Open())
            {
                // Only the address comes from the fabric; the call goes over a plain net.tcp
                // channel without security.
                var factory = new ChannelFactory<IConfigCalc>(new NetTcpBinding(SecurityMode.None), new EndpointAddress(client.GetEndpointAddress<IConfigCalc>()));
                Assert.Equal(5, factory.CreateChannel().Subtract(7, 2));
                factory.Close();
            }
        }

        /// <summary>
        /// UseSynchronizationContext false lets the callback run on a WCF thread, not on the test
        /// thread, which is blocked waiting on Received.
        /// </summary>
        [CallbackBehavior(UseSynchronizationContext = false)]
        private class Callback : INotifyCallback
        {
            /// <summary>
            /// Set when the notification arrives; the test waits on it with the timeout.
            /// </summary>
            public readonly ManualResetEventSlim Received = new ManualResetEventSlim();
            public string Text;

            public void Notified(string text)
            {
                Text = text;
                Received.Set();
            }
        }

        /// <summary>
        /// A contract that no sample service implements, used to provoke
        /// ServiceEndpointNotFoundException.
        /// </summary>
        [ServiceContract]
        public interface IUnknownContract
        {
            [OperationContract]
            void Nothing();
        }
    }
}

namespace ServiceModel.Tests.Contracts
{
    /// <summary>
    /// Has the same simple name and operation as the sample ICalc, but lives in another namespace.
    /// </summary>
    [ServiceContract]
    public interface ICalc
    {
        [OperationContract]
        int Add(int a, int b);
    }
}
