namespace Lannetra.Controls.ProgressIndicator.Interfaces
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// COM source interface of the progress indicator control. The method names match the control's
    /// private events that back them.
    /// </summary>
    [Guid("317CEAE4-4558-4CBB-A9C3-3E7559E1C6AE")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IProgressIndicatorEvents
    {
        [DispId(1)]
        void CursorChangedEvent(bool isWaitCursor);

        [DispId(2)]
        void OperationCanceledEvent();
    }
}
