using System.Runtime.InteropServices;

namespace Tallatix.Common.UI.ViewHeader
{
    /// <summary>
    /// The parts of the view header; COM clients pass and receive them as int.
    /// </summary>
    [ComVisible(true)]
    public enum ControlType
    {
        MainText,
        DetailText,
        Year,
        Month,
        TimeMode,
        Custom,
        EndText,
        CloseButton
    }

    /// <summary>
    /// Where a text too long for its room is cut and "..." put in.
    /// </summary>
    [ComVisible(true)]
    public enum EllipsisPositions
    {
        Beginning,
        End,
        Middle
    }
}
