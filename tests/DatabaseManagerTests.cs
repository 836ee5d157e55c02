// Tests of DatabaseManager against the SQL Server stand-in (stubs/SqlServer) serving the example invoicing database.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using dalriRaPSPLinks.Classes;
using dalriRaPSPLinks.Models;
using dalriRaPSPLinks.Models.XML;
using Xunit;

/// <summary>
/// Uses system 0 of the shipped PSPLinks.xml (copied beside the program), whose connection string
/// points at the stand-in on 127.0.0.1:14330. Every change to the database is undone before a
/// test ends.
/// </summary>
public class DatabaseManagerTests
{
    static readonly string ShippedConfig = Path.Combine(Path.GetDirectoryName(typeof(DatabaseManagerTests).Assembly.Location), "PSPLinks.xml");
    static readonly DateTime Year2024 = new DateTime(2024, 1, 1), EndOf2024 = new DateTime(2024, 12, 31);

    // Loads the configuration and runs the system's params queries, as choosing a profile does.
    static SystemNode Load(string configFile)
    {
        DataConfigManager.LoadXMLConfiguration(configFile);
        var system = DataConfigManager.GetSystems().Single(s => s.Id == 0);
        DatabaseManager.GetSystemParamsBySystemId(system);
        return system;
    }

    // The shipped configuration with system 0's getDocuments and params replaced.
    static SystemNode LoadVariant(string getDocuments, params (string Name, string Query)[] systemParams)
    {
        var xDoc = XDocument.Load(ShippedConfig);
        var xSystem = xDoc.Root.Element("systems").Elements("system").Single(s => s.Element("id").Value == "0");
        xSystem.Element("getDocuments").Value = getDocuments;
        xSystem.Element("params").ReplaceNodes(systemParams.Select(p => new XElement("param", new XAttribute("name", p.Name), p.Query)));
        string file = Path.Combine(Path.GetTempPath(), $"PSPLinks-{Guid.NewGuid():N}.xml");
        try
        {
            xDoc.Save(file);
            return Load(file);
        }
        finally { File.Delete(file); }
    }

    static DocumentEntity Read(SystemNode system, int id, DateTime date) =>
        DatabaseManager.GetDocumentList(system, date, date).Single(d => d.DocumentId == id);

    [Fact]
    public void ParamsQueryResultsReplaceTheirPlaceholders()
    {
        // {Table} and {Currency} come from the params queries; {Unknown} has no param and stays as written.
        var system = LoadVariant(
            "SELECT CustomerName AS CustomerFullName, CustomerEmail, Id AS DocumentId, DocumentDate, Amount AS DocumentValue, Currency AS DocumentCurrency, " +
            "AmountPLN AS DocumentValuePLN, Number AS DocumentNumber, '{Unknown}' AS DocumentNote, 0 AS PaymentLinkSet, PaymentLink " +
            "FROM {Table} WHERE Currency = '{Currency}' AND DocumentDate BETWEEN @DateSince AND @DateTo ORDER BY Id",
            ("Table", "SELECT 'Documents'"), ("Currency", "SELECT Currency FROM Documents WHERE Id = 6"));

        var documents = DatabaseManager.GetDocumentList(system, Year2024, EndOf2024);

        Assert.Equal(new int?[] { 3, 6, 8 }, documents.Select(d => d.DocumentId));
        Assert.All(documents, d => Assert.Equal(("EUR", "{Unknown}"), (d.DocumentCurrency, d.DocumentNote)));
    }

    [Fact]
    public void ParamsQueryWithoutValueGivesEmptyText()
    {
        const string Query = "SELECT '{Empty}' AS CustomerFullName, NULL AS CustomerEmail, 1 AS DocumentId, NULL AS DocumentDate, NULL AS DocumentValue, " +
            "NULL AS DocumentCurrency, NULL AS DocumentValuePLN, NULL AS DocumentNumber, NULL AS DocumentNote, 0 AS PaymentLinkSet, NULL AS PaymentLink " +
            "WHERE @DateSince <= @DateTo";

        // A NULL value arrives as DBNull and becomes empty text.
        var system = LoadVariant(Query, ("Empty", "SELECT NULL"));
        Assert.Equal("", DatabaseManager.GetDocumentList(system, Year2024, EndOf2024).Single().CustomerFullName);

        // So does no row at all.
        system = LoadVariant(Query, ("Empty", "SELECT 'x' WHERE 1 = 0"));
        Assert.Equal("", DatabaseManager.GetDocumentList(system, Year2024, EndOf2024).Single().CustomerFullName);
    }

    [Theory]
    [InlineData("<PSP>https://pay.example.com/p/abc</PSP>", "https://pay.example.com/p/abc")]
    [InlineData("https://pay.example.com/p/plain", "https://pay.example.com/p/plain")]
    [InlineData("http://pay.example.com/p/not-https", "")]
    public void PaymentLinkIsTakenFromTheStoredText(string stored, string expected)
    {
        var system = Load(ShippedConfig);
        var document = Read(system, 7, new DateTime(2024, 3, 20));
        try
        {
            DatabaseManager.SetPaymentLink(new DocumentEntity { DocumentId = 7, PaymentLink = stored, PaymentId = "T-7" }, system);

            var read = Read(system, 7, new DateTime(2024, 3, 20));

            // Any stored text counts as a set link, even when no link can be taken from it.
            Assert.Equal((true, expected), (read.PaymentLinkSet, read.PaymentLink));
        }
        finally { DatabaseManager.RemovePaymentLink(document, system); }
    }
}
