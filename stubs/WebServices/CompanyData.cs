// A stand-in for the outside web services: company data (GUS search and reports), VAT status and the white list, for this program's tests and demo.
using System.Globalization;
using System.Text.Json;
using System.Text.RegularExpressions;
using static WebServices.Util;

namespace WebServices;

/// <summary>
/// Answers from registry.json (keyed by NIP): api.example/services/gus.php (SOAP DaneSzukajResponse),
/// gus2.php (SOAP DanePobierzPelnyRaportResponse), vat.php (SOAP WynikOperacji), all three behind an
/// APIKEY header, and wl-api.mf.gov.pl/api/search/nip/{nip}?date= (JSON result, or code and message).
/// </summary>
public static class CompanyData
{
    public sealed class Entry
    {
        public string Nip, Regon, Typ, SilosId, Nazwa, Imie, Imie2, Nazwisko, Wojewodztwo, Powiat, Gmina, Miejscowosc,
            KodPocztowy, Ulica, NrNieruchomosci, NrLokalu, StatusVat;
        public string[] AccountNumbers = Array.Empty<string>();
        public bool Person => Typ == "F" || Typ == "LF";
    }

    static List<Entry> registry = new();

    public static void Load(string file) =>
        registry = JsonSerializer.Deserialize<List<Entry>>(File.ReadAllText(file), new JsonSerializerOptions
        {
            IncludeFields = true, PropertyNameCaseInsensitive = true, ReadCommentHandling = JsonCommentHandling.Skip,
        });

    public static Response Handle(Request r)
    {
        if (r.Host == "api.example")
        {
            if (string.IsNullOrWhiteSpace(r.Header("APIKEY"))) return Response.Text(401, "Brak nagłówka APIKEY.");
            switch (r.Path)
            {
                case "/services/gus.php": return Gus(r.Q("nip"));
                case "/services/gus2.php": return GusReport(r.Q("regon") ?? "", r.Q("raport"));
                case "/services/vat.php": return Vat(r.Q("nip"));
            }
            return Response.Text(404, $"Brak usługi {r.Path}.");
        }
        if (r.Host != "wl-api.mf.gov.pl") return null;
        var m = r.Route("GET", "/api/search/nip/(?<nip>[^/]*)");
        return m.Success ? WhiteList(Uri.UnescapeDataString(m.Groups["nip"].Value), r.Q("date"))
            : Response.Json(404, new { code = "WL-404", message = $"Brak zasobu {r.Path}." });
    }

    static Entry Find(string nip)
    {
        var n = Regex.Replace(nip ?? "", "[- ]", "");
        return registry.FirstOrDefault(e => e.Nip == n);
    }

    static bool NipValid(string nip)
    {
        if (!Regex.IsMatch(nip ?? "", "^[0-9]{10}$")) return false;
        int[] w = { 6, 5, 7, 2, 3, 4, 5, 6, 7 };
        return Enumerable.Range(0, 9).Sum(i => (nip[i] - '0') * w[i]) % 11 == nip[9] - '0';
    }

    static string Tags(string prefix, params (string Name, string Value)[] tags) => string.Concat(tags.Select(t =>
        string.IsNullOrEmpty(t.Value) ? $"<{prefix}{t.Name} />" : $"<{prefix}{t.Name}>{Response.Esc(t.Value)}</{prefix}{t.Name}>"));

    /// <summary>BIR's SOAP 1.2 envelope: the result is the inner XML as escaped text (empty when nothing was found).</summary>
    static Response Bir(string operation, string dane) => Response.Xml(200,
        "<s:Envelope xmlns:s=\"http://www.w3.org/2003/05/soap-envelope\" xmlns:a=\"http://www.w3.org/2005/08/addressing\">" +
        $"<s:Header><a:Action s:mustUnderstand=\"1\">http://CIS/BIR/PUBL/2014/07/IUslugaBIRzewnPubl/{operation}Response</a:Action></s:Header>" +
        $"<s:Body><{operation}Response xmlns=\"http://CIS/BIR/PUBL/2014/07\"><{operation}Result>" +
        (dane == null ? "" : Response.Esc($"<root>\r\n  <dane>{dane}</dane>\r\n</root>")) +
        $"</{operation}Result></{operation}Response></s:Body></s:Envelope>");

    static Response Gus(string nip)
    {
        var e = Find(nip);
        return Bir("DaneSzukaj", e == null ? null : Tags("",
            ("Regon", e.Regon), ("Nazwa", e.Nazwa), ("Wojewodztwo", e.Wojewodztwo), ("Powiat", e.Powiat), ("Gmina", e.Gmina),
            ("Miejscowosc", e.Miejscowosc), ("KodPocztowy", e.KodPocztowy), ("Ulica", e.Ulica), ("Typ", e.Typ), ("SilosID", e.SilosId)));
    }

    /// <summary>The report name the program asks for, by entity type and silo (as GUS names them).</summary>
    static string ReportFor(Entry e) => e.Typ switch
    {
        "P" => "PublDaneRaportPrawna",
        "LP" => "PublDaneRaportLokalnaPrawnej",
        "LF" => "PublDaneRaportLokalnaFizycznej",
        "F" => e.SilosId == "1" ? "PublDaneRaportDzialalnoscFizycznejCeidg"
            : e.SilosId == "2" ? "PublDaneRaportDzialalnoscFizycznejRolnicza" : "PublDaneRaportDzialalnoscFizycznejPozostala",
        _ => null,
    };

    static Response GusReport(string regon, string raport)
    {
        var e = registry.FirstOrDefault(x => x.Regon == regon || x.Regon[..9] == regon);
        if (e == null) return Bir("DanePobierzPelnyRaport", null);
        if (raport == ReportFor(e))
            return Bir("DanePobierzPelnyRaport", Tags(e.Person ? "fiz_" : "praw_",
                ("regon9", e.Regon[..9]), ("nazwa", e.Nazwa), ("adSiedzWojewodztwo_Nazwa", e.Wojewodztwo),
                ("adSiedzMiejscowosc_Nazwa", e.Miejscowosc), ("adSiedzKodPocztowy", e.KodPocztowy?.Replace("-", "")),
                ("adSiedzUlica_Nazwa", e.Ulica), ("adSiedzNumerNieruchomosci", e.NrNieruchomosci), ("adSiedzNumerLokalu", e.NrLokalu)));
        if (raport == "PublDaneRaportFizycznaOsoba" && e.Person)
            return Bir("DanePobierzPelnyRaport", Tags("fiz_",
                ("regon9", e.Regon[..9]), ("nip", e.Nip), ("nazwisko", e.Nazwisko), ("imie1", e.Imie), ("imie2", e.Imie2)));
        return Bir("DanePobierzPelnyRaport", null);
    }

    static Response Vat(string nip)
    {
        var n = Regex.Replace(nip ?? "", "[- ]", "");
        var (kod, komunikat) = !NipValid(n) ? ("I", "Błąd zapytania - Nieprawidłowy Numer Identyfikacji Podatkowej")
            : Find(n)?.StatusVat switch
            {
                "Czynny" => ("C", "Podmiot o podanym identyfikatorze podatkowym NIP jest zarejestrowany jako podatnik VAT czynny"),
                "Zwolniony" => ("Z", "Podmiot o podanym identyfikatorze podatkowym NIP jest zarejestrowany jako podatnik VAT zwolniony"),
                _ => ("N", "Podmiot o podanym identyfikatorze podatkowym NIP nie jest zarejestrowany jako podatnik VAT"),
            };
        return Response.Xml(200,
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
            "<WynikOperacji xmlns=\"http://www.mf.gov.pl/uslugiBiznesowe/uslugiDomenowe/AP/WeryfikacjaVAT/2018/03/01\">" +
            $"<NIP>{Response.Esc(n)}</NIP><Kod>{kod}</Kod><Komunikat>{komunikat}</Komunikat><DataCzas>{DateTime.Now:yyyy-MM-ddTHH:mm:ss}</DataCzas>" +
            "</WynikOperacji></soap:Body></soap:Envelope>");
    }

    static Response WhiteList(string nip, string date)
    {
        Response Fail(string code, string message) => Response.Json(400, new { code, message });
        if (string.IsNullOrEmpty(nip)) return Fail("WL-112", "Pole 'NIP' nie może być puste.");
        if (nip.Length != 10) return Fail("WL-113", "Pole 'NIP' ma nieprawidłową długość. Wymagane 10 znaków.");
        if (!Regex.IsMatch(nip, "^[0-9]+$")) return Fail("WL-114", "Pole 'NIP' zawiera niedozwolone znaki. Wymagane tylko cyfry.");
        if (!NipValid(nip)) return Fail("WL-115", "Nieprawidłowy NIP.");
        if (string.IsNullOrEmpty(date)) return Fail("WL-101", "Pole 'data' nie może być puste.");
        if (!DateTime.TryParseExact(date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var day))
            return Fail("WL-102", "Pole 'data' ma nieprawidłowy format. Wymagany yyyy-MM-dd.");
        if (day > DateTime.Today) return Fail("WL-103", "Data nie może być datą przyszłą.");

        var e = Find(nip);
        var address = e == null ? null : $"{e.Ulica?.Replace("ul. ", "").ToUpperInvariant()} {e.NrNieruchomosci}{(string.IsNullOrEmpty(e.NrLokalu) ? "" : "/" + e.NrLokalu)}, {e.KodPocztowy} {e.Miejscowosc?.ToUpperInvariant()}";
        // hasVirtualAccounts is always false here and the subject carries only these fields; the
        // Ministry's white list reports each subject's own virtual-account flag and further fields
        // such as krs and representatives.
        var subject = e?.StatusVat == null ? null : new
        {
            name = e.Nazwa, nip = e.Nip, statusVat = e.StatusVat, regon = e.Regon, residenceAddress = e.Person ? address : null,
            workingAddress = e.Person ? null : address, accountNumbers = e.AccountNumbers, hasVirtualAccounts = false,
        };
        return Response.Json(200, new
        {
            result = new { subject, requestDateTime = DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss"), requestId = $"{NewId(5).ToLowerInvariant()}-{NewId(8)}" }
        });
    }
}
