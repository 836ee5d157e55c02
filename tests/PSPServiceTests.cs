/*
 * Checks PSPService's static helpers: the default configuration parameters for provider ids 0 to
 * 10, how an unknown id is rejected, URL encoding and currency code conversion.
 */
using System;
using System.Linq;
using dalriRaPSPLinks;
using Xunit;

namespace HelpersTests;

public class PSPServiceTests
{
    [Theory] // id -> number of parameters and a key only that provider has
    [InlineData(0, 10, "secretPhrase")]
    [InlineData(1, 14, "merchantSecurityCode")]
    [InlineData(2, 9, "pow_url_blad")]
    [InlineData(3, 9, "channel_groups")]
    [InlineData(4, 10, "channel_id")]
    [InlineData(5, 12, "crc")]
    [InlineData(6, 5, "payment_type")]
    [InlineData(7, 8, "second_md5_key")]
    [InlineData(8, 9, "simp")]
    [InlineData(9, 7, "signature-key")]
    [InlineData(10, 7, "gatewayId")]
    public void GetConfigParams_ReturnsProviderDefaults(int id, int count, string key)
    {
        var p = PSPService.GetConfigParams(id);
        Assert.Equal(count, p.Count);
        Assert.Contains(key, p.Select(x => x.Key));
        // Assert.Equal on two sequences compares them in order, so the static lookup and the
        // provider instance from GetPSPService must list the same keys in the same order.
        Assert.Equal(p.Select(x => x.Key), PSPService.GetPSPService(id).GetConfigParams().Select(x => x.Key));
    }

    [Theory]
    [InlineData(-1)]
    [InlineData(11)]
    public void GetConfigParams_UnknownId_Throws(int id)
    {
        // Both ids just outside 0..10 must throw exactly System.Exception, because Assert.Throws
        // fails on a derived exception type.
        Assert.Equal("Niepoprawny identyfikator PSPId.", Assert.Throws<Exception>(() => PSPService.GetConfigParams(id)).Message);
    }

    [Fact]
    public void UrlEncode_EncodesUtf8AndReserved()
    {
        // The expected text shows that ł becomes two UTF-8 bytes written as lower-case hex, spaces
        // become '+', and '/' and '&' are escaped.
        Assert.Equal("Zap%c5%82ata+za+FV%2f1+%26+2", PSPService.UrlEncode("Zapłata za FV/1 & 2"));
    }

    [Theory]
    [InlineData("PLN", "985")]
    [InlineData("CHF", "CHF")]
    public void CurrencyToIBANISO_GivesIso4217Number(string code, string expected)
    {
        // PLN maps to a numeric code, while CHF comes back unchanged.
        Assert.Equal(expected, PSPService.CurrencyToIBANISO(code));
    }
}
