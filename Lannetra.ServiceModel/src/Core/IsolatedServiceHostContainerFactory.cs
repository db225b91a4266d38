namespace Lannetra.ServiceModel.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.ServiceModel;
    using System.Threading.Tasks;

    using Lannetra.ServiceModel.Runtime;

    /// <summary>
    /// The container holding all references that created with the <see cref="Lannetra.ServiceModel.Core.IsolatedServiceHostContainerFactory"/>.
    /// </summary>
    public static class IsolatedServiceHostContainerFactory
    {
        #region Methods

        /// <summary>
        /// Creates an isolated service host container.
        /// </summary>
        /// <param name="serviceFabricInfo">The service fabric information.</param>
        /// <param name="applicationDescription">The service startup description.</param>
        /// <returns>
        /// An instance of the service host container.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Parameter <paramref name="applicationDescription"/> can't be null.
        /// or Path must be set.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when a file is not found.</exception>
        public static IApplicationController CreateIsolatedServiceHostContainer(ServiceFabricInfo serviceFabricInfo, ApplicationDescription applicationDescription)
        {
            if (applicationDescription == null)
            {
                throw new ArgumentNullException("applicationDescription");
            }

            // An empty assembly path is reported as ArgumentNullException against the
            // serviceFabricInfo parameter.
            if (String.IsNullOrWhiteSpace(applicationDescription.ServiceAssemblyFileName))
            {
                throw new ArgumentNullException("serviceFabricInfo", "Path must be set.");
            }

            // Check whether the assembly file exists
            if (!File.Exists(applicationDescription.ServiceAssemblyFileName))
            {
                throw new FileNotFoundException(
                    String.Format(CultureInfo.InvariantCulture, "Assembly file '{0}' not found.", applicationDescription.ServiceAssemblyFileName),
                    applicationDescription.ServiceAssemblyFileName);
            }

            // Check whether the configuration file exists
            var configurationFile = applicationDescription.ServiceConfigFileName;
            // The configuration file is optional, but when it is named it must exist.
            if (!String.IsNullOrWhiteSpace(configurationFile))
            {
                if (!File.Exists(configurationFile))
                {
                    throw new FileNotFoundException(
                        String.Format(CultureInfo.InvariantCulture, "Assembly configuration file '{0}' not found.", configurationFile),
                        configurationFile);
                }
            }

            // Create a new application domain for the service
            var setup = new AppDomainSetup();
            // The domain's base directory is the assembly's folder so the service's dependencies
            // are resolved next to it.
            setup.ApplicationBase = Path.GetDirectoryName(applicationDescription.ServiceAssemblyFileName);
            // A new GUID in the name keeps the domain name unique even when the same assembly is
            // hosted more than once.
            setup.ApplicationName = Path.GetFileNameWithoutExtension(applicationDescription.ServiceAssemblyFileName) + "_" + Guid.NewGuid();
            // This file becomes the new domain's application configuration, which
            // ConfigurationManager reads inside it.
            setup.ConfigurationFile = configurationFile;

            // Create the new application domain
            var appDomain = AppDomain.CreateDomain(setup.ApplicationName, AppDomain.CurrentDomain.Evidence, setup);

            // Create and initialize the service in the new isolated service host
            IApplicationController serviceContainer = null;
            try
            {
                // The controller is created inside the new domain and only a proxy crosses back,
                // so this assembly must be loadable from the service's base directory.
                serviceContainer =
                    appDomain.CreateInstanceAndUnwrap(
                        Assembly.GetExecutingAssembly().FullName,
                        typeof(ApplicationController).FullName) as ApplicationController;

                if (serviceContainer == null)
                {
                    throw new ServiceActivationException("Fail to create new AppDomain.");
                }

                serviceContainer.Initialize(serviceFabricInfo, applicationDescription);
                // A controller without hosts counts as a failed activation, which unloads the
                // domain.
                if (serviceContainer.ServiceHostCount == 0)
                {
                    throw new ServiceActivationException("No service hosts found.");
                }
            }
            catch (ServiceActivationException exception)
            {
                // A ServiceActivationException unloads the domain and is wrapped; any other
                // exception unloads it too and passes on unchanged.
                AppDomain.Unload(appDomain);

                throw new ServiceActivationException(
                    String.Format(CultureInfo.InvariantCulture, "Fail to create service from assembly '{0}' and the configuration '{1}'", applicationDescription.ServiceAssemblyFileName, setup.ConfigurationFile), 
                    exception);
            }
            catch (Exception)
            {
                AppDomain.Unload(appDomain);
                throw;
            }

            return serviceContainer;
        }

        /// <summary>
        /// Creates an isolated service host container.
        /// </summary>
        /// <param name="serviceFabricInfo">The service fabric information.</param>
        /// <param name="startupDescriptions">The service startup description.</param>
        /// <returns>
        /// An instance of the service host container.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">Parameter <paramref name="startupDescriptions"/> can't be null or empty.</exception>
        /// <exception cref="System.IO.FileNotFoundException">Thrown when a file is not found.</exception>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Here we gather all exceptions and than rethrow the last one.")]
        public static IApplicationController[] CreateIsolatedServiceHosts(ServiceFabricInfo serviceFabricInfo, ApplicationDescription[] startupDescriptions)
        {
            if (startupDescriptions == null || startupDescriptions.Length == 0)
            {
                throw new ArgumentNullException("startupDescriptions", "The Argument tartupDescriptions is null or has the length of zero.");
            }

            // Initialize service host container collection
            var serviceHostContainerCollection = new List<IApplicationController>();
            Exception lastOccuredException = null;

            // Initialize the service host container for each service host startup description
            IApplicationController currentAppController;
            // Creation stops at the first failure and does not try the remaining descriptions.
            foreach(var description in startupDescriptions)
            {
                try
                {
                    // Create a service host container
                    currentAppController = CreateIsolatedServiceHostContainer(
                        serviceFabricInfo,
                        description);

                    serviceHostContainerCollection.Add(currentAppController);     
                }
                catch (Exception exception)
                {
                    lastOccuredException = exception;

                    break;
                }
            }

            /// <!-- ==================================================================================
            /// If One or more service hosts can't be created, 
            /// than none of the service hosts should be initialzed and an system exception
            /// should be thrown
            /// =================================================================================== -->
            if (lastOccuredException != null)
            {
                // Remove all service host container with a timeout argment of 0 seconds
                // to instantly unload the AppDomain
                foreach (var controller in serviceHostContainerCollection)
                {
                    // Controllers already created are closed with the default zero timeout and
                    // unloaded, so there is none or all.
                    IsolatedServiceHostContainerFactory.DeleteIsolatedServiceHost(controller);
                }

                // Clear the service host collection in order to be sure that 
                // no invalid service can be found
                serviceHostContainerCollection.Clear();

                // Throwing the caught exception again this way resets its stack trace to this
                // line.
                throw lastOccuredException;
            }

            // Return the service host container collection
            return serviceHostContainerCollection.ToArray();
        }

        /// <summary>
        /// Deletes an application controller with the specified timeout when the controller should close the servicehost.
        /// </summary>
        /// <param name="isolatedServiceHost">The instance of the isolated service host.</param>
        /// <param name="timeout">The timeout of closing the servicehost.</param>
        /// <returns><c>true</c> indicates that the application host has been unloaded, <c>false</c> indicates that something went wrong.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The return value false indicates the client that something went wrong.")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static Boolean DeleteIsolatedServiceHost(IApplicationController isolatedServiceHost, TimeSpan timeout = default(TimeSpan))
        {
            /// <!-- ==================================================================================
            /// If there isn't an isolated service host, return with success
            /// =================================================================================== -->
            if (isolatedServiceHost == null)
            {
                // Null counts as already deleted so cleanup loops can pass entries without
                // checking.
                return true;
            }

            /// <!-- ==================================================================================
            /// Close communication for the isolated service host that is deleted
            /// =================================================================================== -->
            isolatedServiceHost.CloseCommunication(timeout);

            /// <!-- ==================================================================================
            /// Call IDisposable.Dispose upon the reference by hand
            /// =================================================================================== -->
            isolatedServiceHost.Dispose();

            /// <!-- ==================================================================================
            /// When the application domain has been unloaded true is returned, else false
            /// =================================================================================== -->
            try
            {
                // The domain is read from the controller after Dispose, so the controller must
                // still answer this call when disposed.
                AppDomain.Unload(isolatedServiceHost.AppDomain);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletes an array of application controllers with the specified timeout when the controller should close the servicehost.
        /// </summary>
        /// <param name="isolatedServiceHosts">The instances of the isolated service hosts.</param>
        /// <param name="timeout">The timeout of closing the servicehost.</param>
        /// <returns><c>true</c> indicates that unloading at least one application domain failed, <c>false</c> indicates that all have been unloaded.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Deleting an app domain shouldn't throw any exception.")]
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public static Boolean DeleteIsolatedServiceHost(IApplicationController[] isolatedServiceHosts, TimeSpan timeout = default(TimeSpan))
        {
            // Shared by the parallel bodies; it is only ever set to true, so races cannot lose a
            // failure.
            Boolean errorOccured = false;

            /// <!-- ==================================================================================
            /// Unload every application domain in parallel mode
            /// =================================================================================== -->
            Parallel.ForEach(
                isolatedServiceHosts,
                isolatedServiceHost =>
                {
                    // Close communication for the isolated service host that is deleted
                    isolatedServiceHost.CloseCommunication(timeout);

                    // When the application domain can't be unloaded the error is remembered
                    try
                    {
                        AppDomain.Unload(isolatedServiceHost.AppDomain);
                    }
                    catch (Exception)
                    {
                        errorOccured = true;
                    }
                });
            
            // True means at least one unload failed, which is the opposite of the
            // single-controller overload.
            return errorOccured;
        }
        #endregion
    }
}
