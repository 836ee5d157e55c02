/*
 * Registers a transaction for one document with a payment gateway's REST API, then writes the
 * returned token back to the document as its payment id and payment link. CreatePayment reads
 * credentials and options from the key/value config list. It builds a JSON body that carries a
 * SHA-384 sign over session, merchant, amount, currency and crc, and posts it with Basic
 * authentication to the sandbox or production base address. GetConfigParams lists the keys
 * CreatePayment reads, with default values.
 */
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Base.Helpers;
using dorvaRel.Crypto.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using dalriRaPSPLinks.Models;

namespace dalriRaPSPLinks.PSPs
{
    public class Przelewy24API : PSPService, IPSPService
    {
        private const string SANDBOX_SERVICE_POINT = "https://sandbox.przelewy24.pl/api/v1/";
        private const string PRODUCTION_SERVICE_POINT = "https://secure.przelewy24.pl/api/v1/";

        static Przelewy24API()
        {
            // HACK: This is required until Tls protocols are EOL.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }

        /// <summary>
        /// Changes d only at the end: an error status throws before PaymentId and PaymentLink are
        /// set. login, password, merchantId, posId and crc are read with GetSingle, and every other
        /// key has a fallback.
        /// </summary>
        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // Configuration
            string login = configParams.GetSingle("login");
            string password = configParams.GetSingle("password");
            string merchantId = configParams.GetSingle("merchantId");
            string posId = configParams.GetSingle("posId");
            string crc = configParams.GetSingle("crc");
            string urlReturn = configParams.GetSingleOrDefault("urlReturn") ?? "";
            string urlStatus = configParams.GetSingleOrDefault("urlStatus") ?? "";
            string channel = configParams.GetSingleOrDefault("channel") ?? "";
            string language = configParams.GetSingleOrDefault("language") ?? "pl";

            // Document data
            string sessionId = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("sessionId") ?? d.DocumentNumber, d);
            // Sent in the smallest currency unit, so 123.45 becomes 12345. Convert.ToInt32 rounds
            // ties to even (0.125 gives 12.5, then 12). It throws when DocumentValue has no value
            // or the product exceeds the Int32 range.
            int amount = Convert.ToInt32(d.DocumentValue.Value * 100);
            string currency = d.DocumentCurrency;
            string description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            string transferLabel = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("transferLabel") ?? "", d);

            string firstname = "";
            string lastname = "";
            string nazwiskoPo = "";
            string nazwiskoPrzed = "";
            // GetImieNazwisko fills the three ref strings from the full name, and only firstname
            // and one surname reach the payload.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstname);

            string client = "";

            // The surname before the first name is preferred. The one after it is used only when
            // that is empty.
            if (!string.IsNullOrEmpty(nazwiskoPrzed))
            {
                client = nazwiskoPrzed;
            }
            else if (!string.IsNullOrEmpty(nazwiskoPo))
            {
                client = nazwiskoPo;
            }

            string email = d.CustomerEmail ?? "";
            string country = "PL";
            string city = "";
            string zip = "";
            string address = "";

            JObject payload = new JObject();
            // merchantId and posId go into the body as JSON numbers, and int.Parse throws
            // FormatException on non-numeric config text.
            payload["merchantId"] = int.Parse(merchantId);
            payload["posId"] = int.Parse(posId);
            payload["language"] = language;

            if (!string.IsNullOrEmpty(channel))
            {
                // Parsed only when configured, so an empty channel leaves the key out instead of
                // failing int.Parse.
                payload["channel"] = int.Parse(channel);
            }

            payload["urlReturn"] = urlReturn;
            payload["urlStatus"] = urlStatus;
            payload["timeLimit"] = 0;
            payload["encoding"] = "UTF-8";
            payload["sessionId"] = sessionId;
            payload["amount"] = amount;
            payload["currency"] = currency;
            payload["description"] = description;
            payload["transferLabel"] = transferLabel;
            // Trim removes the joining space when either part is empty, so two empty parts give an
            // empty string.
            payload["client"] = (firstname + ' ' + client).Trim();
            payload["email"] = email;
            payload["country"] = country;
            payload["address"] = address;
            payload["city"] = city;
            payload["zip"] = zip;
            // SHA-384 of this exact text: keys ordered sessionId, merchantId, amount, currency,
            // crc, with no spaces, and merchantId and amount unquoted. Changing order, spacing or
            // quoting changes the digest, and amount must be the same integer placed in the body.
            payload["sign"] = Crypto.HashSHA384("{\"sessionId\":\"" + sessionId + "\",\"merchantId\":" + merchantId + ",\"amount\":" + amount + ",\"currency\":\"" + currency + "\",\"crc\":\"" + crc + "\"}");

            var content = new StringContent(payload.ToString(Formatting.Indented));

            using (var httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                httpClient.DefaultRequestHeaders.Authorization =
                    new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes($"{login}:{password}")));

                var req = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "transaction/register");
                req.Content = content;
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                var res = await httpClient.SendAsync(req);

                var responseString = "";

                try
                {
                    // The body is read before the status check so that the thrown exception can
                    // carry the raw response next to the status code.
                    responseString = await res.Content.ReadAsStringAsync();
                    res.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException httpRequestException)
                {
                    // The new Exception keeps only the original message text, not the
                    // HttpRequestException as its inner exception.
                    throw new Exception($"Wystąpił błąd: {httpRequestException.Message}\r\nStatus: { res.StatusCode }\r\nDane: \r\n{ responseString }");
                }

                var response = JObject.Parse(responseString);
                // A response without a data object fails on this indexer chain, and the document
                // stays unchanged.
                var token = response["data"]["token"].Value<string>();

                d.PaymentId = token;
                // Uses the same sandbox choice as the request and appends the token to the
                // transaction request path.
                d.PaymentLink = "https://" + (sandbox ? "sandbox" : "secure") + ".przelewy24.pl/trnRequest/" + token;
            }
        }

        /// <summary>
        /// Credentials start empty and must be filled, since CreatePayment reads them with
        /// GetSingle and parses merchantId and posId as integers. Values holding {DocumentNumber}
        /// are templates that are passed to DecodeParams with the document.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair> {
                new SerializableKeyValuePair { Key = "merchantId", Value = "" },
                new SerializableKeyValuePair { Key = "posId", Value = "" },
                new SerializableKeyValuePair { Key = "crc", Value = "" },
                new SerializableKeyValuePair { Key = "login", Value = "" },
                new SerializableKeyValuePair { Key = "password", Value = "" },
                new SerializableKeyValuePair { Key = "sessionId", Value = "{DocumentNumber}" },
                new SerializableKeyValuePair { Key = "description", Value = "Zapłata za fakturę nr {DocumentNumber}" },
                new SerializableKeyValuePair { Key = "transferLabel", Value = "Faktura {DocumentNumber}" },
                new SerializableKeyValuePair { Key = "urlReturn", Value = "http://www.payment-links.example/" },
                new SerializableKeyValuePair { Key = "urlStatus", Value = "http://www.payment-links.example/?result=OKFAIL" },
                new SerializableKeyValuePair { Key = "channel", Value = "64" },
                new SerializableKeyValuePair { Key = "language", Value = "pl" }
            };
        }
    }
}
