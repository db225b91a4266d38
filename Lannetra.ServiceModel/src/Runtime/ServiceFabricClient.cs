namespace Lannetra.ServiceModel.Runtime {
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using FabricAdministration;
    using Core;
    using System.Linq;
    using System.ServiceModel.Channels;
    using Lannetra.ServiceModel.ClientFactories;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using UdpDiscovery;
    using System.Globalization;
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Helper class that can be used to connect to Service Fabric Hosts.
    /// </summary>
    public sealed class ServiceFabricClient : IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Represents the configuration of a ServiceFabricClient instance.
        /// </summary>
        public class ClientConfiguration
        {
            /// <summary>
            /// Both delegates are set by a factory method or constructor. ModifyEndpoint may stay
            /// null and is then skipped during endpoint processing.
            /// </summary>
            internal Action<EndpointInfo> ModifyEndpoint;
            internal Action<TimeSpan> OpenConnection;
        }

        /// <summary>
        /// Gets the properties of the client connection.
        /// </summary>
        public Dictionary<string, object> Properties { get; private set; }

        /// <summary>
        /// Gets or sets the name of the machine where the services are hosted on.
        /// </summary>
        internal string MachineName { get; set; }

        internal ClientConfiguration Configuration { get; private set; }

        /// <summary>
        /// Gets or sets the TCP port over which the services are exposed.
        /// </summary>
        internal int Port { get; set; }

        /// <summary>
        /// Gets or sets an object implementing the <see cref="T:Lannetra.ServiceModel.FabricAdministration.IFabricAdminService"/> interface which must be proxied to an external Fabric Administration Service.
        /// </summary>
        public IFabricAdminService AdminService { get; internal set; }

        /// <summary>
        /// Gets a value indicating to which Service Fabric mode the client connects to.
        /// </summary>
        public FabricAdminServiceClientMode ClientMode { get; private set; }

        /// <summary>
        /// Gets a value indicating the unique name used to discover a Service Fabric Endpoint.
        /// This proprerty is null when in 'NetTCP' mode.
        /// </summary>
        public string ServiceFabricIdentifier { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceFabricClient"/> class.
        /// </summary>
        public ServiceFabricClient()
        {
            this.Configuration = new ClientConfiguration();
            this.Properties = new Dictionary<string, object>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceFabricClient"/> class.
        /// </summary>
        /// <param name="uniqueName">
        /// A unique identifier to discover the Service Fabric Host.
        /// </param>
        /// <remarks>
        /// A unique identifier can be a hostname for unicast discovery or a valid IP-address for multicast discovery.
        /// </remarks>
        [Obsolete( "Will be removed in the future" )]
        public ServiceFabricClient(string uniqueName) :
            this(uniqueName, FabricAdminServiceClientMode.Default)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceFabricClient"/> class.
        /// </summary>
        /// <param name="uniqueName">
        /// A unique identifier to discover the Service Fabric Host.
        /// </param>
        /// <param name="clientMode">
        /// The <see cref="FabricAdminServiceClientMode"/> to use.
        /// </param>
        /// <remarks>
        /// A unique identifier can be a hostname for unicast discovery or a valid IP-address for multicast discovery.
        /// </remarks>
        [Obsolete("Will be removed in the future")]
        public ServiceFabricClient(string uniqueName, FabricAdminServiceClientMode clientMode)
        {
            this.Configuration = new ClientConfiguration();
            this.Properties = new Dictionary<string, object>();

            // Check clientMode and throw exception if needed.
            if (clientMode == FabricAdminServiceClientMode.NetTcpWithoutDiscovery)
            {
                // This mode needs a machine name and port, which only the (machineName, port)
                // constructor supplies.
                throw new ArgumentException("NetTcpWithoutDiscovery mode is not allowed. Use ServiceFabricClient( machineName, port ) constructor instead", "clientMode");
            }

            this.ServiceFabricIdentifier = uniqueName;
            this.ClientMode = clientMode;

            this.InitLegacyBehavior();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceFabricClient"/> class.
        /// </summary>
        /// <param name="machineName">
        /// The name of the machine where the services are hosted on. 
        /// </param>
        /// <param name="port">
        /// The name of the TCP port over which the services are exposed.
        /// </param>
        /// <param name="useMachineNameForAllServiceRequests">
        /// This value is ignored.
        /// </param>
        /// <remarks>
        /// The client will communicate with the administration service to determine available services, so
        /// the administration service must be listening on the machine and port passed into this constructor.
        /// </remarks>
        [Obsolete("Will be removed in the future")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public ServiceFabricClient(string machineName, int port, bool useMachineNameForAllServiceRequests = true)
        {
            this.Configuration = new ClientConfiguration();
            this.Properties = new Dictionary<string, object>();

            // Preserve constructor values for creating proxy on lazy load
            this.Port = port;
            this.MachineName = machineName;

            // This mode is fixed here and cannot be chosen through the uniqueName constructors.
            this.ClientMode = FabricAdminServiceClientMode.NetTcpWithoutDiscovery;

            this.InitLegacyBehavior();
        }

        /// <summary>
        /// Creates an new <see cref="ServiceFabricClient"/> that is using the new virtual networking.
        /// </summary>
        /// <param name="port">
        /// The name of the TCP port over which the services are exposed.
        /// </param>
        /// <param name="hostType">
        /// Indicates if the client should connect to 'localhost' or 'Host.Local'.
        /// It is recommended to always use 'localhost' unless you cannot use 'localhost' in windows-specific bindings.
        /// The host type in use is stored in <see cref="Properties"/> under the key 'HostNameType' when the connection is opened.
        /// </param>
        /// <returns>
        /// A new <see cref="ServiceFabricClient"/> that is using the new virtual networking.
        /// </returns>
        public static ServiceFabricClient NewFromLocalEnvironment(int port, HostNameType hostType = HostNameType.Localhost)
        {
            var localHandler = new LocalConnectionHandler( port, hostType );

            ServiceFabricClient result = new ServiceFabricClient();

            // AdminService is assigned only inside this delegate, so Open must run before any
            // query method on a client created here. The same handler is reused on every Open.
            result.Configuration.OpenConnection = (timeout) =>
            {
                localHandler.OpenConnection( timeout );
                result.AdminService = localHandler.AdminServiceClient;
                // Repeated Open calls overwrite the stored host type instead of failing on a
                // duplicate Add.
                if ( result.Properties.ContainsKey( "HostNameType" ) )
                {
                    result.Properties[ "HostNameType" ] = localHandler.FabricHostType;
                }
                else
                {
                    result.Properties.Add( "HostNameType", localHandler.FabricHostType );
                }
            };

            result.Configuration.ModifyEndpoint = localHandler.ModifyEndpoint;

            return result;
        }

        /// <summary>
        /// Initialize the clients that does not use the new virtual networking.
        /// </summary>
        private void InitLegacyBehavior()
        {
            var legacyHandler = new LegacyConnectionHandler( this );
            this.Configuration.OpenConnection = ( ts ) =>
            {
                // Port is read when Open runs, not when the constructor ran.
                legacyHandler.OpenConnection( new TimeSpan(), this.Port );
            };
            this.Configuration.ModifyEndpoint = legacyHandler.ModifyEndpoint;
        }

        /// <summary>
        /// Gets all channel factories for a given service contract.
        /// </summary>
        /// <typeparam name="T">
        /// The service contract to use.
        /// </typeparam>
        /// <param name="serviceProperties">
        /// A <see cref="NameValueCollection"/> - if <see langword="null"/> all endpoint are returned.
        /// </param>
        /// <returns>
        /// A list of <see cref="ChannelFactory{T}"/> for a given service contract.
        /// </returns>
        private ReadOnlyCollection<ChannelFactory<T>> GetChannelFactories<T>(NameValueCollection serviceProperties = null) where T : class
        {
            this.CheckIfObjectIsDisposed();

            // The host list is materialized once so the property filter and the contract query
            // enumerate the same snapshot.
            var serviceDetails = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, serviceProperties);
            var result = new List<ChannelFactory<T>>();

            foreach (var details in serviceDetails)
            {
                if ( this.Configuration.ModifyEndpoint != null )
                {
                    // The endpoint is modified in place before the factory is created, so the
                    // factory sees the adjusted endpoint.
                    this.Configuration.ModifyEndpoint( details.Item2 );
                }
                var clientEndpoint = CreateClientEndpointFactory( details.Item2 );

                if ( clientEndpoint != null )
                {
                    // The fabric info is queried again for each endpoint rather than once per
                    // call.
                    var channelFactory = clientEndpoint.CreateChannelFactory<T>( details.Item1, this.AdminService.GetServiceFabricInfo(), details.Item2 );

                    if ( channelFactory != null )
                    {
                        result.Add( channelFactory );
                    }
                }
            }

            return result.AsReadOnly();
        }

        /// <summary>
        /// Gets all client factories for a given service contract.
        /// </summary>
        /// <typeparam name="T">
        /// The service contract to use.
        /// </typeparam>
        /// <param name="serviceProperties">
        /// A <see cref="NameValueCollection"/> - if <see langword="null"/> all endpoint are returned.
        /// </param>
        /// <returns>
        /// A list of <see cref="ClientFactory{T}"/> for a given service contract.
        /// </returns>
        private ReadOnlyCollection<ClientFactory<T>> GetClientFactories<T>(NameValueCollection serviceProperties = null) where T : class
        {
            this.CheckIfObjectIsDisposed();

            var serviceDetails = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, serviceProperties);
            var result = new List<ClientFactory<T>>();

            foreach (var details in serviceDetails)
            {
                if ( this.Configuration.ModifyEndpoint != null )
                {
                    this.Configuration.ModifyEndpoint( details.Item2 );
                }

                var clientEndpoint = CreateClientEndpointFactory( details.Item2 );

                if ( clientEndpoint != null )
                {
                    var clientFactory = clientEndpoint.CreateClientFactory<T>( details.Item1, this.AdminService.GetServiceFabricInfo(), details.Item2 );

                    if ( clientFactory != null )
                    {
                        result.Add( clientFactory );
                    }
                }
            }

            return result.AsReadOnly();
        }

        /// <summary>
        ///    Open the connection required to query the remote fabric administration services.
        /// </summary>
        /// <param name="timeout">
        ///   The timeout used to open a connection with the fabric administration service.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void Open(TimeSpan timeout = new TimeSpan())
        {
            this.CheckIfObjectIsDisposed();
           
            this.Configuration.OpenConnection( timeout );
        }

        /// <summary>
        /// Gets the name of the host the services are hosted on.
        /// </summary>
        internal string HostName { get; set; }

        /// <summary>
        /// This method queries the administration service to retrieve service endpoint information of existing and active services.
        /// </summary>
        /// <param name="servicesHosts">
        /// The list of all services hosts to search for service endpoints.
        /// </param>
        /// <param name="serviceTypeName">
        /// The name of the interface which is used to search for hosting services.
        /// </param>
        /// <param name="serviceProperties">
        /// A <see cref="NameValueCollection"/> - if <see langword="null"/> all endpoint are returned.
        /// </param>
        /// <returns>
        /// A list of services hosts and containing endpoint information.
        /// </returns>
        internal static List<Tuple<ServiceHostInfo, EndpointInfo>> QueryServiceEndpoints(
            IEnumerable<ServiceHostInfo> servicesHosts, string serviceTypeName, NameValueCollection serviceProperties = null )
        {
            // A null collection skips property filtering entirely. An empty collection has no
            // keys, so every host passes the loop as well.
            if ( serviceProperties != null )
            {
                // Filter by properties.
                var accu = new List<ServiceHostInfo>();
                foreach ( var hostInfo in servicesHosts )
                {
                    bool matches = true;

                    foreach ( var key in serviceProperties.AllKeys )
                    {
                        // A host matches only if every requested key has a host property with the
                        // same key ignoring case, a null or whitespace Section, and a string value
                        // equal ignoring case. Example: {"Region"="north"} matches Key "REGION",
                        // Value "North", Section "", but not the same pair in a named section or
                        // with a non-string value.
                        if ( !hostInfo.Properties.Any( p => string.Compare( key, p.Key, StringComparison.OrdinalIgnoreCase ) == 0
                                                        && string.IsNullOrWhiteSpace( p.Section )
                                                        && p.Value is string
                                                        && string.Compare( serviceProperties[ key ], p.Value.ToString(), StringComparison.OrdinalIgnoreCase ) == 0 ) )
                        {
                            matches = false;
                            break;
                        }
                    }

                    if ( matches )
                    {
                        accu.Add( hostInfo );
                    }
                }

                servicesHosts = accu;
            }

            // Filter by contract name.
            var query = from hostInfo in servicesHosts
                        from endpointInfo in hostInfo.Endpoints
                        where endpointInfo.ContractTypeName.EndsWith( serviceTypeName, StringComparison.OrdinalIgnoreCase )
                        select new { hostInfo, info = endpointInfo };

            var result = query
                .Select( a => new { a, a.info } )
                .Select( a => Tuple.Create( a.a.hostInfo, a.info ) )
                .ToList();

            return result;
        }

        private void CheckIfObjectIsDisposed()
        {
            // Every public entry point calls this first, so all of them throw
            // ObjectDisposedException after Dispose.
            if (this._disposed)
            {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }

        private void Dispose(bool disposing)
        {
            if (!this._disposed)
            {
                // Closes the admin service channel, so its session is released on the server. Calling it again has
                // no further effect.
                if (disposing)
                {
                    (this.AdminService as IDisposable)?.Dispose();
                }
                this._disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            // The finalizer would only repeat the flag change, so it is skipped.
            GC.SuppressFinalize(this);
        }

        ~ServiceFabricClient()
        {
            this.Dispose(false);
        }

        /// <summary>
        ///    This is providing a way to create a client endpoint factory.
        ///    The client endpoint factory type is specified in the <paramref name="endpointInfo"/> property ("ClientEndpointFactory").
        /// </summary>
        /// <returns>
        ///    Return the client endpoint factory stored in property
        /// </returns>
        internal static Lannetra.ServiceModel.ClientFactories.IFactory CreateClientEndpointFactory(EndpointInfo endpointInfo )
        {
            if ( endpointInfo == null )
            {
                throw new ArgumentNullException( "endpointInfo" );
            }

            // The key comparison is ordinal and case-sensitive. Zero entries or duplicate entries
            // both throw here, so the Single below cannot fail on count.
            if ( endpointInfo.Properties.Where( a => a.Key == "ClientEndpointFactory" ).Count() != 1 )
            {
                throw new ArgumentException( string.Format( CultureInfo.InvariantCulture, "The property 'ClientEndpointFactory' is not set in endpointInfo.Properties" ), "endpointInfo" );
            }

            // The cast throws InvalidCastException if the stored value is not a string.
            var type = endpointInfo.Properties.Where( a => a.Key == "ClientEndpointFactory" ).Select( t => (string) t.Value ).Single();
            // With throwOnError false, an unresolvable name yields null instead of an exception.
            // Types outside the calling assembly and mscorlib need an assembly-qualified name.
            var factoryType = Type.GetType( type, false );
            if ( factoryType == null )
            {
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Fail to resolve type of type name {0}.", type ) );
            }

            if ( !typeof( Lannetra.ServiceModel.ClientFactories.IFactory ).IsAssignableFrom( factoryType ) )
            {
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Fail to create instance of type {0}. The the client factory has no interface of type IClientEndpointFactory.", type ) );
            }

            // Requires a public parameterless constructor. A new factory instance is created for
            // every endpoint on every call.
            var cef = Activator.CreateInstance( factoryType ) as Lannetra.ServiceModel.ClientFactories.IFactory;
            if ( cef == null )
            {
                throw new InvalidOperationException( string.Format( CultureInfo.InvariantCulture, "Fail to create instance of type {0}. The the client factory has no interface of type IClientEndpointFactory.", type ) );
            }

            return cef;
        }

        #region Create Channels and Clients
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public T CreateChannel<T>(string endpointConfigurationName, EndpointIdentity endpointIdentity = null) where T : class
        {
            this.CheckIfObjectIsDisposed();

            var channels = this.CreateChannels<T>(endpointConfigurationName, endpointIdentity);

            // More than one endpoint throws. No endpoint returns null instead of throwing.
            if (channels.Count > 1)
            {
                throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture,
                                                                    "Service {0} found {1} times, but expected one.", typeof(T).Name, channels.Count));
            }

            return channels.FirstOrDefault();
        }

        public T CreateChannel<T>() where T : class
        {
            this.CheckIfObjectIsDisposed();

            var channels = this.CreateChannels<T>();
            // SingleOrDefault returns null for no endpoint and throws InvalidOperationException
            // for more than one.
            return channels.SingleOrDefault();
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
        public IList<T> CreateChannels<T>(string endpointConfigurationName, EndpointIdentity endpointIdentity = null) where T : class
        {
            this.CheckIfObjectIsDisposed();

            List<T> result = new List<T>();

            // This overload applies no property filter. It skips ModifyEndpoint and the
            // ClientEndpointFactory property, building the address straight from the reported
            // endpoint.
            var serviceDetails = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, null);
            
            foreach (var details in serviceDetails)
            {
                {
                    var channelFactory = new ChannelFactory<T>(endpointConfigurationName, new EndpointAddress(details.Item2.EndpointAddress, endpointIdentity));
                    result.Add(channelFactory.CreateChannel());
                }
            }

            return result;
        }

        public IList<T> CreateChannels<T>() where T : class
        {
            this.CheckIfObjectIsDisposed();

            List<T> result = new List<T>();
            
            foreach (var fctry in GetChannelFactories<T>())
            {
                result.Add(fctry.CreateChannel());
            }

            return result;
        }


        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public IClientProxy<T> CreateClient<T>(NameValueCollection serviceProperties = null, object instance = null) where T : class
        {
            this.CheckIfObjectIsDisposed();

            var fctries = GetClientFactories<T>(serviceProperties);

            // Unlike CreateChannel, both zero and multiple matches throw here, so a returned proxy
            // always comes from exactly one endpoint.
            if ( !fctries.Any() )
            {
                throw new ServiceEndpointNotFoundException( string.Format( CultureInfo.InvariantCulture, "No endpoint found for service {0}", typeof( T ).Name ) );
            }

            if (fctries.Count > 1)
            {
                throw new ServiceEndpointNotFoundException(string.Format(CultureInfo.InvariantCulture, "Multiple endpoints found for service {0}", typeof(T).Name));
            }

            ClientFactory<T> fctry = fctries.First();

            IClientProxy<T> result = fctry.CreateClient(instance);

            return result;
        }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "C")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public TC CreateClient<T, TC>(string endpointConfigurationName, EndpointIdentity endpointIdentity = null) where T : class where TC : ClientBase<T>, new()
        {
            this.CheckIfObjectIsDisposed();

            var clients = this.CreateClients<T, TC>(endpointConfigurationName, endpointIdentity);

            // More than one match throws ServiceDiscoveryCountException. No match returns null.
            if (clients.Count > 1)
            {
                throw new ServiceDiscoveryCountException( string.Format( CultureInfo.InvariantCulture,
                        "Service {0} found {1} times, but expected one.", typeof( T ).Name, clients.Count ) );
            }

            return clients.FirstOrDefault();
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "C")]
        public IList<TC> CreateClients<T, TC>(string endpointConfigurationName, EndpointIdentity endpointIdentity = null) where T : class where TC : ClientBase<T>, new()
        {
            this.CheckIfObjectIsDisposed();

            List<TC> result = new List<TC>();

            var serviceDetails = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, null);
            
            foreach (var details in serviceDetails)
            {
                // TC must have a public (string, EndpointAddress) constructor. The new()
                // constraint does not guarantee it, and Activator throws MissingMethodException
                // without it.
                TC client = (TC)Activator.CreateInstance( typeof( TC ), endpointConfigurationName, new EndpointAddress( details.Item2.EndpointAddress, endpointIdentity ) );
                result.Add(client);
            }

            return result;
        }

        #endregion

        #region Service Endpoint Methods

        /// <summary>
        /// Gets the first endpoint address for a given service.
        /// </summary>
        /// <typeparam name="T">
        /// The service type to get the endpoint for.
        /// </typeparam>
        /// <returns>
        /// The first endpoint address.
        /// </returns>
        public Uri GetEndpointAddress<T>( ) where T : class
        {
            this.CheckIfObjectIsDisposed();

            var endpoints = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, null);

            // The count is per matching endpoint, not per host, so one host exposing the contract
            // twice also throws. No match returns null.
            if ( endpoints.Count > 1 )
            {
                throw new ServiceDiscoveryCountException( String.Format( CultureInfo.InvariantCulture,
                                        "Service {0} found {1} times, but expected one.", typeof( T ).Name, endpoints.Count ) );
            }

            return endpoints.Select( epi => epi.Item2.EndpointAddress ).FirstOrDefault();
        }

        /// <summary>
        /// Gets a list of endpoints addresses for a given service.
        /// </summary>
        /// <typeparam name="T">
        /// The service type to get the endpoint for.
        /// </typeparam>
        /// <returns>
        /// A list of endpoints addresses.
        /// </returns>

        public IList<Uri> GetEndpointAddresses<T>( ) where T : class
        {
            this.CheckIfObjectIsDisposed();

            var endpoints = QueryServiceEndpoints(this.AdminService.ServiceHosts().ToList(), typeof(T).Name, null);

            // Returns an empty list when nothing matches. Nothing is thrown for multiple matches.
            return endpoints.Select( epi => epi.Item2.EndpointAddress ).ToList();
        }

        #endregion
    }
}
