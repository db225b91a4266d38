// Stand-in for the Janus GridEX grid (Janus.Windows.GridEX), the members that the update list
// (UpdateControl) uses, on a DataGridView. The columns come from the layout string: a
// <GridEXLayoutData><RootTable><Columns> list of <Column Key=".." DataMember=".." Caption=".." Width=".."
// ColumnType="CheckBox|Link"/>; the CheckBox column acts as the row selector.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Xml;

namespace Janus.Windows.GridEX
{
    public enum RowType { Record, GroupHeader }
    public enum RowCheckState { Unchecked, Checked }
    public enum CheckStateChangeType { Record, Header }
    public enum HideSelection { Highlight, Always }
    public enum SelectionMode { SingleSelection, MultipleSelection }

    public class GridEXLayout
    {
        public string LayoutString { get; set; }
    }

    public class GridEXFormatStyle
    {
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
    }

    public partial class GridEXColumn
    {
        internal DataGridViewColumn Inner;

        public string Key { get; set; }

        public bool Visible
        {
            get { return Inner.Visible; }
            set { Inner.Visible = value; }
        }
    }

    public partial class GridEXColumnCollection
    {
        internal readonly List<GridEXColumn> Items = new List<GridEXColumn>();

        public GridEXColumn this[string key]
        {
            get { return Items.FirstOrDefault(c => c.Key == key); }
        }
    }

    public partial class GridEXTable
    {
        public GridEXColumnCollection Columns { get; } = new GridEXColumnCollection();
    }

    public partial class GridEXCell
    {
        private readonly DataGridViewCell _cell;

        internal GridEXCell(DataGridViewCell cell)
        {
            _cell = cell;
        }

        public string ToolTipText
        {
            get { return _cell.ToolTipText; }
            set { _cell.ToolTipText = value; }
        }

        public object Value
        {
            get { return _cell.Value ?? DBNull.Value; }
            set { _cell.Value = value; }
        }
    }

    public class GridEXCellCollection
    {
        private readonly GridEXRow _row;

        internal GridEXCellCollection(GridEXRow row)
        {
            _row = row;
        }

        public GridEXCell this[string key]
        {
            get
            {
                var column = _row.Grid.RootTable.Columns[key];
                return column == null ? null : this[column];
            }
        }

        public GridEXCell this[GridEXColumn column]
        {
            get { return new GridEXCell(_row.Inner.Cells[column.Inner.Index]); }
        }
    }

    public class GridEXRow
    {
        internal readonly GridEX Grid;
        internal readonly DataGridViewRow Inner;

        private readonly object _dataItem;

        internal GridEXRow(GridEX grid, DataGridViewRow inner, object dataItem = null)
        {
            Grid = grid;
            Inner = inner;
            _dataItem = dataItem;
        }

        public RowType RowType { get { return RowType.Record; } }

        public object DataRow { get { return _dataItem ?? Inner.DataBoundItem; } }

        public GridEXCellCollection Cells { get { return new GridEXCellCollection(this); } }

        public bool IsChecked
        {
            get { return Grid.IsRowChecked(this); }
            set { Grid.SetRowChecked(this, value); }
        }
    }

    public class GridEXSelectedItem
    {
        private readonly GridEXRow _row;

        internal GridEXSelectedItem(GridEXRow row)
        {
            _row = row;
        }

        public GridEXRow GetRow()
        {
            return _row;
        }
    }

    public class GridEXSelectedItemCollection
    {
        private readonly GridEX _grid;

        internal GridEXSelectedItemCollection(GridEX grid)
        {
            _grid = grid;
        }

        public int Count { get { return _grid.SelectedRows.Count; } }

        public GridEXSelectedItem this[int index]
        {
            get { return new GridEXSelectedItem(new GridEXRow(_grid, _grid.SelectedRows[index])); }
        }
    }

    public class RowLoadEventArgs : EventArgs
    {
        public RowLoadEventArgs(GridEXRow row)
        {
            Row = row;
        }

        public GridEXRow Row { get; private set; }
    }

    public class RowCheckStateChangeEventArgs : EventArgs
    {
        public RowCheckStateChangeEventArgs(CheckStateChangeType changeType, RowCheckState oldCheckState, GridEXRow row)
        {
            ChangeType = changeType;
            OldCheckState = oldCheckState;
            Row = row;
        }

        public CheckStateChangeType ChangeType { get; private set; }
        public RowCheckState OldCheckState { get; private set; }
        public GridEXRow Row { get; private set; }
    }

    public class RowCheckStateChangingEventArgs : RowCheckStateChangeEventArgs
    {
        public RowCheckStateChangingEventArgs(CheckStateChangeType changeType, RowCheckState oldCheckState, GridEXRow row)
            : base(changeType, oldCheckState, row)
        {
        }

        public bool Cancel { get; set; }
    }

    public class ColumnActionEventArgs : EventArgs
    {
        public ColumnActionEventArgs(GridEXColumn column)
        {
            Column = column;
        }

        public GridEXColumn Column { get; private set; }
    }

    public class DrawGridAreaEventArgs : EventArgs
    {
        public DrawGridAreaEventArgs(Graphics graphics, Rectangle bounds, Brush backBrush, GridEXColumn column, GridEXRow row)
        {
            Graphics = graphics;
            Bounds = bounds;
            BackBrush = backBrush;
            Column = column;
            Row = row;
        }

        public Graphics Graphics { get; private set; }
        public Rectangle Bounds { get; private set; }
        public Brush BackBrush { get; private set; }
        public GridEXColumn Column { get; private set; }
        public GridEXRow Row { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void RowLoadEventHandler(object sender, RowLoadEventArgs e);
    public delegate void RowCheckStateChangingEventHandler(object sender, RowCheckStateChangingEventArgs e);
    public delegate void RowCheckStateChangeEventHandler(object sender, RowCheckStateChangeEventArgs e);
    public delegate void ColumnActionEventHandler(object sender, ColumnActionEventArgs e);
    public delegate void DrawGridAreaEventHandler(object sender, DrawGridAreaEventArgs e);

    public partial class GridEX : DataGridView
    {
        private readonly HashSet<object> _checked = new HashSet<object>();
        private GridEXLayout _layout;
        private GridEXColumn _selector;

        public GridEX()
        {
            AutoGenerateColumns = false;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            RowHeadersVisible = false;
            SelectionMode = SelectionMode.MultipleSelection;
            BackgroundColor = SystemColors.Window;
        }

        public event RowLoadEventHandler FormattingRow;
        public event RowCheckStateChangingEventHandler RowCheckStateChanging;
        public event RowCheckStateChangeEventHandler RowCheckStateChanged;
        public event ColumnActionEventHandler LinkClicked;
        public event DrawGridAreaEventHandler DrawGridArea;

        public GridEXTable RootTable { get; } = new GridEXTable();
        public GridEXFormatStyle SelectedFormatStyle { get; } = new GridEXFormatStyle();
        public bool GroupByBoxVisible { get; set; }
        public bool UseGroupRowSelector { get; set; }
        public ImageList ImageList { get; set; }
        public new HideSelection HideSelection { get; set; }

        public bool ColumnAutoResize
        {
            get { return AutoSizeColumnsMode == DataGridViewAutoSizeColumnsMode.Fill; }
            set { AutoSizeColumnsMode = value ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None; }
        }

        public new SelectionMode SelectionMode
        {
            get { return MultiSelect ? SelectionMode.MultipleSelection : SelectionMode.SingleSelection; }
            set
            {
                base.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                MultiSelect = value == SelectionMode.MultipleSelection;
            }
        }

        public GridEXLayout DesignTimeLayout
        {
            get { return _layout; }
            set
            {
                _layout = value;
                LoadLayout(value == null ? null : value.LayoutString);
            }
        }

        public new GridEXSelectedItemCollection SelectedItems { get { return new GridEXSelectedItemCollection(this); } }

        /// <summary>
        /// The rows of the grid; before the grid is bound (not yet shown), the rows of its data.
        /// </summary>
        public GridEXRow[] GetRows()
        {
            var dataSet = DataSource as DataSet;
            if (Rows.Count == 0 && dataSet != null && dataSet.Tables.Contains(DataMember))
                return dataSet.Tables[DataMember].DefaultView.Cast<DataRowView>().Select(r => new GridEXRow(this, null, r)).ToArray();
            return Rows.Cast<DataGridViewRow>().Select(r => new GridEXRow(this, r)).ToArray();
        }

        public GridEXRow[] GetDataRows()
        {
            return GetRows();
        }

        public GridEXRow GetRow()
        {
            return CurrentRow == null ? null : new GridEXRow(this, CurrentRow);
        }

        internal bool IsRowChecked(GridEXRow row)
        {
            return row.DataRow != null && _checked.Contains(Key(row));
        }

        internal void SetRowChecked(GridEXRow row, bool value)
        {
            if (value)
                _checked.Add(Key(row));
            else
                _checked.Remove(Key(row));
            if (_selector != null)
                InvalidateColumn(_selector.Inner.Index);
        }

        private static object Key(GridEXRow row)
        {
            var view = row.DataRow as DataRowView;
            return view != null ? view.Row : row.DataRow;
        }

        private void LoadLayout(string layout)
        {
            Columns.Clear();
            RootTable.Columns.Items.Clear();
            _selector = null;
            if (string.IsNullOrEmpty(layout))
                return;
            var doc = new XmlDocument();
            doc.LoadXml(layout);
            foreach (XmlElement c in doc.SelectNodes("//RootTable/Columns/Column"))
            {
                DataGridViewColumn inner;
                switch (c.GetAttribute("ColumnType"))
                {
                    case "CheckBox":
                        inner = new DataGridViewCheckBoxColumn { ReadOnly = true };
                        break;
                    case "Link":
                        inner = new DataGridViewLinkColumn { DataPropertyName = c.GetAttribute("DataMember") };
                        break;
                    default:
                        inner = new DataGridViewTextBoxColumn { DataPropertyName = c.GetAttribute("DataMember"), ReadOnly = true };
                        break;
                }
                inner.Name = c.GetAttribute("Key");
                inner.HeaderText = c.GetAttribute("Caption");
                int width;
                if (int.TryParse(c.GetAttribute("Width"), out width))
                    inner.FillWeight = width;
                Columns.Add(inner);
                var column = new GridEXColumn { Key = inner.Name, Inner = inner };
                RootTable.Columns.Items.Add(column);
                if (inner is DataGridViewCheckBoxColumn)
                    _selector = column;
            }
        }

        private GridEXColumn Column(int index)
        {
            return RootTable.Columns.Items.FirstOrDefault(c => c.Inner.Index == index);
        }

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0 && _selector != null && e.ColumnIndex == _selector.Inner.Index)
            {
                bool isChecked = IsRowChecked(new GridEXRow(this, Rows[e.RowIndex]));
                var cell = Rows[e.RowIndex].Cells[e.ColumnIndex];
                if (!(cell.Value is bool) || (bool)cell.Value != isChecked)
                    cell.Value = isChecked;
                e.Value = isChecked;
            }
            base.OnCellFormatting(e);
        }

        protected override void OnRowPrePaint(DataGridViewRowPrePaintEventArgs e)
        {
            DefaultCellStyle.SelectionBackColor = SelectedFormatStyle.BackColor.IsEmpty ? SystemColors.Highlight : SelectedFormatStyle.BackColor;
            DefaultCellStyle.SelectionForeColor = SelectedFormatStyle.ForeColor.IsEmpty ? SystemColors.HighlightText : SelectedFormatStyle.ForeColor;
            FormattingRow?.Invoke(this, new RowLoadEventArgs(new GridEXRow(this, Rows[e.RowIndex])));
            base.OnRowPrePaint(e);
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || DrawGridArea == null)
                return;
            bool selected = (e.State & DataGridViewElementStates.Selected) != 0;
            using (var back = new SolidBrush(selected ? e.CellStyle.SelectionBackColor : e.CellStyle.BackColor))
            {
                var args = new DrawGridAreaEventArgs(e.Graphics, e.CellBounds, back, Column(e.ColumnIndex), new GridEXRow(this, Rows[e.RowIndex]));
                DrawGridArea(this, args);
                if (args.Handled)
                {
                    e.Paint(e.CellBounds, DataGridViewPaintParts.Border);
                    e.Handled = true;
                }
            }
        }

        protected override void OnCellContentClick(DataGridViewCellEventArgs e)
        {
            base.OnCellContentClick(e);
            if (e.RowIndex < 0)
                return;
            var column = Column(e.ColumnIndex);
            if (column == _selector)
                ToggleRow(new GridEXRow(this, Rows[e.RowIndex]));
            else if (column != null && column.Inner is DataGridViewLinkColumn)
                LinkClicked?.Invoke(this, new ColumnActionEventArgs(column));
        }

        protected override void OnColumnHeaderMouseClick(DataGridViewCellMouseEventArgs e)
        {
            if (_selector == null || e.ColumnIndex != _selector.Inner.Index)
            {
                base.OnColumnHeaderMouseClick(e);
                return;
            }
            var rows = GetRows();
            var old = rows.Length > 0 && rows.All(r => r.IsChecked) ? RowCheckState.Checked : RowCheckState.Unchecked;
            var changing = new RowCheckStateChangingEventArgs(CheckStateChangeType.Header, old, null);
            RowCheckStateChanging?.Invoke(this, changing);
            if (changing.Cancel)
                return;
            RowCheckStateChanged?.Invoke(this, new RowCheckStateChangeEventArgs(CheckStateChangeType.Header, old, null));
        }

        private void ToggleRow(GridEXRow row)
        {
            var old = row.IsChecked ? RowCheckState.Checked : RowCheckState.Unchecked;
            var changing = new RowCheckStateChangingEventArgs(CheckStateChangeType.Record, old, row);
            RowCheckStateChanging?.Invoke(this, changing);
            if (changing.Cancel)
                return;
            row.IsChecked = old == RowCheckState.Unchecked;
            RowCheckStateChanged?.Invoke(this, new RowCheckStateChangeEventArgs(CheckStateChangeType.Record, old, row));
        }
    }
}
