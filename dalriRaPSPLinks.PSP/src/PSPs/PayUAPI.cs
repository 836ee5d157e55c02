/*
 * Creates an order at the PayU REST API for one document and stores the returned order id and
 * redirect URI on it. CreatePayment reads credentials and templates from configParams and, in
 * sandbox mode, replaces the credentials with fixed values. It then authorizes with either an
 * OAuth2 client-credentials token or Basic credentials, depending on whether second_md5_key is
 * set. The order JSON is posted through a client that does not follow redirects, and both a
 * success status and 302 Found are accepted. GetConfigParams lists the same keys, named after the
 * CONF_PARAMS members, that CreatePayment reads.
 */
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Base.Helpers;
using dalriRaPSPLinks.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace dalriRaPSPLinks.PSPs
{
    public class PayUAPI : PSPService, IPSPService
    {
        private const String SANDBOX_SERVICE_POINT = "https://secure.snd.payu.com/api/v2_1/";
        private const String PRODUCTION_SERVICE_POINT = "https://secure.payu.com/api/v2_1/";

        /// <summary>
        /// Runs once, before the first use of PayUAPI, and adds to the same process-wide protocol
        /// setting.
        /// </summary>
        static PayUAPI()
        {
            // Włączenie wsparcia dla wszystkich wymaganych metod szyfrowania
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // merchantPosId is parsed before the sandbox override, so the configured value must be
            // numeric even in sandbox mode, or int.Parse throws.
            int merchantPosId = int.Parse(configParams.GetSingle(CONF_PARAMS.merchantPosId.ToString()));
            string second_md5_key = configParams.GetSingle(CONF_PARAMS.second_md5_key.ToString());
            string clientId = configParams.GetSingle(CONF_PARAMS.client_id.ToString());
            string clientSecret = configParams.GetSingle(CONF_PARAMS.client_secret.ToString());

            // In sandbox mode the POS id, client id and client secret are replaced with fixed
            // values, and the client id is the POS id as text.
            if (sandbox)
            {
                merchantPosId = 300746;
                clientId = merchantPosId.ToString();
                clientSecret = "SANDBOX_CLIENT_SECRET_PLACEHOLDER";
                // The second key is replaced only when one is configured, so the sandbox keeps the
                // configuration's choice between OAuth and Basic authorization.
                if (!String.IsNullOrEmpty(second_md5_key))
                    second_md5_key = "SANDBOX_SECOND_KEY_PLACEHOLDER";
            }

            // Pozyskiwanie wymaganych danych
            String notifyUrl = configParams.GetSingleOrDefault(CONF_PARAMS.notifyUrl.ToString()) ?? "";
            // validityTime is read with GetSingle and then parsed, so unlike notifyUrl it must be
            // present and numeric. It is sent back as a string, as is merchantPosId.
            int validityTime = int.Parse(configParams.GetSingle(CONF_PARAMS.validityTime.ToString()));
            // This is the same conversion to the smallest currency unit as in the PayNow payment:
            // 49.99 becomes 4999, rounding to nearest with ties to even.
            int amount = Convert.ToInt32(d.DocumentValue.Value * 100m); // przeliczenie kwoty na grosze
            String currencyCode = d.DocumentCurrency;
            String description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault(CONF_PARAMS.description.ToString()) ?? "", d);
            // extOrderId falls back to an empty template, unlike PayNow's externalId, which falls
            // back to the document number.
            String extOrderId = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault(CONF_PARAMS.extOrderId.ToString()) ?? "", d);
            String firstName = "";
            String lastName = "";
            String nazwiskoPo = "";
            String nazwiskoPrzed = "";
            // The helper fills the three strings by reference. The buyer's last name is the surname
            // before the first name, or else the one after it.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstName);
            if (!String.IsNullOrEmpty(nazwiskoPrzed))
            {
                lastName = nazwiskoPrzed;
            }
            else if (!String.IsNullOrEmpty(nazwiskoPo))
            {
                lastName = nazwiskoPo;
            }

            String customerEmail = d.CustomerEmail ?? "";
            // The phone is always sent empty.
            String customerPhone = "";
            // Żądanie danych
            var json = new JObject();
            // Dane obowiązkowe
            json["merchantPosId"] = merchantPosId.ToString();
            json["notifyUrl"] = notifyUrl;
            json["validityTime"] = validityTime.ToString();
            // customerIp is a fixed loopback address and is not taken from the document.
            json["customerIp"] = "127.0.0.1";
            json["totalAmount"] = amount;
            json["currencyCode"] = currencyCode;
            json["description"] = description;
            json["extOrderId"] = extOrderId;
            json["buyer"] = new JObject();
            json["buyer"]["firstName"] = firstName;
            json["buyer"]["lastName"] = lastName;
            json["buyer"]["email"] = customerEmail;
            json["buyer"]["phone"] = customerPhone;
            // Dane opcjonalne
            json["products"] = new JArray(new JObject());
            json["products"][0]["name"] = description;
            json["products"][0]["unitPrice"] = amount;
            json["products"][0]["quantity"] = 1;
            // Indented formatting does no harm here because, unlike the PayNow body, no signature
            // is computed over the serialized text.
            var content = new StringContent(json.ToString(Newtonsoft.Json.Formatting.Indented));
            // Redirects are turned off because the order call can answer 302 Found with the JSON
            // body. A followed redirect would replace that response with the target page and lose
            // orderId and redirectUri.
            var httpClientHandler = new HttpClientHandler() { AllowAutoRedirect = false };
            using (var client = new HttpClient(httpClientHandler))
            {
                // Autoryzacja
                AuthenticationHeaderValue auth;
                // An empty second key selects OAuth2, and a token is fetched from the authorize
                // endpoint on the sandbox or production host before the order call. Otherwise the
                // Basic credentials are the Base64 of the ASCII text "posId:key"; for example, POS
                // 123 with key abc gives the Base64 of "123:abc".
                if (String.IsNullOrEmpty(second_md5_key))
                {
                    // Pozyskanie tokenu OAuth2 do autoryzacji
                    HttpRequestMessage authRequest = new HttpRequestMessage(HttpMethod.Post, "https://secure" + (sandbox ? ".snd" : "") + ".payu.com/pl/standard/user/oauth/authorize");
                    // The form body is joined by plain concatenation, so clientId and clientSecret
                    // go in as they stand.
                    authRequest.Content = new StringContent(
                        "grant_type=client_credentials" +
                        "&client_id=" + clientId +
                        "&client_secret=" + clientSecret
                    );
                    authRequest.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded") { CharSet = Encoding.UTF8.WebName };

                    HttpResponseMessage authResponse = await client.SendAsync(authRequest);
                    // A failed token request throws HttpRequestException directly here, outside
                    // the try block below, so its body is not added to the message.
                    authResponse.EnsureSuccessStatusCode();

                    String authResponseContent = await authResponse.Content.ReadAsStringAsync();
                    // The access_token field of the token response becomes the Bearer value.
                    String token = JObject.Parse(authResponseContent)["access_token"].Value<String>();
                    auth = new AuthenticationHeaderValue("Bearer",
                        token
                    );
                }
                else
                {
                    // Autoryzacja Basic
                    auth = new AuthenticationHeaderValue("Basic",
                        Convert.ToBase64String(
                            Encoding.ASCII.GetBytes($"{merchantPosId}:{second_md5_key}")
                        )
                    );
                }
                // Accept and Authorization are set on the client only after the token call. The
                // token request therefore goes out without them, and only the order request
                // carries them.
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                client.DefaultRequestHeaders.Authorization = auth;
                // Wykonanie transakcji
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "orders");
                request.Content = content;
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                HttpResponseMessage response = await client.SendAsync(request);
                String responseContent = "";
                try
                {
                    responseContent = await response.Content.ReadAsStringAsync();
                    // 302 Found counts as success because redirects are not followed. Any other
                    // non-2xx status throws and is wrapped with the status and body.
                    if (response.StatusCode != HttpStatusCode.Found)
                        response.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception($"Wystąpił błąd: {ex.Message}\r\nStatus: {response.StatusCode}\r\nDane: \r\n{responseContent}");
                }
                // Parsowanie wyniku
                JObject jsonResult = JObject.Parse(responseContent);
                // orderId and redirectUri from the response become the document's PaymentId and
                // PaymentLink, written only after the whole call has succeeded.
                String paymentId = jsonResult["orderId"].Value<String>();
                String link = jsonResult["redirectUri"].Value<String>();
                // Zapis danych do obiektu
                d.PaymentId = paymentId;
                d.PaymentLink = link;
            }
        }

        /// <summary>
        /// Returns all eight keys that CreatePayment reads, each named by its CONF_PARAMS member.
        /// The validityTime default must stay numeric because CreatePayment parses it with
        /// int.Parse.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>()
            {
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.merchantPosId.ToString(), Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.second_md5_key.ToString(), Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.client_id.ToString(), Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.client_secret.ToString(), Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.description.ToString(), Value =  "Faktura nr {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.extOrderId.ToString(), Value =  "{DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.notifyUrl.ToString(), Value =  "http://www.shop.example/" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.validityTime.ToString(), Value =  "8035200" },
            };
        }

        enum CONF_PARAMS
        {
            merchantPosId,
            second_md5_key,
            client_id,
            client_secret,
            description,
            extOrderId,
            notifyUrl,
            validityTime
        }
    }
}
