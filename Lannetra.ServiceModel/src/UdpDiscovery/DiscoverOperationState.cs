/*
 * Discovery progress values.
 */
namespace Lannetra.ServiceModel.UdpDiscovery
{
    /// <summary>
    /// None and NotDiscovered share 0; Discovered and Failed follow as 2 and 3.
    /// </summary>
    public enum DiscoverOperationState
    {
        None = 0,

        NotDiscovered = 0,

        Discovering = 1,

        Discovered,

        Failed
    }
}
