/*
 * Dual COM interface; callers can only read the update mode, since UpdateModeLisa has no setter.
 */
using System;
using System.Runtime.InteropServices;

namespace Tallatix.Lisa.Interfaces
{
    /// <summary>
    /// Update mode and online state.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILisaUpdates
    {
        UpdateMode UpdateModeLisa { get; }

        bool IsOnline(string urlToCheck, Int32 iparentHandle, bool dialIn);
    }
}
