/*
 * Template for host factories. CreateServiceHost builds the host through the derived
 * OnCreateServiceHost, lets OnApplyServiceHostConfiguration configure it, and only then caches it,
 * so later calls return the same host. Derived classes read ServiceTypeOrInstance, Parameters and
 * ServiceFabricInfo, which callers such as AttributedServicesLoader set before the first call.
 */
using System;
using Lannetra.ServiceModel.Core;
using System.ServiceModel;
using System.Collections;
using Lannetra.ServiceModel.Utils;
using System.ServiceModel.Discovery;
using System.ServiceModel.Channels;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel.Description;

namespace Lannetra.ServiceModel.ServiceFactories
{
	public abstract class ServiceHostFactoryBase : IServiceHostFactory
	{
		/// <summary>
		/// Also true while ServiceTypeOrInstance is still null, because null is not a Type.
		/// </summary>
		public bool ServiceTypeIsInstance { get { return !(ServiceTypeOrInstance is Type); } }

		/// <summary>
		/// Gets the shared service host created by the factory.
		/// </summary>
		/// <value>The service host.</value>
		protected ServiceHost ServiceHost { get; set; }

		#region IServiceHostFactory Members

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
		[SuppressMessage("Microsoft.Usage", "CA2227:CollectionPropertiesShouldBeReadOnly")]
		public Hashtable Parameters { get; set; }

		/// <summary>
		/// Gets or sets the service fabric info.
		/// </summary>
		/// <value>The service fabric info.</value>
		public ServiceFabricInfo ServiceFabricInfo { get; set; }

		/// <summary>
		/// Creates and configures the service host according to the specification of the type or instance of the service.
		/// </summary>
		/// <returns>The newly created and configured service host, or if the host already exists the existing service host instance.</returns>
		public virtual ServiceHost CreateServiceHost()
		{
			if (ServiceHost == null)
			{
				ServiceHost serviceHost = OnCreateServiceHost();
				// Configuration runs before caching. If either step throws, ServiceHost stays null
				// and the next call starts over with a new host.
				OnApplyServiceHostConfiguration(serviceHost);
				ServiceHost = serviceHost;
			}
			return ServiceHost;
		}

		/// <summary>
		/// Gets the service host information.
		/// </summary>
		/// <value>The service host information.</value>
		public virtual ServiceHostInfo ServiceHostInfo
		{
			get
			{
				// Reflects the cached host, so it depends on CreateServiceHost having run first.
				return ServiceHostHelper.GetServiceHostInfoObject(ServiceHost);
			}
		}

		/// <summary>
		/// When implemented in a derived class, applies the configuration to the created service host.
		/// </summary>
		/// <param name="serviceHost">The service host.</param>
		protected abstract void OnApplyServiceHostConfiguration(ServiceHost serviceHost);

		/// <summary>
		/// When implemented in a derived class, creates the service host without any service addresses, but with an appropriate configuration.
		/// </summary>
		/// <returns>The newly created service host instance.</returns>
		protected abstract ServiceHost OnCreateServiceHost();
		#endregion
	}

}
