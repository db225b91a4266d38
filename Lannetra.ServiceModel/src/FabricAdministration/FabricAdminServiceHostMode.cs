/*
 * Flag set of host transports: NetNamedPipe | NetTcp is 3 and selects both, while Default, 0, has
 * no flag set.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Lannetra.ServiceModel.FabricAdministration
{
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue", Justification = "This will enforce breaking changes")] 
    [SuppressMessage("Microsoft.Naming", "CA1714:FlagsEnumsShouldHavePluralNames")]
    [Flags]
    public enum FabricAdminServiceHostMode
    {
        Default = 0,
        NetNamedPipe = 1,
        NetTcp = 2,
    }
}
