namespace Lannetra.Controls.ProgressIndicator.Enums
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// State of a show cycle: created, running, cancelled or closed.
    /// </summary>
    [ComVisible(true)]
    public enum ProgressState
    {
        Initialized,
        Run,
        Cancel
    }
}
