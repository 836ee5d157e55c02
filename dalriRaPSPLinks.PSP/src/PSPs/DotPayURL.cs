/*
 * Builds a signed payment URL for a payment gateway from one document and its settings. It checks
 * that the gateway answers that URL with a success status, then stores it as the document's
 * payment link with an empty payment id. CreatePayment gathers the settings and customer name,
 * signs them with a SHA-256 checksum that starts with the pin, assembles a query string, drops
 * empty parameters and sends a GET. GetConfigParams lists the same nine setting keys with default
 * values. The static constructor widens the process-wide TLS setting once, before first use.
 */
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Base.Helpers;
using dorvaRel.Crypto.Helpers;
using dalriRaPSPLinks.Models;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace dalriRaPSPLinks.PSPs
{
    public class DotPayURL : PSPService, IPSPService
    {
        private const string SANDBOX_SERVICE_POINT = "https://ssl.dotpay.pl/test_payment/";
        private const string PRODUCTION_SERVICE_POINT = "https://ssl.dotpay.pl/t2/";

        static DotPayURL()
        {
            // Same process-wide TLS widening as in the other gateway classes here; it runs once,
            // before this class is first used.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            string id = configParams.GetSingle("id");
            string pin = configParams.GetSingle("pin");
            string channel = configParams.GetSingleOrDefault("channel") ?? "";
            string channel_groups = configParams.GetSingleOrDefault("channel_groups") ?? "";
            string url = configParams.GetSingleOrDefault("url") ?? "";
            string urlc = configParams.GetSingleOrDefault("urlc") ?? "";
            string lang = configParams.GetSingleOrDefault("lang") ?? "pl";

            // Always two decimals with a dot, e.g. 12.5m gives "12.50"; the checksum and the query
            // carry the same text.
            string amount = d.DocumentValue.Value.ToString("0.00", CultureInfo.InvariantCulture);
            string currency = d.DocumentCurrency;
            string description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            string control = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("control") ?? "", d);
            string firstname = "";
            string lastname = "";
            string nazwiskoPo = "";
            string nazwiskoPrzed = "";
            // lastname is the surname before the first name, or else the one after it. firstname
            // comes through the third ref argument.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstname);
            if (!string.IsNullOrEmpty(nazwiskoPrzed))
            {
                lastname = nazwiskoPrzed;
            }
            else if (!string.IsNullOrEmpty(nazwiskoPo))
            {
                lastname = nazwiskoPo;
            }
            string email = d.CustomerEmail ?? "";
            // Address fields stay empty but still take their place in the checksum and in the
            // query.
            string country = "";
            string state = "";
            string city = "";
            string postcode = "";
            string street = "";
            string street_n1 = "";
            string street_n2 = "";
            string addr3 = "";
            // The checksum is SHA-256 of the pin followed by the field values, concatenated with
            // no separator, in a fixed order. Empty fields add nothing to that string. That is why
            // dropping empty parameters from the query later leaves the checksum valid.
            string chk = dorvaRel.Crypto.Helpers.Crypto.HashSHA256(
                pin + 
                lang + 
                id + 
                amount + 
                currency + 
                description +
                control +
                channel +
                channel_groups +
                url +
                urlc +
                firstname +
                lastname +
                email +
                street +
                street_n1 +
                street_n2 +
                state +
                addr3 +
                city +
                postcode +
                country
            );
            // id, amount and currency go in unencoded while the other values are encoded; chk is
            // appended last.
            string parms = "lang=" + UrlEncode(lang) + "&id=" + id + "&amount=" + amount + "&currency=" + currency + "&description=" + UrlEncode(description) + "&control=" + UrlEncode(control) + "&channel=" + UrlEncode(channel) + "&channel_groups=" + UrlEncode(channel_groups) + "&url=" + UrlEncode(url) + "&urlc=" + UrlEncode(urlc) + "&firstname=" + UrlEncode(firstname) + "&lastname=" + UrlEncode(lastname) + "&email=" + UrlEncode(email) +
                "&street=" + UrlEncode(street) + "&street_n1=" + UrlEncode(street_n1) + "&street_n2=" + UrlEncode(street_n2) + "&state=" + UrlEncode(state) + "&addr3=" + UrlEncode(addr3) + "&city=" + UrlEncode(city) + "&postcode=" + UrlEncode(postcode) + "&country=" + UrlEncode(country) + "&chk=" + chk;
            
            // The query is parsed back into name/value pairs, which decodes the values. Pairs with
            // an empty value are dropped and the rest are encoded again. For example, with no
            // channel configured, "channel=" disappears from the final query.
            NameValueCollection coll = HttpUtility.ParseQueryString(parms);
            parms = string.Join("&", coll.ToKeyValuePairs().Where(w => !string.IsNullOrEmpty(w.Value)).Select(s => s.Key + "=" + UrlEncode(s.Value)).ToArray());

            using (var httpClient = new HttpClient())
            {
                // The GET on the full URL only confirms that the gateway accepts it; the response
                // body is used just for the error message.
                var request = new HttpRequestMessage(HttpMethod.Get, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "?" + parms);
                var resp = await httpClient.SendAsync(request);
                var respString = "";
                try
                {
                    respString = await resp.Content.ReadAsStringAsync();
                    resp.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception(string.Format("Wystąpił błąd: {0}\r\nStatus: {1}\r\nDane: \r\n{2}", ex.Message, resp.StatusCode, respString));
                }
                
                // No gateway id comes back for this kind of link, so the id is cleared and the
                // link is the exact URL that was just requested.
                d.PaymentId = "";
                d.PaymentLink = request.RequestUri.AbsoluteUri;
            }
        }

        /// <summary>
        /// Default settings. description and control hold {DocumentNumber} placeholders that
        /// DocumentEntity.DecodeParams resolves when a payment is created. Missing channel,
        /// channel_groups, url and urlc fall back to empty strings, and a missing lang falls back
        /// to "pl".
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>()
            {
                new SerializableKeyValuePair(){ Key = "id", Value = "" },
                new SerializableKeyValuePair(){ Key = "pin", Value = "" },
                new SerializableKeyValuePair(){ Key = "description", Value = "Faktura nr {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = "control", Value = "Dane płatności {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = "channel_groups", Value = "K,T,P,G,W,R,M,O,I" },
                new SerializableKeyValuePair(){ Key = "channel", Value = "" },
                new SerializableKeyValuePair(){ Key = "url", Value = "http://www.paylinks.example/?result=OKFAIL" },
                new SerializableKeyValuePair(){ Key = "urlc", Value = "" },
                new SerializableKeyValuePair(){ Key = "lang", Value = "pl" },
            };
        }
    }
}
