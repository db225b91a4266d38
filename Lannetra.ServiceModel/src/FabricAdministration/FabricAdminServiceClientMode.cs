/*
 * Plain, non-flag list of client transport modes; Default is 0.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.FabricAdministration
{
    public enum FabricAdminServiceClientMode
    {
        Default = 0,
        NetNamedPipe = 1,
        NetTcp = 2,
        NetTcpWithoutDiscovery = 3
    }
}
