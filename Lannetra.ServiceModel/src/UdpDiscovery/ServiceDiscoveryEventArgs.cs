/*
 * Event data carrying one read-only flag, set at construction, telling whether the operation timed
 * out.
 */
using System;

namespace Lannetra.ServiceModel.UdpDiscovery
{
    public class ServiceDiscoveryEventArgs : EventArgs
    {
        public ServiceDiscoveryEventArgs(bool timeout)
        {
            Timeout = timeout;
        }

        public bool Timeout
        {
            get;
            private set;
        }
    }
}
