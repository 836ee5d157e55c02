// Stand-in for the DevExpress grid (GridControl, GridView, GridColumn) used by this program, built on Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    public class NavigatorSettings
    {
        public Padding Margin { get; set; }
    }

    /// <summary>
    /// A DataGridView bound to DataSource (through a BindingSource) showing MainView's visible columns.
    /// Row handles are row indexes of the bound list; the focused row is the BindingSource's Position.
    /// </summary>
    public class GridControl : Control, ISupportInitialize
    {
        private static readonly Image NoPicture = new Bitmap(1, 1);
        private readonly DataGridView _grid = new DataGridView();
        private object _dataSource;
        private BaseView _mainView;
        private bool _initializing;

        public GridControl()
        {
            _grid.Dock = DockStyle.Fill;
            _grid.AutoGenerateColumns = false;
            _grid.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            _grid.MultiSelect = false;
            _grid.BackgroundColor = SystemColors.Window;
            _grid.CellFormatting += OnCellFormatting;
            _grid.DataError += (s, e) => e.ThrowException = false;
            Controls.Add(_grid);
        }

        public NavigatorSettings EmbeddedNavigator { get; } = new NavigatorSettings();
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();
        public BaseView MainView { get => _mainView; set { _mainView = value; Sync(); } }

        public object DataSource
        {
            get => _dataSource;
            set
            {
                _dataSource = value;
                Source = value == null ? null : value as BindingSource ?? new BindingSource(value, null);
                _grid.DataSource = Source;
            }
        }

        internal BindingSource Source { get; private set; }

        void ISupportInitialize.BeginInit() { _initializing = true; }
        void ISupportInitialize.EndInit() { _initializing = false; Sync(); }

        /// <summary>Rebuilds the grid's columns and options from MainView.</summary>
        internal void Sync()
        {
            if (_initializing || !(_mainView is GridView view))
                return;
            _grid.Columns.Clear();
            foreach (var column in view.Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex))
            {
                DataGridViewColumn gc;
                if (IsPicture(column))
                    gc = new DataGridViewImageColumn { ImageLayout = DataGridViewImageCellLayout.Normal, ValuesAreIcons = false };
                else
                    gc = new DataGridViewTextBoxColumn { DataPropertyName = column.FieldName };
                gc.Name = column.Name ?? column.FieldName;
                gc.HeaderText = column.Caption ?? column.FieldName;
                gc.Width = column.Width;
                gc.FillWeight = Math.Max(1, column.Width);
                gc.Tag = column;
                // In this stub, clicking a column header never sorts. A DevExpress GridView sorts
                // by a column when its header is clicked, unless sorting is turned off.
                gc.SortMode = DataGridViewColumnSortMode.NotSortable;
                gc.ReadOnly = !column.OptionsColumn.AllowEdit || column.OptionsColumn.ReadOnly;
                if (column.AppearanceCell.Options.UseTextOptions)
                {
                    var align = column.AppearanceCell.TextOptions.HAlignment;
                    gc.DefaultCellStyle.Alignment = align == HorzAlignment.Far ? DataGridViewContentAlignment.MiddleRight
                        : align == HorzAlignment.Center ? DataGridViewContentAlignment.MiddleCenter : DataGridViewContentAlignment.MiddleLeft;
                }
                _grid.Columns.Add(gc);
            }
            var behavior = view.OptionsBehavior;
            _grid.ReadOnly = behavior.ReadOnly || !behavior.Editable;
            _grid.AllowUserToAddRows = behavior.AllowAddRows == DefaultBoolean.True;
            _grid.AllowUserToDeleteRows = behavior.AllowDeleteRows == DefaultBoolean.True;
            _grid.RowHeadersVisible = view.OptionsView.ShowIndicator;
            _grid.AutoSizeColumnsMode = view.OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
        }

        private static bool IsPicture(GridColumn column) => column.ColumnEdit is RepositoryItemCheckEdit check && check.PictureChecked != null;

        private void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0 || !(_grid.Columns[e.ColumnIndex].Tag is GridColumn column))
                return;
            if (IsPicture(column))
            {
                var value = GridView.ReadField(_grid.Rows[e.RowIndex].DataBoundItem, column.FieldName);
                e.Value = value is bool b && b ? ((RepositoryItemCheckEdit)column.ColumnEdit).PictureChecked : NoPicture;
            }
            else
                e.Value = GridView.Format(column, e.Value);
            e.FormattingApplied = true;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        private GridControl _gridControl;

        public string Name { get; set; }
        public GridControl GridControl { get => _gridControl; set { _gridControl = value; value?.Sync(); } }
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { GridControl?.Sync(); }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum DrawFocusRectStyle { CellFocus, RowFocus, RowFullFocus }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; }
        public DefaultBoolean AllowDeleteRows { get; set; }
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; }
    }

    public class GridOptionsView
    {
        public bool ColumnAutoWidth { get; set; } = true;
        /// <summary>
        /// ShowGroupPanel is stored but never read, so no group panel appears in this stub.
        /// DevExpress shows the group panel while this is true, which is its default.
        /// </summary>
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    /// <summary>The columns and options of a GridControl, and access to its rows by row handle (list index).</summary>
    public class GridView : BaseView
    {
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        /// <summary>
        /// FocusRectStyle and the focused-cell appearance are only kept. This grid always
        /// highlights the whole focused row, whatever these settings say.
        /// </summary>
        public DrawFocusRectStyle FocusRectStyle { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        private BindingSource Source => GridControl?.Source;

        /// <summary>Number of rows shown.</summary>
        public int RowCount => Source?.Count ?? 0;

        /// <summary>Handle (list index) of the focused row, -1 when there is none; setting it focuses that row.</summary>
        public int FocusedRowHandle
        {
            get => RowCount > 0 ? Source.Position : -1;
            set { if (value >= 0 && value < RowCount) Source.Position = value; }
        }

        /// <summary>
        /// Row handles in this stub are indexes into the bound list. In DevExpress, row handles
        /// follow the view's own row order, which can differ from the list once rows are sorted or
        /// grouped.
        /// </summary>
        public object GetRow(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount ? Source[rowHandle] : null;

        public object GetFocusedRow() => GetRow(FocusedRowHandle);

        /// <summary>The view selects one row at a time: the focused one.</summary>
        public int[] GetSelectedRows() => FocusedRowHandle >= 0 ? new[] { FocusedRowHandle } : new int[0];

        public object GetRowCellValue(int rowHandle, GridColumn column) => ReadField(GetRow(rowHandle), column.FieldName);

        /// <summary>The text the cell shows ("" for a picture column, which shows no text).</summary>
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) =>
            column.ColumnEdit is RepositoryItemCheckEdit check && check.PictureChecked != null ? "" : Format(column, GetRowCellValue(rowHandle, column));

        /// <summary>Re-reads the bound objects so changed properties show; the focused row stays.</summary>
        public void RefreshData()
        {
            if (Source == null)
                return;
            int focused = Source.Position;
            Source.ResetBindings(false);
            if (focused >= 0 && focused < Source.Count)
                Source.Position = focused;
        }

        public void RefreshRow(int rowHandle)
        {
            if (rowHandle >= 0 && rowHandle < RowCount)
                Source.ResetItem(rowHandle);
        }

        internal static object ReadField(object row, string fieldName) =>
            row == null ? null : TypeDescriptor.GetProperties(row).Find(fieldName, true)?.GetValue(row);

        internal static string Format(GridColumn column, object value)
        {
            if (value == null || value == DBNull.Value)
                return "";
            var format = column.DisplayFormat.FormatString;
            if (!string.IsNullOrEmpty(format))
                return format.Contains("{0") ? string.Format(CultureInfo.CurrentCulture, format, value)
                    : value is IFormattable f ? f.ToString(format, CultureInfo.CurrentCulture) : value.ToString();
            if (value is DateTime date && date.TimeOfDay == TimeSpan.Zero)
                return date.ToString("d", CultureInfo.CurrentCulture);
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class ColumnOptions
    {
        public bool AllowEdit { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridColumn
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public string FieldName { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public RepositoryItem ColumnEdit { get; set; }
        public ColumnOptions OptionsColumn { get; } = new ColumnOptions();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
    }
}
