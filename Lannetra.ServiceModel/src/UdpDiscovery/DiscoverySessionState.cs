/*
 * Session states; None and Idle share 0, so they compare equal.
 */
namespace Lannetra.ServiceModel.UdpDiscovery
{
    public enum DiscoverySessionState
    {
        None = 0,

        Idle = 0,

        Busy = 1,

        TimedOut = 2,

        Aborted = 3
    }
}
