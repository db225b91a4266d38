namespace Lannetra.Controls.ProgressIndicator
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;

    using Lannetra.Controls.ProgressIndicator.CustomControls;
    using Lannetra.Controls.ProgressIndicator.Enums;
    using Lannetra.Controls.ProgressIndicator.Interfaces;

    using Hmg.Core.Diagnostics.Logging;

    using Microsoft.WindowsAPICodePack.Taskbar;
    using Microsoft.Win32;

    using TaskbarProgressBarState = Microsoft.WindowsAPICodePack.Taskbar.TaskbarProgressBarState;

    /// <summary>
    /// Lannetra.Controls.ProgressIndicator Controls main class.
    /// </summary>
    [Guid("28ADBDCA-5E39-4AA0-9F93-DFEC0793E1C6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ProgId("Lannetra.Controls.ProgressIndicator")]
    [ComDefaultInterface(typeof (IProgressIndicator))]
    [ComSourceInterfaces(typeof (IProgressIndicatorEvents))]
    [ComVisible(true)]
    public class ProgressIndicatorControl : UserControl, IProgressIndicator
    {
        #region Private Constants

        /// <summary>
        /// Hkey classes root for COM register.
        /// </summary>
        private const string HkeyClassesRoot = @"HKEY_CLASSES_ROOT\";

        /// <summary>
        /// String Control for COM register.
        /// </summary>
        private const string Control = @"Control";

        /// <summary>
        /// String InprocServer32 for COM register.
        /// </summary>
        private const string Inprocserver32 = @"InprocServer32";

        /// <summary>
        /// String Codebase for COM register.
        /// </summary>
        private const string Codebase = @"CodeBase";

        /// <summary>
        /// Default value for control close delay.
        /// </summary>
        private const int DefaultCloseDelayValue = 1000;

        /// <summary>
        /// Default value for marquee animation speed.
        /// </summary>
        private const int MarqueeAnimationSpeed = 10;

        #endregion


        #region Designer Fields

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components;

        private Label lblProgress;

        private Label lblRemainingTime;

        private Label lblPercentProgress;

        private CustomProgressBar progressBar;

        private Label lblTitle;

        private Panel panelProgressBar;

        private Button btnCancel;

        #endregion


        #region Private Fields

        /// <summary>
        /// Logging.
        /// </summary>
        private readonly Logger _logger = new Logger();

        private readonly ProgressLogic _progressLogic;

        /// <summary>
        /// Form that hosts control.
        /// </summary>
        private Form _form;

        /// <summary>
        /// Popup state flag.
        /// </summary>
        private bool _isPopup;

        /// <summary>
        /// Parent indicator form.
        /// </summary>
        private Form _parentForm;

        /// <summary>
        /// Parent's native window.
        /// </summary>
        private NativeWindow _parentNativeWindow;

        /// <summary>
        /// Internal progress bart state.
        /// </summary>
        private volatile ProgressBarState _progressBarState;

        /// <summary>
        /// Internal progress state.
        /// </summary>
        private volatile ProgressState _progressState;

        /// <summary>
        /// Displayed state flag.
        /// </summary>
        private bool _wasDisplayed;

        /// <summary>
        /// Close type.
        /// </summary>
        private CloseType _closeType;

        /// <summary>
        /// Background worker.
        /// </summary>
        private BackgroundWorker _backgroundWorker;

        /// <summary>
        /// Internal form close flag.
        /// </summary>
        private bool _internalFormClose;

        /// <summary>
        /// Dialog shown flag.
        /// </summary>
        private bool _dialogShown;

        /// <summary>
        /// LimitedFunctionality state.
        /// </summary>
        private bool _isLimitedFunctionality;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ProgressIndicatorControl class.
        /// </summary>
        public ProgressIndicatorControl()
        {
            InitializeComponent();

            _progressLogic = new ProgressLogic(new StopwatchReal());
            _closeType = CloseType.NotSet;
            _internalFormClose = false;

            // This must follow InitializeComponent because it touches the child controls. It also
            // creates the first worker.
            Reset();
            // Subscribed once here, not in Reset, so each change of visibility sets the cursor once.
            VisibleChanged += (sender, args) =>
                {
                    if (Visible)
                    {
                        SetCursor(Cursors.Default);
                    }
                };

            // Set after Reset, because ShowDialog accepts only this state.
            ProgressState = ProgressState.Initialized;
        }

        #endregion


        #region Designer

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            lblProgress = new Label();
            lblRemainingTime = new Label();
            lblPercentProgress = new Label();
            lblTitle = new Label();
            panelProgressBar = new Panel();
            progressBar = new CustomProgressBar();
            btnCancel = new Button();
            panelProgressBar.SuspendLayout();
            SuspendLayout();
            // 
            // lblProgress
            // 
            lblProgress.AutoSize = true;
            lblProgress.Location = new Point(0, 1);
            lblProgress.Name = "lblProgress";
            lblProgress.Size = new Size(0, 13);
            lblProgress.TabIndex = 3;
            // 
            // lblRemainingTime
            // 
            lblRemainingTime.AutoSize = true;
            lblRemainingTime.Location = new Point(0, 51);
            lblRemainingTime.Name = "lblRemainingTime";
            lblRemainingTime.Size = new Size(0, 13);
            lblRemainingTime.TabIndex = 4;
            // 
            // lblPercentProgress
            // 
            lblPercentProgress.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            lblPercentProgress.Location = new Point(301, 1);
            lblPercentProgress.Name = "lblPercentProgress";
            lblPercentProgress.Size = new Size(42, 13);
            lblPercentProgress.TabIndex = 5;
            lblPercentProgress.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblTitle
            // 
            lblTitle.AutoSize = true;
            lblTitle.Location = new Point(4, 4);
            lblTitle.Name = "lblTitle";
            lblTitle.Size = new Size(0, 13);
            lblTitle.TabIndex = 8;
            // 
            // panelProgressBar
            // 
            panelProgressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            panelProgressBar.Controls.Add(progressBar);
            panelProgressBar.Controls.Add(lblProgress);
            panelProgressBar.Controls.Add(lblRemainingTime);
            panelProgressBar.Controls.Add(btnCancel);
            panelProgressBar.Controls.Add(lblPercentProgress);
            panelProgressBar.Location = new Point(30, 40);
            panelProgressBar.Name = "panelProgressBar";
            panelProgressBar.Size = new Size(346, 84);
            panelProgressBar.TabIndex = 9;
            // 
            // progressBar
            // 
            progressBar.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            progressBar.Location = new Point(3, 21);
            progressBar.MarqueeAnimationSpeed = MarqueeAnimationSpeed;
            progressBar.Maximum = 5;
            progressBar.Name = "progressBar";
            progressBar.ProgressBarState = ProgressBarState.Normal;
            progressBar.Size = new Size(340, 23);
            progressBar.Step = 1;
            progressBar.TabIndex = 2;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte) 0);
            btnCancel.Location = new Point(266, 50);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(77, 30);
            btnCancel.TabIndex = 6;
            btnCancel.Text = "Abbrechen";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += OnCancelClick;
            // 
            // ProgressIndicatorControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(panelProgressBar);
            Controls.Add(lblTitle);
            Name = "ProgressIndicatorControl";
            Size = new Size(406, 150);
            panelProgressBar.ResumeLayout(false);
            panelProgressBar.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion


        #region IProgressIndicator implementation

        /// <summary>
        /// This forwards to the inherited control property so COM clients can use it through the
        /// interface.
        /// </summary>
        int IProgressIndicator.Width
        {
            get { return Width; }
            set { Width = value; }
        }

        int IProgressIndicator.Height
        {
            get { return Height; }
            set { Height = value; }
        }

        BorderStyle IProgressIndicator.BorderStyle
        {
            get { return BorderStyle; }
            set { BorderStyle = value; }
        }

        #endregion


        #region Public Properties

        /// <summary>
        /// Delay at close flag.
        /// </summary>
        public bool CloseDelayEnabled { get; set; }

        /// <summary>
        /// Gets or sets the popup's title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Progress state.
        /// </summary>
        public string ProgressText { get; set; }

        /// <summary>
        /// Gets the progress context state.
        /// </summary>
        public ProgressState ProgressState
        {
            get { return _progressState; }
            private set { _progressState = value; }
        }

        /// <summary>
        /// Gets or sets the progress context progress bar state.
        /// </summary>
        public ProgressBarState ProgressBarState
        {
            get { return _progressBarState; }
            set
            {
                // Setting the same state again does no work.
                if (_progressBarState == value)
                {
                    return;
                }
                _progressBarState = value;

                // Before the first display these changes only stay in the field. DisplayDetails
                // applies them when the indicator appears.
                if (ProgressState == ProgressState.Run && _wasDisplayed)
                {
                    SetProgressBarState();
                    SetTaskBarState();
                }
            }
        }

        /// <summary>
        /// Gets or sets the cancel button text type.
        /// </summary>
        public ButtonType CancelButtonTextType { get; set; }

        /// <summary>
        /// Cancel button visible flag.
        /// </summary>
        public bool CancelButtonVisible { get; set; }

        /// <summary>
        /// Cancel button enabled flag.
        /// </summary>
        public bool CancelButtonEnabled { get; set; }

        /// <summary>
        /// Remaining time visibility.
        /// </summary>
        public bool RemainingTimeVisible { get; set; }

        /// <summary>
        /// Wait cursor at start flag.
        /// </summary>
        public bool WaitCursorAtStartEnabled { get; set; }

        /// <summary>
        /// Total operations.
        /// </summary>
        public int TotalNumberOfOperations
        {
            get { return _progressLogic.TotalNumberOfOperations; }
            set
            {
                // Negative totals are ignored without any error.
                if (value < 0)
                {
                    return;
                }
                if (_progressLogic.TotalNumberOfOperations == value)
                {
                    return;
                }
                
                _progressLogic.TotalNumberOfOperations = value;
                
                // Maximum is updated before style and state, so the bar is re-ranged first. Before
                // display, DisplayDetails picks up the new total.
                if (ProgressState == ProgressState.Run && _wasDisplayed)
                {
                    UpdateProgressBar(value);
                    SetProgressBarState();
                    SetTaskBarState();
                    UpdateProgressBarPaintingMode();
                }
            }
        }

        /// <summary>
        /// Processed operations.
        /// </summary>
        public int ProcessedNumberOfOperations
        {
            get { return _progressLogic.ProcessedNumberOfOperations; }
            set
            {
                // Negative counts are ignored without any error.
                if (value < 0)
                {
                    return;
                }
                // The processed count is not drawn here. The next poll shows it, up to 500 ms
                // later.
                _progressLogic.ProcessedNumberOfOperations = value;
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Sets position for ProgressBar.
        /// </summary>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        public void SetProgressBarLocation(int x, int y)
        {
            SetLocationToControl(panelProgressBar, x, y);
        }

        /// <summary>
        /// Sets the progress indicator size.
        /// </summary>
        /// <param name="width">New progress indicator width value.</param>
        /// <param name="height">New progress indicator height value.</param>
        public void SetProgressBarSize(int width, int height)
        {
            SetSizeToControl(panelProgressBar, width, height);
        }

        /// <summary>
        /// Displays progress indicator.
        /// </summary>
        /// <param name="parentFormHandle">Parent form handle.</param>
        public void Show(IntPtr parentFormHandle)
        {
            // Unlike ShowDialog, this does not check the current state.
            _isLimitedFunctionality = false;
            ProgressState = ProgressState.Run;
            // The hidden control gets its handle here, on the host's thread, so the polling worker
            // marshals its updates to that thread; Mono, unlike .NET, does not marshal through the
            // parent while the control has no handle of its own.
            if (!IsHandleCreated && !InvokeRequired)
            {
                CreateHandle();
            }
            ShowInternal(parentFormHandle);
        }

        /// <summary>
        /// Shows progress indicator as dialog box.
        /// </summary>
        /// <param name="parentFormHandle">Handle component for parent form.</param>
        private void ShowDialogInternal(IntPtr parentFormHandle)
        {
            // The state is Initialized only after the constructor. Show and Close move it away,
            // and nothing shown moves it back, so each instance opens at most one dialog.
            if (ProgressState != ProgressState.Initialized)
            {
                throw new InvalidOperationException(Properties.Resources.Exception_Message_Show_dialog_can_be_called_once_after_contructor);
            }
            
            ProgressState = ProgressState.Run;
            _isPopup = true;
            
            _form = new Form();
            _form.FormBorderStyle = FormBorderStyle.FixedSingle;
            _form.ShowIcon = false;
            _form.MaximizeBox = false;
            _form.MinimizeBox = false;
            // Without a usable cancel button the title bar has no close box. Only the program can
            // close the popup.
            if (!CancelButtonVisible || !CancelButtonEnabled || _isLimitedFunctionality)
            {
                _form.ControlBox = false;
            }
            _form.Text = string.IsNullOrEmpty(Title) ? string.Empty : Title;
            // The extra 20 pixels leave room for the title bar above the full control height.
            _form.Size = new Size(Size.Width, Size.Height + 20);
            _form.StartPosition = FormStartPosition.CenterParent;
            _form.ShowInTaskbar = false;
            _form.Shown += _form_Shown;
            _form.Disposed += _form_Disposed;
            _form.Closing += OnFormOnClosing;
            
            // The control is anchored on all sides so it stretches with the popup form.
            Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            
            _form.Controls.Add(this);
            ShowInternal(parentFormHandle);
        }

        /// <summary>
        /// Show progress indicator as dialog box.
        /// </summary>
        /// <param name="parentFormHandle">Parent form handle.</param>
        public void ShowDialog(IntPtr parentFormHandle)
        {
            _isLimitedFunctionality = false;
            ShowDialogInternal(parentFormHandle);
        }

        /// <summary>
        /// Shows progress indicator as a dialog box.
        /// </summary>
        public void ShowDialogIndependent()
        {
            // Independent mode has no owner window, hides the cancel button and suppresses the
            // host-facing cursor and cancel events.
            _isLimitedFunctionality = true;
            ShowDialogInternal(IntPtr.Zero);
        }

        /// <summary>
        /// Closes progress indicator.
        /// </summary>
        public void Close()
        {
            // Calling Close outside Run does nothing, so repeated calls are harmless.
            if (ProgressState != ProgressState.Run)
            {
                return;
            }
            // The close type is set before the state becomes Cancel. Otherwise the worker could
            // see Cancel with NotSet and close a second time through UpdateState.
            _closeType = CloseType.FromParent;
            ProgressState = ProgressState.Cancel;
            // A close started by the host does not raise OperationCanceled.
            CloseInternal(false);
        }

        #endregion


        #region Private Properties

        /// <summary>
        /// Must been displayed condition.
        /// </summary>
        private bool ProgressIndicatorMustBeDisplayed
        {
            get { return !_wasDisplayed && _progressLogic.ProgressIndicatorCanBeDisplayed; }
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Handles form closing.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="args">Arguments.</param>
        private void OnFormOnClosing(object sender, CancelEventArgs args)
        {
            // If the user closes the window before any other path has tagged the close, it is
            // recorded as Killed and the run becomes Cancel. Updates that need Run then stop.
            if (_closeType == CloseType.NotSet)
            {
                _closeType = CloseType.Killed;
                ProgressState = ProgressState.Cancel;
                // The user's close then goes the cancel button's way once this event is over.
                if (!_internalFormClose)
                {
                    BeginInvoke((MethodInvoker) (() => CloseInternal(true)));
                }
            }
            
            if (_internalFormClose)
            {
                return;
            }

            // A close that CloseForm did not start, such as the title bar button or Alt+F4, is
            // refused here. The form only goes away through CloseForm.
            args.Cancel = true;
        }

        /// <summary>
        /// Handles form is disposed.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Arguments.</param>
        private void _form_Disposed(object sender, EventArgs e)
        {
            _closeType = CloseType.NotSet;
            _internalFormClose = false;
        }

        /// <summary>
        /// Handles form display.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Arguments.</param>
        private void _form_Shown(object sender, EventArgs e)
        {
            // The popup's details are filled once its form is on screen, on the thread that runs
            // the dialog.
            DisplayDetails();
        }

        /// <summary>
        /// Embed worker for update.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Arguments.</param>
        private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on a thread-pool thread. Every UI change it triggers goes through Invoke.
            while (true)
            {
                var worker = sender as BackgroundWorker;
                if (worker != null && worker.CancellationPending)
                {
                    e.Cancel = true;
                    return;
                }
                
                UpdateState();

                // The 500 ms sleep sets both the refresh rate and how quickly cancellation is
                // noticed.
                Thread.Sleep(500);
            }
// ReSharper disable FunctionNeverReturns
        }
// ReSharper restore FunctionNeverReturns

        /// <summary>
        /// Cancel button event handling.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Arguments.</param>
        private void OnCancelClick(object sender, EventArgs e)
        {
            if (ProgressState != ProgressState.Run)
            {
                return;
            }
            
            // As in Close, the close type is tagged before the state changes, so the polling loop
            // does not run its own close as well.
            _closeType = CloseType.FromCancelButton;
            ProgressState = ProgressState.Cancel;
            
            CloseInternal(true);
        }

        /// <summary>
        /// Internal close method.
        /// </summary>
        /// <param name="publish">Operation canceled event necessary.</param>
        private void CloseInternal(bool publish)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => CloseInternal(publish)));
                return;
            }

            CloseOperations();

            CloseForm();
            
            if (publish)
            {
                OnOperationCanceled();
            }
        }

        /// <summary>
        /// Operations for indicator closing.
        /// </summary>
        private void CloseOperations()
        {
            // This only sets a flag. The polling loop notices it on its next pass, up to 500 ms
            // later, and then leaves DoWork.
            _backgroundWorker.CancelAsync();
            
            if (CloseDelayEnabled)
            {
                // This sleep runs on the UI thread, because CloseInternal marshals there first. It
                // holds the last progress on screen for 1000 ms, and the UI does not respond
                // during that time.
                Thread.Sleep(DefaultCloseDelayValue);
            }
            
            SetVisibleToControl(this, false);
            SetCursor(Cursors.Default);
            SetTaskBarProgressState(TaskbarProgressBarState.NoProgress);
            
            // Reset puts every public option back to its default and creates a fresh worker. A
            // host must set options again before the next show.
            Reset();
        }

        /// <summary>
        /// Internal implemetation of display of progress indicator.
        /// </summary>
        /// <param name="parentFormHandle">Handle component for parent form.</param>
        private void ShowInternal(IntPtr parentFormHandle)
        {
            _progressLogic.Initialize();

            if (parentFormHandle != IntPtr.Zero)
            {
                // FromHandle returns null for a window that no managed Form in this process owns,
                // such as a COM host window. The raw handle is then wrapped so it can still act as
                // the dialog owner.
                _parentForm = System.Windows.Forms.Control.FromHandle(parentFormHandle) as Form;
                if (_parentForm == null)
                {
                    var formNativeWindow = new NativeWindow();
                    formNativeWindow.AssignHandle(parentFormHandle);
                    _parentNativeWindow = formNativeWindow;
                }
            }

            // The wait cursor is set before anything is visible. It goes back to default when the
            // indicator is displayed or becomes visible.
            SetCursor(Cursors.WaitCursor);

            if (InvokeRequired)
            {
                BeginInvoke((MethodInvoker)(() => ShowInternal(parentFormHandle)));
                return;
            }

            // The worker is created anew by Reset for each cycle, so RunWorkerAsync is not called
            // on a busy worker.
            _backgroundWorker.RunWorkerAsync();
        }

        /// <summary>
        /// Resets progress indicator state.
        /// </summary>
        private void Reset()
        {
            SetVisibleToControl(this, false);
            SetVisibleToControl(progressBar, false);
            SetVisibleToControl(btnCancel, false);
            _progressLogic.Reset();
            _isPopup = false;
            _wasDisplayed = false;
            CloseDelayEnabled = true;
            Title = Properties.Resources.DefaultTitle;
            WaitCursorAtStartEnabled = true;
            RemainingTimeVisible = true;
            CancelButtonEnabled = true;
            CancelButtonTextType = ButtonType.Cancel;
            CancelButtonVisible = false;

            InitializeWorker();
        }

        /// <summary>
        /// Background worker initialization.
        /// </summary>
        private void InitializeWorker()
        {
            _backgroundWorker = new BackgroundWorker();
            _backgroundWorker.WorkerReportsProgress = true;
            _backgroundWorker.WorkerSupportsCancellation = true;
            _backgroundWorker.DoWork += _backgroundWorker_DoWork;
        }

        /// <summary>
        /// Sets current progress bar value.
        /// </summary>
        /// <param name="value">Progress value.</param>
        private void SetProgressValue(int value)
        {
            // In marquee mode the value means nothing, so it is ignored.
            if (_progressLogic.IsIndeterminate)
            {
                return;
            }
            if (progressBar.InvokeRequired)
            {
                progressBar.BeginInvoke((MethodInvoker) (() => SetProgressValue(value)));
                return;
            }
            // The value is clamped because ProgressBar rejects a Value above Maximum. For example,
            // 12 processed out of 10 shows 10.
            progressBar.Value = Math.Min(progressBar.Maximum, value);
        }

        /// <summary>
        /// Displays progress indicator popup.
        /// </summary>
        private void ShowPopup()
        {
            if (_parentForm != null)
            {
                if (_parentForm.InvokeRequired)
                {
                    // Posted, not waited for, so the polling thread goes on updating the popup
                    // while its modal loop runs; the flag keeps a later pass from posting it twice.
                    if (!_dialogShown)
                    {
                        _dialogShown = true;
                        _parentForm.BeginInvoke((MethodInvoker) ShowPopup);
                    }
                    return;
                }
                // ShowDialog runs on the parent's UI thread and blocks until the popup closes.
                _form.ShowDialog(_parentForm);
                _dialogShown = false;
                return;
            }
            
            // With no managed parent form, the modal loop runs on its own thread. This flag stops
            // a second thread while one dialog is still open.
            if (!_dialogShown)
            {
                _dialogShown = true;
                new Thread(() =>
                    {
                        if (_isLimitedFunctionality)
                        {
                            _form.StartPosition = FormStartPosition.CenterScreen;
                            _form.ShowDialog();
                        }
                        else
                        {
                            _form.ShowDialog(_parentNativeWindow);
                        }
                        // This is cleared only after the modal loop returns, so a later display
                        // can open the dialog again.
                        _dialogShown = false;
                    }).Start();
            }
        }

        /// <summary>
        /// Sets cursor for parent form.
        /// </summary>
        /// <param name="cursor">Cursor.</param>
        private void SetCursor(Cursor cursor)
        {
            // When this is off, cursor handling and cursor events are skipped entirely, including
            // restoring the default cursor.
            if (!WaitCursorAtStartEnabled)
            {
                return;
            }
            if (_parentForm != null)
            {
                if (_parentForm.InvokeRequired)
                {
                    _parentForm.Invoke((MethodInvoker) (() => SetCursor(cursor)));
                    return;
                }
                _parentForm.Cursor = cursor;
            }

            // The event is raised even without a managed parent form, so a host can switch its own
            // cursor.
            OnCursorChanged(cursor == Cursors.WaitCursor);
        }

        /// <summary>
        /// Updates progress indicator state.
        /// </summary>
        private void UpdateState()
        {
            try
            {
                if (ProgressState == ProgressState.Run)
                {
                    // The first display waits until _progressLogic says it may be shown, and it
                    // happens at most once per show cycle. Later passes only refresh the dynamic
                    // fields.
                    if (ProgressIndicatorMustBeDisplayed)
                    {
                        Display();
                        return;
                    }
                    else
                    {
                        if (InvokeRequired)
                        {
                            // The state is re-read on the UI thread after marshalling, because it
                            // may have changed in the meantime.
                            Invoke((MethodInvoker) (UpdateState));
                            return;
                        }

                        if (_wasDisplayed)
                        {
                            UpdateDynamicState();
                        }
                    }
                }

                // A cancel that no close path has tagged is closed here and reported through
                // OperationCanceled.
                if (ProgressState == ProgressState.Cancel && _closeType == CloseType.NotSet)
                {
                    CloseInternal(true);
                }
            }
            catch (Exception ex)
            {
                _logger.Error(ex, ex.Message);
                // Rethrowing lets the exception leave DoWork, so polling stops for this cycle
                // after it is logged.
                throw;
            }
        }

        /// <summary>
        /// Displays.
        /// </summary>
        private void Display()
        {
            if (_isPopup)
            {
                ShowPopup();
            }
            else
            {
                DisplayDetails();
            }
        }

        /// <summary>
        /// Displays all details in indicator.
        /// </summary>
        private void DisplayDetails()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (DisplayDetails));
                return;
            }

            SetVisibleToControl(this, true);
            // Maximum and style must be set before UpdateDynamicState. The value is then clamped
            // against the new range.
            UpdateProgressBar(TotalNumberOfOperations);
            UpdateProgressBarPaintingMode();
            SetCursor(Cursors.Default);
            SetProgressBarState();
            SetTaskBarState();
            UpdateDynamicState();

            // After the marshalling check this is already on the UI thread, so the control is set
            // directly.
            progressBar.Visible = true;
            SetTextToControl(btnCancel,
                             CancelButtonTextType == ButtonType.Cancel
                                 ? Properties.Resources.ButtonCancelText
                                 : Properties.Resources.ButtonStopText);
            
            // In independent mode the button stays hidden, whatever CancelButtonVisible says.
            if (_isLimitedFunctionality)
            {
                SetVisibleToControl(btnCancel, false);
                SetEnableToControl(btnCancel, false);
            }
            else
            {
                SetVisibleToControl(btnCancel, CancelButtonVisible);
                SetEnableToControl(btnCancel, CancelButtonEnabled);
            }
            
            SetVisibleToControl(lblRemainingTime, RemainingTimeVisible);

            // This is set last. Property setters push live updates only after the first full
            // display is done.
            _wasDisplayed = true;
        }

        /// <summary>
        /// Updates dynamic fiedls on indicator form.
        /// </summary>
        private void UpdateDynamicState()
        {
            SetProgressValue(ProcessedNumberOfOperations);
            SetProgressText();
            SetTextToControl(lblPercentProgress, _progressLogic.PercentCompleteText);
            SetTextToControl(lblRemainingTime, _progressLogic.RemainingTimeText);
            // The taskbar shows the bar's clamped value and maximum, not the raw counts.
            SetTaskBarProgressValue(progressBar.Value, progressBar.Maximum);
            // The processed count is stored for _progressLogic, for use on the next update.
            _progressLogic.ProcessedNumberOfOperationsOnPreviousUpdate = ProcessedNumberOfOperations;
        }

        /// <summary>
        /// Sets progress text.
        /// </summary>
        private void SetProgressText()
        {
            // A null ProgressText leaves the label as it is, while an empty string clears it.
            if (ProgressText == null)
            {
                return;
            }
            
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) SetProgressText);
                return;
            }
            lblProgress.Text = ProgressText;
        }

        /// <summary>
        /// Closes popup form.
        /// </summary>
        private void CloseForm()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) CloseForm);
                return;
            }

            if (_form == null)
            {
                return;
            }
            
            // This must be set before Close. Otherwise OnFormOnClosing cancels the close and the
            // popup stays open.
            _internalFormClose = true;
            _form.Close();
            // Disposing raises _form_Disposed, which sets the close type back to NotSet and clears
            // the internal close flag.
            _form.Dispose();
        }

        /// <summary>
        /// Sets progress bar state.
        /// </summary>
        private void SetProgressBarState()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) SetProgressBarState);
                return;
            }
            
            // In marquee mode the Normal, Paused and Error states are not applied to the bar.
            if (_progressLogic.IsIndeterminate)
            {
                progressBar.Style = ProgressBarStyle.Marquee;
                progressBar.MarqueeAnimationSpeed = MarqueeAnimationSpeed;
                return;
            }
            
            switch (ProgressBarState)
            {
                case ProgressBarState.Normal:
                    progressBar.ProgressBarState = ProgressBarState.Normal;
                    break;
                case ProgressBarState.Paused:
                    progressBar.ProgressBarState = ProgressBarState.Paused;
                    break;
                case ProgressBarState.Error:
                    progressBar.ProgressBarState = ProgressBarState.Error;
                    break;
                // Unknown states are shown as Normal.
                default:
                    progressBar.ProgressBarState = ProgressBarState.Normal;
                    break;
            }
        }

        /// <summary>
        /// Sets taskbar progress bar state.
        /// </summary>
        private void SetTaskBarState()
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) SetTaskBarState);
                return;
            }
            
            if (_progressLogic.IsIndeterminate)
            {
                SetTaskBarProgressState(TaskbarProgressBarState.Indeterminate);
                return;
            }

            // Unlike the bar, an unknown state leaves the taskbar state unchanged.
            switch (ProgressBarState)
            {
                case ProgressBarState.Normal:
                    SetTaskBarProgressState(TaskbarProgressBarState.Normal);
                    break;
                case ProgressBarState.Paused:
                    SetTaskBarProgressState(TaskbarProgressBarState.Paused);
                    break;
                case ProgressBarState.Error:
                    SetTaskBarProgressState(TaskbarProgressBarState.Error);
                    break;
            }
        }

        /// <summary>
        /// Internal implementation sets the taskbar progress bar state.
        /// </summary>
        /// <param name="progressBarState">The new state of taskbar progress bar.</param>
        private void SetTaskBarProgressState(TaskbarProgressBarState progressBarState)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetTaskBarProgressState(progressBarState)));
                return;
            }
            
            // Taskbar progress is only available where the taskbar supports it, from Windows 7 on.
            // Elsewhere the call is skipped.
            if (TaskbarManager.IsPlatformSupported)
            {
                TaskbarManager.Instance.SetProgressState(progressBarState);
            }
        }

        /// <summary>
        /// Internal implementation of updating the taskbar progress bar value.
        /// </summary>
        /// <param name="current">The current state value.</param>
        /// <param name="max">The max state value.</param>
        private void SetTaskBarProgressValue(int current, int max)
        {
            if (_progressLogic.IsIndeterminate)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetTaskBarProgressValue(current, max)));
                return;
            }
            if (TaskbarManager.IsPlatformSupported)
            {
                TaskbarManager.Instance.SetProgressValue(current, max);
            }
        }

        /// <summary>
        /// Updates progress bar.
        /// </summary>
        /// <param name="maximum">Maximum value.</param>
        private void UpdateProgressBar(int maximum)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => UpdateProgressBar(maximum)));
                return;
            }
            
            // A total of 0 or less gives Maximum 1, so the bar never has an empty range.
            progressBar.Maximum = maximum > 0 ? maximum : 1;
            progressBar.Style = _progressLogic.ProgressBarStyle;
        }

        /// <summary>
        /// Updates progress bar paint mode.
        /// </summary>
        private void UpdateProgressBarPaintingMode()
        {
            // Custom painting is used only for a determinate bar. Marquee drawing is left to the
            // standard progress bar.
            progressBar.IsUserPaint = !_progressLogic.IsIndeterminate;
        }
        
        /// <summary>
        /// Updates the text to control.
        /// </summary>
        /// <param name="control">The control for update.</param>
        /// <param name="text">The new text of control.</param>
        private void SetTextToControl(Control control, string text)
        {
            // Invoke is synchronous, so the calling thread waits until the change has been
            // applied.
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetTextToControl(control, text)));
                return;
            }
            control.Text = text;
        }

        /// <summary>
        /// Updates the visible property of control.
        /// </summary>
        /// <param name="control">The control for updating.</param>
        /// <param name="value">The new value of the visible property of control.</param>
        private void SetVisibleToControl(Control control, bool value)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetVisibleToControl(control, value)));
                return;
            }
            control.Visible = value;
        }

        /// <summary>
        /// Updates the enabled property of control.
        /// </summary>
        /// <param name="control">The control for updating.</param>
        /// <param name="value">The new value of the enabled property of control.</param>
        private void SetEnableToControl(Control control, bool value)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetEnableToControl(control, value)));
                return;
            }
            control.Enabled = value;
        }

        /// <summary>
        /// Set location to control.
        /// </summary>
        /// <param name="control">Control.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        private void SetLocationToControl(Control control, int x, int y)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetLocationToControl(control, x, y)));
                return;
            }
            control.Location = new Point(x, y);
        }

        /// <summary>
        /// Sets size to control.
        /// </summary>
        /// <param name="control">Control.</param>
        /// <param name="width">Control width.</param>
        /// <param name="height">Control height.</param>
        private void SetSizeToControl(Control control, int width, int height)
        {
            if (InvokeRequired)
            {
                Invoke((MethodInvoker) (() => SetSizeToControl(control, width, height)));
                return;
            }
            control.Size = new Size(width, height);
        }

        /// <summary>
        /// Cursor changed event handler.
        /// </summary>
        /// <param name="isWaitCursor">Shows type of cursor.</param>
        private void OnCursorChanged(bool isWaitCursor)
        {
// ReSharper disable UseNullPropagation
            if (CursorLocalChanged != null)
// ReSharper restore UseNullPropagation
            {
                CursorLocalChanged(this, EventArgs.Empty);
            }
            
            // The handler is copied first, so an unsubscribe between the check and the call cannot
            // leave it null.
            var changedHandler = CursorChangedEvent;
            // Events delegated through these handlers are not raised in independent mode.
            if (changedHandler != null && !_isLimitedFunctionality)
            {
                changedHandler(isWaitCursor);
            }
        }

        /// <summary>
        /// OperationCanceled event handler.
        /// </summary>
        private void OnOperationCanceled()
        {
// ReSharper disable UseNullPropagation
            if (OperationCanceled != null)
// ReSharper restore UseNullPropagation
            {
                OperationCanceled(this, EventArgs.Empty);
            }

            OperationCanceledEventHandler canceledHandler = OperationCanceledEvent;
            // The host's handler is skipped in independent mode, but OperationCanceled above is
            // still raised.
            if (canceledHandler != null && !_isLimitedFunctionality)
            {
                canceledHandler();
            }
        }

        #endregion
        

        #region Private Methods For Com Interop

        /// <summary>
        /// Registers class for com.
        /// </summary>
        /// <param name="key">Key in registry.</param>
        [ComRegisterFunction]
        internal static void RegisterClass(string key)
        {
            var stringBuilder = new StringBuilder(key);
            // The registration key arrives with the HKEY_CLASSES_ROOT prefix. The prefix is
            // removed so the key can be opened under Registry.ClassesRoot.
            stringBuilder.Replace(HkeyClassesRoot, string.Empty);
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(stringBuilder.ToString(), true);
            if (regKey != null)
            {
                // An empty Control subkey marks the class as an ActiveX control for containers.
                RegistryKey controlKey = regKey.CreateSubKey(Control);
                if (controlKey != null)
                {
                    controlKey.Close();
                }
                RegistryKey inprocServerKey = regKey.OpenSubKey(Inprocserver32, true);
                if (inprocServerKey != null)
                {
                    // CodeBase lets COM load the assembly from its file location when it is not in
                    // the global assembly cache.
                    inprocServerKey.SetValue(Codebase, Assembly.GetExecutingAssembly().CodeBase);
                    inprocServerKey.Close();
                }
                regKey.Close();
            }
        }

        /// <summary>
        /// Unregisters classe for com.
        /// </summary>
        /// <param name="key">Key in registry.</param>
        [ComUnregisterFunction]
        internal static void UnregisterClass(string key)
        {
            var builder = new StringBuilder(key);
            builder.Replace(HkeyClassesRoot, string.Empty);
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(builder.ToString(), true);
            if (regKey != null)
            {
                // Passing false means a missing subkey does not throw.
                regKey.DeleteSubKey(Control, false);
                RegistryKey inprocServerKey = regKey.OpenSubKey(Inprocserver32, true);
                if (inprocServerKey != null)
                {
                    inprocServerKey.DeleteValue(Codebase, false);
                    inprocServerKey.Close();
                }
            }
        }

        #endregion


        #region Events

        /// <summary>
        /// This delegate is kept out of the COM type library.
        /// </summary>
        [ComVisible(false)]
        private delegate void CursorChangedEventHandler(bool isWaitCursor);

        /// <summary>
        /// CursorChanged event,
        /// </summary>
        public event EventHandler CursorLocalChanged;

        /// <summary>
        /// CursorChanged event.
        /// </summary>
        private event CursorChangedEventHandler CursorChangedEvent;

        [ComVisible(false)]
        private delegate void OperationCanceledEventHandler();

        /// <summary>
        /// OperationCanceled event.
        /// </summary>
        private event OperationCanceledEventHandler OperationCanceledEvent;

        /// <summary>
        /// OperationCanceled event.
        /// </summary>
        public event EventHandler OperationCanceled;

        #endregion
    }
}
