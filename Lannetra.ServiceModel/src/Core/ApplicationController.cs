/*
 * Hosts the WCF services of one service assembly inside the current AppDomain and lets a loader in
 * another domain drive them through a MarshalByRefObject reference. Initialize validates the
 * description and builds one ServiceHost per instantiation info that the assembly's service
 * loaders return. OpenCommunication opens those hosts, CloseCommunication closes them and builds a
 * fresh unopened set, and Dispose closes them without rebuilding. All host bookkeeping lives in
 * _services, and every read or change of that list happens under _serviceHostsLockObj. Failures
 * while creating, opening or faulting hosts are reported rather than thrown:
 * ReportApplicationError passes them to the ApplicationErrorHandler event and to the optional
 * cross-domain callback.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

using Hmg.Core;
using Hmg.Core.Diagnostics.Logging;

using Lannetra.ServiceModel.Core;
using Lannetra.ServiceModel.Runtime;
using Lannetra.ServiceModel.ServiceLoader;

#endregion

namespace Lannetra.ServiceModel.Core
{
	/// <summary>
	/// Controller dient zum Starten der Anwendung aus dem Loader heraus.
	/// Die Anwendung instantiiert die Anwendungsobjekte, die in einem 
	/// Anwendungsverzeichnis zur Verfügung stehen.
	/// </summary>
	public class ApplicationController : MarshalByRefObject, IApplicationController
	{
        #region Private fields

        /// <summary>
        /// Guards _services. It is taken with Monitor.Enter(ref lockTaken), so each finally block
        /// releases it only when it was actually acquired.
        /// </summary>
        private readonly Object _serviceHostsLockObj = new object();
        /// <summary>
        /// One entry per created host. Item1 is the loader that produced it, Item2 its factory (the
        /// source of ServiceHostInfo), Item3 the ServiceHost itself and Item4 the factory's
        /// ServiceTypeOrInstance.
        /// </summary>
        private readonly List<Tuple<IServiceLoader, IServiceHostFactory, ServiceHost, object>> _services = new List<Tuple<IServiceLoader, IServiceHostFactory, ServiceHost, object>>();
        /// <summary>
        /// Set by Dispose. Once it is true, Initialize, OpenCommunication, CloseCommunication and
        /// the private host methods throw ObjectDisposedException through CheckIfObjectIsDisposed.
        /// </summary>
        private bool _disposed = false;
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region private methods

        /// <summary>
        /// Lazily evaluated: each loader is created with its type's parameterless constructor only
        /// as the caller enumerates, one new instance per ServiceLoaderAttribute on the assembly.
        /// </summary>
        internal IEnumerable<IServiceLoader> GetServiceLoaders(Assembly assembly)
        {
            var loaderAttributes = assembly.GetCustomAttributes(false).OfType<ServiceLoaderAttribute>();
            var loaderTypes = loaderAttributes.Select(b => b.LoaderType).ToList();

            // An assembly without any ServiceLoaderAttribute falls back to the configuration-file
            // loader, so it still gets exactly one loader.
            if (loaderTypes.Count == 0)
                loaderTypes.Add(Type.GetType("Lannetra.ServiceModel.ServiceLoader.ConfigurationFileLoader"));

            foreach (var loader in loaderTypes)
            {
                var loaderInstance = Activator.CreateInstance(loader) as IServiceLoader;
                yield return loaderInstance;
            }
        }

        /// <summary>
        /// Called by Initialize and again by ShutdownInternal after the list has been cleared. It
        /// reads StartupDescription and ServiceFabricInfo, so Initialize must have set both first.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes",
            Justification = "The internal error reporting mechanism is used instead.")]
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods",
            MessageId = "System.Reflection.Assembly.LoadFrom")]
        private void CreateServiceHosts()
        {
            CheckIfObjectIsDisposed();

            bool lockTaken = false;
            try
            {
                Monitor.Enter(_serviceHostsLockObj, ref lockTaken);
                // Refuses to build a second time while hosts exist. A second Initialize after at
                // least one host was created ends here, but a previous run that produced no hosts
                // leaves the list empty and allows a retry.
                if (_services.Count > 0)
                {
                    throw new InvalidOperationException("Cannot create the service hosts, cause they are already created.");
                }

                var serviceAssembly = Assembly.LoadFrom(StartupDescription.ServiceAssemblyFileName);

                // Results collect in a local list and reach _services only at the end, so an
                // exception thrown by a loader leaves _services empty rather than half filled.
                var inner = new List<Tuple<IServiceLoader, IServiceHostFactory, ServiceHost, object>>();
                foreach (var serviceLoader in GetServiceLoaders(serviceAssembly))
                {
                    foreach (var serviceInfo in serviceLoader.GetServiceInstantiationInfos(ServiceFabricInfo, StartupDescription))
                    {
                        var factory = serviceInfo.Factory;
                        var service = factory.ServiceTypeOrInstance;

                        ServiceHost serviceHost = null;
                        // A factory that throws is reported and skipped, and the other services
                        // are still hosted. For example, three infos where the second factory
                        // throws give two hosts and one error report.
                        try
                        {
                            serviceHost = factory.CreateServiceHost();
                        }
                        catch (Exception exception)
                        {
                            ReportApplicationError(exception);
                            continue;
                        }

                        // Subscribed per host so that a later fault is reported; ShutdownInternal
                        // detaches the handler again before closing.
                        serviceHost.Faulted += ServiceHostFaulted;
                        inner.Add(new Tuple<IServiceLoader, IServiceHostFactory, ServiceHost, object>(serviceLoader, factory, serviceHost, service));
                    }
                }

                // Finding no services is reported but not thrown, so Initialize returns normally
                // and ServiceHostCount is 0.
                if (inner.Count == 0)
                {
                    var serviceActivationException = new ServiceActivationException(
                        string.Format(CultureInfo.InvariantCulture,
                            "No services found in assembly {0}", Path.GetFileName(StartupDescription.ServiceAssemblyFileName)));

                    ReportApplicationError(serviceActivationException);
                }

                _services.AddRange(inner);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_serviceHostsLockObj);
                }
            }
        }

        private ApplicationErrorHandler _applicationErrorHandler;

        /// <summary>
        /// Subscribers of ApplicationErrorHandler run first, then ReportErrorCallback if it is set.
        /// An exception thrown by a subscriber propagates from here and the callback is not
        /// reached.
        /// </summary>
        private void ReportApplicationError(Exception exception)
        {
            ApplicationErrorHandler handler = _applicationErrorHandler;

            if (handler != null)
            {
                _applicationErrorHandler(exception);
            }

            if (ReportErrorCallback != null)
            {
                try
                {
                    // The callback takes no arguments, so the exception is handed over through
                    // this AppDomain data slot. The callback reads it with GetData under the same
                    // key while DoCallBack runs.
                    AppDomain.CurrentDomain.SetData("ApplicationControllerLastException", exception);
                    AppDomain.CurrentDomain.DoCallBack(ReportErrorCallback);
                }
                finally
                {
                    // Cleared in finally so the slot no longer holds the exception after the call,
                    // even when the callback throws.
                    AppDomain.CurrentDomain.SetData("ApplicationControllerLastException", null);
                }
            }
        }

        /// <summary>
        /// Attached to every host in _services. The sender is not passed on, so the report does not
        /// say which host faulted.
        /// </summary>
        private void ServiceHostFaulted(object sender, EventArgs e)
        {
            ReportApplicationError(new InvalidOperationException("A service host switched to the faulted state."));
        }

        /// <summary>
        /// Closes all hosts and empties _services. With recreateServiceHosts true (the default,
        /// used by CloseCommunication) it then builds a fresh, unopened set; Dispose passes false.
        /// A default TimeSpan gives Close a zero timeout.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification="Common pattern to close a service host")]
        private void ShutdownInternal(TimeSpan timeOut = new TimeSpan(), bool recreateServiceHosts = true)
        {
            CheckIfObjectIsDisposed();
                        
            Logger.Log(LogLevel.Trace, "Shutdown service hosts in AppDomain {0} ...", AppDomain.CurrentDomain.FriendlyName);
            bool lockTaken = false;
            try
            {
                Monitor.Enter(_serviceHostsLockObj, ref lockTaken);
                var serviceHosts = _services.Select(s => s.Item3);

                // Hosts close concurrently, each within timeOut. The lock stays held until all of
                // them have finished, so readers never see a partly closed list.
                Parallel.ForEach(serviceHosts, serviceHost =>
                {
                    try
                    {
                        // Detached before Close, so a host that faults while closing is not
                        // reported as an application error.
                        serviceHost.Faulted -= ServiceHostFaulted;
                        serviceHost.Close(timeOut);
                    }
                    catch (Exception)
                    {
                        // Any failure to close gracefully, a timeout included, falls back to Abort
                        // so the host is still torn down.
                        serviceHost.Abort();
                    }
                });
                
                _services.Clear();
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_serviceHostsLockObj);
                }
            }

            // Runs after the lock is released. CreateServiceHosts takes the lock itself and
            // requires an empty _services, which Clear has just ensured.
            if (recreateServiceHosts)
            {
                CreateServiceHosts();
            }
        }

        private void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }

        #endregion

        /// <summary>
        /// Managed cleanup (closing hosts without rebuilding them) runs only on the Dispose() path.
        /// The finalizer passes false and only marks the object disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.
                    ShutdownInternal(new TimeSpan(), false);
                }

                // There are no unmanaged resources to release, but
                // if we add them, they need to be released here.
            }
            // Must be set after ShutdownInternal: that method calls CheckIfObjectIsDisposed and
            // would throw if the flag were already true.
            _disposed = true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            // The finalizer has nothing left to do once the hosts are closed, so it is suppressed.
            GC.SuppressFinalize(this);
        }

        #endregion

        #region IApplicationController Members

        #region Services

        /// <summary>
        /// Controller ist für die Verarbeitung der Anwendung zuständig.
        /// 
        /// </summary>
        /// <param name="serviceFabricInfo"></param>
        /// <param name="applicationDescription"></param>
        public void Initialize(ServiceFabricInfo serviceFabricInfo, ApplicationDescription applicationDescription)
        {
            CheckIfObjectIsDisposed();

            if (serviceFabricInfo == null)
            {
                throw new ArgumentNullException("serviceFabricInfo");
            }

            if (applicationDescription == null)
            {
                throw new ArgumentNullException("applicationDescription");
            }

            // The path is checked up front, so CreateServiceHosts's Assembly.LoadFrom is not
            // reached with an empty or nonexistent file name.
            if (string.IsNullOrWhiteSpace(applicationDescription.ServiceAssemblyFileName))
            {
                throw new InvalidOperationException("AssemblyFilePath must be set.");
            }

            if (!File.Exists(applicationDescription.ServiceAssemblyFileName))
            {
                throw new FileNotFoundException("Assembly not found.", applicationDescription.ServiceAssemblyFileName);
            }

            // Both properties are assigned before CreateServiceHosts, which reads them.
            StartupDescription = applicationDescription;
            ServiceFabricInfo = serviceFabricInfo;
            CreateServiceHosts();
        }

        /// <summary>
        /// Set only by Initialize. OpenCommunication treats a null StartupDescription as a sign
        /// that Initialize has not run.
        /// </summary>
        private ServiceFabricInfo ServiceFabricInfo { get; set; }

        private ApplicationDescription StartupDescription { get; set; }

        /// <summary>
        /// Number of created services hosts for the current application.
        /// </summary>
        public int ServiceHostCount
        {
            get
            {
                int serviceHosts;

                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_serviceHostsLockObj, ref lockTaken);
                    // Read under the lock, so the count reflects a finished build or shutdown and
                    // never one in progress.
                    serviceHosts = _services.Count;
                }
                finally 
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(_serviceHostsLockObj);
                    }
                }

                return serviceHosts;
            }
        }

        /// <summary>
        /// Contains metadata for current created service hosts.
        /// </summary>
        public List<ServiceHostInfo> ServiceHosts
        {
            get
            {
                List<ServiceHostInfo> serviceHostInfoCollection;

                bool lockTaken = false;
                try
                {
                    Monitor.Enter(_serviceHostsLockObj, ref lockTaken);
                    // A new list on every call, so callers can change it without affecting the
                    // controller. The info comes from each factory (Item2), not from the live
                    // host.
                    serviceHostInfoCollection = new List<ServiceHostInfo>();

                    foreach (var s in _services)
                    {
                        var info = s.Item2.ServiceHostInfo;
                        serviceHostInfoCollection.Add(info);
                    }
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(_serviceHostsLockObj);
                    }
                }

                return serviceHostInfoCollection;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "The internal error reporting mechanism is used")]
        public void OpenCommunication()
        {
            CheckIfObjectIsDisposed();

            Logger.Log(LogLevel.Trace, "Start service hosts in Appdomain {0} ...", AppDomain.CurrentDomain.FriendlyName);

            if (StartupDescription == null)
            {
                throw new InvalidOperationException("StartupDescription is null. Call Initialize(...) first.");
            }

            bool lockTaken = false;
            try
            {
                Monitor.Enter(_serviceHostsLockObj, ref lockTaken);

                var parameterList = StartupDescription.Parameters;
                // A service is disabled by a parameter keyed "enable" (any case) whose value is a
                // boxed bool false; its Section names the service type. For example, Section
                // "Sample.OrderService" with Value false excludes that type, while the string
                // "false" excludes nothing.
                var excludedServiceTypes = parameterList.Where(p => string.Compare(p.Key, "enable", StringComparison.OrdinalIgnoreCase) == 0 && p.Value.GetType() == typeof(bool) && (bool)p.Value == false).ToList();

                foreach (var serviceHost in _services.Select(s => s.Item3))
                {
                    // Hosts that are already open are skipped, so a second call only tries the
                    // ones that are not open.
                    if (serviceHost.State == CommunicationState.Opened)
                    {
                        Logger.Log(LogLevel.Trace, "Skip already started host");
                    }
                    else
                    {
                        try
                        {
                            Logger.Log(LogLevel.Trace, "Trying to open service host with state: {0}", serviceHost.State);
                            // Matched against the service type's full name. An excluded host stays
                            // in _services unopened and still counts in ServiceHostCount.
                            if (excludedServiceTypes.Exists(p => p.Section == serviceHost.Description.ServiceType.FullName))
                            {
                                Logger.Log(LogLevel.Info, "Exclude Service {0} with service type {1}", serviceHost.Description.Name, serviceHost.Description.ServiceType);
                            }
                            else
                            {
                                foreach (var serviceEndpoint in serviceHost.Description.Endpoints)
                                {
                                    // Each endpoint's port is passed to
                                    // GlobalPortLocker.UnlockAndReleasePort right before the host
                                    // is opened.
                                    GlobalPortLocker.UnlockAndReleasePort(serviceEndpoint.Address.Uri.Port);
                                }

                                serviceHost.Open();
                                foreach (var uri in serviceHost.BaseAddresses)
                                {
                                    Logger.Log(LogLevel.Info, "Service {0} with service type {1} is listening at: {2}", serviceHost.Description.Name, serviceHost.Description.ServiceType, uri.AbsoluteUri);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure is logged as fatal and the original exception is reported.
                            // The loop then continues with the remaining hosts, and
                            // OpenCommunication itself does not throw.
                            var serviceActivationException = new ServiceActivationException(
                                string.Format(CultureInfo.InvariantCulture,
                                    "Fail to open service host '{0}'", serviceHost.ToString()), e);
                            Logger.Log(LogLevel.Fatal, serviceActivationException.ToString());

                            ReportApplicationError(e);
                        }

                        Logger.Log(LogLevel.Trace, "Service host started...");
                    }
                }
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(_serviceHostsLockObj);
                }
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void CloseCommunication(TimeSpan timeout = new TimeSpan())
        {
            CheckIfObjectIsDisposed();
            // To serve again after this call, call OpenCommunication, because the rebuilt hosts
            // are not opened.
            ShutdownInternal(timeout);
        }

        #endregion

        #region Application

        /// <summary>
        /// Returns the domain this object lives in. Because the class derives from
        /// MarshalByRefObject, a caller in another domain reaches it through the proxy.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1065:DoNotRaiseExceptionsInUnexpectedLocations")]
        public AppDomain AppDomain
        {
            get
            {
                return AppDomain.CurrentDomain;
            }
        }

        /// <summary>
        /// Event handlers to add/remove. If an exception is thrown in the AppDomain, where a service is loaded,
        /// the exception will be brought to this event handler.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
        public event ApplicationErrorHandler ApplicationErrorHandler
        {
            // Lock-free add. The combined delegate is stored only if the field still holds the
            // value just read; if another thread changed it in the meantime, CompareExchange
            // returns that other value and the loop retries.
            add
            {
                ApplicationErrorHandler handler;
                do
                {
                    handler = _applicationErrorHandler;
                    ApplicationErrorHandler desired = (ApplicationErrorHandler)Delegate.Combine(handler, value);
                    if (Interlocked.CompareExchange(ref _applicationErrorHandler, desired, handler) == handler)
                    {
                        break;
                    }
                } while (true);
            }
            // The same retry loop for removal. Removing a handler that was never added stores an
            // unchanged delegate.
            remove
            {
                ApplicationErrorHandler handler;
                do
                {
                    handler = _applicationErrorHandler;
                    ApplicationErrorHandler desired = (ApplicationErrorHandler)Delegate.Remove(handler, value);
                    if (Interlocked.CompareExchange(ref _applicationErrorHandler, desired, handler) == handler)
                    {
                        break;
                    }
                } while (true);
            }
        }

        /// <summary>
        /// Report errors back into an AppDomain external from the AppDomain, where a service is hosted in.
        /// 
        /// Often the service is hosted into an AppDomain, that otherwise cannot be accessed from the hosting service.
        /// 
        /// To read the exception from the application domain, use the callback to read the appropriate application data.      
        /// 
        /// </summary>
        /// <example>
        /// 
        /// CrossAppDomainDelegate callback = delegate()
        /// {
        ///     var error = (Exception)AppDomain.CurrentDomain.GetData("ApplicationControllerLastException");
        ///     System.Diagnostics.Debug.Assert(error != null);
        /// };
        ///  
        /// </example>
        public CrossAppDomainDelegate ReportErrorCallback { get; set; }

        #endregion

        #endregion

        public override object InitializeLifetimeService()
        {
            //  use unlimited lifetime; this object will be terminated with AppDomain
            return null;
        }

        /// <summary>
        /// The hosts are not closed here, because Dispose(false) skips managed cleanup.
        /// </summary>
        ~ApplicationController()
        {
            Dispose(false);
        }

    }
}
