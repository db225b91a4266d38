// Stand-in for DevExpress XtraGrid (DevExpress.XtraGrid.GridControl and Views.Grid.GridView): the grid control is a
// WinForms DataGridView, its view reads the control's visible columns and rows. Both are partial: members other
// callers need go into files of their own beside this one.
using System.Windows.Forms;

namespace DevExpress.XtraGrid
{
    public partial class GridControl : DataGridView
    {
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
        public GridView()
            : this(null)
        {
        }

        public GridView(GridControl grid)
        {
            GridControl = grid;
        }

        public GridControl GridControl { get; set; }

        public virtual bool CanResizeDetailRow(int rowHandle)
        {
            return true;
        }
    }
}
