using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;

namespace Lannetra.ServiceModel.UdpDiscovery
{
    /// <summary>
    /// This Factory is used to create ClientProxies or query endpoint addresses.
    /// The discovery is made via the WCF Managed Discovery mechanism over UDP. The helper/factory ties up the local 
    /// service list with the discovered service lists, e.g. NetTCP Bindings.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "The UdpDiscovery namespace will be deleted, because it is not used")]
    public class ClientFactory
    {
        /// <summary>
        /// Shared between queueing callers and discovery sessions; additions and snapshots take
        /// _discoverableServicesLock.
        /// </summary>
        private readonly List<DiscoverableService> _discoverableServices = new List<DiscoverableService>();
        private readonly object _discoverableServicesLock = new object();
        /// <summary>
        /// Starts unsignaled; reset when a session starts and set when it ends, so DiscoverServices
        /// blocks until the session is finished.
        /// </summary>
        private readonly ManualResetEvent _discoveryWaitHandle = new ManualResetEvent(false);
        private readonly TimeSpan _discoverySessionTimeout;

        /// <summary>
        /// Initializes an instance of the <see cref="ClientFactory"/> class.
        /// </summary>
        /// <param name="timeout">The discovery timeout; zero means no timeout.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public ClientFactory(TimeSpan timeout = new TimeSpan())
        {
            // Zero means no timeout: -1 ms equals Timeout.Infinite for
            // RegisterWaitForSingleObject.
            if (timeout == TimeSpan.FromMilliseconds(0))
            {
                timeout = TimeSpan.FromMilliseconds(-1);
            }
            DiscoveryState = DiscoverySessionState.None;
            _discoverySessionTimeout = timeout;
        }

        /// <summary>
        /// Gets the discovery state.
        /// </summary>
        public DiscoverySessionState DiscoveryState { get; private set; }

        /// <summary>
        /// Creates a connection to the first service that matches to the local service name and the contract.
        /// </summary>
        /// <typeparam name="T">Contract to match. </typeparam>
        /// <returns>Returns an instance of a WCF proxy class containing the channel to the service endpoint.</returns>
        public T CreateChannel<T>() where T : class
        {
            var serviceName = ServiceDiscoveryHelper.GetServiceNameFromServiceType(typeof(T));
            var firstEndpoint = GetFirstServiceEndpoint(serviceName);
            if (firstEndpoint == null)
            {
                // Null when nothing for this service was discovered yet; DiscoverServices must
                // have run first.
                return null;
            }

            var binding = ServiceDiscoveryHelper.GetBinding(firstEndpoint);
            if (binding == null)
            {
                return null;
            }

            return ChannelFactory<T>.CreateChannel(binding, firstEndpoint);
        }

        /// <summary>
        /// Creates a connection/client to the first service that matches to the local service name and the contract.
        /// </summary>
        /// <typeparam name="T">Contract type.</typeparam>
        /// <typeparam name="TC">Client type.</typeparam>
        /// <returns>Returns client.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "C")]
        public TC CreateClient<T, TC>() where T : class where TC : ClientBase<T>, new()
        {
            var serviceName = ServiceDiscoveryHelper.GetServiceNameFromServiceType(typeof(T));
            var firstEndpoint = GetFirstServiceEndpoint(serviceName);
            if (firstEndpoint == null)
            {
                return null;
            }

            var binding = ServiceDiscoveryHelper.GetBinding(firstEndpoint);
            if (binding == null)
            {
                return null;
            }

            // TC needs a public constructor taking (Binding, EndpointAddress); the new()
            // constraint alone does not guarantee one.
            return (TC)Activator.CreateInstance(typeof(TC), binding, firstEndpoint);
        }

        /// <summary>
        /// Discovers the services.
        /// </summary>
        /// <exception cref="System.AggregateException"></exception>
        public void DiscoverServices()
        {
            DiscoverServicesAsync();
            // If a session is already busy no new one starts, and this waits on that running
            // session's end.
            _discoveryWaitHandle.WaitOne();
        }

        /// <summary>
        /// Discovers the services asynchronously.
        /// </summary>
        public void DiscoverServicesAsync()
        {
            StartDiscoveryIfNecessary();
        }

        /// <summary>
        /// Gets the endpoint addresses.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <returns>Returns the addresses for the current service type.</returns>
        /// <exception cref="System.ArgumentNullException">serviceType</exception>
        public IEnumerable<EndpointAddress> GetEndpointAddresses(Type serviceType)
        {
            var serviceName = ServiceDiscoveryHelper.GetServiceNameFromServiceType(serviceType);
            return GetServiceEndpointAddresses(serviceName);
        }

        /// <summary>
        /// Queues the discover job.
        /// </summary>
        /// <param name="serviceType">Type of the service.</param>
        /// <param name="scope">The scope.</param>
        /// <param name="findFirst">If <c>true</c>, this search will stop if the first service has been discovered</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void QueueDiscoveryJob(Type serviceType, Uri scope = null, bool findFirst = true)
        {
            lock (_discoverableServicesLock)
            {
                var serviceName = ServiceDiscoveryHelper.GetServiceNameFromServiceType(serviceType);
                // Duplicates are allowed; the same service queued twice is discovered twice and
                // its addresses appear twice.
                _discoverableServices.Add(new DiscoverableService { Service = serviceName, FindFirst = findFirst, Scope = scope });
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is time out signaled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is time out signaled; otherwise, <c>false</c>.
        /// </value>
        private bool IsTimeOutSignaled => DiscoveryState == DiscoverySessionState.TimedOut;

        /// <summary>
        /// Discovers services for the given list of services.
        /// </summary>
        /// <param name="undiscoveredServices">The undiscovered services to discover.</param>
        /// <param name="isCompleted">Out parameter to check if a timeout has occured.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is used for state handling.")]
        private void DiscoverServices(IEnumerable<DiscoverableService> undiscoveredServices, out bool isCompleted)
        {
            // Services are discovered in parallel; a failure in one marks only that one Failed and
            // the others go on.
            var result = Parallel.ForEach(undiscoveredServices , (s, ls) =>
                {
                    s.State = DiscoverOperationState.Discovering;
                    try
                    {
                        s.EndpointAddresses = ServiceDiscoveryHelper.DiscoverAddresses(s.Service, s.FindFirst, s.Scope);
                    }
                    catch (Exception)
                    {
                        s.State = DiscoverOperationState.Failed;
                        return;
                    }

                    s.State = DiscoverOperationState.Discovered;

                    // After a timeout the loop stops starting more services, so IsCompleted
                    // becomes false and the completion handle is never set.
                    if (IsTimeOutSignaled)
                    {
                        ls.Stop();
                    }
                });

            // True only if every service was processed without the loop being stopped.
            isCompleted = result.IsCompleted;
        }

        /// <summary>
        /// Handles the end of a discovery session.
        /// </summary>
        /// <param name="discoverableServices">
        /// The discoverable Services.
        /// </param>
        /// <param name="timedout">
        /// If <c>true</c> the discovery session ended on timeout.
        /// </param>
        [SuppressMessage("Microsoft.Usage", "CA1801:ReviewUnusedParameters", MessageId = "discoverableServices", Justification = "For future use.")]
        private void DiscoverySessionFinished(IEnumerable<DiscoverableService> discoverableServices, bool timedout)
        {
            // A timed-out state stays until the next session; a later start sets Busy again.
            if (timedout)
            {
                DiscoveryState = DiscoverySessionState.TimedOut;
            }
            else
            {
                DiscoveryState = DiscoverySessionState.None;
            }
            // The event is raised before waiters are released, on the thread-pool thread that
            // ended the session.
            OnDiscoveryCompleted(new ServiceDiscoveryEventArgs(timedout));

            // Wake up all waiting threads.
            _discoveryWaitHandle.Set();
        }

        /// <summary>
        /// Gets the first service endpoint.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns>Returns the first service endpoint.</returns>
        private EndpointAddress GetFirstServiceEndpoint(string serviceName)
        {
            var endpointAddresses = GetServiceEndpointAddresses(serviceName);
            return endpointAddresses?.FirstOrDefault();
        }

        /// <summary>
        /// Gets the service endpoint addresses.
        /// </summary>
        /// <param name="service">The service.</param>
        /// <returns>Returns the addresses for the current service.</returns>
        private IEnumerable<EndpointAddress> GetServiceEndpointAddresses(string service)
        {
            // Read from a snapshot taken under the lock; services still being discovered or failed
            // are filtered out by their state.
            DiscoverableService[] snapshot;
            lock (_discoverableServicesLock)
            {
                snapshot = _discoverableServices.ToArray();
            }
            var foundServices = snapshot.Where(s => s.Service == service && s.EndpointAddresses != null && s.EndpointAddresses.Length > 0 &&
                                                                 s.State == DiscoverOperationState.Discovered);

            var serviceEndpointAddresses = foundServices.SelectMany(s => s.EndpointAddresses, (s, e) => e);
            return serviceEndpointAddresses;
        }

        /// <summary>
        /// Occurs when discovery has been completed.
        /// </summary>
        public event EventHandler<ServiceDiscoveryEventArgs> DiscoveryCompleted;

        /// <summary>
        /// Occurs when discovery has been completed.
        /// </summary>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OnDiscoveryCompleted(ServiceDiscoveryEventArgs args)
        {
            // Fire event handler
            if (DiscoveryCompleted != null)
            {
                DiscoveryCompleted(this, args);
            }
        }

        /// <summary>
        /// Starts discovery session.
        /// </summary>
        private void StartDiscoveryIfNecessary()
        {
            // This check and the write below are not under a lock, so the Busy state holds only
            // for callers on one thread.
            if (DiscoveryState == DiscoverySessionState.Busy)
            {
                return;
            }

            DiscoveryState = DiscoverySessionState.Busy;
            _discoveryWaitHandle.Reset();

            // Query undiscovered services.
            List<DiscoverableService> undiscoveredServices;
            lock (_discoverableServicesLock)
            {
                // Only services not yet discovered are picked up, so failed ones are retried on
                // the next session.
                var tmpArray = (from s in _discoverableServices where s.State != DiscoverOperationState.Discovered select s).ToArray();
                undiscoveredServices = new List<DiscoverableService>(tmpArray);
            }

            // Start discovery session
            StartDiscoverySessionAsync(undiscoveredServices);
        }

        /// <summary>
        /// Start a discovery session async.
        /// </summary>
        /// <param name="undiscoveredServices">The undiscovered Services.</param>
        private void StartDiscoverySessionAsync(IEnumerable<DiscoverableService> undiscoveredServices)
        {
            // One handle per session: set on success, otherwise the wait runs into the timeout and
            // reports timedout = true.
            var waitHandle = new AutoResetEvent(false);

            // 1) register waitObject for timeout.
            ThreadPool.RegisterWaitForSingleObject(
                waitHandle,
                delegate(object o, bool t)
                {
                    // parameter o and t cannot be null by design of ThreadPool.RegisterWaitForSingleObject
                    // ReSharper disable AssignNullToNotNullAttribute
                    DiscoverySessionFinished(o as IEnumerable<DiscoverableService>, t);
                    // ReSharper restore AssignNullToNotNullAttribute
                },
                undiscoveredServices,
                _discoverySessionTimeout,
                true);

            // 2) Start async job.
            ThreadPool.QueueUserWorkItem(
                delegate(object o)
                {
                    // parameter o cannot be null by design of ThreadPool.QueueUserWorkItem
                    // ReSharper disable AssignNullToNotNullAttribute
                    DiscoverServices(o as IEnumerable<DiscoverableService>, out bool isCompleted);
                    // ReSharper restore AssignNullToNotNullAttribute
                    
                    if (isCompleted)
                    {
                        // Signalling ends the wait early with timedout = false; with an infinite
                        // timeout and a stopped loop the session never ends.
                        waitHandle.Set();
                    }
                },
                undiscoveredServices);
        }
    }
}
