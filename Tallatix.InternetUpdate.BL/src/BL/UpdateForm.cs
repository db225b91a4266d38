/*
 * Hosts an UpdateControl next to a three-page navigation bar and moves between Download, Install
 * and Report pages. Page changes come from user clicks or from download and installation manager
 * events, which go through SelectItem so they run on the UI thread. Each selection recomputes the
 * visited marks from the download manager, sets the action button and subtitle, and hands the page
 * index to the control. Both manager fields come from ConfigManager.Instance in the constructor;
 * Init must follow once to attach the event handlers, and Dispose detaches them and clears the
 * fields.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tallatix.WizardFramework;
using Tallatix.InternetUpdate.BL.General;
using Tallatix.InternetUpdate.BL.Configuration;
using Tallatix.InternetUpdate.BL;
using Tallatix.InternetUpdate.BL.Properties;
using Hmg.InstallationService.Client;
using Hmg.InstallationService.Common;
using System.IO;

namespace Tallatix.InternetUpdate.BL
{
	/// <summary>
	/// Three-page window for Download, Install and Report. Navigation bar indices are cast straight
	/// to UpdatePage, so the order of the items added in the constructor must match those values.
	/// </summary>
	public class UpdateForm : System.Windows.Forms.Form 
	{
		private NavigationBar _navigationBar1;
		private System.Windows.Forms.Button _buttonCancel;
		private RoundedGroup2 _panelRoundGroup;
		private System.Windows.Forms.Label _labelTitle;
		private UpdateControl _updateControl;

		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		private readonly NavigationBarItem navItemDownload =       new NavigationBarItem("Herunterladen", null);
		private readonly NavigationBarItem navItemInstall  =       new NavigationBarItem("Installieren",  null);
		private readonly NavigationBarItem navItemState =      new NavigationBarItem("Status anzeigen", null);
		/// <summary>
		/// Cleared in Dispose; every handler that reads _downloadManager checks it for null first,
		/// so a late event after disposal does nothing.
		/// </summary>
		private IInstallationManager _installationManager;
		private System.Windows.Forms.Button _buttonAction;
		private System.Windows.Forms.Label _labelHeaderSubTitle;
		private System.Windows.Forms.Button _buttonHelp;
		private IDownloadManager _downloadManager;
        
		public UpdateForm()
		{
			InitializeComponent();
			// AllPaintingInWmPaint with OptimizedDoubleBuffer paints the form through an
			// off-screen buffer, which reduces flicker while pages change.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
			// Index 0 is Download, 1 is Install and 2 is Report. LastDownloadComplete and the
			// casts to UpdatePage rely on this order.
			_navigationBar1.Items.Add(navItemDownload);
			_navigationBar1.Items.Add(navItemInstall);
			_navigationBar1.Items.Add(navItemState);
			
			_downloadManager = ConfigManager .Instance .DownloadManager;
			_installationManager = ConfigManager.Instance.InstallationManager;
		}
        /// <summary>
        /// Call once, because each call adds another pair of event handlers. _installationManager
        /// is used before any null check, so it must already be set.
        /// </summary>
        public void Init() {
	        _installationManager.AfterLastInstallation += new AfterLastInstallationHandler(_installationManager_AfterLastInstallation);
			// Dispose unsubscribes through the _downloadManager field, so this lookup must return
			// the same instance the constructor stored.
			IDownloadManager dm = ConfigManager .Instance .DownloadManager;
			// Without a download manager, the installation handler stays attached but skips its
			// body, and no page is preselected.
			if (dm == null)
				return;
			
			dm.LastDownloadComplete += new LastDownloadCompleteHandler(_downloadManager_LastDownloadComplete);
			if (this._updateControl != null)
			{ 
				_updateControl.Init (dm);
				// The preferred page is cast to int, so it relies on the same index order as the
				// navigation bar.
				SelectItem((int)_updateControl.GetPreferredPage());
			}
		}
        
        protected override void OnLoad(System.EventArgs e) 
        {
            base.OnLoad(e);
            this.Text = AppConfigValues .InfoServiceName;
            FormUtil.DefaultOnLoad(this);
        }
		
		private void _downloadManager_LastDownloadComplete(object sender)
		{
			if (_downloadManager != null)
			{
				// For example, 3 items in STATE_DOWNLOADED give count 3 and newIndex 1, so Install
				// is shown; 0 items give Download.
				int count = _downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_DOWNLOADED);
				// When downloaded items are waiting, the form moves to Install (1); otherwise it
				// goes back to Download (0).
				int newIndex = count > 0 ? 1 : 0;
				SelectItem(newIndex);
			}
		}
		
		/// <summary>
		/// Manager events may arrive on worker threads, so the call is marshalled to the UI thread.
		/// Invoke failures, for example while the form is closing, are ignored.
		/// </summary>
		public void SelectItem(int page)
		{
			
			if (!this.IsDisposed)
			{
				if (this.InvokeRequired)
				{
					try
					{
						// Invoke waits until the UI thread has run _SelectItem; the page value is
						// captured by the anonymous delegate.
						this.Invoke((System.Windows.Forms.MethodInvoker) delegate { _SelectItem(page);} );
					}
					catch (System.Exception)
					{
						;//ignored
					}
					// Returning here keeps _SelectItem from running a second time on the calling
					// thread.
					return;
				}
				_SelectItem(page);
			}
		}
		
		private void _SelectItem(int page)
		{
			_navigationBar1.SelectItem(page);
		}
		
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Handlers are detached so that later manager events do not reach a disposed form.
				// Exceptions are swallowed so that components are still disposed.
				try
				{
					if (_downloadManager != null)
					{
						// A new delegate instance still removes the handler, because delegates
						// compare equal when target and method match.
						_downloadManager.LastDownloadComplete -= new LastDownloadCompleteHandler(_downloadManager_LastDownloadComplete);
						_downloadManager = null;
					}
					if (_installationManager != null)
					{
						_installationManager.AfterLastInstallation -= new AfterLastInstallationHandler(_installationManager_AfterLastInstallation);
						_installationManager = null;
					}
				}
				catch (System.Exception)
				{;}
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            this._navigationBar1 = new Tallatix.WizardFramework.NavigationBar();
            this._buttonCancel = new System.Windows.Forms.Button();
            this._buttonAction = new System.Windows.Forms.Button();
            this._buttonHelp = new System.Windows.Forms.Button();
            this._panelRoundGroup = new Tallatix.InternetUpdate.RoundedGroup2();
            this._labelHeaderSubTitle = new System.Windows.Forms.Label();
            this._labelTitle = new System.Windows.Forms.Label();
            this._updateControl = new Tallatix.InternetUpdate.BL.UpdateControl();
            this._panelRoundGroup.SuspendLayout();
            this.SuspendLayout();
            // 
            // _navigationBar1
            // 
            this._navigationBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this._navigationBar1.ControlPadding = new System.Windows.Forms.Padding(4);
            this._navigationBar1.ItemRoundingDiameterBottomLeft = 6;
            this._navigationBar1.ItemRoundingDiameterBottomRight = 6;
            this._navigationBar1.ItemRoundingDiameterTopLeft = 6;
            this._navigationBar1.ItemRoundingDiameterTopRight = 6;
            this._navigationBar1.Location = new System.Drawing.Point(2, 8);
            this._navigationBar1.Margin = new System.Windows.Forms.Padding(0);
            this._navigationBar1.Name = "_navigationBar1";
            this._navigationBar1.Size = new System.Drawing.Size(203, 411);
            this._navigationBar1.TabIndex = 0;
            this._navigationBar1.AfterSelect += new System.EventHandler<Tallatix.WizardFramework.NavigationBarSelectEventArgs>(this.navigationBar1_AfterSelect);
            // 
            // _buttonCancel
            // 
            this._buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._buttonCancel.Location = new System.Drawing.Point(768, 424);
            this._buttonCancel.Name = "_buttonCancel";
            this._buttonCancel.Size = new System.Drawing.Size(75, 23);
            this._buttonCancel.TabIndex = 3;
            this._buttonCancel.Text = "&Schließen";
            this._buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // _buttonAction
            // 
            this._buttonAction.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._buttonAction.Location = new System.Drawing.Point(640, 424);
            this._buttonAction.Name = "_buttonAction";
            this._buttonAction.Size = new System.Drawing.Size(104, 23);
            this._buttonAction.TabIndex = 6;
            this._buttonAction.Click += new System.EventHandler(this.buttonAction_Click);
            // 
            // _buttonHelp
            // 
            this._buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._buttonHelp.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._buttonHelp.BackColor = System.Drawing.Color.Transparent;
            this._buttonHelp.FlatAppearance.BorderColor = System.Drawing.SystemColors.Control;
            this._buttonHelp.FlatAppearance.BorderSize = 0;
            this._buttonHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(220)))), ((int)(((byte)(220)))), ((int)(((byte)(200)))));
            this._buttonHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._buttonHelp.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._buttonHelp.Image = global::Tallatix.InternetUpdate.BL.Properties.Resources.helpNew32;
            this._buttonHelp.Location = new System.Drawing.Point(9, 419);
            this._buttonHelp.Margin = new System.Windows.Forms.Padding(0);
            this._buttonHelp.Name = "_buttonHelp";
            this._buttonHelp.Size = new System.Drawing.Size(32, 30);
            this._buttonHelp.TabIndex = 7;
            this._buttonHelp.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this._buttonHelp.UseVisualStyleBackColor = true;
            this._buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // _panelRoundGroup
            // 
            this._panelRoundGroup.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._panelRoundGroup.BorderRadiusBottom = 12;
            this._panelRoundGroup.BorderRadiusTop = 12;
            this._panelRoundGroup.BorderWidth = 0;
            this._panelRoundGroup.Controls.Add(this._labelHeaderSubTitle);
            this._panelRoundGroup.Controls.Add(this._labelTitle);
            this._panelRoundGroup.Controls.Add(this._updateControl);
            this._panelRoundGroup.HeaderHeight = 64;
            this._panelRoundGroup.Location = new System.Drawing.Point(208, 8);
            this._panelRoundGroup.Name = "_panelRoundGroup";
            this._panelRoundGroup.Size = new System.Drawing.Size(640, 408);
            this._panelRoundGroup.TabIndex = 5;
            // 
            // _labelHeaderSubTitle
            // 
            this._labelHeaderSubTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._labelHeaderSubTitle.BackColor = System.Drawing.Color.Transparent;
            this._labelHeaderSubTitle.Location = new System.Drawing.Point(32, 48);
            this._labelHeaderSubTitle.Name = "_labelHeaderSubTitle";
            this._labelHeaderSubTitle.Size = new System.Drawing.Size(592, 16);
            this._labelHeaderSubTitle.TabIndex = 3;
            // 
            // _labelTitle
            // 
            this._labelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._labelTitle.BackColor = System.Drawing.Color.Transparent;
            this._labelTitle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._labelTitle.Font = new System.Drawing.Font("Franklin Gothic Medium", 21.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._labelTitle.Location = new System.Drawing.Point(24, 8);
            this._labelTitle.Name = "_labelTitle";
            this._labelTitle.Size = new System.Drawing.Size(600, 32);
            this._labelTitle.TabIndex = 2;
            this._labelTitle.Text = "Produkt aktualisieren";
            // 
            // _updateControl
            // 
            this._updateControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._updateControl.BackColor = System.Drawing.Color.Transparent;
            this._updateControl.Location = new System.Drawing.Point(8, 80);
            this._updateControl.Margin = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this._updateControl.Name = "_updateControl";
            this._updateControl.Size = new System.Drawing.Size(616, 312);
            this._updateControl.TabIndex = 1;
            // 
            // UpdateForm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(856, 454);
            this.Controls.Add(this._buttonHelp);
            this.Controls.Add(this._buttonAction);
            this.Controls.Add(this._panelRoundGroup);
            this.Controls.Add(this._buttonCancel);
            this.Controls.Add(this._navigationBar1);
            this.Name = "UpdateForm";
            this.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.UpdateForm_HelpRequested);
            this._panelRoundGroup.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// The help button and the form's HelpRequested event, raised by F1, both open the same
        /// topic through OnHelp.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            this.OnHelp();
        }

		private void navigationBar1_AfterSelect(object sender, NavigationBarSelectEventArgs e)
		{
			if (_downloadManager != null)
			{
				// A page is marked visited when none of its items remain in that page's states.
				// This is recomputed on every page change.
				this._navigationBar1.Items[0].Visited = _downloadManager.GetDownloadItemCount(UpdateControl.MapPageToStates(UpdatePage.Download)) == 0;
				this._navigationBar1.Items[1].Visited = _downloadManager.GetDownloadItemCount(UpdateControl.MapPageToStates(UpdatePage.Install)) == 0;
				// The Report mark counts only items in STATE_RESTART_REQUIRED, not the states
				// MapPageToStates gives for the other two pages.
				this._navigationBar1.Items[2].Visited = _downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED) == 0;
			}
			string descr = "";
			// An index outside 0 to 2 matches no case, so the subtitle becomes empty and the
			// action button keeps its previous text and visibility.
			switch ((UpdatePage) e.NewIndex)
			{
				case UpdatePage.Download:
					_buttonAction.Text = "Herunterladen";
                	_buttonAction.Visible= true;
                	this._buttonCancel.Text = "Abbrechen";
                    descr = "Folgende Dateien können Sie über das Internet herunterladen:";
					break;
				case UpdatePage.Install:
					_buttonAction.Text = "Installieren";
					_buttonAction.Visible= true;
					this._buttonCancel.Text = "Abbrechen";
                    descr = "Folgende Dateien können Sie installieren:";
					break;
				case UpdatePage.Report:
					_buttonAction.Visible= false;
					this._buttonCancel.Text = "Beenden";
                    descr = "Installationsbericht";
					break;
			}
            _labelHeaderSubTitle.Text = descr;
			// The control gets the raw index after the header texts are set.
			_updateControl.SetPage(e.NewIndex);
		}
	
		private void _installationManager_AfterLastInstallation(object sender, AfterLastInstallationEventArgs e)
		{
			if (_downloadManager != null)
			{
				// The two states are combined as flags. The report page opens only if this count
				// is positive; otherwise the current page stays.
				int installCount = _downloadManager.GetDownloadItemCount(DOWNLOAD_ITEM_STATE.STATE_INSTALLED | DOWNLOAD_ITEM_STATE.STATE_RESTART_REQUIRED);
				if (installCount > 0)
				{
					// For example, 2 installed items and 1 needing a restart give installCount 3,
					// so Report is selected.
					SelectItem((int)UpdatePage.Report);
				}
			}
		}

		private void buttonAction_Click(object sender, System.EventArgs e)
		{
			// The action follows the active page. On Report the button is hidden, so the default
			// case does nothing.
			UpdatePage page = (UpdatePage)_navigationBar1.ActiveItemIndex;
			switch (page)
			{
				case UpdatePage.Download:
					_updateControl.DownloadSelectedItems();
					break;
				case UpdatePage.Install:
					_updateControl.InstallSelectedItems();	
					break;		
				default:	
					break;
			}
		}

        private void OnHelp()
        {
            // The topic name is the help file's base name followed by "310.htm".
            HelpManager .ShowHelp(this, Path.GetFileNameWithoutExtension( ResourcesEx .HelpFile) + "310.htm");
        }

		private void buttonCancel_Click(object sender, System.EventArgs e)
		{
			// The button's DialogResult already closes a form shown with ShowDialog; Close also
			// closes it when it is shown without one.
			this.Close();
		}

        private void UpdateForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            OnHelp();
        }
	}
}
