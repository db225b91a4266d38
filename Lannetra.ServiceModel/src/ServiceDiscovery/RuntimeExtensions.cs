/*
 * Extension methods on ServiceFabricClient that look up service endpoints registered with the
 * fabric admin service and turn them into WCF channels, ClientBase clients or plain address URIs.
 * Each method passes the admin service's current service-host list and typeof(T).Name to
 * QueryServiceEndpointsHelper, so a contract is matched by its simple type name without namespace.
 * Filtering uses either a set of DiscoveryConstraint objects with a mustMatchAll flag, or a caller
 * predicate over DiscoveryConstraint sequences. The constraint query yields host/endpoint pairs
 * and the predicate query yields endpoints alone, which is why some loops read Item2 and others do
 * not. A final extension on FabricAdminService runs the same query and turns any failure into a
 * logged FaultException.
 */
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using System.ServiceModel.Channels;
using System.Linq;
using Hmg.Core.Diagnostics.Logging;
using EndpointInfo = Lannetra.ServiceModel.Core.EndpointInfo;
using FabricAdminService = Lannetra.ServiceModel.FabricAdministration.FabricAdminService;
using System;
using ServiceFabricClient = Lannetra.ServiceModel.Runtime.ServiceFabricClient;
using System.Diagnostics.CodeAnalysis;
using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.FabricAdministration;

namespace Lannetra.ServiceModel.ServiceDiscovery
{
    public static class RuntimeExtensions
    {
        #region private members

        /// <summary>
        /// Used only by QueryServiceEndpoints, to record a failure before it is replaced with a
        /// fault.
        /// </summary>
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Creates the channels.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="client">The client.</param>
        /// <param name="endpointConfigurationName">Name of the endpoint configuration.</param>
        /// <param name="mustMatchAll">if set to <c>true</c> [must match all].</param>
        /// <param name="constraints">The constraints.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        internal static IList<T> CreateChannels<T>(this ServiceFabricClient client, string endpointConfigurationName, EndpointIdentity endpointIdentity, bool mustMatchAll, params DiscoveryConstraint[] constraints) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            // A null params array is treated as no constraints; otherwise each constraint is
            // copied into the collection the helper expects.
            var discoveryConstraints = new DiscoveryConstraints();
            if (constraints != null)
            {
                foreach (var constraint in constraints)
                {
                    discoveryConstraints.Add(constraint);
                }
            }

            // Host/endpoint pairs come back here; only the endpoint part (Item2) is used below.
            var srvcEndpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof (T).Name, discoveryConstraints, mustMatchAll);
            var factory = new List<T>();

            foreach (var srvcEp in srvcEndpoints)
            {
                // Each endpoint gets its own ChannelFactory, built from the named configuration
                // plus the discovered address and the caller's identity, with no address headers.
                // Only the channel it creates is kept and returned.
                var epFactory = new ChannelFactory<T>(endpointConfigurationName, new EndpointAddress(srvcEp.Item2.EndpointAddress, endpointIdentity, new AddressHeader[0]));
                factory.Add(epFactory.CreateChannel());
            }
            
            // If nothing matches, the result is an empty list, not null.
            return factory;
        }

        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static IList<T> CreateChannels<T>(this ServiceFabricClient client, string endpointConfigurationName, Func<IEnumerable<DiscoveryConstraint>, bool> predicate) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // The predicate form of the helper returns endpoints directly, so the address below is
            // read without Item2.
            var srvcEndpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, predicate);

            var factory = new List<T>();
            foreach (var srvcEp in srvcEndpoints)
            {
                // Unlike the constraint-based overload, no endpoint identity is attached to the
                // address.
                var epFactory = new ChannelFactory<T>(endpointConfigurationName, new EndpointAddress(srvcEp.EndpointAddress));
                factory.Add(epFactory.CreateChannel());
            }

            return factory;
        }

        public static IList<T> CreateChannels<T>(this ServiceFabricClient client, bool mustMatchAll, params DiscoveryConstraint[] constraints) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            var discoveryConstraints = new DiscoveryConstraints();
            if (constraints != null)
            {
                foreach (var constraint in constraints)
                {
                    discoveryConstraints.Add(constraint);
                }
            }

            var srvcEndpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, discoveryConstraints, mustMatchAll);
            var factory = new List<T>();

            foreach (var srvcEp in srvcEndpoints)
            {
                // Here the binding comes from whatever factory
                // ServiceFabricClient.CreateClientEndpointFactory picks for the endpoint, not from
                // a configuration name.
                var epFactory = ServiceFabricClient.CreateClientEndpointFactory(srvcEp.Item2);
                if (epFactory != null)
                {
                    // The factory receives the matched host, the fabric info and the endpoint.
                    // Endpoints with no factory, or whose factory returns null, are skipped, so
                    // the result can be shorter than the match list.
                    var clientFactory = epFactory.CreateChannelFactory<T>(srvcEp.Item1, client.AdminService.GetServiceFabricInfo(), srvcEp.Item2);
                    if (clientFactory != null)
                        factory.Add(clientFactory.CreateChannel());
                }
            }
            return factory;
        }

        /// <summary>
        /// Creates clients of the corrsponding client type and endpoint for service objects that implement T, that are registered with discovery and match the DiscoverConstraint's according to the endpoint settings.
        /// </summary>
        /// <typeparam name="T">The service type.</typeparam>
        /// <typeparam name="TC">The client channel type.</typeparam>
        /// <param name="client">The client.</param>
        /// <param name="endpointConfigurationName">Endpoint configuration.</param>
        /// <param name="mustMatchAll">if set to <c>true</c> [must match all].</param>
        /// <param name="constraints">The constraints.</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "C")]
        public static IList<TC> CreateClients<T, TC>(this ServiceFabricClient client, string endpointConfigurationName, EndpointIdentity endpointIdentity, bool mustMatchAll, params DiscoveryConstraint[] constraints) where T : class where TC : ClientBase<T>, new()
        {
            if (client == null)
                throw new ArgumentNullException("client");

            var discoveryConstraints = new DiscoveryConstraints();
            if (constraints != null)
            {
                discoveryConstraints.AddRange(constraints);
            }

            var endpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, discoveryConstraints, mustMatchAll);

            var clients = new List<TC>();
            foreach (var endpoint in endpoints)
            {
                // TC is built through Activator.CreateInstance with a configuration name and an
                // EndpointAddress. TC therefore needs a public constructor taking those two
                // arguments; the new() constraint does not ensure one, and a missing one fails
                // only at run time.
                var c = (TC)Activator.CreateInstance(typeof(TC), endpointConfigurationName, new EndpointAddress(endpoint.Item2.EndpointAddress, endpointIdentity));
                clients.Add(c);
            }

            return clients;
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "C")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static IList<TC> CreateClients<T, TC>(this ServiceFabricClient client, string endpointConfigurationName, Func<IEnumerable<DiscoveryConstraint>, bool> predicate, EndpointIdentity endpointIdentity = null) where T : class where TC : ClientBase<T>, new()
        {
            if (client == null)
                throw new ArgumentNullException("client");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            // Matching is done only by the predicate, so no mustMatchAll flag applies here.
            var endpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof (T).Name, predicate);

            var clients = new List<TC>();
            foreach (var endpoint in endpoints)
            {
                // When endpointIdentity is left at its default, each address is built with a null
                // identity.
                var c = (TC) Activator.CreateInstance(typeof (TC), endpointConfigurationName, new EndpointAddress(endpoint.EndpointAddress, endpointIdentity));
                clients.Add(c);
            }
            
            return clients;
        }

        public static Uri GetEndpointAddress<T>(this ServiceFabricClient client, bool mustMatchAll, params DiscoveryConstraint[] constraints) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            var discoveryConstraints = new DiscoveryConstraints();
            if (constraints != null)
            {
                discoveryConstraints.AddRange(constraints);
            }

            var endpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, discoveryConstraints, mustMatchAll);

            // Returns the address of the first matched endpoint in the helper's order, or null
            // when none match.
            return endpoints.Select(epi => epi.Item2.EndpointAddress).FirstOrDefault();
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        public static IList<Uri> GetEndpointAddresses<T>(this ServiceFabricClient client, Func<IEnumerable<DiscoveryConstraint>, bool> predicate) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            if (predicate == null)
                throw new ArgumentNullException("predicate");

            var endpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, predicate);

            // Returns an empty list, not null, when nothing matches.
            return endpoints.Select(epi => epi.EndpointAddress).ToList();
        }

        public static IList<Uri> GetEndpointAddresses<T>(this ServiceFabricClient client, bool mustMatchAll, params DiscoveryConstraint[] constraints) where T : class
        {
            if (client == null)
                throw new ArgumentNullException("client");

            var discoveryConstraints = new DiscoveryConstraints();
            if (constraints != null)
            {
                discoveryConstraints.AddRange(constraints);
            }

            var endpoints = QueryServiceEndpointsHelper.QueryServiceEndpoints(client.AdminService.ServiceHosts().ToList(), typeof(T).Name, discoveryConstraints, mustMatchAll);

            // Same query as GetEndpointAddress, but every matched address is returned instead of
            // only the first one.
            return endpoints.Select(epi => epi.Item2.EndpointAddress).ToList();
        }

        /// <summary>
        /// Queries the service endpoints.
        /// </summary>
        public static List<EndpointInfo> QueryServiceEndpoints(this FabricAdminService fabricAdminService, string serviceTypeName, DiscoveryConstraints discoveryParameters, bool mustMatchAll)
        {
            try
            {
                // A null constraint set is replaced by an empty one before querying.
                if (discoveryParameters == null)
                    discoveryParameters = new DiscoveryConstraints();
                // ServiceHosts() is passed as is, without the ToList used by the
                // ServiceFabricClient extensions, and the host part of each pair is dropped.
                return QueryServiceEndpointsHelper.QueryServiceEndpoints(fabricAdminService.ServiceHosts(), serviceTypeName, discoveryParameters, mustMatchAll).Select(t => t.Item2).ToList();
            }
            catch (Exception ex)
            {
                // Any exception, including argument errors from the helper, is logged with its
                // details and then replaced by a FaultException with code FabricAdminServiceError.
                // Callers see only that generic message, not the original exception.
                Logger.Log(LogLevel.Error, ex, "Fail to query for service endpoints.");
                throw new FaultException("Fail to query for service endpoints.", new FaultCode("FabricAdminServiceError"));
            }
        }
    }
}
