/*
 * Creates and caches one WCF ServiceHost for a service type or instance, optionally configured
 * from a separate file named by the "ConfigFile" parameter. CreateServiceHost merges that file's
 * base addresses with automatic base addresses for schemes the file leaves out. It then sets the
 * static CustomConfigServiceHost.ConfigFilename, builds the host, and calls EnableDiscovery to add
 * default, UDP discovery and MEX endpoints. ServiceTypeOrInstance and Parameters must be set
 * before the first call; later calls return the cached host.
 */
using System;
using Lannetra.ServiceModel.Core;
using System.ServiceModel;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Lannetra.ServiceModel.Utils;
using System.ServiceModel.Discovery;
using System.ServiceModel.Channels;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.Description;
using System.Globalization;

namespace Lannetra.ServiceModel.ServiceFactories
{
	/// <summary>
	/// Default implementation of IServiceHostFactory for WCF services.
	/// Used to create a host for a WCF service using a location of a configuration file instead of a type name.
	/// </summary>
	public sealed class ConfigFileServiceHostFactory : IServiceHostFactory
	{
		#region public Methods

		#region constructors

		/// <summary>
		/// Construct a factory for creating hosts for a WCF service.
		/// </summary>
		/// <remarks>The hosting application is expected to provide a values for <see cref="ServiceTypeOrInstance"/>
		/// and <see cref="IServiceHostFactory.Parameters"/> before calling the <see cref="CreateServiceHost"/> method.</remarks>
		public ConfigFileServiceHostFactory()
		{
			// Starts empty, so a factory without a "ConfigFile" entry still works and uses the
			// standard configuration.
			Parameters = new Hashtable();
		}

		#endregion

		/// <summary> Enables dynamic discovery of the WCF service through Web Service Discovery protocol (WS-Discovery).
		/// The service will be registered into the WS-Discovery mechanism, making it possible to find it just by
		/// querying the WS-Discovery sources.</summary>
		/// <param name="host">The host.</param>
		/// <param name="enableMex">if set to <c>true</c> [enable mex].</param>
		/// <exception cref="System.ArgumentNullException">host</exception>
		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public static void EnableDiscovery(ServiceHost host, bool enableMex = true)
		{
            if (host == null) { throw new ArgumentNullException(nameof(host)); }

			// Add default endpoints to host
			if (host.Description.Endpoints.Count == 0)
			{
				// Default endpoints are only generated when neither the configuration nor code has
				// added any endpoint.
				if (IsMono)
				{
					AddDefaultEndpointsOnMono(host);
				}
				else
				{
					AddDefaultEndpoints(host);
				}
			}

			// Mono's WCF has no discovery service side (the UDP endpoint throws) and its MEX fails on a tcp port
			// already in use: both are left out there.
			if (IsMono)
			{
				// Returning here also skips the MEX endpoints, even when enableMex is true.
				return;
			}

			// Add the UDP discovery endpoint.
			host.AddServiceEndpoint(new UdpDiscoveryEndpoint());

			//Add the service discovery behavior. Makes it possible to search for the service.
			ServiceDiscoveryBehavior serviceDiscoveryBehavior = new ServiceDiscoveryBehavior();
			// The behavior lets the host answer discovery probes that arrive on the UDP endpoint
			// added above.
			host.Description.Behaviors.Add(serviceDiscoveryBehavior);

			// Add mex endpoints for tcp/pipe/http
			if (enableMex)
			{
				// An existing metadata behavior from the configuration is reused, since the
				// behaviors collection accepts only one item per type.
				if (host.Description.Behaviors.Find<ServiceMetadataBehavior>() == null)
				{
					host.Description.Behaviors.Add(new ServiceMetadataBehavior());
				}
				foreach (var item in host.BaseAddresses)
				{
					Binding binding = null;

					if (item.Scheme == "net.tcp")
					{
						binding = MetadataExchangeBindings.CreateMexTcpBinding();
					}
					if (item.Scheme == "net.pipe")
					{
						binding = MetadataExchangeBindings.CreateMexNamedPipeBinding();
					}
					if (item.Scheme == "http")
					{
						binding = MetadataExchangeBindings.CreateMexHttpBinding();
					}
					if (binding !=  null)
						host.AddServiceEndpoint(typeof(IMetadataExchange), binding, "MEX");
				}
			}
		}

		/// <summary>
		/// Detects the Mono runtime by the presence of its Mono.Runtime type.
		/// </summary>
		private static bool IsMono
		{
			get { return Type.GetType("Mono.Runtime") != null; }
		}

		/// <summary>
		/// Kept in a method of its own: ServiceHostBase.AddDefaultEndpoints is missing in Mono, where calling
		/// it fails when the calling method is compiled.
		/// </summary>
		private static void AddDefaultEndpoints(ServiceHost host)
		{
			host.AddDefaultEndpoints();
		}

		/// <summary>
		/// Mono: one endpoint per base address and service contract, with the default binding of the scheme.
		/// </summary>
		private static void AddDefaultEndpointsOnMono(ServiceHost host)
		{
			// Only interfaces implemented by the service type that carry ServiceContractAttribute
			// directly become endpoints; the false argument skips inherited attributes.
			var contracts = host.Description.ServiceType.GetInterfaces().Where(i => i.IsDefined(typeof(ServiceContractAttribute), false)).ToList();
			foreach (var baseAddress in host.BaseAddresses)
			{
				// Uses the same scheme table as the MEX loop; a base address with any other scheme
				// gets a null binding and therefore no endpoint.
				Binding binding = baseAddress.Scheme == "net.tcp" ? new NetTcpBinding()
					: baseAddress.Scheme == "net.pipe" ? new NetNamedPipeBinding()
					: baseAddress.Scheme == "http" ? (Binding)new BasicHttpBinding() : null;
				for (int i = 0; binding != null && i < contracts.Count; i++)
				{
					// The empty relative address puts every contract's endpoint at the base
					// address itself, and all contracts on one base address share one binding
					// instance.
					host.AddServiceEndpoint(contracts[i], binding, string.Empty);
				}
			}
		}

        #region properties

        /// <summary>
		/// Gets the shared service host created by the factory.
		/// </summary>
		/// <value>The service host.</value>
		private ServiceHost ServiceHost { get; set; }

		/// <summary>
		/// Gets or sets either the name of the service type to create an instance of, or the instance of a service to host.
		/// </summary>
		/// <value>The service type or instance.</value>
		/// <seealso cref="Type.AssemblyQualifiedName"/>
		/// <seealso cref="Type.GetType(string)"/>
		/// <seealso cref="Type.GetType(string, bool)"/>
		/// <seealso cref="Type.GetType(string, bool, bool)"/>
		public object ServiceTypeOrInstance { get; set; }

		/// <summary>
		/// Bag of parameters defined by the host for creation of a service.
		/// For the purposes of this implementation of the contract we use
		/// a single keyed parameter that contains the name of the contract for the endpoint.
		/// </summary>
		/// <value>The parameters.</value>
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public Hashtable Parameters { get; set; }

		/// <summary>
		/// Gets or sets the service fabric info.
		/// </summary>
		/// <value>The service fabric info.</value>
		public ServiceFabricInfo ServiceFabricInfo { get; set; }


		#endregion

		/// <summary>
		/// Creates the service host.
		/// </summary>
		/// <returns>A new <see cref="ServiceHost"/> for connecting to the service.
		/// The caller must dispose this host.</returns>
		[SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope")]
		public ServiceHost CreateServiceHost()
		{
			// The host is cached after the first success, so later changes to
			// ServiceTypeOrInstance or Parameters do not affect the returned host.
			if (ServiceHost != null) { return ServiceHost; }

			if (ServiceTypeOrInstance == null)
				throw new InvalidOperationException($"{nameof(ServiceTypeOrInstance)} is null");

			// checked wether the configuration file specified by the parameters exists.
			var isinstance = !(ServiceTypeOrInstance is Type);
			// A Type lets the host create service instances itself. Anything else is hosted as the
			// single service instance, and its runtime type is used for the lookups below.
			var serviceType = isinstance ? ServiceTypeOrInstance.GetType() : (Type)ServiceTypeOrInstance;
            var configFile = Parameters.ContainsKey("ConfigFile") ? (string)Parameters["ConfigFile"] : null;

			// A missing file is reported before any host is built.
			if (configFile != null && !File.Exists(configFile))
			{
				throw new FileNotFoundException("The config file to create the service host doesn't exists.", configFile);
			}
			// find out wheter the Mex infrastructure should be generated for the current service type
			bool enableMex = ServiceHostHelper.EnableMex(serviceType);

			// Create a List of ConfigBase addresses with all base addresses specified in the config file
			List<Uri> baseAddressListInConfig = new List<Uri>();
			if (!string.IsNullOrWhiteSpace(configFile))
			{
				baseAddressListInConfig = ServiceHostHelper.GetBaseAddressListFromConfigFile(configFile, serviceType.FullName);
			}

			// Get all automatic base addresses whose scheme is not already used in the config file.
			List<Uri> baseAddressList = ServiceHostHelper.GetAutoBaseAddresses(serviceType);
			List<Uri> autoBaseAddressList = baseAddressList.Where(uri => baseAddressListInConfig.Count(configUri => configUri.Scheme == uri.Scheme) == 0).ToList();
			
			ServiceHost newHost = null;
			try
			{
				if (autoBaseAddressList.Count > 0)
				{
					// Must be set before construction, because the ServiceHost constructor calls
					// ApplyConfiguration, which reads this static field and then clears it.
					CustomConfigServiceHost.ConfigFilename = configFile;
					if (isinstance)
					{
						newHost = new CustomConfigServiceHost(ServiceTypeOrInstance, autoBaseAddressList.ToArray());
					}
					else
					{
						newHost = new CustomConfigServiceHost(serviceType, autoBaseAddressList.ToArray());
					}
				}
				else
				{
					// There are no additional base addresses to add.
					CustomConfigServiceHost.ConfigFilename = configFile;
					if (isinstance)
					{
						newHost = new CustomConfigServiceHost(ServiceTypeOrInstance);
					}
					else
					{
						newHost = new CustomConfigServiceHost(serviceType);
					}
				}

				// Enable discovery mechanism. Now the services that are running in this process, are searchable.
				EnableDiscovery(newHost, enableMex);
			}
			catch (Exception e)
			{
				// The exception that is thrown when a service cannot be activated
				throw new ServiceActivationException(string.Format(CultureInfo.InvariantCulture, "Unable to create a new service host of type '{0}'", serviceType), e);
			}

			// Only a fully built host is cached; after an exception the property stays null and
			// the next call tries again.
			ServiceHost = newHost;
			return newHost;
		}

		/// <summary>
		/// Gets the service host information.
		/// </summary>
		/// <value>The service host information.</value>
		public ServiceHostInfo ServiceHostInfo
		{
			get
			{
				// Describes the cached host, so reading this before CreateServiceHost passes null
				// to the helper.
				return ServiceHostHelper.GetServiceHostInfoObject(ServiceHost);
			}
		}

		#endregion
	}

}
