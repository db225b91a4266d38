namespace Lannetra.Controls.ProgressIndicator.Enums
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Who closed the indicator: nobody yet, the host, the cancel button, or the user through the window.
    /// </summary>
    [ComVisible(true)]
    public enum CloseType
    {
        NotSet,
        FromParent,
        FromCancelButton,
        Killed
    }
}
