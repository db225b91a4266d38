/*
 * Dual COM interface; the two news update methods take the parent window as an Int32 handle, while
 * GetNewsUpdateDate takes it as an IntPtr.
 */
using System;
using System.Runtime.InteropServices;

namespace Tallatix.Lisa.Interfaces
{
    /// <summary>
    /// News feeds and context help.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILisa2
    {
        void UpdateNews(Int32 iparentHandle, bool dialInAndShowErrors);

        void UpdateNewsForFeedDirectory(Int32 iparentHandle, bool dialInAndShowErrors, string feedDirectory);

        string GetNewsUpdateDate(IntPtr parentHwnd, string productId, string feedId);
    }
}
