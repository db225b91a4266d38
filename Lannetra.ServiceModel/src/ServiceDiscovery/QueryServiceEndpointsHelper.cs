using Lannetra.ServiceModel.Core;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lannetra.ServiceModel.ServiceDiscovery
{
	internal class QueryServiceEndpointsHelper
	{
		/// <summary>
		///     Check if the discovery constraints equals the service constraints
		/// </summary>
		/// <param name="serviceTypeName">name of the service</param>
		/// <param name="leftList">Constraint List 1</param>
		/// <param name="rightList">Constraint List 2</param>
		/// <param name="mustMatchAll">true if the discovery constraints must match all service constraints</param>
		/// <returns>true if the discovery constraints equal all or some (see <paramref name="mustMatchAll"/>) service constraints</returns>
		internal static bool DiscoveryConstraintsMatchServiceConstraints(string serviceTypeName, DiscoveryConstraints leftList,
			DiscoveryConstraints rightList, bool mustMatchAll = false)
		{
			// With mustMatchAll the two lists must also be the same size, so the discovery side
			// can't be a strict subset of the service side.
			if (mustMatchAll && leftList.Count != rightList.Count) {
				return false;
			}

			// This counts matching pairs, not distinct items: one left item matched by two right
			// items counts 2. Only right items whose ContractTypeName equals serviceTypeName
			// exactly can match.
			int intersection = (from leftItem in leftList
								from rightItem in rightList
								where leftItem.Name == rightItem.Name
								where leftItem.Value == rightItem.Value
								where rightItem.ContractTypeName == serviceTypeName
								select leftItem).Count();

			// An empty left list gives 0 == 0, so it matches unless mustMatchAll rejected it at
			// the size check.
			return leftList.Count == intersection;
		}

		/// <summary>
		///     Query the EndpointInfo and Host Info whose ContractTypeName ends with the service type name and whose host constraints match
		/// </summary>
		internal static List<Tuple<ServiceHostInfo, EndpointInfo>> QueryServiceEndpoints(
			IEnumerable<ServiceHostInfo> servicesHosts, string serviceTypeName, DiscoveryConstraints contractDiscoveryParameters,
			bool mustMatchAll = false)
		{
			// EndsWith is an ordinal, case-sensitive suffix test, so "Foo" also picks "Ns.BarFoo".
			// Constraints come from the host's properties, so every endpoint of one host passes or
			// fails together.
			List<Tuple<ServiceHostInfo, EndpointInfo>> services =
				(from hostInfo in servicesHosts
				 from endpointInfo in hostInfo.Endpoints
				 where endpointInfo.ContractTypeName.EndsWith(serviceTypeName, StringComparison.Ordinal)
				 let info = endpointInfo
				 where
					 DiscoveryConstraintsMatchServiceConstraints(serviceTypeName, contractDiscoveryParameters,
						 DiscoveryConstraints.ConvertFrom(hostInfo.Properties), mustMatchAll)
				 select new Tuple<ServiceHostInfo, EndpointInfo>(hostInfo, info)).ToList();

			return services;
		}

		/// <summary>
		///     Query the EndpointInfo whose ContractTypeName ends with the service type name and whose host constraints satisfy the predicate
		/// </summary>
		internal static List<EndpointInfo> QueryServiceEndpoints(IEnumerable<ServiceHostInfo> servicesHosts, string serviceTypeName,
			Func<IEnumerable<DiscoveryConstraint>, bool> predicate)
		{
			// The predicate gets each host's converted properties once per matching endpoint, not
			// once per host.
			List<EndpointInfo> services =
				(from hostInfo in servicesHosts
				 from endpointInfo in hostInfo.Endpoints
				 where endpointInfo.ContractTypeName.EndsWith(serviceTypeName, StringComparison.Ordinal)
				 let info = endpointInfo
				 where predicate.Invoke(DiscoveryConstraints.ConvertFrom(hostInfo.Properties))
				 select info).ToList();
			return services;
		}
	}
}
