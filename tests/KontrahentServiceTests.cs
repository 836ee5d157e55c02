// Company data and VAT status (KontrahentService), through the web services stand-in and its registry of NIPs.
using System;
using System.Linq;
using System.Threading.Tasks;
using dorvaRel.Helpers.Services;
using Xunit;

/// <summary>
/// Runs KontrahentService's event-based lookups for three fixed NIPs. Each test checks the result
/// passed to the event and the requests the service sent, read back per host through
/// StandIn.Requests.
/// </summary>
public class KontrahentServiceTests
{
    const string Company = "7270014228", SoleTrader = "9512345675", Unknown = "5213000179";

    /// <summary>
    /// Each call uses a new service, so handlers from other calls cannot fire. The handler casts
    /// the result with "as", so a result of another type becomes null. TrySetResult keeps only the
    /// first report, and the wait is capped at 30 seconds.
    /// </summary>
    static Tuple<T, Exception> Await<T>(Action<KontrahentService, KontrahentService.MFServiceResultEH> subscribe, Action<KontrahentService> start) where T : class
    {
        var service = new KontrahentService();
        var done = new TaskCompletionSource<Tuple<T, Exception>>();
        subscribe(service, (sender, result, ex) => done.TrySetResult(Tuple.Create(result as T, ex)));
        start(service);
        Assert.True(done.Task.Wait(TimeSpan.FromSeconds(30)), "No result arrived.");
        return done.Task.Result;
    }

    /// <summary>The company data for a NIP, with the GUS reports the service asked for on the way.</summary>
    static Tuple<KontrahentService.DanePodmiotu, Exception, string[]> CompanyData(string nip)
    {
        // Earlier requests are counted first, so only this call's requests are examined; this
        // relies on requests being appended in order.
        var before = StandIn.Requests("api.example").Count;
        var result = Await<KontrahentService.DanePodmiotu>((s, h) => s.PobierzDanePodmiotuResult += h, s => s.PobierzDanePodmiotuAsync(nip));
        var reports = StandIn.Requests("api.example").Skip(before)
            .Where(r => (string)r["path"] == "/services/gus2.php").Select(r => (string)r["fields"]["raport"]).ToArray();
        return Tuple.Create(result.Item1, result.Item2, reports);
    }

    [Fact]
    public void KnownCompany_SearchThenFullReport()
    {
        var (d, error, reports) = CompanyData(Company);

        Assert.Null(error);
        Assert.Equal("PRZYKŁADOWA SP. Z O.O.", d.NazwaPodmiotu);
        Assert.Equal("142012349", d.REGON);
        Assert.Equal("P", d.TypPodmiotu);
        Assert.Equal("00-950 Warszawa ul. Testowa", $"{d.KodPocztowy} {d.Miejscowosc} {d.Ulica}");
        Assert.Equal("12/3", d.NumerNieruchomosci + "/" + d.NumerLokalu); // from the report, step 2
        // The company needs one report after the search, and the premises numbers come from that
        // report.
        Assert.Equal(new[] { "PublDaneRaportPrawna" }, reports);
    }

    [Fact]
    public void SoleTrader_ThirdStepBringsThePersonsNames()
    {
        var (d, error, reports) = CompanyData(SoleTrader);

        Assert.Null(error);
        Assert.Equal("F", d.TypPodmiotu);
        Assert.Equal("Jan Kowalski", d.Imie + " " + d.Nazwisko);
        Assert.Equal("7", d.NumerNieruchomosci);
        // The sole trader needs two reports, the second supplying the person's names.
        Assert.Equal(new[] { "PublDaneRaportDzialalnoscFizycznejCeidg", "PublDaneRaportFizycznaOsoba" }, reports);
    }

    [Fact]
    public void UnknownNip_NullResultWithoutError()
    {
        // When the search finds nothing, no report is requested and the result is null without an
        // exception.
        var (d, error, reports) = CompanyData(Unknown);

        Assert.Null(d);
        Assert.Null(error);
        Assert.Empty(reports);
    }

    [Theory]
    [InlineData(Company, "C", "VAT czynny", "status VAT podmiotu: czynny.\r\nRachunki bankowe:\r\n61109010140000071219812874")]
    [InlineData(SoleTrader, "Z", "VAT zwolniony", "status VAT podmiotu: zwolniony.")]
    [InlineData(Unknown, "N", "nie jest zarejestrowany", "brak informacji")]
    public void VatStatus_FromBothServices(string nip, string kod, string soapText, string whiteListText)
    {
        // Both methods report through the same StatusPodatnikaVATResult event, each on its own
        // service. The older method sets a status code; the newer one leaves Kod empty and puts
        // the status and any bank accounts in Komunikat.
        var soap = Await<KontrahentService.StatusPodmiotu>((s, h) => s.StatusPodatnikaVATResult += h, s => s.StatusPodatnikaVATAsync(nip));
        var whiteList = Await<KontrahentService.StatusPodmiotu>((s, h) => s.StatusPodatnikaVATResult += h, s => s.StatusPodatnikaVATNewAsync(nip));

        Assert.Null(soap.Item2);
        Assert.Equal(kod, soap.Item1.Kod);
        Assert.Contains(soapText, soap.Item1.Komunikat);
        Assert.Null(whiteList.Item2);
        Assert.Equal("", whiteList.Item1.Kod);
        Assert.Contains(whiteListText, whiteList.Item1.Komunikat);
        // Last picks the newest request whose path ends with the NIP. It must carry today's date
        // as yyyy-MM-dd in the "date" field.
        var sent = StandIn.Requests("wl-api.mf.gov.pl").Last(r => ((string)r["path"]).EndsWith("/" + nip));
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)sent["fields"]["date"]);
    }
}
