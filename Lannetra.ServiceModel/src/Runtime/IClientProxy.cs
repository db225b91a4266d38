/*
 * Contract for a disposable client wrapper around contract T. It exposes the WCF communication
 * state and client credentials, opens and closes explicitly, and runs an action against T with an
 * optional timeout. It raises StateChanged on state changes. InitializeKeepAlive takes a
 * service-method expression and a period defaulting to 50000.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace Lannetra.ServiceModel.Runtime
{
    public interface IClientProxy<T> : IDisposable
        where T : class
    {
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        void DoAction(Action<T> action, TimeSpan? timeout = null);

        CommunicationState State { get; }
        ClientCredentials ClientCredentials { get; }

        void Open();
        void Close();

        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
        void InitializeKeepAlive(Expression<Action<T>> serviceMethod, int period = 50000);

        event EventHandler<ClientProxyStateChangedEventArgs> StateChanged;
    }
}
