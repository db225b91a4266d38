/*
 * Finds a working local address for the fabric admin service on a fixed port and keeps the
 * connected client. OpenConnection runs the attempts on a background task: it first retries the
 * host kind remembered in FabricHostType, then tries each entry of _establishConnectionSteps until
 * one answers, and stores the winning kind back. ModifyEndpoint then points endpoint addresses at
 * that same host name, so it needs a host type from the constructor or a successful
 * OpenConnection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Lannetra.ServiceModel.FabricAdministration;
using Lannetra.ServiceModel.Runtime;

namespace Lannetra.ServiceModel.Core
{
    internal class LocalConnectionHandler
    {
        private readonly int _port;
        /// <summary>
        /// One attempt per host kind; each lambda takes (port, timeout) and returns a client that
        /// has already answered a call, or throws.
        /// </summary>
        private readonly Dictionary<HostNameType, Func<int, TimeSpan, FabricAdminServiceClient>>
            _establishConnectionSteps =
                new Dictionary<HostNameType, Func<int, TimeSpan, FabricAdminServiceClient>>
                    {
                        { HostNameType.LoopBackAddress, (b, timeout) => CreateAndOpenAdminService(timeout, "127.0.0.1", b) },
                        { HostNameType.Localhost, (e, timeout) => CreateAndOpenAdminService(timeout, "localhost", e) },
                        {
                            HostNameType.MachineName, (o, timeout) => CreateAndOpenAdminService(timeout, Environment.MachineName, o)
                        }
                    };
        /// <summary>
        /// Set while OpenConnection waits, so a call made during that time is rejected rather than
        /// starting a second attempt.
        /// </summary>
        private bool _isInOpeningState;

        /// <summary>
        /// Port 0 is accepted; only negative ports throw. A supplied host type is the one
        /// OpenConnection tries first.
        /// </summary>
        public LocalConnectionHandler(int port, HostNameType? serviceFabricHostType = null)
        {
            if (port < 0)
            {
                throw new ArgumentOutOfRangeException("port", "The port must be 0 or greater than 0.");
            }

            _port = port;
            FabricHostType = serviceFabricHostType;
        }

        internal FabricAdminServiceClient AdminServiceClient
        {
            get;
            set;
        }

        /// <summary>
        /// Null means no working host kind is known; each failed attempt clears it and a success
        /// sets it.
        /// </summary>
        internal HostNameType? FabricHostType
        {
            get;
            set;
        }

        public void ModifyEndpoint(EndpointInfo endpointInfo)
        {
            Uri uri = endpointInfo.EndpointAddress;

            var uriBuilder = new UriBuilder(uri);
            uriBuilder.Host = GetHostName(FabricHostType.Value);

            endpointInfo.EndpointAddress = uriBuilder.Uri;
        }

        /// <summary>
        /// A zero timeout means wait forever. An expired wait throws TimeoutException. Any other
        /// task failure comes back from Task.Wait wrapped in an AggregateException.
        /// </summary>
        public void OpenConnection(TimeSpan timeout)
        {
            if (_isInOpeningState)
            {
                throw new InvalidOperationException("Cannot run OpenConnection method while in state OPENING.");
            }

            _isInOpeningState = true;

            var ts = new CancellationTokenSource();
            CancellationToken ct = ts.Token;

            Task task = Task.Factory.StartNew(
                () =>
                    {
                        var exceptions = new List<Exception>();

                        try
                        {
                            // Retrying the remembered kind first avoids probing addresses that are
                            // not needed when the known one still works.
                            if (FabricHostType != null)
                            {
                                FabricAdminServiceClient adminServiceClient =
                                    _establishConnectionSteps[FabricHostType.Value].Invoke(_port, timeout);
                                // After the caller has cancelled, throwing here keeps the new
                                // client from being stored.
                                if (ct.IsCancellationRequested)
                                {
                                    ct.ThrowIfCancellationRequested();
                                }

                                AdminServiceClient = adminServiceClient;

                                return;
                            }
                        }
                        catch (Exception ex)
                        {
                            // The failure is kept for the final report, and clearing
                            // FabricHostType hands the choice to the loop below.
                            exceptions.Add(ex);

                            FabricHostType = null;
                        }

                        // Every kind is tried, including one that just failed, in the dictionary's
                        // enumeration order; the first success ends the loop.
                        foreach (
                            KeyValuePair<HostNameType, Func<int, TimeSpan, FabricAdminServiceClient>> entry in
                                _establishConnectionSteps)
                        {
                            try
                            {
                                FabricAdminServiceClient adminServiceClient = entry.Value.Invoke(_port, timeout);
                                if (ct.IsCancellationRequested)
                                {
                                    ct.ThrowIfCancellationRequested();
                                }

                                AdminServiceClient = adminServiceClient;
                                FabricHostType = entry.Key;

                                break;
                            }
                            catch (Exception ex)
                            {
                                exceptions.Add(ex);

                                // Because each failure resets the field, after the loop it is
                                // non-null only when some attempt succeeded.
                                FabricHostType = null;
                            }
                        }

                        // Null here means every attempt failed; all collected exceptions, the
                        // fast-path one included, go into the AggregateException.
                        if (FabricHostType == null)
                        {
                            throw new AggregateException(
                                "Fail to establish connection to ServiceFabricServer on port: " + _port,
                                exceptions);
                        }
                    }, ct);

            try
            {
                // TimeSpan.FromMilliseconds(-1) is the infinite wait value accepted by Task.Wait.
                if (!task.Wait(timeout == default(TimeSpan) ? TimeSpan.FromMilliseconds(-1) : timeout))
                {
                    // Cancelling makes the still-running task drop any client it opens afterwards.
                    ts.Cancel();
                    throw new TimeoutException("Establish connection to ServiceFabric time out reached!");
                }
            }
            finally
            {
                // Cleared in finally so a timeout or failure does not block later calls.
                _isInOpeningState = false;
            }
        }

        private static FabricAdminServiceClient CreateAndOpenAdminService(TimeSpan timeout, string hostName, int port)
        {
            string adminServicUrl =
                string.Format(CultureInfo.InvariantCulture, "net.tcp://{0}:{1}/Admin", hostName, port);
            FabricAdminServiceClient adminServiceClient;

            try
            {
                var endpointAddress = new EndpointAddress(adminServicUrl);

                // Transport and message security are off and no credentials are sent, so the admin
                // endpoint has to accept unsecured connections.
                var netTcpBinding = new NetTcpBinding { Security = { Mode = SecurityMode.None } };
                netTcpBinding.Security.Message.ClientCredentialType = MessageCredentialType.None;
                netTcpBinding.Security.Transport.ClientCredentialType = TcpClientCredentialType.None;

                adminServiceClient = new FabricAdminServiceClient(netTcpBinding, endpointAddress);
            }
            catch (Exception ex)
            {
                // Failures while building the address or the client are reported as
                // server-not-found.
                throw new ServiceFabricServerNotFoundException("Service Fabric Server not found.", ex);
            }

            try
            {
                // The result is ignored; the call only probes the connection, and any failure
                // becomes AdminServiceConnectionFailedException.
                adminServiceClient.GetUniqueName();
            }
            catch (Exception ex)
            {
                throw new AdminServiceConnectionFailedException("Could not connect to the admin service.", ex);
            }

            return adminServiceClient;
        }

        /// <summary>
        /// Must return the same strings the _establishConnectionSteps lambdas use, so
        /// ModifyEndpoint targets the host that was probed; any other enum value throws.
        /// </summary>
        private static string GetHostName(HostNameType type)
        {
            switch (type)
            {
                case HostNameType.LoopBackAddress:
                    return "127.0.0.1";

                case HostNameType.Localhost:
                    return "localhost";

                case HostNameType.MachineName:
                    return Environment.MachineName;

                default:
                    throw new ArgumentOutOfRangeException("type");
            }
        }
    }
}
