/*
 * Shows a read-only DevExpress grid of DocumentEntity rows, bound through a BindingSource. Callers
 * push data with LoadData or ClearData, repaint after changing entities with RefreshData or
 * RefreshDataRow, and read back the focused row or the selected rows. The columns, layout and
 * check-box picture are built once in InitializeComponent. The constructor must run it before any
 * member touches the grid fields.
 */
using DevExpress.XtraGrid.Views.Base;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using dalriRaPSPLinks.Models;

namespace dalriRaPSPLinks.UI
{
    public class XtraUserControlDocumentList : DevExpress.XtraEditors.XtraUserControl
    {
        //components
        private IContainer components;

        //methods
        //constructors
        public XtraUserControlDocumentList()
        {
            InitializeComponent();
        }
        //public
        public void LoadData(List<DocumentEntity> list)
        {
            // The list is bound as given. Later edits to its entities reach the grid through
            // RefreshData or RefreshDataRow.
            bindingSourceDocumentList.DataSource = list;
        }
        public void ClearData()
        {
            // Null empties the grid but keeps its columns, since those are defined in
            // InitializeComponent rather than generated from the data.
            bindingSourceDocumentList.DataSource = null;
        }
        public void RefreshData()
        {
            gridViewDocumentList.RefreshData();
        }
        /// <summary>
        /// rowHandle is a grid row handle. After sorting or filtering, it need not equal the item's
        /// index in the loaded list.
        /// </summary>
        public void RefreshDataRow(int rowHandle)
        {
            gridViewDocumentList.RefreshRow(rowHandle);
        }
        //protected
        protected override void Dispose(bool disposing)
        {
            // components owns the BindingSource, which was created with this container, so
            // disposing it releases the binding source too.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        //private
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.bindingSourceDocumentList = new System.Windows.Forms.BindingSource(this.components);
            this.layoutControlMain = new DevExpress.XtraLayout.LayoutControl();
            this.gridControlDocumentList = new DevExpress.XtraGrid.GridControl();
            this.gridViewDocumentList = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.colPaymentLinkSet = new DevExpress.XtraGrid.Columns.GridColumn();
            this.repositoryItemCheckEditPaymentSet = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
            this.colDocumentId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentDate = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentNumber = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCustomerFullName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colCustomerEmail = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentCurrency = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentValuePLN = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPaymentLink = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colDocumentNote = new DevExpress.XtraGrid.Columns.GridColumn();
            this.colPaymentId = new DevExpress.XtraGrid.Columns.GridColumn();
            this.layoutControlGroupMain = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemGrid = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDocumentList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).BeginInit();
            this.layoutControlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDocumentList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDocumentList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditPaymentSet)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // bindingSourceDocumentList
            // 
            this.bindingSourceDocumentList.DataSource = typeof(dalriRaPSPLinks.Models.DocumentEntity);
            // 
            // layoutControlMain
            // 
            this.layoutControlMain.AllowCustomization = false;
            this.layoutControlMain.Controls.Add(this.gridControlDocumentList);
            this.layoutControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControlMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlMain.Name = "layoutControlMain";
            this.layoutControlMain.Root = this.layoutControlGroupMain;
            this.layoutControlMain.Size = new System.Drawing.Size(755, 376);
            this.layoutControlMain.TabIndex = 0;
            this.layoutControlMain.Text = "Okno";
            // 
            // gridControlDocumentList
            // 
            this.gridControlDocumentList.DataSource = this.bindingSourceDocumentList;
            this.gridControlDocumentList.Location = new System.Drawing.Point(12, 28);
            this.gridControlDocumentList.MainView = this.gridViewDocumentList;
            this.gridControlDocumentList.Name = "gridControlDocumentList";
            this.gridControlDocumentList.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemCheckEditPaymentSet});
            this.gridControlDocumentList.Size = new System.Drawing.Size(731, 336);
            this.gridControlDocumentList.TabIndex = 4;
            this.gridControlDocumentList.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewDocumentList});
            // 
            // gridViewDocumentList
            // 
            this.gridViewDocumentList.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.colPaymentLinkSet,
            this.colDocumentId,
            this.colDocumentDate,
            this.colDocumentNumber,
            this.colCustomerFullName,
            this.colCustomerEmail,
            this.colDocumentValue,
            this.colDocumentCurrency,
            this.colDocumentValuePLN,
            this.colPaymentLink,
            this.colDocumentNote,
            this.colPaymentId});
            this.gridViewDocumentList.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewDocumentList.GridControl = this.gridControlDocumentList;
            this.gridViewDocumentList.Name = "gridViewDocumentList";
            this.gridViewDocumentList.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewDocumentList.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewDocumentList.OptionsBehavior.Editable = false;
            this.gridViewDocumentList.OptionsBehavior.ReadOnly = true;
            this.gridViewDocumentList.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridViewDocumentList.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewDocumentList.OptionsView.ColumnAutoWidth = false;
            this.gridViewDocumentList.OptionsView.ShowGroupPanel = false;
            this.gridViewDocumentList.OptionsView.ShowIndicator = false;
            // 
            // colPaymentLinkSet
            // 
            this.colPaymentLinkSet.Caption = "Link aktywny";
            this.colPaymentLinkSet.ColumnEdit = this.repositoryItemCheckEditPaymentSet;
            this.colPaymentLinkSet.FieldName = "PaymentLinkSet";
            this.colPaymentLinkSet.Name = "colPaymentLinkSet";
            this.colPaymentLinkSet.Visible = true;
            this.colPaymentLinkSet.VisibleIndex = 0;
            this.colPaymentLinkSet.Width = 70;
            // 
            // repositoryItemCheckEditPaymentSet
            // 
            this.repositoryItemCheckEditPaymentSet.AutoHeight = false;
            this.repositoryItemCheckEditPaymentSet.Caption = "Link ustawiony";
            this.repositoryItemCheckEditPaymentSet.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.UserDefined;
            this.repositoryItemCheckEditPaymentSet.Name = "repositoryItemCheckEditPaymentSet";
            this.repositoryItemCheckEditPaymentSet.PictureChecked = global::dalriRaPSPLinks.Properties.Resources.link_26;
            // 
            // colDocumentId
            // 
            this.colDocumentId.Caption = "Id w systemie";
            this.colDocumentId.FieldName = "DocumentId";
            this.colDocumentId.Name = "colDocumentId";
            this.colDocumentId.Visible = true;
            this.colDocumentId.VisibleIndex = 1;
            // 
            // colDocumentDate
            // 
            this.colDocumentDate.Caption = "Data";
            this.colDocumentDate.FieldName = "DocumentDate";
            this.colDocumentDate.Name = "colDocumentDate";
            this.colDocumentDate.Visible = true;
            this.colDocumentDate.VisibleIndex = 2;
            this.colDocumentDate.Width = 70;
            // 
            // colDocumentNumber
            // 
            this.colDocumentNumber.Caption = "Numer";
            this.colDocumentNumber.FieldName = "DocumentNumber";
            this.colDocumentNumber.Name = "colDocumentNumber";
            this.colDocumentNumber.Visible = true;
            this.colDocumentNumber.VisibleIndex = 3;
            this.colDocumentNumber.Width = 120;
            // 
            // colCustomerFullName
            // 
            this.colCustomerFullName.Caption = "Klient (nazwa pełna)";
            this.colCustomerFullName.FieldName = "CustomerFullName";
            this.colCustomerFullName.Name = "colCustomerFullName";
            this.colCustomerFullName.Visible = true;
            this.colCustomerFullName.VisibleIndex = 4;
            this.colCustomerFullName.Width = 160;
            // 
            // colCustomerEmail
            // 
            this.colCustomerEmail.Caption = "Klient (e-mail)";
            this.colCustomerEmail.FieldName = "CustomerEmail";
            this.colCustomerEmail.Name = "colCustomerEmail";
            this.colCustomerEmail.Visible = true;
            this.colCustomerEmail.VisibleIndex = 5;
            this.colCustomerEmail.Width = 140;
            // 
            // colDocumentValue
            // 
            this.colDocumentValue.AppearanceCell.Options.UseTextOptions = true;
            this.colDocumentValue.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colDocumentValue.Caption = "Wartość";
            this.colDocumentValue.DisplayFormat.FormatString = "{0:N2}";
            this.colDocumentValue.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.colDocumentValue.FieldName = "DocumentValue";
            this.colDocumentValue.Name = "colDocumentValue";
            this.colDocumentValue.Visible = true;
            this.colDocumentValue.VisibleIndex = 6;
            this.colDocumentValue.Width = 80;
            // 
            // colDocumentCurrency
            // 
            this.colDocumentCurrency.AppearanceCell.Options.UseTextOptions = true;
            this.colDocumentCurrency.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colDocumentCurrency.Caption = "Waluta";
            this.colDocumentCurrency.FieldName = "DocumentCurrency";
            this.colDocumentCurrency.Name = "colDocumentCurrency";
            this.colDocumentCurrency.Visible = true;
            this.colDocumentCurrency.VisibleIndex = 7;
            this.colDocumentCurrency.Width = 60;
            // 
            // colDocumentValuePLN
            // 
            this.colDocumentValuePLN.AppearanceCell.Options.UseTextOptions = true;
            this.colDocumentValuePLN.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.colDocumentValuePLN.Caption = "Wartość PLN";
            this.colDocumentValuePLN.DisplayFormat.FormatString = "{0:N2}";
            this.colDocumentValuePLN.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Custom;
            this.colDocumentValuePLN.FieldName = "DocumentValuePLN";
            this.colDocumentValuePLN.Name = "colDocumentValuePLN";
            this.colDocumentValuePLN.Visible = true;
            this.colDocumentValuePLN.VisibleIndex = 8;
            this.colDocumentValuePLN.Width = 80;
            // 
            // colPaymentLink
            // 
            this.colPaymentLink.Caption = "Link do płatności";
            this.colPaymentLink.FieldName = "PaymentLink";
            this.colPaymentLink.Name = "colPaymentLink";
            this.colPaymentLink.Visible = true;
            this.colPaymentLink.VisibleIndex = 9;
            this.colPaymentLink.Width = 240;
            // 
            // colDocumentNote
            // 
            this.colDocumentNote.Caption = "Uwagi";
            this.colDocumentNote.FieldName = "DocumentNote";
            this.colDocumentNote.Name = "colDocumentNote";
            this.colDocumentNote.Visible = true;
            this.colDocumentNote.VisibleIndex = 10;
            this.colDocumentNote.Width = 200;
            // 
            // colPaymentId
            // 
            this.colPaymentId.Caption = "Id płatności";
            this.colPaymentId.FieldName = "PaymentId";
            this.colPaymentId.Name = "colPaymentId";
            this.colPaymentId.Width = 40;
            // 
            // layoutControlGroupMain
            // 
            this.layoutControlGroupMain.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupMain.GroupBordersVisible = false;
            this.layoutControlGroupMain.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemGrid});
            this.layoutControlGroupMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupMain.Name = "layoutControlGroupMain";
            this.layoutControlGroupMain.Size = new System.Drawing.Size(755, 376);
            this.layoutControlGroupMain.TextVisible = false;
            // 
            // layoutControlItemGrid
            // 
            this.layoutControlItemGrid.Control = this.gridControlDocumentList;
            this.layoutControlItemGrid.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemGrid.Name = "layoutControlItemGrid";
            this.layoutControlItemGrid.Size = new System.Drawing.Size(735, 356);
            this.layoutControlItemGrid.Text = "Lista dokumentów";
            this.layoutControlItemGrid.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemGrid.TextSize = new System.Drawing.Size(86, 13);
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControlMain);
            this.Name = "XtraUserControlDocumentList";
            this.Size = new System.Drawing.Size(755, 376);
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceDocumentList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).EndInit();
            this.layoutControlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlDocumentList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewDocumentList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.repositoryItemCheckEditPaymentSet)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemGrid)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraLayout.LayoutControl layoutControlMain;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupMain;
        private DevExpress.XtraGrid.GridControl gridControlDocumentList;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewDocumentList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemGrid;
        private System.Windows.Forms.BindingSource bindingSourceDocumentList;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentId;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentDate;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentNumber;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentNote;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentValue;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentCurrency;
        private DevExpress.XtraGrid.Columns.GridColumn colDocumentValuePLN;
        private DevExpress.XtraGrid.Columns.GridColumn colCustomerFullName;
        private DevExpress.XtraGrid.Columns.GridColumn colCustomerEmail;
        private DevExpress.XtraGrid.Columns.GridColumn colPaymentLinkSet;
        /// <summary>
        /// Bound to PaymentId but never made Visible, so this column starts hidden.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn colPaymentId;
        private DevExpress.XtraGrid.Columns.GridColumn colPaymentLink;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditPaymentSet;

        //properties
        public DocumentEntity FocusedItem
        {
            get
            {
                // The as cast yields null when no row is focused or the focused row is not a
                // DocumentEntity, for example after ClearData.
                return gridViewDocumentList.GetFocusedRow() as DocumentEntity;
            }
        }
        public List<DocumentEntity> SelectedItems
        {
            get
            {
                return GetSelectedItems();
            }
        }
        //functions
        private List<DocumentEntity> GetSelectedItems()
        {
            // An empty selection gives an empty list, never null. Items follow the order
            // GetSelectedRows returns.
            List<DocumentEntity> list = new List<DocumentEntity>();
            foreach (int rowHandle in gridViewDocumentList.GetSelectedRows())
            {
                // Unlike FocusedItem, this is a direct cast, so a row of another type throws
                // InvalidCastException.
                list.Add((DocumentEntity)gridViewDocumentList.GetRow(rowHandle));
            }
            return list;
        }
    }
}
