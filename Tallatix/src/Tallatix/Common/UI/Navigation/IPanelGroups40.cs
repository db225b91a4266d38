/*
 * Declares the dual COM interface for a collection of panel groups. Groups can be added, located
 * by index, key or program identifier, removed, opened, and re-sorted. Fixed DispIds 1 to 13 let
 * late-bound callers reach each member by number.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  /// <summary>
  /// Because the interface is dual, each member is callable both through the vtable and through
  /// IDispatch by its DispId. Changing an id breaks existing late-bound callers.
  /// </summary>
  [ComVisible(true), 
  Guid("BB4BB359-2B6A-4AC1-BC70-3D32EA703FFE")]
  [InterfaceType(ComInterfaceType.InterfaceIsDual)]
  public interface IPanelGroups40
  {

    [DispId(1)]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "progid")]
    IPanelGroup40 Add(UInt64 keyGroup, String labelGroup, String progidGroup);

    /// <summary>
    /// Takes a signed Int64 position, whereas GroupFromKey takes the unsigned UInt64 key; the two
    /// lookups are distinct.
    /// </summary>
    [DispId(2)]
    IPanelGroup40 Group(Int64 index);

    [DispId(3)]
    IPanelGroup40 GroupFromKey(UInt64 keyGroup);

    [DispId(4)]
    IPanelGroup40 CurrentGroup
    {
      get;
    }

    [DispId(5)]
    void Remove(IPanelGroup40 group);

    [DispId(6)]
    void RemoveByKey(UInt64 keyGroup);

    [DispId(7)]
    Boolean Open(IPanelGroup40 group);

    [DispId(8)]
    Boolean OpenByKey(UInt64 keyGroup);

    [DispId(9)]
    Int64 Count
    {
      get;
    }

    [DispId(10)]
    void OpenWithoutEvents(IPanelGroup40 group);

    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "ID")]
    [DispId(11)]
    Boolean ChangeGroupSortProperty(UInt64 groupID, UInt64 newSortValue);

    /// <summary>
    /// IDispatch cannot tell overloads apart, so this second Add, which adds a sort value, needs
    /// its own DispId of 12.
    /// </summary>
    [DispId(12)]
    [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "progid")]
    IPanelGroup40 Add(UInt64 keyGroup, String labelGroup, String progidGroup, UInt64 sortValue);

    [DispId(13)]
    IPanelGroup40 GroupFromProgId(String programIdentifier);
  }
}
