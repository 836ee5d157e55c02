namespace dalriRaPSPLinks.UI
{
    partial class XtraUserControlProfileDetails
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
            this.components = new System.ComponentModel.Container();
            this.layoutControlMain = new DevExpress.XtraLayout.LayoutControl();
            this.textEditProfileName = new DevExpress.XtraEditors.TextEdit();
            this.lookUpEditSystem = new DevExpress.XtraEditors.LookUpEdit();
            this.bindingSourceSystemList = new System.Windows.Forms.BindingSource(this.components);
            this.lookUpEditPSP = new DevExpress.XtraEditors.LookUpEdit();
            this.bindingSourcePSPList = new System.Windows.Forms.BindingSource(this.components);
            this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemPSP = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemSystem = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemProfileName = new DevExpress.XtraLayout.LayoutControlItem();
            this.dxErrorProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).BeginInit();
            this.layoutControlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textEditProfileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSystemList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPSP.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourcePSPList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPSP)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemProfileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControlMain
            // 
            this.layoutControlMain.AllowCustomization = false;
            this.layoutControlMain.Controls.Add(this.textEditProfileName);
            this.layoutControlMain.Controls.Add(this.lookUpEditSystem);
            this.layoutControlMain.Controls.Add(this.lookUpEditPSP);
            this.layoutControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControlMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlMain.Name = "layoutControlMain";
            this.layoutControlMain.Root = this.layoutControlGroup1;
            this.layoutControlMain.Size = new System.Drawing.Size(445, 153);
            this.layoutControlMain.TabIndex = 0;
            this.layoutControlMain.Text = "layoutControl1";
            // 
            // textEditProfileName
            // 
            this.textEditProfileName.Location = new System.Drawing.Point(12, 28);
            this.textEditProfileName.Name = "textEditProfileName";
            this.textEditProfileName.Size = new System.Drawing.Size(421, 20);
            this.textEditProfileName.StyleController = this.layoutControlMain;
            this.textEditProfileName.TabIndex = 6;
            // 
            // lookUpEditSystem
            // 
            this.lookUpEditSystem.Location = new System.Drawing.Point(12, 108);
            this.lookUpEditSystem.Name = "lookUpEditSystem";
            this.lookUpEditSystem.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookUpEditSystem.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Item1", "Nazwa")});
            this.lookUpEditSystem.Properties.DataSource = this.bindingSourceSystemList;
            this.lookUpEditSystem.Properties.DisplayMember = "Item1";
            this.lookUpEditSystem.Properties.NullText = "Wybierz z listy";
            this.lookUpEditSystem.Properties.ValueMember = "Item2";
            this.lookUpEditSystem.Size = new System.Drawing.Size(421, 20);
            this.lookUpEditSystem.StyleController = this.layoutControlMain;
            this.lookUpEditSystem.TabIndex = 5;
            // 
            // lookUpEditPSP
            // 
            this.lookUpEditPSP.Location = new System.Drawing.Point(12, 68);
            this.lookUpEditPSP.Name = "lookUpEditPSP";
            this.lookUpEditPSP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.lookUpEditPSP.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Item1", "Nazwa")});
            this.lookUpEditPSP.Properties.DataSource = this.bindingSourcePSPList;
            this.lookUpEditPSP.Properties.DisplayMember = "Item1";
            this.lookUpEditPSP.Properties.NullText = "Wybierz z listy";
            this.lookUpEditPSP.Properties.ValueMember = "Item2";
            this.lookUpEditPSP.Size = new System.Drawing.Size(421, 20);
            this.lookUpEditPSP.StyleController = this.layoutControlMain;
            this.lookUpEditPSP.TabIndex = 4;
            // 
            // layoutControlGroup1
            // 
            this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroup1.GroupBordersVisible = false;
            this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemPSP,
            this.layoutControlItemSystem,
            this.layoutControlItemProfileName});
            this.layoutControlGroup1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroup1.Name = "layoutControlGroup1";
            this.layoutControlGroup1.Size = new System.Drawing.Size(445, 153);
            this.layoutControlGroup1.TextVisible = false;
            // 
            // layoutControlItemPSP
            // 
            this.layoutControlItemPSP.Control = this.lookUpEditPSP;
            this.layoutControlItemPSP.Location = new System.Drawing.Point(0, 40);
            this.layoutControlItemPSP.Name = "layoutControlItemPSP";
            this.layoutControlItemPSP.Size = new System.Drawing.Size(425, 40);
            this.layoutControlItemPSP.Text = "Dostawca płatności internetowych";
            this.layoutControlItemPSP.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemPSP.TextSize = new System.Drawing.Size(165, 13);
            // 
            // layoutControlItemSystem
            // 
            this.layoutControlItemSystem.Control = this.lookUpEditSystem;
            this.layoutControlItemSystem.Location = new System.Drawing.Point(0, 80);
            this.layoutControlItemSystem.Name = "layoutControlItemSystem";
            this.layoutControlItemSystem.Size = new System.Drawing.Size(425, 53);
            this.layoutControlItemSystem.Text = "Program handlowy (fakturujący)";
            this.layoutControlItemSystem.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemSystem.TextSize = new System.Drawing.Size(165, 13);
            // 
            // layoutControlItemProfileName
            // 
            this.layoutControlItemProfileName.Control = this.textEditProfileName;
            this.layoutControlItemProfileName.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemProfileName.Name = "layoutControlItemProfileName";
            this.layoutControlItemProfileName.Size = new System.Drawing.Size(425, 40);
            this.layoutControlItemProfileName.Text = "Nazwa profilu";
            this.layoutControlItemProfileName.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemProfileName.TextSize = new System.Drawing.Size(165, 13);
            // 
            // dxErrorProvider1
            // 
            this.dxErrorProvider1.ContainerControl = this;
            // 
            // XtraUserControlProfileDetails
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.layoutControlMain);
            this.Name = "XtraUserControlProfileDetails";
            this.Size = new System.Drawing.Size(445, 153);
            this.Load += new System.EventHandler(this.XtraUserControlProfileDetails_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).EndInit();
            this.layoutControlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.textEditProfileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceSystemList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditPSP.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourcePSPList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroup1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemPSP)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemProfileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dxErrorProvider1)).EndInit();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraLayout.LayoutControl layoutControlMain;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditSystem;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditPSP;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemPSP;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemSystem;
        private DevExpress.XtraEditors.TextEdit textEditProfileName;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemProfileName;
        private System.Windows.Forms.BindingSource bindingSourceSystemList;
        private System.Windows.Forms.BindingSource bindingSourcePSPList;
        private DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider dxErrorProvider1;
    }
}
