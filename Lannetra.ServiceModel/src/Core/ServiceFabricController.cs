/*
 * Hosts service applications in separate app domains and drives their lifecycle. LoadApplication
 * asks the AppDomainManager for a new domain. There, CreateHostContainer creates an
 * ApplicationController, routes its errors to ServiceApplicationError and initializes it. The
 * returned id and controller go into Applications. Run, stop and unload calls look an application
 * up by that id and forward to its controller. Dispose unloads every application before disposing
 * the manager.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using Lannetra.ServiceModel.Runtime;

namespace Lannetra.ServiceModel.Core
{
    /// <summary>
    /// Delegate type of IApplicationController's error event; it carries only the exception.
    /// </summary>
    public delegate void ApplicationErrorHandler(Exception exception);

    public class ServiceFabricController : IDisposable
    {
        private readonly AppDomainManager _appDomainManager = new AppDomainManager();
        private bool _disposed;

        /// <summary>
        /// Each dictionary entry becomes a Property in ServiceFabricInfo.Properties with an empty
        /// first argument; null properties leave the bag empty.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public ServiceFabricController(string uniqueName, IDictionary<string, object> properties = null)
        {
            ServiceFabricInfo = new ServiceFabricInfo {ServiceFabricIdentifier = uniqueName};
            if (properties != null)
            {
                foreach (string key in properties.Keys)
                {
                    ServiceFabricInfo.Properties.Add(new Property(String.Empty, key, properties[key]));
                }
            }
            Applications = new List<ApplicationInfo>();
        }

        internal List<ApplicationInfo> Applications
        {
            get;
            set;
        }

        public string Identifier
        {
            get { return ServiceFabricInfo.ServiceFabricIdentifier; }
        }

        /// <summary>
        /// One object shared by all applications: each CreateHostContainer call passes this same
        /// instance to Initialize.
        /// </summary>
        internal ServiceFabricInfo ServiceFabricInfo
        {
            get;
            private set;
        }

        /// <summary>
        /// Counts Opened hosts across all applications: apps with 3 and 2 hosts, of which 2 and 1
        /// are open, give 3.
        /// </summary>
        internal int ServiceOpenedCount
        {
            get
            {
                CheckIfObjectIsDisposed();

                return Applications.Sum(host => host.Controller.ServiceHosts.Sum(service => (service.State == CommunicationState.Opened) ? 1 : 0));
            }
        }

        /// <summary>
        /// Builds a new flattened list, in Applications order, on each read, and does not check for
        /// disposal.
        /// </summary>
        public ReadOnlyCollection<ServiceHostInfo> Services
        {
            get
            {
                var hostsInfo = new List<ServiceHostInfo>();

                foreach (ApplicationInfo host in Applications)
                {
                    hostsInfo.AddRange(host.Controller.ServiceHosts);
                }

                return hostsInfo.AsReadOnly();
            }
        }

        public event EventHandler<ServiceApplicationErrorEventArgs> ServiceApplicationError;

        protected void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        /// <summary>
        /// _disposed is set only after unloading, because KillIsolatedServiceHosts calls
        /// CheckIfObjectIsDisposed and would throw if the flag were already set. With disposing
        /// false (finalizer) nothing else is touched.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    KillIsolatedServiceHosts();

                    _appDomainManager.Dispose();
                }


                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }

        ~ServiceFabricController()
        {
            Dispose(false);
        }

        /// <summary>
        /// Iterates a copy of the ids because UnloadApplication removes entries from Applications,
        /// which would break enumeration of the live list.
        /// </summary>
        internal void KillIsolatedServiceHosts()
        {
            CheckIfObjectIsDisposed();

            foreach (string appDomainId in Applications.Select(app => app.AppDomainId).ToArray())
            {
                UnloadApplication(appDomainId);
            }
        }

        /// <summary>
        /// The returned domain id is the key for every later run, stop, unload or reload call.
        /// </summary>
        [SuppressMessage("Microsoft.Reliability", "CA2000:Dispose objects before losing scope", Justification = "Client is responsible for calling dispose.")]
        public string LoadApplication(ApplicationDescription startupDescription)
        {
            if (startupDescription == null)
            {
                throw new ArgumentNullException("startupDescription");
            }

            string assemblyPath = startupDescription.ServiceAssemblyFileName;
            string configPath = startupDescription.ServiceConfigFileName;

            // The first callback creates and initializes the controller in the new domain; the
            // second closes it with a zero timeout and disposes it.
            Tuple<string, object> serviceHostContainer =
                _appDomainManager.CreateAppDomain(
                    assemblyPath,
                    configPath,
                    (appDomain, userData) =>
                    CreateHostContainer(this, appDomain, ServiceFabricInfo, startupDescription),
                    (appDomain, userData, initializationData) =>
                    DeleteHostContainer(initializationData as IApplicationController, new TimeSpan()),
                    null);

            var applicationInfo = new ApplicationInfo();
            applicationInfo.AppDomainId = serviceHostContainer.Item1;
            // The as cast leaves Controller null if Item2 is not an IApplicationController.
            applicationInfo.Controller = serviceHostContainer.Item2 as IApplicationController;
            applicationInfo.StartupDescription = startupDescription;

            Applications.Add(applicationInfo);

            return applicationInfo.AppDomainId;
        }

        private void ReportApplicationError(Exception exception)
        {
            // Copying the event to a local first means a handler removed between the check and the
            // call cannot cause a NullReferenceException.
            EventHandler<ServiceApplicationErrorEventArgs> handler = ServiceApplicationError;
            if (handler != null)
            {
                handler(this, new ServiceApplicationErrorEventArgs(new ServiceApplicationException("Service Application Exception", exception)));
            }
        }

        /// <summary>
        /// Swaps in the controller from LoadAppDomain for an already listed id. Single throws
        /// unless exactly one entry matches, and a result that is not Tuple&lt;AppDomain,
        /// object&gt; sets Controller to null.
        /// </summary>
        public void LoadApplication(string applicationId)
        {
            ApplicationInfo appSettings = Applications.Where(ish => ish.AppDomainId == applicationId).Single();

            appSettings.Controller =
                (_appDomainManager.LoadAppDomain(applicationId, null) as Tuple<AppDomain, object>)?.Item2 as IApplicationController;
        }

        /// <summary>
        /// Starts applications in load order; an exception from one ends the loop and leaves the
        /// rest unstarted.
        /// </summary>
        public void RunAllApplications()
        {
            CheckIfObjectIsDisposed();

            foreach (string applicationId in Applications.Select(app => app.AppDomainId).ToArray())
            {
                RunApplication(applicationId);
            }
        }

        public void RunApplication(string applicationId)
        {
            CheckIfObjectIsDisposed();

            // Single throws InvalidOperationException when no entry, or more than one, has this
            // id.
            ApplicationInfo hostSetting = Applications.Where(ish => ish.AppDomainId == applicationId).Single();

            hostSetting.Controller.OpenCommunication();
        }

        public void StopAllApplications()
        {
            CheckIfObjectIsDisposed();

            foreach (string applicationId in Applications.Select(app => app.AppDomainId).ToArray())
            {
                StopApplication(applicationId);
            }
        }

        public void StopApplication(string applicationId)
        {
            CheckIfObjectIsDisposed();

            ApplicationInfo hostSetting = Applications.Where(ish => ish.AppDomainId == applicationId).Single();

            hostSetting.Controller.CloseCommunication();
        }

        /// <summary>
        /// Communication closes before the domain unloads, and the entry is removed last so the
        /// lookups still find it. The disposal check happens inside StopApplication.
        /// </summary>
        public void UnloadApplication(string applicationId)
        {
            StopApplication(applicationId);

            _appDomainManager.UnloadAppDomain(applicationId, null);

            ApplicationInfo hostSetting = Applications.Where(ish => ish.AppDomainId == applicationId).Single();
            hostSetting.Controller = null;

            Applications.Remove(hostSetting);
        }

        private static IApplicationController CreateHostContainer(ServiceFabricController controller, AppDomain domain, ServiceFabricInfo serviceFabricInfo, ApplicationDescription startupDescription)
        {
            IApplicationController serviceHostContainer = null;

            try
            {
                // Creates the controller in the target domain from this assembly; a null after the
                // ApplicationController cast becomes a ServiceActivationException.
                serviceHostContainer =
                    domain.CreateInstanceAndUnwrap(
                        Assembly.GetExecutingAssembly().FullName,
                        typeof(ApplicationController).FullName) as ApplicationController;

                if (serviceHostContainer == null)
                {
                    throw new ServiceActivationException("Fail to create new AppDomain.");
                }

                var errorHandler = new ServiceApplicationErrorHandler(serviceHostContainer.AppDomain, controller.ReportApplicationError);
                // The callback is assigned before Initialize, so it is already in place while
                // initialization runs.
                serviceHostContainer.ReportErrorCallback = errorHandler.HandleErrorMessage;
                serviceHostContainer.Initialize(serviceFabricInfo, startupDescription);
            }
            catch (ServiceActivationException ex)
            {
                // Only ServiceActivationException, including the one thrown above, is rewrapped
                // with the assembly and config paths; other exceptions pass through.
                var message = String.Format(CultureInfo.InvariantCulture, "Fail to create service from assembly '{0}' and the configuration '{1}'", startupDescription.ServiceAssemblyFileName, startupDescription.ServiceConfigFileName);
                throw new ServiceActivationException(message, ex);
            }


            return serviceHostContainer;
        }

        /// <summary>
        /// A null controller is ignored; otherwise communication closes within the given timeout
        /// and the controller is disposed.
        /// </summary>
        private static void DeleteHostContainer(IApplicationController serviceHostContainer, TimeSpan timeOut)
        {
            if (serviceHostContainer == null)
            {
                return;
            }

            serviceHostContainer.CloseCommunication(timeOut);

            serviceHostContainer.Dispose();
        }
    }
}
