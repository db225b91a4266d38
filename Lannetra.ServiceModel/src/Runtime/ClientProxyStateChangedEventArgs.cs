namespace Lannetra.ServiceModel.Runtime
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// The event args of the state change event of a <see cref="Lannetra.ServiceModel.Runtime.ClientProxy"/> class.
    /// </summary>
    public class ClientProxyStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of <see cref="Lannetra.ServiceModel.Runtime.ClientProxyStateChangedEventArgs"/>
        /// </summary>
        /// <param name="state">The state of the communication object.</param>
        public ClientProxyStateChangedEventArgs(CommunicationState state)
        {
            // The state is captured when the event is raised, so a handler sees that transition
            // even if the channel has moved on.
            this.State = state;
        }

        /// <summary>
        /// Gets the state of the communication object.
        /// </summary>
        public CommunicationState State { get; private set; }
    }
}
