using System;
using System.Threading;
using System.Windows.Forms;

namespace Lannetra.Common.UI.ProgressBar
{
    /// <summary>
    /// Owns one dialog that Show runs modally on a thread of its own; the public methods pass
    /// through Invoke when called from another thread, so they can be used from worker code.
    /// </summary>
    public class ProgressBarContext : IProgressBarContext, IDisposable
    {
        #region Private member

        private readonly ProgressBarDialog _progBar;
        private Thread _uiThread;
        private bool _showDialog;
        private bool _dialogInitialized;
        private readonly object _threadLock;
        #endregion

        #region Constructor
        public ProgressBarContext()
        {
            _threadLock = new object();
            _progBar = new ProgressBarDialog();
            // Removing the handler before adding it keeps exactly one subscription, so one click
            // raises Cancel once.
            _progBar.Cancel -= OnCancel;
            _progBar.Cancel += OnCancel;
        }

        #endregion

        #region Public methods
        #region Init
        public void Init(string caption, string topText, string progressText, int count)
        {
            if (_progBar != null)
            {
                _progBar.Init(caption, progressText, string.Empty, count);
                _progBar.UpdateTopText(topText);
            }
        }

        /// <summary>
        /// Initiiert die Progress Bar mit den eingegebenen Parametern. Parameter topText soll null oder 
        /// leeren String "" übergeben werden, wenn es keinen Sinn hat ein zweites Text anzuzeigen.
        /// </summary>
        public void Init(string caption, string topText, string bottomText, string progressText, int count)
        {
            if (_progBar != null)
            {
                // InvokeRequired is true when the caller is not the thread that created the
                // dialog's handle; Invoke then blocks until that thread has run the call.
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new InitWithProgressCallback(_progBar.Init), caption, topText, progressText, bottomText, count);
                }
                else
                {
                    _progBar.Init(caption, topText, progressText, bottomText, count);
                }
            }
        }

        public void Init(string caption, string topText, string progressText, string bottomText, ProgressBarStyle style)
        {
            if (_progBar != null)
            {
                _progBar.Init(caption, topText, progressText, bottomText, style);
            }
        }
        #endregion

        public void UpdateBottomText(string bottomText)
        {
            if (_progBar != null)
            {
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new UpdateTextCallback(_progBar.UpdateBottomText), bottomText);
                }
                else
                {
                    _progBar.UpdateBottomText(bottomText);
                }
            }
        }

        public void IncreaseStep()
        {
            if (_progBar != null)
            {
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new SetStepCallback(_progBar.Step));
                }
                else
                {
                    _progBar.Step();
                }
            }
        }

        public void SetValue(int absoluteValue)
        {
            if (_progBar != null)
            {
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new SetValueCallback(_progBar.SetValue), absoluteValue);
                }
                else
                {
                    _progBar.SetValue(absoluteValue);
                }
            }
        }

        public void Close()
        {
            if (_progBar != null)
            {
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new CloseCallback(_progBar.Close));
                    // Returns once the dialog thread has left ShowDialog, so the dialog is gone.
                    _uiThread.Join();
                }
                else
                {
                    _progBar.Close();
                }
            }
        }

        public void Show()
        {
            if (_progBar != null)
            {
                _showDialog = true;
                // Each call starts a new thread whose ShowDialog message loop keeps it alive until
                // the dialog closes. Show returns once the dialog's handle exists, so every later
                // call is marshalled to that thread.
                _uiThread = new Thread(ShowDialog);
                _uiThread.Start();
                WaitForDialog();
            }
        }

        public void ShowMessage(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            if (_progBar != null)
            {
                if (_progBar.InvokeRequired)
                {
                    _progBar.Invoke(new ShowMessageCallback(_progBar.ShowMessage), text, caption, buttons, icon);
                }
                else
                {
                    _progBar.ShowMessage(text, caption, buttons, icon);
                }
            }
            else
            {
                // Without a dialog the box is shown on the calling thread.
                MessageBox.Show(text, caption, buttons, icon);
            }
        }

        private void ShowDialog()
        {
            if (_progBar != null)
            {
                // Subscribed before ShowDialog so the HandleCreated event is not raised before the
                // handler is in place.
                _progBar.HandleCreated += ProgBar_HandleCreated;
                _progBar.ShowDialog();
            }
        }

        private void ProgBar_HandleCreated(object sender, EventArgs e)
        {
            // Paired with the locked read in WaitForDialog so the flag set on the dialog thread is
            // seen by the waiting thread.
            lock (_threadLock)
            {
                _dialogInitialized = true;
            }
        }

        private void WaitForDialog()
        {
            // InvokeRequired reports false while no handle exists, so a call before the dialog
            // thread has created it would run on the wrong thread, and a Close be lost. The flag
            // is polled every 100 ms until the handle exists.
            if (_showDialog)
            {
                bool dlgInitialized = false;
                while (!dlgInitialized)
                {
                    lock (_threadLock)
                    {
                        dlgInitialized = _dialogInitialized;
                    }

                    if (!dlgInitialized)
                    {
                        // Wenn der Dialog noch nicht vollständig im nebenläufigen Thread initialisiert ist ...
                        // Kling solange Schleifchen bis es einfach geht
                        Thread.Sleep(100);
                    }

                }
            }
        }
        #endregion


        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_progBar != null)
                {
                    WaitForDialog();

                    // Dispose runs on the dialog's own thread, where its controls were created;
                    // once that thread has ended (after Close), nothing can run there, so it runs here.
                    if (_progBar.InvokeRequired && _uiThread.IsAlive)
                    {
                        _progBar.Invoke(new DisposeCallback(_progBar.Dispose));
                    }
                    else
                    {
                        _progBar.Dispose();
                    }
                }
                GC.SuppressFinalize(this);
            }
        }

        private delegate void UpdateTextCallback(String text);

        private delegate void CloseCallback();

        private delegate void DisposeCallback();

        private delegate void ShowMessageCallback(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon);

        private delegate void SetValueCallback(int absoluteValue);

        private delegate void SetStepCallback();

        private delegate void InitWithProgressCallback(string caption, string topText, string progressText, string bottomText, int countSteps);
        #endregion

        #region Events
        public event EventHandler<EventArgs> Cancel;

        /// <summary>
        /// Forwards the dialog's event, so handlers run on the dialog thread and receive the dialog
        /// as sender.
        /// </summary>
        protected virtual void OnCancel(Object sender, EventArgs args)
        {
            if (Cancel != null) Cancel(sender, args);
        }

        #endregion
    }
}
