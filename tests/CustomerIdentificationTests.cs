/*
 * Pins down the behaviour of the static CustomerIdentification helpers with xUnit facts and
 * theories. Each test feeds a fixed payment title, address or company text and compares the whole
 * result in one assertion: tuples for the ref and out parameters, and lists or "|"-joined strings
 * for the fragment methods. A change to any single output, its order or its quoting therefore
 * fails the test.
 */
using System.Collections.Generic;
using dorvaRel.Helpers.Classes;
using Xunit;

namespace HelpersTests;

public class CustomerIdentificationTests
{
    [Fact]
    public void GetImieNazwisko_TakesWordsAroundTheFirstName()
    {
        // The locals start as null because ref arguments must be assigned before the call. The
        // assertion expects "Jan" as the first name, the word just before it in przed and the word
        // just after it in po, so "Przelew" and "zapłata" are dropped.
        string po = null, przed = null, imie = null;
        CustomerIdentification.GetImieNazwisko("Przelew Kowalski Jan Nowak zapłata", ref po, ref przed, ref imie);
        Assert.Equal(("Jan", "Kowalski", "Nowak"), (imie, przed, po));
    }

    /// <summary>
    /// Unfound parts come back as the literal text "&lt;NULL&gt;" when the call succeeds, but as ""
    /// when it fails. In row one, "Kowalski" follows "Jan", so it lands in po while przed is
    /// "&lt;NULL&gt;"; row two swaps them. Only the first row, which has an address, yields a
    /// postal code.
    /// </summary>
    [Theory]
    [InlineData("Jan Kowalski\r\nul. Polna 1\r\n00-950 Warszawa", true, "Jan", "<NULL>", "Kowalski", "00-950")]
    [InlineData("Kowalski Jan", true, "Jan", "Kowalski", "<NULL>", "")]
    [InlineData("Janowski Jan", true, "Jan", "Janowski", "<NULL>", "")] // the surname begins with the first name
    [InlineData("Jan", false, "Jan", "", "", "")]
    [InlineData("Zapłata za FV/1/2024", false, "", "", "", "")]
    public void GetOsobaFizycznaData_NeedsFirstNameAndSurname(string text, bool ok, string imie, string przed, string po, string kod)
    {
        // The out parameters come in the order po, przed, imie, kod. The tuple below reorders them
        // to match the InlineData columns.
        bool r = CustomerIdentification.GetOsobaFizycznaData(text, out var p, out var b, out var i, out var k);
        Assert.Equal((ok, imie, przed, po, kod), (r, i, b, p, k));
    }

    /// <summary>
    /// A lone "@" between spaces is not taken as an address, and then the result is "" rather than
    /// null.
    /// </summary>
    [Theory]
    [InlineData("Wpłata od jan.kowalski+fv@poczta.example.pl za FV", "jan.kowalski+fv@poczta.example.pl")]
    [InlineData("Wpłata bez adresu @ nigdzie", "")]
    public void GetEmail_FindsAddress(string text, string expected)
    {
        Assert.Equal(expected, CustomerIdentification.GetEmail(text));
    }

    /// <summary>
    /// A match must be exactly two digits, a hyphen and three digits standing alone. "00-9501"
    /// fails because a digit follows the code, and the phone number fails because its groups have
    /// other lengths.
    /// </summary>
    [Theory]
    [InlineData("ul. Polna 1, 00-950 Warszawa", "00-950")]
    [InlineData("tel. 600-123-456", "")]
    [InlineData("kod 00-9501", "")]
    public void GetKodPocztowy_MatchesWholeCodeOnly(string text, string expected)
    {
        Assert.Equal(expected, CustomerIdentification.GetKodPocztowy(text));
    }

    /// <summary>
    /// Row one shows that quotes, a comma and the legal form "Sp. z o.o." in the company name do
    /// not block a match. Row two fails because "Transport" is missing from the partner name.
    /// </summary>
    [Theory]
    [InlineData("PHU KOWALSKI TRANSPORT ul. Długa 5", "\"Kowalski, Transport\" Sp. z o.o.", true)]
    [InlineData("PHU KOWALSKI", "Kowalski Transport", false)]
    [InlineData("Anna Nowak", "Anna", false)]            // a single first name alone is too weak
    [InlineData("KOWAL\r\nSKI", "Kowalski", true)]       // long fragments ignore spaces and line breaks
    [InlineData("A BC Serwis", "ABC", false)]            // short fragments are matched with spaces kept
    [InlineData("Firma", "Sp. z o.o.", false)]           // nothing left after legal forms
    public void IsPartnerNameContainsAllFragmentsFromCompanyName(string partner, string company, bool expected)
    {
        Assert.Equal(expected, CustomerIdentification.IsPartnerNameContainsAllFragmentsFromCompanyName(partner, company));
    }

    /// <summary>
    /// From "Kowalski O'Brien Sp. z o.o." only two fragments are expected: the apostrophe is
    /// removed and the legal form yields none. With upper set, both the column and the pattern are
    /// wrapped in UPPER.
    /// </summary>
    [Theory]
    [InlineData(false, "(NAZWA LIKE '%kowalski%')|(NAZWA LIKE '%obrien%')")]
    [InlineData(true, "(UPPER(NAZWA) LIKE '%KOWALSKI%')|(UPPER(NAZWA) LIKE '%OBRIEN%')")]
    public void GetPossibleLIKEFragmentsForCompanyName_SkipsFormsAndQuotes(bool upper, string expected)
    {
        var r = CustomerIdentification.GetPossibleLIKEFragmentsForCompanyName("Kowalski O'Brien Sp. z o.o.", "NAZWA", upper);
        Assert.Equal(expected, string.Join("|", r));
    }

    /// <summary>
    /// The hyphenated word gives each part and then the whole word, all upper-cased and
    /// single-quoted. "sp. z o.o." adds nothing.
    /// </summary>
    [Fact]
    public void GetPossibleFragmentsForCompanySymbol_UsesWordsAndSpaceSeparatedParts()
    {
        var r = CustomerIdentification.GetPossibleFragmentsForCompanySymbol("Kowal-Trans sp. z o.o.", true);
        Assert.Equal(new List<string> { "'KOWAL'", "'TRANS'", "'KOWAL-TRANS'" }, r);
    }

    /// <summary>
    /// With separators removed, "123-456-32-18" becomes '1234563218', while the PL-prefixed form
    /// and the masked form with asterisks are kept as written. Without removal the hyphenated
    /// number yields nothing.
    /// </summary>
    [Theory]
    [InlineData("NIP 123-456-32-18 oraz PL1234563218, 123***3218", true, "'1234563218'|'PL1234563218'|'123***3218'")]
    [InlineData("NIP 123-456-32-18", false, "")]
    public void GetPossibleFragmentsForCompanyNIP(string text, bool removeSeparators, string expected)
    {
        Assert.Equal(expected, string.Join("|", CustomerIdentification.GetPossibleFragmentsForCompanyNIP(text, removeSeparators)));
    }

    /// <summary>
    /// The ten-digit and eleven-digit words are both kept, while the five-digit reference is not.
    /// </summary>
    [Fact]
    public void GetPossibleFragmentsForIdentyfikatorPodatkowy_KeepsWordsWithTenDigits()
    {
        var r = CustomerIdentification.GetPossibleFragmentsForIdentyfikatorPodatkowy("NIP: 1234563218, PESEL 85010112345 ref 12345");
        Assert.Equal(new List<string> { "'1234563218'", "'85010112345'" }, r);
    }

    /// <summary>
    /// With strip set, slashes are removed, so "FV/12/2024" becomes 'FV122024'. "FV 13/2024" yields
    /// only its numeric part, and upper-casing keeps the Polish letter in 'ZAPŁATA'.
    /// </summary>
    [Theory]
    [InlineData(false, true, "'Zapłata'|'FV122024'|'132024'")]
    [InlineData(true, false, "'ZAPŁATA'|'FV/12/2024'|'13/2024'")]
    public void GetPossibleFragmentsForNumerDokumentu_SplitsAndStrips(bool upper, bool strip, string expected)
    {
        var r = CustomerIdentification.GetPossibleFragmentsForNumerDokumentu("Zapłata FV/12/2024, FV 13/2024", upper, strip);
        Assert.Equal(expected, string.Join("|", r));
    }

    /// <summary>
    /// In this split-payment text the invoice number after /INV/ is appended as the fourth
    /// fragment. It runs up to /TXT/ or the end of the text. The space is always dropped, and strip
    /// also drops the slash: "FV 1/2024" becomes 'FV12024', or 'FV1/2024' without stripping.
    /// </summary>
    [Theory]
    [InlineData("/VAT/23,00/IDC/1234563218/INV/FV 1/2024/TXT/zaplata", true, "'FV12024'")]
    [InlineData("/VAT/23,00/IDC/1234563218/INV/FV 1/2024", false, "'FV1/2024'")]
    public void GetPossibleFragmentsForNumerDokumentu_AddsSplitPaymentInvoice(string text, bool strip, string expected)
    {
        var r = CustomerIdentification.GetPossibleFragmentsForNumerDokumentu(text, false, strip);
        Assert.Equal(4, r.Count);
        Assert.Equal(expected, r[3]);
    }
}
