using System;
using System.Windows.Forms;

namespace Lannetra.Common.UI.ProgressBar
{
    /// <summary>
    /// Drives a progress window from any thread. Cancel is raised when the user presses the cancel
    /// button.
    /// </summary>
    public interface IProgressBarContext
    {
        event EventHandler<EventArgs> Cancel;

        void Init(string caption, string topText, string progressText, int count);

        /// <summary>
        /// Initialisiert die Progress Bar mit den eingegebenen Parametern. Parameter topText soll null oder 
        /// leeren String "" übergeben werden, wenn es keinen Sinn hat, einen zweiten Text anzuzeigen.
        /// </summary>
        void Init(string caption, string topText, string bottomText, string progressText, int count);

        void Init(string caption, string topText, string progressText, string bottomText, ProgressBarStyle style);

        void UpdateBottomText(string bottomText);

        void IncreaseStep();

        void SetValue(int absoluteValue);

        void Close();

        /// <summary>
        /// Opens the window on a separate thread and returns once it exists, without waiting for it to close.
        /// </summary>
        void Show();

        void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);
    }
}
