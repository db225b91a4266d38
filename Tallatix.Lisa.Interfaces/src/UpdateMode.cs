using System.Runtime.InteropServices;

namespace Tallatix.Lisa.Interfaces
{
    /// <summary>
    /// How the update program handles found updates: install them, only download them, or leave
    /// both to the user.
    /// </summary>
    [ComVisible(true)]
    public enum UpdateMode
    {
        AutomaticInstall,
        DownloadOnly,
        Manual
    }
}
