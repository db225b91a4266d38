namespace Lannetra.ServiceModel.Runtime
{
    /// <summary>
    /// LocalConnectionHandler.GetHostName maps each value to a fixed host name.
    /// </summary>
    public enum HostNameType
    {
        LoopBackAddress,
        Localhost,
        MachineName
    }
}
