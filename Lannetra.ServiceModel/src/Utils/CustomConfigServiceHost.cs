/*
 * ServiceHost subclass that can take its WCF configuration from any file named by the static
 * ConfigFilename instead of the application's own config. ApplyConfiguration runs from the
 * ServiceHost constructor: it uses the file when it exists, otherwise the standard configuration,
 * and then clears the field, so callers set it immediately before each construction. From the
 * file, the service element whose name matches the service's configuration name is applied. On
 * Mono, base addresses and endpoints are added by hand.
 */
using System;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.Configuration;

namespace Lannetra.ServiceModel.Utils
{
	/*
	 * - Lannetra.ServiceModel.Utils.CustomConfigServiceHost class
	 * 
	 * The motivation of this class is to overcome the inflexibility of the loading
	 * of the configuration of the ServiceHost. It is a static part of the WCF runtime.
	 * With this implementation they make easier the process of loading configuration
	 * from an different configuration file.
	 */

	internal class CustomConfigServiceHost : ServiceHost
	{
		/// <summary>
		/// Shared by all instances and consumed by the next host constructed, so setting it and
		/// constructing the host have to happen together.
		/// </summary>
		public static string ConfigFilename;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomConfigServiceHost"/> class.
		/// </summary>
		/// <param name="serviceInstance">The service instance.</param>
		public CustomConfigServiceHost(object serviceInstance)
			: base (serviceInstance, new Uri[0])
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomConfigServiceHost"/> class.
		/// </summary>
		/// <param name="serviceInstance">The service instance.</param>
		/// <param name="baseAddresses">The base addresses.</param>
		public CustomConfigServiceHost(object serviceInstance, Uri[] baseAddresses)
			: base (serviceInstance, baseAddresses)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomConfigServiceHost"/> class.
		/// </summary>
		/// <param name="serviceType">Type of the service.</param>
		/// <param name="baseAddresses">The base addresses.</param>
		public CustomConfigServiceHost(Type serviceType, Uri[] baseAddresses)
			: base (serviceType, baseAddresses)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomConfigServiceHost"/> class.
		/// </summary>
		/// <param name="serviceType">Type of the service.</param>
		public CustomConfigServiceHost(Type serviceType)
			: base (serviceType, new Uri[0])
		{
		}

		/// <summary>
		/// When implemented in a derived class, causes the communication runtime to load the configuration file and apply it to the host.
		/// </summary>
		protected override void ApplyConfiguration()
		{
			// A null, empty or nonexistent path falls back to the standard application
			// configuration without error.
			if (string.IsNullOrEmpty(ConfigFilename) || !File.Exists(ConfigFilename))
			{
				base.ApplyConfiguration();
			}
			else
			{
				LoadConfigFromCustomLocation(ConfigFilename);
			}
			// Cleared after every construction, so a later host without a file of its own does not
			// pick up this one's file.
			ConfigFilename = null;
		}

		/// <summary>
		/// Loads the config from custom location.
		/// </summary>
		/// <param name="configFilename">The config filename.</param>
		/// <exception cref="ArgumentException"></exception>
		private void LoadConfigFromCustomLocation(string configFilename)
		{
			// Get the configuration data of the Application Configuration File
			ExeConfigurationFileMap configFileMap = new ExeConfigurationFileMap();
			// Only the exe-level file is mapped; machine-level settings are still merged in
			// beneath it.
			configFileMap.ExeConfigFilename = configFilename;

			// evaluate
			Configuration appConfig = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(appConfig);

            bool configured = false;
            // Mono leaves ConfigurationName empty here: there the service type's full name stands for it.
            string configurationName = string.IsNullOrEmpty(this.Description.ConfigurationName) ? this.Description.ServiceType.FullName : this.Description.ConfigurationName;
			foreach (ServiceElement service in serviceModel.Services.Services)
            {
                // Only the first service element with a matching name is applied; later elements
                // with the same name are skipped.
                if (!configured && service.Name == configurationName)
				{
					if (Type.GetType("Mono.Runtime") != null)
					{
						ApplyServiceElement(serviceModel, service);
					}
					else
					{
						this.LoadConfigurationSection(service);
					}
					configured = true;
				}
			}

			// A file that exists but lacks a matching service element is an error, not a fallback.
			if (!configured)
			{
				// Service informations don't exist an the configuration file of the service
				throw new ArgumentException("ServiceElement doesn't exist");
			}
		}

		/// <summary>
		/// Mono's LoadConfigurationSection does nothing: applies the base addresses and endpoints of the element
		/// (with their binding configuration) itself. Endpoint behaviours are left out.
		/// </summary>
		private void ApplyServiceElement(ServiceModelSectionGroup serviceModel, ServiceElement service)
		{
			foreach (BaseAddressElement baseAddress in service.Host.BaseAddresses)
			{
				// AddBaseAddress rejects a second address whose scheme is already present; the
				// factory only passes automatic addresses for schemes this file does not list.
				this.AddBaseAddress(new Uri(baseAddress.BaseAddress));
			}
			foreach (ServiceEndpointElement endpoint in service.Endpoints)
			{
				// The binding collection is looked up by the endpoint's binding name, for example
				// "netTcpBinding".
				var bindings = serviceModel.Bindings[endpoint.Binding];
				// A new binding of the collection's type starts with default settings.
				var binding = (Binding)Activator.CreateInstance(bindings.BindingType);
				// If no named binding configuration matches, the defaults stay in place.
				var configured = bindings.ConfiguredBindings.FirstOrDefault(b => b.Name == endpoint.BindingConfiguration);
				if (configured != null)
				{
					configured.ApplyConfiguration(binding);
				}
				// The contract is passed by its configured name, and the address as written,
				// relative or absolute.
				this.AddServiceEndpoint(endpoint.Contract, binding, endpoint.Address);
			}
		}
	}

}
