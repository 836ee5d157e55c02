/*
 * Registers a card sale for one document with a payment gateway's card API and stores the returned
 * sale_auth on the document, both as its payment id and inside its payment link. CreatePayment
 * reads credentials and options from the config list and swaps in fixed credentials in sandbox
 * mode. It computes a SHA-1 sign over the sale fields and the verification code, drops empty
 * fields, and posts the rest as JSON to an address built from the API key. GetConfigParams
 * supplies the keys it reads.
 */
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Crypto.Helpers;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Linq;
using dalriRaPSPLinks.Models;
using dorvaRel.Base.Helpers;
using System.Globalization;

namespace dalriRaPSPLinks.PSPs
{
    public class TPayKartyPlatnicze : PSPService, IPSPService
    {
        /// <summary>
        /// Both addresses are the same, so sandbox and production differ only by the api_key
        /// substituted for {API_KEY}.
        /// </summary>
        private const string SANDBOX_SERVICE_POINT = "https://secure.tpay.com/api/cards/{API_KEY}/register_sale";
        private const string PRODUCTION_SERVICE_POINT = "https://secure.tpay.com/api/cards/{API_KEY}/register_sale";

        static TPayKartyPlatnicze()
        {
            // HACK: This is required until Tls protocols are EOL.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            string id = configParams.GetSingle("id");
            string api_key = configParams.GetSingle("api_key");
            string api_password = configParams.GetSingle("api_password");
            string verificationCode = configParams.GetSingle("verificationCode");
            // The action name enters the sign only; it is not sent in the body.
            string @do = "register_sale";

            // Replaced after being read, so the configured values of these three are ignored in
            // sandbox mode.
            if (sandbox)
            {
                api_key = "SANDBOX_API_KEY";
                api_password = "SANDBOX_API_PASSWORD";
                verificationCode = "SANDBOX_VERIFICATION_CODE";
            }

            // Two decimals and a dot separator in any culture, so 10 becomes "10.00".
            string amount = d.DocumentValue.Value.ToString("0.00", CultureInfo.InvariantCulture);
            // Uppercased before CurrencyToIBANISO converts it, and a null DocumentCurrency throws
            // here.
            string currency = PSPService.CurrencyToIBANISO(d.DocumentCurrency.ToUpper());
            string name = d.CustomerFullName ?? "";
            string email = d.CustomerEmail ?? "";
            string desc = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("desc") ?? "", d);
            string order_id = configParams.GetSingleOrDefault("order_id") ?? "";
            string pow_url = configParams.GetSingleOrDefault("pow_url") ?? "";
            string pow_url_blad = configParams.GetSingleOrDefault("pow_url_blad") ?? "";
            string language = configParams.GetSingleOrDefault("language") ?? "pl";
            string onetimer = configParams.GetSingle("onetimer");

            // The fields are joined with & in this fixed order, and empty ones stay as empty
            // slots: without order_id the text runs "...&currency&&onetimer&...". The body below
            // drops those fields, so each signed string must equal the one sent.
            string sign = Crypto.HashSHA1(@do + "&" + name + "&" + email + "&" + desc + "&" + amount + "&" + currency + "&" + order_id + "&" + onetimer + "&" + language + "&" + verificationCode);
            
            // Null or empty values are left out of the JSON, so unset optional fields such as
            // order_id are not sent.
            var pairs =
                new Dictionary<string, string>
                {
                    {"name", name},
                    {"email", email},
                    {"desc", desc},
                    {"amount", amount},
                    {"sign", sign},
                    {"currency", currency},
                    {"onetimer", onetimer},
                    {"pow_url", pow_url},
                    {"pow_url_blad", pow_url_blad},
                    {"language", language},
                    {"order_id", order_id},
                    {"api_password", api_password}
                }
                .Where(w => !string.IsNullOrEmpty(w.Value));

            JObject payload = JObject.FromObject(pairs.ToDictionary(pair => pair.Key,
                pair => pair.Value));

            // The parameterless ToString writes indented JSON, which changes only whitespace.
            var content = new StringContent(payload.ToString());

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // The key is substituted for either address, after the sandbox override.
                var req = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT).Replace("{API_KEY}", api_key));
                req.Content = content;
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                var res = await client.SendAsync(req);

                var responseString = "";

                try
                {
                    responseString = await res.Content.ReadAsStringAsync();
                    res.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException httpRequestException)
                {
                    throw new Exception($"Wystąpił błąd: {httpRequestException.Message}\r\nStatus: {res.StatusCode}\r\nDane: \r\n{ responseString }");
                }

                var response = JObject.Parse(responseString);

                // A JSON null sale_auth gives an empty payment id and a link that ends in the bare
                // query parameter.
                d.PaymentId = response["sale_auth"].Value<string>() ?? "";
                d.PaymentLink = "https://secure.tpay.com/cards/?sale_auth=" + response["sale_auth"].Value<string>();
            }
        }

        /// <summary>
        /// desc is a {DocumentNumber} template for DecodeParams, and onetimer has a value because
        /// CreatePayment reads it with GetSingle.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>
            {
                new SerializableKeyValuePair { Key = "id", Value = "" },
                new SerializableKeyValuePair { Key = "api_key", Value = "" },
                new SerializableKeyValuePair { Key = "api_password", Value = "" },
                new SerializableKeyValuePair { Key = "verificationCode", Value = "" },
                new SerializableKeyValuePair { Key = "desc", Value = "Faktura nr {DocumentNumber}" },
                new SerializableKeyValuePair { Key = "onetimer", Value = "1" },
                new SerializableKeyValuePair { Key = "pow_url", Value = "http://www.payment-links.example/?result=OK" },
                new SerializableKeyValuePair { Key = "pow_url_blad", Value = "http://www.payment-links.example/?result=ERROR" },
                new SerializableKeyValuePair { Key = "language", Value = "pl" }
            };
        }
    }
}
