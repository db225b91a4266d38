/*
 * Defines the COM face of the progress indicator: size, border, texts, cancel button, counters and
 * the calls to show or close it.
 */
namespace Lannetra.Controls.ProgressIndicator.Interfaces
{
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    using Lannetra.Controls.ProgressIndicator.Enums;

    /// <summary>
    /// Default COM interface of the progress indicator control: the host sets the options and the
    /// counts, and shows and closes the indicator.
    /// </summary>
    [Guid("BF5AC968-40F7-408C-B1E8-8BEEB66050AC")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IProgressIndicator
    {
        int Width { get; set; }

        int Height { get; set; }

        BorderStyle BorderStyle { get; set; }

        bool CloseDelayEnabled { get; set; }

        string Title { get; set; }

        string ProgressText { get; set; }

        /// <summary>
        /// Read-only, so only the indicator itself changes it.
        /// </summary>
        ProgressState ProgressState { get; }

        ProgressBarState ProgressBarState { get; set; }

        ButtonType CancelButtonTextType { get; set; }

        bool CancelButtonVisible { get; set; }

        bool CancelButtonEnabled { get; set; }

        bool RemainingTimeVisible { get; set; }

        bool WaitCursorAtStartEnabled { get; set; }

        int TotalNumberOfOperations { get; set; }

        int ProcessedNumberOfOperations { get; set; }

        void SetProgressBarLocation(int x, int y);

        void SetProgressBarSize(int width, int height);

        /// <summary>
        /// The parent is passed as a raw window handle, because COM callers hold no .NET Form.
        /// </summary>
        void Show(IntPtr parentFormHandle);

        void ShowDialog(IntPtr parentFormHandle);

        void ShowDialogIndependent();

        void Close();
    }
}
