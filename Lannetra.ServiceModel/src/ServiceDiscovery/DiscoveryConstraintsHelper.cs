/*
 * Turns the ServiceDiscoveryAttribute instances on a contract type into a DiscoveryConstraints
 * collection, adding one constraint per attribute.
 */
using System;
using System.Linq;

namespace Lannetra.ServiceModel.ServiceDiscovery
{
    internal class DiscoveryConstraintsHelper
    {
        public static DiscoveryConstraints ReadContractTypeDiscoveryParameters(Type contractType)
        {
            var constraints = new DiscoveryConstraints();

            // The exact type comparison skips attributes derived from ServiceDiscoveryAttribute.
            var attrs = contractType.GetCustomAttributes(true).Where(o => o.GetType() == typeof(ServiceDiscoveryAttribute));
            foreach (ServiceDiscoveryAttribute attr in attrs)
            {
                // The key must contain a '|'. The text before the first one and the text after it
                // become the first two arguments, so key a|b|c gives a and b, and a key without
                // '|' throws IndexOutOfRangeException.
                constraints.Add(
                new DiscoveryConstraint(attr.DescriptionObject.Key.Split('|')[0], attr.DescriptionObject.Key.Split('|')[1], (string)attr.DescriptionObject.Value));
            }

            return constraints;
        }
    }
}
