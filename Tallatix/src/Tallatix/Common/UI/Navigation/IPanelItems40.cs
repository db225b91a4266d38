/*
 * Declares the dual COM interface for a collection of panel items. It offers add, lookup by index
 * or key, removal, current item and count, with DispIds 1 to 7. Unlike the groups collection, it
 * has no open methods.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  [ComVisible(true), 
  Guid("338EBBB4-E64E-4677-841A-2D62FD7F6C2A")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IPanelItems40
  {

    [DispId(1)]
    [SuppressMessage("Microsoft.Naming", 
    "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = 
    "progid")]
    IPanelItem40 Add(UInt64 keyItem, String labelItem, String progidItem);

    [DispId(2)]
    IPanelItem40 Item(Int64 index);

    [DispId(3)]
    IPanelItem40 ItemFromKey(UInt64 keyItem);

    [DispId(4)]
    IPanelItem40 CurrentItem
    {
      get;
    }

    [DispId(5)]
    void Remove(IPanelItem40 panelItem);

    [DispId(6)]
    void RemoveByKey(UInt64 keyItem);

    [DispId(7)]
    Int64 Count
    {
      get;
    }

  }



}
