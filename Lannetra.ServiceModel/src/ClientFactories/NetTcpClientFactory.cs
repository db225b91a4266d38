/*
 * Builds WCF client-side factories for net.tcp endpoints with security switched off. Both factory
 * methods read optional size limits from EndpointInfo.Properties, where a property counts only if
 * its Section equals the endpoint's Name. They parse the limits as invariant-culture integers and
 * pass them to the static Binding method, which treats 0 as "keep the NetTcpBinding default".
 */
using System;
using System.Globalization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using Lannetra.ServiceModel.Core;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.ClientFactories
{
	public class NetTcpClientFactory : IFactory
	{
		/// <summary>
		/// Returns a new binding on every call; a zero argument leaves that quota at the value
		/// NetTcpBinding starts with, so Binding() alone gives default limits with security off.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
		public static Binding Binding(int maxReceivedMessageSize = 0, int maxStringContentLength = 0)
		{
			var netTcpBinding = new NetTcpBinding();
			// Security is off, and the service endpoint's binding has to use the same mode for the
			// connection to succeed.
			netTcpBinding.Security.Mode = SecurityMode.None;

			// Example: 1048576 replaces the default message size limit, while 0 skips the
			// assignment. Negative values are not filtered here and reach the property setter
			// unchanged.
			if (maxReceivedMessageSize != 0)
			{ 
				netTcpBinding.MaxReceivedMessageSize = maxReceivedMessageSize; 
			} 
			if (maxStringContentLength != 0)
			{
				netTcpBinding.ReaderQuotas.MaxStringContentLength = maxStringContentLength;
			}
			return netTcpBinding;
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
			
			var maxReceivedMessageSize = 0;
			var maxStringContentLength = 0;

			// SingleOrDefault yields null when no property matches and throws
			// InvalidOperationException when the endpoint's section holds the same key twice.
			var propertyMaxReceivedMessageSize = endpointInfo.Properties.SingleOrDefault(p => p.Section.Equals(endpointInfo.Name) && p.Key.Equals("MaxReceivedMessageSize"));
			var propertyMaxStringContentLength = endpointInfo.Properties.SingleOrDefault(p => p.Section.Equals(endpointInfo.Name) && p.Key.Equals("MaxStringContentLength"));

			if (propertyMaxReceivedMessageSize != null)
			{
				// The value is turned into text and parsed with the invariant culture, so
				// "1048576" works on every locale, while "1,048,576" or "1MB" throws
				// FormatException.
				maxReceivedMessageSize = Int32.Parse(propertyMaxReceivedMessageSize.Value.ToString(), CultureInfo.InvariantCulture);
			}
			if (propertyMaxStringContentLength != null)
			{
				maxStringContentLength = int.Parse(propertyMaxStringContentLength.Value.ToString(), CultureInfo.InvariantCulture);
			}
			// The parsed limits go into a binding built for this factory alone.
			return new ChannelFactory<T>(Binding(maxReceivedMessageSize, maxStringContentLength), endpointInfo.EndpointAddress.AbsoluteUri);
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

			var maxReceivedMessageSize = 0;
            var maxStringContentLength = 0;

			// Same lookup and parsing as in CreateChannelFactory; any change to the property keys
			// has to be made in both methods.
			var propertyMaxReceivedMessageSize = endpointInfo.Properties.SingleOrDefault(p => p.Section.Equals(endpointInfo.Name) && p.Key.Equals("MaxReceivedMessageSize"));
			var propertyMaxStringContentLength = endpointInfo.Properties.SingleOrDefault(p => p.Section.Equals(endpointInfo.Name) && p.Key.Equals("MaxStringContentLength"));

			if (propertyMaxReceivedMessageSize != null)
			{
				maxReceivedMessageSize = Int32.Parse(propertyMaxReceivedMessageSize.Value.ToString(), CultureInfo.InvariantCulture);
			}
			if (propertyMaxStringContentLength != null)
			{
				maxStringContentLength = int.Parse(propertyMaxStringContentLength.Value.ToString(), CultureInfo.InvariantCulture);
			}

			// The host and fabric info are passed through, together with the binding built from
			// the parsed limits.
			var result = new ClientFactory<T>(hostInfo, serviceFabricInfo, endpointInfo, NetTcpClientFactory.Binding(maxReceivedMessageSize, maxStringContentLength), false);
			return result;
		}
	}
}
