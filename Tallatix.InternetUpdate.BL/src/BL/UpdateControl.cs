/*
 * Hosts the update list for one page of the update dialog and drives downloading, installing and
 * resetting the listed items through an IDownloadManager. Init stores the manager and subscribes
 * to its download and installation events. Those events arrive off the UI thread, so each handler
 * re-posts to a private underscore-prefixed method that updates the bound DataTable, the per-item
 * percentages and the view labels. The grid shows only the items whose state maps to the active
 * page, which SetPage selects. It rebuilds the table from the manager on load, on page change, on
 * UpdatesAvailable and after a reset. Checkbox rows feed the button and public actions, while
 * highlighted rows feed the context menu.
 */
namespace Tallatix.InternetUpdate.BL
{
    using Hmg.Core.Diagnostics.Logging;
    using Janus.Windows.GridEX;
    using Tallatix.InternetUpdate.BL.ErrorHandling;
    using Tallatix.InternetUpdate.BL.Configuration;
    using Tallatix.InternetUpdate.BL.INet;
    using Tallatix.InternetUpdate.BL.Properties;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;

    /// <summary>
    /// This class represents the whole dialog for LISA.
    /// </summary>
    /// <remarks>
    /// Enthält alles was passiert nachdem eine Version gefunden wurde-> Downloaden, Installieren
    /// -> Methoden zum ändern der Ansicht
    /// (Datenbindung)
    /// </remarks>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Refactor OSMT-9 if time permits"), SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object", Justification = "Existing code"), SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters", Justification = "Existing code"), SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "Existing code"), SuppressMessage("Microsoft.Naming", "CA1710:IdentifiersShouldHaveCorrectSuffix", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Existing code")]
    public class UpdateControl : UserControl
    {
        /// <summary>
        /// The logger.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("UpdateControl");

        /// <summary>
        /// The percentages.
        /// </summary>
        private readonly Dictionary<IDownloadItem, int> _percentages = new Dictionary<IDownloadItem, int>();

        /// <summary>
        /// The _ ds update list.
        /// </summary>
        private DataSet _dsUpdateList;

        /// <summary>
        /// The _ dt update list.
        /// </summary>
        private DataTable _dtUpdateList;

        /// <summary>
        /// The _ col subject.
        /// </summary>
        private DataColumn _colSubject;

        /// <summary>
        /// The _ col size.
        /// </summary>
        private DataColumn _colSize;

        /// <summary>
        /// The _ col state.
        /// </summary>
        private DataColumn _colState;

        /// <summary>
        /// The _ col description.
        /// </summary>
        private DataColumn _colDescription;

        /// <summary>
        /// The _ col download item.
        /// </summary>
        private DataColumn _colDownloadItem;

        /// <summary>
        /// The _ col info file.
        /// </summary>
        private DataColumn _colInfoFile;

        /// <summary>
        /// The _ col date.
        /// </summary>
        private DataColumn _colDate;

        /// <summary>
        /// The _ col action.
        /// </summary>
        private DataColumn _colAction;

        /// <summary>
        /// The _active page.
        /// </summary>
        private UpdatePage _activePage;

        /// <summary>
        /// The _download manager.
        /// </summary>
        private IDownloadManager _downloadManager;

        /// <summary>
        /// The _description.-> Beschreibungsfeld unter dem Liste
        /// GUI-Feld im UpdateControl
        /// </summary>
        private TextBox _description;

        /// <summary>
        /// The _updates.-> Liste der Aktualisierungen
        /// GUI-Feld im UpdateControl
        /// </summary>
        private GridEX _updates;

        /// <summary>
        /// The _context menu list.
        /// </summary>
        private ContextMenu _contextMenuList;

        /// <summary>
        /// The _menu item download.
        /// </summary>
        private MenuItem _menuItemDownload;

        /// <summary>
        /// The _menu item remove from download.
        /// </summary>
        private MenuItem _menuItemRemoveFromDownload;

        /// <summary>
        /// The _menu item installieren.
        /// </summary>
        private MenuItem _menuItemInstallieren;

        /// <summary>
        /// The _menu item reset.
        /// </summary>
        private MenuItem _menuItemReset;

        /// <summary>
        /// The _image list state.
        /// </summary>
        private ImageList _imageListState;

        /// <summary>
        /// The components.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// The _label update message 2.
        /// </summary>
        private Label _labelUpdateMessage2;

        /// <summary>
        /// The _button install.
        /// </summary>
        private Button _buttonInstall;

        /// <summary>
        /// The _menu item action separator.
        /// </summary>
        private MenuItem _menuItemActionSeparator;

        /// <summary>
        /// The _menu item entry properties.
        /// </summary>
        private MenuItem _menuItemEntryProperties;

        /// <summary>
        /// The _menu item set state downloaded.
        /// </summary>
        private MenuItem _menuItemSetStateDownloaded;

        /// <summary>
        /// The _link info file.
        /// </summary>
        private LinkLabel _linkInfoFile;

        /// <summary>
        /// The _description panel.
        /// </summary>
        private Panel _descriptionPanel;

        /// <summary>
        /// The _label subject.
        /// </summary>
        private Label _labelSubject;

        /// <summary>
        /// The _label action.
        /// </summary>
        private Label _labelAction;

        /// <summary>
        /// The _label update message.
        /// </summary>
        private Label _labelUpdateMessage;

        #region creating

        /// <summary>
        /// Erzeugt ein neues UC
        /// </summary>
        public UpdateControl()
        {
            // Painting everything in WM_PAINT into an off-screen buffer keeps the grid and the
            // hand-drawn progress bars from flickering while progress events trigger frequent
            // repaints.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.Transparent;

            // InitializeComponent creates _updates and every other child control, so nothing that
            // touches those fields may run before this call.
            InitializeComponent();

            // to provide Highlighting of a row when cell is clicked
            _updates.UseGroupRowSelector = false;
        }

        /// <summary>
        /// Überschreibt die Dispose-Methode der Familie.
        /// </summary>
        /// <param name="disposing">
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // Abmelden von den Ereignissen des Downloadmanagers.
            if (disposing)
            {
                // The container owns the state ImageList, which is created with it in
                // InitializeComponent, so disposing it also releases those images.
                if (null != components)
                {
                    components.Dispose();
                }

                // The manager is null when Init was never called, so there is nothing to detach
                // then.
                if (null != _downloadManager)
                {
                    // These are exactly the seven handlers Init attaches; the manager's events
                    // otherwise keep references to this control and go on raising into it after
                    // disposal.
                    _downloadManager.DownloadModified -= DownloadModified;
                    _downloadManager.DownloadAndUnzipCompleted -= DownloadAndUnzipCompleted;
                    _downloadManager.DownloadError -= DownloadError;
                    _downloadManager.InstallationManager.InstallationFinished -= InstallationFinished;
                    _downloadManager.InstallationManager.InstallationStarted -= InstallationManager_InstallationStarted;
                    _downloadManager.InstallationManager.InstallationProgress -= InstallationManager_InstallationProgress;
                    _downloadManager.UpdatesAvailable -= UpdatesAvailable;
                }
            }

            // The base call runs in both the disposing and finalizing paths, after the managed
            // clean-up above.
            base.Dispose(disposing);
        }

        /// <summary>
        /// InitializeComponent builds the controls, the one-table DataSet "UpdateList" and its
        /// eight columns, and the context menu, whose Index values match their AddRange order. The
        /// grid binds to that table by DataMember, and its visible columns and their keys
        /// ("updateName", "state", "size", "colInfoFile", "selector") come from the layout string
        /// resource, so code that looks cells up by key depends on that layout. colDownloadItem has
        /// type object and holds the IDownloadItem reference itself, and colDate has type DateTime.
        /// The BeginInit/EndInit pairs let the grid and data objects apply all settings at once
        /// before layout resumes.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "for future")]
        [SuppressMessage("Microsoft.Design", "CA1111:ParameterPositionIsIncorrect")]
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "1", Justification = "Existing code")]
        private void InitializeComponent()
        {
            components = new Container();

            // hier die Spalten für die einzelnen Updates deklarieren
            var resources = new ComponentResourceManager(typeof(UpdateControl));
            var gridEXLayout1 = new GridEXLayout();
            _description = new TextBox();
            _updates = new GridEX();
            _contextMenuList = new ContextMenu();
            _menuItemDownload = new MenuItem();
            _menuItemInstallieren = new MenuItem();
            _menuItemActionSeparator = new MenuItem();
            _menuItemReset = new MenuItem();
            _menuItemSetStateDownloaded = new MenuItem();
            _menuItemEntryProperties = new MenuItem();
            _dsUpdateList = new DataSet();
            _dtUpdateList = new DataTable();
            _colSubject = new DataColumn();
            _colSize = new DataColumn();
            _colState = new DataColumn();
            _colDescription = new DataColumn();
            _colDownloadItem = new DataColumn();
            _colInfoFile = new DataColumn();
            _colDate = new DataColumn();
            _colAction = new DataColumn();
            _imageListState = new ImageList(components);
            _menuItemRemoveFromDownload = new MenuItem();
            _labelUpdateMessage2 = new Label();
            _labelUpdateMessage = new Label();
            _buttonInstall = new Button();
            _linkInfoFile = new LinkLabel();
            _descriptionPanel = new Panel();
            _labelSubject = new Label();
            _labelAction = new Label();
            ((ISupportInitialize)(_updates)).BeginInit();
            ((ISupportInitialize)(_dsUpdateList)).BeginInit();
            ((ISupportInitialize)(_dtUpdateList)).BeginInit();
            _descriptionPanel.SuspendLayout();
            SuspendLayout();

            // 
            // _description
            // 
            _description.BackColor = Color.White;
            _description.Dock = DockStyle.Fill;
            _description.Location = new Point(0, 0);
            _description.Multiline = true;
            _description.Name = "_description";
            _description.ReadOnly = true;
            _description.ScrollBars = ScrollBars.Vertical;
            _description.Size = new Size(661, 88);
            _description.TabIndex = 4;
            _description.Text = resources.GetString("_description.Text");

            // 
            // _updates
            // 
            _updates.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left)
                              | AnchorStyles.Right;
            _updates.ColumnAutoResize = true;
            _updates.ContextMenu = _contextMenuList;
            _updates.DataMember = "UpdateList";
            _updates.DataSource = _dsUpdateList;

            //NEU: stammt aus expert Mode, neue RechtsklickMenü mit reduzierten Anzeigepunkten
            gridEXLayout1.LayoutString = resources.GetString("_updates_DesignTimeLayout.LayoutString");
            _updates.DesignTimeLayout = gridEXLayout1;

            _updates.Font = new Font("Microsoft Sans Serif", 8.25F);
            _updates.GroupByBoxVisible = false;
            _updates.HideSelection = HideSelection.Always;
            _updates.ImageList = _imageListState;
            _updates.Location = new Point(0, 48);
            _updates.Name = "_updates";
            _updates.SelectedFormatStyle.BackColor = Color.Khaki;
            _updates.SelectedFormatStyle.ForeColor = Color.Black;
            _updates.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            _updates.Size = new Size(661, 156);
            _updates.TabIndex = 3;
            _updates.RowCheckStateChanging += UpdatesRowCheckStateChanging;
            _updates.RowCheckStateChanged += UpdatesRowCheckStateChanged;
            _updates.FormattingRow += updates_FormattingRow;
            _updates.LinkClicked += updates_LinkClicked;
            _updates.DrawGridArea += gridEX1_DrawGridArea;

            // 
            // _contextMenuList
            // 
            _contextMenuList.MenuItems.AddRange(
                new[]
                    {
                        _menuItemDownload, _menuItemInstallieren, _menuItemActionSeparator, _menuItemReset,
                        _menuItemSetStateDownloaded, _menuItemEntryProperties
                    });
            _contextMenuList.Popup += contextMenuList_Popup;

            // 
            // _menuItemDownload
            // 
            _menuItemDownload.Index = 0;
            _menuItemDownload.Text = "&Herunterladen";
            _menuItemDownload.Click += menuItemDownload_Click;

            // 
            // _menuItemInstallieren
            // 
            _menuItemInstallieren.Index = 1;
            _menuItemInstallieren.Text = "&Installieren";
            _menuItemInstallieren.Click += menuItemInstallieren_Click;

            // 
            // _menuItemActionSeparator
            // 
            _menuItemActionSeparator.Index = 2;
            _menuItemActionSeparator.Text = "-";

            // 
            // _menuItemReset
            // 
            _menuItemReset.Index = 3;
            _menuItemReset.Text = "&Rücksetzen";
            _menuItemReset.Click += menuItemReset_Click;

            // 
            // _menuItemSetStateDownloaded
            // 
            _menuItemSetStateDownloaded.Index = 4;
            _menuItemSetStateDownloaded.Text = "Status 'Heruntergeladen' setzen ";
            _menuItemSetStateDownloaded.Click += menuItemSetStateDownloaded_Click;

            // 
            // _menuItemEntryProperties
            // 
            _menuItemEntryProperties.Index = 5;
            _menuItemEntryProperties.Text = "&Eigenschaften";
            _menuItemEntryProperties.Click += menuItemEntryState_Click;

            // 
            // _dsUpdateList
            // 
            _dsUpdateList.DataSetName = "UpdateList";
            _dsUpdateList.Locale = new CultureInfo(string.Empty);
            _dsUpdateList.Tables.AddRange(new[] { _dtUpdateList });

            // 
            // _dtUpdateList
            // 
            _dtUpdateList.Columns.AddRange(
                new[]
                    {
                            _colSubject, _colSize, _colState, _colDescription, _colDownloadItem, _colInfoFile, _colDate, _colAction
                    });
            _dtUpdateList.TableName = "UpdateList";

            // 
            // _colSubject
            // 
            _colSubject.Caption = "Titel";
            _colSubject.ColumnName = "colSubject";

            // 
            // _colSize
            // 
            _colSize.Caption = "Groesse";
            _colSize.ColumnName = "colSize";

            // 
            // _colState
            // 
            _colState.Caption = "Status";
            _colState.ColumnName = "colState";

            // 
            // _colDescription
            // 
            _colDescription.Caption = "colDescription";
            _colDescription.ColumnName = "colDescription";

            // 
            // _colDownloadItem
            // 
            _colDownloadItem.Caption = "colDownloadItem";
            _colDownloadItem.ColumnName = "colDownloadItem";
            _colDownloadItem.DataType = typeof(object);

            // 
            // _colInfoFile
            // 
            _colInfoFile.Caption = "colInfoFile";
            _colInfoFile.ColumnName = "colInfoFile";

            // 
            // _colDate
            // 
            _colDate.Caption = "Datum";
            _colDate.ColumnName = "colDate";
            _colDate.DataType = typeof(DateTime);

            // 
            // _colAction
            // 
            _colAction.ColumnName = "colAction";

            // _imageListState
            _imageListState.ImageStream =
                    ((ImageListStreamer)(resources.GetObject("_imageListState.ImageStream")));
            _imageListState.TransparentColor = Color.White;
            _imageListState.Images.SetKeyName(0, string.Empty);
            _imageListState.Images.SetKeyName(1, string.Empty);
            _imageListState.Images.SetKeyName(2, string.Empty);
            _imageListState.Images.SetKeyName(3, string.Empty);

            // 
            // _menuItemRemoveFromDownload
            // 
            _menuItemRemoveFromDownload.Index = -1;
            _menuItemRemoveFromDownload.Text = string.Empty;

            // 
            // _labelUpdateMessage2
            // 
            _labelUpdateMessage2.FlatStyle = FlatStyle.Flat;
            _labelUpdateMessage2.Location = new Point(8, 32);
            _labelUpdateMessage2.Name = "_labelUpdateMessage2";
            _labelUpdateMessage2.Size = new Size(344, 16);
            _labelUpdateMessage2.TabIndex = 1;
            _labelUpdateMessage2.Visible = false;

            // 
            // _labelUpdateMessage
            // 
            _labelUpdateMessage.FlatStyle = FlatStyle.Flat;
            _labelUpdateMessage.Location = new Point(8, 8);
            _labelUpdateMessage.Name = "_labelUpdateMessage";
            _labelUpdateMessage.Size = new Size(520, 16);
            _labelUpdateMessage.TabIndex = 0;
            _labelUpdateMessage.Visible = false;

            // 
            // _buttonInstall
            // 
            _buttonInstall.FlatStyle = FlatStyle.System;
            _buttonInstall.Location = new Point(488, 448);
            _buttonInstall.Name = "_buttonInstall";
            _buttonInstall.Size = new Size(96, 23);
            _buttonInstall.TabIndex = 7;
            _buttonInstall.Text = "&Installieren";
            _buttonInstall.Visible = false;
            _buttonInstall.Click += buttonInstall_Click;

            // 
            // _linkInfoFile
            // 
            _linkInfoFile.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left)
                                   | AnchorStyles.Right;
            _linkInfoFile.BackColor = Color.White;
            _linkInfoFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _linkInfoFile.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            _linkInfoFile.Location = new Point(0, 251);
            _linkInfoFile.Name = "_linkInfoFile";
            _linkInfoFile.Size = new Size(661, 24);
            _linkInfoFile.TabIndex = 13;
            _linkInfoFile.TabStop = true;
            _linkInfoFile.Text = "Informationen";
            _linkInfoFile.TextAlign = ContentAlignment.MiddleLeft;
            _linkInfoFile.LinkClicked += _linkInfoFile_LinkClicked;

            // 
            // _descriptionPanel
            // 
            _descriptionPanel.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left)
                                       | AnchorStyles.Right;
            _descriptionPanel.Controls.Add(_description);
            _descriptionPanel.Location = new Point(0, 275);
            _descriptionPanel.Name = "_descriptionPanel";
            _descriptionPanel.Size = new Size(661, 88);
            _descriptionPanel.TabIndex = 14;
            _descriptionPanel.Visible = false;

            // 
            // _labelSubject
            // 
            _labelSubject.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left)
                                   | AnchorStyles.Right;
            _labelSubject.BackColor = Color.FromArgb(244, 241, 226);
            _labelSubject.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _labelSubject.FlatStyle = FlatStyle.Flat;
            _labelSubject.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            _labelSubject.Location = new Point(0, 207);
            _labelSubject.Name = "_labelSubject";
            _labelSubject.Size = new Size(461, 44);
            _labelSubject.TabIndex = 15;

            // 
            // _labelAction
            // 
            _labelAction.Anchor = (AnchorStyles.Bottom | AnchorStyles.Right);
            _labelAction.BackColor = Color.FromArgb(244, 241, 226);
            _labelAction.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            _labelAction.FlatStyle = FlatStyle.Flat;
            _labelAction.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            _labelAction.Location = new Point(463, 207);
            _labelAction.Name = "_labelAction";
            _labelAction.Size = new Size(196, 44);
            _labelAction.TabIndex = 17;

            // 
            // UpdateControl
            // 
            Controls.Add(_labelAction);
            Controls.Add(_labelSubject);
            Controls.Add(_descriptionPanel);
            Controls.Add(_buttonInstall);
            Controls.Add(_updates);
            Controls.Add(_labelUpdateMessage2);
            Controls.Add(_labelUpdateMessage);
            Controls.Add(_linkInfoFile);
            Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            Name = "UpdateControl";
            Size = new Size(661, 363);

            // legt alles in die liste, muss am Ende vom UC stehen
            ((ISupportInitialize)(_updates)).EndInit();
            ((ISupportInitialize)(_dsUpdateList)).EndInit();
            ((ISupportInitialize)(_dtUpdateList)).EndInit();
            _descriptionPanel.ResumeLayout(false);
            _descriptionPanel.PerformLayout();
            ResumeLayout(false);
        }

        #endregion creating

        #region init/update

        /// <summary>
        /// Initialisiert das Update Formular.
        /// Wird vom Aufrufer benutzt um das Dialog zu initialisieren.
        /// </summary>
        /// <param name="downloadManager">
        /// </param>
        /// <remarks>
        /// Download-Manager-Objekt.
        /// </remarks>
        [SuppressMessage("Microsoft.Usage", "CA2201:DoNotRaiseReservedExceptionTypes", MessageId = "Tallatix.InternetUpdate.BL.ErrorHandling.Error.ErrorAndThrowException(System.String,System.String)", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        public void Init(IDownloadManager downloadManager)
        {
            // Init must run before any download, install, reset or reload action, because all of
            // them dereference _downloadManager without a null check, except ReloadDataInGrid,
            // FillGrid, GetPreferredPage and Dispose.
            _downloadManager = downloadManager;
            // Each subscription here is mirrored by an unsubscription in Dispose; adding a handler
            // here without removing it there would leave the manager pointing at a disposed
            // control.
            _downloadManager.DownloadModified += DownloadModified;
            _downloadManager.DownloadAndUnzipCompleted += DownloadAndUnzipCompleted;
            _downloadManager.DownloadError += DownloadError;
            _downloadManager.InstallationManager.InstallationFinished += InstallationFinished;
            _downloadManager.InstallationManager.InstallationStarted += InstallationManager_InstallationStarted;
            _downloadManager.InstallationManager.InstallationProgress += InstallationManager_InstallationProgress;
            _downloadManager.UpdatesAvailable += UpdatesAvailable;

            // Alle Databindings löschen
            _description.DataBindings.Clear();
            // The binding path "UpdateList.colDescription" goes through the same DataSet and table
            // that the grid uses, so the text box follows the current row of that list and shows
            // its description.
            _description.DataBindings.Add("Text", _dsUpdateList, "UpdateList.colDescription");

            // Clearing first means a repeated Init replaces the link's binding to colInfoFile.
            _linkInfoFile.DataBindings.Clear();
            _linkInfoFile.DataBindings.Add("Text", _dsUpdateList, "UpdateList.colInfoFile");

            // Binding the subject and action labels to the same list makes them show the title and
            // the current action text ("downloading", installer step) of the current row.
            _labelSubject.DataBindings.Add("Text", _dsUpdateList, "UpdateList.colSubject");

            _labelAction.DataBindings.Add("Text", _dsUpdateList, "UpdateList.colAction");
        }

        /// <summary>
        /// Called when updates are available.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Event args.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI")]
        private void UpdatesAvailable(object sender, UpdatesAvailableEventArgs e)
        {
            // Events can arrive after the control was disposed, when touching it would fail, so
            // they are dropped.
            if (IsDisposed)
            {
                return;
            }

                try
                {
                    // Without a window handle BeginInvoke cannot post, so the notification is
                    // dropped; OnLoad performs a full reload anyway once the control is shown.
                    if (IsHandleCreated)
                    {
                        // BeginInvoke queues the reload on the UI thread and returns at once, so
                        // the manager's raising thread is never blocked by grid rebuilding.
                        BeginInvoke(new Action(_UpdatesAvailable));
                    }
                }
                catch (Exception)
                {
                    // Swallow
                }
        }

        /// <summary>
        /// The installation manager_ installation progress.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="installationPercentage">
        /// The installation percentage.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI")]
        private void InstallationManager_InstallationProgress(IDownloadItem item, int installationPercentage, string action)
        {
            // The installer may report progress after disposal, so late calls are ignored here.
            if (IsDisposed)
            {
                return;
            }

                try
                {
                    if (IsHandleCreated)
                    {
                        // This handler always posts to the UI thread, without checking
                        // InvokeRequired; the lambda captures item, percentage and action text so
                        // _SetItemProgress sees the values of this particular report.
                        BeginInvoke(new Action(() => _SetItemProgress(item, installationPercentage, action)));
                    }
                }
                catch (Exception e)
                {
                    // Swallow
                }
        }

        /// <summary>
        /// The updates available.
        /// </summary>
        private void _UpdatesAvailable()
        {
            // Runs on the UI thread via BeginInvoke and rebuilds the table from the manager's
            // current item list.
            ReloadDataInGrid();
        }

        /// <summary>
        /// Changes the look of the form.
        /// </summary>
        /// <param name="state">
        /// </param>
        /// <remarks>
        /// UpdatesAvailable vorhanden-> UI ist fertig
        /// </remarks>
        private void SetViewState(UpdateViewState state)
        {
            // Any exception from toggling visibility is swallowed so a view-state change never
            // interrupts the download or install path that requested it.
            try
            {
                // Initial hides both header labels and the description panel; every other state
                // shows the labels.
                switch (state)
                {
                    case UpdateViewState.Initial:
                        _labelUpdateMessage.Visible = false;
                        _labelUpdateMessage2.Visible = false;
                        _descriptionPanel.Visible = false;
                        break;

                    default:
                        _labelUpdateMessage.Visible = true;
                        _labelUpdateMessage2.Visible = true;
                        // While downloading or installing, the description panel stays hidden, so
                        // the bottom area shows the bound subject and action labels instead; for
                        // UpdatesAvailable it becomes visible.
                        if (state == UpdateViewState.DownloadingUpdates || state == UpdateViewState.InstallingUpdates)
                        {
                            _descriptionPanel.Visible = false;
                        }
                        else
                        {
                            _descriptionPanel.Visible = true;
                        }

                        break;
                }
            }
            catch (Exception e)
            {
                // Swallow
            }
        }
        #endregion init/update

        #region grid

        /// <summary>
        /// Trys to find the row with the given DownloadItem in the grid
        /// </summary>
        /// <param name="item">
        /// </param>
        /// <returns>
        /// </returns>
        private DataRowView FindDataRowViewForItem(IDownloadItem item)
        {
            // Searches the grid's rows rather than the DataTable, so only rows the grid currently
            // exposes are found; a miss returns null.
            GridEXRow[] allRows = _updates.GetRows();

            foreach (GridEXRow row in allRows)
            {
                var drv = (DataRowView)row.DataRow;

                object downloadItem = drv[_colDownloadItem.ColumnName];
                // The comparison is by object reference, because the column holds the
                // IDownloadItem instance itself; an equal but different instance would not match.
                if (downloadItem == item)
                {
                    return drv;
                }
            }

            return null;
        }

        /// <summary>
        /// The get data row for download item.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="DataRow"/>.
        /// </returns>
        private DataRow GetDataRowForDownloadItem(IDownloadItem item)
        {
            // Searches the DataTable directly, so rows are found regardless of how the grid
            // presents them; returns null when the item is not listed on the active page.
            foreach (DataRow dataRow in _dtUpdateList.Rows)
            {
                // A reference comparison of the stored object against the item, the same rule
                // FindDataRowViewForItem uses.
                if (dataRow[_colDownloadItem] == item)
                {
                    return dataRow;
                }
            }

            return null;
        }

        /// <summary>
        /// The change state in grid.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void ChangeStateInGrid(IDownloadItem item)
        {
            DOWNLOAD_ITEM_STATE state = item.State;

            // Items not shown on the active page have no row, and the method then does nothing.
            DataRowView rowView = FindDataRowViewForItem(item);
            if (null == rowView)
            {
                return;
            }

            DataRow row = rowView.Row;
            if (null == row)
            {
                return;
            }

            // The description is refreshed before the state text, so a new ErrorText or blocked
            // flag is reflected together with the state change.
            SetDescriptionForDataRow(row, item);
            SetStateForDataRow(row, item);
        }

        /// <summary>
        /// Sets the state column to the current state.
        /// </summary>
        /// <param name="dataRow">
        /// </param>
        /// <param name="item">
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void SetStateForDataRow(DataRow dataRow, IDownloadItem item)
        {
            string state;

            // The German state text is derived from item.State; states not listed in
            // GetGridValuesForState yield an empty string.
            GetGridValuesForState(item, out state);
            // The row is only written when the text actually changes, so repeated progress calls
            // for the same state leave the row untouched.
            if ((dataRow[_colState] as string) != state)
            {
                dataRow[_colState] = state;
            }
        }

        /// <summary>
        /// Sets the colDescription column to the current description.
        /// </summary>
        /// <param name="dataRow">
        /// </param>
        /// <param name="item">
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void SetDescriptionForDataRow(DataRow dataRow, IDownloadItem item)
        {
            // The description column is overwritten on every call, unlike the state column, which
            // is written only when it changes.
            string description = GetItemDescription(item);
            dataRow[_colDescription] = description;
        }

        /// <summary>
        /// The get item description.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <returns>
        /// The <see cref="string"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private static string GetItemDescription(IDownloadItem item)
        {
            string description;
            // Precedence is error text first, then the blocked-update resource message, then the
            // item's own description; an item with an error and a block shows only the error.
            if (!string.IsNullOrEmpty(item.ErrorText))
            {
                description = item.ErrorText;
            }
            else if (item.BlockedUpdate)
            {
                // The resource message is passed through string.Format with no arguments, so it is
                // used as-is apart from the format processing of braces.
                description =
                    string.Format(CultureInfo.CurrentCulture, Resources.BlockedUpdatesMessage);
            }
            else
            {
                // Used for ordinary items with no error and no block; may be null, which the bound
                // text box shows as empty.
                description = item.Description;
            }

            return description;
        }

        /// <summary>
        /// The get grid values for state.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="entry">
        /// The entry.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private static void GetGridValuesForState(IDownloadItem item, out string entry)
        {
            // The entry starts empty so that any state not covered by the switch, such as a
            // combined flag value, produces an empty status cell rather than an unassigned value.
            entry = string.Empty;
            DOWNLOAD_ITEM_STATE state = item.State;

            // Each single state maps to a fixed German status text shown in the grid's status
            // column.
            switch (state)
            {
                case DOWNLOAD_ITEM_STATE.STATE_BLOCKED:
                    entry = @"Gesperrt";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                    entry = @"Verfügbar";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                    entry = @"Zum Herunterladen markiert";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                    entry = @"Lade herunter...";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                    entry = @"Heruntergeladen";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                    entry = @"Installiere...";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                    entry = @"Fehler beim Herunterladen";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                    entry = @"Fehler bei der Installation";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                    entry = @"Installiert";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED:
                    entry = @"Neustart erforderlich";
                    break;
            }
        }

        /// <summary>
        /// The updates_ formatting row.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void updates_FormattingRow(object sender, RowLoadEventArgs e)
        {
            // Group headers and other non-record rows carry no item, so only data rows get
            // tooltips.
            if (e.Row.RowType != RowType.Record)
            {
                return;
            }

            GridEXRow gridRow = e.Row;

            // A record row whose colDownloadItem cell holds no item is left without tooltips.
            IDownloadItem item = GetDownloadItem(gridRow);

            if (item == null)
            {
                return;
            }

            // The cells are looked up by the layout keys, not the DataColumn names.
            var nameCell = gridRow.Cells["updateName"];
            var stateCell = gridRow.Cells["state"];

            string error;

            // The tooltip text is chosen per state; for a download error it is the item's own
            // ErrorText. STATE_MARKED_FOR_DOWNLOAD has no case and therefore gets the empty
            // default.
            switch (item.State)
            {
                case DOWNLOAD_ITEM_STATE.STATE_BLOCKED:
                    error = "gesperrt";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                    error = "Ein neuer Download steht bereit.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                    error = "Ein Download wird durchgeführt.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                    error = "Der Download ist beendet, bitte starten Sie die Installation.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                    error = "Die Installation wird durchgeführt.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                    error = "Ein Fehler ist aufgetreten.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                    error = "Die Installation wurde erfolgreich durchgeführt.";
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                    error = item.ErrorText;
                    break;

                case DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED:
                    error = "Zum Fertigstellen der Installation ist ein Neustart des Rechners erforderlich.";
                    break;

                default:
                    error = string.Empty;
                    break;
            }

            // The name and state cells are null-checked before their tooltips are set.
            if (null != nameCell)
            {
                nameCell.ToolTipText = error;
            }

            if (null != stateCell)
            {
                stateCell.ToolTipText = error;
            }

            // The size, info-file and state cells are set by key without a check, so the layout
            // must contain these keys.
            gridRow.Cells["size"].ToolTipText = error;
            gridRow.Cells["colInfoFile"].ToolTipText = error;
            gridRow.Cells["state"].ToolTipText = error;
        }

        /// <summary>
        /// returns the downloaditemobject of the given gridrow
        /// </summary>
        /// <param name="gridRow">
        /// </param>
        /// <returns>
        /// </returns>
        private IDownloadItem GetDownloadItem(GridEXRow gridRow)
        {
            // A null grid row, for example when the grid has no current row, yields null instead
            // of an exception.
            if (null == gridRow)
            {
                return null;
            }

            // The grid's DataRow for a bound row is a DataRowView; the item is read from the
            // underlying DataRow's object column and cast.
            var rowView = (DataRowView)gridRow.DataRow;
            DataRow row = rowView.Row;
            var item = (IDownloadItem)row[_colDownloadItem];
            return item;
        }

        /// <summary>
        /// Gets the DownloadItem objects of selected items
        /// </summary>
        /// <param name="isContext">
        /// </param>
        /// <returns>
        /// List of Selected Items
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Pre existing issue")]
        private List<IDownloadItem> GetSelectedItems(bool isContext)
        {
            // The two modes are kept apart: the context menu acts on highlighted rows, while the
            // install button and public actions act on checkbox-checked rows.
            List<IDownloadItem> items;

            if (isContext)
            {
                // Capacity is the selection count, so the list never regrows; rows without an item
                // are skipped and the result can be shorter.
                items = new List<IDownloadItem>(_updates.SelectedItems.Count);

                for (int i = 0; i < _updates.SelectedItems.Count; i++)
                {
                    GridEXSelectedItem selection = _updates.SelectedItems[i];
                    GridEXRow gridRow = selection.GetRow();
                    var rowView = (DataRowView)gridRow.DataRow;
                    // Uses the DataRowView overload of GetDownloadItem, reading the column by
                    // name.
                    IDownloadItem dataObject = GetDownloadItem(rowView);
                    if (null != dataObject)
                    {
                        items.Add(dataObject);
                    }
                }
            }
            else
            {
                // Checked = selected
                items = new List<IDownloadItem>(4);
                // Walks every grid row and collects the checked ones in grid order; unlike the
                // context branch, no null check is made on the item.
                GridEXRow[] rows = _updates.GetRows();
                foreach (GridEXRow row in rows)
                {
                    if (row.IsChecked)
                    {
                        items.Add(GetDownloadItem(row));
                    }
                }
            }

            return items;
        }

        /// <summary>
        /// The updates_ row check state changing.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void UpdatesRowCheckStateChanging(object sender, RowCheckStateChangingEventArgs e)
        {
            // When the header checkbox goes from checked to unchecked, every data row is cleared
            // here; other header transitions are left to the Changed handler.
            if (e.ChangeType == CheckStateChangeType.Header)
            {
                // Header is clicked
                if (e.OldCheckState == RowCheckState.Checked)
                {
                    // Nachher: unchecked
                    foreach (GridEXRow row in _updates.GetDataRows())
                    {
                        // all are set to unchecked
                        row.IsChecked = false;
                    }
                }

                return;
            }

            // Only a single record's checkbox is vetted beyond this point.
            if (e.ChangeType != CheckStateChangeType.Record)
            {
                return;
            }

            // Checking or unchecking a blocked item is cancelled, so blocked updates can never
            // enter a checkbox-based download or install.
            var rowView1 = (DataRowView)e.Row.DataRow;
            IDownloadItem item1 = GetDownloadItem(rowView1);
            if (item1.BlockedUpdate)
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// The updates_ row check state changed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void UpdatesRowCheckStateChanged(object sender, RowCheckStateChangeEventArgs e)
        {
            // Only header clicks need post-processing; single-record changes were already vetted
            // in the Changing handler.
            if (e.ChangeType != CheckStateChangeType.Header)
            {
                return;
            }

            // An old state of Checked means the header is now unchecked, so all data rows are
            // cleared; an old state of Unchecked means all were requested.
            if (e.OldCheckState == RowCheckState.Checked)
            {
                // Nachher: unchecked
                foreach (GridEXRow row in _updates.GetDataRows())
                {
                    // all are set to unchecked
                    row.IsChecked = false;
                }
            } else if (e.OldCheckState == RowCheckState.Unchecked)
            {
                // nachher checked.
                foreach (GridEXRow row in _updates.GetDataRows())
                {
                    // The header's "check all" skips blocked items: with three rows, one blocked,
                    // two end up checked and the blocked one stays unchecked.
                    var rowView1 = (DataRowView)row.DataRow;
                    IDownloadItem item1 = GetDownloadItem(rowView1);
                    row.IsChecked = !item1.BlockedUpdate;
                }
            }
        }
        #endregion grid

        #region downloading

        /// <summary>
        /// The get selected item count.
        /// </summary>
        /// <param name="isContext">
        /// The is context.
        /// </param>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int GetSelectedItemCount(bool isContext)
        {
            // The context count is the number of highlighted rows; it can differ from the item
            // count GetSelectedItems returns, which skips rows without an item.
            if (isContext)
            {
                return _updates.SelectedItems.Count;
            }

            // Checked = selected
            int count = 0;
            // Counts checked rows the same way GetSelectedItems(false) collects them, so the two
            // agree for the checkbox mode.
            GridEXRow[] rows = _updates.GetRows();
            foreach (GridEXRow row in rows)
            {
                if (row.IsChecked)
                {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// The download selected items.
        /// </summary>
        public void DownloadSelectedItems()
        {
            // Public entry point that downloads the checkbox-checked rows, for callers outside
            // this control.
            DownloadList(GetSelectedItems(false));
        }

        /// <summary>
        /// The info message.
        /// </summary>
        /// <param name="message">
        /// The message.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "False positive, Handled in Error.InfoMessage")]
        private void InfoMessage(string message)
        {
            // Routes the message through Error.InfoMessage with the hosting form as owner, so the
            // dialog is modal to the dialog window.
            Error.InfoMessage(this.ParentForm, message);
        }

        /// <summary>
        /// Startet den Download der angegebenen Einträge.
        /// </summary>
        /// <param name="selectedItems">
        /// </param>
        /// <remarks>
        /// Startet den Download der angegebenen Einträge.
        /// wird von DownloadSelectedItems oder menuItemDownload_Click aufgerufen
        /// je nachdem welche Taste der Nutzer drückt oder ob AutoDl an/aus
        /// </remarks>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "need to check that downloaded item is up to date")]
        private void DownloadList(ICollection<IDownloadItem> selectedItems)
        {
            // A null collection means there is nothing to act on and is silently ignored.
            if (selectedItems == null)
            {
                return;
            }

            // Wenn nichts in der Liste ist und man will auf die Internetseite ändern und herunterladen wählen--> fehler ausgeben
            if (selectedItems.Count == 0)
            {
                // An empty selection gets a hint to pick an entry from the list instead of a
                // silent no-op.
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus, um diesen aus dem Internet herunter zu laden.");
                return;
            }

            // Stoppen wenn gerade eine Installation läuft
            if (_downloadManager.InstallationManager.IsInstallationInProgress())
            {
                // Downloads are refused while an installation runs, and the user is asked to retry
                // once it has finished.
                InfoMessage("Es wird eine Aktualisierung installiert.\nBitte warten Sie bis diese Installation beendet ist und wiederholen Sie diese Aktion erneut.");
                return;
            }

            // The confirmation dialog, which states the number of selected files, appears only
            // when neither the product-update mode nor automatic download is configured; answering
            // anything but OK aborts.
            if (!ConfigManager.Instance.ProductUpdateMode && !ConfigManager.Instance.IsAutoDownload)
            {
                string msg =
                    string.Format(
                        "Sie haben insgesamt {0} Dateien für den Download ausgewählt. Sobald die Dateien lokal auf Ihrem Rechner zur Verfügung stehen, können sie installiert werden.",
                        selectedItems.Count);
                try
                {
                    // The dialog is disposed by using; any exception from showing it is swallowed,
                    // and the flow then continues to the download as if confirmed.
                    using (var form = new ConfirmDownloadForm(msg))
                    {
                        if (form.ShowDialog(this.ParentForm) != DialogResult.OK)
                        {
                            return;
                        }
                    }
                }
                catch (Exception e)
                {
                    // Swallowed.
                }
            }

            IDictionary<ServerSource, bool> capacity;
            // The server capacity check runs once for the whole selection; any exception from it
            // is treated as "no internet" and aborts the action.
            try
            {
                // sucht Server der nicht überlastet ist
                capacity = INetStateChecker.CheckServersCapacity();
            }
            catch (Exception e)
            {
                // In the brandless configuration a plain message box with a resource text is
                // shown; otherwise the dedicated no-internet form is shown modally to the host
                // form.
                if (ConfigManager.Instance.BrandLess)
                {
                    MessageBox.Show(Resources.MessageFormNoInternet, @"Verbindung", MessageBoxButtons.OK);
                }
                else
                {
                    using (Form form = new MessageFormNoInternet())
                    {
                        form.ShowDialog(this.ParentForm);
                    }
                }

                return;
            }

            // The selected items are filtered into the list that is finally handed to the download
            // manager; allServersAvailable records whether any item was held back by a busy
            // server.
            var itemsToDownload = new List<IDownloadItem>();
            bool allServersAvailable = true;
            foreach (IDownloadItem item in selectedItems)
            {
                // An item is skipped when it is blocked or its server reports no capacity; the
                // server lookup uses the dictionary indexer, so every item's ServerSource must be
                // a key in it.
                if (item.BlockedUpdate || !capacity[item.ServerSource])
                {
                    // BlockedUpdate: Festes Verbot - nichts tun.
                    // Der Benutzer wird ausgebremst, indem einfach keine Dateien gedownloaded werden.
                    if (item.BlockedUpdate)
                    {
                        InfoMessage(GetItemDescription(item));
                    }

                    // besetter Server: Benutzer nur wenige Minuten sperren.
                    // Der Benutzer wird ausgebremst, indem einfach keine Dateien gedownloaded werden.
                    if (!capacity[item.ServerSource])
                    {
                        // An overloaded server only sets a flag; a single combined message appears
                        // after the loop instead of one per item.
                        allServersAvailable = false;
                    }

                    // Blocked or throttled items never reach the state switch below, so they
                    // cannot be queued.
                    continue;
                }

                string name = item.Name;

                // What happens depends on the state: available items need a registration check,
                // already downloaded ones need a confirmation, failed or marked ones are queued
                // again, and the rest produce an explanatory message.
                switch (item.State)
                {
                    case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:


                        {
                            // An available item is only queued when
                            // OnlineRegistrationChecker.CanProceed accepts it; a refusal skips it
                            // silently here.
                            var checker = new OnlineRegistrationChecker();
                            if (!checker.CanProceed(item))
                            {
                                continue;
                            }
                        }

                        itemsToDownload.Add(item);
                        break;

                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                        // A second download of an item that is already downloaded needs an
                        // explicit Yes from the user, asked per item.
                        DialogResult result = MessageBox.Show(
                            string.Format(
                                "Der Eintrag {0} wurde bereits heruntergeladen.\nWollen Sie ihn nochmal herunter laden?", name), ConfigManager.Instance.LISA, 
                            MessageBoxButtons.YesNo, 
                            MessageBoxIcon.Question);
                        if (result == DialogResult.Yes)
                        {
                            itemsToDownload.Add(item);
                        }

                        break;

                    // Items already downloading or installed are not queued again; the user is
                    // told why.
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        InfoMessage(string.Format("Der Eintrag {0} wird bereits heruntergeladen.", name));
                        break;

                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                        InfoMessage(string.Format("Der Eintrag {0} ist bereits installiert.", name));
                        break;

                    case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                    // Marked items and items whose download failed are queued without asking, so a
                    // failed download can be retried directly.
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                        itemsToDownload.Add(item);
                        break;

                    // Any other state, such as installing or install error, is reported with its
                    // enum name and not downloaded.
                    default:
                        InfoMessage(
                            string.Format("Der Eintrag {0} hat den Status {1} und kann nicht geladen werden.", name, item.State));
                        break;
                }
            }

            // The manager is only called when at least one item survived the filtering, so a
            // selection made entirely of skipped items starts nothing.
            if (itemsToDownload.Count > 0)
            {
                DownloadItems(itemsToDownload);
            }

            // The overload message appears after the download was started, even if some items were
            // queued.
            if (!allServersAvailable)
            {
                InfoMessage(Resources.MessageOneServerIsOverloaded);
            }
        }

        /// <summary>
        /// The menu item download_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void menuItemDownload_Click(object sender, EventArgs e)
        {
            // The context menu's Download acts on the highlighted rows, not on the checked ones.
            DownloadList(GetSelectedItems(true));
        }

        /// <summary>
        /// Startet den Downloadvorgang für die angegebenen Einträge.
        /// </summary>
        /// <param name="itemsToDownload">
        /// </param>
        /// <remarks>
        /// Einträge die zum Downloaden ausgewählt wurden werden als ItemsCollection übergeben
        /// Wird von DownloadList aufgerufen, wenn die ausgewählten Einträge übergeben wurden
        /// </remarks>
        private void DownloadItems(ICollection<IDownloadItem> itemsToDownload)
        {
            // The downloading view is entered only when the manager accepts the download; a false
            // result leaves the view unchanged. A ContextMode wrapping this control is passed
            // along with the items.
            if (_downloadManager.Download(itemsToDownload, new ContextMode(this)))
            {
                SetViewState(UpdateViewState.DownloadingUpdates);
            }
        }

        #endregion downloading

        #region context menus (from grid)

        /// <summary>
        /// Gets the DownloadItem object stored in the given DataRowView
        /// </summary>
        /// <param name="drv">
        /// The drv.
        /// </param>
        /// <returns>
        /// downloadItem
        /// </returns>
        private IDownloadItem GetDownloadItem(DataRowView drv)
        {
            // Reads the object column by name and casts it; a row whose cell holds another type
            // would throw InvalidCastException.
            return (IDownloadItem)(drv[_colDownloadItem.ColumnName]);
        }

        /// <summary>
        /// Resets Dateien on Image of ListView
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void menuItemReset_Click(object sender, EventArgs e)
        {
            // The reset needs at least one highlighted row; otherwise a hint to select an entry is
            // shown.
            if (GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            // Each highlighted item is reset separately, according to its own state.
            List<IDownloadItem> selectedItems = GetSelectedItems(true);
            foreach (IDownloadItem item in selectedItems)
            {
                // The target state defaults to available, which applies to every state the switch
                // does not handle, such as the error states or blocked.
                DOWNLOAD_ITEM_STATE targetState = DOWNLOAD_ITEM_STATE.STATE_AVAILABLE;

                switch (item.State)
                {
                    // Queued or running downloads are cancelled before the item falls back to
                    // available.
                    case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        _downloadManager.CancelDownload(item);
                        break;

                    // A downloaded item loses its files and becomes available again, so it returns
                    // to the download page.
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                        _downloadManager.DeleteDownloadedFiles(item);
                        break;

                    // A running installation is aborted, and the item goes back to downloaded so
                    // it can be installed again without a new download.
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                        _downloadManager.InstallationManager.AbortInstallation();
                        targetState = DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED;
                        break;

                    // An installed item is set back to downloaded without touching any files.
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                        targetState = DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED;
                        break;
                }

                // The new state is stored through the manager, so the page mapping in the next
                // reload sees it.
                _downloadManager.SetState(item, targetState);

                // Show item for download, if available.
                if (targetState == DOWNLOAD_ITEM_STATE.STATE_AVAILABLE)
                {
                    // Get parent's parent.
                    if (Parent.Parent is UpdateForm form)
                    {
                        // For items reset to available, the UpdateForm two parents up is asked to
                        // select index 0.
                        form.SelectItem(0);
                    }
                }

                // The value -1 clears the item's action text and stored percentage, so no stale
                // progress bar is drawn after the reset.
                _SetItemProgress(item, -1);
            }

            // After all items are processed, the view returns to the "updates available" look, and
            // the table is rebuilt so items that moved to another page leave this list.
            SetViewState(UpdateViewState.UpdatesAvailable);
            ReloadDataInGrid();
        }

        /// <summary>
        /// Click-Event des ContextMenu-Eintrags "Eigeschaften" (nur wenn Logging enabled)
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void menuItemEntryState_Click(object sender, EventArgs e)
        {
            // The properties dump needs at least one highlighted row.
            if (GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            List<IDownloadItem> selectedItems = GetSelectedItems(true);
            // Only the first highlighted item is described, even when several are highlighted.
            if (selectedItems.Count > 0)
            {
                IDownloadItem item = selectedItems[0];
                string properties = new StringBuilder()
                    .AppendLine("DownloadItem: ")
                    .Append("Name = ").AppendLine(item.Name)
                    .Append("Section = ").AppendLine(item.Section)
                    .Append("Url = ").AppendLine(item.Url)
                    .Append("FullName = ").AppendLine(item.FullName)
                    .Append("MSIProductCode = ").AppendLine(item.MSIProductCode.ToString())
                    .Append("LDCFilename = ").AppendLine(item.LDCFilename)
                    .Append("State = ").AppendLine(item.State.ToString())
                    .Append("EmergencyUpdate = ").AppendLine(item.EmergencyUpdate.ToString(CultureInfo.InvariantCulture))
                    .Append("DownloadMethod = ").AppendLine(item.DownloadMethod.ToString())
                    .Append("Product = ").AppendLine(item.Product)
                    .Append("Filename = ").AppendLine(item.Filename)
                    .Append("BlockedUpdate = ").AppendLine(item.BlockedUpdate.ToString(CultureInfo.InvariantCulture))
                    .Append("BuildDate = ").AppendLine(item.BuildDate.ToString(CultureInfo.InvariantCulture))
                    .Append("LocalUrl = ").AppendLine(item.LocalUrl)
                    .Append("TargetGroup = ").AppendLine(item.TargetGroup.ToString())
                    .Append("WaitForExit = ").AppendLine(item.WaitForExit).ToString();

                // The multi-line name = value dump is shown in an info dialog; this menu entry is
                // made visible only when logging is enabled (see _SetPage).
                InfoMessage(properties);
            }
        }

        /// <summary>
        /// The menu item set state downloaded_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void menuItemSetStateDownloaded_Click(object sender, EventArgs e)
        {
            // Forcing the state also needs a highlighted row.
            if (GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            List<IDownloadItem> selectedItems = GetSelectedItems(true);
            foreach (IDownloadItem item in selectedItems)
            {
                // The manager is told the item is downloaded, regardless of whether any files
                // exist.
                _downloadManager.SetState(item, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                // The row is updated in place instead of reloaded, so it stays on the current page
                // until the next reload moves it to the install page.
                ChangeStateInGrid(item);
            }

            // The view is switched back to the normal "updates available" look after the forced
            // state change.
            SetViewState(UpdateViewState.UpdatesAvailable);
        }
        #endregion context menus

        /// <summary>
        /// The _set item progress.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="percent">
        /// The percent.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "TODO: Check"), SuppressMessage("Microsoft.Globalization", "CA1303:Donotpassliteralsasloc1/2arguments", MessageId = "Hmg.Core.Diagnostics.Logging.ILogger.Debug(System.String)", Justification = "TODO: Check")]
        private void _SetItemProgress(IDownloadItem item, int percent, string action = "")
        {
            // Stores the latest percentage for the bar drawn in gridEX1_DrawGridArea and writes
            // the action text into the row, then refreshes the row's state text. An exception
            // inside the try is logged nowhere and swallowed, but ChangeStateInGrid after the try
            // still runs.
            try
            {
                // Every progress call is logged at debug level with the item name and percentage.
                logger.Debug(CultureInfo.InvariantCulture, "Item={0}, Percent={1}", item.Name, percent);

                // The value -1 means the item has stopped: its action text is cleared and its
                // percentage removed, so the draw handler finds no value and paints only the
                // background.
                if (percent == -1)
                {
                    SetActionForDataRow(item, string.Empty);
                    _percentages.Remove(item);
                }
                else
                {
                    // The action text is written even when the percentage is unchanged, so a new
                    // installer step shows at once.
                    SetActionForDataRow(item, action);

                    int currentPercent;
                    // An unchanged percentage returns straight from the method, which skips the
                    // repaint and also the ChangeStateInGrid call after the try; a report of 40
                    // followed by another 40 therefore causes one repaint only.
                    if (_percentages.TryGetValue(item, out currentPercent))
                    {
                        if (currentPercent == percent)
                        {
                            return;
                        }
                    }

                    // The dictionary keeps only the most recent percentage for each item, keyed by
                    // the item reference.
                    _percentages[item] = percent;
                }

                // Invalidating the grid makes it repaint, which runs DrawGridArea with the stored
                // percentage.
                _updates.Invalidate();
            }
            catch (Exception e)
            {
                // Swallow
            }

            // Calling here because in installation of DNUpdate, installation will
            // not set the item state to installing... 
            ChangeStateInGrid(item);
        }

        /// <summary>
        /// The set action for data row.
        /// </summary>
        /// <param name="item">
        /// The item.
        /// </param>
        /// <param name="action">
        /// The action.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void SetActionForDataRow(IDownloadItem item, string action)
        {
            // Writes only when the row exists on the active page and the text differs, so
            // unchanged action text causes no row change.
            DataRow dataRow = GetDataRowForDownloadItem(item);
            if (null != dataRow && (dataRow[_colAction] as string) != action)
            {
                dataRow[_colAction] = action;
            }
        }

        /// <summary>
        /// Zeichnet die Progressbars spaltenweise
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="e">
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "TODO: Check."), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Globalization", "CA1303: Donotpassliteralsasloc1/2arguments", Justification = "TODO: Check"), SuppressMessage("Microsoft.Usage", "CA2000: Disposeobjectsbeforelosingscope", Justification = "TODO: Check")]
        private void gridEX1_DrawGridArea(object sender, DrawGridAreaEventArgs e)
        {
            // Any exception while painting is reported through Error.ErrorException with its last
            // argument false, instead of escaping the grid's paint.
            try
            {
                // Only need to perform this if the column visible is "state"
                if (e.Column.Key == "state")
                {
                    // The background is filled first, so the cell looks normal even when no bar is
                    // drawn afterwards.
                    e.Graphics.FillRectangle(e.BackBrush, e.Bounds);

                    // Rows without an item keep only the painted background, and the event is not
                    // marked handled for them.
                    IDownloadItem item = GetDownloadItem(e.Row);
                    if (item == null)
                    {
                        return;
                    }

                    // Bars are drawn only for downloading and installing items; every other state
                    // leaves the default cell drawing.
                    switch (item.State)
                    {
                        case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                            {
                                // Cells whose value is DBNull keep the default drawing.
                                if (e.Row.Cells[e.Column].Value != DBNull.Value)
                                {
                                    int percent;
                                    // Without a stored percentage, for example after -1 cleared
                                    // it, no bar is drawn and the grid paints the cell itself.
                                    if (!_percentages.TryGetValue(item, out percent))
                                    {
                                        return;
                                    }

                                    // The bar is inset 2 pixels on each side horizontally and 3
                                    // vertically; a 200×20 cell gives a 196×14 rectangle.
                                    Rectangle rect = Rectangle.Inflate(e.Bounds, -2, -3);
                                    // A 50-pixel strip on the right is kept for the percentage
                                    // text; if the rectangle is not wider than that, the text is
                                    // dropped and the bar uses the full width.
                                    int percentLabelWidth = 50;
                                    if (rect.Width > percentLabelWidth)
                                    {
                                        rect.Width = rect.Width - percentLabelWidth;
                                    }
                                    else
                                    {
                                        percentLabelWidth = 0;
                                    }

                                    // The remaining width is scaled by the percentage with integer
                                    // division: 146 pixels at 40% gives 146*40/100 = 58 pixels.
                                    rect.Width = rect.Width * percent / 100;

                                    // The hatch brush and the text brush are both disposed by
                                    // using after each cell paint.
                                    using (Brush bkBrush = new HatchBrush(
                                               HatchStyle.DarkVertical, Color.Blue, Color.White))
                                    {
                                        e.Graphics.FillRectangle(bkBrush, rect);
                                        // The text is placed one pixel right of the bar's end, so
                                        // it travels along with the progress instead of staying
                                        // fixed at the right edge.
                                        if (percentLabelWidth != 0)
                                        {
                                            using (Brush textBrush = new SolidBrush(Color.Blue))
                                            {
                                                e.Graphics.DrawString(
                                                    percent.ToString(CultureInfo.InvariantCulture) + "%",
                                                    Font,
                                                    textBrush,
                                                    new RectangleF(rect.Right + 1, rect.Top, percentLabelWidth, rect.Height));
                                            }
                                        }
                                    }

                                    // Marking the event handled keeps the grid from painting its
                                    // default cell content over the bar.
                                    e.Handled = true;
                                }
                            }

                            break;

                        default:
                            break;
                    }
                }
            }
            catch (Exception exception)
            {
                // The German message says that an error occurred while drawing the progress bar.
                Error.ErrorException("Fehler beim Zeichnen des Fortschrittsbalkens: ", exception, false);
            }
        }
        #region event handlers

        /// <summary>
        /// The _update download progress.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "Top-level exception handling - Error shown to end-us"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Globalization", "CA1303:Donotpassliteralsasloc1/2arguments", Justification = "TODO: Check")]
        private void _UpdateDownloadProgress(DownloadModifiedEventArgs e)
        {
            // Every progress event switches the view to downloading first, which hides the
            // description panel, before the item is looked up.
            try
            {
                // Change the status for the list view control and the progress bar.
                SetViewState(UpdateViewState.DownloadingUpdates);
                // The percentage comes straight from the event and is passed on to
                // _SetItemProgress unchanged.
                int percent = e.PercentTransferred;
                IDownloadItem item = e.DownloadItem;
                if (item == null)
                {
                    return;
                }

                // The action text shown under the list says that the update is being downloaded.
                _SetItemProgress(item, percent, "Aktualisierung wird heruntergeladen");
                string msg = "UpdateDownloadProgress STATE von " + item.Name + "=" + item.State.ToString()
                             + "Percent=" + percent;
                logger.Debug(CultureInfo.InvariantCulture, msg);
            }
            catch (Exception exception)
            {
                // Errors are reported through Error.ErrorException with its last argument false,
                // instead of being swallowed like the dispatch errors in DownloadModified.
                Error.ErrorException("Es ist ein Fehler beim Bearbeiten des Download-Fortschritts aufgetreten:", exception, false);
            }
        }

        /// <summary>
        /// The _download and unzip completed.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _DownloadAndUnzipCompleted(DownloadCompleteEventArgs e)
        {
            // The view returns to the normal state even when the event carries no item.
            SetViewState(UpdateViewState.UpdatesAvailable);
            IDownloadItem item = e.DownloadItem;
            if (item == null)
            {
                return;
            }

            // A finished download clears the item's progress, and through ChangeStateInGrid its
            // row shows the new state text.
            _SetItemProgress(item, -1);
        }

        /// <summary>
        /// The _download error.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donot catch general exception types", Justification = "TODO: Should be checked later"), SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public c methods", MessageId = "0", Justification = "Existing code")]
        private void _DownloadError(DownloadErrorEventArgs e)
        {
            // Only clearing the progress is guarded; a failure is shown to the user with its
            // message instead of being swallowed.
            try
            {
                IDownloadItem item = e.DownloadItem;
                if (item == null)
                {
                    return;
                }

                // The value -1 removes the item's bar and action text; the state text is refreshed
                // from the item's error state.
                _SetItemProgress(item, -1);
            }
            catch (Exception exception)
            {
                InfoMessage("Es trat ein Fehler bei _DownloadError auf.\n" + exception.Message);
            }

            // The normal view is restored after both the success path and the caught failure.
            SetViewState(UpdateViewState.UpdatesAvailable);
        }

        /// <summary>
        /// The download modified.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Diagnostics.Debug.WriteLine(System.String)", Justification = "Debug only")]
        private void DownloadModified(object sender, DownloadModifiedEventArgs e)
        {
            // Progress arriving after disposal is ignored.
            if (IsDisposed)
            {
                return;
            }

            // Invoke runs the update synchronously on the UI thread, so the downloader's thread
            // waits until the grid has processed each progress step.
            if (InvokeRequired)
            {
                    try
                    {
                        // Exceptions from Invoke itself, for example when the handle is gone
                        // mid-shutdown, are swallowed.
                        Invoke(new Action(() => _UpdateDownloadProgress(e)));
                    }
                    catch (Exception exception)
                    {
                        // Swallow
                    }
            }
            else
            {
                _UpdateDownloadProgress(e);
            }
        }

        /// <summary>
        /// The download and unzip completed.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI")]
        private void DownloadAndUnzipCompleted(object sender, DownloadCompleteEventArgs e)
        {
            // The disposal check and UI-thread dispatch follow the same pattern as
            // DownloadModified.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                    try
                    {
                        // Invoked synchronously, so the completion is reflected in the grid before
                        // the downloader continues.
                        Invoke(new Action(() => _DownloadAndUnzipCompleted(e)));
                    }
                    catch (Exception exception)
                    {
                        // Swallow
                    }
            }
            else
            {
                _DownloadAndUnzipCompleted(e);
            }
        }

        /// <summary>
        /// The download error.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI")]
        private void DownloadError(object sender, DownloadErrorEventArgs e)
        {
            // Errors after disposal are ignored.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                    try
                    {
                        // The error handling is run synchronously on the UI thread; failures of
                        // the dispatch itself are swallowed.
                        Invoke(new Action(() => _DownloadError(e)));
                    }
                    catch (Exception exception)
                    {
                        // Swallow
                    }
            }
            else
            {
                _DownloadError(e);
            }
        }
        #endregion event handlers

        #region installing

        /// <summary>
        /// The button install_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void buttonInstall_Click(object sender, EventArgs e)
        {
            // The install button acts on the checkbox-checked rows.
            InstallList(GetSelectedItems(false));
        }

        /// <summary>
        /// The install selected items.
        /// </summary>
        public void InstallSelectedItems()
        {
            // Public counterpart of the install button for callers outside this control, also
            // using the checked rows.
            InstallList(GetSelectedItems(false));
        }

        /// <summary>
        /// The install list.
        /// </summary>
        /// <param name="selectedItems">
        /// The selected items.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "Top-level exception handling - Error shown to end-us"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void InstallList(ICollection<IDownloadItem> selectedItems)
        {
            // WaitOne(0) tries to acquire ManualOrAutomatic without waiting; if it is held
            // elsewhere, a message saying a search for updates is running appears, and the method
            // returns without releasing what it never acquired.
            if (!_downloadManager.ManualOrAutomatic.WaitOne(0))
            {
                Error.InfoMessage(
                    this.ParentForm,
                    "Es wird gerade nach Aktualisierungen gesucht.\nBitte warten Sie bis diese Aktion beendet ist.");
                return;
            }
            // From here on every exit, including the early returns inside the loop, passes through
            // the finally block that releases ManualOrAutomatic.
            try
            {
                // Installation is refused while any download is running.
                if (_downloadManager.IsDownloading)
                {
                    InfoMessage("Es wird gerade eine Aktualisierung heruntergeladen.\nBitte warten Sie bis diese Aktion beendet ist.");
                    return;
                }

                logger.Info(CultureInfo.InvariantCulture, "Before IsInstallationInProgress");
                // The installation-in-progress query is bracketed by info log lines, so the log
                // shows whether this call returned.
                bool isInstalling = _downloadManager.InstallationManager.IsInstallationInProgress();
                logger.Info(CultureInfo.InvariantCulture, "After IsInstallationInProgress {0}", isInstalling);

                if (isInstalling)
                {
                    InfoMessage("Es wird bereits eine Aktualisierung installiert.\nBitte warten Sie bis diese Installation beendet ist.");
                    return;
                }

                // An empty selection returns silently here, unlike the download path, which shows
                // a hint.
                if (selectedItems.Count == 0)
                {
                    return;
                }

                // Confirmation is skipped in product-update mode or with automatic installation;
                // the dialog is shown without an owner and anything but OK aborts.
                if (!ConfigManager.Instance.ProductUpdateMode && !ConfigManager.Instance.IsAutoInstall)
                {
                    string msg = string.Format("Sie haben insgesamt {0} Dateien für die Installation ausgewählt.", selectedItems.Count);
                    var form = new ConfirmInstallationForm(msg);
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                }

                /* Rule: a item has to be DOWNLOADED or had a INSTALL_ERROROR before it can be install
                 * But this doesn't affect the success of the installation process.
                 * Just omitting the item. In the Download-then-install-thing the user need to made sure the necessary
                 * prequistion for the installation is done by downloading the update first.
                 */

                var itemsToInstall =
                    selectedItems.Where(
                        x =>
                            x.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED
                            || x.State == DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR).ToList();

                // Only downloaded items and items whose earlier installation failed are installed;
                // any other selected item is dropped without a message.
                foreach (IDownloadItem item in itemsToInstall)
                {
                    try
                    {
                        // Zip updates need their unpacked folder and other updates need their
                        // downloaded file; if either is missing, the user is asked to download
                        // again.
                        if (item.IsZip)
                        {
                            if (!Directory.Exists(item.UnzipFolder))
                            {
                                string msg =
                                    string.Format(
                                        @"Die Installation kann nicht ausgeführt werden, weil der entpackte Ordner '{0}' nicht gefunden werden kann. Bitte laden Sie diese Aktualisierung erneut herunter.",
                                        item.UnzipFolder);
                                Error.InfoMessage(msg);
                                // A missing folder or file aborts the whole installation, not just
                                // this item, and no item is installed.
                                return;
                            }
                        }
                        else if (!File.Exists(item.FullName))
                        {
                            // Same rule for non-zip items: the file at FullName must still exist,
                            // otherwise nothing is installed.
                            Error.InfoMessage(
                                "Die Datei " + item.FullName
                                + " existiert nicht. Bitte laden Sie diese Aktualisierung erneut herunter.");
                            return;
                        }

                        // The process to check is WaitForExit when set, otherwise CloseApp.
                        string lastFile = string.IsNullOrEmpty(item.WaitForExit) ? item.CloseApp : item.WaitForExit;
                        string processesText;
                        // The loop repeats until the program is closed: each OK rechecks, and
                        // Cancel aborts the whole installation.
                        while (_downloadManager.InstallationManager.IsProgramRunning(lastFile, out processesText))
                        {
                            string msg =
                                @"Die folgende Anwendung muss geschlossen werden, um eine Aktualisierung zu installieren:"
                                + Environment.NewLine + processesText + Environment.NewLine
                                + "Bitte schließen Sie diese Anwendung, um die Aktualisierung durchzuführen. Wählen Sie dann hier OK.";
                            // The prompt lists the running processes reported by IsProgramRunning
                            // and is modal to this control.
                            if (MessageBox.Show(this, msg, ConfigManager.Instance.LISA, MessageBoxButtons.OKCancel)
                                == DialogResult.Cancel)
                            {
                                return;
                            }
                        }
                    }
                    catch (Exception exception)
                    {
                        // An exception during these checks is only shown; the loop continues, and
                        // the item stays in itemsToInstall.
                        MessageBox.Show("Es trat ein Fehler beim Installieren von <" + item.Name + "> auf.\n" + exception.Message + "\n");
                    }
                }

                // All surviving items are handed to the installation manager together; the meaning
                // of the true argument is defined by InstallUpdates.
                _downloadManager.InstallationManager.InstallUpdates(itemsToInstall, true);
            }
            finally
            {
                // The release pairs with the successful WaitOne above and runs on every path after
                // it.
                _downloadManager.ManualOrAutomatic.ReleaseMutex();
            }
        }

        /// <summary>
        /// The installation finished.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void InstallationFinished(object sender, InstallationFinishedEventArgs e)
        {
            // A completion after disposal is ignored.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                    try
                    {
                        // BeginInvoke queues the handler and does not wait, unlike the download
                        // events, which use Invoke.
                        BeginInvoke(new Action(() => _UpdateInstallationFinished(e)));
                    }
                    catch (Exception exception)
                    {
                        // Swallow
                    }
            }
            else
            {
                _UpdateInstallationFinished(e);
            }
        }

        /// <summary>
        /// The _ update installation finished.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI")]
        private void _UpdateInstallationFinished(InstallationFinishedEventArgs e)
        {
            // The check is repeated because the queued call can run after the control was disposed
            // in the meantime.
            if (IsDisposed)
            {
                return;
            }

                try
                {
                    IDownloadItem item = e.Item;
                    if (item == null)
                    {
                        return;
                    }

                    // Clearing the progress also refreshes the row's state text through
                    // ChangeStateInGrid.
                    _SetItemProgress(item, -1, string.Empty);

                    SetViewState(UpdateViewState.UpdatesAvailable);

                    // An error dialog appears only for a real failure; a cancelled installation
                    // ends silently.
                    if (!e.Succeeded && !e.Canceled)
                    {
                        // The error message and its detail are joined with CRLF into one dialog
                        // text.
                        var message = e.ErrorMessage + "\r\n" + e.ErrorMessageDetail;
                        Error.ShowError(
                            this,
                            message);
                }
                }
                catch (Exception exception)
                {
                    // Swallow
                }
        }

        /// <summary>
        /// The installation manager_ installation started.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should not be expected by UI"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void InstallationManager_InstallationStarted(object sender, InstallationStartedEventArgs e)
        {
            // A start notification after disposal is ignored.
            if (IsDisposed)
            {
                return;
            }

            if (InvokeRequired)
            {
                    try
                    {
                        // Queued asynchronously like InstallationFinished; failures of the
                        // dispatch are swallowed.
                        BeginInvoke(new Action(() => _InstallationManager_InstallationStarted(e)));
                    }
                    catch (Exception exception)
                    {
                        // Swallow
                    }
            }
            else
            {
                _InstallationManager_InstallationStarted(e);
            }
        }

                /// <summary>
        /// The installation manager_ installation started.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void _InstallationManager_InstallationStarted(InstallationStartedEventArgs e)
        {
            // The started item's row is refreshed first, so its status shows installing before the
            // view changes.
            ChangeStateInGrid(e.Item);
            // The installing view hides the description panel for the length of the installation.
            SetViewState(UpdateViewState.InstallingUpdates);
        }

        /// <summary>
        /// The menu item installieren_ click.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void menuItemInstallieren_Click(object sender, EventArgs e)
        {
            // The context menu's Install acts on the highlighted rows, subject to the same state
            // filter as the button.
            InstallList(GetSelectedItems(true));
        }
        #endregion installing

        #region helpers

        /// <summary>
        /// The get preferred page.
        /// </summary>
        /// <returns>
        /// The <see cref="UpdatePage"/>.
        /// </returns>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "TODO: Check"), SuppressMessage("Microsoft.Globalization", "CA1303:Donotpassliteralsasloc1/2arguments", Justification = "TODO: Check")]
        public UpdatePage GetPreferredPage()
        {
            // Picks the first page that has items, so the dialog can open on a non-empty list.
            try
            {
                if (_downloadManager != null)
                {
                    // Enum.GetValues returns the members sorted by value, so the download page is
                    // tried before install and install before report.
                    Array states = Enum.GetValues(typeof(UpdatePage));
                    foreach (UpdatePage state in states)
                    {
                        // A page qualifies as soon as the manager counts at least one item
                        // matching the page's combined state mask.
                        if (_downloadManager.GetDownloadItemCount(UpdateControl.MapPageToStates(state)) != 0)
                        {
                            return state;
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Failures are logged as warnings; critical ones, as judged by
                // Error.IsCriticalException, are rethrown, and the rest fall through to the
                // default.
                logger.Warn("Could not find prefered page: " + exception.Message);
                if (Error.IsCriticalException(exception))
                {
                    throw;
                }
            }

                // Without a manager, with no items on any page, or after a non-critical failure,
                // the download page is returned.
                return UpdatePage.Download;
        }

        /// <summary>
        /// The map page to states.
        /// </summary>
        /// <param name="page">
        /// The page.
        /// </param>
        /// <returns>
        /// The <see cref="DOWNLOAD_ITEM_STATE"/>.
        /// </returns>
        public static DOWNLOAD_ITEM_STATE MapPageToStates(UpdatePage page)
        {
            // The states are combined with bitwise OR into one mask per page; these are the same
            // groupings MapStateToPage uses in reverse.
            switch (page)
            {
                case UpdatePage.Download:
                    // The download page covers everything not yet downloaded, including blocked
                    // items and failed downloads.
                    return DOWNLOAD_ITEM_STATE.STATE_BLOCKED
                           | DOWNLOAD_ITEM_STATE.STATE_AVAILABLE
                           | DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD
                           | DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING
                           | DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR;
                case UpdatePage.Install:
                    // The install page covers downloaded items, running installations and failed
                    // installations.
                    return DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED | DOWNLOAD_ITEM_STATE.STATE_INSTALLING | DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR;
                case UpdatePage.Report:
                    // The report page covers completed installations and those waiting for a
                    // restart.
                    return DOWNLOAD_ITEM_STATE.STATE_INSTALLED | DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED;
                default:
                    // Any other enum value yields None, so GetPreferredPage skips it unless the
                    // manager counts None as a match.
                    return DOWNLOAD_ITEM_STATE.None;
            }
        }

        /// <summary>
        /// The map state to page.
        /// </summary>
        /// <param name="state">
        /// The state.
        /// </param>
        /// <returns>
        /// The <see cref="UpdatePage"/>.
        /// </returns>
        private static UpdatePage MapStateToPage(DOWNLOAD_ITEM_STATE state)
        {
            // Inverse of MapPageToStates for a single state; FillGrid uses it to decide which page
            // an item belongs on.
            switch (state)
            {
                case DOWNLOAD_ITEM_STATE.STATE_BLOCKED:
                case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                    return UpdatePage.Download;

                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                    return UpdatePage.Install;

                // Installed, restart-required and any unlisted or combined value all land on the
                // report page.
                default:
                    return UpdatePage.Report;
            }
        }

        /// <summary>
        /// Fills the grid with the given item.
        /// </summary>
        /// <param name="downloadItems">
        /// DownloadItems list.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Top level exception handling for GUI "), SuppressMessage("Microsoft.Usage", "CA2202:Donotdisposeobjectsmultipletimes", MessageId = "System.IDisposable.Dispose", Justification = "Existing code"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Diagnostics.Debug.WriteLine(System.String)", Justification = "Debug only")]
        private void FillGrid(IEnumerable<IDownloadItem> downloadItems)
        {
            // Without a manager, which means Init was never called, the table stays as it is.
            if (_downloadManager == null)
            {
                return;
            }

            foreach (IDownloadItem item in downloadItems)
            {
                // Only items whose state maps to the active page get a row; until SetPage runs,
                // _activePage holds its enum default.
                int page = (int)UpdateControl.MapStateToPage(item.State);

                // The comparison is done on the int values of the two pages.
                if (page != (int)_activePage)
                {
                    continue;
                }

                // A new row is filled column by column and added only at the end, so the grid sees
                // each complete row once.
                DataRow row = _dtUpdateList.NewRow();
                row[_colSubject] = item.Name;
                // Size is divided by 1024 and shown with one decimal: 2048 becomes "2.0 MB" and
                // 1536 becomes "1.5 MB".
                string itemSize = string.Format("{0:0.0} MB", (item.Size / 1024d));
                row[_colSize] = itemSize;

                SetStateForDataRow(row, item);

                row[_colInfoFile] = item.InfoFile;
                SetDescriptionForDataRow(row, item);
                // DateVer is rendered as invariant digits and parsed only when it has exactly
                // eight of them, read as year, month and day.
                string dateVer = item.DateVer.ToString(CultureInfo.InvariantCulture);
                // Any other length leaves the date cell DBNull, which the grid shows as empty.
                if (dateVer.Length == 8)
                {
                    // ParseExact throws on an eight-digit value that is not a valid
                    // year-month-day, and FillGrid has no catch around it.
                    DateTime dateTime = DateTime.ParseExact(dateVer, "yyyyMMdd", CultureInfo.InvariantCulture);
                    row[_colDate] = dateTime;
                }

                // The item reference is stored last, and all later lookups between a row and its
                // item go through this column.
                row[_colDownloadItem] = item;
                _dtUpdateList.Rows.Add(row);
            }

            // Only the download and install pages get pre-checked rows; the report page has no
            // selection.
            switch (_activePage)
            {
                case UpdatePage.Download:
                case UpdatePage.Install:
                    GridEXRow[] rows = _updates.GetRows();
                    foreach (GridEXRow row in rows)
                    {
                        if (row.RowType == RowType.Record)
                        {
                            var drv = (DataRowView)row.DataRow;
                            IDownloadItem item = GetDownloadItem(drv);
                            // Freshly loaded rows start checked unless blocked, so the button
                            // installs or downloads everything allowed unless the user unchecks
                            // some.
                            row.IsChecked = !item.BlockedUpdate;
                        }
                    }

                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// The reload data in grid.
        /// </summary>
        private void ReloadDataInGrid()
        {
            // Without a manager there is nothing to load.
            if (null == _downloadManager)
            {
                return;
            }

            // The full item list is fetched each time; FillGrid filters it for the active page.
            ICollection<IDownloadItem> downloadItems = _downloadManager.GetDownloadItems();
            // The view state is based on the total item count, not on how many items land on this
            // page, so an empty page still shows the header labels when other pages have items.
            SetViewState(downloadItems.Count == 0 ? UpdateViewState.Initial : UpdateViewState.UpdatesAvailable);

            // Clearing before filling drops all rows, so checkbox and highlight selections are
            // lost and rebuilt from scratch.
            _dtUpdateList.Clear();
            FillGrid(downloadItems);

            // der Auswahl Header der Tabelle wird versteckt, wenn die Liste leer ist oder die Berichtsseite angezeigt wird
            if (_dtUpdateList.Rows.Count == 0)
            {
                // An empty table hides the checkbox column, so no "check all" header appears over
                // an empty list.
                _updates.RootTable.Columns["selector"].Visible = false;
            }
            else
            {
                // The checkbox column is hidden on the report page even when the page has rows.
                _updates.RootTable.Columns["selector"].Visible = !(this._activePage == UpdatePage.Report);
            }
        }

        /// <summary>
        /// The context menu list_ popup.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code")]
        private void contextMenuList_Popup(object sender, EventArgs e)
        {
            // The menu's state is derived from the highlighted rows; with no highlight, the items
            // keep whatever they were last set to.
            IList<IDownloadItem> dataObjects = GetSelectedItems(true);
            if (dataObjects.Count < 1)
            {
                // Nichts ausgewählt.
                return;
            }

            IDownloadItem item = dataObjects[0];
            DOWNLOAD_ITEM_STATE state = item.State;
            // This is true when any highlighted item's state differs from the first one's, so
            // actions are offered only for a uniform selection; in a mixed selection everything is
            // disabled.
            bool allEquals = dataObjects.Any(x => x.State != state);

            string resetReference = "&Rücksetzen";
            bool resetEnabled = false;
            bool installEnabled = false;
            bool downloadEnabled = false;

            // The first item's state decides which actions are allowed and how the reset entry is
            // labelled.
            if (!allEquals && null != item)
            {
                switch (item.State)
                {
                    case DOWNLOAD_ITEM_STATE.STATE_BLOCKED:
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                        break;

                    case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                        downloadEnabled = true;
                        break;

                    // For a running download, the reset entry becomes "cancel download".
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        resetReference = "Herunterladen abbrechen";
                        resetEnabled = true;
                        break;

                    // Downloaded items and failed installations can be installed, or reset by
                    // deleting the downloaded files, as menuItemReset_Click does for downloaded
                    // items.
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                        resetReference = "Heruntergeladene Dateien löschen";
                        resetEnabled = true;
                        installEnabled = true;
                        break;

                    case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                        resetReference = "Heruntergeladene Dateien löschen";
                        resetEnabled = true;
                        installEnabled = true;
                        break;

                    // Installed items can be reset; the text keeps the default label, and the
                    // action sets them back to downloaded.
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                        resetEnabled = true;
                        break;
                }
            }

            // All four settings are written every time, so a previous popup's label or enabled
            // state never carries over.
            _menuItemReset.Text = resetReference;
            _menuItemInstallieren.Enabled = installEnabled;
            _menuItemReset.Enabled = resetEnabled;
            _menuItemDownload.Enabled = downloadEnabled;
        }
        #endregion helpers

        #region infodatei

        /// <summary>
        /// Zeigt die Info-Datei an.
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="e">
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "Check later")]
        private void updates_LinkClicked(object sender, ColumnActionEventArgs e)
        {
            // The row is taken from the grid's current row rather than from the event arguments,
            // which is why _linkInfoFile_LinkClicked can pass nulls.
            IDownloadItem item = GetDownloadItem(_updates.GetRow());
            if (null != item)
            {
                string infoFile = item.InfoFile;
                // An empty InfoFile means there is nothing to open and is silently ignored.
                if (infoFile.Length > 0)
                {
                    try
                    {
                        // Process.Start hands the InfoFile string to the system to open.
                        Process.Start(infoFile);
                    }
                    catch (Exception exception)
                    {
                        // Critical exceptions, as judged by Error.IsCriticalException, are
                        // rethrown; the rest are shown together with the file name.
                        if (Error.IsCriticalException(exception))
                        {
                            throw;
                        }

                        InfoMessage("Die Anwendung für \"" + infoFile + "\" kann nicht gestartet werden: " + exception.Message);
                    }
                }
            }
        }

        /// <summary>
        /// The link info file_ link clicked.
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void _linkInfoFile_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The link below the list reuses the grid handler, and both open the info file of the
            // grid's current row.
            updates_LinkClicked(null, null);
        }
        #endregion infodatei

        /// <summary>
        /// The on load.
        /// </summary>
        /// <param name="e">
        /// The e.
        /// </param>
        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", MessageId = "System.Diagnostics.Debug.WriteLine(System.String)", Justification = "TODO: Check"), SuppressMessage("Microsoft.Design", "CA1062:Validateargumentsofpubliccmethods", MessageId = "0", Justification = "Existing code"), SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", MessageId = "System.IO.File.Exists(System.String)", Justification = "TODO: Check"), SuppressMessage("Microsoft.Usage", "CA2202:Donotdisposeobjectsmultipletimes", MessageId = "System.Security.Cryptography.TripleDESCryptoServiceProvider.Clear", Justification = "TODO: Check"), SuppressMessage("Microsoft.Usage", "CA2202:Donotdisposeobjectsmultipletimes", MessageId = "System.Security.Cryptography.TripleDESCryptoServiceProvider.Clear", Justification = "TODO: Check"), SuppressMessage("Microsoft.Usage", "CA2202:Donotdisposeobjectsmultipletimes", MessageId = "System.Security.Cryptography.TripleDESCryptoServiceProvider.Clear", Justification = "TODO: Check"), SuppressMessage("Microsoft.Maintainability", "CA1502:Avoidexcessivecomplexity", Justification = "TODO: Check"), SuppressMessage("Microsoft.Usage", "CA2202:Donotdisposeobjectsmultipletimes", MessageId = "System.Security.Cryptography.TripleDESCryptoServiceProvider.Clear", Justification = "TODO: Check")]
        protected override void OnLoad(EventArgs e)
        {
            // The base OnLoad runs first so the control's own Load handlers have run before the
            // grid is filled.
            base.OnLoad(e);

            // The first fill of the grid happens here; if Init has not been called yet, nothing is
            // loaded.
            ReloadDataInGrid();
        }

        /// <summary>
        /// Setzt die Parameter des Dialogs, der durch diese Ansicht repräsentiert wird.
        /// </summary>
        /// <param name="page">
        /// Parameter des Dialog.-> Ausdruck: Ersetze diese Variable(Seite) mit einem anderen Text
        /// </param>
        [SuppressMessage("Microsoft.Design", "CA1031:Donotcatchgeneraleceptiontypes", Justification = "Existing code")]
        public void SetPage(int page)
        {
            // Calls after disposal are ignored.
            if (IsDisposed)
            {
                return;
            }

            // Invoke runs the page switch synchronously on the UI thread, so the caller continues
            // only after the grid is rebuilt; dispatch failures are swallowed.
            if (InvokeRequired)
            {
                try
                {
                    // The lambda captures the page number passed to SetPage.
                    Invoke(new Action(() => _SetPage(page)));
                }
                catch (Exception e)
                {
                    // Swallowed.
                }
            }
            else
            {
                _SetPage(page);
            }
        }

        /// <summary>
        /// Sets the active page, reloads the grid for it, and adjusts the context menu and header
        /// texts; 0, 1 and 2 are cast directly to UpdatePage.
        /// </summary>
        private void _SetPage(int page)
        {
            // Out-of-range numbers leave the active page and table unchanged but still run the
            // menu code below, which then hides both action items and the separator.
            if (page >= 0 && page <= 2)
            {
                _activePage = (UpdatePage)page;
                ReloadDataInGrid();
            }
            // Download appears only on page 0 and Install only on page 1; the report page shows
            // neither.
            _menuItemDownload.Visible = page == 0;
            _menuItemInstallieren.Visible = page == 1;

            _menuItemActionSeparator.Visible = (page == 0 || page == 1);

            // The properties and set-downloaded entries are diagnostic and are visible only with
            // logging enabled.
            bool logging = ConfigManager.Instance.LoggingEnabled;
            _menuItemEntryProperties.Visible = logging;
            _menuItemSetStateDownloaded.Visible = logging;
            // On the download page the separator follows the logging flag, so it is hidden when
            // the diagnostic entries below it are hidden.
            if (_activePage == UpdatePage.Download)
            {
                _menuItemActionSeparator.Visible = logging;
            }

            string updateMessage;
            string updateMessage2;

            // The report page only names what was installed; the other pages announce available
            // updates and ask for a selection.
            if (this._activePage == UpdatePage.Report)
            {
                updateMessage = "Folgende Aktualisierungen wurden installiert:";
                updateMessage2 = string.Empty;
        }
            else
            {
                // The brandless configuration leaves the company name out of the header.
                if (ConfigManager.Instance.BrandLess)
                {
                    updateMessage = "Für Ihre Produkte stehen Aktualisierungen zur Verfügung.";
                }
                else
                {
                    updateMessage = "Für Ihre " + ResourcesEx.CompanyName + " Produkte stehen Aktualisierungen zur Verfügung.";
                }

                updateMessage2 = @"&Bitte wählen Sie die zu installierenden Pakete aus der Liste aus.";
            }

            _labelUpdateMessage.Text = updateMessage;
            _labelUpdateMessage2.Text = updateMessage2;
        }

        /// <summary>
        /// The update view state.
        /// </summary>
        private enum UpdateViewState
        {
            /// <summary>
            /// The initial.
            /// </summary>
            Initial = 0,

            /// <summary>
            /// The updates available.
            /// </summary>
            UpdatesAvailable = 1,

            /// <summary>
            /// The downloading updates.
            /// </summary>
            DownloadingUpdates = 1 + 2,

            /// <summary>
            /// The installing updates.
            /// </summary>
            InstallingUpdates = 1 + 4
        }

        
    }
}
