/*
 * Declares a COM interface for reading and removing class identifiers. It is IUnknown-based, so it
 * has no DispIds and only vtable-bound callers can use it.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics.CodeAnalysis;

namespace Tallatix.Common.UI.Navigation
{
  [ComVisible(true), 
  Guid("D010CE7B-8328-4C0A-8787-44F67B1BF84A")]
  [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
  public interface IPanelObject40
  {
    /// <summary>
    /// The Guid comes back through the out parameter, and the Boolean is returned alongside it.
    /// </summary>
    Boolean GetClsid(out Guid guid);

    Boolean GetCurrentClsid(out Guid guid);

    [SuppressMessage("Microsoft.Naming","CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "guid")]
    void RemoveClsid(Guid guid);

    void OpenWithoutEvents();

  }



}
