/*
 * Creates a payment with a remote provider for one document. It reads shop settings from
 * configParams and builds the texts from templates and the document. It then signs the field
 * values with SHA-1 and posts them as a form to the sandbox or production endpoint. On success it
 * stores the returned payment id and redirect link on the document, so callers read the result
 * from d rather than from a return value. GetConfigParams supplies the keys, with defaults, that
 * CreatePayment reads.
 */
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Base.Helpers;
using dorvaRel.Crypto.Helpers;
using dalriRaPSPLinks.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace dalriRaPSPLinks.PSPs
{
    public class Cashbill : PSPService, IPSPService
    {
        private const string SANDBOX_SERVICE_POINT = @"https://pay.cashbill.pl/testws/rest";
        private const string PRODUCTION_SERVICE_POINT = @"https://pay.cashbill.pl/ws/rest";

        static Cashbill()
        {
            // Runs once before the class is first used. It adds these protocol versions to the
            // process-wide setting, keeping any already enabled, and the setting applies to every
            // connection the process makes through ServicePointManager.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // shopId and secretPhrase are read with GetSingle. Every other key falls back to an
            // empty string, or to "PL" for languageCode. Only title, description, additionalData
            // and referer go through DocumentEntity.DecodeParams with the document; the URLs,
            // channel and language are sent as stored.
            var shop_id = configParams.GetSingle("shopId");
            var secret_phrase = configParams.GetSingle("secretPhrase");
            var title = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("title") ?? "", d);
            var description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            var returnUrl = configParams.GetSingleOrDefault("returnUrl") ?? "";
            var negativeReturnUrl = configParams.GetSingleOrDefault("negativeReturnUrl") ?? "";
            var additionalData = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("additionalData") ?? "", d);
            var paymentChannel = configParams.GetSingleOrDefault("paymentChannel") ?? "";
            var language_code = configParams.GetSingleOrDefault("languageCode") ?? "PL";
            var referer = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("referer") ?? "", d);

            // Invariant culture with two decimals keeps a dot separator under any current culture,
            // e.g. 12.5 becomes "12.50", never "12,50". The same string goes into both the form
            // and the signature.
            var value = d.DocumentValue.Value.ToString("0.00", CultureInfo.InvariantCulture);
            var currency_code = d.DocumentCurrency;

            var first_name = "";
            var last_name = "";
            var nazwiskoPo = "";
            var nazwiskoPrzed = "";

            // last_name takes nazwiskoPrzed and falls back to nazwiskoPo. It stays empty when both
            // are empty.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref first_name);
            if (!String.IsNullOrEmpty(nazwiskoPrzed))
                last_name = nazwiskoPrzed;
            else if (!String.IsNullOrEmpty(nazwiskoPo))
                last_name = nazwiskoPo;

            var email = d.CustomerEmail ?? "";

            // These stay empty but still hold their place in the hashed string and the form.
            var country = "";
            var city = "";
            var postcode = "";
            var street = "";
            var house = "";
            var flat = "";

            // Values are joined without separators in this fixed order, with the secret phrase
            // last. Reordering the terms, or sending a form value that differs from the hashed
            // one, yields a different signature.
            var sign = Crypto.HashSHA1(title + value + currency_code + returnUrl + description + negativeReturnUrl + additionalData + paymentChannel + language_code + referer + first_name + last_name + email + country + city + postcode + street + house + flat + secret_phrase);

            var formContent = new FormUrlEncodedContent(new Dictionary<string, string>{
                    {"title", title},
                    {"amount.value", value},
                    {"amount.currencyCode", currency_code},
                    {"description", description},
                    {"additionalData", additionalData},
                    {"returnUrl", returnUrl},
                    {"negativeReturnUrl", negativeReturnUrl},
                    {"paymentChannel", paymentChannel},
                    {"languageCode", language_code},
                    {"personalData.firstName", first_name},
                    {"personalData.surname", last_name},
                    {"personalData.email", email},
                    {"personalData.country", country},
                    {"personalData.city", city},
                    {"personalData.postcode", postcode},
                    {"personalData.street", street},
                    {"personalData.house", house},
                    {"personalData.flat", flat},
                    {"referer", referer},
                    {"sign", sign},
            });

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The shop id becomes the last path segment, under the base chosen by the sandbox
                // flag.
                var request = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + $@"/payment/{shop_id}");

                request.Content = formContent;
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded")
                {
                    CharSet = Encoding.UTF8.WebName
                };

                var response = await client.SendAsync(request);

                var content = "";

                try
                {
                    // Reading the body first lets a failure surface as an Exception carrying the
                    // HTTP message, the status code and the response text.
                    content = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException e)
                {
                    throw new Exception($"Wystąpił błąd: {e.Message}\r\nStatus: {response.StatusCode}\r\nDane: \r\n{content}");
                }

                var obj = JObject.Parse(content);

                // The result is written onto the document rather than returned, taken from the
                // response's id and redirectUrl fields.
                d.PaymentId = obj["id"].Value<string>() ?? "";
                d.PaymentLink = obj["redirectUrl"].Value<string>() ?? "";
                // A link ending in '-' gets '/0' appended, e.g. ".../abc-" becomes ".../abc-/0";
                // other links are kept as returned.
                if (d.PaymentLink.EndsWith("-")) d.PaymentLink += @"/0";
            }
        }

        /// <summary>
        /// Keys match those CreatePayment reads, and shopId and secretPhrase start empty. The text
        /// templates with {DocumentNumber} are the ones CreatePayment passes through DecodeParams.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>
            {
                new SerializableKeyValuePair{Key="shopId",Value=""},
                new SerializableKeyValuePair{Key="secretPhrase",Value=""},
                new SerializableKeyValuePair{Key="returnUrl",Value=@"http://www.payment-links.example/?result=OK"},
                new SerializableKeyValuePair{Key="negativeReturnUrl",Value=@"http://www.payment-links.example/?result=ERROR"},
                new SerializableKeyValuePair{Key="languageCode",Value=@"PL"},
                new SerializableKeyValuePair{Key="paymentChannel",Value=@""},
                new SerializableKeyValuePair{Key="title",Value=@"Faktura {DocumentNumber}"},
                new SerializableKeyValuePair{Key="description",Value=@"Zapłata za fakturę nr {DocumentNumber}"},
                new SerializableKeyValuePair{Key="additionalData",Value=@"Dodatkowe dane płatności {DocumentNumber}"},
                new SerializableKeyValuePair{Key="referer",Value=@"Dane płatności {DocumentNumber}"}
            };
        }
    }
}
