using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq.Expressions;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.Threading;

namespace Lannetra.ServiceModel.Runtime
{
    /// <summary>
    /// Represents an instance context of a duplex client.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public class DuplexClientProxy<T> : DuplexClientBase<T>, IClientProxy<T>, IDisposable
        where T : class
    {
        /// <summary>
        /// Created on the first InitializeKeepAliveBehavior call; a second call through
        /// InitializeKeepAlive is refused while this is non-null.
        /// </summary>
        private Timer _keepAliveTimer;
        // Handle state change events.
        private EventHandler<ClientProxyStateChangedEventArgs> _stateChanged;
        /// <summary>
        /// Set once by Dispose(bool); CheckIfObjectIsDisposed reads it, and a second Dispose call
        /// does nothing because of it.
        /// </summary>
        private bool _disposed;

        #region Constructors

        /// <summary>
        /// Initializes an instance of the <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        public DuplexClientProxy(InstanceContext context, Binding binding, EndpointAddress endpointAddress)
            : base(context, binding, endpointAddress)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        public DuplexClientProxy(string endpointConfigurationName)
            : base(endpointConfigurationName)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        public DuplexClientProxy(string endpointConfigurationName, string remoteAddress)
            : base(endpointConfigurationName, remoteAddress)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        public DuplexClientProxy(InstanceContext context, string endpointConfigurationName, EndpointAddress remoteAddress)
            : base(context, endpointConfigurationName, remoteAddress)
        {
        }
        #endregion

        /// <summary>
        /// Occurs when the underlying channel state has changed.
        /// </summary>
        public event EventHandler<ClientProxyStateChangedEventArgs> StateChanged
        {
            add
            {
                EventHandler<ClientProxyStateChangedEventArgs> prevHandler;
                EventHandler<ClientProxyStateChangedEventArgs> newHandler;
                do
                {
                    // Lock-free subscribe: read the current list, build a combined copy, and
                    // publish it only if no other thread swapped the field meanwhile; otherwise
                    // retry with the fresh value.
                    prevHandler = _stateChanged;
                    newHandler = (EventHandler<ClientProxyStateChangedEventArgs>)Delegate.Combine(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _stateChanged, newHandler, prevHandler) != prevHandler);
            }
            remove
            {
                EventHandler<ClientProxyStateChangedEventArgs> prevHandler;
                EventHandler<ClientProxyStateChangedEventArgs> newHandler;
                do
                {
                    // Same compare-and-swap loop as add, so a concurrent add and remove can never
                    // lose each other's change.
                    prevHandler = _stateChanged;
                    newHandler = (EventHandler<ClientProxyStateChangedEventArgs>)Delegate.Remove(prevHandler, value);
                } while (Interlocked.CompareExchange(ref _stateChanged, newHandler, prevHandler) != prevHandler);
            }
        }

        /// <summary>
        /// Initializes the keep-alive mechanism by periodically calling a client service method.
        /// </summary>
        /// <param name="serviceMethod">The service method. The method needs to have no parameters and no return value.</param>
        /// <param name="period">The period in milliseconds.</param>
        public void InitializeKeepAlive(Expression<Action<T>> serviceMethod, int period)
        {
            if (serviceMethod == null)
            {
                throw new ArgumentNullException("serviceMethod");
            }

            if (_keepAliveTimer != null)
            {
                throw new InvalidOperationException("Cannot initialize Keep-Alive mechanism twice.");
            }

            // The cast throws InvalidCastException unless the lambda body is a direct method call
            // such as s => s.Ping(); a property access or a block is not accepted.
            var methodCall = (MethodCallExpression)serviceMethod.Body;
            // Only the name of the method is kept, so arguments could not be replayed on each
            // tick; hence the no-parameter, void-return rule.
            if (methodCall.Arguments.Count > 0 || methodCall.Method.ReturnType != typeof(void))
            {
                throw new InvalidOperationException(
                    "The keep alive method must have no parameters and the return type void.");
            }

            // The method is later found by name through reflection, so an overloaded name resolves
            // to the parameterless overload only.
            InitializeKeepAliveBehavior(methodCall.Method.Name, period);
        }

        /// <summary>
        /// Initializes the keep alive behavior.
        /// </summary>
        /// <param name="serviceMethodName">Name of the service method.</param>
        /// <param name="period">The keep alive period in milliseconds.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        internal void InitializeKeepAliveBehavior(string serviceMethodName, int period = 50000)
        {
            // Replacing a running timer avoids two timers pinging at once when this internal
            // method is called directly a second time.
            if (_keepAliveTimer != null)
            {
                _keepAliveTimer.Dispose();
                _keepAliveTimer = null;
            }

            // Due time and period are both the given value, so the first ping comes one period
            // after start, e.g. 50000 ms by default, then every 50000 ms.
            _keepAliveTimer = new Timer(delegate
                {
                    DoAction(delegate(T s)
                        {
                            if (Channel is IClientChannel channel)
                            {
                                // Pings are skipped while the channel is closing, closed or
                                // faulted, so the timer keeps running but does not fault a dead
                                // channel again.
                                if (channel.State == CommunicationState.Created || channel.State == CommunicationState.Opened)
                                {
                                    try
                                    {
                                        // Invoked by name on the channel object with invariant
                                        // culture; any exception, such as an unreachable service,
                                        // is swallowed so the timer thread never crashes.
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
                                        // The service might be down...
                                    }
                                }
                            }

                        });
                },
                null,
                period,
                period);
        }

        /// <summary>
        /// Performs an action with an optional timeout.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="timeout">Optional timeout.</param>
        /// <exception cref="InvalidOperationException">Channel could not be cast to IClientChannel - Unable to set operation timeout.</exception>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public void DoAction(Action<T> action, TimeSpan? timeout = null)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            // Check if communication state is healthy.
            if (!(Channel is IClientChannel chanel))
            {
                throw new InvalidOperationException("Channel could not be cast to IClientChannel");
            }

            // A given timeout changes OperationTimeout on the channel itself, so it stays in
            // effect for later calls too, not just for this action.
            if (timeout != null)
            {
                chanel.OperationTimeout = timeout.Value;
            }

            // The action receives the current Channel, which the base class may create on first
            // access.
            action(Channel);
        }

        /// <summary>
        /// Creates the channel.
        /// </summary>
        /// <returns>Returns created channel</returns>
        /// <exception cref="InvalidOperationException">
        /// Channel could not be cast to IClientChannel - Unable to
        /// Create channel
        /// </exception>
        protected override T CreateChannel()
        {
            // Create channel.
            var result = base.CreateChannel();

            // Initialize state handling.
            InitializeStateChangedEventHandler(result);

            // Return channel.
            return result;
        }

        /// <summary>
        /// Initializes the state changed event handler.
        /// </summary>
        /// <param name="channel">The channel.</param>
        /// <exception cref="System.InvalidOperationException"></exception>
        private void InitializeStateChangedEventHandler(T channel)
        {
            // Check if communication state is healthy.
            if (!(channel is IClientChannel clientChannel))
            {
                // Every channel this proxy creates must also implement IClientChannel, or channel
                // creation fails here.
                throw new InvalidOperationException("Channel could not be cast to IClientChannel");
            }

            // Initialize state handling.
            clientChannel.Opened += delegate(object sender, EventArgs args) { OnStateChanged(((IClientChannel)sender).State); };
            // All five transitions report the state read from the sender at the time the event
            // fires, not the event kind, so Opening and Opened report whatever State holds then.
            clientChannel.Opening += delegate(object sender, EventArgs args) { OnStateChanged(((IClientChannel)sender).State); };
            clientChannel.Closed += delegate(object sender, EventArgs args) { OnStateChanged(((IClientChannel)sender).State); };
            clientChannel.Closing += delegate(object sender, EventArgs args) { OnStateChanged(((IClientChannel)sender).State); };
            clientChannel.Faulted += delegate(object sender, EventArgs args) { OnStateChanged(((IClientChannel)sender).State); };
        }

        /// <summary>
        /// Raises the <see cref="StateChanged"/> event.
        /// </summary>
        /// <param name="state">The state.</param>
        private void OnStateChanged(CommunicationState state)
        {
            // Copying the field first means a handler removed on another thread between the check
            // and the call cannot cause a null call.
            var handler = _stateChanged;
            if (handler != null)
            {
                handler(this, new ClientProxyStateChangedEventArgs(state));
            }
        }

        /// <summary>
        /// Checks if the object is disposed.
        /// </summary>
        private void CheckIfObjectIsDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(GetType().ToString());
            }
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <remarks>Introduced for correctly disposing client.</remarks>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The timer is managed, so it is only disposed on the explicit Dispose path; from
                // the finalizer it may already be collected.
                if (disposing)
                {
                    if (_keepAliveTimer != null)
                    {
                        _keepAliveTimer.Dispose();
                    }
                    // Mono's net.tcp duplex channel waits out a minute on Close: there it is aborted.
                    if (Type.GetType("Mono.Runtime") != null)
                    {
                        Abort();
                    }
                    else
                    {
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
                _disposed = true;
            }
        }
        /// <summary>
        /// Releases all resources used by the current instance of the <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        public void Dispose()
        {
            // Cleanup.
            Dispose(true);
            // The finalizer has nothing left to do once Dispose(true) has run.
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Finalizes the instance of <see cref="DuplexClientProxy(Of T)"/> class.
        /// </summary>
        ~DuplexClientProxy()
        {
            Dispose(false);
        }
        /// <summary>
        /// Explicit implementation exposes the base ClientCredentials through the interface.
        /// </summary>
        ClientCredentials IClientProxy<T>.ClientCredentials => ClientCredentials;
    }
}
