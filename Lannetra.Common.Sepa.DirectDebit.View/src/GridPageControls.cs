using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid;

namespace Lannetra.Common.Sepa.DirectDebit.View
{
    /// <summary>
    /// The controls the wizard pages with a mandate list share: description texts, the grid of
    /// rows, the select-all box and the action buttons, bound by property name to a page's view
    /// model.
    /// </summary>
    internal static class GridPageControls
    {
        internal static Label AddText(Control page, BindingSource bindingSource, string textProperty, Rectangle bounds)
        {
            var label = new Label { Bounds = bounds, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
            page.Controls.Add(label);
            label.DataBindings.Add(new Binding("Text", bindingSource, textProperty, true));
            return label;
        }

        /// <summary>
        /// A grid on the rows of <paramref name="rows"/>, one column per "Property:Caption"; the
        /// Selected column is a check box that writes at once, every other column is read-only.
        /// </summary>
        internal static GridControl AddGrid(Control page, BindingSource rows, Rectangle bounds, params string[] columns)
        {
            var grid = new GridControl
            {
                AllowUserToAddRows = false,
                AllowUserToDeleteRows = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                AutoGenerateColumns = false,
                AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill,
                Bounds = bounds,
                RowHeadersVisible = false
            };
            foreach (var column in columns)
            {
                var parts = column.Split(':');
                DataGridViewColumn gridColumn = parts[0] == "Selected"
                    ? (DataGridViewColumn)new DataGridViewCheckBoxColumn { FillWeight = 30 }
                    : new DataGridViewTextBoxColumn { ReadOnly = true };
                gridColumn.Name = parts[0];
                gridColumn.DataPropertyName = parts[0];
                gridColumn.HeaderText = parts[1];
                if (parts[0] == "Created" || parts[0] == "CreatedDate" || parts[0] == "ValidUntil")
                {
                    gridColumn.DefaultCellStyle.Format = "d";
                }

                grid.Columns.Add(gridColumn);
            }

            grid.CurrentCellDirtyStateChanged += (sender, e) =>
            {
                if (grid.CurrentCell is DataGridViewCheckBoxCell)
                {
                    grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            grid.DataSource = rows;
            // Mono binds the columns only to the item properties known when the grid gets its data
            // source, so a new list of rows is handed over again.
            rows.DataSourceChanged += (sender, e) =>
            {
                grid.DataSource = null;
                grid.DataSource = rows;
            };
            page.Controls.Add(grid);
            return grid;
        }

        /// <summary>
        /// The select-all box on SelectAllChecked / SelectAllEnabled.
        /// </summary>
        internal static CheckBox AddSelectAll(Control page, BindingSource bindingSource, Point location)
        {
            var checkBox = new CheckBox { AutoSize = true, Location = location, Text = "Alle auswählen" };
            page.Controls.Add(checkBox);
            checkBox.DataBindings.Add(new Binding("Checked", bindingSource, "SelectAllChecked", true, DataSourceUpdateMode.OnPropertyChanged));
            checkBox.DataBindings.Add(new Binding("Enabled", bindingSource, "SelectAllEnabled", true, DataSourceUpdateMode.Never));
            return checkBox;
        }

        internal static Button AddButton(Control page, string text, Point location, BindingSource bindingSource, string enabledProperty, EventHandler click)
        {
            var button = new Button { Anchor = AnchorStyles.Bottom | AnchorStyles.Left, Location = location, Size = new Size(200, 25), Text = text };
            page.Controls.Add(button);
            if (enabledProperty != null)
            {
                button.DataBindings.Add(new Binding("Enabled", bindingSource, enabledProperty, true, DataSourceUpdateMode.Never));
            }

            button.Click += click;
            return button;
        }
    }
}
