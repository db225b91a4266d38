using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  /// <summary>
  /// A group of the navigation panel with its items; groups are ordered by the low 16 bits of
  /// SortProperty.
  /// </summary>
  [ComVisible(true),
  Guid("3FE3D8F8-0F4E-4753-B8ED-63B2E3A873DE")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IPanelGroup40
  {
    [DispId(1)]
    UInt64 Key
    {
      get;
    }

    [DispId(2)]
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ID")]
    String ProgID
    {
      get;
    }

    [DispId(3)]
    Guid Clsid
    {
      get;
    }

    [DispId(4)]
    String Label
    {
      get;
      set;
    }

    [DispId(5)]
    Boolean Visible
    {
      get;
      set;
    }

    [DispId(6)]
    Boolean Enabled
    {
      get;
      set;
    }

    /// <summary>
    /// Changed through IPanelGroups40.ChangeGroupSortProperty, which also reorders the groups.
    /// </summary>
    [DispId(7)]
    UInt64 SortProperty
    {
      get;
    }

    [DispId(8)]
    IPanelItems40 Items
    {
      get;
    }
  }
}
