/*
 * Connects a ServiceFabricClient to the fabric admin service, choosing the transport from the
 * client's mode and proving the link with a GetUniqueName call. OpenConnection tries the machine
 * name first. Only in NetTcpWithoutDiscovery mode does it then fall back, in order, to the IDN
 * form of the name, its IP address and the loopback address, keeping each failure. OpenInternal
 * writes the host it is trying and the admin client it builds into the shared client object, so
 * those properties reflect the last attempt even when that attempt failed. ModifyEndpoint later
 * reads that stored host to rewrite endpoint addresses.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using Lannetra.ServiceModel.FabricAdministration;
using Lannetra.ServiceModel.Runtime;
using Lannetra.ServiceModel.UdpDiscovery;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.Core
{
    internal class LegacyConnectionHandler
    {
        private readonly ServiceFabricClient _client;

        public LegacyConnectionHandler(ServiceFabricClient client)
        {
            _client = client;
        }

        public void ModifyEndpoint(EndpointInfo endpointInfo)
        {
            if (_client.ClientMode == FabricAdminServiceClientMode.NetTcpWithoutDiscovery)
            {
                var uri = endpointInfo.EndpointAddress;
                if (uri.Scheme == "net.tcp" || uri.Scheme == "http" || uri.Scheme == "https")
                {
                    UriBuilder builder = new UriBuilder(uri);
                    builder.Host = _client.HostName;
                    endpointInfo.EndpointAddress = builder.Uri;
                }
            }
        }

        public void OpenConnection(TimeSpan timeout, int port)
        {
            var exceptions = new List<Exception>();

            try
            {
                OpenInternal(timeout, _client.MachineName);
            }
            catch (Exception exc)
            {
                // Other modes get no fallback, so the first exception propagates unchanged.
                if (_client.ClientMode != FabricAdminServiceClientMode.NetTcpWithoutDiscovery)
                    throw;

                exceptions.Add(exc);

                try
                {
                    OpenInternal(timeout, BaseAddressUtils.GetIdnName(_client.MachineName));
                }
                catch (Exception e)
                {
                    exceptions.Add(e);

                    try
                    {
                        OpenInternal(timeout, BaseAddressUtils.GetIpAddress(_client.MachineName));
                    }
                    catch (Exception exception)
                    {
                        exceptions.Add(exception);

                        try
                        {
                            OpenInternal(timeout, "127.0.0.1");
                        }
                        catch (Exception ex)
                        {
                            exceptions.Add(ex);
                        }
                    }
                }
            }

            if (exceptions.Count == 4)
            {
                throw new AggregateException(
                String.Format(CultureInfo.CurrentCulture,
                "Fail to contact ServiceFabricServer ({0}, {1}, {2}, 127.0.0.1",
                _client.MachineName,
                BaseAddressUtils.GetIdnName(_client.MachineName),
                BaseAddressUtils.GetIpAddress(_client.MachineName)), exceptions);
            }
        }

        private FabricAdminServiceClient CreateFabricAdminServiceNetNamedPipe(string serviceFabricIdentifier)
        {
            return new FabricAdminServiceClient(new NetNamedPipeBinding(), new EndpointAddress("net.pipe://" + Environment.MachineName + "/" + serviceFabricIdentifier + "/Admin"));
        }

        private static FabricAdminServiceClient CreateFabricAdminServiceNetTcp(TimeSpan timeOut, string serviceFabricIdentifier)
        {
            var endpointAddressString = serviceFabricIdentifier.StartsWith("nettcp://", StringComparison.OrdinalIgnoreCase)
              ? serviceFabricIdentifier
              : "nettcp://" + serviceFabricIdentifier;

            var clientFactory = new ClientFactory(timeOut);
            clientFactory.QueueDiscoveryJob(typeof(IFabricAdminService), new Uri(endpointAddressString), true);
            clientFactory.DiscoverServices();

            List<EndpointAddress> serviceEndpointAddresses =
                clientFactory.GetEndpointAddresses(typeof(IFabricAdminService)).ToList();

            if (!serviceEndpointAddresses.Any())
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The service IServiceFabricAdmin with name {0} doesn't exist. The Fabric Identifier is {1}.", serviceFabricIdentifier, serviceFabricIdentifier));

            if (serviceEndpointAddresses.Count() > 1)
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, "The service IServiceFabricAdmin with the name {0} was found multiple times.", serviceFabricIdentifier));

            // Message and transport security are both turned off; the no-discovery path below
            // builds the same unsecured binding.
            var binding = new NetTcpBinding() { Security = { Mode = SecurityMode.None }};
            binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
            binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

            return new FabricAdminServiceClient(binding, serviceEndpointAddresses.ElementAt(0));
        }

        private static FabricAdminServiceClient CreateFabricAdminServiceNetTcpWithoutDiscovery(string endpointAddress)
        {
       
             EndpointAddress endpoint = new EndpointAddress(endpointAddress);
			 var binding = new NetTcpBinding() { Security = { Mode = SecurityMode.None }};
			 binding.Security.Message.ClientCredentialType = MessageCredentialType.None;
			 binding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

             return new FabricAdminServiceClient(binding, endpoint);
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        private void OpenInternal(TimeSpan timeout, string hostName)
        {

            _client.HostName = hostName;
            FabricAdminServiceClient adminClient = null;

            try
            {
                switch (_client.ClientMode)
                {
                    case FabricAdminServiceClientMode.Default:
                    case FabricAdminServiceClientMode.NetTcp:
                       adminClient = CreateFabricAdminServiceNetTcp(timeout, _client.ServiceFabricIdentifier);
                        break;

                    case FabricAdminServiceClientMode.NetTcpWithoutDiscovery:
                        string endpointAddress = string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/Admin", hostName, _client.Port);
                        adminClient = CreateFabricAdminServiceNetTcpWithoutDiscovery(endpointAddress);
                        break;

                    case FabricAdminServiceClientMode.NetNamedPipe:
                        adminClient = CreateFabricAdminServiceNetNamedPipe(_client.ServiceFabricIdentifier);
                        break;

                    default:
                        throw new InvalidOperationException("FabricAdminServiceClientMode unhandled.");
                }

                // The admin client is stored before the connection test, so the client keeps it
                // even if GetUniqueName then fails.
                _client.AdminService = adminClient;
            }
            catch (Exception exc)
            {
                // Any failure while building the client, including an unknown mode or a discovery
                // error, surfaces as ServiceFabricServerNotFoundException.
                throw new ServiceFabricServerNotFoundException("Service Fabric Server not found.", exc);
            }

            try
            {
                // Creating a WCF client does not contact the server, so this call is what shows
                // the endpoint is reachable, and its failure is reported as
                // AdminServiceConnectionFailedException.
                adminClient.GetUniqueName();
            }
            catch (Exception exc)
            {
                throw new AdminServiceConnectionFailedException("Could not connect to the admin service.", exc);
            }
        }
    }
}
