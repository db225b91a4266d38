/*
 * Converts between a list of DiscoveryConstraint and PropertyBag entries in the
 * DiscoveryDescription section, keyed by contract type name and name joined with '|'. For example,
 * contract "IOrders", name "Region" and value "EU" become key "IOrders|Region" with value "EU".
 * ConvertFrom reverses this.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Lannetra.ServiceModel.Core;

namespace Lannetra.ServiceModel.ServiceDiscovery
{
    [SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix")]
    public class DiscoveryConstraints : List<DiscoveryConstraint>
    {
        public PropertyBag Convert()
        {
            var descriptions = new PropertyBag();
            descriptions.AddRange((from a in this
                                  select new Property("DiscoveryDescription", a.ContractTypeName + '|' + a.Name, a.Value)).ToList());
            return descriptions;
        }

        public static DiscoveryConstraints ConvertFrom(PropertyBag list)
        {
            // Entries in other sections are skipped. Each key is split on '|', and part 0 becomes
            // the contract and part 1 the name, so a key without '|' throws
            // IndexOutOfRangeException. Each value must be a string for the cast.
            var constraints = list.Where(o => o.Section == "DiscoveryDescription").Select(a =>
                                {
                                    var service = a.Key.Split('|')[0];
                                    return new DiscoveryConstraint(service, a.Key.Split('|')[1], (string)a.Value);
                                }).ToList();
            var collection = new DiscoveryConstraints();
            collection.AddRange(constraints);
            return collection;
        }
    }
}
