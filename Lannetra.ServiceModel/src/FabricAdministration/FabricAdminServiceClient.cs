/*
 * Client proxy for the fabric administration service that forwards each IFabricAdminService call
 * through a single lazily created WCF channel. Every public operation goes through
 * AdminChannelAction, which creates the channel on first use, opens it if needed and runs the
 * call. On any failure it tears the channel down and rethrows as InvalidOperationException, so the
 * next call starts on a new channel. The channel factory is built once in the constructor and
 * serves every channel. Dispose releases the current channel; the finalizer path releases nothing.
 */
using System;
using System.ServiceModel;
using System.Collections.Generic;
using System.ServiceModel.Channels;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.FabricAdministration
{
	/// <summary>
	/// Client for service fabric administration service
	/// </summary>
	internal class FabricAdminServiceClient : IFabricAdminService, IDisposable
	{
		private bool _disposed = false;
        
		private ChannelFactory<IFabricAdminService> AdminChannelFactory { get; set; }
		private EndpointAddress AdminServiceEndpointAddress { get; set; }
		/// <summary>
		/// Null until the first call, and null again after any failure or disposal;
		/// AdminChannelAction recreates it on demand.
		/// </summary>
		private IFabricAdminService Channel { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="FabricAdminServiceClient"/> class.
		/// </summary>
		/// <param name="binding">The binding.</param>
		/// <param name="adminServiceEndpointAddress">The admin service endpoint address.</param>
		public FabricAdminServiceClient(Binding binding, EndpointAddress adminServiceEndpointAddress)
		{
			this.AdminServiceEndpointAddress = adminServiceEndpointAddress;
			// Creating the factory does not connect; the first network activity happens when a
			// channel is opened in AdminChannelAction.
			this.AdminChannelFactory = new ChannelFactory<IFabricAdminService>(binding, this.AdminServiceEndpointAddress);
		}


		/// <summary>
		/// Calls the specified delegate action and handles all errors about channel opening etc
		/// </summary>
		/// <param name="action">The action.</param>
		/// <exception cref="InvalidOperationException">Fail to call the Service Fabric Admin serivce.</exception>
		private void AdminChannelAction(Action<IFabricAdminService> action)
		{
			try
			{
				if (Channel == null)
				{
					Channel = AdminChannelFactory.CreateChannel();
				}

				var comChannel = (ICommunicationObject)Channel;
				// A newly created channel is opened here. A faulted one also fails this test, and
				// Open then throws, which lands in the catch below and discards the channel.
				if (comChannel.State != CommunicationState.Opened)
				{
					comChannel.Open();
				}

				action(Channel);
			}
			catch (Exception ex)
			{
				// Dropping the channel makes the next call build a new one instead of reusing a
				// faulted proxy.
				this.DisposeChannel();

				// Every failure, including exceptions thrown by the remote operation itself,
				// surfaces as InvalidOperationException with the original exception as its inner
				// exception.
				throw new InvalidOperationException("Fail to call the Service Fabric Admin serivce.", ex);
			}
		}

		/// <summary>
		/// Disposes the channel object made by AdminServiceEndpointAddress
		/// </summary>
		private void DisposeChannel()
		{
			try
			{
				// Casting null yields null, so the method returns early when no channel exists;
				// the finally block still runs.
				var comChannel = (ICommunicationObject)Channel;
				if (comChannel == null)
					return;

				// Close is only attempted on a live channel, because Close on a faulted channel
				// throws.
				if (comChannel.State != CommunicationState.Closed && comChannel.State != CommunicationState.Faulted)
				{
					comChannel.Close();
				}
				// Reached when Close was skipped, for example on a Faulted channel; Abort tears
				// the channel down without a closing handshake.
				if (comChannel.State != CommunicationState.Closed)
				{
					comChannel.Abort();
				}

				((IDisposable)comChannel).Dispose();
			}
			finally
			{
				// Cleared even if Close throws, so the object never keeps a half-closed channel.
				Channel = null;
			}
		}

		#region IFabricAdminService Members

		/// <summary>
		/// Stops the application.
		/// Invoke the method of service fabric admin service
		/// </summary>
		/// <param name="appliationId">The appliation id.</param>
		public void StopApplication(string appliationId)
		{
			AdminChannelAction(channel => channel.StopApplication(appliationId));
		}

		/// <summary>
		/// Services the hosts.
		/// </summary>
		/// <returns></returns>
		public ICollection<ServiceHostInfo> ServiceHosts()
		{
			ICollection<ServiceHostInfo> retVal = null;
			// The lambda assigns the captured local. If the call fails, the exception propagates
			// and retVal is never returned.
			AdminChannelAction(channel => retVal = channel.ServiceHosts());
			return retVal;
		}

		/// <summary>
		/// Runs the application.
		/// </summary>
		public void RunApplication(string appliationId)
		{
			AdminChannelAction(channel => channel.RunApplication(appliationId));
		}

		/// <summary>
		/// Starts all the applications that are configured in the service fabric.
		/// </summary>
		public void RunAllApplications()
		{
			AdminChannelAction(channel => channel.RunAllApplications());
		}

		/// <summary>
		/// Stops all the applications that are configured in the service fabric.
		/// </summary>
		public void StopAllApplications()
		{
			AdminChannelAction(channel => channel.StopAllApplications());
		}

		#endregion

		/// <summary>
		/// Gets the unique name of this instance of Service Fabric on his machine.
		/// </summary>
		/// <returns></returns>
		public string GetUniqueName()
		{
			string retVal = String.Empty;
			AdminChannelAction(channel => retVal = channel.GetUniqueName());
			return retVal;
		}

		/// <summary>
		/// Gets the service fabric info.
		/// </summary>
		/// <returns></returns>
		public ServiceFabricInfo GetServiceFabricInfo()
		{
			ServiceFabricInfo retVal = null;
			AdminChannelAction(channel => retVal = channel.GetServiceFabricInfo());
			return retVal;
		}

		/// <summary>
		/// Cheack wether the object is disposed or not?
		/// </summary>
		protected void CheckIfObjectIsDisposed()
		{
			if (_disposed)
			{
				throw new ObjectDisposedException(GetType().ToString());
			}
		}

		/// <summary>
		/// Dispose the object, maybe this will to dispose the channel
		/// </summary>
		/// <param name="disposing"></param>
		protected void Dispose(bool disposing)
		{
			// Only the first call with disposing true releases the channel. The finalizer passes
			// false and so never touches the channel.
			if (!_disposed)
			{
				if (disposing)
				{
					DisposeChannel();
				}
			}
			// Set unconditionally, so any later Dispose call finds the flag set and does nothing.
			_disposed = true;
		}

		/// <summary>
		/// Disposes the channel object made by AdminServiceEndpointAddress
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Finalizes the client.
		/// </summary>
		~FabricAdminServiceClient()
		{
			Dispose(false);
		}
	}
}
