namespace Lannetra.Controls.ProgressIndicator.Enums
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Colour state of the progress bar (and the taskbar).
    /// </summary>
    [ComVisible(true)]
    public enum ProgressBarState
    {
        Normal,
        Paused,
        Error
    }
}
