/*
 * Creates a transaction for one document through a payment gateway's JSON API and stores the
 * returned title and url on the document as its payment id and link. CreatePayment reads
 * credentials and options from the config list and swaps in fixed credentials when sandbox is set.
 * It signs id, amount, crc and the merchant security code with MD5, drops each empty field, and
 * posts the rest as a flat JSON object. GetConfigParams supplies the keys CreatePayment reads,
 * with defaults.
 */
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Crypto.Helpers;
using Newtonsoft.Json;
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
        
    public class TPay: PSPService, IPSPService
    {
        /// <summary>
        /// The sandbox address is fixed, while the production address holds an {API_KEY}
        /// placeholder that CreatePayment fills from api_key.
        /// </summary>
        private const string SANDBOX_SERVICE_POINT    = "https://secure.tpay.com/api/gw/SANDBOX_API_KEY/transaction/create";
        private const string PRODUCTION_SERVICE_POINT = "https://secure.tpay.com/api/gw/{API_KEY}/transaction/create";

        static TPay()
        {
            // HACK: This is required until Tls protocols are EOL.
            System.Net.ServicePointManager.SecurityProtocol |= System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            string id = configParams.GetSingle("id");
            string api_key = configParams.GetSingle("api_key");
            string api_password = configParams.GetSingle("api_password");
            string mscode = configParams.GetSingle("merchantSecurityCode");
            
            // The four credentials are replaced after being read, so their configured values have
            // no effect in sandbox mode.
            if (sandbox)
            {
                id = "1010";
                api_key = "SANDBOX_API_KEY";
                api_password = "SANDBOX_API_PASSWORD";
                mscode = "SANDBOX_SECURITY_CODE";
            }

            // Two decimal places and a dot separator regardless of thread culture, so 1234.5
            // becomes "1234.50". It throws if DocumentValue has no value.
            string amount = d.DocumentValue.Value.ToString("0.00", CultureInfo.InvariantCulture);
            string description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            // crc always stays empty. It takes part in md5sum as an empty slot, but the
            // empty-value filter removes it from the body.
            string crc = "";
            // online and group are read with GetSingle, unlike the optional settings below.
            string online = configParams.GetSingle("online");
            string group = configParams.GetSingle("group");
            string resultUrl = configParams.GetSingleOrDefault("result_url") ?? "";
            string resultEmail = configParams.GetSingleOrDefault("result_email") ?? "";
            string merchantDescription = configParams.GetSingleOrDefault("merchant_description") ?? "";
            string customDescription = configParams.GetSingleOrDefault("custom_description") ?? "";
            string returnUrl = configParams.GetSingleOrDefault("return_url") ?? "";
            string returnErrorUrl = configParams.GetSingleOrDefault("return_error_url") ?? "";
            string language = configParams.GetSingleOrDefault("language") ?? "PL";

            string name = d.CustomerFullName ?? "";
            string email = d.CustomerEmail ?? "";
            // These fields are always empty and are always dropped by the filter. name and email
            // drop out too when the document has none.
            string address = "";
            string city = "";
            string zip = "";
            string country = "";
            string phone = "";
            string accept_tos = "1";

            // The four values are joined with &, so sandbox id 1010 with amount "1234.50" hashes
            // "1010&1234.50&&" followed by the code. amount must be the same string that is sent.
            string md5sum = Crypto.HashMD5(id + "&" + amount + "&" + crc + "&" + mscode);
            
            // Null or empty values are removed, so optional settings left blank are omitted from
            // the JSON instead of being sent as empty strings.
            var pairs =
                new Dictionary<string, string>
                {
                    { "id", id },
                    { "amount", amount },
                    { "description", description },
                    { "crc", crc },
                    { "md5sum", md5sum },
                    { "online", online },
                    { "group", group },
                    { "result_url", resultUrl },
                    { "result_email", resultEmail },
                    { "merchant_description", merchantDescription },
                    { "custom_description", customDescription },
                    { "return_url", returnUrl },
                    { "return_error_url", returnErrorUrl },
                    { "language", language },
                    { "email", email },
                    { "name", name },
                    { "address", address },
                    { "city", city },
                    { "zip", zip },
                    { "country", country },
                    { "phone", phone },
                    { "accept_tos", accept_tos },
                    { "api_password", api_password }
                }
                .Where(w => !string.IsNullOrEmpty(w.Value));

            // Builds a flat object whose values are all JSON strings, including amount, online and
            // group.
            JObject payload = JObject.FromObject(pairs.ToDictionary(pair => pair.Key,
                pair => pair.Value));

            var content = new StringContent(payload.ToString(Formatting.None));

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // Only the production address takes the key; in sandbox the constant already
                // contains it.
                var req = new HttpRequestMessage(HttpMethod.Post, sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT.Replace("{API_KEY}", api_key));
                req.Content = content;
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                var res = await client.SendAsync(req);

                var responseString = "";

                try
                {
                    // The body is read before the status check so that the thrown exception can
                    // include it with the status code.
                    responseString = await res.Content.ReadAsStringAsync();
                    res.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException httpRequestException)
                {
                    throw new Exception($"Wystąpił błąd: {httpRequestException.Message}\r\nStatus: { res.StatusCode }\r\nDane: \r\n{ responseString }");
                }

                var response = JObject.Parse(responseString);
                // title becomes the payment id and url becomes the payment link. A JSON null in
                // either gives an empty string.
                d.PaymentId = response["title"].Value<string>() ?? "";
                d.PaymentLink = response["url"].Value<string>() ?? "";
            }
        }

        /// <summary>
        /// description is a {DocumentNumber} template for DecodeParams. online and group have
        /// values because CreatePayment reads them with GetSingle.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>
            {
                new SerializableKeyValuePair { Key = "id", Value = "" },
                new SerializableKeyValuePair { Key = "api_key", Value = "" },
                new SerializableKeyValuePair { Key = "api_password", Value = "" },
                new SerializableKeyValuePair { Key = "merchantSecurityCode", Value = "" },
                new SerializableKeyValuePair { Key = "description", Value = "Faktura nr {DocumentNumber}" },
                new SerializableKeyValuePair { Key = "online", Value = "1" },
                new SerializableKeyValuePair { Key = "group", Value = "150" },
                new SerializableKeyValuePair { Key = "result_url", Value = "" },
                new SerializableKeyValuePair { Key = "result_email", Value = "" },
                new SerializableKeyValuePair { Key = "merchant_description", Value = "dalriRa.pl" },
                new SerializableKeyValuePair { Key = "custom_description", Value = "dalriRa.pl (103 - RENLEVIA)" },
                new SerializableKeyValuePair { Key = "return_url", Value = "http://www.payment-links.example/?result=OK" },
                new SerializableKeyValuePair { Key = "return_error_url", Value = "http://www.payment-links.example/?result=ERROR" },
                new SerializableKeyValuePair { Key = "language", Value = "PL" }
            };
        }
    }
}
