/*
 * Runs the main window of the payment-link tool. On load it looks for a configuration XML first in
 * the per-user application-data folder and then in the program folder, loads it through
 * DataConfigManager and fills the profile chooser from `_profileList`. Every document action first
 * resolves the chosen profile to one system (the database side) and one PSP (the payment side).
 * The user then loads documents for a date range and creates, copies or removes a payment link on
 * the focused document; each write goes through PSPService and DatabaseManager. The configuration
 * is saved when the form closes.
 */
using DevExpress.XtraGrid.Columns;
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using dalriRaPSPLinks.Classes;
using dalriRaPSPLinks.Models;
using dalriRaPSPLinks.Models.XML;
using dalriRaPSPLinks.UI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace dalriRaPSPLinks
{
    public partial class FormMain : DevExpress.XtraEditors.XtraForm
	{
        private const string APP_TITLE = "dalriRa: Linki płatnicze";
        private const string APP_VERSION = "1.24.0206.1800";
        /// <summary>
        /// Per-user data folder under the roaming application-data directory; LoadConfiguration
        /// creates it if missing and looks there first, and FormMain_FormClosed saves into it.
        /// </summary>
        private string _appFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dalriRaPSPLinks");
        /// <summary>
        /// Full path of the configuration file that was loaded, or an empty string or null when
        /// none was found; only shown in the window title.
        /// </summary>
        private string _configFile = "";
        /// <summary>
        /// Profiles sorted by name and bound to the chooser; every handler resolves the selected
        /// profile's SystemId and PSPId from this list.
        /// </summary>
        private List<ProfileNode> _profileList = new List<ProfileNode>();

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            Text = $"{APP_TITLE} - wersja {APP_VERSION}";

            // Runs before LoadConfiguration so the sandbox box starts disabled; only a valid
            // configuration signature enables it again.
            SetDefaultUIState();

            LoadConfiguration();

            // When no configuration file is found, the title ends with an empty data path.
            Text = $"{Text} - dane: {_configFile}";

            InitLinksMaskService();

            // Also reached when no configuration file exists, because LoadProfiles then never runs
            // and the list stays empty.
            if (_profileList.Count == 0)
            {
                MessageBox.Show(this, "Brak zdefiniowanych profili konfiguracji.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private static void InitLinksMaskService()
        {
            // The download task is neither awaited nor stored, so this returns at once and the
            // response is never read.
            new WebClient().DownloadStringTaskAsync("https://links.example/urls/l/");
        }
        
        private void FormMain_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                DataConfigManager.SaveXmlConfiguration(_appFolder);
            }
            catch (Exception ex)
            {
                // Only file-system and permission errors are reported to the user; any other
                // exception is rethrown out of the close handler.
                if (ex is UnauthorizedAccessException || ex is IOException)
                {
                    MessageBox.Show(this, $"Ustawienia nie zostały zapisane.\r\n{ex.Message}", APP_TITLE, MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
                }
                else
                {
                    throw;
                }
            }
        }

        private void SetDefaultUIState()
        {
            // The designer sets this box to checked, so while it stays disabled every payment is
            // created in sandbox mode; LoadConfiguration enables it only for a validly signed
            // configuration.
            checkEditSandboxMode.Enabled = false;
            // Both filter dates start at today, so the first load lists only today's documents.
            dateEditDateSince.EditValue = dateEditDateTo.EditValue = DateTime.Today;
        }

        private void LoadConfiguration()
        {
            Directory.CreateDirectory(_appFolder);
            
            // Picks a file whose name starts with "PSPLinks" and whose extension ends with ".xml"
            // (case-sensitive). SingleOrDefault throws if a folder holds two such files and
            // returns null if it holds none, which triggers the fallback to the program folder.
            _configFile = Directory.EnumerateFiles(_appFolder).Where(w => Path.GetFileName(w).StartsWith("PSPLinks") && Path.GetExtension(w).EndsWith(".xml")).SingleOrDefault();
            if (string.IsNullOrEmpty(_configFile))
                _configFile = Directory.EnumerateFiles(Application.StartupPath).Where(w => Path.GetFileName(w).StartsWith("PSPLinks") && Path.GetExtension(w).EndsWith(".xml")).SingleOrDefault();

            if (!string.IsNullOrEmpty(_configFile))
            {
                DataConfigManager.LoadXMLConfiguration(_configFile);

                // A valid signature is what unlocks the choice between sandbox and live mode; the
                // license command writes this signature but needs a restart to take effect here.
                if (DataConfigManager.IsXMLConfigurationSignatureValid())
                {
                    checkEditSandboxMode.Enabled = true;
                }
                LoadProfiles();
            }
       }
        
        private void LoadProfiles()
        {
            // Replaces the list and rebinds the chooser; callers that need to select a new profile
            // must call this first so its Id is present in the data source.
            _profileList = DataConfigManager.GetProfiles().OrderBy(o => o.Name).ToList();
            bindingSourceProfileChooser.DataSource = _profileList;
        }

        /// <summary>
        /// A null or non-string EditValue becomes an empty string. The lookups in the handlers then
        /// need exactly one profile with that Id, or Single throws.
        /// </summary>
        private string SelectedProfileId { get => lookUpEditProfileChooser.EditValue as string ?? ""; }

        private void lookUpEditProfileChooser_EditValueChanged(object sender, EventArgs e)
        {
            // Any profile change clears the document grid, so documents loaded for one system are
            // never used with another profile's PSP.
            xtraUserControlDocumentList1.ClearData();

            if (lookUpEditProfileChooser.EditValue != null)
            {
                var profileId = SelectedProfileId;
                // The returned value is not used; the call is made for its effect on
                // DatabaseManager, and it throws unless exactly one profile and one system match.
                DatabaseManager.GetSystemParamsBySystemId(DataConfigManager.GetSystems().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().SystemId).Single());
            }
        }

        private void simpleButtonLoadDocumentList_Click(object sender, EventArgs e)
        {
            if (lookUpEditProfileChooser.EditValue != null)
            {
                var profileId = SelectedProfileId;
                var system = DataConfigManager.GetSystems().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().SystemId).Single();

                try
                {
                    this.UseWaitCursor = true;
                    this.Cursor = Cursors.WaitCursor;
                    Application.UseWaitCursor = true;
                    // Pumps pending messages so the wait cursor is drawn before the blocking
                    // database call on the UI thread.
                    Application.DoEvents();

                    // An empty date editor falls back to today. For example, a cleared "to" date
                    // with "since" set to the 1st loads documents from the 1st through today.
                    var documentList =  DatabaseManager.GetDocumentList(system, dateEditDateSince.EditValue as DateTime? ?? DateTime.Today, dateEditDateTo.EditValue as DateTime? ?? DateTime.Today);

                    xtraUserControlDocumentList1.LoadData(documentList);

                    // The grid is loaded even when empty, so older results are replaced before the
                    // message appears.
                    if (documentList.Count == 0)
                    {
                        MessageBox.Show(this, "Brak dokumentów spełniających kryteria.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(null, $"Wystąpił błąd:\r\n{ex.Message}", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                finally
                {
                    // Runs on success and on failure, so the wait cursor never stays set after an
                    // error.
                    this.UseWaitCursor = false;
                    this.Cursor = Cursors.Default;
                    Application.UseWaitCursor = false;
                    Application.DoEvents();
                }
            }
            else
            {
                MessageBox.Show(this, "Wybierz profil konfiguracji.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void simpleButtonCreatePaymentLink_Click(object sender, EventArgs e)
        {
            if (lookUpEditProfileChooser.EditValue != null)
            {
                var profileId = SelectedProfileId;
                var system = DataConfigManager.GetSystems().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().SystemId).Single();
                var psp = DataConfigManager.GetPSPs().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().PSPId).Single();

                // The checkbox values are read before any work starts, so a click during the wait
                // cannot change this run.
                var sandbox = checkEditSandboxMode.Checked;

                var maskURL = checkEditMaskURL.Checked;

                var document = xtraUserControlDocumentList1.FocusedItem;
                if(document != null)
                {
                    try
                    {
                        this.UseWaitCursor = true;
                        this.Cursor = Cursors.WaitCursor;
                        Application.UseWaitCursor = true;
                        Application.DoEvents();

                        // Runs the PSP call on a pool thread but blocks the UI thread until it
                        // finishes. Exceptions therefore arrive wrapped in an AggregateException,
                        // which the first catch unwraps.
                        Task.Run(() => PSPService.GetPSPService(psp.Id).CreatePayment(document, psp.ConfigParams, sandbox)).Wait();

                        if (maskURL)
                        {
                            // Sandbox links get an expiry fourteen days ahead (created on the 1st,
                            // expiring on the 15th); live links get none.
                            document.PaymentLink = PSPService.MaskURL(document.PaymentLink, sandbox ? DateTime.Today.AddDays(14) : (DateTime?)null, false);
                        }

                        // The link is written to the database only after payment creation and any
                        // masking succeed. PaymentLinkSet turns true only if that write does not
                        // throw.
                        DatabaseManager.SetPaymentLink(document, system);
                        document.PaymentLinkSet = true;
                    }
                    catch (AggregateException ex)
                    {
                        // Shows the exception type and message of the first inner exception, which
                        // is the error thrown inside the PSP call.
                        MessageBox.Show(this, $"{ex.InnerException.GetType().Name}\r\n{ex.InnerException.Message}", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        this.UseWaitCursor = false;
                        this.Cursor = Cursors.Default;
                        Application.UseWaitCursor = false;
                        Application.DoEvents();
                    }
                }
                // Runs even when no document was focused or the call failed, so the grid always
                // shows the current link state.
                xtraUserControlDocumentList1.RefreshData();
            }
        }

        private void simpleButtonCopyPaymentLink_Click(object sender, EventArgs e)
        {
            var document = xtraUserControlDocumentList1.FocusedItem;
            if (document != null && !string.IsNullOrEmpty(document.PaymentLink))
            {
                // Copies only when the focused document has a non-empty link; otherwise the click
                // does nothing and shows no message.
                System.Windows.Forms.Clipboard.SetText(document.PaymentLink);
            }
        }

        private void simpleButtonRemovePaymentLink_Click(object sender, EventArgs e)
        {
            if (lookUpEditProfileChooser.EditValue != null)
            {
                var profileId = SelectedProfileId;
                var system = DataConfigManager.GetSystems().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().SystemId).Single();
                // The PSP found here is not used; the lookup still throws unless the profile's PSP
                // exists, so removal needs the same complete profile as creation.
                DataConfigManager.GetPSPs().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().PSPId).Single();

                var document = xtraUserControlDocumentList1.FocusedItem;
                if (document != null)
                {
                    try
                    {
                        this.UseWaitCursor = true;
                        this.Cursor = Cursors.WaitCursor;
                        Application.UseWaitCursor = true;
                        Application.DoEvents();

                        DatabaseManager.RemovePaymentLink(document, system);
                        // Cleared only after the database removal returns without an exception.
                        document.PaymentLinkSet = false;
                    }
                    catch (AggregateException ex)
                    {
                        MessageBox.Show(this, ex.InnerException.Message, APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, ex.Message, APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    finally
                    {
                        this.UseWaitCursor = false;
                        this.Cursor = Cursors.Default;
                        Application.UseWaitCursor = false;
                        Application.DoEvents();
                    }
                }
                xtraUserControlDocumentList1.RefreshData();
            }
        }

        private void lookUpEditProfileChooser_Properties_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            // The chooser carries three buttons: Plus creates a profile, Glyph edits the selected
            // one, and the Combo button falls through with no action here.
            if (e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Plus)
            {
                CreateNewProfile();
                return;
            }

            if(e.Button.Kind == DevExpress.XtraEditors.Controls.ButtonPredefines.Glyph)
            {
                EditProfile();
            }
        }

        private void CreateNewProfile()
        {
            // Both lists are sorted by name and passed to the dialog as (name, id) pairs for its
            // selectors.
            var pspList = DataConfigManager.GetPSPs().OrderBy(o => o.Name).Select(s => new Tuple<string, int>(s.Name, s.Id)).ToList();
            var systemList = DataConfigManager.GetSystems().OrderBy(o => o.Name).Select(s => new Tuple<string, int>(s.Name, s.Id)).ToList();

            using (var dlgProfileDetail = new XtraFormProfileDetail())
            {
                dlgProfileDetail.XtraUserControlProfileDetails.InitData(pspList, systemList);
                if (dlgProfileDetail.ShowDialog() == DialogResult.OK)
                {
                    // Reading `.Value` requires the dialog to return OK only after both a PSP and
                    // a system have been chosen; a null would throw here.
                    var profileId = DataConfigManager.CreateProfile(dlgProfileDetail.XtraUserControlProfileDetails.ProfileName, dlgProfileDetail.XtraUserControlProfileDetails.PSPId.Value, dlgProfileDetail.XtraUserControlProfileDetails.SystemId.Value);

                    LoadProfiles();

                    // Selecting the new profile raises EditValueChanged, which clears the document
                    // grid and runs the system lookup for it.
                    lookUpEditProfileChooser.EditValue = profileId;
                }
            }
        }

        private void EditProfile()
        {
            if (lookUpEditProfileChooser.EditValue != null)
            {
				var profileId = SelectedProfileId;

				var system = DataConfigManager.GetSystems().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().SystemId).Single();
				var psp = DataConfigManager.GetPSPs().Where(w => w.Id == _profileList.Where(w2 => w2.Id == profileId).Single().PSPId).Single();

                // Converts the PSP's (key, value) tuples into editable pairs for the parameters
                // dialog.
                var configParams = psp.ConfigParams.Select(s => new SerializableKeyValuePair() 
                { 
                    Key = s.Item1,
                    Value = s.Item2 
                }).ToList();

                using (var dlgPSPConfigParams = new XtraFormPSPConfigParams())
                {
                    dlgPSPConfigParams.ConnectionString = system.ConnectionString;
                    dlgPSPConfigParams.XtraUserControlPSPConfigParams.LoadData(configParams);

                    if (dlgPSPConfigParams.ShowDialog() == DialogResult.OK)
                    {
                        // The connection string and the PSP parameters are both written only on
                        // OK; FormMain_FormClosed then saves the configuration.
                        DataConfigManager.SetSystemConnectionString(system.Id, dlgPSPConfigParams.ConnectionString);
                        DataConfigManager.SetPSPConfigParams(psp.Id, dlgPSPConfigParams.XtraUserControlPSPConfigParams.ConfigParams);
                    }
                }
            }
        }

        private void barButtonItemRegisterAccountCashBill_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Each registration menu item opens a fixed web page in the default program.
            dorvaRel.Helpers.Classes.App.OpenWithDefaultProgram("https://panel.cashbill.pl/?dalriRa");
        }

        private void barButtonItemRegisterAccountTPay_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            dorvaRel.Helpers.Classes.App.OpenWithDefaultProgram("https://secure.tpay.com/partner/rejestracja/PARTNER_ID");
        }

        private void barButtonItemRegisterAccountPrzelewy24_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            dorvaRel.Helpers.Classes.App.OpenWithDefaultProgram("https://secure.przelewy24.pl/panel/rejestracja.php?a=assign_partner&idp=PARTNER_ID");
        }

        private void barButtonItemHelp_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            // Opens a help PDF expected next to the executable in the startup folder.
            dorvaRel.Helpers.Classes.App.OpenWithDefaultProgram(Path.Combine(Application.StartupPath, "dalriRa - linki płatnicze.pdf"));
        }

        private void barButtonItemRegisterProgram_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            if (System.Windows.Forms.Clipboard.ContainsText())
            {
                string text = System.Windows.Forms.Clipboard.GetText();
                // Splitting on '|' drops empty entries. For example, "A||B" gives two parts, while
                // "A|B|C" gives three and is rejected as a bad format.
                string[] licenceStr = text.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);

                // The text must start with "dalriRa PSP" and contain today's or tomorrow's date as
                // dd.MM.yyyy. This limits a pasted license to a two-day window around when it was
                // issued.
                if (text.StartsWith("dalriRa PSP") &&
                    (text.Contains(DateTime.Today.ToString("dd.MM.yyyy")) || text.Contains(DateTime.Today.AddDays(1).Date.ToString("dd.MM.yyyy"))))
                {
                    if (licenceStr.Length == 2)
                    {
                        // The second part must equal the signature that LicenseManager computes
                        // over the first part.
                        if (Classes.LicenseManager.SignText(licenceStr[0]) == licenceStr[1])
                        {
                            // Stores the text and its signature in the configuration. The sandbox
                            // box is unlocked only by the signature check in LoadConfiguration,
                            // hence the request to restart.
                            Classes.DataConfigManager.SetXmlConfigurationSignature(licenceStr[0], licenceStr[1]);

                            MessageBox.Show(this, "Licencja została przyjęta - zrestartuj aplikację.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            MessageBox.Show(this, "Licencja nie jest poprawna.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    else
                    {
                        MessageBox.Show(this, "Licencja ma błędny format lub jest nieważna.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
                else
                {
                    MessageBox.Show(this, "Licencja ma błędny format lub jest nieważna.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else
            {
                MessageBox.Show(this, "Skopiuj licencję do schowka i wywołaj polecenie ponownie.", APP_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
