/*
 * Carries whether a call runs manually, plus a window handle and window object.
 */
using System;
using System.Windows.Forms;

namespace Tallatix.InternetUpdate.BL
{
    public interface IContextMode
    {
        bool ManualMode { get; }
        IntPtr IntHandle { get; }
        IWin32Window Window { get; }
    }
}
