/*
 * A GridView that keeps base grid behaviour but never lets users resize detail rows; the
 * parameterless constructor passes null grid.
 */
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;

namespace Lannetra.Common.Sepa.GenerationWizard
{
    public class MyGridView : GridView
    {
        public MyGridView() : this(null)
        {
        }

        public MyGridView(GridControl grid)
            : base(grid)
        {
        }

        public override bool CanResizeDetailRow(int rowHandle)
        {
            return false;
        }
    }
}
