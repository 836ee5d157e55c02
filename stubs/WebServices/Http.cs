// A stand-in for the outside web services: request and response shapes shared by all handlers, for this program's tests and demo.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace WebServices;

public sealed class Request
{
    public string Method, Scheme, Host, Path, Query = "", Body = "";
    public Dictionary<string, string> Headers = new(StringComparer.OrdinalIgnoreCase);

    public string Url => $"{Scheme}://{Host}{Path}{(Query.Length > 0 ? "?" + Query : "")}";
    public string Header(string name) => Headers.TryGetValue(name, out var v) ? v : null;
    public string Q(string name) => ParseForm(Query).GetValueOrDefault(name);

    /// <summary>Path match; the named groups of the pattern come back in the result.</summary>
    public Match Route(string method, string pattern) =>
        Method == method ? Regex.Match(Path, "^" + pattern + "$") : Match.Empty;

    /// <summary>The request's values flat: query, then the form or JSON body ("sale.amount", "products.0.name").</summary>
    public Dictionary<string, string> Fields()
    {
        var f = ParseForm(Query);
        var type = Header("Content-Type") ?? "";
        if (type.Contains("json") || Body.TrimStart().StartsWith("{"))
        {
            try { Flatten(JsonNode.Parse(Body), "", f); } catch (JsonException) { }
        }
        else if (type.Contains("x-www-form-urlencoded"))
            foreach (var kv in ParseForm(Body)) f[kv.Key] = kv.Value;
        return f;
    }

    static void Flatten(JsonNode n, string prefix, Dictionary<string, string> into)
    {
        if (n is JsonObject o) foreach (var kv in o) Flatten(kv.Value, prefix + kv.Key + ".", into);
        else if (n is JsonArray a) for (int i = 0; i < a.Count; i++) Flatten(a[i], prefix + i + ".", into);
        else into[prefix.TrimEnd('.')] = n?.ToString();
    }

    public static Dictionary<string, string> ParseForm(string s)
    {
        var d = new Dictionary<string, string>();
        foreach (var part in (s ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = part.IndexOf('=');
            string Dec(string x) => Uri.UnescapeDataString(x.Replace('+', ' '));
            d[Dec(i < 0 ? part : part[..i])] = i < 0 ? "" : Dec(part[(i + 1)..]);
        }
        return d;
    }

    /// <summary>Basic credentials as (user, password), null unless both are non-empty.</summary>
    public (string User, string Password)? Basic()
    {
        var h = Header("Authorization") ?? "";
        if (!h.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return null;
        string s;
        try { s = Encoding.UTF8.GetString(Convert.FromBase64String(h[6..].Trim())); } catch (FormatException) { return null; }
        var i = s.IndexOf(':');
        return i > 0 && i < s.Length - 1 ? (s[..i], s[(i + 1)..]) : null;
    }

    public string Bearer()
    {
        var h = Header("Authorization") ?? "";
        return h.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) && h[7..].Trim().Length > 0 ? h[7..].Trim() : null;
    }
}

public sealed class Response
{
    public int Status;
    public string ContentType = "text/plain; charset=utf-8", Body = "";
    public Dictionary<string, string> Headers = new();

    static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static Response Text(int status, string body) => new Response { Status = status, Body = body };
    public static Response Json(int status, object o) =>
        new Response { Status = status, ContentType = "application/json; charset=utf-8", Body = JsonSerializer.Serialize(o, JsonOptions) };
    public static Response Xml(int status, string xml) =>
        new Response { Status = status, ContentType = "text/xml; charset=utf-8", Body = xml };
    public static Response Html(int status, string title, string text) => new Response
    {
        Status = status, ContentType = "text/html; charset=utf-8",
        Body = $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{Esc(title)}</title></head><body><h1>{Esc(title)}</h1><p>{Esc(text)}</p></body></html>",
    };
    public static Response Redirect(string location, object json = null)
    {
        var r = json == null ? Text(302, "") : Json(302, json);
        r.Headers["Location"] = location;
        return r;
    }

    public static string Esc(string s) => System.Security.SecurityElement.Escape(s ?? "");
}

/// <summary>Small helpers the handlers share.</summary>
public static class Util
{
    const string Alnum = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    public static string NewId(int length, string alphabet = Alnum) => RandomNumberGenerator.GetString(alphabet, length);

    /// <summary>Name of the first field that is missing or blank, or null when all are there.</summary>
    public static string Missing(Dictionary<string, string> f, params string[] names) =>
        names.FirstOrDefault(n => string.IsNullOrWhiteSpace(f.GetValueOrDefault(n)));

    /// <summary>A positive amount; minor units (grosze) are divided by 100. Null when not a positive number.</summary>
    public static decimal? Amount(string s, bool minorUnits = false) =>
        decimal.TryParse(s, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out var v) && v > 0 ? (minorUnits ? v / 100 : v) : null;

    public static bool IsHex(string s, params int[] lengths) => s != null && lengths.Contains(s.Length) && Regex.IsMatch(s, "^[0-9a-fA-F]+$");

    public static string Sha256(string s) => Convert.ToHexStringLower(SHA256.HashData(Encoding.UTF8.GetBytes(s)));
}
