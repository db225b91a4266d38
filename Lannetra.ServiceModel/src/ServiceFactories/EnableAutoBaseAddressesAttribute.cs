using System;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.ServiceFactories
{
    /// <summary>
    /// Attribute to indicate that different base addresses should be automatically created for the services by easy prefixing them with the type.
    /// </summary>
    /// <remarks>
    /// This attribute is evaluated by the endpoint factories.
    /// </remarks>
    /// <seealso cref="System.Attribute"/>
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    public class EnableAutoBaseAddressesAttribute : Attribute
    {
        /// <summary>
        /// Specify the flags so it can be set via attribute or via this constructor.
        /// </summary>
        /// <param name="enableTcp">If true, try to add a tcp base address.</param>
        /// <param name="enableIpc">If true, try to add an ipc base address?</param>
        /// <param name="enableHttp">If true, try to add a http base address.</param>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed")]
        public EnableAutoBaseAddressesAttribute(bool enableTcp = true, bool enableIpc = false, bool enableHttp = false)
        {
            // With no arguments only TCP is requested; IPC and HTTP must be turned on explicitly.
            EnableTcp = enableTcp;
            // These flags only state a request; an endpoint factory reads them and decides which
            // base addresses to add.
            EnableIpc = enableIpc;
            EnableHttp = enableHttp;
        }

        /// <summary>
        /// True if a auto http base address is requested
        /// </summary>
        public bool EnableHttp { get; private set; }

        /// <summary>
        /// True if a auto ipc base address is requested
        /// </summary>
        public bool EnableIpc { get; private set; }

        /// <summary>
        /// True if a auto net.tcp base address is requested
        /// </summary>
        public bool EnableTcp { get; private set; }
    }
}
