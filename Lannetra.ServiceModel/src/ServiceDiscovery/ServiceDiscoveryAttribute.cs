namespace Lannetra.ServiceModel.ServiceDiscovery
{
    #region using directives

    using System;
    using System.Diagnostics.CodeAnalysis;
    using Lannetra.ServiceModel.Core;

    #endregion using directives.

    /// <summary>
    /// An attribute indicating a service interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = true)]
    public class ServiceDiscoveryAttribute :
        ServicePropertyAttribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceDiscoveryAttribute"/> class.
        /// This constructor initializes the service property attribute with the name DiscoveryDescription.
        /// </summary>
        /// <param name="contractType">The contract type of the attributed field.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">The value of the attribute.</param>
        [SuppressMessage(
            "Microsoft.Design",
            "CA1062:Validate arguments of public methods",
            MessageId = "0")]
        public ServiceDiscoveryAttribute(Type contractType, String name, Object value) :
            base("DiscoveryDescription", String.Concat(contractType.Name, "|", name), value)
        {
        }
    }
}
