using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  /// <summary>
  /// One entry of a navigation group: the view (ProgID, CLSID) it opens under its label.
  /// </summary>
  [ComVisible(true),
  Guid("26314F59-CC69-46E1-BDF1-2DABE0589161")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IPanelItem40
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
  }
}
