namespace Lannetra.ServiceModel.ServiceLoader
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Collections;
    using System.Configuration;
    using System.Reflection;
    using System.ServiceModel;
    using System.ServiceModel.Configuration;

    using Lannetra.ServiceModel.Core;
    using Lannetra.ServiceModel.Runtime;
    using Lannetra.ServiceModel.ServiceFactories;

    /// <summary>
    /// A class implementing the <see cref="Lannetra.ServiceModel.Core.IServiceLoader"/> interface with respect to the system's configuration file.
    /// </summary>
    public class ConfigurationFileLoader : IServiceLoader
    {
        #region Methods

        /// <summary>
        /// Gets the service host information.
        /// </summary>
        /// <param name="serviceHost">The instance of <see cref="System.ServiceModel.ServiceHost"/> that should be used to construct the <see cref="Lannetra.ServiceModel.Core.ServiceHostInfo"/> object.</param>
        /// <returns>
        /// The service's host information.
        /// </returns>
        public static ServiceHostInfo GetServiceHostInfo(ServiceHost serviceHost)
        {
            // Host information is built by the shared helper, so this stays in line with hosts
            // created elsewhere.
            return ServiceHostHelper.GetServiceHostInfoObject(serviceHost);
        }

        /// <summary>
        /// Gets the associated service instances defined in the system's configuration file.
        /// </summary>
        /// <param name="applicationDescription">The service startup description.</param>
        /// <returns>
        /// A read-only collection of <see cref="System.ServiceModel.ServiceHost"/>
        /// </returns>
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods", MessageId = "System.Reflection.Assembly.LoadFrom")]
        public static ReadOnlyCollection<ServiceHost> GetServiceHosts(ApplicationDescription applicationDescription)
        {
            if (applicationDescription == null)
            {
                throw new ArgumentNullException("applicationDescription");
            }

            // open WCF configuration and serviceModel section
            var serviceHostCollection = new List<ServiceHost>();
            // This reads the configuration of the running executable, not the service's own
            // configuration file; inside an isolated domain that is the file set on the domain
            // setup.
            var configuration = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            var serviceModel = configuration.GetSectionGroup("system.serviceModel") as ServiceModelSectionGroup;

            // are there any services defined?
            if (serviceModel == null)
            {
                // A missing system.serviceModel group is treated as a failed activation rather
                // than an empty result.
                throw new ServiceActivationException("ModelSectionGroup must be set.");
            }

            // An empty services list is an error here, unlike in GetServiceInstantiationInfos,
            // which returns an empty collection when no configuration file is given.
            if (serviceModel.Services.Services.Count == 0)
            {
                string message = string.Format(CultureInfo.InvariantCulture, "No services found in assembly '{0}'", applicationDescription.ServiceAssemblyFileName);
                throw new ServiceActivationException(message);
            }

            // load the service assembly from the file
            var serviceAssembly = Assembly.LoadFrom(applicationDescription.ServiceAssemblyFileName);

            // for each service that is found in the configuration file a service host
            // instance has to be created
            Type typeFromConfigFile = null;

            ConfigFileServiceHostFactory serviceHostFactory;
            foreach (ServiceElement service in serviceModel.Services.Services)
            {
                // The configured service name must be the full type name inside the loaded
                // assembly; a name that does not resolve stops the whole load, so hosts created
                // earlier in this loop are never returned.
                typeFromConfigFile = serviceAssembly.GetType(service.Name);
                if (typeFromConfigFile == null)
                {
                    string message = string.Format(
                        CultureInfo.InvariantCulture,
                        "Fail to resolve WCF Service type: '{0}' (Host: {1}) to the corresponding type.",
                        service.Name,
                        service.Host);

                    throw new ServiceActivationException(message);
                }

                // A new factory is made for each service so each host gets its own service type.
                serviceHostFactory = new ConfigFileServiceHostFactory();
                serviceHostFactory.ServiceTypeOrInstance = typeFromConfigFile;

                var currentServiceHost = serviceHostFactory.CreateServiceHost();
                serviceHostCollection.Add(currentServiceHost);
            }

            // Hosts are returned in the order the services appear in the configuration file.
            return serviceHostCollection.AsReadOnly();
        }

        /// <summary>
        /// Gets the service instantiation information.
        /// </summary>
        /// <param name="serviceFabricInfo">The service fabric information.</param>
        /// <param name="applicationDescription">The service startup description.</param>
        /// <returns>A collection of service instantiation information object.</returns>
        /// <exception cref="System.ArgumentNullException">Parameter applicationDescription is null.</exception>
        public ReadOnlyCollection<ServiceInstantiationInfo> GetServiceInstantiationInfos(ServiceFabricInfo serviceFabricInfo, ApplicationDescription applicationDescription)
        {
            if (applicationDescription == null)
            {
                throw new ArgumentNullException("applicationDescription");
            }

            // If the configuration file is not set than the host can't initialize services
            // * thus initialize an empty one
            if (string.IsNullOrWhiteSpace(applicationDescription.ServiceConfigFileName))
            {
                // With no configuration file, no services can be described, so an empty read-only
                // list is returned instead of throwing.
                return new List<ServiceInstantiationInfo>().AsReadOnly();
            }

            // Initialize the file map with the service's configuration file
            // * thus we can define alternative config files
            var fileMap = new ExeConfigurationFileMap();
            // Mapping the file lets a service use a configuration file other than the executable's
            // own.
            fileMap.ExeConfigFilename = applicationDescription.ServiceConfigFileName;

            var configuration = ConfigurationManager.OpenMappedExeConfiguration(
                fileMap,
                ConfigurationUserLevel.None);

            var serviceModel = ServiceModelSectionGroup.GetSectionGroup(configuration);
            var instantiationInfos = new List<ServiceInstantiationInfo>();

            ServiceInstantiationInfo instantiationInfo;
            Type serviceType;
            // If the mapped file has no services, the result is an empty list.
            foreach (ServiceElement service in serviceModel.Services.Services)
            {
                instantiationInfo = new ServiceInstantiationInfo();
                instantiationInfo.Factory = new ConfigFileServiceHostFactory();

                // The type is resolved by an assembly-qualified name built from the file name
                // without its extension, for example "Foo.Bar, MyService" for
                // "C:\svc\MyService.dll"; this needs the assembly to be loadable by that name from
                // the current domain.
                serviceType = Type.GetType(service.Name + ", " + Path.GetFileNameWithoutExtension(applicationDescription.ServiceAssemblyFileName));
                instantiationInfo.Factory.ServiceTypeOrInstance = serviceType;

                var parameters = new Hashtable();
                // The configuration file path goes to the factory under the key "ConfigFile".
                parameters.Add("ConfigFile", applicationDescription.ServiceConfigFileName);
                instantiationInfo.Factory.Parameters = parameters;
                instantiationInfo.Service = serviceType;
                instantiationInfos.Add(instantiationInfo);
            }

            return instantiationInfos.AsReadOnly();
        }
        #endregion
    }
}
