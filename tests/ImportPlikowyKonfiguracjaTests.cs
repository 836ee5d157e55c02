/*
 * Checks the JSON file holding an account's file-import settings. The path is expected to end in a
 * "dalriRa 3" folder; CreateConfiguration writes the file, LoadConfiguration reads it back, and an
 * account with no file gets an error message. Account names carry a random GUID so no existing
 * file is touched, and the first test removes what it wrote.
 */
using System;
using System.IO;
using System.Linq;
using dorvaRel.Helpers.Classes;
using Xunit;

namespace HelpersTests;

public class ImportPlikowyKonfiguracjaTests
{
    [Fact]
    public void CreateThenLoad_ReturnsStoredSettingsAndDefaults()
    {
        var account = "TEST" + Guid.NewGuid().ToString("N");
        var path = ImportPlikowyKonfiguracja.GetConfigFileFullPath(account);
        Assert.EndsWith(Path.Combine("dalriRa 3", account + ".impconfig.json"), path);
        var dir = Path.GetDirectoryName(path);
        // Whether the folder existed before is remembered, so finally deletes only a folder this
        // test created, and only when it is empty.
        bool newDir = !Directory.Exists(dir);
        Directory.CreateDirectory(dir);
        try
        {
            ImportPlikowyKonfiguracja.CreateConfiguration(path, "FTP", "ftp://host/in", "MT940", "windows-1250", importTranactionsInReverseOrder: true, deleteAfterImport: true);
            var c = ImportPlikowyKonfiguracja.LoadConfiguration(account);

            // Property order is part of the expected output. ImportParams and MoveAfterImport were
            // not passed and come back as "" and false.
            Assert.Equal(new[] { "TransferProtocol", "TransactionsListURI", "TransactionsListImportType", "Encoding",
                "ImportTranactionsInReverseOrder", "ImportParams", "DeleteAfterImport", "MoveAfterImport" }, c.Properties().Select(p => p.Name));
            Assert.Equal(("FTP", "ftp://host/in", "MT940", "windows-1250", ""),
                ((string)c["TransferProtocol"], (string)c["TransactionsListURI"], (string)c["TransactionsListImportType"], (string)c["Encoding"], (string)c["ImportParams"]));
            Assert.Equal((true, true, false), ((bool)c["ImportTranactionsInReverseOrder"], (bool)c["DeleteAfterImport"], (bool)c["MoveAfterImport"]));
        }
        finally
        {
            File.Delete(path);
            if (newDir && !Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir);
        }
    }

    [Fact]
    public void LoadConfiguration_MissingFile_ThrowsWithPathAndAccount()
    {
        var account = "BRAK" + Guid.NewGuid().ToString("N");
        var path = ImportPlikowyKonfiguracja.GetConfigFileFullPath(account);
        // Assert.Throws<Exception> passes only for the base Exception type itself, not a subclass.
        // The message separates its lines with CRLF.
        var ex = Assert.Throws<Exception>(() => ImportPlikowyKonfiguracja.LoadConfiguration(account));
        Assert.Equal("Nie znaleziono pliku konfiguracyjnego automatycznego importu plikowego:\r\n'" + path +
            "'\r\ndla rachunku:\r\n'" + account + "'.", ex.Message);
    }
}
