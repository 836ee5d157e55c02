/*
 * Drives the main window of the payment-link program end to end. Each test builds the
 * configuration it needs, starts FormMain with the application data folder pointed at a private
 * temporary directory, and then sets controls and clicks buttons through private fields read by
 * reflection. Any call that may open a modal window goes through Ui: its timer gathers message-box
 * texts into _messages and passes every other modal form to _onDialog, where a test fills and
 * accepts the dialog. Tests that change database rows put them back in a finally block, and
 * Dispose closes the form and deletes the temporary folder. Parallel runs are switched off for the
 * assembly, so no two tests share the clipboard, the environment variables or the static
 * DataConfigManager and DatabaseManager state at the same time.
 */
using dalriRaPSPLinks;
using dalriRaPSPLinks.Classes;
using dalriRaPSPLinks.Models;
using dalriRaPSPLinks.UI;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The program's jobs through FormMain itself, under Xvfb, with the stand-ins running: the handlers
/// run as a click would, and every modal window (message box or dialog) is handled from a timer.
/// </summary>
public class FormMainTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new class instance for each test, so each test gets its own random folder as
    /// its application data root.
    /// </summary>
    readonly string _appData = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
    /// <summary>
    /// Ui's timer fills this list. Each Ui call clears it first, so it holds only the last action's
    /// messages. Ui returns this same list rather than a copy, so a later Ui call changes a list an
    /// earlier caller still holds.
    /// </summary>
    readonly List<string> _messages = new List<string>();
    /// <summary>
    /// Handles modal windows that are not message boxes. By default it closes them; a test replaces
    /// it to fill in a dialog and press its accept button.
    /// </summary>
    Action<Form> _onDialog = f => f.Close();
    FormMain _form;

    public void Dispose()
    {
        // Closing runs inside Ui, so a message box raised while the form closes is dismissed
        // instead of blocking the test run.
        if (_form != null && !_form.IsDisposed)
            Ui(() => _form.Close());
        if (Directory.Exists(_appData))
            Directory.Delete(_appData, true);
    }

    /// <summary>
    /// GetField returns null for a name it cannot find among the runtime type's private instance
    /// fields. A renamed control therefore fails the test with a NullReferenceException here.
    /// </summary>
    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    }

    T Get<T>(string name) { return (T)Field(_form, name); }

    /// <summary>
    /// This is where the program keeps its configuration under the redirected folder. Start writes
    /// a changed file here, and the closing test reads the saved file back from the same place.
    /// </summary>
    string AppFolderConfig { get { return Path.Combine(_appData, "dalriRaPSPLinks", "PSPLinks.xml"); } }

    /// <summary>
    /// Runs the action while a timer closes each message box (keeping its text) and hands each
    /// other modal window to _onDialog.
    /// </summary>
    List<string> Ui(Action action)
    {
        _messages.Clear();
        // A WinForms timer ticks on the UI thread, so it still fires while the action sits in the
        // nested message loop of a ShowDialog or a message box. This is how the test gets control
        // back while the action is blocked.
        using (var timer = new System.Windows.Forms.Timer { Interval = 100 })
        {
            timer.Tick += (s, e) =>
            {
                // The timer stops during the pass so that a slow handler, or a dialog opened from
                // the handler, cannot start a second tick. It restarts once the pass ends.
                timer.Stop();
                // The open forms are copied first because closing one changes
                // Application.OpenForms while it is being enumerated.
                foreach (var f in Application.OpenForms.Cast<Form>().Where(w => w.Modal && w.Visible).ToList())
                {
                    // A message box is recognised by the runtime type name of Mono's message box
                    // form, and its text is read from that form's private field.
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        _messages.Add((string)Field(f, "msgbox_text"));
                        f.Close();
                    }
                    else
                        _onDialog(f);
                }
                timer.Start();
            };
            timer.Start();
            // The action runs synchronously, so by the time it returns every modal window it
            // opened has been handled. Disposing the timer then stops further ticks.
            action();
        }
        return _messages;
    }

    /// <summary>
    /// Starts the program; with a change, the shipped configuration is changed and placed in the
    /// application data folder first.
    /// </summary>
    List<string> Start(Action<XDocument> change = null)
    {
        if (change != null)
        {
            // The shipped file in the program folder is the base, so a change only adds to or
            // edits the systems, providers and parameters that ship with it.
            var xDoc = XDocument.Load(Path.Combine(Application.StartupPath, "PSPLinks.xml"));
            change(xDoc);
            Directory.CreateDirectory(Path.GetDirectoryName(AppFolderConfig));
            xDoc.Save(AppFolderConfig);
        }
        // Mono's application data folder follows XDG_CONFIG_HOME; FormMain reads it when created.
        // It is restored at once, since Mono's certificate store is found there too.
        var configHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _appData);
        _form = new FormMain();
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", configHome);
        // Showing the form runs its load logic, and any message boxes raised on load come back as
        // the result.
        return Ui(() => _form.Show());
    }

    /// <summary>
    /// A profile on the example system with the given provider, whose required parameters get values.
    /// </summary>
    static Action<XDocument> Profile(int pspId, params string[] paramValues)
    {
        // The returned change adds profile "P1" on system 0 with the given provider and fills that
        // provider's config items. paramValues alternate name and value:
        // ("shopId","sklep1","secretPhrase","tajne") sets two items. An odd count throws
        // IndexOutOfRangeException, and a name that is missing or appears twice makes Single
        // throw.
        return xDoc =>
        {
            xDoc.Root.Element("profiles").Add(new XElement("profile", new XElement("id", "P1"), new XElement("name", "Profil testowy"),
                new XElement("pspId", pspId), new XElement("systemId", 0)));
            var items = xDoc.Root.Element("psps").Elements("psp").Single(w => (int)w.Element("id") == pspId).Element("configParams").Elements("item");
            for (int i = 0; i < paramValues.Length; i += 2)
                items.Single(w => (string)w.Attribute("name") == paramValues[i]).Value = paramValues[i + 1];
        };
    }

    void ChooseProfileAndLoad(DateTime since, DateTime to)
    {
        // The profile is set before the dates. Choosing a profile clears the grid, as the profile
        // test shows, so setting it after loading would empty the list.
        Get<LookUpEdit>("lookUpEditProfileChooser").EditValue = "P1";
        Get<DateEdit>("dateEditDateSince").EditValue = since;
        Get<DateEdit>("dateEditDateTo").EditValue = to;
        Ui(() => Get<SimpleButton>("simpleButtonLoadDocumentList").PerformClick());
    }

    /// <summary>
    /// The grid view sits inside the document-list user control, so reaching it takes two
    /// reflection steps.
    /// </summary>
    GridView Grid { get { return (GridView)Field(Get<XtraUserControlDocumentList>("xtraUserControlDocumentList1"), "gridViewDocumentList"); } }

    /// <summary>
    /// Rows are read by row handle from 0 to RowCount - 1, so an index into this list can be used
    /// as a handle.
    /// </summary>
    List<DocumentEntity> Rows { get { return Enumerable.Range(0, Grid.RowCount).Select(i => (DocumentEntity)Grid.GetRow(i)).ToList(); } }

    DocumentEntity Focus(int documentId)
    {
        // An id not in the grid gives -1, which is not a data row handle.
        Grid.FocusedRowHandle = Rows.FindIndex(r => r.DocumentId == documentId);
        // This returns the grid's own row object, so later assertions see the changes the program
        // makes to that row.
        return (DocumentEntity)Grid.GetFocusedRow();
    }

    /// <summary>
    /// The document as the database holds it now, read through the program's own query.
    /// </summary>
    static DocumentEntity Stored(int documentId, DateTime date)
    {
        // Single throws unless exactly one system is configured. Querying from date to date
        // returns that day's documents.
        var system = DataConfigManager.GetSystems().Single();
        return DatabaseManager.GetDocumentList(system, date, date).Single(d => d.DocumentId == documentId);
    }

    [Fact]
    public void StartLoadsTheShippedConfigurationFromTheProgramFolderAndReportsNoProfiles()
    {
        // With no change nothing is written to the application data folder, so the program falls
        // back to the shipped file. That file has no profiles, which raises exactly one message
        // box.
        var messages = Start();

        Assert.Equal(new[] { "Brak zdefiniowanych profili konfiguracji." }, messages);
        Assert.Contains("wersja 1.24.0206.1800", _form.Text);
        // The window title ends with the path of the loaded configuration, which is how these
        // tests tell which file was read.
        Assert.EndsWith(Path.Combine(Application.StartupPath, "PSPLinks.xml"), _form.Text);
        var sandbox = Get<CheckEdit>("checkEditSandboxMode");
        Assert.True(sandbox.Checked);
        Assert.False(sandbox.Enabled);
    }

    [Fact]
    public void StartPrefersTheApplicationDataFolderAndListsItsProfiles()
    {
        var messages = Start(xDoc =>
        {
            Profile(0)(xDoc);
            xDoc.Root.SetAttributeValue("signature", "00000000000000000000000000000000");
        });

        // With a profile defined, starting raises no message box.
        Assert.Empty(messages);
        Assert.EndsWith(AppFolderConfig, _form.Text);
        // _profileList is the form's private list behind the profile chooser.
        Assert.Equal(new[] { "Profil testowy" }, Get<List<dalriRaPSPLinks.Models.XML.ProfileNode>>("_profileList").Select(s => s.Name));
        Assert.False(Get<CheckEdit>("checkEditSandboxMode").Enabled);
    }

    [Fact]
    public void ChoosingAProfileRunsTheSystemParameterQueriesAndClearsTheList()
    {
        Start(Profile(0));
        ChooseProfileAndLoad(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
        // Loading first fills the grid, so the clearing caused by a profile change can be seen
        // afterwards.
        Assert.Equal(3, Grid.RowCount);

        // Going through null forces a change event even though the same profile is chosen again.
        Get<LookUpEdit>("lookUpEditProfileChooser").EditValue = null;
        Get<LookUpEdit>("lookUpEditProfileChooser").EditValue = "P1";

        Assert.Equal(0, Grid.RowCount);
        // The system parameters queried on profile choice are cached in a private static
        // dictionary on DatabaseManager; one cached key is checked.
        var systemParams = (Dictionary<string, object>)typeof(DatabaseManager).GetField("_systemParamsDict", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal("Documents", systemParams["DocumentsTable"]);
    }

    [Fact]
    public void LoadingTheListShowsTheDocumentsOfTheDateRange()
    {
        Start(Profile(0));
        ChooseProfileAndLoad(new DateTime(2024, 1, 15), new DateTime(2024, 2, 12));

        Assert.Empty(_messages);
        // Documents dated on either end of the range are listed, so both bounds count as inside
        // the range.
        Assert.Equal(new int?[] { 1, 2, 3, 4 }, Rows.Select(s => s.DocumentId));
        var invoice = Rows[2];
        Assert.Equal("FV/3/01/2024", invoice.DocumentNumber);
        Assert.Equal(250.00m, invoice.DocumentValue);
        Assert.Equal("EUR", invoice.DocumentCurrency);
        // The stored data give 1087.50 PLN for 250.00 EUR, which is 4.35 per euro.
        Assert.Equal(1087.50m, invoice.DocumentValuePLN);
        Assert.Equal(new DateTime(2024, 1, 31), invoice.DocumentDate);
        Assert.Equal("Anna Nowak", invoice.CustomerFullName);
        Assert.False(invoice.PaymentLinkSet);
        // The fourth document already carries a link in the database; the copy and remove tests
        // depend on that.
        Assert.True(Rows[3].PaymentLinkSet);
        Assert.Equal("https://pay.example.com/p/7f3a9c21", Rows[3].PaymentLink);
    }

    [Fact]
    public void LoadingTheListReportsNoProfileNoDocumentsAndDatabaseErrors()
    {
        Start(Profile(0));
        // With no profile chosen, a click on load gives a single prompt.
        Assert.Equal(new[] { "Wybierz profil konfiguracji." }, Ui(() => Get<SimpleButton>("simpleButtonLoadDocumentList").PerformClick()));

        ChooseProfileAndLoad(new DateTime(2023, 1, 1), new DateTime(2023, 12, 31));
        // A range with no documents is reported with a message rather than left as a silent empty
        // grid.
        Assert.Equal(new[] { "Brak dokumentów spełniających kryteria." }, _messages);

        // Port 1 on the loopback address with a two-second timeout makes the connection fail
        // quickly. The failure surfaces as one message starting with the error prefix.
        DataConfigManager.SetSystemConnectionString(0, "Data Source=127.0.0.1,1;Connect Timeout=2");
        ChooseProfileAndLoad(new DateTime(2024, 1, 1), new DateTime(2024, 1, 31));
        Assert.StartsWith("Wystąpił błąd:", Assert.Single(_messages));
    }

    [Fact]
    public void CreatingAPaymentLinkWritesTheProvidersLinkToTheDatabase()
    {
        // shopId and secretPhrase get values so that the provider accepts the request.
        Start(Profile(0, "shopId", "sklep1", "secretPhrase", "tajne"));
        ChooseProfileAndLoad(new DateTime(2024, 1, 15), new DateTime(2024, 1, 15));
        var document = Focus(1);
        try
        {
            // The first click creates a plain provider link. The second click, made with
            // checkEditMaskURL on, replaces it with a link under PSPService.MASK_URL, and both
            // results are checked against the stored row.
            Ui(() => Get<SimpleButton>("simpleButtonCreatePaymentLink").PerformClick());

            Assert.Empty(_messages);
            Assert.True(document.PaymentLinkSet);
            Assert.StartsWith("https://pay.cashbill.pl/", document.PaymentLink);
            Assert.Equal(document.PaymentLink, Stored(1, new DateTime(2024, 1, 15)).PaymentLink);

            Get<CheckEdit>("checkEditMaskURL").Checked = true;
            var providerLink = document.PaymentLink;
            Ui(() => Get<SimpleButton>("simpleButtonCreatePaymentLink").PerformClick());

            Assert.StartsWith(PSPService.MASK_URL, document.PaymentLink);
            Assert.Equal(document.PaymentLink, Stored(1, new DateTime(2024, 1, 15)).PaymentLink);
            // Redirects are turned off so the masked link's 302 response, and its Location
            // pointing at the provider's link, can be checked directly.
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
            {
                var response = client.GetAsync(document.PaymentLink).Result;
                Assert.Equal(302, (int)response.StatusCode);
                Assert.StartsWith("https://pay.cashbill.pl/", response.Headers.Location.ToString());
            }
        }
        finally
        {
            // Removing the link in finally puts document 1 back to having no link even when an
            // assertion failed, so other tests see the same data.
            DatabaseManager.RemovePaymentLink(document, DataConfigManager.GetSystems().Single());
        }
    }

    [Fact]
    public void AProviderErrorIsShownAndLeavesTheDocumentUnchanged()
    {
        // An empty shopId makes the provider refuse. The single message names that parameter, and
        // neither the grid row nor the stored row gets a link.
        Start(Profile(0, "shopId", "", "secretPhrase", "tajne"));
        ChooseProfileAndLoad(new DateTime(2024, 1, 15), new DateTime(2024, 1, 15));
        var document = Focus(2);

        Ui(() => Get<SimpleButton>("simpleButtonCreatePaymentLink").PerformClick());

        Assert.Contains("shopId", Assert.Single(_messages));
        Assert.False(document.PaymentLinkSet);
        Assert.False(Stored(2, new DateTime(2024, 1, 15)).PaymentLinkSet);
    }

    [Fact]
    public void CopyingPutsTheFocusedDocumentsLinkOnTheClipboard()
    {
        Start(Profile(0));
        ChooseProfileAndLoad(new DateTime(2024, 2, 12), new DateTime(2024, 2, 12));
        Focus(4);

        // This click bypasses Ui, so a message box raised here would block the test.
        Get<SimpleButton>("simpleButtonCopyPaymentLink").PerformClick();

        Assert.Equal("https://pay.example.com/p/7f3a9c21", Clipboard.GetText());
    }

    [Fact]
    public void RemovingTheLinkClearsItInTheDatabaseAndTheGrid()
    {
        Start(Profile(0));
        ChooseProfileAndLoad(new DateTime(2024, 2, 12), new DateTime(2024, 2, 12));
        var document = Focus(4);
        try
        {
            Ui(() => Get<SimpleButton>("simpleButtonRemovePaymentLink").PerformClick());

            Assert.Empty(_messages);
            Assert.False(document.PaymentLinkSet);
            // Row 0 is the only row in this one-day range, and its link cell shows empty text once
            // the link is removed.
            Assert.Equal("", Grid.GetRowCellDisplayText(0, Grid.Columns.Single(c => c.FieldName == "PaymentLink")));
            Assert.False(Stored(4, new DateTime(2024, 2, 12)).PaymentLinkSet);
        }
        finally
        {
            // Finally writes the link back in the stored form, with the provider URL wrapped in
            // PSP tags and the payment id, so document 4 has its link again for other tests.
            DatabaseManager.SetPaymentLink(new DocumentEntity { DocumentId = 4, PaymentLink = "<PSP>https://pay.example.com/p/7f3a9c21</PSP>", PaymentId = "7f3a9c21" }, DataConfigManager.GetSystems().Single());
        }
    }

    [Fact]
    public void AddingAProfileValidatesTheDialogThenListsAndSelectsTheNewProfile()
    {
        Start();
        var lookUp = Get<LookUpEdit>("lookUpEditProfileChooser");
        var plus = lookUp.Properties.Buttons.Single(b => b.Kind == ButtonPredefines.Plus);
        bool? refused = null;
        // The first accept press runs with empty fields; refused records whether the dialog stayed
        // visible with errors in its error provider. The fields are then filled with a name,
        // provider 5 and system 0, and the second press accepts and closes the dialog.
        _onDialog = f =>
        {
            var details = ((XtraFormProfileDetail)f).XtraUserControlProfileDetails;
            ((Button)f.AcceptButton).PerformClick();
            refused = f.Visible && ((DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider)Field(details, "dxErrorProvider1")).HasErrors;
            ((TextEdit)Field(details, "textEditProfileName")).Text = "Sklep";
            ((LookUpEdit)Field(details, "lookUpEditPSP")).EditValue = 5;
            ((LookUpEdit)Field(details, "lookUpEditSystem")).EditValue = 0;
            ((Button)f.AcceptButton).PerformClick();
        };

        // The lookup's plus button opens the profile dialog, which the handler above answers.
        Ui(() => lookUp.PerformClick(plus));

        Assert.True(refused);
        var profile = Assert.Single(DataConfigManager.GetProfiles());
        Assert.Equal("Sklep", profile.Name);
        Assert.Equal(5, profile.PSPId);
        Assert.Equal(0, profile.SystemId);
        // Afterwards the new profile is the only one defined, and the chooser has it selected.
        Assert.Equal(profile.Id, lookUp.EditValue);
    }

    [Fact]
    public void EditingAProfileSavesTheConnectionStringAndProviderParameters()
    {
        Start(Profile(0));
        var lookUp = Get<LookUpEdit>("lookUpEditProfileChooser");
        // No list is loaded; the edit dialog needs only the chosen profile.
        lookUp.EditValue = "P1";
        string shownConnectionString = null;
        // The handler records the connection string the dialog shows, then changes it and shopId
        // before accepting. The assertions check that the shown value came from the shipped system
        // and that both new values were saved.
        _onDialog = f =>
        {
            var dlg = (XtraFormPSPConfigParams)f;
            shownConnectionString = dlg.ConnectionString;
            dlg.ConnectionString = "Data Source=127.0.0.1,14331";
            dlg.XtraUserControlPSPConfigParams.ConfigParams.Single(s => s.Key == "shopId").Value = "sklep7";
            ((Button)f.AcceptButton).PerformClick();
        };

        Ui(() => lookUp.PerformClick(lookUp.Properties.Buttons.Single(b => b.Kind == ButtonPredefines.Glyph)));

        Assert.StartsWith("Data Source=127.0.0.1,14330", shownConnectionString);
        Assert.Equal("Data Source=127.0.0.1,14331", DataConfigManager.GetSystems().Single().ConnectionString);
        Assert.Contains(Tuple.Create("shopId", "sklep7"), DataConfigManager.GetPSPs().Single(s => s.Id == 0).ConfigParams);
    }

    [Fact]
    public void RegisterAndHelpOpenTheProvidersPageAndTheHelpFile()
    {
        // A throw-away xdg-open, first on PATH, writes down what it is asked to open.
        var opened = Path.Combine(_appData, "opened.txt");
        // A script named xdg-open is placed in the test folder, and PATH gets that folder at its
        // front for the two clicks and is restored in finally.
        var xdgOpen = Path.Combine(_appData, "xdg-open");
        var path = Environment.GetEnvironmentVariable("PATH");
        Start();
        File.WriteAllText(xdgOpen, "#!/bin/sh\necho \"$1\" >> \"" + opened + "\"\n");
        System.Diagnostics.Process.Start("chmod", "+x \"" + xdgOpen + "\"").WaitForExit();
        Environment.SetEnvironmentVariable("PATH", _appData + ":" + path);
        try
        {
            Get<DevExpress.XtraBars.BarButtonItem>("barButtonItemRegisterAccountCashBill").PerformClick();
            Get<DevExpress.XtraBars.BarButtonItem>("barButtonItemHelp").PerformClick();
        }
        finally { Environment.SetEnvironmentVariable("PATH", path); }

        // xdg-open runs as a separate process, so its lines may arrive after the clicks return.
        // The test polls up to 100 times at 100 ms, about 10 s, until two lines are present.
        for (int i = 0; i < 100 && (!File.Exists(opened) || File.ReadAllLines(opened).Length < 2); i++)
            Thread.Sleep(100);
        var help = Path.Combine(Application.StartupPath, "dalriRa - linki płatnicze.pdf");
        Assert.True(File.Exists(help));
        // OrderBy puts false before true on whether a line starts with '/', so the web address
        // comes before the absolute help path whatever order the two processes wrote them in.
        Assert.Equal(new[] { "https://panel.cashbill.pl/?dalriRa", help }, File.ReadAllLines(opened).OrderBy(o => o[0] == '/'));
    }

    [Fact]
    public void ALicenceFromTheClipboardIsRefusedUnlessSignedAndNoKeyIsStored()
    {
        Start();
        var register = Get<DevExpress.XtraBars.BarButtonItem>("barButtonItemRegisterProgram");
        var today = DateTime.Today.ToString("dd.MM.yyyy");

        Clipboard.Clear();
        // With an empty clipboard the program only asks for the licence to be copied.
        Assert.Equal(new[] { "Skopiuj licencję do schowka i wywołaj polecenie ponownie." }, Ui(register.PerformClick));
        // One text has the wrong prefix and the other has too many parts after '|'; both get the
        // format message.
        foreach (var text in new[] { "inny " + today + "|ABC", "dalriRa PSP " + today + "|A|B" })
        {
            Clipboard.SetText(text);
            Assert.Equal(new[] { "Licencja ma błędny format lub jest nieważna." }, Ui(register.PerformClick));
        }
        // A text with the right prefix, today's date and a 32-character hex key passes the format
        // check but is still rejected, and no licenseKey attribute is stored.
        Clipboard.SetText("dalriRa PSP " + today + "|0123456789ABCDEF0123456789ABCDEF");
        Assert.Equal(new[] { "Licencja nie jest poprawna." }, Ui(register.PerformClick));
        Assert.Null(DataConfigManager.XMLConfig.Root.Attribute("licenseKey"));
    }

    [Fact]
    public void ClosingSavesTheConfigurationToTheApplicationDataFolder()
    {
        Start();
        // The profile is added through DataConfigManager directly; closing the form then has to
        // write it to the application data file.
        DataConfigManager.CreateProfile("Zapisany", 1, 0);

        Ui(() => _form.Close());

        var saved = XDocument.Load(AppFolderConfig);
        Assert.Equal("Zapisany", (string)saved.Root.Element("profiles").Element("profile").Element("name"));
    }
}
