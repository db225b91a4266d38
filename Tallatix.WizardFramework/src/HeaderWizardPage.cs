using System.Drawing;
using System.Windows.Forms;

using Tallatix.Common.HighDPI;

namespace Tallatix.WizardFramework
{
	/// <summary>
	/// Wizard page with a title and a subtitle at its top. The title is the text of the page's navigation item.
	/// </summary>
	public class HeaderWizardPage : WizardPageBase
	{
		protected Label labelTitle;
		protected Label labelSubtitle;

		public HeaderWizardPage()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets the page title.
		/// </summary>
		public string Title
		{
			get { return this.labelTitle.Text; }
		}

		private void InitializeComponent()
		{
			this.labelTitle = new Label();
			this.labelSubtitle = new Label();
			this.SuspendLayout();
			// 
			// labelTitle
			// 
			this.labelTitle.AutoSize = true;
			this.labelTitle.Font = new Font("Tahoma", 14.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
			this.labelTitle.Location = new Point(10, 6);
			this.labelTitle.Name = "labelTitle";
			this.labelTitle.Size = new Size(60, 24);
			this.labelTitle.TabIndex = 0;
			// 
			// labelSubtitle
			// 
			this.labelSubtitle.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.labelSubtitle.Location = new Point(12, 33);
			this.labelSubtitle.Name = "labelSubtitle";
			this.labelSubtitle.Size = new Size(500, 50);
			this.labelSubtitle.TabIndex = 1;
			// 
			// HeaderWizardPage
			// 
			this.Controls.Add(this.labelTitle);
			this.Controls.Add(this.labelSubtitle);
			this.Name = "HeaderWizardPage";
			this.Size = new Size(520, 400);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	/// <summary>
	/// HeaderWizardPage that rescales itself once from a 96 DPI design base.
	/// </summary>
	public class HeaderWizardPageDPI : HeaderWizardPage
	{
		protected override void OnLayout(LayoutEventArgs levent)
		{
			if (this.AutoScaleMode != AutoScaleMode.Dpi)
			{
				if ((this.Site == null) || (!this.Site.DesignMode))
				{
					this.AutoScaleDimensions = new SizeF(96F, 96F);
					this.AutoScaleMode = AutoScaleMode.Dpi;

					foreach (Control control in this.Controls)
					{
						control.Scale(this.AutoScaleFactor);

						DataGridView gridView = control as DataGridView;
						if (gridView != null)
						{
							HighDPIHelper.GetInstance().ScaleGridCells(gridView);
						}
					}
				}
			}

			base.OnLayout(levent);
		}
	}
}
