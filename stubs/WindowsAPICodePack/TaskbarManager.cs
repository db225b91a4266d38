// Stand-in for the Windows API Code Pack taskbar (Microsoft.WindowsAPICodePack.Taskbar): the members the progress
// indicator (part 008) calls. It offers no taskbar: IsPlatformSupported is false, so its callers skip the taskbar,
// and Instance refuses as the library does on a platform without one.
using System;

namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 1,
        Normal = 2,
        Error = 4,
        Paused = 8
    }

    public class TaskbarManager
    {
        private TaskbarManager()
        {
        }

        public static bool IsPlatformSupported
        {
            get { return false; }
        }

        public static TaskbarManager Instance
        {
            get { throw new PlatformNotSupportedException("The taskbar is not available on this platform."); }
        }

        public void SetProgressState(TaskbarProgressBarState state)
        {
            throw new PlatformNotSupportedException("The taskbar is not available on this platform.");
        }

        public void SetProgressValue(int currentValue, int maximumValue)
        {
            throw new PlatformNotSupportedException("The taskbar is not available on this platform.");
        }
    }
}
