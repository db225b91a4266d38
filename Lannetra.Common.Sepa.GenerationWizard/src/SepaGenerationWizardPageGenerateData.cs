/*
 * Shows the progress of the wizard's shared SepaBankDataManager on one page. While the page is
 * active, each loading event adds a source name to a two-column panel, and the OK icon for a
 * source is added just before the next name. A finished loading event pauses the page, then hides
 * the loading controls and shows the generation controls. Progress events then update the
 * application name, the bar and the count text. The handlers change controls directly without
 * Invoke, so they assume the manager raises its events on the UI thread.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Lannetra.Common.Sepa.GenerationWizard.Properties;

namespace Lannetra.Common.Sepa.GenerationWizard
{
	/// <summary>
	/// Wizard page with two phases: first it lists each data source as it loads, then it shows
	/// IBAN/BIC generation progress for each application.
	/// </summary>
	public class SepaGenerationWizardPageGenerateData : SepaGenerationWizardPageBase
	{
		#region Constructors

		public SepaGenerationWizardPageGenerateData()
		{
			this.InitializeComponent();
		}

		#endregion

		#region Methods

		public override void InitializePage()
		{
			// Refresh invalidates the page and repaints it at once, so it shows before the caller
			// goes on.
			this.Refresh();
			// Mono maps and paints a page just made visible only from the message loop, which the
			// generation keeps busy.
			if (Type.GetType("Mono.Runtime") != null)
			{
				Application.DoEvents();
			}
		}

		/// <summary>
		/// Handlers are attached on enter and detached on leave, so the manager's events only
		/// update this page while it is active. Without the detach, the shared manager would keep
		/// the page alive and keep updating it.
		/// </summary>
		protected override void OnSetActive(EventArgs e)
		{
			this.WizardForm.SepaBankDataManager.LoadingDataProviderChanged += this.OnDataProviderChanged;
			this.WizardForm.SepaBankDataManager.IbanBicGenerationProgressChanged += this.OnIbanBicGenerationProgressChanged;

			base.OnSetActive(e);
		}

		protected override void OnKillActive(EventArgs e)
		{
			this.WizardForm.SepaBankDataManager.LoadingDataProviderChanged -= this.OnDataProviderChanged;
			this.WizardForm.SepaBankDataManager.IbanBicGenerationProgressChanged -= this.OnIbanBicGenerationProgressChanged;

			base.OnKillActive(e);
		}

		private void OnDataProviderChanged(object sender, DataProviderChangedEventArgs args)
		{
			// A null argument is ignored, and the panel stays unchanged.
			if (args == null)
          	{
				return;
			}

			// Every entry after the first gets an OK icon in the cell next to the previous name.
			// The panel has two columns (name, icon), so this marks the previous source as done
			// before the next name is added.
			if (this._panel_dataproviderLoadingList.Controls.Count > 0)
			{
				this._panel_dataproviderLoadingList.Controls.Add(new PictureBox{Image = Resources.ok});
			}

			// An unfinished event only adds the source name and repaints. Only a finished event
			// switches the page to the generation view.
			if (!args.Finished)
			{
				this._panel_dataproviderLoadingList.Controls.Add(new Label{AutoSize = true, Text = args.Name});
				this.Refresh();
				return;
			}

			// By this point the icon for the last source has already been added above. With three
			// sources the panel holds six controls, which fill three name/icon rows.
			this.Refresh();
			// The UI thread blocks for three seconds so the completed load list stays readable
			// before it is hidden. No repaint happens during this pause.
			System.Threading.Thread.Sleep(3000);
			this.DisplayIbanBicGeneration();
		}

	
		private void OnIbanBicGenerationProgressChanged(object sender, IbanBicGenerationProgressChangedEventArgs args)
		{
			if (args == null)
			{
				return;
			}

			// The designer sets UseMnemonic to false on this label, so an ampersand in the name
			// shows as typed.
			this._lb_applicationName.Text = args.ApplicationName;
			// Maximum is set before Value. Otherwise a Value above the old Maximum would throw
			// ArgumentOutOfRangeException.
			this._progressBarIbanBicGeneration.Maximum = args.TotalNumbers;
            // The bar's Minimum is the default 0, so CurrentNumber must lie between 0 and
            // TotalNumbers, or the Value assignment throws.
            this._progressBarIbanBicGeneration.Value = args.CurrentNumber;

			// The resource text gets the current count as argument 0 and the total as argument 1,
			// for example 15 and 45.
			string progress = string.Format(System.Globalization.CultureInfo.CurrentCulture, Resources.IbanBicGenerationProgressText, args.CurrentNumber, args.TotalNumbers);
            this._lb_IbanBicGenerationProgress.Text = progress;
			// Refresh forces a repaint on each update, because the generation loop gives the
			// message loop no chance to paint in between.
			this.Refresh();
		}

		/// <summary>
		/// Hides the loading-list phase and shows the generation phase. Nothing here switches back.
		/// </summary>
		private void DisplayIbanBicGeneration()
		{
			this._lb_DataLoading.Visible = false;
			this._panel_dataproviderLoadingList.Visible = false;
			this._lb_applicationName.Visible = true;
			this._lb_GeneratingIbanBic.Visible = true;
			this._progressBarIbanBicGeneration.Visible = true;
			this._lb_IbanBicGenerationProgress.Visible = true;
		}

		#endregion

		#region Member variables

		private IContainer components;
		private Label _lb_IbanBicGenerationProgress;
	    private Label _lb_DataLoading;
	    private TableLayoutPanel _panel_dataproviderLoadingList;
		private Label _lb_GeneratingIbanBic;
	    private Label _lb_applicationName;
		private ProgressBar _progressBarIbanBicGeneration;

		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The loading label and panel start visible, and the four generation controls start
		/// hidden, which DisplayIbanBicGeneration reverses. The sample progress text and the bar's
		/// Value of 30 stay until the first progress event replaces them.
		/// </summary>
		private void InitializeComponent()
		{
            this._lb_IbanBicGenerationProgress = new System.Windows.Forms.Label();
            this._lb_DataLoading = new System.Windows.Forms.Label();
            this._panel_dataproviderLoadingList = new System.Windows.Forms.TableLayoutPanel();
            this._lb_GeneratingIbanBic = new System.Windows.Forms.Label();
            this._lb_applicationName = new System.Windows.Forms.Label();
            this._progressBarIbanBicGeneration = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // labelTitle
            // 
            this.labelTitle.Size = new System.Drawing.Size(166, 24);
            this.labelTitle.Text = "Daten generieren";
            // 
            // labelSubtitle
            // 
            this.labelSubtitle.Location = new System.Drawing.Point(12, 33);
            this.labelSubtitle.Size = new System.Drawing.Size(729, 50);
            this.labelSubtitle.Text = "Ihre Daten werden für die IBAN + BIC Generierung geprüft.";
            // 
            // _lb_IbanBicGenerationProgress
            // 
            this._lb_IbanBicGenerationProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lb_IbanBicGenerationProgress.AutoEllipsis = true;
            this._lb_IbanBicGenerationProgress.Location = new System.Drawing.Point(13, 257);
            this._lb_IbanBicGenerationProgress.Name = "_lb_IbanBicGenerationProgress";
            this._lb_IbanBicGenerationProgress.Size = new System.Drawing.Size(708, 18);
            this._lb_IbanBicGenerationProgress.TabIndex = 12;
            this._lb_IbanBicGenerationProgress.Text = "15 von 45 Datensätze wurden bereits geprüft";
            this._lb_IbanBicGenerationProgress.Visible = false;
            // 
            // _lb_DataLoading
            // 
            this._lb_DataLoading.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lb_DataLoading.AutoEllipsis = true;
            this._lb_DataLoading.Location = new System.Drawing.Point(13, 132);
            this._lb_DataLoading.Name = "_lb_DataLoading";
            this._lb_DataLoading.Size = new System.Drawing.Size(708, 16);
            this._lb_DataLoading.TabIndex = 14;
            this._lb_DataLoading.Text = "Die Daten werden geladen. Dieser Vorgang kann einige Zeit in Anspruch nehmen.";
            // 
            // _panel_dataproviderLoadingList
            // 
            this._panel_dataproviderLoadingList.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._panel_dataproviderLoadingList.ColumnCount = 2;
            this._panel_dataproviderLoadingList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 80F));
            this._panel_dataproviderLoadingList.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this._panel_dataproviderLoadingList.Location = new System.Drawing.Point(16, 180);
            this._panel_dataproviderLoadingList.Name = "_panel_dataproviderLoadingList";
            this._panel_dataproviderLoadingList.RowCount = 9;
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this._panel_dataproviderLoadingList.Size = new System.Drawing.Size(489, 240);
            this._panel_dataproviderLoadingList.TabIndex = 15;
            // 
            // _lb_GeneratingIbanBic
            // 
            this._lb_GeneratingIbanBic.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._lb_GeneratingIbanBic.AutoEllipsis = true;
            this._lb_GeneratingIbanBic.Location = new System.Drawing.Point(13, 161);
            this._lb_GeneratingIbanBic.Name = "_lb_GeneratingIbanBic";
            this._lb_GeneratingIbanBic.Size = new System.Drawing.Size(708, 16);
            this._lb_GeneratingIbanBic.TabIndex = 16;
            this._lb_GeneratingIbanBic.Text = "Ihre Daten wurden erfolgreich geladen und werden nun für die Generierung von IBAN " +
                "und BIC geprüft.";
            this._lb_GeneratingIbanBic.Visible = false;
            // 
            // _lb_applicationName
            // 
            this._lb_applicationName.AutoEllipsis = true;
            this._lb_applicationName.Location = new System.Drawing.Point(13, 212);
            this._lb_applicationName.Name = "_lb_applicationName";
            this._lb_applicationName.Size = new System.Drawing.Size(640, 16);
            this._lb_applicationName.TabIndex = 17;
            this._lb_applicationName.Text = "-";
            this._lb_applicationName.UseMnemonic = false;
            this._lb_applicationName.Visible = false;
            // 
            // _progressBarIbanBicGeneration
            // 
            this._progressBarIbanBicGeneration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._progressBarIbanBicGeneration.Location = new System.Drawing.Point(16, 231);
            this._progressBarIbanBicGeneration.MarqueeAnimationSpeed = 50;
            this._progressBarIbanBicGeneration.Name = "_progressBarIbanBicGeneration";
            this._progressBarIbanBicGeneration.Size = new System.Drawing.Size(705, 23);
            this._progressBarIbanBicGeneration.Step = 1;
            this._progressBarIbanBicGeneration.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            this._progressBarIbanBicGeneration.TabIndex = 18;
            this._progressBarIbanBicGeneration.Value = 30;
            this._progressBarIbanBicGeneration.Visible = false;
            // 
            // SepaGenerationWizardPageGenerateData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.Controls.Add(this._progressBarIbanBicGeneration);
            this.Controls.Add(this._lb_DataLoading);
            this.Controls.Add(this._lb_GeneratingIbanBic);
            this.Controls.Add(this._lb_applicationName);
            this.Controls.Add(this._lb_IbanBicGenerationProgress);
            this.Controls.Add(this._panel_dataproviderLoadingList);
            this.Name = "SepaGenerationWizardPageGenerateData";
            this.Size = new System.Drawing.Size(745, 593);
            this.Controls.SetChildIndex(this._panel_dataproviderLoadingList, 0);
            this.Controls.SetChildIndex(this._lb_IbanBicGenerationProgress, 0);
            this.Controls.SetChildIndex(this._lb_applicationName, 0);
            this.Controls.SetChildIndex(this._lb_GeneratingIbanBic, 0);
            this.Controls.SetChildIndex(this._lb_DataLoading, 0);
            this.Controls.SetChildIndex(this._progressBarIbanBicGeneration, 0);
            this.Controls.SetChildIndex(this.labelTitle, 0);
            this.Controls.SetChildIndex(this.labelSubtitle, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

		#endregion
    }
}
