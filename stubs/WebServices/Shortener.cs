// A stand-in for the outside web services: the link shortener, for this program's tests and demo.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace WebServices;

/// <summary>
/// POST /urls/l/ {"URL","ValidTo","OneTime"} stores the address and answers {"ShortURL": code};
/// GET /urls/l/{code} answers 302 to it while it is valid (410 once expired or, for OneTime, used).
/// links.example, where the program sends its start-up GET, is answered by the same routes.
/// </summary>
public static class Shortener
{
    sealed class Link { public string Url; public DateTime? ValidTo; public bool OneTime, Used; }
    static readonly ConcurrentDictionary<string, Link> links = new();

    public static Response Handle(Request r)
    {
        if (r.Host != "web.link-shortener.example" && r.Host != "links.example") return null;

        if (r.Route("POST", "/urls/l/?").Success) return Create(r);
        var m = r.Route("GET", "/urls/l/(?<code>[A-Za-z0-9]+)");
        if (!m.Success) return Response.Json(404, new { Message = $"Nie ma usługi pod {r.Method} {r.Path}." });
        if (!links.TryGetValue(m.Groups["code"].Value, out var link)) return Response.Json(404, new { Message = "Nieznany skrót." });
        lock (link)
        {
            if (link.ValidTo < DateTime.Now) return Response.Json(410, new { Message = "Link wygasł." });
            if (link.OneTime && link.Used) return Response.Json(410, new { Message = "Link jednorazowy został już użyty." });
            link.Used = true;
        }
        return Response.Redirect(link.Url);
    }

    static Response Create(Request r)
    {
        Response Fail(string msg) => Response.Json(400, new { Message = msg });
        JsonNode body;
        try { body = JsonNode.Parse(r.Body); } catch (JsonException) { return Fail("Treść nie jest poprawnym JSON."); }
        var url = body?["URL"]?.ToString();
        if (string.IsNullOrWhiteSpace(url)) return Fail("Pole URL jest wymagane.");
        if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
            return Fail("Pole URL musi być adresem http(s).");
        DateTime? validTo = null;
        var v = body["ValidTo"]?.ToString();
        if (!string.IsNullOrEmpty(v))
        {
            if (!DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeLocal, out var t))
                return Fail("Pole ValidTo nie jest datą.");
            validTo = t.ToLocalTime();
            if (validTo < DateTime.Now) return Fail("Pole ValidTo jest w przeszłości.");
        }
        var oneTime = body["OneTime"]?.GetValueKind() == JsonValueKind.True;
        string code;
        do code = Util.NewId(7, "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789");
        while (!links.TryAdd(code, new Link { Url = url, ValidTo = validTo, OneTime = oneTime }));
        return Response.Json(200, new { ShortURL = code, URL = url, ValidTo = validTo, OneTime = oneTime });
    }
}
