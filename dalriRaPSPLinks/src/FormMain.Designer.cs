namespace dalriRaPSPLinks
{
    partial class FormMain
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
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject1 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject2 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject3 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject4 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject5 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject6 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject7 = new DevExpress.Utils.SerializableAppearanceObject();
            DevExpress.Utils.SerializableAppearanceObject serializableAppearanceObject8 = new DevExpress.Utils.SerializableAppearanceObject();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
            this.layoutControlMain = new DevExpress.XtraLayout.LayoutControl();
            this.checkEditMaskURL = new DevExpress.XtraEditors.CheckEdit();
            this.barManagerPopUps = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.barButtonItemRegisterAccountCashBill = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRegisterProgram = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemRegisterAccountTPay = new DevExpress.XtraBars.BarButtonItem();
            this.barButtonItemHelp = new DevExpress.XtraBars.BarButtonItem();
            this.dateEditDateTo = new DevExpress.XtraEditors.DateEdit();
            this.simpleButtonCopyPaymentLink = new DevExpress.XtraEditors.SimpleButton();
            this.dropDownButtonSettings = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuSettings = new DevExpress.XtraBars.PopupMenu(this.components);
            this.dropDownButtonRegisterAccount = new DevExpress.XtraEditors.DropDownButton();
            this.popupMenuRegisterAccount = new DevExpress.XtraBars.PopupMenu(this.components);
            this.checkEditSandboxMode = new DevExpress.XtraEditors.CheckEdit();
            this.dateEditDateSince = new DevExpress.XtraEditors.DateEdit();
            this.simpleButtonRemovePaymentLink = new DevExpress.XtraEditors.SimpleButton();
            this.simpleButtonCreatePaymentLink = new DevExpress.XtraEditors.SimpleButton();
            this.lookUpEditProfileChooser = new DevExpress.XtraEditors.LookUpEdit();
            this.bindingSourceProfileChooser = new System.Windows.Forms.BindingSource(this.components);
            this.simpleButtonLoadDocumentList = new DevExpress.XtraEditors.SimpleButton();
            this.xtraUserControlDocumentList1 = new dalriRaPSPLinks.UI.XtraUserControlDocumentList();
            this.layoutControlGroupMain = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemDocumentListGrid = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemCreatePaymentLink = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlGroupDocumentListFilter = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItemLoadDocumentList = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemFiltrDocumentDateSince = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemFiltrDocumentDateTo = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem1 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItemProfileChooser = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemRegisterAccount = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItemCopyPaymentLink = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem3 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItemRemovePaymentLink = new DevExpress.XtraLayout.LayoutControlItem();
            this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
            this.layoutControlItemSettings = new DevExpress.XtraLayout.LayoutControlItem();
            this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            this.defaultLookAndFeel1 = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
            this.barButtonItemRegisterAccountPrzelewy24 = new DevExpress.XtraBars.BarButtonItem();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).BeginInit();
            this.layoutControlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMaskURL.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopUps)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateTo.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateTo.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRegisterAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSandboxMode.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateSince.Properties.CalendarTimeProperties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateSince.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditProfileChooser.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceProfileChooser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDocumentListGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCreatePaymentLink)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupDocumentListFilter)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemLoadDocumentList)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemFiltrDocumentDateSince)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemFiltrDocumentDateTo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemProfileChooser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRegisterAccount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCopyPaymentLink)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRemovePaymentLink)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSettings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).BeginInit();
            this.SuspendLayout();
            // 
            // layoutControlMain
            // 
            this.layoutControlMain.Controls.Add(this.checkEditMaskURL);
            this.layoutControlMain.Controls.Add(this.dateEditDateTo);
            this.layoutControlMain.Controls.Add(this.simpleButtonCopyPaymentLink);
            this.layoutControlMain.Controls.Add(this.dropDownButtonSettings);
            this.layoutControlMain.Controls.Add(this.dropDownButtonRegisterAccount);
            this.layoutControlMain.Controls.Add(this.checkEditSandboxMode);
            this.layoutControlMain.Controls.Add(this.dateEditDateSince);
            this.layoutControlMain.Controls.Add(this.simpleButtonRemovePaymentLink);
            this.layoutControlMain.Controls.Add(this.simpleButtonCreatePaymentLink);
            this.layoutControlMain.Controls.Add(this.lookUpEditProfileChooser);
            this.layoutControlMain.Controls.Add(this.simpleButtonLoadDocumentList);
            this.layoutControlMain.Controls.Add(this.xtraUserControlDocumentList1);
            this.layoutControlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.layoutControlMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlMain.Name = "layoutControlMain";
            this.layoutControlMain.Root = this.layoutControlGroupMain;
            this.layoutControlMain.Size = new System.Drawing.Size(984, 561);
            this.layoutControlMain.TabIndex = 0;
            this.layoutControlMain.Text = "Okno";
            // 
            // checkEditMaskURL
            // 
            this.checkEditMaskURL.Location = new System.Drawing.Point(316, 527);
            this.checkEditMaskURL.MenuManager = this.barManagerPopUps;
            this.checkEditMaskURL.Name = "checkEditMaskURL";
            this.checkEditMaskURL.Properties.Caption = "Maskuj (skracaj) linki";
            this.checkEditMaskURL.Size = new System.Drawing.Size(135, 19);
            this.checkEditMaskURL.StyleController = this.layoutControlMain;
            this.checkEditMaskURL.TabIndex = 15;
            // 
            // barManagerPopUps
            // 
            this.barManagerPopUps.DockControls.Add(this.barDockControlTop);
            this.barManagerPopUps.DockControls.Add(this.barDockControlBottom);
            this.barManagerPopUps.DockControls.Add(this.barDockControlLeft);
            this.barManagerPopUps.DockControls.Add(this.barDockControlRight);
            this.barManagerPopUps.Form = this;
            this.barManagerPopUps.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.barButtonItemRegisterAccountCashBill,
            this.barButtonItemRegisterProgram,
            this.barButtonItemRegisterAccountTPay,
            this.barButtonItemHelp,
            this.barButtonItemRegisterAccountPrzelewy24});
            this.barManagerPopUps.MaxItemId = 6;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Size = new System.Drawing.Size(984, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 561);
            this.barDockControlBottom.Size = new System.Drawing.Size(984, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 561);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(984, 0);
            this.barDockControlRight.Size = new System.Drawing.Size(0, 561);
            // 
            // barButtonItemRegisterAccountCashBill
            // 
            this.barButtonItemRegisterAccountCashBill.Caption = "CashBill - rejestracja konta";
            this.barButtonItemRegisterAccountCashBill.Id = 0;
            this.barButtonItemRegisterAccountCashBill.Name = "barButtonItemRegisterAccountCashBill";
            this.barButtonItemRegisterAccountCashBill.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRegisterAccountCashBill_ItemClick);
            // 
            // barButtonItemRegisterProgram
            // 
            this.barButtonItemRegisterProgram.Caption = "Wprowadź licencję";
            this.barButtonItemRegisterProgram.Id = 1;
            this.barButtonItemRegisterProgram.Name = "barButtonItemRegisterProgram";
            this.barButtonItemRegisterProgram.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRegisterProgram_ItemClick);
            // 
            // barButtonItemRegisterAccountTPay
            // 
            this.barButtonItemRegisterAccountTPay.Caption = "TPay - rejestracja konta";
            this.barButtonItemRegisterAccountTPay.Id = 2;
            this.barButtonItemRegisterAccountTPay.Name = "barButtonItemRegisterAccountTPay";
            this.barButtonItemRegisterAccountTPay.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRegisterAccountTPay_ItemClick);
            // 
            // barButtonItemHelp
            // 
            this.barButtonItemHelp.Caption = "Pomoc";
            this.barButtonItemHelp.Id = 4;
            this.barButtonItemHelp.Name = "barButtonItemHelp";
            this.barButtonItemHelp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemHelp_ItemClick);
            // 
            // dateEditDateTo
            // 
            this.dateEditDateTo.EditValue = null;
            this.dateEditDateTo.Location = new System.Drawing.Point(334, 489);
            this.dateEditDateTo.MenuManager = this.barManagerPopUps;
            this.dateEditDateTo.Name = "dateEditDateTo";
            this.dateEditDateTo.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDateTo.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDateTo.Size = new System.Drawing.Size(182, 20);
            this.dateEditDateTo.StyleController = this.layoutControlMain;
            this.dateEditDateTo.TabIndex = 14;
            // 
            // simpleButtonCopyPaymentLink
            // 
            this.simpleButtonCopyPaymentLink.Location = new System.Drawing.Point(455, 527);
            this.simpleButtonCopyPaymentLink.Name = "simpleButtonCopyPaymentLink";
            this.simpleButtonCopyPaymentLink.Size = new System.Drawing.Size(115, 22);
            this.simpleButtonCopyPaymentLink.StyleController = this.layoutControlMain;
            this.simpleButtonCopyPaymentLink.TabIndex = 13;
            this.simpleButtonCopyPaymentLink.Text = "Kopiuj link płatniczy";
            this.simpleButtonCopyPaymentLink.Click += new System.EventHandler(this.simpleButtonCopyPaymentLink_Click);
            // 
            // dropDownButtonSettings
            // 
            this.dropDownButtonSettings.DropDownControl = this.popupMenuSettings;
            this.dropDownButtonSettings.Location = new System.Drawing.Point(851, 527);
            this.dropDownButtonSettings.MenuManager = this.barManagerPopUps;
            this.dropDownButtonSettings.Name = "dropDownButtonSettings";
            this.dropDownButtonSettings.Size = new System.Drawing.Size(121, 22);
            this.dropDownButtonSettings.StyleController = this.layoutControlMain;
            this.dropDownButtonSettings.TabIndex = 12;
            this.dropDownButtonSettings.Text = "Opcje programu";
            // 
            // popupMenuSettings
            // 
            this.popupMenuSettings.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemHelp),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRegisterProgram)});
            this.popupMenuSettings.Manager = this.barManagerPopUps;
            this.popupMenuSettings.Name = "popupMenuSettings";
            // 
            // dropDownButtonRegisterAccount
            // 
            this.dropDownButtonRegisterAccount.DropDownControl = this.popupMenuRegisterAccount;
            this.dropDownButtonRegisterAccount.Location = new System.Drawing.Point(782, 26);
            this.dropDownButtonRegisterAccount.Name = "dropDownButtonRegisterAccount";
            this.dropDownButtonRegisterAccount.Size = new System.Drawing.Size(190, 22);
            this.dropDownButtonRegisterAccount.StyleController = this.layoutControlMain;
            this.dropDownButtonRegisterAccount.TabIndex = 11;
            this.dropDownButtonRegisterAccount.Text = "Zarejestruj konto";
            // 
            // popupMenuRegisterAccount
            // 
            this.popupMenuRegisterAccount.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRegisterAccountCashBill),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRegisterAccountTPay),
            new DevExpress.XtraBars.LinkPersistInfo(this.barButtonItemRegisterAccountPrzelewy24)});
            this.popupMenuRegisterAccount.Manager = this.barManagerPopUps;
            this.popupMenuRegisterAccount.Name = "popupMenuRegisterAccount";
            this.popupMenuRegisterAccount.ShowNavigationHeader = DevExpress.Utils.DefaultBoolean.False;
            // 
            // checkEditSandboxMode
            // 
            this.checkEditSandboxMode.EditValue = true;
            this.checkEditSandboxMode.Location = new System.Drawing.Point(164, 527);
            this.checkEditSandboxMode.Name = "checkEditSandboxMode";
            this.checkEditSandboxMode.Properties.Caption = "SANDBOX (tryb testowy)";
            this.checkEditSandboxMode.Size = new System.Drawing.Size(148, 19);
            this.checkEditSandboxMode.StyleController = this.layoutControlMain;
            this.checkEditSandboxMode.TabIndex = 10;
            // 
            // dateEditDateSince
            // 
            this.dateEditDateSince.EditValue = null;
            this.dateEditDateSince.Location = new System.Drawing.Point(123, 489);
            this.dateEditDateSince.Name = "dateEditDateSince";
            this.dateEditDateSince.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDateSince.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.dateEditDateSince.Size = new System.Drawing.Size(190, 20);
            this.dateEditDateSince.StyleController = this.layoutControlMain;
            this.dateEditDateSince.TabIndex = 9;
            // 
            // simpleButtonRemovePaymentLink
            // 
            this.simpleButtonRemovePaymentLink.Location = new System.Drawing.Point(574, 527);
            this.simpleButtonRemovePaymentLink.Name = "simpleButtonRemovePaymentLink";
            this.simpleButtonRemovePaymentLink.Size = new System.Drawing.Size(121, 22);
            this.simpleButtonRemovePaymentLink.StyleController = this.layoutControlMain;
            this.simpleButtonRemovePaymentLink.TabIndex = 8;
            this.simpleButtonRemovePaymentLink.Text = "Usuń link płatniczy";
            this.simpleButtonRemovePaymentLink.Click += new System.EventHandler(this.simpleButtonRemovePaymentLink_Click);
            // 
            // simpleButtonCreatePaymentLink
            // 
            this.simpleButtonCreatePaymentLink.Location = new System.Drawing.Point(12, 527);
            this.simpleButtonCreatePaymentLink.Name = "simpleButtonCreatePaymentLink";
            this.simpleButtonCreatePaymentLink.Size = new System.Drawing.Size(148, 22);
            this.simpleButtonCreatePaymentLink.StyleController = this.layoutControlMain;
            this.simpleButtonCreatePaymentLink.TabIndex = 7;
            this.simpleButtonCreatePaymentLink.Text = "Utwórz link płatniczy";
            this.simpleButtonCreatePaymentLink.Click += new System.EventHandler(this.simpleButtonCreatePaymentLink_Click);
            // 
            // lookUpEditProfileChooser
            // 
            this.lookUpEditProfileChooser.Location = new System.Drawing.Point(12, 28);
            this.lookUpEditProfileChooser.Name = "lookUpEditProfileChooser";
            this.lookUpEditProfileChooser.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus, "Dodaj", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject1, serializableAppearanceObject2, serializableAppearanceObject3, serializableAppearanceObject4, "", null, null, true),
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph, "Edytuj konfigurację", -1, true, true, false, DevExpress.XtraEditors.ImageLocation.MiddleCenter, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), serializableAppearanceObject5, serializableAppearanceObject6, serializableAppearanceObject7, serializableAppearanceObject8, "", null, null, true)});
            this.lookUpEditProfileChooser.Properties.Columns.AddRange(new DevExpress.XtraEditors.Controls.LookUpColumnInfo[] {
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Id", "Id", 33, DevExpress.Utils.FormatType.Numeric, "", false, DevExpress.Utils.HorzAlignment.Far),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("Name", "Name", 37, DevExpress.Utils.FormatType.None, "", true, DevExpress.Utils.HorzAlignment.Near),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("PSPId", "PSPId", 38, DevExpress.Utils.FormatType.Numeric, "", false, DevExpress.Utils.HorzAlignment.Far),
            new DevExpress.XtraEditors.Controls.LookUpColumnInfo("SystemId", "System Id", 58, DevExpress.Utils.FormatType.Numeric, "", false, DevExpress.Utils.HorzAlignment.Far)});
            this.lookUpEditProfileChooser.Properties.DataSource = this.bindingSourceProfileChooser;
            this.lookUpEditProfileChooser.Properties.DisplayMember = "Name";
            this.lookUpEditProfileChooser.Properties.NullText = "Wybierz profil";
            this.lookUpEditProfileChooser.Properties.ValueMember = "Id";
            this.lookUpEditProfileChooser.Properties.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.lookUpEditProfileChooser_Properties_ButtonPressed);
            this.lookUpEditProfileChooser.Size = new System.Drawing.Size(766, 20);
            this.lookUpEditProfileChooser.StyleController = this.layoutControlMain;
            this.lookUpEditProfileChooser.TabIndex = 6;
            this.lookUpEditProfileChooser.EditValueChanged += new System.EventHandler(this.lookUpEditProfileChooser_EditValueChanged);
            // 
            // bindingSourceProfileChooser
            // 
            this.bindingSourceProfileChooser.DataSource = typeof(dalriRaPSPLinks.Models.XML.ProfileNode);
            // 
            // simpleButtonLoadDocumentList
            // 
            this.simpleButtonLoadDocumentList.Location = new System.Drawing.Point(520, 489);
            this.simpleButtonLoadDocumentList.Name = "simpleButtonLoadDocumentList";
            this.simpleButtonLoadDocumentList.Size = new System.Drawing.Size(175, 22);
            this.simpleButtonLoadDocumentList.StyleController = this.layoutControlMain;
            this.simpleButtonLoadDocumentList.TabIndex = 5;
            this.simpleButtonLoadDocumentList.Text = "Wczytaj listę dokumentów";
            this.simpleButtonLoadDocumentList.Click += new System.EventHandler(this.simpleButtonLoadDocumentList_Click);
            // 
            // xtraUserControlDocumentList1
            // 
            this.xtraUserControlDocumentList1.Location = new System.Drawing.Point(12, 52);
            this.xtraUserControlDocumentList1.Name = "xtraUserControlDocumentList1";
            this.xtraUserControlDocumentList1.Size = new System.Drawing.Size(960, 401);
            this.xtraUserControlDocumentList1.TabIndex = 4;
            // 
            // layoutControlGroupMain
            // 
            this.layoutControlGroupMain.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
            this.layoutControlGroupMain.GroupBordersVisible = false;
            this.layoutControlGroupMain.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemDocumentListGrid,
            this.layoutControlItemCreatePaymentLink,
            this.layoutControlGroupDocumentListFilter,
            this.layoutControlItemProfileChooser,
            this.layoutControlItemRegisterAccount,
            this.layoutControlItemCopyPaymentLink,
            this.layoutControlItem1,
            this.emptySpaceItem3,
            this.layoutControlItemRemovePaymentLink,
            this.emptySpaceItem2,
            this.layoutControlItemSettings,
            this.layoutControlItem2});
            this.layoutControlGroupMain.Location = new System.Drawing.Point(0, 0);
            this.layoutControlGroupMain.Name = "layoutControlGroupMain";
            this.layoutControlGroupMain.Size = new System.Drawing.Size(984, 561);
            this.layoutControlGroupMain.TextVisible = false;
            // 
            // layoutControlItemDocumentListGrid
            // 
            this.layoutControlItemDocumentListGrid.Control = this.xtraUserControlDocumentList1;
            this.layoutControlItemDocumentListGrid.Location = new System.Drawing.Point(0, 40);
            this.layoutControlItemDocumentListGrid.Name = "layoutControlItemDocumentListGrid";
            this.layoutControlItemDocumentListGrid.Size = new System.Drawing.Size(964, 405);
            this.layoutControlItemDocumentListGrid.Text = "Lista dokumentów";
            this.layoutControlItemDocumentListGrid.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemDocumentListGrid.TextVisible = false;
            // 
            // layoutControlItemCreatePaymentLink
            // 
            this.layoutControlItemCreatePaymentLink.Control = this.simpleButtonCreatePaymentLink;
            this.layoutControlItemCreatePaymentLink.Location = new System.Drawing.Point(0, 515);
            this.layoutControlItemCreatePaymentLink.Name = "layoutControlItemCreatePaymentLink";
            this.layoutControlItemCreatePaymentLink.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItemCreatePaymentLink.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemCreatePaymentLink.TextVisible = false;
            // 
            // layoutControlGroupDocumentListFilter
            // 
            this.layoutControlGroupDocumentListFilter.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItemLoadDocumentList,
            this.layoutControlItemFiltrDocumentDateSince,
            this.layoutControlItemFiltrDocumentDateTo,
            this.emptySpaceItem1});
            this.layoutControlGroupDocumentListFilter.Location = new System.Drawing.Point(0, 445);
            this.layoutControlGroupDocumentListFilter.Name = "layoutControlGroupDocumentListFilter";
            this.layoutControlGroupDocumentListFilter.Size = new System.Drawing.Size(964, 70);
            this.layoutControlGroupDocumentListFilter.Text = "Filtr dokumentów";
            // 
            // layoutControlItemLoadDocumentList
            // 
            this.layoutControlItemLoadDocumentList.Control = this.simpleButtonLoadDocumentList;
            this.layoutControlItemLoadDocumentList.Location = new System.Drawing.Point(496, 0);
            this.layoutControlItemLoadDocumentList.Name = "layoutControlItemLoadDocumentList";
            this.layoutControlItemLoadDocumentList.Size = new System.Drawing.Size(179, 26);
            this.layoutControlItemLoadDocumentList.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemLoadDocumentList.TextVisible = false;
            // 
            // layoutControlItemFiltrDocumentDateSince
            // 
            this.layoutControlItemFiltrDocumentDateSince.Control = this.dateEditDateSince;
            this.layoutControlItemFiltrDocumentDateSince.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemFiltrDocumentDateSince.Name = "layoutControlItemFiltrDocumentDateSince";
            this.layoutControlItemFiltrDocumentDateSince.Size = new System.Drawing.Size(293, 26);
            this.layoutControlItemFiltrDocumentDateSince.Text = "Data dokumentu od";
            this.layoutControlItemFiltrDocumentDateSince.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItemFiltrDocumentDateSince.TextSize = new System.Drawing.Size(94, 13);
            this.layoutControlItemFiltrDocumentDateSince.TextToControlDistance = 5;
            // 
            // layoutControlItemFiltrDocumentDateTo
            // 
            this.layoutControlItemFiltrDocumentDateTo.Control = this.dateEditDateTo;
            this.layoutControlItemFiltrDocumentDateTo.Location = new System.Drawing.Point(293, 0);
            this.layoutControlItemFiltrDocumentDateTo.Name = "layoutControlItemFiltrDocumentDateTo";
            this.layoutControlItemFiltrDocumentDateTo.Size = new System.Drawing.Size(203, 26);
            this.layoutControlItemFiltrDocumentDateTo.Text = "do";
            this.layoutControlItemFiltrDocumentDateTo.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.AutoSize;
            this.layoutControlItemFiltrDocumentDateTo.TextSize = new System.Drawing.Size(12, 13);
            this.layoutControlItemFiltrDocumentDateTo.TextToControlDistance = 5;
            // 
            // emptySpaceItem1
            // 
            this.emptySpaceItem1.AllowHotTrack = false;
            this.emptySpaceItem1.Location = new System.Drawing.Point(675, 0);
            this.emptySpaceItem1.Name = "emptySpaceItem1";
            this.emptySpaceItem1.Size = new System.Drawing.Size(265, 26);
            this.emptySpaceItem1.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItemProfileChooser
            // 
            this.layoutControlItemProfileChooser.Control = this.lookUpEditProfileChooser;
            this.layoutControlItemProfileChooser.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItemProfileChooser.Name = "layoutControlItemProfileChooser";
            this.layoutControlItemProfileChooser.Size = new System.Drawing.Size(770, 40);
            this.layoutControlItemProfileChooser.Text = "Profil konfiguracyjny";
            this.layoutControlItemProfileChooser.TextLocation = DevExpress.Utils.Locations.Top;
            this.layoutControlItemProfileChooser.TextSize = new System.Drawing.Size(98, 13);
            // 
            // layoutControlItemRegisterAccount
            // 
            this.layoutControlItemRegisterAccount.Control = this.dropDownButtonRegisterAccount;
            this.layoutControlItemRegisterAccount.CustomizationFormText = "Zarejestruj konto";
            this.layoutControlItemRegisterAccount.Location = new System.Drawing.Point(770, 14);
            this.layoutControlItemRegisterAccount.Name = "layoutControlItemRegisterAccount";
            this.layoutControlItemRegisterAccount.Size = new System.Drawing.Size(194, 26);
            this.layoutControlItemRegisterAccount.Text = "Zarejestruj konto";
            this.layoutControlItemRegisterAccount.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemRegisterAccount.TextVisible = false;
            // 
            // layoutControlItemCopyPaymentLink
            // 
            this.layoutControlItemCopyPaymentLink.Control = this.simpleButtonCopyPaymentLink;
            this.layoutControlItemCopyPaymentLink.Location = new System.Drawing.Point(443, 515);
            this.layoutControlItemCopyPaymentLink.Name = "layoutControlItemCopyPaymentLink";
            this.layoutControlItemCopyPaymentLink.Size = new System.Drawing.Size(119, 26);
            this.layoutControlItemCopyPaymentLink.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemCopyPaymentLink.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.checkEditSandboxMode;
            this.layoutControlItem1.Location = new System.Drawing.Point(152, 515);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Size = new System.Drawing.Size(152, 26);
            this.layoutControlItem1.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem1.TextVisible = false;
            // 
            // emptySpaceItem3
            // 
            this.emptySpaceItem3.AllowHotTrack = false;
            this.emptySpaceItem3.Location = new System.Drawing.Point(687, 515);
            this.emptySpaceItem3.Name = "emptySpaceItem3";
            this.emptySpaceItem3.Size = new System.Drawing.Size(152, 26);
            this.emptySpaceItem3.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItemRemovePaymentLink
            // 
            this.layoutControlItemRemovePaymentLink.Control = this.simpleButtonRemovePaymentLink;
            this.layoutControlItemRemovePaymentLink.Location = new System.Drawing.Point(562, 515);
            this.layoutControlItemRemovePaymentLink.Name = "layoutControlItemRemovePaymentLink";
            this.layoutControlItemRemovePaymentLink.Size = new System.Drawing.Size(125, 26);
            this.layoutControlItemRemovePaymentLink.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemRemovePaymentLink.TextVisible = false;
            // 
            // emptySpaceItem2
            // 
            this.emptySpaceItem2.AllowHotTrack = false;
            this.emptySpaceItem2.Location = new System.Drawing.Point(770, 0);
            this.emptySpaceItem2.Name = "emptySpaceItem2";
            this.emptySpaceItem2.Size = new System.Drawing.Size(194, 14);
            this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
            // 
            // layoutControlItemSettings
            // 
            this.layoutControlItemSettings.Control = this.dropDownButtonSettings;
            this.layoutControlItemSettings.Location = new System.Drawing.Point(839, 515);
            this.layoutControlItemSettings.Name = "layoutControlItemSettings";
            this.layoutControlItemSettings.Size = new System.Drawing.Size(125, 26);
            this.layoutControlItemSettings.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItemSettings.TextVisible = false;
            // 
            // layoutControlItem2
            // 
            this.layoutControlItem2.Control = this.checkEditMaskURL;
            this.layoutControlItem2.Location = new System.Drawing.Point(304, 515);
            this.layoutControlItem2.Name = "layoutControlItem2";
            this.layoutControlItem2.Size = new System.Drawing.Size(139, 26);
            this.layoutControlItem2.TextSize = new System.Drawing.Size(0, 0);
            this.layoutControlItem2.TextVisible = false;
            // 
            // defaultLookAndFeel1
            // 
            this.defaultLookAndFeel1.LookAndFeel.SkinName = "Black";
            // 
            // barButtonItemRegisterAccountPrzelewy24
            // 
            this.barButtonItemRegisterAccountPrzelewy24.Caption = "Przelewy24 - rejestracja konta";
            this.barButtonItemRegisterAccountPrzelewy24.Id = 5;
            this.barButtonItemRegisterAccountPrzelewy24.Name = "barButtonItemRegisterAccountPrzelewy24";
            this.barButtonItemRegisterAccountPrzelewy24.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemRegisterAccountPrzelewy24_ItemClick);
            // 
            // FormMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(984, 561);
            this.Controls.Add(this.layoutControlMain);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FormMain";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "dalriRa: Linki płatnicze";
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormMain_FormClosed);
            this.Load += new System.EventHandler(this.FormMain_Load);
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlMain)).EndInit();
            this.layoutControlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkEditMaskURL.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barManagerPopUps)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateTo.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateTo.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.popupMenuRegisterAccount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEditSandboxMode.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateSince.Properties.CalendarTimeProperties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dateEditDateSince.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lookUpEditProfileChooser.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceProfileChooser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupMain)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemDocumentListGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCreatePaymentLink)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlGroupDocumentListFilter)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemLoadDocumentList)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemFiltrDocumentDateSince)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemFiltrDocumentDateTo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemProfileChooser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRegisterAccount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemCopyPaymentLink)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemRemovePaymentLink)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.emptySpaceItem2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItemSettings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private DevExpress.XtraLayout.LayoutControl layoutControlMain;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupMain;
        private dalriRaPSPLinks.UI.XtraUserControlDocumentList xtraUserControlDocumentList1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemDocumentListGrid;
        private DevExpress.XtraEditors.SimpleButton simpleButtonLoadDocumentList;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemLoadDocumentList;
        private DevExpress.XtraEditors.LookUpEdit lookUpEditProfileChooser;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemProfileChooser;
        private System.Windows.Forms.BindingSource bindingSourceProfileChooser;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCreatePaymentLink;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemCreatePaymentLink;
        private DevExpress.XtraEditors.SimpleButton simpleButtonRemovePaymentLink;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroupDocumentListFilter;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRemovePaymentLink;
        private DevExpress.XtraEditors.DateEdit dateEditDateSince;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemFiltrDocumentDateSince;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem1;
        private DevExpress.XtraEditors.CheckEdit checkEditSandboxMode;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel1;
        private DevExpress.XtraEditors.DropDownButton dropDownButtonRegisterAccount;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemRegisterAccount;
        private DevExpress.XtraBars.PopupMenu popupMenuRegisterAccount;
        private DevExpress.XtraBars.BarManager barManagerPopUps;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRegisterAccountCashBill;
        private DevExpress.XtraEditors.DropDownButton dropDownButtonSettings;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemSettings;
        private DevExpress.XtraBars.PopupMenu popupMenuSettings;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRegisterProgram;
        private DevExpress.XtraEditors.SimpleButton simpleButtonCopyPaymentLink;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemCopyPaymentLink;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem3;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRegisterAccountTPay;
        private DevExpress.XtraEditors.DateEdit dateEditDateTo;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItemFiltrDocumentDateTo;
        private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItemHelp;
        private DevExpress.XtraEditors.CheckEdit checkEditMaskURL;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraBars.BarButtonItem barButtonItemRegisterAccountPrzelewy24;
    }
}
