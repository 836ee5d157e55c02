// A stand-in for the outside web services: the eleven payment providers, for this program's tests and demo.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.RegularExpressions;
using static WebServices.Util;

namespace WebServices;

/// <summary>
/// Each provider checks what its client sends (credentials, required fields, amount, signature shape) and
/// answers its documented success shape with a generated id and a payment address on its own host, or an
/// error in its own shape naming what is wrong. A GET of a payment address shows the payment as waiting:
/// nothing is ever reported as paid.
/// </summary>
public static class Providers
{
    sealed record Payment(string Id, string Host, string Provider, decimal Amount, string Currency, string Description);
    static readonly ConcurrentDictionary<string, Payment> payments = new();
    static readonly ConcurrentDictionary<string, string> payuTokens = new();
    static readonly string[] Domains = { "cashbill.pl", "tpay.com", "dotpay.pl", "przelewy24.pl", "pep.pl", "payu.com", "pay.ing.pl", "paynow.pl", "autopay.eu" };

    public static Response Handle(Request r)
    {
        if (!Domains.Any(d => r.Host.EndsWith(d))) return null;
        var f = r.Fields();
        Match m;
        if ((m = r.Route("POST", "/(?<env>testws|ws)/rest/payment/(?<shop>[^/]*)")).Success) return Cashbill(r, f, m);
        if ((m = r.Route("POST", "/api/gw/(?<key>[^/]*)/transaction/create")).Success) return TPay(r, f, m);
        if ((m = r.Route("POST", "/api/cards/(?<key>[^/]*)/register_sale")).Success) return TPayCards(r, f, m);
        if ((m = r.Route("POST", "/(?<env>test_seller|s2/login)/api/v1/accounts/(?<id>[^/]*)/payment_links/")).Success) return DotPayApi(r, f, m);
        if (r.Route("POST", "/api/v1/transaction/register").Success) return Przelewy24(r, f);
        if (r.Route("POST", "/rest/banktransfers/sale").Success) return PeP(r, f);
        if (r.Route("POST", "/pl/standard/user/oauth/authorize").Success) return PayUToken(f);
        if (r.Route("POST", "/api/v2_1/orders").Success) return PayUOrder(r, f);
        if ((m = r.Route("POST", "/v1/merchant/(?<merchant>[^/]*)/payment")).Success) return Ing(r, f, m);
        if (r.Route("POST", "/v1/payments").Success) return Paynow(r, f);
        if (r.Route("POST", "/payment/?").Success && r.Host.EndsWith("autopay.eu")) return Autopay(r, f);
        return Page(r, f);
    }

    /// <summary>The first missing required field or a bad amount, as a message; null when the request is complete.</summary>
    static string Invalid(Dictionary<string, string> f, string amountField, bool minorUnits, params string[] required)
    {
        var miss = Missing(f, required);
        if (miss != null) return $"Brak wymaganego pola: {miss}.";
        return Amount(f[amountField], minorUnits) == null ? $"Pole {amountField} musi być kwotą większą od zera." : null;
    }

    static string Code(int status) => status == 401 ? "UNAUTHORIZED" : status == 404 ? "NOT_FOUND" : "VALIDATION_ERROR";

    static string Add(Request r, string provider, string id, string link, string amount, bool minorUnits, string currency, string description)
    {
        payments[id] = new Payment(id, r.Host, provider, Amount(amount, minorUnits) ?? 0, currency, description);
        return link;
    }

    static Response Cashbill(Request r, Dictionary<string, string> f, Match m)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { error = Code(s), message = msg });
        var (env, shop) = (m.Groups["env"].Value, m.Groups["shop"].Value);
        if (shop == "") return Fail(401, "Brak identyfikatora sklepu (shopId) w adresie.");
        var bad = Invalid(f, "amount.value", false, "title", "amount.value", "amount.currencyCode", "sign");
        // Only the form of sign is checked, forty hex digits; it is never recomputed from the
        // shop's secret key, so any such string passes, whereas Cashbill refuses a request whose
        // signature does not match.
        if (bad == null && !IsHex(f["sign"], 40)) bad = "Pole sign nie jest podpisem SHA-1.";
        if (bad != null) return Fail(400, bad);
        var id = (env == "testws" ? "TEST_" : "") + NewId(12).ToLowerInvariant();
        var redirectUrl = Add(r, "Cashbill", id, $"https://{r.Host}/{env}/payment/{shop}/{id}", f["amount.value"], false, f["amount.currencyCode"], f["title"]);
        return Response.Json(200, new { id, redirectUrl });
    }

    static Response TPay(Request r, Dictionary<string, string> f, Match m)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { result = 0, err = Code(s), desc = msg });
        // Any non-empty key in the address and any api_password are accepted; nothing is compared
        // with real credentials, as Tpay would do.
        if (m.Groups["key"].Value == "" || Missing(f, "api_password") != null) return Fail(401, "Brak klucza API w adresie lub pola api_password.");
        var bad = Invalid(f, "amount", false, "id", "amount", "description", "md5sum");
        if (bad == null && !IsHex(f["md5sum"], 32)) bad = "Pole md5sum nie jest sumą MD5.";
        if (bad != null) return Fail(400, bad);
        var title = $"TR-{NewId(3)}-{NewId(6)}";
        var url = Add(r, "Tpay", title, $"https://{r.Host}/?gtitle={title}", f["amount"], false, "PLN", f["description"]);
        return Response.Json(200, new { result = 1, title, amount = Amount(f["amount"]), online = f.GetValueOrDefault("online"), url, desc = "" });
    }

    static Response TPayCards(Request r, Dictionary<string, string> f, Match m)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { result = 0, err_code = Code(s), err_desc = msg });
        if (m.Groups["key"].Value == "" || Missing(f, "api_password") != null) return Fail(401, "Brak klucza API w adresie lub pola api_password.");
        var bad = Invalid(f, "amount", false, "name", "email", "desc", "amount", "currency", "sign");
        if (bad == null && !Regex.IsMatch(f["currency"], "^[0-9]{3}$")) bad = "Pole currency musi być numerycznym kodem ISO 4217 (np. 985 dla PLN).";
        if (bad == null && !IsHex(f["sign"], 40)) bad = "Pole sign nie jest podpisem SHA-1.";
        if (bad != null) return Fail(400, bad);
        var sale_auth = NewId(40, "0123456789abcdef");
        Add(r, "Tpay karty", sale_auth, null, f["amount"], false, f["currency"], f["desc"]);
        return Response.Json(200, new { result = 1, sale_auth });
    }

    /// <summary>DotPay's payment page for the signed GET request that DotPayURL's link is.</summary>
    static Response DotPayUrl(Dictionary<string, string> f)
    {
        var bad = Invalid(f, "amount", false, "id", "amount", "currency", "description", "chk");
        // chk is checked only for being 64 hex digits; it is not recomputed from the request and
        // the shop's secret.
        if (bad == null && !IsHex(f["chk"], 64)) bad = "Nieprawidłowa suma kontrolna chk (SHA-256).";
        return bad != null ? Response.Html(400, "Dotpay: błąd", bad)
            : Response.Html(200, "Dotpay: płatność", $"Odbiorca {f["id"]}: {f["amount"]} {f["currency"]}, {f["description"]}. Status: oczekuje na wpłatę.");
    }

    static Response DotPayApi(Request r, Dictionary<string, string> f, Match m)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { error_code = Code(s), detail = msg });
        // Any Basic login and password pass; they are not checked against an account.
        if (r.Basic() == null) return Fail(401, "Nie podano danych uwierzytelniających (login i hasło, Basic).");
        if (m.Groups["id"].Value == "") return Fail(404, "Nie znaleziono konta: brak numeru id w adresie.");
        var bad = Invalid(f, "amount", false, "amount", "currency", "description");
        if (bad != null) return Fail(400, bad);
        var token = NewId(32, "abcdefghijklmnopqrstuvwxyz0123456789");
        var page = m.Groups["env"].Value == "test_seller" ? "test_payment" : "t2";
        var payment_url = Add(r, "Dotpay", token, $"https://{r.Host}/{page}/?pid={token}", f["amount"], false, f["currency"], f["description"]);
        return Response.Json(201, new { href = $"https://{r.Host}{r.Path}{token}/", payment_url, token });
    }

    static Response Przelewy24(Request r, Dictionary<string, string> f)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { error = msg, code = s });
        var auth = r.Basic();
        if (auth == null) return Fail(401, "Incorrect authentication: brak loginu lub hasła (Basic).");
        var bad = Invalid(f, "amount", true, "merchantId", "posId", "sessionId", "amount", "currency", "description", "email", "country", "language", "urlReturn", "sign");
        // The login must equal posId, but the password and the sign value itself are never
        // checked; only the sign's length of 96 hex digits is.
        if (bad == null && auth.Value.User != f["posId"]) return Fail(401, "Incorrect authentication: login musi być równy posId.");
        if (bad == null && !IsHex(f["sign"], 96)) bad = "Nieprawidłowy podpis sign (SHA-384).";
        if (bad != null) return Fail(400, bad);
        var token = $"{NewId(8)}-{NewId(4)}-{NewId(4)}-{NewId(4)}-{NewId(12)}";
        Add(r, "Przelewy24", token, null, f["amount"], true, f["currency"], f["description"]);
        return Response.Json(200, new { data = new { token }, responseCode = 0 });
    }

    static Response PeP(Request r, Dictionary<string, string> f)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { success = false, error = new { code = Code(s), message = msg } });
        if (r.Basic() == null) return Fail(401, "Brak loginu lub hasła (Basic).");
        var bad = Invalid(f, "sale.amount", false, "sale.amount", "sale.currency", "sale.description", "customer.name", "customer.email");
        if (bad != null) return Fail(400, bad);
        var id_sale = NewId(10, "0123456789");
        var redirect_url = Add(r, "PeP", id_sale, $"https://{r.Host}/pay/{id_sale}", f["sale.amount"], false, f["sale.currency"], f["sale.description"]);
        return Response.Json(200, new { success = true, id_sale, redirect_url });
    }

    static Response PayUToken(Dictionary<string, string> f)
    {
        if (f.GetValueOrDefault("grant_type") != "client_credentials")
            return Response.Json(400, new { error = "unsupported_grant_type", error_description = "Obsługiwany jest tylko grant_type=client_credentials." });
        var miss = Missing(f, "client_id", "client_secret");
        if (miss != null) return Response.Json(401, new { error = "invalid_client", error_description = $"Brak {miss}." });
        var access_token = Guid.NewGuid().ToString();
        payuTokens[access_token] = f["client_id"];
        // expires_in is reported, yet the token stays accepted for as long as the process runs.
        return Response.Json(200, new { access_token, token_type = "bearer", expires_in = 43199, grant_type = "client_credentials" });
    }

    static Response PayUOrder(Request r, Dictionary<string, string> f)
    {
        Response Fail(int s, string code, string msg) => Response.Json(s, new { status = new { statusCode = code, statusDesc = msg } });
        // Any Basic header is accepted here in place of a token, without checking its login or
        // password.
        if (!payuTokens.ContainsKey(r.Bearer() ?? "") && r.Basic() == null) return Fail(401, "UNAUTHORIZED", "Brak ważnego tokenu OAuth (Bearer) lub danych Basic.");
        var bad = Invalid(f, "totalAmount", true, "merchantPosId", "customerIp", "description", "currencyCode", "totalAmount", "products.0.name", "products.0.unitPrice", "products.0.quantity");
        if (bad != null) return Fail(400, "ERROR_VALUE_MISSING", bad);
        var orderId = NewId(20);
        var redirectUri = Add(r, "PayU", orderId, $"https://{r.Host}/pay/?orderId={orderId}", f["totalAmount"], true, f["currencyCode"], f["description"]);
        return Response.Redirect(redirectUri, new { status = new { statusCode = "SUCCESS" }, redirectUri, orderId, extOrderId = f.GetValueOrDefault("extOrderId") });
    }

    static Response Ing(Request r, Dictionary<string, string> f, Match m)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { apiErrorResponse = new { code = Code(s), message = msg } });
        // Any non-empty Bearer token is accepted; it is not checked against a real one.
        if (r.Bearer() == null || m.Groups["merchant"].Value == "") return Fail(401, "Brak tokenu (Bearer) lub identyfikatora sklepu (merchantId) w adresie.");
        var bad = Invalid(f, "amount", true, "serviceId", "amount", "currency", "title", "orderId", "customer.lastName");
        if (bad != null) return Fail(400, bad);
        var id = Guid.NewGuid().ToString();
        var url = Add(r, "ING imoje", id, $"https://{r.Host}/payment/{id}", f["amount"], true, f["currency"], f["title"]);
        return Response.Json(200, new
        {
            payment = new { id, url, serviceId = f["serviceId"], orderId = f["orderId"], title = f["title"], amount = int.Parse(f["amount"]), currency = f["currency"], status = "new" }
        });
    }

    static Response Paynow(Request r, Dictionary<string, string> f)
    {
        Response Fail(int s, string msg) => Response.Json(s, new { statusCode = s, errors = new[] { new { errorType = Code(s), message = msg } } });
        var header = new[] { "Api-Key", "Signature" }.FirstOrDefault(h => string.IsNullOrWhiteSpace(r.Header(h)));
        if (header != null) return Fail(401, $"Brak nagłówka {header}.");
        // The Idempotency-Key only has to be present: a repeated key makes another new payment
        // rather than returning the first one, and Api-Key and Signature are likewise checked only
        // for presence.
        var bad = string.IsNullOrWhiteSpace(r.Header("Idempotency-Key")) ? "Brak nagłówka Idempotency-Key."
            : Invalid(f, "amount", true, "amount", "externalId", "description", "buyer.email");
        if (bad != null) return Fail(400, bad);
        var paymentId = $"NO{NewId(2)}-{NewId(3)}-{NewId(3)}-{NewId(3)}";
        var redirectUrl = Add(r, "Paynow", paymentId, $"https://{r.Host}/paywall/{paymentId}", f["amount"], true, f.GetValueOrDefault("currency") ?? "PLN", f["description"]);
        return Response.Json(201, new { redirectUrl, paymentId, status = "NEW" });
    }

    /// <summary>Autopay answers XML; a refusal is a 200 with a reason element, which is what its client checks.</summary>
    static Response Autopay(Request r, Dictionary<string, string> f)
    {
        Response Xml(string inner) => Response.Xml(200, "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<transaction>" +
            $"<orderID>{Response.Esc(f.GetValueOrDefault("OrderID"))}</orderID>{inner}</transaction>");
        var miss = Missing(f, "ServiceID", "Hash");
        var bad = r.Header("BmHeader") != "pay-bm-continue-transaction-url" ? "Brak nagłówka BmHeader: pay-bm-continue-transaction-url."
            : miss != null ? $"Brak danych uwierzytelniających: {miss}."
            : Invalid(f, "Amount", false, "OrderID", "Amount", "Currency");
        if (bad == null && !Regex.IsMatch(f["Amount"], @"^[0-9]+(\.[0-9]{1,2})?$")) bad = "Pole Amount: kwota z kropką i najwyżej dwoma miejscami po przecinku.";
        // Hash is checked only for being 64 or 128 hex digits, not recomputed with the service's
        // shared key.
        if (bad == null && !IsHex(f["Hash"], 64, 128)) bad = "Nieprawidłowy Hash (SHA-256 lub SHA-512).";
        if (bad != null) return Xml($"<status>ERROR</status><reason>{Response.Esc(bad)}</reason>");
        var remoteID = NewId(8);
        var url = Add(r, "Autopay", remoteID, $"https://{r.Host}/payment/continue/{remoteID}/{NewId(8).ToLowerInvariant()}", f["Amount"], false, f["Currency"], f.GetValueOrDefault("Description"));
        // The reply's hash is SHA-256 of ServiceID and remoteID alone, with no shared key in it.
        return Xml($"<status>PENDING</status><redirecturl>{Response.Esc(url)}</redirecturl><remoteID>{remoteID}</remoteID><hash>{Sha256(f["ServiceID"] + "|" + remoteID)}</hash>");
    }

    /// <summary>GET of a payment address: the payment, always still waiting; DotPay's signed GET request is checked here too.</summary>
    static Response Page(Request r, Dictionary<string, string> f)
    {
        if (r.Method != "GET") return Response.Text(404, $"Stand-in: {r.Host} has no service at {r.Method} {r.Path}.");
        var p = payments.Values.FirstOrDefault(x => x.Host == r.Host && (r.Path + "?" + r.Query).Contains(x.Id));
        if (p != null)
            return Response.Html(200, $"{p.Provider}: płatność {p.Id}",
                $"Kwota {p.Amount.ToString("0.00", CultureInfo.InvariantCulture)} {p.Currency}, tytuł: {p.Description}. Status: oczekuje na wpłatę.");
        if (r.Host == "ssl.dotpay.pl" && Regex.IsMatch(r.Path, "^/(test_payment|t2)/?$")) return DotPayUrl(f);
        return Response.Html(404, "Nie znaleziono", $"Brak płatności pod adresem {r.Url}.");
    }
}
