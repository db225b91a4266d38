using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

// Create the forms for scaling
namespace Tallatix.Common.HighDPI {
	[SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId="DPI")]
	public class HighDPIForm : Form {
        private bool _gridsFinderActive = true;

        /// <summary>
        /// Enable or disable Grids finder to scale all girds on the form in automatic mode.
        /// </summary>
        [DefaultValue(true)]
        [Category("Appearance")]
        [Description("Enable or disable Grids finder to scale all girds on the form in automatic mode.")]
        public bool GridsFinderActive
        {
            get { return this._gridsFinderActive; }
            set { this._gridsFinderActive = value; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HighDPIForm"/> class.
        /// </summary>
        public HighDPIForm() {
			AutoScaleMode = AutoScaleMode.Inherit;
		}
	
		/// <summary>
		/// Runs the rescale once: after the first pass AutoScaleMode is Dpi, so later layouts skip
		/// straight to the base call.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs levent) {
			if(AutoScaleMode != AutoScaleMode.Dpi) {
				// Skipped in the designer so the scaled sizes are not written back into the
				// designer-generated code.
				if(Site == null || !Site.DesignMode) {
					// Declares the form as designed at 96 DPI, so AutoScaleFactor becomes current
					// DPI over 96, e.g. 1.5 at 144 DPI.
					AutoScaleDimensions = new SizeF(96.0f,96.0f);
					AutoScaleMode = AutoScaleMode.Dpi;
                    foreach (Control ctrl in this.Controls)
                    {
                        // Only direct children are scaled here; a grid nested inside a panel is
                        // not found by the grid finder. Mono scales the children itself once
                        // AutoScaleMode is Dpi (when layout resumes), so it is not done twice there.
                        if (System.Type.GetType("Mono.Runtime") == null) ctrl.Scale(AutoScaleFactor);
                        if (this.GridsFinderActive)
                        {
                            DataGridView grid = ctrl as DataGridView;
                            if (grid != null)
                            {
                                HighDPIHelper.GetInstance().ScaleGridCells(grid);
                            }
                        }
                    }
				}
			}
			base.OnLayout(levent);
		}
	}
}
