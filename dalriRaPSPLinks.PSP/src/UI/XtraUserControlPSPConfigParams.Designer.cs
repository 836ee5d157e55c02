namespace dalriRaPSPLinks.UI
{
    partial class XtraUserControlPSPConfigParams
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.layoutControlMain = new DevExpress.XtraLayout.LayoutControl();
            this.gridControlConfigParams = new DevExpress.XtraGrid.GridControl();
            this.bindingSourceConfigParams = new System.Windows.Forms.BindingSource();
            this.gridViewConfigParams = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.gridColumnKey = new DevExpress.XtraGrid.Columns.GridColumn();
            this.gridColumnValue = new DevExpress.XtraGrid.Columns.GridColumn();
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemGrid = new DevExpress.XtraLayout.LayoutControlItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).BeginInit();
            this.layoutControlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControlConfigParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceConfigParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewConfigParams)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControlMain
            // 
            this.layoutControlMain.AllowCustomization = false;
            this.layoutControlMain.Controls.Add(this.gridControlConfigParams);
            this.layoutControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControlMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlMain.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.layoutControlMain.Name = "layoutControlMain";
            this.layoutControlMain.Root = this.layoutControlGroup1;
            this.layoutControlMain.Size = new System.Drawing.Size(532, 337);
            this.layoutControlMain.TabIndex = 0;
            this.layoutControlMain.Text = "layoutControl1";
            // 
            // gridControlConfigParams
            // 
            this.gridControlConfigParams.DataSource = this.bindingSourceConfigParams;
            this.gridControlConfigParams.EmbeddedNavigator.Margin = new System.Windows.Forms.Padding(3, 5, 3, 5);
            this.gridControlConfigParams.Location = new System.Drawing.Point(16, 35);
            this.gridControlConfigParams.MainView = this.gridViewConfigParams;
            this.gridControlConfigParams.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.gridControlConfigParams.Name = "gridControlConfigParams";
            this.gridControlConfigParams.Size = new System.Drawing.Size(500, 286);
            this.gridControlConfigParams.TabIndex = 4;
            this.gridControlConfigParams.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewConfigParams});
            // 
            // bindingSourceConfigParams
            // 
            this.bindingSourceConfigParams.DataSource = typeof(dorvaRel.Helpers.Classes.Collections.SerializableKeyValuePair);
            // 
            // gridViewConfigParams
            // 
            this.gridViewConfigParams.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColumnKey,
            this.gridColumnValue});
            this.gridViewConfigParams.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFullFocus;
            this.gridViewConfigParams.GridControl = this.gridControlConfigParams;
            this.gridViewConfigParams.Name = "gridViewConfigParams";
            this.gridViewConfigParams.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewConfigParams.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridViewConfigParams.OptionsView.ShowGroupPanel = false;
            this.gridViewConfigParams.OptionsView.ShowIndicator = false;
            // 
            // gridColumnKey
            // 
            this.gridColumnKey.Caption = "Nazwa";
            this.gridColumnKey.FieldName = "Key";
            this.gridColumnKey.Name = "gridColumnKey";
            this.gridColumnKey.OptionsColumn.AllowEdit = false;
            this.gridColumnKey.OptionsColumn.ReadOnly = true;
            this.gridColumnKey.Visible = true;
            this.gridColumnKey.VisibleIndex = 0;
            // 
            // gridColumnValue
            // 
            this.gridColumnValue.Caption = "Wartość";
            this.gridColumnValue.FieldName = "Value";
            this.gridColumnValue.Name = "gridColumnValue";
            this.gridColumnValue.Visible = true;
            this.gridColumnValue.VisibleIndex = 1;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemGrid});
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(532, 337);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItemGrid
            // 
            this.layoutControlItemGrid.Control = this.gridControlConfigParams;
            this.layoutControlItemGrid.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemGrid.Name = "layoutControlItemGrid";
            this.layoutControlItemGrid.Size = new System.Drawing.Size(506, 311);
            this.layoutControlItemGrid.Text = "Parametry konfiguracji";
            this.layoutControlItemGrid.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemGrid.TextSize = new System.Drawing.Size(129, 16);
            // 
            // XtraUserControlPSPConfigParams
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControlMain);
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.Name = "XtraUserControlPSPConfigParams";
            this.Size = new System.Drawing.Size(532, 337);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).EndInit();
            this.layoutControlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gridControlConfigParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceConfigParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridViewConfigParams)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemGrid)).EndInit();
            this.ResumeLayout(false);

        }

        private DevExpress.XtraLayout.LayoutControl layoutControlMain;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraGrid.GridControl gridControlConfigParams;
        private DevExpress.XtraGrid.Views.Grid.GridView gridViewConfigParams;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemGrid;
        private System.Windows.Forms.BindingSource bindingSourceConfigParams;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnKey;
        private DevExpress.XtraGrid.Columns.GridColumn gridColumnValue;
    }
}
