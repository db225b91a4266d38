namespace Lannetra.ServiceModel.UdpDiscovery
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Discovery;
    using System.Threading;

    /// <summary>
    /// All discovery here uses UDP multicast on the local network through WCF Discovery.
    /// </summary>
    static class ServiceDiscoveryHelper
    {
        /// <summary>
        /// Discovers the addresses of a certain service type.
        /// </summary>
        /// <param name="contractTypeName">The service type name that describes the type of the service.</param>
        /// <param name="findFirst">An indicator whether the discovery should stop after the first service is found or should search for every service that implements the passed type contract.</param>
        /// <param name="scope">The scope on which the discovery should be performed.</param>
        /// <returns>Returns an array of endpoint addresses that have been discovered.</returns>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static EndpointAddress[] DiscoverAddresses(
            String contractTypeName,
            Boolean findFirst = true,
            Uri scope = null)
        {
            FindResponse response = null;

            // Initialize the discovery client with a UDP discovery endpoint
            // * use a using block to ensure that the client is disposed after usage
            using (var discoveryClient = new DiscoveryClient(new UdpDiscoveryEndpoint()))
            {
                // Initialize the find criteria
                // * find only a service who implements the certain implementation
                // * in addition limit to search to one service instance if necessary
                var criteria = new FindCriteria();
                var queryName = new System.Xml.XmlQualifiedName(contractTypeName, "http://tempuri.org/");
                criteria.ContractTypeNames.Add(queryName);
                if (findFirst)
                {
                    // With findFirst the search stops at one result; otherwise it runs until the
                    // discovery client's own duration ends.
                    criteria.MaxResults = 1;
                }

                // Limit the search to a scope if one is passed
                if (scope != null)
                {
                    // Only services announcing a matching scope are returned.
                    criteria.Scopes.Add(scope);
                }

                // Find the service
                response = discoveryClient.Find(criteria);
            }

            // Return an empty array if the response is null or when no endpoints are included
            if (response == null || response.Endpoints.Count == 0)
            {
                // Callers always get an array, never null.
                return new EndpointAddress[0];
            }

            // Return an array of endpoint addresses
            return response.Endpoints.Select(
                endpoint => endpoint.Address)
                .ToArray();
        }

        /// <summary>
        /// Discovers the addresses of a certain service type in an asynchronous manner.
        /// </summary>
        /// <param name="contractTypeName">The service type name that describes the type of the service.</param>
        /// <param name="callback">The callback delegate that is called asynchronously if the discovery results are finished or a timeout occurres.</param>
        /// <param name="findFirst">An indicator whether the discovery should stop after the first service is found or should search for every service that implements the passed type contract.</param>
        /// <param name="timeout">The amount of milliseconds after which a timeout occurs.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static void DiscoverAddressesAsync(
            String contractTypeName, 
            Action<EndpointAddress[], Boolean> callback, 
            Boolean findFirst = true, 
            Int32 timeout = -1)
        {
            // The default discovery client used for UDP-based discoveries cannot handle concurrency-based operations
            // * thus we have to queue UDP-based discovery operations
            // * therefore we wrap an automatic reset event for notification purposes
            // * and put an endpoint address list in between which is filled until the automatic reset is set
            var eventWaitHandle = new AutoResetEvent(false);
            // The list is filled by the worker and read by the wait callback only after the event
            // is set or the wait times out.
            var endpointAddresses = new List<EndpointAddress>();

            // Register a callback that is asynchronously invoked when the automatic reset event
            // * is set or when a timeout occurres
            ThreadPool.RegisterWaitForSingleObject(
                eventWaitHandle,
                (o, timedOut) => callback.Invoke(((List<EndpointAddress>)o).ToArray(), timedOut),
                endpointAddresses,
                timeout,
                true);

            // Asynchronously find the endpoint addresses
            // * set the automatic reset event when the operation is finished
            ThreadPool.QueueUserWorkItem(
                o => 
                {
                    try
                    {
                        ((List<EndpointAddress>)o).AddRange(DiscoverAddresses(contractTypeName, findFirst)); 
                    }
                    catch (Exception)
                    {
                        // A failed discovery leaves the list empty, so the callback receives no addresses.
                    }
                    finally
                    {
                        // Setting the event after AddRange makes the wait callback see the completed
                        // list when it did not time out.
                        eventWaitHandle.Set();
                    }
                }, 
                endpointAddresses);
        }
 
        /// <summary>
        /// Gets an arbitrary binding for the specified endpoint address.
        /// </summary>
        /// <param name="endpointAddress">A certain endpoint address.</param>
        /// <returns>For TCP and IPC endpoints the transport binding is returned, for all remaining endpoint addresses <c>null</c> is returned.</returns>
        public static Binding GetBinding(EndpointAddress endpointAddress)
        {
            if (endpointAddress == null)
            {
                // Only the scheme of the address is inspected; its host and path do not affect the
                // binding.
                throw new ArgumentNullException("endpointAddress");
            }

            // Initialize the variable
            Binding binding = null;

            // Switch the uri scheme
            switch (endpointAddress.Uri.Scheme)
            {
                // If the endpoint is addressed via TCP intiailize a TCP-based binding
                case "net.tcp":
                    // TCP endpoints use a binding with security turned off, so the service side
                    // must also use no security.
                    binding = new NetTcpBinding(SecurityMode.None);
                    break;
                // If the endpoint is addressed via IPC initialize a NamedPipe-based binding
                case "net.pipe":
                    binding = new NetNamedPipeBinding();
                    break;
                // HTTP and any other scheme give null, and callers must supply their own binding.
                default:
                    break;
            }

            return binding;
        }

        /// <summary>
        /// Gets the service name from a certain service type.
        /// </summary>
        /// <param name="serviceInterfaceType">The source service type.</param>
        /// <returns>Returns the service name that derives from the passed service type.</returns>
        public static string GetServiceNameFromServiceType(Type serviceInterfaceType)
        {
            if (serviceInterfaceType == null)
            {
                throw new ArgumentNullException("serviceInterfaceType");
            }

            // Only the short type name is used, for example "IMyService" for "My.Ns.IMyService",
            // to match the contract name used in discovery.
            return serviceInterfaceType.Name;
        }
    }
}
