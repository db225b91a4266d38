/*
 * Exposed to COM as a dual interface, so clients can call it through dispatch or the vtable; every
 * method takes the lxinstalliert string.
 */
using System;
using System.Runtime.InteropServices;

namespace Tallatix.Lisa.Interfaces
{
    /// <summary>
    /// Update search and the update program start, as the business programs call them.
    /// </summary>
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ILisa
    {
        int UpdateComponents(string lxinstalliert, IntPtr hwndParent);

        int UpdateComponents2(string lxinstalliert, IntPtr hwndParent, int weisseWare);

        int CheckUpdates(string lxinstalliert, IntPtr hwndParent, string regKeyToLastCheckDate, int weisseWare);

        /// <summary>
        /// rlastCheckBeforeDays is passed by ref, so the implementation can write a value back to
        /// the caller besides the int it returns.
        /// </summary>
        int GetUpdatePackageCount(string lxinstalliert, IntPtr hwndParent, string regKeyToLastCheckDate, int daysToCheck,
            bool setLastUpdateOnlyWhenUpdatesAvailable, bool setLastUpdateOnlyWhenUpdatesDone, ref int rlastCheckBeforeDays);

        bool ShowLisa(bool async, string lxinstalliert, string processToClose, bool brandLess);
    }
}
