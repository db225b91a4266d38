/*
 * A UserControl that switches itself to DPI-based automatic scaling on its first layout outside
 * the designer. It scales each direct child control by the resulting factor. When
 * GridsFinderActive is set, it also rescales the row heights and column widths of any direct
 * DataGridView child through the shared HighDPIHelper.
 */
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

// Create the forms for scaling

namespace Tallatix.Common.HighDPI {
    [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "DPI")]
    public class HighDPIControl : UserControl
    {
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
        /// Initializes a new instance of the <see cref="HighDPIControl"/> class.
        /// </summary>
        public HighDPIControl()
        {
            AutoScaleMode = AutoScaleMode.Inherit;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            // Setting AutoScaleMode to Dpi below makes this branch run only once per control, so
            // later layouts go straight to the base handler.
            if (AutoScaleMode != AutoScaleMode.Dpi)
            {
                if (Site == null || !Site.DesignMode)
                {
                    // Declaring a 96 DPI design base makes AutoScaleFactor equal to the screen DPI
                    // over 96, for example 1.5 at 144 DPI.
                    AutoScaleDimensions = new SizeF(96.0f, 96.0f);
                    AutoScaleMode = AutoScaleMode.Dpi;
                    foreach (Control ctrl in Controls)
                    {
                        ctrl.Scale(AutoScaleFactor);
                        if (this.GridsFinderActive)
                        {
                            // Grids inside a container child are not reached by this check.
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
