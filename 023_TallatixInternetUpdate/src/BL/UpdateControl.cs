/*
 * Shows update packages in a grid inside a Windows Forms user control and lets the user download,
 * install or reset them. Init attaches an IDownloadManager whose download and installation events
 * drive the grid. ReloadDataInGrid fills a DataTable with only those items whose state maps to the
 * active page (download, install or report). User actions from the context menu, or the public
 * DownloadSelectedItems and InstallSelectedItems calls, collect items from highlighted or checked
 * rows, filter them by state and hand them to the manager. Manager events arrive on other threads
 * and are marshalled to the UI thread, where they rewrite a row's status text, store a per-item
 * percentage in _percentages and repaint the grid; a custom draw handler turns that percentage
 * into a progress bar. Init must run before the list can fill, since reload and fill return early
 * while no manager is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Valvavel.Core.Diagnostics.Logging;
using Tallatix.Components.LxWebAccess;
using Tallatix.InternetUpdate.BL.ErrorHandling;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL.INet;
using Tallatix.InternetUpdate.BL.LxWebAccessHandling;
using Tallatix.InternetUpdate.BL.Security;
using Janus.Windows.GridEX;
using System.Diagnostics;
using Bib = Tallatix.InternetUpdate.BL;
using System.Text;
using System.Drawing.Drawing2D;
using Tallatix.WizardFramework;

namespace Tallatix.InternetUpdate.BL
{
    /// <summary>
    /// Die UserControl zur Verwaltung der Aktualisierungspakete.
    /// </summary>
    public class UpdateControl : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Shared by all instances of the control; written to only when a download progress update
        /// is traced and when the preferred page lookup fails.
        /// </summary>
        private static Logger logger = LogManager.GetLogger("UpdateControl");

        /// <summary>
        /// Page whose items are listed: FillGrid keeps only items whose state MapStateToPage maps
        /// to this value. _SetPage is its only writer, so until SetPage is called it holds the
        /// enum's default value 0.
        /// </summary>
        private UpdatePage _activePage;

        /// <summary>
        /// Set by Init and null until then. ReloadDataInGrid, FillGrid and GetPreferredPage test
        /// for null; the download, install and reset paths assume Init has already run.
        /// </summary>
        private IDownloadManager _downloadManager;

        /// <summary>
        /// Maps each IDownloadItem to the last percentage reported for it, stored as a boxed int.
        /// SetItemProgress writes it and gridEX1_DrawGridArea reads it, so an item with no entry
        /// gets no progress bar.
        /// </summary>
        private readonly Hashtable _percentages = new Hashtable();

        #region WindowsControls

        private System.Windows.Forms.Label _explanation;
        private System.Windows.Forms.TextBox _description;
        /// <summary>
        /// Bound to _dsUpdateList with DataMember "UpdateList". Its columns come from the layout
        /// string in the resources and are addressed in this class by keys such as "state",
        /// "signatureCheck", "selector" and "size".
        /// </summary>
        private Janus.Windows.GridEX.GridEX _updates;
        private System.Data.DataSet _dsUpdateList;
        private System.Data.DataTable _dtUpdateList;
        private System.Data.DataColumn _colSubject;
        private System.Data.DataColumn _colSize;
        private System.Data.DataColumn _colState;
        private System.Windows.Forms.ContextMenu _contextMenuList;
        private System.Windows.Forms.MenuItem _menuItemDownload;
        private System.Windows.Forms.MenuItem _menuItemRemoveFromDownload;
        private System.Windows.Forms.MenuItem _menuItemInstallieren;
        private System.Windows.Forms.MenuItem _menuItemReset;
        private System.Windows.Forms.ImageList _imageListState;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _labelUpdateMessage2;
        private System.Windows.Forms.Button _buttonInstall;
        private System.Windows.Forms.MenuItem _menuItemActionSeparator;
        private System.Windows.Forms.MenuItem _menuItemEntryState;
        private System.Windows.Forms.MenuItem _menuItemSetStateDownloaded;
        private System.Data.DataColumn _colDescription;
        /// <summary>
        /// Holds the IDownloadItem object itself (DataType object). Both GetDownloadItem overloads
        /// and FindDataRowViewForItem read it, and it is the only link from a grid row back to its
        /// item.
        /// </summary>
        private System.Data.DataColumn _colDownloadItem;
        private System.Data.DataColumn _colInfoFile;
        private System.Windows.Forms.LinkLabel _linkInfoFile;
        private System.Windows.Forms.Panel _descriptionPanel;
        private DataColumn _colDate;
        private Label _labelSubject;
        private Label _labelDate;
        private Label _labelSize;
        private DataColumn _colSignatureCheck;
        private Label _labelUpdateMessage;
        #endregion

        #region Delegates
        
        /// <summary>
        /// Control.Invoke and BeginInvoke need a concrete delegate type, so each marshalled
        /// callback below gets one matching its parameter list.
        /// </summary>
        private delegate void OneIntParameter(int i);
        private delegate void DownloadModifiedNotifyDelegate(DownloadModifiedEventArgs e);
        private delegate void DownloadCompleteNotifyDelegate(DownloadCompleteEventArgs e);
        private delegate void DownloadErrorNotifyDelegate(DownloadErrorEventArgs e);
        private delegate void InstallationFinishedNotifyDelegate(InstallationFinishedEventArgs e);
        private delegate void ProgressHandler(IDownloadItem item, int percent);

        #endregion

        /// <summary>
        /// ctor
        /// </summary>
        public UpdateControl()
        {
            // Double buffering with all painting done in WM_PAINT keeps the control from
            // flickering while the grid is invalidated again and again during progress updates.
            SetStyle (ControlStyles.AllPaintingInWmPaint|ControlStyles.OptimizedDoubleBuffer, true);
            this.BackColor = Color.Transparent;

            // Creates every child control. It must come before the two calls below, because both
            // of them set properties on labels and panels created here.
            InitializeComponent();

            this.UpdateExplanationText(true);
            this.SetViewState(UpdateViewState.Initial);
        }

        /// <summary>
        /// When bConstructor is true, the branch that reads the last successful check date from
        /// ConfigManager.Instance is skipped, so a call from the constructor reads no
        /// configuration. On both paths the method ends by hiding _explanation.
        /// </summary>
        private void UpdateExplanationText(bool bConstructor)
        {
            StringBuilder textBuilder = new StringBuilder();

            textBuilder.Append("Der " + AppConfigValues.InfoServiceName + " bietet die Option, bei bestehender Internetverbindung automatisch nach vorhandenen Programmaktualisierungen zu suchen.\n");
            textBuilder.Append("\nSomit haben Sie die Sicherheit, immer mit den aktuellsten Programmversionen zu arbeiten.\n");
            textBuilder.Append("\nDie Prüfung findet automatisch und maximal einmal täglich statt, eine Internetverbindung wird nicht eigenständig aufgebaut.\n");
            textBuilder.Append("\n");

            if (!bConstructor)
            {

                // DateTime.MinValue is the value treated as "no successful check yet".
                if (ConfigManager.Instance.GetLastSuccessfulCheckDate() == DateTime.MinValue)
                {
                    textBuilder.Append("Es wurde noch nicht auf Aktualisierungen geprüft. Mit der Schaltfläche \"Im Internet nach Aktualisierungen suchen\" können Sie jetzt auf Aktualisierungen prüfen.");
                }
                else
                {
                    textBuilder.Append("Zur Zeit sind keine Aktualisierungen verfügbar.\r\n");
                    textBuilder.Append("Die letzte Überprüfung hat stattgefunden am: " + ConfigManager.Instance.GetLastSuccessfulCheckDate().ToString("d"));
                }

            }

            this._explanation.Visible = false;
        }

        /// <summary>
        /// Sets the download manager for the control.
        /// </summary>
        /// <param name="downloadManager"></param>
        public void Init( IDownloadManager downloadManager )
        {
            // The handlers attached below may be raised on worker threads. Each one checks
            // InvokeRequired or calls Invoke before it touches a control.
            _downloadManager = downloadManager;

            _downloadManager.DownloadModified += new DownloadModifiedHandler(DownloadModified);
            _downloadManager.DownloadComplete += new DownloadCompleteHandler(DownloadCompleted);
            _downloadManager.DownloadError += new DownloadErrorHandler(DownloadError);
            _downloadManager.InstallationManager.InstallationFinished += new InstallationFinishedHandler(InstallationFinished);
            _downloadManager.InstallationManager.InstallationStarted += new InstallationStartedHandler(this.InstallationManager_InstallationStarted);
            _downloadManager.InstallationManager.InstallationProgress += new InstallationProgressHandler(this.InstallationManager_InstallationProgress);

            // These bindings use the same DataSet and table as the grid's DataSource/DataMember
            // pair, so they go through the BindingContext's currency manager for that table. The
            // text box, link and labels therefore show the row at the current position without a
            // selection handler.
            _description.DataBindings.Clear();
            _description.DataBindings.Add("Text", _dsUpdateList, @"UpdateList.colDescription");

            _linkInfoFile.DataBindings.Clear();
            _linkInfoFile.DataBindings.Add("Text", _dsUpdateList, @"UpdateList.colInfoFile");

            _labelSubject.DataBindings.Add("Text", _dsUpdateList, @"UpdateList.colSubject");
            _labelDate.DataBindings.Add("Text", _dsUpdateList, @"UpdateList.colDate");
            _labelSize.DataBindings.Add("Text", _dsUpdateList, @"UpdateList.colSize");
        }

        /// <summary>
        /// Raised from the installation manager's thread. Invoke needs a live window handle, so the
        /// call is skipped when the control is disposed or no handle exists yet. Invoke blocks
        /// until SetItemProgress has run on the UI thread. Any exception, for example when the
        /// handle is destroyed between the check and the call, is swallowed so the installer's
        /// thread goes on.
        /// </summary>
        private void InstallationManager_InstallationProgress(IDownloadItem item, int unzipPercent)
        {
            try
            {
                if (this.IsDisposed || !this.IsHandleCreated) {
                    return;
                }

                this.Invoke(
                    new ProgressHandler(SetItemProgress), 
                    new object[] { item, unzipPercent });
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Wird aufgerufen vom TaskScanForUpdates, wenn neue Update-Pakete
        /// da sind.
        /// </summary>
        public void Updates_Available()
        {
            // Refresh display
            ReloadDataInGrid();
        }

        /// <summary>
        /// Only switches the visibility of the two message labels and the description panel. Every
        /// state except Initial shows both labels. The description panel shows only for
        /// UpdatesAvailable, because it would show stale data while rows change during download or
        /// install.
        /// </summary>
        private void SetViewState( UpdateViewState state )
        {
            try
            {
                // Adjust visibility of labels / controls
                switch (state)
                {
                    case UpdateViewState.Initial:
                        _labelUpdateMessage.Visible = false;
                        _labelUpdateMessage2.Visible = false;
                        _descriptionPanel.Visible = false;
                        break;
                    // default shares the UpdatesAvailable branch, so an undefined value such as
                    // (UpdateViewState)2 shows the labels and the description panel.
                    default:
                    case UpdateViewState.UpdatesAvailable:
                        _labelUpdateMessage.Visible = true;
                        _labelUpdateMessage2.Visible = true;
                        _descriptionPanel.Visible = true;
                        break;
                    case UpdateViewState.DownloadingUpdates: 
                        _labelUpdateMessage.Visible = true;
                        _labelUpdateMessage2.Visible = true;
                        _descriptionPanel.Visible = false;
                        break;
                    case UpdateViewState.InstallingUpdates:
                        _labelUpdateMessage.Visible = true;
                        _labelUpdateMessage2.Visible = true;
                        _descriptionPanel.Visible = false;
                        break;
                }
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// Räumt auf.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // disposing is true only for an explicit Dispose call, not for finalization. Only then
            // are the designer components disposed and the manager's events detached, which stops
            // the manager from keeping this control alive and calling into it after disposal.
            if( disposing )
            {
                if(components != null)
                {
                    components.Dispose();
                }

                // Release handlers
                if (_downloadManager != null)
                {
                    // Unsubscribe DownloadManager to avoid locking
                    _downloadManager.DownloadModified -= new DownloadModifiedHandler(DownloadModified);
                    // Using -= with a new delegate instance still removes the handler, because
                    // delegate equality compares the target object and the method, not the
                    // instance.
                    _downloadManager.DownloadComplete -= new DownloadCompleteHandler(DownloadCompleted);
                    _downloadManager.DownloadError -= new DownloadErrorHandler(DownloadError);
                    _downloadManager.InstallationManager.InstallationFinished -= new InstallationFinishedHandler(InstallationFinished);
                    _downloadManager.InstallationManager.InstallationStarted -= new InstallationStartedHandler(this.InstallationManager_InstallationStarted);
                }
            }
            base.Dispose( disposing );
        }


        #region Designer-generierter Code
        /// <summary>
        /// Designer-maintained. The DataTable columns defined here supply the names used by the
        /// bindings in Init and by FillGrid. The grid's column keys come from the resource layout
        /// string, not from these DataColumns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UpdateControl));
            Janus.Windows.GridEX.GridEXLayout _updates_DesignTimeLayout = new Janus.Windows.GridEX.GridEXLayout();
            this._explanation = new System.Windows.Forms.Label();
            this._description = new System.Windows.Forms.TextBox();
            this._updates = new Janus.Windows.GridEX.GridEX();
            this._contextMenuList = new System.Windows.Forms.ContextMenu();
            this._menuItemDownload = new System.Windows.Forms.MenuItem();
            this._menuItemInstallieren = new System.Windows.Forms.MenuItem();
            this._menuItemActionSeparator = new System.Windows.Forms.MenuItem();
            this._menuItemReset = new System.Windows.Forms.MenuItem();
            this._menuItemSetStateDownloaded = new System.Windows.Forms.MenuItem();
            this._menuItemEntryState = new System.Windows.Forms.MenuItem();
            this._dsUpdateList = new System.Data.DataSet();
            this._dtUpdateList = new System.Data.DataTable();
            this._colSubject = new System.Data.DataColumn();
            this._colSize = new System.Data.DataColumn();
            this._colState = new System.Data.DataColumn();
            this._colDescription = new System.Data.DataColumn();
            this._colDownloadItem = new System.Data.DataColumn();
            this._colInfoFile = new System.Data.DataColumn();
            this._colDate = new System.Data.DataColumn();
            this._colSignatureCheck = new System.Data.DataColumn();
            this._imageListState = new System.Windows.Forms.ImageList(this.components);
            this._menuItemRemoveFromDownload = new System.Windows.Forms.MenuItem();
            this._labelUpdateMessage2 = new System.Windows.Forms.Label();
            this._labelUpdateMessage = new System.Windows.Forms.Label();
            this._buttonInstall = new System.Windows.Forms.Button();
            this._linkInfoFile = new System.Windows.Forms.LinkLabel();
            this._descriptionPanel = new System.Windows.Forms.Panel();
            this._labelSubject = new System.Windows.Forms.Label();
            this._labelDate = new System.Windows.Forms.Label();
            this._labelSize = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._updates)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dsUpdateList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dtUpdateList)).BeginInit();
            this._descriptionPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _explanation
            // 
            this._explanation.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._explanation.Location = new System.Drawing.Point(16, 32);
            this._explanation.Name = "_explanation";
            this._explanation.Size = new System.Drawing.Size(552, 152);
            this._explanation.TabIndex = 2;
            // 
            // _description
            // 
            this._description.BackColor = System.Drawing.Color.White;
            this._description.Dock = System.Windows.Forms.DockStyle.Fill;
            this._description.Location = new System.Drawing.Point(0, 0);
            this._description.Multiline = true;
            this._description.Name = "_description";
            this._description.ReadOnly = true;
            this._description.Size = new System.Drawing.Size(642, 88);
            this._description.TabIndex = 4;
            this._description.Text = resources.GetString("_description.Text");
            // 
            // _updates
            // 
            this._updates.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._updates.ColumnAutoResize = true;
            this._updates.ContextMenu = _contextMenuList;
            this._updates.DataMember = "UpdateList";
            this._updates.DataSource = this._dsUpdateList;
            _updates_DesignTimeLayout.LayoutString = resources.GetString("_updates_DesignTimeLayout.LayoutString");
            this._updates.DesignTimeLayout = _updates_DesignTimeLayout;
            this._updates.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this._updates.GroupByBoxVisible = false;
            this._updates.HideSelection = Janus.Windows.GridEX.HideSelection.Highlight;
            this._updates.ImageList = this._imageListState;
            this._updates.Location = new System.Drawing.Point(0, 48);
            this._updates.Name = "_updates";
            this._updates.SelectedFormatStyle.BackColor = System.Drawing.Color.Khaki;
            this._updates.SelectedFormatStyle.ForeColor = System.Drawing.Color.Black;
            this._updates.SelectionMode = Janus.Windows.GridEX.SelectionMode.MultipleSelection;
            this._updates.Size = new System.Drawing.Size(642, 156);
            this._updates.TabIndex = 3;
            this._updates.FormattingRow += new Janus.Windows.GridEX.RowLoadEventHandler(this.updates_FormattingRow);
            this._updates.LinkClicked += new Janus.Windows.GridEX.ColumnActionEventHandler(this.updates_LinkClicked);
            this._updates.DrawGridArea += new Janus.Windows.GridEX.DrawGridAreaEventHandler(this.gridEX1_DrawGridArea);
            // 
            // _contextMenuList
            // 
            this._contextMenuList.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this._menuItemDownload,
            this._menuItemInstallieren,
            this._menuItemActionSeparator,
            this._menuItemReset,
            this._menuItemSetStateDownloaded,
            this._menuItemEntryState});
            this._contextMenuList.Popup += new System.EventHandler(this.contextMenuList_Popup);
            // 
            // _menuItemDownload
            // 
            this._menuItemDownload.Index = 0;
            this._menuItemDownload.Text = "&Herunterladen";
            this._menuItemDownload.Click += new System.EventHandler(this.menuItemDownload_Click);
            // 
            // _menuItemInstallieren
            // 
            this._menuItemInstallieren.Index = 1;
            this._menuItemInstallieren.Text = "&Installieren";
            this._menuItemInstallieren.Click += new System.EventHandler(this.menuItemInstallieren_Click);
            // 
            // _menuItemActionSeparator
            // 
            this._menuItemActionSeparator.Index = 2;
            this._menuItemActionSeparator.Text = "-";
            // 
            // _menuItemReset
            // 
            this._menuItemReset.Index = 3;
            this._menuItemReset.Text = "&Rücksetzen";
            this._menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
            // 
            // _menuItemSetStateDownloaded
            // 
            this._menuItemSetStateDownloaded.Index = 4;
            this._menuItemSetStateDownloaded.Text = "Status \'Heruntergeladen\' setzen ";
            this._menuItemSetStateDownloaded.Click += new System.EventHandler(this.menuItemSetStateDownloaded_Click);
            // 
            // _menuItemEntryState
            // 
            this._menuItemEntryState.Index = 5;
            this._menuItemEntryState.Text = "&Eigenschaften";
            this._menuItemEntryState.Click += new System.EventHandler(this.menuItemEntryState_Click);
            // 
            // _dsUpdateList
            // 
            this._dsUpdateList.DataSetName = "UpdateList";
            this._dsUpdateList.Locale = new System.Globalization.CultureInfo("");
            this._dsUpdateList.Tables.AddRange(new System.Data.DataTable[] {
            this._dtUpdateList});
            // 
            // _dtUpdateList
            // 
            this._dtUpdateList.Columns.AddRange(new System.Data.DataColumn[] {
            this._colSubject,
            this._colSize,
            this._colState,
            this._colDescription,
            this._colDownloadItem,
            this._colInfoFile,
            this._colDate,
            this._colSignatureCheck});
            this._dtUpdateList.TableName = "UpdateList";
            // 
            // _colSubject
            // 
            this._colSubject.Caption = "Titel";
            this._colSubject.ColumnName = "colSubject";
            // 
            // _colSize
            // 
            this._colSize.Caption = "Groesse";
            this._colSize.ColumnName = "colSize";
            // 
            // _colState
            // 
            this._colState.Caption = "Status";
            this._colState.ColumnName = "colState";
            // 
            // _colDescription
            // 
            this._colDescription.Caption = "colDescription";
            this._colDescription.ColumnName = "colDescription";
            // 
            // _colDownloadItem
            // 
            this._colDownloadItem.Caption = "colDownloadItem";
            this._colDownloadItem.ColumnName = "colDownloadItem";
            this._colDownloadItem.DataType = typeof(object);
            // 
            // _colInfoFile
            // 
            this._colInfoFile.Caption = "colInfoFile";
            this._colInfoFile.ColumnName = "colInfoFile";
            // 
            // _colDate
            // 
            this._colDate.Caption = "Datum";
            this._colDate.ColumnName = "colDate";
            // 
            // _colSignatureCheck
            // 
            this._colSignatureCheck.Caption = "Echtheitsprüfung";
            this._colSignatureCheck.ColumnName = "colSignatureCheck";
            // 
            // _imageListState
            // 
            this._imageListState.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageListState.ImageStream")));
            this._imageListState.TransparentColor = System.Drawing.Color.White;
            this._imageListState.Images.SetKeyName(0, "");
            this._imageListState.Images.SetKeyName(1, "");
            this._imageListState.Images.SetKeyName(2, "");
            this._imageListState.Images.SetKeyName(3, "");
            // 
            // _menuItemRemoveFromDownload
            // 
            this._menuItemRemoveFromDownload.Index = -1;
            this._menuItemRemoveFromDownload.Text = "";
            // 
            // _labelUpdateMessage2
            // 
            this._labelUpdateMessage2.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelUpdateMessage2.Location = new System.Drawing.Point(8, 32);
            this._labelUpdateMessage2.Name = "_labelUpdateMessage2";
            this._labelUpdateMessage2.Size = new System.Drawing.Size(344, 16);
            this._labelUpdateMessage2.TabIndex = 1;
            this._labelUpdateMessage2.Text = "&Bitte wählen Sie die zu installierenden Pakete aus der Liste aus.";
            this._labelUpdateMessage2.Visible = false;
            // 
            // _labelUpdateMessage
            // 
            this._labelUpdateMessage.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelUpdateMessage.Location = new System.Drawing.Point(8, 8);
            this._labelUpdateMessage.Name = "_labelUpdateMessage";
            this._labelUpdateMessage.Size = new System.Drawing.Size(520, 16);
            this._labelUpdateMessage.TabIndex = 0;
            this._labelUpdateMessage.Visible = false;
            // 
            // _buttonInstall
            // 
            this._buttonInstall.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._buttonInstall.Location = new System.Drawing.Point(488, 448);
            this._buttonInstall.Name = "_buttonInstall";
            this._buttonInstall.Size = new System.Drawing.Size(96, 23);
            this._buttonInstall.TabIndex = 7;
            this._buttonInstall.Text = "&Installieren";
            this._buttonInstall.Visible = false;
            this._buttonInstall.Click += new System.EventHandler(this.buttonInstall_Click);
            // 
            // _linkInfoFile
            // 
            this._linkInfoFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._linkInfoFile.BackColor = System.Drawing.Color.White;
            this._linkInfoFile.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._linkInfoFile.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._linkInfoFile.Location = new System.Drawing.Point(0, 251);
            this._linkInfoFile.Name = "_linkInfoFile";
            this._linkInfoFile.Size = new System.Drawing.Size(642, 24);
            this._linkInfoFile.TabIndex = 13;
            this._linkInfoFile.TabStop = true;
            this._linkInfoFile.Text = "Informationen";
            this._linkInfoFile.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._linkInfoFile.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this._linkInfoFile_LinkClicked);
            // 
            // _descriptionPanel
            // 
            this._descriptionPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._descriptionPanel.Controls.Add(this._description);
            this._descriptionPanel.Location = new System.Drawing.Point(0, 275);
            this._descriptionPanel.Name = "_descriptionPanel";
            this._descriptionPanel.Size = new System.Drawing.Size(642, 88);
            this._descriptionPanel.TabIndex = 14;
            this._descriptionPanel.Visible = false;
            // 
            // _labelSubject
            // 
            this._labelSubject.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._labelSubject.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(241)))), ((int)(((byte)(226)))));
            this._labelSubject.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._labelSubject.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelSubject.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelSubject.Location = new System.Drawing.Point(0, 207);
            this._labelSubject.Name = "_labelSubject";
            this._labelSubject.Size = new System.Drawing.Size(442, 44);
            this._labelSubject.TabIndex = 15;
            // 
            // _labelDate
            // 
            this._labelDate.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._labelDate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(241)))), ((int)(((byte)(226)))));
            this._labelDate.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._labelDate.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelDate.Location = new System.Drawing.Point(445, 207);
            this._labelDate.Name = "_labelDate";
            this._labelDate.Size = new System.Drawing.Size(126, 44);
            this._labelDate.TabIndex = 16;
            // 
            // _labelSize
            // 
            this._labelSize.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._labelSize.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(241)))), ((int)(((byte)(226)))));
            this._labelSize.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._labelSize.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelSize.Location = new System.Drawing.Point(573, 207);
            this._labelSize.Name = "_labelSize";
            this._labelSize.Size = new System.Drawing.Size(66, 44);
            this._labelSize.TabIndex = 17;
            // 
            // UpdateControl
            // 
            this.Controls.Add(this._labelSize);
            this.Controls.Add(this._labelDate);
            this.Controls.Add(this._labelSubject);
            this.Controls.Add(this._descriptionPanel);
            this.Controls.Add(this._buttonInstall);
            this.Controls.Add(this._updates);
            this.Controls.Add(this._labelUpdateMessage2);
            this.Controls.Add(this._labelUpdateMessage);
            this.Controls.Add(this._explanation);
            this.Controls.Add(this._linkInfoFile);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "UpdateControl";
            this.Size = new System.Drawing.Size(642, 363);
            ((System.ComponentModel.ISupportInitialize)(this._updates)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dsUpdateList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dtUpdateList)).EndInit();
            this._descriptionPanel.ResumeLayout(false);
            this._descriptionPanel.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Invalidate only schedules a repaint. The progress bar is drawn from _percentages at the
        /// next paint, not at the moment this is called.
        /// </summary>
        private void RefreshGrid()
        {
            _updates.Invalidate();
        }

        /// <summary>
        /// Scans the grid rows one by one and compares the stored object with item using ==, which
        /// on object is reference equality. It returns null when the item is not listed, for
        /// example when its state belongs to a page other than _activePage.
        /// </summary>
        private DataRowView FindDataRowViewForItem(IDownloadItem item)
        {
            foreach (GridEXRow row in _updates.GetRows())
            {
                object dataRow = row.DataRow;
                DataRowView dataRowView = (DataRowView)dataRow;
                Object value = dataRowView[_colDownloadItem.ColumnName];

                if (value == item)
                {
                    return dataRowView;
                }
            }

            return null;
        }

        /// <summary>
        /// Convenience overload that passes the item's own current State.
        /// </summary>
        private void ChangeStateInGrid(IDownloadItem item)
        {
            this.ChangeStateInGrid(item, item.State);
        }

        /// <summary>
        /// Finds the item's row and writes into the state column the text that
        /// GetGridValuesForState derives from the item. When the item has no row on the current
        /// page, nothing changes.
        /// </summary>
        private void ChangeStateInGrid(IDownloadItem item,
          DOWNLOAD_ITEM_STATE state)
        {
            DataRowView dataRowView = FindDataRowViewForItem(item);

            if (dataRowView == null)
            {
                return;
            }

            string sState = "";
            int iStateIndex = 0;
            UpdateControl.GetGridValuesForState(item, ref sState, ref iStateIndex);

            dataRowView[_colState.ColumnName] = sState;
        }

        /// <summary>
        /// Translates item.State into the German status text shown in the grid, plus an image
        /// index: 0 for available, marked, downloading and both error states; 1 for downloaded and
        /// installing; 2 for installed. States not listed leave an empty text and index 0.
        /// </summary>
        private static void GetGridValuesForState(IDownloadItem item, ref string entry, ref int index)
        {
            entry = "";
            index = 0;

            switch (item.State)
            {
                case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE: entry = "Verfügbar"; break;
                case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD: entry = "Zum Herunterladen markiert"; break;
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING: entry = "In Arbeit..."; break;
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED: index = 1; entry = "Heruntergeladen"; break;
                case DOWNLOAD_ITEM_STATE.STATE_INSTALLING: index = 1; entry = "Installiere, warten auf Setup..."; break;
                case DOWNLOAD_ITEM_STATE.STATE_INSTALLED: index = 2; entry = "Installiert"; break;
                case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR: entry = "Fehler"; break;
                default: break;
            }
        }

        /// <summary>
        /// The grid raises this for every row it formats. Only record rows carry a DataRowView with
        /// an item, so group and header rows are skipped before the cast below.
        /// </summary>
        private void updates_FormattingRow(object sender, RowLoadEventArgs e)
        {
            if (e.Row.RowType != RowType.Record)
            {
                return;
            }

            GridEXRow row = e.Row;
            DataRowView dataRowView;
            object dataRow = row.DataRow;
            dataRowView = (DataRowView)dataRow;
            GridEXCell nameCell = row.Cells["updateName"];
            GridEXCell stateCell = row.Cells["state"];

            IDownloadItem item = this.GetDownloadItem(row);
            
            // Call may fail because the row is already removed
            if (item == null) {
                return;
            }

            // Maps the item's signature check to an image in the state image list: 1 for a valid
            // signature, 2 for either a signature or a hash failure, and no image when the item
            // was not checked.
            eSignatureCheckResult scResult = item.SignatureCheckResult;
            int scImageIndex = -1;

            switch (scResult)
            {
                case eSignatureCheckResult.NotChecked: 
                    break;
                case eSignatureCheckResult.SignatureFail: 
                case eSignatureCheckResult.HashFail: 
                    scImageIndex = 2;
                    break;
                case eSignatureCheckResult.Valid: 
                    scImageIndex = 1; 
                    break;
            }
            
            if (scImageIndex == -1)
            {
                row.Cells["signatureCheck"].Image = null;
            }
            else
            {
                row.Cells["signatureCheck"].ImageIndex = scImageIndex;
            }

            // Only downloaded items (an install hint) and failed downloads (the item's ErrorText)
            // get a tooltip. All other states assign an empty string, which clears a tooltip left
            // over from an earlier formatting of the same row.
            string errorText = "";
            if (item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED)
            {
                errorText = "Der Download ist beendet. Bitte installieren Sie diesen Eintrag.";
            }
            else if (item.State == DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR)
            {
                errorText = item.ErrorText;
            }

            if (nameCell != null)
            {
                nameCell.ToolTipText = errorText;
            }

            if (stateCell != null)
            {
                stateCell.ToolTipText = errorText;
            }

            row.Cells["size"].ToolTipText = errorText;
            row.Cells["colInfoFile"].ToolTipText = errorText;
            row.Cells["state"].ToolTipText = errorText;
        }

        /// <summary>
        /// Walks from the grid row to its DataRowView, then to the DataRow, and casts the stored
        /// object in the download item column.
        /// </summary>
        private IDownloadItem GetDownloadItem(GridEXRow gridRow)
        {
            object dataRow = gridRow.DataRow;
            DataRowView dataRowView = (DataRowView)dataRow;
            DataRow row = dataRowView.Row;
            IDownloadItem downloadItem = (IDownloadItem)row[_colDownloadItem];
            return downloadItem;
        }


        /// <summary>
        /// Returns a list of selected download items in the grid. 
        /// </summary>
        /// <returns>A list of selected download items</returns>
        private List<IDownloadItem> GetSelectedItems(bool isContext)
        {
            // When isContext is true, the rows highlighted in the grid (SelectedItems, as the
            // context menu sees them) are used. When it is false, the rows whose checkbox is
            // ticked are used, which FillGrid pre-ticks on the download and install pages.
            List<IDownloadItem> selectedItems;

            if (isContext)
            {
                selectedItems = new List<IDownloadItem>(_updates.SelectedItems.Count);

                for (int i = 0; i < _updates.SelectedItems.Count; i++)
                {
                    GridEXSelectedItem gridItem = _updates.SelectedItems[i];
                    GridEXRow gridRow = gridItem.GetRow();
                    DataRowView dataRowView = (DataRowView)gridRow.DataRow;

                    IDownloadItem item = GetDownloadItem(dataRowView);

                    if (item != null)
                    {
                        selectedItems.Add(item);
                    }
                }
            }
            else
            {
                selectedItems = new List<IDownloadItem>(4);
               
                foreach (GridEXRow row in _updates.GetRows())
                {
                    if (row.IsChecked)
                    {
                        selectedItems.Add(GetDownloadItem(row));
                    }
                }
            }

            return selectedItems;
        }


        /// <summary>
        /// Returns the number of item currently selected in the DownloadItem checklist view.
        /// </summary>
        /// <returns></returns>
        public int GetSelectedItemCount(bool isContext)
        {
            // Uses the same two selection modes as GetSelectedItems, but only counts rows and does
            // not look up items.
            int selectedItemCount;

            if (isContext)
            {
                selectedItemCount = _updates.SelectedItems.Count;
            }
            else
            {
                selectedItemCount = 0;
                foreach (GridEXRow row in _updates.GetRows())
                {
                    if (row.IsChecked)
                    {
                        selectedItemCount++;
                    }
                }
            }

            return selectedItemCount;
        }

        /// <summary>
        /// Lädt die selektierten Einträge herunter.
        /// </summary>
        public void DownloadSelectedItems()
        {
            // Uses the checked rows, not the highlighted ones.
            this.DownloadList(this.GetSelectedItems(false));
        }

        /// <summary>
        /// Parents the message to the form hosting this control so it shows in front of that form.
        /// </summary>
        private void InfoMessage(string message)
        {
            Tallatix.InternetUpdate.BL.ErrorHandling.Error.InfoMessage(
                this.ParentForm, message);
        }

        private void DownloadList(ICollection<IDownloadItem> selectedItems)
        {
            // A null collection returns silently. An empty one tells the user to pick an entry.
            if (selectedItems == null) {
                return;
            }

            if (0 == selectedItems.Count)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus, um diesen aus dem Internet herunter zu laden.");
                return;
            }

            // No download starts while an installation runs, so the manager is never asked to
            // download and install at the same time.
            if (_downloadManager.InstallationManager.IsInstallationInProgress())
            {
                InfoMessage("Es wird eine Aktualisierung installiert.\nBitte warten Sie bis diese Installation beendet ist und wiederholen Sie diese Aktion erneut.");
                return;
            }

            // The confirmation dialog appears only when neither product update mode nor automatic
            // download is configured. Only a result other than OK cancels the download. An
            // exception while showing the dialog is swallowed, and the download goes on as if it
            // had been confirmed.
            if (!ConfigManager.Instance.ProductUpdateMode && !ConfigManager.Instance.IsAutoDownload)
            {
                string message = string.Format(
                    "Sie haben insgesamt {0} Dateien für den Download ausgewählt. Sobald die Dateien lokal auf Ihrem Rechner zur Verfügung stehen, können sie installiert werden.", 
                    selectedItems.Count);

                try
                {
                    using( ConfirmDownloadForm form = new ConfirmDownloadForm( message )) {
                        // Allow for host-specific positioning
                        if ( form.ShowDialog( this.ParentForm ) != DialogResult.OK) {
                            return;
                        }
                    }
                }
                catch (System.Exception)
                { }
            }

            try
            {
                // A false result means the server reported it is full. Any exception from the
                // check is taken as "no internet connection", and the user gets a plain MessageBox
                // in brandless mode or MessageFormNoInternet otherwise.
                if( !INetStateChecker.CheckServerCapacity2( new ContextMode(this) ) )
                {
                    INetStateChecker.ShowMessageServerFull();
                    return;
                }
            }
            catch (System.Exception)
            {
                if (ConfigManager.Instance.BrandLess)
                {
                    MessageBox.Show("Es kann keine Internetverbindung hergestellt werden. \nÜberprüfen Sie bitte Ihre Verbindungseinstellungen.", "Verbindung", MessageBoxButtons.OK);
                }
                else
                {
                    using( Form form  = new MessageFormNoInternet() ) {
                        form.ShowDialog( this.ParentForm );
                    }
                }

                return;
            }

            List<IDownloadItem> itemsToDownload = new List<IDownloadItem>();

            // Sorts each selected item by state. Items that are available must pass the online
            // registration check. Items that are already downloaded are added only after the user
            // confirms a second download. Items that are downloading or installed only produce a
            // message. Items that are marked or had a download error are added at once.
            foreach (IDownloadItem current in selectedItems)
            {
                string name = current.Name;

                switch (current.State)
                {
                    case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                        // A new checker is created for each available item, so CanProceed is asked
                        // once per item in the loop.
                        OnlineRegistrationChecker oc = new OnlineRegistrationChecker();
                        if (oc.CanProceed(current))
                        {
                            itemsToDownload.Add(current);
                        }
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                        DialogResult result = MessageBox.Show(
                            string.Format("Der Eintrag {0} wurde bereits herunter geladen.\nWollen Sie ihn nochmal laden?", name), 
                            "Frage", MessageBoxButtons.YesNo);

                        if (result == DialogResult.Yes)
                        {
                            itemsToDownload.Add(current);
                        }
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        this.InfoMessage(string.Format("Der Eintrag {0} wird bereits herunter geladen.", name));
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                        this.InfoMessage(string.Format("Der Eintrag {0} ist bereits installiert.", name));
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                        itemsToDownload.Add(current);
                        break;
                    default:
                        this.InfoMessage(string.Format("Der Eintrag {0} hat den Status {1} und kann nicht geladen werden.", name, current.State));
                        break;
                }
            }

            // Called even when no item passed the filter. The view switches to downloading only
            // when the manager reports that a download started.
            this.DownloadItems( itemsToDownload );
        }

        private void buttonDownload_Click(object sender, System.EventArgs e)
        {
            this.DownloadSelectedItems();
        }

        private void menuItemDownload_Click(object sender, System.EventArgs e)
        {
            this.DownloadList(this.GetSelectedItems(true));
        }

        private void DownloadItems(ICollection<IDownloadItem> itemsToDownload)
        {
            // The ContextMode wrapping this control is passed so the manager can tie its work to
            // this control as its UI context.
            bool isStarted = _downloadManager.Download(itemsToDownload,
              new ContextMode(this));

            if (isStarted)
            {
                SetViewState(UpdateViewState.DownloadingUpdates);
            }
        }

        /// <summary>
        /// Same lookup as the GridEXRow overload, but reads the column by name from a DataRowView.
        /// </summary>
        private IDownloadItem GetDownloadItem(DataRowView drv)
        {
            return (IDownloadItem)drv[_colDownloadItem.ColumnName];
        }


        /// <summary>
        /// Resets each highlighted item to a target state chosen from its current state. Marked and
        /// downloading items are removed from the download list and return to available. An
        /// installing item has its installation aborted and goes back to downloaded. An installed
        /// item goes back to downloaded. Any other state becomes available.
        /// </summary>
        private void menuItemReset_Click(object sender, System.EventArgs e)
        {
            if (this.GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            List<IDownloadItem> selectedItems = this.GetSelectedItems(true);

            foreach(IDownloadItem item in selectedItems)
            {
                DOWNLOAD_ITEM_STATE state = DOWNLOAD_ITEM_STATE.STATE_AVAILABLE;

                switch (item.State)
                {
                    default:
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                        _downloadManager.RemoveFromDownloadList(item);
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                        _downloadManager.RemoveFromDownloadList(item);
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                        _downloadManager.InstallationManager.AbortInstallation();
                        state = DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED;
                        break;
                    case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                        state = DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED;
                        break;
                }

                // Progress 0 and 100 both suppress the progress bar in gridEX1_DrawGridArea, but
                // setting them replaces any stale percentage in _percentages.
                if (state == DOWNLOAD_ITEM_STATE.STATE_AVAILABLE)
                {
                    SetItemProgress(item, 0);
                }
                else if (state == DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED)
                {
                    SetItemProgress(item, 100);
                }

                // ChangeStateInGrid reads item.State, so it runs after the manager has been given
                // the new state.
                _downloadManager.SetState (item, state);
                ChangeStateInGrid(item);
            }

            // The reload that follows matters when the new state maps to another page. For
            // example, an item reset from installed to downloaded leaves the report page and
            // belongs on the install page, so its row has to disappear from the current list.
            this.SetViewState(UpdateViewState.UpdatesAvailable);
            
            // Note: Unnecessary unless rows have been added/removed from the view              
            ReloadDataInGrid();
            RefreshGrid();
        }

        /// <summary>
        /// Diagnostic view of only the first highlighted item. It combines the item's own
        /// properties with values read from its LDC file in INI format.
        /// </summary>
        private void menuItemEntryState_Click(object sender, System.EventArgs e)
        {
            if (this.GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            List<IDownloadItem> selectedItems = this.GetSelectedItems(true);
            if (selectedItems.Count > 0)
            {
                IDownloadItem item = selectedItems[0];
                // GetPrivateProfileInt returns the default -1 when the section, the key or the
                // file is missing, so -1 in the output means "not present".
                int update = IniFile.GetPrivateProfileInt(item.Section, "update", -1, item.LDCFilename);
                int download = IniFile.GetPrivateProfileInt(item.Section, "download", -1, item.LDCFilename);
                int beendet = IniFile.GetPrivateProfileInt("Header", "Beendet", -1, item.LDCFilename);
                int messageLog = IniFile.GetPrivateProfileInt("Header", "MessageLog", -1, item.LDCFilename);

                // The placeholder numbers do not follow the argument order in the text: {0} is the
                // state name, {1} the download value, {2} the update value, {3} and {4} the Header
                // values, {5} the LDC file name, {6} the Url, {7} the Section and {8} the
                // DownloadPath.
                string details = string.Format("Allgemeine Infos:\n\tLDC-Datei: {5}\nInfos zum Eintrag\n\tSection: {7}\n\tStatus: {0}\n\tdownload: {1}\n\tupdate: {2}\n\tUrl: {6}\n\tDownloadPath: {8}\nInfos aus LDC\n\tBeendet = {3}\n\tMessageLog = {4}",
                  System.Enum.GetName(typeof(DOWNLOAD_ITEM_STATE), item.State),
                  download, update, beendet, messageLog, item.LDCFilename, item.Url, item.Section, item.DownloadPath);

                string extended = string.Format ("Zielpfad: {0}", item.DestinationPath);

                this.InfoMessage( details + Environment.NewLine + extended );
            }
        }

        /// <summary>
        /// Forces every highlighted item to the downloaded state without checking any file. It sits
        /// among the extended actions that contextMenuList_Popup shows only when logging is
        /// enabled.
        /// </summary>
        private void menuItemSetStateDownloaded_Click(object sender, System.EventArgs e)
        {
            if (this.GetSelectedItemCount(true) == 0)
            {
                InfoMessage("Bitte wählen Sie einen Eintrag aus der Liste aus.");
                return;
            }

            List<IDownloadItem> selectedItems = this.GetSelectedItems(true);

            foreach (IDownloadItem item in selectedItems) {
                _downloadManager.SetState (item, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                ChangeStateInGrid(item);
            }

            SetViewState(UpdateViewState.UpdatesAvailable);
            RefreshGrid();
        }

        /// <summary>
        /// Stores the percentage and repaints only when it differs from the stored value. For
        /// example, two reports of 40 in a row invalidate the grid once. Exceptions are swallowed;
        /// a null item, for instance, makes the Hashtable indexer throw, and that exception is
        /// dropped here.
        /// </summary>
        private void SetItemProgress(IDownloadItem item, int percent) 
        {
             try
             {
                 if (_percentages[item] != null && (int)this._percentages[item] == percent)
                 {
                     return;
                 }
 
                 _percentages[item] = percent;
                 this._updates.Invalidate();
             }
             catch (System.Exception)
             { }
        }

        /// <summary>
        /// Custom painting for the "state" column only. It draws a hatched bar whose width is
        /// proportional to the item's stored percentage, with the number to its right. All other
        /// columns keep the grid's default drawing.
        /// </summary>
        private void gridEX1_DrawGridArea(object sender, Janus.Windows.GridEX.DrawGridAreaEventArgs e)
        {
            try
            {
                if ("state" == e.Column.Key)
                {
                    // The background is filled first. On the early returns below, e.Handled stays
                    // false, so the grid still draws the cell's normal status text over this
                    // background.
                    e.Graphics.FillRectangle(e.BackBrush, e.Bounds);

                    IDownloadItem item = GetDownloadItem(e.Row);
                    
                    if (item == null) {
                        return;
                    }

                    // DBNull is the state cell's value before any state text was written to the
                    // row.
                    if (e.Row.Cells[e.Column].Value != System.DBNull.Value)
                    {
                        int percent;
                        if (this._percentages[item] != null)
                        {
                            percent = (int)this._percentages[item];
                        }
                        else
                        {
                            // Item not yet enqueued / installation not yet started
                            return;
                        }

                        // Items at 0 or 100 show only their status text. That covers downloads
                        // that have not started, finished downloads, and items reset by
                        // menuItemReset_Click.
                        if (percent == 0 || percent == 100) {
                            return;
                        }

                        // Example: a cell 120 pixels wide shrinks to 116 after inflating by -2 on
                        // each side. Since 116 > 50, 50 pixels are kept for the text, leaving 66.
                        // At 40 percent the bar becomes 66 * 40 / 100 = 26 pixels, and "40%" is
                        // drawn from pixel 27 of the bar area on.
                        Rectangle progressRect = Rectangle.Inflate(e.Bounds, -2, -3);
                        int maxTextSize = 50;

                        if (progressRect.Width > maxTextSize)
                        {
                            progressRect.Width -= maxTextSize;
                        }
                        else
                        {
                            // Cells of 50 pixels or less get the full width for the bar and no
                            // percentage text.
                            maxTextSize = 0;
                        }

                        // Multiplying before dividing keeps integer division from truncating small
                        // widths to zero too early.
                        progressRect.Width = progressRect.Width * percent / 100;
                        
                        // The brushes are created for each painted cell and disposed below after
                        // drawing.
                        Brush progressBarBrush = new HatchBrush(HatchStyle.DarkVertical, Color.Blue, Color.White);
                        Brush textBrush = new SolidBrush(Color.Blue);

                        e.Graphics.FillRectangle(progressBarBrush, progressRect);
                         
                        if (maxTextSize != 0)
                        {
                            e.Graphics.DrawString(percent.ToString() + "%", this.Font, 
                                textBrush, 
                                new RectangleF(
                                    progressRect.Right + 1, 
                                    progressRect.Top, 
                                    maxTextSize, progressRect.Height));
                        }

                        progressBarBrush.Dispose();
                        textBrush.Dispose();

                        // Marking the event handled stops the grid from drawing the state text
                        // over the bar.
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Error.ErrorException("Fehler beim Zeichnen des Fortschrittsbalkens: ", ex, false);
            }
        }

        /// <summary>
        /// Runs on the UI thread for each progress notification. It switches the view to
        /// downloading, converts the byte counts into a percentage and refreshes the row's status
        /// text.
        /// </summary>
        private void UpdateProgressBar(DownloadModifiedEventArgs e)
        {
            try
            {
                this.SetViewState(UpdateViewState.DownloadingUpdates);

                int percent = 0;

                if (e._bytesTotal != 0)
                {
                    // Multiplying by the long literal first keeps the product in long arithmetic
                    // before the division. For example, 3,000,000 of 12,000,000 bytes gives
                    // 300,000,000 / 12,000,000 = 25. A total of 0 keeps the percentage at 0, which
                    // draws no bar.
                    percent = (int)(100L * e._bytesTransferred / e._bytesTotal);
                }

                this.SetItemProgress(e.DownloadItem, percent);
                IDownloadItem item = e.DownloadItem;
                if (item == null)
                {
                    return;
                }

                this.ChangeStateInGrid(item);

                logger.Info("Updating UI with 'in Arbeit...' for job " + e.DownloadItem.Name);
                logger.Info("STATE von " + item.Name + " steht auf: " + item.State.ToString());
            }
            catch (Exception downloadProgressError)
            {
                Error.ErrorException("Es ist ein Fehler beim Bearbeiten des Download-Fortschritts aufgetreten:",
                  downloadProgressError, false);
            }
        }

        /// <summary>
        /// A finished download puts the view back to UpdatesAvailable and stores 100 percent, which
        /// removes the bar. The row then shows the status text for the item's new state.
        /// </summary>
        private void DownloadCompleteActions(DownloadCompleteEventArgs e)
        {
            this.SetViewState(UpdateViewState.UpdatesAvailable);

            IDownloadItem item = e.DownloadItem;
            
            if (item == null) {
                return;
            }
            
            this.SetItemProgress(item, 100);

            this.ChangeStateInGrid(item);

            // Sometimes the grid still shows the old state
            this.RefreshGrid();
        }

        /// <summary>
        /// Zustandsmeldung nach Beenden des Downloads
        /// </summary>
        /// <param name="e"></param>
        private void DownloadErrorActions(DownloadErrorEventArgs e)
        {
            try
            {
                // Progress goes back to 0 so no bar is left behind for the failed item. An
                // exception here is shown as an info message and does not stop the view reset
                // after the try block.
                IDownloadItem item = e.DownloadItem;
                if (item == null)
                {
                    return;
                }

                this.SetItemProgress(item, 0);
                this.ChangeStateInGrid(e.DownloadItem, DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR);

                this.RefreshGrid();
            }
            catch (System.Exception exception)
            {
                InfoMessage("Es trat ein Fehler bei DownloadErrorActions.\n" + exception.Message);
            }

            // Runs after the try/catch, so the view leaves the downloading state even when the
            // grid update failed.
            this.SetViewState(UpdateViewState.UpdatesAvailable);
        }

        /// <summary>
        /// Object is not disposed. 
        /// </summary>
        private bool IsInvokeValid
        {
            // Tests only for disposal. A missing window handle is caught by the callers, which
            // wrap Invoke and BeginInvoke in a try/catch.
            get { return !this.IsDisposed; }
        }

        /// <summary>
        /// Progress notifications arrive often, so BeginInvoke queues the update and returns, and
        /// the download thread never waits for the UI. On the UI thread the update runs directly.
        /// </summary>
        private void DownloadModified(object sender, DownloadModifiedEventArgs e)
        {
            if (!IsInvokeValid) {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    this.BeginInvoke(new DownloadModifiedNotifyDelegate(UpdateProgressBar), new object[] { e });
                }
                catch (System.Exception)
		        {}
            }
            else
            {
                UpdateProgressBar(e);
            }
        }

        private void DownloadCompleted(object sender, DownloadCompleteEventArgs e)
        {

           if (!IsInvokeValid) {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    // Invoke blocks the raising thread until DownloadCompleteActions has run, so
                    // the grid reflects the completion before the manager continues.
                    this.Invoke(new DownloadCompleteNotifyDelegate(DownloadCompleteActions), new object[] { e });
                }
                catch (System.Exception)
		        {}
            }
            else
            {
                DownloadCompleteActions(e);
            }
        }

        private void DownloadError(object sender, DownloadErrorEventArgs e)
        {
           if (!IsInvokeValid) {
                return;
            }

           if (this.InvokeRequired)
            {
                try
                {
                    // Synchronous like the completion path, so the error row is updated before the
                    // raising thread goes on.
                    this.Invoke(new DownloadErrorNotifyDelegate(DownloadErrorActions), new object[] { e });
                }
                catch (System.Exception)
		        {}
            }
            else
            {
                DownloadErrorActions(e);
            }
        }

        private void buttonInstall_Click(object sender, System.EventArgs e)
        {
            // Uses the checked rows, not the highlighted ones.
            this.InstallList(this.GetSelectedItems(false));
        }

        /// <summary>
        /// Circumvents the availability of selcted items in the choice view.
        /// </summary>
        public void InstallSelectedItems()
        {
            // Uses the checked rows, the same selection mode as buttonInstall_Click.
            this.InstallList(this.GetSelectedItems(false));
        }

        /// <summary>
        /// The nested enum is private and used only in SetViewState's switch and its callers, so
        /// only the member names matter, not the numbers.
        /// </summary>
        enum UpdateViewState
        {
            Initial = 0,
            UpdatesAvailable = 1,
            DownloadingUpdates = 3,
            InstallingUpdates = 5,
        }

        /// <summary>
        /// Validates the selection and passes the installable items to the installation manager.
        /// The whole call holds the monitor on _downloadManager.ManualOrAutomatic, so it cannot
        /// overlap with work that locks the same object, such as the update scan the message refers
        /// to.
        /// </summary>
        private void InstallList(ICollection<IDownloadItem> selectedItems)
        {
            // TryEnter waits at most ShortTimeout. When it fails, the method returns before the
            // try block, so the finally never calls Monitor.Exit on a monitor it does not hold.
            if (!Monitor.TryEnter(_downloadManager.ManualOrAutomatic, ConfigManager.Instance.ShortTimeout))
            {
                Bib.ErrorHandling.Error.InfoMessage(
                    this.ParentForm,
                    "Es wird gerade nach Aktualisierungen gesucht.\nBitte warten Sie bis diese Aktion beendet ist.");
                return;
            }

            try
            {
                if (_downloadManager.IsDownloading)
                {
                    InfoMessage("Es wird gerade eine Aktualisierung heruntergeladen.\nBitte warten Sie bis diese Aktion beendet ist.");
                    return;
                }

                if (_downloadManager.InstallationManager.IsInstallationInProgress())
                {
                    InfoMessage("Es wird bereits eine Aktualisierung installiert.\nBitte warten Sie bis diese Installation beendet ist.");
                    return;
                }

                if (selectedItems.Count == 0)
                {
                    return;
                }

                // The confirmation appears only when neither product update mode nor automatic
                // install is configured. Any result other than OK returns, and the finally still
                // releases the monitor.
                if (!ConfigManager.Instance.ProductUpdateMode && !ConfigManager.Instance.IsAutoInstall)
                {
                    string message = string.Format(
                        "Sie haben insgesamt {0} Dateien für die Installation ausgewählt.",
                        selectedItems.Count);

                    ConfirmInstallationForm form = new ConfirmInstallationForm(message);
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        return;
                    }
                }

                List<IDownloadItem> itemsToInstall = new List<IDownloadItem>();

                // Any item whose state cannot be installed, or that fails a signature,
                // running-program or file check, ends the whole call with a return. In that case
                // nothing from the selection is installed. An exception in a single item is only
                // reported, and the loop goes on with the next item.
                foreach (IDownloadItem curr in selectedItems)
                {
                    try
                    {
                        switch (curr.State)
                        {
                            case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                            case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                                InfoMessage("Der Eintrag muss zuerst heruntergeladen werden, bevor er installiert werden kann.");
                                return;
                            default:
                                InfoMessage(string.Format(
                                    "Der Eintrag hat den Status {0} und kann nicht installiert werden.",
                                    curr.State));
                                return;
                            case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                                InfoMessage("Der Eintrag wird bereits installiert.");
                                return;
                            case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                                InfoMessage("Der Eintrag wurde bereits installiert.");
                                return;
                            case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                            // Only downloaded items and items whose earlier installation failed
                            // can be installed, and only when neither the hash check nor the
                            // signature check failed.
                            case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:

                                // Prüfsumme ist falsch
                                if (curr.SignatureCheckResult == eSignatureCheckResult.HashFail)
                                {
                                    string message = string.Format(
                                        "Die Prüfsumme des Eintrags '{0}' ist fehlerhaft. Bitte laden Sie diesen Eintrag erneut herunter.",
                                        curr.Name);

                                    Error.ShowError(this, message);

                                    return;
                                }

                                //Signatur ist falsch
        						if (curr.SignatureCheckResult == eSignatureCheckResult.SignatureFail)
        						{
                                    string message = string.Format(
                                        "Die Digitale Signatur des Eintrags '{0}' ist fehlerhaft. Bitte laden Sie diesen Eintrag erneut herunter.",
                                        curr.Name);

                                    Error.ShowError(this, message);

                                    return;
        						}

                                string appNames;
                                // Asks again after each close attempt, because closing may fail or
                                // other listed programs may still run. The loop ends only when no
                                // program from CloseApp is running or when the user cancels, which
                                // returns from the whole method.
                                while (_downloadManager.InstallationManager.IsProgramRunning(curr.CloseApp, out appNames))
                                {
                                    string msg = string.Format(
                                        "Die folgenden Anwendungen müssen geschlossen werden. Möchten Sie diese nun vom Tallatix Info Service schließen lassen?\r\n'{0}'",
                                        appNames);

                                    if( MessageBox.Show( this, msg, ConfigManager.Instance.LISA, MessageBoxButtons.OKCancel ) == DialogResult.OK ) {
    				    				InternetUpdateAssistent.CloseApps(curr.CloseApp, this.Handle);
    			                    } else {
    				                    return;
                                    }
				                }

                                string updateFilename = _downloadManager.GetUpdateFilename(curr.UniqID);
                                // Assume file existence check AFTER programs have been closed,
                                // because they might create the download
                                if (!File.Exists(updateFilename))
                                {
                                    string filenameNotFoundMessage = string.Format(
                                        "Die Installation kann nicht ausgeführt werden, weil das heruntergeladene Programmpaket nicht gefunden werden kann. Bitte laden Sie die Datei erneut herunter. Die Datei '{0}' kann nicht gefunden werden.",
                                        updateFilename);

                                    Bib.ErrorHandling.Error.InfoMessage(filenameNotFoundMessage);
                                    return;
                                }

                                // continue skips the rest of the loop body, so the item is kept
                                // and the next one is checked.
                                itemsToInstall.Add(curr);
                                continue;
                        }
                    }
                    catch (System.Exception e)
                    {
                        MessageBox.Show("Es trat ein Fehler beim Installieren von <" + curr.Name + "> auf.\n" + e.Message + "\n");
                    }
                }

                // Installs only the items that passed all checks, after the loop has gone through
                // the whole selection.
                _downloadManager.InstallationManager.InstallDownloads(itemsToInstall, true);
            }
            finally
            {
                // Runs on every return inside the try block, including the user cancelling and
                // validation failures, so the monitor is always released once it has been taken.
                Monitor.Exit(_downloadManager.ManualOrAutomatic);
            }
        }

        /// <summary>
        /// Marshalled with a blocking Invoke, so the grid shows the result before the installation
        /// manager goes on.
        /// </summary>
        private void InstallationFinished(object sender, InstallationFinishedEventArgs e)
        {
            if (!IsInvokeValid) {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new InstallationFinishedNotifyDelegate(UpdateInstallationFinished), new object[] { e });
                }
                catch (System.Exception)
                { }
            }
            else
            {
                UpdateInstallationFinished(e);
            }
        }

        /// <summary>
        /// On success the row is rewritten for the installed state. On failure it is rewritten for
        /// downloaded so the item can be installed again, and the error text plus its detail is
        /// shown unless the user cancelled. The view returns to UpdatesAvailable either way, and
        /// exceptions are swallowed.
        /// </summary>
        private void UpdateInstallationFinished(InstallationFinishedEventArgs e)
        {
            if (!IsInvokeValid) {
                return;
            }

            try
            {
                IDownloadItem item = e.Item;
                if (item == null)
                {
                    return;
                }

                if (e.Succeeded)
                {
                    this.ChangeStateInGrid(item, DOWNLOAD_ITEM_STATE.STATE_INSTALLED);
                    this.RefreshGrid();
                }
                else
                {
                    this.ChangeStateInGrid(item, DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
                    this.RefreshGrid();
                    if (!e.Canceled)
                    {
                        Error.ShowError(this, e.ErrorMessage + "\r\n" + e.ErrorMessageDetail);
                    }
                }

                this.SetViewState(UpdateViewState.UpdatesAvailable);
            }
            catch (System.Exception)
            { }
        }

        /// <summary>
        /// BeginInvoke queues the grid update without blocking the installer. The marshalled call
        /// passes this control as the sender, while the direct call passes the original sender on.
        /// </summary>
        private void InstallationManager_InstallationStarted(object sender, InstallationStartedEventArgs e)
        {
            if (!IsInvokeValid) {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    this.BeginInvoke(new InstallationStartedHandler(this._InstallationManager_InstallationStarted), new object[] { this, e });
                }
                catch (System.Exception)
                { }
            }
            else
            {
                this._InstallationManager_InstallationStarted(sender, e);
            }
        }

        /// <summary>
        /// Marks the item's row as installing and switches the view, which hides the description
        /// panel while the installer runs.
        /// </summary>
        private void _InstallationManager_InstallationStarted(object sender, InstallationStartedEventArgs e) 
        {
            this.ChangeStateInGrid(e.Item, DOWNLOAD_ITEM_STATE.STATE_INSTALLING);
            this.RefreshGrid();
            this.SetViewState(UpdateViewState.InstallingUpdates);
        }

        private void menuItemInstallieren_Click(object sender, System.EventArgs e)
        {
            this.InstallList(this.GetSelectedItems(true));
        }

        /// <summary>
        /// Returns the first page, in Enum.GetValues order (sorted by the underlying values), for
        /// which the manager reports at least one item in any of that page's states. With no
        /// manager, no items, or a non-critical exception it falls back to Download; critical
        /// exceptions are rethrown after being logged.
        /// </summary>
        public UpdatePage GetPreferredPage() {
            try
            {
                if (_downloadManager != null)
                {
                    var values = Enum.GetValues(typeof(UpdatePage));
                    foreach (UpdatePage page in values)
                    {
                        if (_downloadManager.GetDownloadItemCount (MapPageToStates (page)) != 0)
                        {
                            return page;
                        }
                    }
                }
            }
            catch (Exception ex) 
            {
                logger.Warn("Could not find prefered page: " + ex.Message);
                
                if (Error.IsCriticalException(ex)) {
                    throw;
                }
            }

            return UpdatePage.Download;
        }

        /// <summary>
        /// Combines states with a bitwise OR into one mask per page, so GetDownloadItemCount can
        /// count items in any of those states. An unknown page maps to None.
        /// </summary>
        private static DOWNLOAD_ITEM_STATE MapPageToStates(UpdatePage page)
        {
            switch (page) 
            {
                case UpdatePage.Download:
                    return DOWNLOAD_ITEM_STATE.STATE_AVAILABLE |
                        DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD |
                        DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING |
                        DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR;
                case UpdatePage.Install:
                    return DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED |
                        DOWNLOAD_ITEM_STATE.STATE_INSTALLING |
                        DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR;
                case UpdatePage.Report:
                    return DOWNLOAD_ITEM_STATE.STATE_INSTALLED;
                default:
                    return DOWNLOAD_ITEM_STATE.None;
            }
        }

        /// <summary>
        /// Inverse of MapPageToStates for a single state. Installed and every state not listed go
        /// to Report.
        /// </summary>
        private static UpdatePage MapStateToPage(DOWNLOAD_ITEM_STATE state)
        {
            switch (state) 
            {
                case DOWNLOAD_ITEM_STATE.STATE_AVAILABLE:
                case DOWNLOAD_ITEM_STATE.STATE_MARKED_FOR_DOWNLOAD:
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADING:
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOAD_ERROR:
                    return UpdatePage.Download;
                case DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED:
                case DOWNLOAD_ITEM_STATE.STATE_INSTALLING:
                case DOWNLOAD_ITEM_STATE.STATE_INSTALL_ERROR:
                    return UpdatePage.Install;
                case DOWNLOAD_ITEM_STATE.STATE_INSTALLED:
                default:
                    return UpdatePage.Report;
            }
        }

        /// <summary>
        /// Adds one row for each item whose state belongs to _activePage and then repaints. On the
        /// download and install pages every record row is ticked afterwards, so the non-context
        /// actions act on the whole list unless the user unticks rows.
        /// </summary>
        private void FillGrid( IEnumerable<IDownloadItem> downloadItems )
        {
            if (_downloadManager == null) {
                return;
            }

            foreach (IDownloadItem item in downloadItems)
            {
                // Both sides are compared as int because MapStateToPage returns an UpdatePage
                // while _activePage is compared by value.
                int state = (int)UpdateControl.MapStateToPage(item.State);
                if (state != (int)_activePage) {
                    continue;
                }

                // Build new table row with the current data entry
                DataRow currentRow = _dtUpdateList.NewRow();
                currentRow[this._colSubject] = item.Name;

                // Divides Size by 1024.0 and formats with one decimal in the current culture. For
                // example, a Size of 2560 gives 2.5 followed by " MB", with the culture's decimal
                // separator.
                string fileSize = string.Format("{0:0.0} MB", item.Size / 1024.0);
                currentRow[this._colSize] = fileSize;

                string currState = "";
                int stateIndex = 0;
                UpdateControl.GetGridValuesForState(item, ref currState, ref stateIndex);
                
                currentRow[this._colState] = currState;

                currentRow[this._colInfoFile] = item.InfoFile;
                currentRow[this._colDescription] = item.Description;

                // DateVer is turned into digits with the invariant culture. Only an 8-digit string
                // is parsed as yyyyMMdd and shown in the current culture's short date format; any
                // other length leaves the date cell empty.
                string strVer = item.DateVer.ToString(CultureInfo.InvariantCulture);
                // Nur prüfen wenn Rückgabewert ok 
                if (strVer.Length == 8)
                {
                    DateTime datVer = DateTime.ParseExact(strVer, "yyyyMMdd", CultureInfo.InvariantCulture);
                    datVer.ToString();
                    string excelVer = datVer.ToString("d");
                    currentRow[this._colDate] = excelVer;
                }
                // The item object itself is stored so the row can later be mapped back to it.
                currentRow[this._colDownloadItem] = item;

                // Only the install page gets a non-null signature value, an empty string; rows on
                // the other pages keep DBNull in that column.
                if (_activePage == UpdatePage.Install) {
                    currentRow[ _colSignatureCheck ] = "";
                }

                _dtUpdateList.Rows.Add(currentRow);
            }

            this.RefreshGrid();

            switch (_activePage)
            {
                case UpdatePage.Download:
                case UpdatePage.Install:
                    foreach (GridEXRow row in _updates.GetRows()) {
                        if (row.RowType == RowType.Record) {
                            row.IsChecked = true;
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        /// <summary>
        /// Rebuilds the list from the manager's full item collection. The table is cleared and then
        /// refilled for the active page, so rows added by an earlier page do not stay behind.
        /// </summary>
        private void ReloadDataInGrid()
        {
            if (_downloadManager == null) {
                return;
            }

            ICollection<IDownloadItem> items = _downloadManager.GetDownloadItems();
            // The view state depends on the total number of items across all pages, not on how
            // many rows the active page shows.
            this.SetViewState(items.Count > 0 ? UpdateViewState.UpdatesAvailable : UpdateViewState.Initial);
            
            _dtUpdateList.Clear();
            // The signature column is hidden on every reload, whatever the active page.
            _updates.RootTable.Columns["signatureCheck"].Visible = false;

            this.FillGrid(items);

            // The "selector" column is hidden when the list is empty or on the report page;
            // otherwise it is shown.
            if (_dtUpdateList.Rows.Count == 0) {
                _updates.RootTable.Columns["selector"].Visible = false;
            }
            else {
                _updates.RootTable.Columns["selector"].Visible = _activePage != UpdatePage.Report;
            }
        }

        /// <summary>
        /// The diagnostic items "Eigenschaften" and "Status 'Heruntergeladen' setzen" appear only
        /// when logging is enabled. On the download page the separator follows the same flag; on
        /// the other pages it keeps the visibility that _SetPage gave it.
        /// </summary>
        private void contextMenuList_Popup(object sender, System.EventArgs e)
        {
            bool enableExtendedActions = ConfigManager.Instance.LoggingEnabled;

            _menuItemEntryState.Visible = enableExtendedActions;
            _menuItemSetStateDownloaded.Visible = enableExtendedActions;

            if (UpdatePage.Download == _activePage)
            {
                _menuItemActionSeparator.Visible = enableExtendedActions;
            }
        }

        /// <summary>
        /// Opens the current row's info file through Process.Start, which hands the path or URL to
        /// the shell's associated application. An empty InfoFile does nothing. A non-critical
        /// failure is shown to the user, and a critical one is rethrown.
        /// </summary>
        private void updates_LinkClicked(object sender, Janus.Windows.GridEX.ColumnActionEventArgs e)
        {
            IDownloadItem item = GetDownloadItem(this._updates.GetRow());
            if (item != null)
            {
                string infoFile = item.InfoFile;
                if (infoFile.Length > 0)
                {
                    try
                    {
                        Process.Start(infoFile);
                    }
                    catch (System.Exception ex)
                    {
                        if (Tallatix.InternetUpdate.BL.ErrorHandling.Error.IsCriticalException(ex)) {
                            throw;
                        }
                    
                        InfoMessage("Die Anwendung für \"" + infoFile + "\" kann nicht gestartet werden: " + ex.Message);
                    }
                }

            }
        }

        /// <summary>
        /// Forwards with null arguments, which updates_LinkClicked does not read, so the link label
        /// opens the info file of the grid's current row.
        /// </summary>
        private void _linkInfoFile_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.updates_LinkClicked(null, null);
        }

        /// <summary>
        /// The label text is chosen at load time, when ConfigManager's BrandLess flag is read. The
        /// grid is then filled for the first time, provided Init has already run.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (ConfigManager.Instance.BrandLess)
            {		
                this._labelUpdateMessage.Text = "Für Ihre Produkte stehen Aktualisierungen zur Verfügung.";
            }
            else
            {
                this._labelUpdateMessage.Text = "Für Ihre Tallatix Produkte stehen Aktualisierungen zur Verfügung.";
            }

            this.ReloadDataInGrid();
        }

        /// <summary>
        /// Shows the selected page <c>page</c> and sets the visibility of the action buttons accordingly.
        /// </summary>
        /// <param name="page">0-download<br/>1-Install<br/>2-Report</param>
        public void SetPage(int page)
        {
            if (!IsInvokeValid) {
                return;
            }

            if (this.InvokeRequired)
            {
                try
                {
                    this.Invoke(new OneIntParameter(_SetPage), new object[] { page });
                }
                catch (System.Exception)
                { }
            }
            else
            {
                _SetPage(page);
            }
        }

        /// <summary>
        /// Only 0, 1 and 2 change _activePage and reload the grid, but the menu visibility below is
        /// updated for every value. For example, page 5 leaves the list as it was and hides the
        /// download item, the install item and the separator.
        /// </summary>
        private void _SetPage(int page)
        {
            if (page >= 0 && page <= 2)
            {
                _activePage = (UpdatePage)page;

                this.ReloadDataInGrid();
            }

            this._menuItemDownload.Visible = page == 0;
            this._menuItemInstallieren.Visible = page == 1;
            this._menuItemActionSeparator.Visible = page == 0 || page == 1;
        }
    }
}
