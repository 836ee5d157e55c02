// Payment providers and the link shortener, through the web services stand-in (the test script starts it and sets https_proxy / http_proxy).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using dalriRaPSPLinks;
using dalriRaPSPLinks.Models;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>What reached the stand-in: it answers GET /requests?host= on its own address with its record.</summary>
internal static class StandIn
{
    public static JArray Requests(string host)
    {
        var proxy = (Environment.GetEnvironmentVariable("http_proxy") ?? "http://127.0.0.1:18080").TrimEnd('/');
        using (var client = new WebClient { Encoding = Encoding.UTF8 })
            return JArray.Parse(client.DownloadString(proxy + "/requests?host=" + host));
    }
}

public class ProviderTests
{
    /// <summary>Values each provider needs beyond the defaults of GetConfigParams (key, value, ...).</summary>
    static readonly Dictionary<int, string[]> Required = new Dictionary<int, string[]>
    {
        [0] = new[] { "shopId", "shop1", "secretPhrase", "phrase" },
        [1] = new string[0], // sandbox mode replaces id, keys and security code; the empty entries only have to exist
        [2] = new string[0],
        [3] = new[] { "id", "123456", "pin", "pin1" },
        [4] = new[] { "id", "123456", "pin", "pin1", "login", "seller", "password", "secret" },
        [5] = new[] { "merchantId", "11111", "posId", "11111", "login", "11111", "password", "apikey", "crc", "crc1" },
        [6] = new[] { "login", "pep", "password", "secret" },
        [7] = new[] { "merchantPosId", "1" }, // must parse as a number even though sandbox mode replaces it
        [8] = new[] { "merchantId", "m1", "serviceId", "s1", "token", "token1" },
        [9] = new[] { "api-key", "key1", "signature-key", "sig1" },
        [10] = new[] { "serviceId", "100", "key", "key1" },
    };

    static List<Tuple<string, string>> Config(int pspId, params string[] overrides)
    {
        var values = PSPService.GetConfigParams(pspId).ToDictionary(p => p.Key, p => p.Value);
        var set = Required[pspId].Concat(overrides).ToArray();
        for (int i = 0; i < set.Length; i += 2) values[set[i]] = set[i + 1];
        return values.Select(kv => Tuple.Create(kv.Key, kv.Value)).ToList();
    }

    static DocumentEntity Document() => new DocumentEntity
    {
        DocumentId = 42, DocumentDate = DateTime.Today, DocumentNumber = "FV/" + Guid.NewGuid().ToString("N").Substring(0, 8),
        DocumentValue = 123.45m, DocumentCurrency = "PLN", CustomerFullName = "Jan Kowalski", CustomerEmail = "jan+faktury@example.com",
    };

    [Theory]
    [InlineData(0, "pay.cashbill.pl", "amount.value", "123.45", "amount.currencyCode", "PLN", "description", "sign")]
    [InlineData(1, "secure.tpay.com", "amount", "123.45", null, null, "description", "md5sum")]
    [InlineData(2, "secure.tpay.com", "amount", "123.45", "currency", "985", "desc", "sign")]
    [InlineData(3, "ssl.dotpay.pl", "amount", "123.45", "currency", "PLN", "description", "chk")]
    [InlineData(4, "ssl.dotpay.pl", "amount", "123.45", "currency", "PLN", "description", "chk")]
    [InlineData(5, "sandbox.przelewy24.pl", "amount", "12345", "currency", "PLN", "description", "sign")]
    [InlineData(6, "direct.pep.pl", "sale.amount", "123.45", "sale.currency", "PLN", "sale.description", "Authorization")]
    [InlineData(7, "secure.snd.payu.com", "totalAmount", "12345", "currencyCode", "PLN", "description", "Authorization")]
    [InlineData(8, "api.sandbox.pay.ing.pl", "amount", "12345", "currency", "PLN", "title", "Authorization")]
    [InlineData(9, "api.sandbox.paynow.pl", "amount", "12345", "currency", "PLN", "description", "Signature")]
    [InlineData(10, "testpay.autopay.eu", "Amount", "123.45", "Currency", "PLN", "Description", "Hash")]
    public async Task CreatePayment_SendsTheDocument_AndStoresTheProvidersLink(int pspId, string host, string amountField, string amount,
        string currencyField, string currency, string descriptionField, string signature)
    {
        var d = Document();
        var config = Config(pspId);

        await PSPService.GetPSPService(pspId).CreatePayment(d, config, sandbox: true);

        // The description template's key is the last part of the field name: description, desc, title.
        var template = config.Single(c => c.Item1 == descriptionField.Split('.').Last().ToLowerInvariant()).Item2;
        var description = DocumentEntity.DecodeParams(template, d);
        var sent = StandIn.Requests(host).Last(r => (string)r["fields"][descriptionField] == description);
        var fields = (JObject)sent["fields"];
        Assert.True((int)sent["status"] < 400);
        Assert.Equal(amount, (string)fields[amountField]);
        if (currencyField != null) Assert.Equal(currency, (string)fields[currencyField]);
        Assert.Contains(d.CustomerEmail, fields.Properties().Select(p => (string)p.Value));

        var link = new Uri(d.PaymentLink);
        Assert.Equal("https://" + host, link.GetLeftPart(UriPartial.Authority));
        // The signature travels in a field, a header, or (DotPay API's chk) on the link.
        Assert.False(string.IsNullOrEmpty((string)fields[signature] ?? (string)sent["headers"][signature] ?? HttpUtility.ParseQueryString(link.Query)[signature]));
        if (pspId != 3) // DotPay's URL form returns no id: its link is the signed request itself
        {
            Assert.False(string.IsNullOrEmpty(d.PaymentId));
            Assert.Contains(d.PaymentId, d.PaymentLink);
        }
    }

    [Fact]
    public async Task INGiMoje_SendsACompanyCustomersFullNameAsLastName()
    {
        var d = Document();
        d.CustomerFullName = "ACME Sp. z o.o.";

        await PSPService.GetPSPService(8).CreatePayment(d, Config(8), sandbox: true);

        var fields = StandIn.Requests("api.sandbox.pay.ing.pl").Last(r => (string)r["fields"]["orderId"] == d.DocumentNumber)["fields"];
        Assert.Equal(("", "ACME Sp. z o.o."), ((string)fields["customer.firstName"], (string)fields["customer.lastName"]));
        Assert.False(string.IsNullOrEmpty(d.PaymentLink));
    }

    [Theory]
    [InlineData(8, "serviceId", "serviceId")] // an HTTP error, wrapped with the provider's body
    [InlineData(10, "serviceId", "ServiceID")] // Autopay: a 200 whose XML carries a reason
    public async Task CreatePayment_EmptyRequiredParameter_ThrowsWithTheProvidersMessage(int pspId, string parameter, string named)
    {
        var ex = await Assert.ThrowsAnyAsync<Exception>(() =>
            PSPService.GetPSPService(pspId).CreatePayment(Document(), Config(pspId, parameter, ""), sandbox: true));

        Assert.Contains("Wystąpił błąd", ex.Message);
        Assert.Contains(named, ex.Message);
    }
}
