/*
 * Plain settable properties with no logic of their own.
 */
namespace Lannetra.ServiceModel.UdpDiscovery
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.ServiceModel;

    class DiscoverableService
    {
        /// <summary>
        /// Same type as the result of ServiceDiscoveryHelper.DiscoverAddresses, with FindFirst and
        /// Scope matching that method's parameters; this reference and Scope start null until set.
        /// </summary>
        public EndpointAddress[] EndpointAddresses
        {
            get;
            set;
        }

        /// <summary>
        /// Starts false until a caller sets it.
        /// </summary>
        public Boolean FindFirst
        {
            get;
            set;
        }

        public Uri Scope
        {
            get;
            set;
        }

        public String Service
        {
            get;
            set;
        }

        public DiscoverOperationState State
        {
            get;
            set;
        }
    }
}
