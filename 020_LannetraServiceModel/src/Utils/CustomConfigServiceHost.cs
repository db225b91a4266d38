using System;
using System.IO;
using System.ServiceModel;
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
			if (string.IsNullOrEmpty(ConfigFilename) || !File.Exists(ConfigFilename))
			{
				base.ApplyConfiguration();
			}
			else
			{
				LoadConfigFromCustomLocation(ConfigFilename);
			}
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
			configFileMap.ExeConfigFilename = configFilename;

			// evaluate
			Configuration appConfig = ConfigurationManager.OpenMappedExeConfiguration(configFileMap, ConfigurationUserLevel.None);
            ServiceModelSectionGroup serviceModel = ServiceModelSectionGroup.GetSectionGroup(appConfig);

            bool configured = false;
			foreach (ServiceElement service in serviceModel.Services.Services)
            {
                if (!configured && service.Name == this.Description.ConfigurationName)
				{
					this.LoadConfigurationSection(service);
					configured = true;
				}
			}

			if (!configured)
			{
				// Service informations don't exist an the configuration file of the service
				throw new ArgumentException("ServiceElement doesn't exist");
			}
		}
	}

}
