/*
 * Tests XMLExporter, which turns an object array into an XmlDocument kept by the instance. Later
 * calls insert fragments at XPath locations, transform the document with an XSLT file, validate it
 * against a schema set, and save it. The tests also cover XMLTransactionListExporter's static
 * helpers, which fill a caller's XmlDocument with statement, account, subject and transaction
 * parts. The Pozycja rows and the inline stylesheet and schema make up the shared test data.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using dorvaRel.Helpers.Classes;
using Xunit;

namespace HelpersTests;

/// <summary>
/// Its fields become the child elements Nazwa and Kwota, which the stylesheet and schema below
/// refer to.
/// </summary>
public class Pozycja { public string Nazwa; public decimal Kwota; }

public class XMLExporterTests
{
    /// <summary>
    /// Sums every Kwota anywhere in the input. For Data this is 1.5 + 2.5 = 4, the value expected
    /// in SaveToFile.
    /// </summary>
    const string Xslt = "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'>" +
        "<xsl:template match='/'><Suma><xsl:value-of select='sum(//Kwota)'/></Suma></xsl:template></xsl:stylesheet>";
    /// <summary>
    /// Requires a DocumentElement root holding one or more Pozycja elements, each with Nazwa and
    /// then a decimal Kwota, in that order.
    /// </summary>
    const string Xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='DocumentElement'><xs:complexType><xs:sequence>" +
        "<xs:element name='Pozycja' maxOccurs='unbounded'><xs:complexType><xs:sequence><xs:element name='Nazwa' type='xs:string'/>" +
        "<xs:element name='Kwota' type='xs:decimal'/></xs:sequence></xs:complexType></xs:element></xs:sequence></xs:complexType></xs:element></xs:schema>";

    static readonly Pozycja[] Data = { new Pozycja { Nazwa = "A", Kwota = 1.5m }, new Pozycja { Nazwa = "B", Kwota = 2.5m } };

    static XMLExporter Exporter()
    {
        var e = new XMLExporter();
        // ExportToXml has to run first: the insert, transform, validate and save calls in the
        // tests all work on the document it builds.
        e.ExportToXml(typeof(Pozycja[]), Data);
        return e;
    }

    /// <summary>
    /// Gives the local names of the root's direct children, in document order.
    /// </summary>
    static string[] Children(string xml) =>
        XDocument.Parse(xml).Root.Elements().Select(x => x.Name.LocalName).ToArray();

    static string TempFile(string content = null)
    {
        // A GUID name keeps the paths unique. When no content is given the file is not created, so
        // a test can check whether a save created it.
        var f = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        if (content != null) File.WriteAllText(f, content);
        return f;
    }

    [Fact]
    public void SerializeToXmlString_UsesRootAndReplacesInvalidChars()
    {
        var xml = XMLExporter.SerializeToXmlString(typeof(Pozycja[]), new[] { new Pozycja { Nazwa = "A\u000BB\u007FC\u0001D", Kwota = 1.5m } }, "Pozycje", true);
        Assert.StartsWith("<Pozycje ", xml);
        var item = XDocument.Parse(xml).Root.Element("Pozycja");
        Assert.Equal("A?B?C?D", item.Element("Nazwa").Value);
        // The decimal is written with a dot.
        Assert.Equal("1.5", item.Element("Kwota").Value);
    }

    [Fact]
    public void InsertXml_PutsFragmentAfterOrBeforeSelectedNode()
    {
        var e = Exporter();
        // Pozycja[1] is XPath's first Pozycja, 1-based. It is still the same node after Po is
        // inserted behind it, so Przed lands directly before it.
        e.InsertXmlAfter("<Po/>", "/DocumentElement/Pozycja[1]");
        e.InsertXmlBefore("<Przed/>", "/DocumentElement/Pozycja[1]");
        e.InsertXmlAfter("<Koniec/>");    // the default path, the document, puts it last
        e.InsertXmlBefore("<Poczatek/>"); // or first
        Assert.Equal(new[] { "Poczatek", "Przed", "Pozycja", "Po", "Pozycja", "Koniec" }, Children(e.GetOuterXML()));
    }

    [Fact]
    public void TransformXML_WithStylesheet_ComputesOutput()
    {
        var xslt = TempFile(Xslt);
        try
        {
            var doc = new XmlDocument();
            doc.LoadXml("<r><Kwota>1.25</Kwota><Kwota>2</Kwota></r>");
            // The static overload takes a document and a stylesheet path and returns the result as
            // a string: 1.25 + 2 = 3.25.
            Assert.Equal("<Suma>3.25</Suma>", XMLExporter.TransformXML(doc, xslt, true, Encoding.UTF8));
        }
        finally { File.Delete(xslt); }
    }

    [Fact]
    public void TransformXML_WithoutStylesheet_DropsDeclaration()
    {
        var e = Exporter();
        Assert.StartsWith("<?xml", e.GetOuterXML());
        // Without a stylesheet the document is rewritten in place. It loses the declaration but
        // keeps its root and children.
        e.TransformXML(null, false, Encoding.UTF8);
        Assert.StartsWith("<DocumentElement ", e.GetOuterXML());
        Assert.Equal(new[] { "Pozycja", "Pozycja" }, Children(e.GetOuterXML()));
    }

    [Fact]
    public void Validate_AcceptsSchemaAndReportsUnexpectedElement()
    {
        var set = new XmlSchemaSet();
        set.Add(null, XmlReader.Create(new StringReader(Xsd)));
        var e = Exporter();
        // The schema set has to be assigned before Validate is called.
        e.ValidationSchemaSet = set;
        Assert.True(e.Validate());
        // A valid document leaves the messages as an empty string.
        Assert.Equal("", e.GetValidationMessages());

        // An element ahead of the first Pozycja breaks the schema's sequence, and the message
        // names it.
        e.InsertXmlBefore("<Obcy/>", "/DocumentElement/Pozycja[1]");
        Assert.False(e.Validate());
        Assert.Contains("Obcy", e.GetValidationMessages());
    }

    [Fact]
    public void SaveToFile_WritesTransformedXmlWithDeclaration()
    {
        string xslt = TempFile(Xslt), output = TempFile();
        try
        {
            var e = Exporter();
            // SaveToFile applies TransformingXslt to the exported data, giving a sum of 4. Because
            // OmitXmlDeclaration is false, a declaration with utf-8 is written first.
            e.TransformingXslt = xslt;
            e.OmitXmlDeclaration = false;
            Assert.True(e.SaveToFile(output, true));
            Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?><Suma>4</Suma>", File.ReadAllText(output));
        }
        finally { File.Delete(xslt); File.Delete(output); }
    }

    [Fact]
    public void SaveToFile_FailedValidation_ReturnsFalseAndWritesNothing()
    {
        var set = new XmlSchemaSet();
        // With Kwota limited to xs:int, the value 1.5 in Data fails validation.
        set.Add(null, XmlReader.Create(new StringReader(Xsd.Replace("'Kwota' type='xs:decimal'", "'Kwota' type='xs:int'"))));
        var e = Exporter();
        e.ValidationSchemaSet = set;
        var output = TempFile();
        // When validation fails, nothing is written and the output file is never created.
        Assert.False(e.SaveToFile(output, false, true));
        Assert.False(File.Exists(output));
        Assert.Contains("Kwota", e.GetValidationMessages());
    }

    [Fact]
    public void StringWriterWithEncoding_DeclaresItsEncoding()
    {
        // A plain StringWriter reports UTF-16. This writer declares the encoding it was given.
        var sw = new StringWriterWithEncoding(Encoding.UTF8);
        using (var w = XmlWriter.Create(sw)) w.WriteElementString("a", "b");
        Assert.Equal("<?xml version=\"1.0\" encoding=\"utf-8\"?><a>b</a>", sw.ToString());
    }
}

public class XMLTransactionListExporterTests
{
    static XmlDocument Doc()
    {
        var d = new XmlDocument();
        // Fills a fresh document with one row so that the helpers have a root to work on.
        XMLTransactionListExporter.PrepareTransactionsData(d, typeof(Pozycja[]), new[] { new Pozycja { Nazwa = "A", Kwota = 1m } });
        return d;
    }

    /// <summary>
    /// "." and "," select named formats. Any other separator leaves both attributes out, and
    /// GetAttribute then returns "".
    /// </summary>
    [Theory]
    [InlineData(".", "US", "0.00")]
    [InlineData(",", "PL", "0,00")]
    [InlineData(";", "", "")]
    public void SetDocumentRoot_SetsDecimalFormat(string sep, string name, string pattern)
    {
        var d = Doc();
        XMLTransactionListExporter.SetDocumentRoot(d, sep);
        Assert.Equal((name, pattern), (d.DocumentElement.GetAttribute("decimal-format-name"), d.DocumentElement.GetAttribute("format-number-pattern")));
    }

    [Fact]
    public void Prepare_BuildsStatementPartsBeforeTransactions()
    {
        var d = Doc();
        XMLTransactionListExporter.PreparePodmiotData(d, "PL", "Firma", "1234563218", "012345678", "1471", "mazowieckie",
            "Warszawa", "Warszawa", "Warszawa", "Polna", "1", "2", "00-950", "Warszawa");
        var culture = CultureInfo.CurrentCulture;
        // Setting a culture with a decimal comma shows that account amounts are still written with
        // a dot ("1250.5") whatever the current culture. The finally block restores the culture.
        CultureInfo.CurrentCulture = new CultureInfo("pl-PL"); // a decimal comma
        try { XMLTransactionListExporter.PrepareAccountData(d, 7, "Rachunek <główny>", "PL61109010140000071219812874", "PLN", 1250.5m, 1000m, null); }
        finally { CultureInfo.CurrentCulture = culture; }
        XMLTransactionListExporter.PrepareStatementData(d, "Wyciąg 3", new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), 1250.50m, -20m);

        var root = XDocument.Parse(d.OuterXml).Root;
        // Each Prepare call puts its parts at the front of the root. Statement data, prepared
        // last, therefore comes first, ahead of the earlier account and subject parts and the row.
        Assert.Equal(new[] { "BankStatement", "Account", "Podmiot", "PodmiotAdres", "Pozycja" }, root.Elements().Select(x => x.Name.LocalName));
        var s = root.Element("BankStatement");
        // Dates are written as yyyy-MM-dd followed by the three-digit day of the year: 1 March
        // 2024, a leap year, is day 31 + 29 + 1 = 61, and 31 March is day 91. The decimal 1250.50m
        // keeps its trailing zero.
        Assert.Equal(("2024-03-01 061", "2024-03-31 091", "1250.50", "-20", "Wyciąg 3"),
            (s.Element("StartDate").Value, s.Element("EndDate").Value, s.Element("StartBalance").Value, s.Element("EndBalance").Value, s.Element("StatementName").Value));
        // The export time is not fixed, so only its shape is checked.
        Assert.Matches(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d \d{3}$", s.Element("ExportDate").Value);
        var a = root.Element("Account");
        Assert.Equal(("1000", "1250.5", "PLN", "7", "Rachunek <główny>", "PL61109010140000071219812874"),
            (a.Element("AccountAvailableFunds").Value, a.Element("AccountBalance").Value, a.Element("AccountCurrency").Value,
             a.Element("AccountId").Value, a.Element("AccountName").Value, a.Element("AccountNumber").Value));
            Assert.Equal("00-950", root.Element("PodmiotAdres").Element("KodPocztowy").Value);
    }

    [Fact]
    public void PrepareAccountData_PrefersCustomAccountNumber()
    {
        var d = Doc();
        XMLTransactionListExporter.PrepareAccountData(d, 1, "R", "PL61109010140000071219812874", "PLN", 0m, 0m, "1090-1014");
        // When a custom account number is given, it replaces the IBAN in AccountNumber.
        Assert.Equal("1090-1014", d.DocumentElement["Account"]["AccountNumber"].InnerText);
    }
}
