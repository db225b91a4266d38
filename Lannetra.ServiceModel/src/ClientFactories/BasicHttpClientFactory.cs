/*
 * Builds WCF client-side factories that reach an endpoint over a plain BasicHttpBinding with its
 * default settings. Both factory methods reject a null EndpointInfo first; the host and fabric
 * arguments are only passed on to ClientFactory.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Lannetra.ServiceModel.Core;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.ClientFactories
{
	public class BasicHttpClientFactory : IFactory
	{
		/// <summary>
		/// Each read constructs a new binding, so callers never share or change one another's
		/// binding instance.
		/// </summary>
		public static Binding Binding
		{
			get
			{
				return new BasicHttpBinding();
			}
		}

		/// <summary>
		/// Creates a <see cref="System.ServiceModel.ChannelFactory"/> that is used to connect to an endpoint specified by the supplied <see cref="EndpointInfo"/>.
		/// </summary>
		/// <typeparam name="T">The type of the service channel.</typeparam>
		/// <param name="hostInfo">The host info.</param>
		/// <param name="serviceFabricInfo">The service fabric info.</param>
		/// <param name="endpointInfo">The endpoint info.</param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"></exception>
		public ChannelFactory<T> CreateChannelFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo)
		{
			if (endpointInfo == null)
				throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");

			// The channel factory is addressed by the endpoint's absolute URI string; hostInfo and
			// serviceFabricInfo play no part on this path.
			return new ChannelFactory<T>(Binding, endpointInfo.EndpointAddress.AbsoluteUri);
		}

		/// <summary>
		/// Creates a <see cref="ClientFactory"/> that is used to connect to an endpoint specified by the supplied <see cref="EndpointInfo"/>.
		/// </summary>
		/// <typeparam name="T">The type of the client.</typeparam>
		/// <param name="hostInfo">The host info.</param>
		/// <param name="serviceFabricInfo">The service fabric info.</param>
		/// <param name="endpointInfo">The endpoint info.</param>
		/// <returns></returns>
		/// <exception cref="InvalidOperationException"></exception>
		public ClientFactory<T> CreateClientFactory<T>(ServiceHostInfo hostInfo, ServiceFabricInfo serviceFabricInfo, EndpointInfo endpointInfo) where T : class
		{
			if (endpointInfo == null)
				throw new InvalidOperationException("The factory could not be created, because the EndpointInfo property is null.");

			// Unlike the channel factory path, the host and fabric info are handed through here,
			// together with the binding and a trailing false that is passed unchanged on every
			// call.
			var result = new ClientFactory<T>(hostInfo, serviceFabricInfo, endpointInfo, BasicHttpClientFactory.Binding, false);
			return result;
		}
	}

}
