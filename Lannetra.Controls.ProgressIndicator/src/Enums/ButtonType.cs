namespace Lannetra.Controls.ProgressIndicator.Enums
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Text of the cancel button.
    /// </summary>
    [ComVisible(true)]
    public enum ButtonType
    {
        Cancel,
        Stop
    }
}
