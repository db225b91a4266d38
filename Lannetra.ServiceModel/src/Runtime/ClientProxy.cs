namespace Lannetra.ServiceModel.Runtime
{
    using System;
    using System.Globalization;
    using System.Linq.Expressions;
    using System.Reflection;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;

    /// <summary>
    /// Base class for all type-safe Service Client implementations.
    /// </summary>
    /// <typeparam name="T">The service contract type for which type-safe Service Clients/Proxies will be generated.</typeparam>
    public class ClientProxy<T> : ClientBase<T>, IClientProxy<T>, IDisposable
            where T : class
    {
        /// <summary>
        /// Created at most once per InitializeKeepAlive call and disposed with the proxy.
        /// </summary>
        private Timer _keepAliveTimer;

        /// <summary>
        /// Initializes a new class of type <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/>
        /// </summary>
        public ClientProxy()
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/>
        /// </summary>
        /// <param name="binding">The binding with which it uses to make calls to the service.</param>
        /// <param name="endpointAddress">The address of the endpoint to which it connects.</param>
        public ClientProxy(Binding binding, EndpointAddress endpointAddress)
            : base(binding, endpointAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/>
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name used to look up the endpoint from the configuration file.</param>
        public ClientProxy(string endpointConfigurationName) : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/>
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name used to look up the remote endpoint address from the configuration file.</param>
        /// <param name="remoteAddress">The remote address of the endpoint to connect to.</param>
        public ClientProxy(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/>
        /// </summary>
        /// <param name="endpointConfigurationName">The configuration name used to look up the remote endpoint address from the configuration file.</param>
        /// <param name="remoteAddress">The remote address of the endpoint to connect to.</param>
        public ClientProxy(string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        #region IClientProxy<T> Members

        #region Events

        /// <summary>
        /// Raised on the thread that changes the channel state, for every Opening, Opened, Closing,
        /// Closed and Faulted transition.
        /// </summary>
        public event EventHandler<ClientProxyStateChangedEventArgs> StateChanged;

        #endregion

        /// <summary>
        /// Explicit implementation so the interface exposes the credentials that ClientBase already
        /// holds.
        /// </summary>
        ClientCredentials IClientProxy<T>.ClientCredentials
        {
            get
            {
                return base.ClientCredentials;
            }
        }

        /// <summary>
        /// Initializes the keep alive method.
        /// </summary>
        /// <param name="serviceMethod">The service method that must be called.</param>
        /// <param name="period">The amount of milliseconds to wait between each call.</param>
        public void InitializeKeepAlive(Expression<Action<T>> serviceMethod, int period)
        {
            if (serviceMethod == null)
            {
                throw new ArgumentNullException("serviceMethod");
            }

            // A second call is refused, though InitializeKeepAliveBehavior on its own replaces an
            // existing timer.
            if (_keepAliveTimer != null)
            {
                throw new InvalidOperationException("Cannot initialize Keep-Alive mechanism twice.");
            }

            // The expression must be a direct method call such as x => x.Ping(); any other lambda
            // body fails this cast with InvalidCastException.
            var mc = (MethodCallExpression)serviceMethod.Body;
            // Only the method name is kept and it is invoked by reflection with no arguments, so
            // parameters or a return value cannot be supported.
            if (mc.Arguments.Count > 0 || mc.Method.ReturnType != typeof(void))
            {
                throw new InvalidOperationException("The keep alive method must have no parameters and the return type void.");
            }

            InitializeKeepAliveBehavior(mc.Method.Name, period);
        }

        /// <summary>
        /// Keep alive method - does only perform when the method type has no parameters.
        /// </summary>
        /// <param name="serviceMethodName">The service method name.</param>
        /// <param name="period">The amount of milliseconds to wait between each call.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void InitializeKeepAliveBehavior(string serviceMethodName, int period = 50 * 1000)
        {
            // Replacing an existing timer keeps only one keep-alive schedule running at a time.
            if (_keepAliveTimer != null)
            {
                _keepAliveTimer.Dispose();
                _keepAliveTimer = null;
            }

            // The timer callback runs on a thread-pool thread and goes through DoAction, which
            // throws if the channel is not an IClientChannel.
            _keepAliveTimer = new Timer(t => DoAction(s =>
            {
                var clientChannel = Channel as IClientChannel;
                if (clientChannel != null)
                {
                    // Checks the communication state of the object
                    // * if the state is created or open, invokes the configured keep alive method
                    if (clientChannel.State == CommunicationState.Created ||
                        clientChannel.State == CommunicationState.Opened)
                    {
                        try
                        {
                            // Any exception from the call is swallowed so a failed ping cannot end
                            // the process from a timer thread.
                            s.GetType().InvokeMember(
                                serviceMethodName,
                                BindingFlags.InvokeMethod,
                                null,
                                s,
                                null,
                                CultureInfo.InvariantCulture);
                        }
                        catch (Exception)
                        {
                        }
                    }

                    return;
                }
            }), null, period, period);
        }

        /// <summary>
        /// Calls the specified action on the underlying channel.
        /// </summary>
        /// <param name="action">The action to call.</param>
        /// <param name="timeout">The new timeout of the underlying channel (optional).</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void DoAction(Action<T> action, TimeSpan? timeout = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Convert the channel to IClientChannel
            var clientChannel = Channel as IClientChannel;
            // The same check is made when the channel is created, so this normally fails only for
            // unusual channel factories.
            if (clientChannel == null)
            {
                throw new InvalidOperationException("Channel could not be cast to IClientChannel");
            }

            // Set the timeout if requested by client
            if (timeout.HasValue)
            {
                // The new timeout stays on the channel and also applies to later calls, not just
                // this action.
                clientChannel.OperationTimeout = timeout.Value;
            }

            // Invoke the action on the channel
            action(this.Channel);
        }

        #endregion

        /// <summary>
        /// Creates the channel on which this proxy will operate.
        /// </summary>
        /// <returns>An instance of the service proxy.</returns>
        protected override T CreateChannel()
        {
            // Invoke the base implementation of the method, hence receiving the ClientChannel instance
            T channel = base.CreateChannel();

            // initialize the channel with the state changed event
            InitializeStateChangedEventHandler(channel);

            return channel;
        }

        /// <summary>
        /// Initializes the state changed event handler.
        /// </summary>
        /// <param name="channel">The channel that should be monitored.</param>
        private void InitializeStateChangedEventHandler(T channel)
        {
            // Convert the channel to IClientChannel
            var clientChannel = channel as IClientChannel;
            if (clientChannel == null)
            {
                throw new InvalidOperationException("Channel could not be cast to IClientChannel");
            }

            // Initialize state changed events
            clientChannel.Opened += (sender, args) => this.OnStateChanged(((IClientChannel)sender).State);
            clientChannel.Opening += (sender, args) => this.OnStateChanged(((IClientChannel)sender).State);
            clientChannel.Closed += (sender, args) => this.OnStateChanged(((IClientChannel)sender).State);
            clientChannel.Closing += (sender, args) => this.OnStateChanged(((IClientChannel)sender).State);
            clientChannel.Faulted += (sender, args) => this.OnStateChanged(((IClientChannel)sender).State);
        }

        private void OnStateChanged(CommunicationState state)
        {
            // The delegate is copied first so a handler removed on another thread between the
            // check and the call cannot cause a null call.
            var localEvent = this.StateChanged;
            if (localEvent != null)
            {
                localEvent(this, new ClientProxyStateChangedEventArgs(state));
            }
        }

        #region IDisposable Members

        private bool _disposed;

        private void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(this.GetType().ToString());
            }
        }

        /// <summary>
        /// Only the managed timer is released, and only when called from Dispose; from the
        /// finalizer the timer may already be finalized.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // If disposing equals true, dispose all managed resources.
                if (disposing)
                {
                    if (_keepAliveTimer != null)
                    {
                        _keepAliveTimer.Dispose();
                    }
                    try
                    {
                        Close();
                    }
                    catch
                    {
                        Abort();
                    }
                }
            }

            // Set even on repeated calls, so disposing twice has no further effect.
            _disposed = true;
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, 
        /// releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Stops the keep-alive timer and closes the WCF channel.
            Dispose(true);
            // Take yourself off the Finalization queue 
            // to prevent finalization code for this object
            // from executing a second time.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ClientProxy{T}"/> class.
        /// </summary>
        ~ClientProxy()
        {
            Dispose(false);
        }

        #endregion
    }
}
