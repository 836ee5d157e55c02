/*
 * Creates a payment at the PayNow API for one document and stores the returned payment id and
 * redirect link on that document. CreatePayment reads credentials and templates from the
 * configParams tuple list, builds a compact JSON body, signs that exact string with HMAC-SHA256
 * and posts it to the sandbox or production base address. GetConfigParams supplies the default key
 * list under the same names CreatePayment looks up, so the two must stay in step. The document is
 * changed only after a successful response has been parsed.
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
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace dalriRaPSPLinks.PSPs
{
    public class PayNowAPI : PSPService, IPSPService
    {
        private const String SANDBOX_SERVICE_POINT = "https://api.sandbox.paynow.pl/";
        private const String PRODUCTION_SERVICE_POINT = "https://api.paynow.pl/";
        private const String API_KEY_PARAM = "api-key";
        private const String SIGNATURE_KEY_PARAM = "signature-key";

        /// <summary>
        /// Runs once, before the class is first used. The |= adds these protocols to the
        /// process-wide ServicePointManager setting without removing any already enabled, so it
        /// affects every other HTTP caller in the process too.
        /// </summary>
        static PayNowAPI()
        {
            // Włączenie wsparcia dla wszystkich wymaganych metod szyfrowania
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            string apiKey = configParams.GetSingle(API_KEY_PARAM);
            string signatureKey = configParams.GetSingle(SIGNATURE_KEY_PARAM);

            // Pozyskiwanie wymaganych danych
            String continueUrl = configParams.GetSingleOrDefault(CONF_PARAMS.continueUrl.ToString()) ?? "";
            String paymentMethodId = configParams.GetSingleOrDefault(CONF_PARAMS.paymentMethodId.ToString()) ?? "";
            String validityTime = configParams.GetSingleOrDefault(CONF_PARAMS.validityTime.ToString()) ?? "";
            // DocumentValue is nullable, and .Value throws when it is null. Convert.ToInt32 rounds
            // a decimal to the nearest integer with ties to even: 123.45 becomes 12345, and 10.005
            // becomes 1000 (1000.5 rounds to even). Values above Int32.MaxValue throw
            // OverflowException.
            int amount = Convert.ToInt32(d.DocumentValue.Value * 100m); // przeliczenie kwoty na grosze
            String currencyCode = d.DocumentCurrency;

            // A missing externalId entry falls back to the raw document number, which still goes
            // through DecodeParams. The default template from GetConfigParams is
            // "{DocumentNumber}".
            String externalId = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault(CONF_PARAMS.externalId.ToString()) ?? d.DocumentNumber, d);
            String description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault(CONF_PARAMS.description.ToString()) ?? "", d);
            String firstName = "";
            String lastName = "";
            String nazwiskoPo = "";
            String nazwiskoPrzed = "";
            // GetImieNazwisko fills the three strings by reference, and only firstName and one of
            // the two surnames are used below.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstName);
            // The surname found before the first name wins over the one after it. If neither is
            // found, lastName stays empty.
            if (!String.IsNullOrEmpty(nazwiskoPrzed))
            {
                lastName = nazwiskoPrzed;
            }
            else if (!String.IsNullOrEmpty(nazwiskoPo))
            {
                lastName = nazwiskoPo;
            }

            String customerEmail = d.CustomerEmail ?? "";
            // Żądanie danych
            var json = new JObject();
            // Dane obowiązkowe
            json["continueUrl"] = continueUrl;
            // Empty optional fields are left out of the body. A non-numeric value makes int.Parse
            // throw FormatException before any request is sent.
            if (!String.IsNullOrEmpty(paymentMethodId))
            {
                json["paymentMethodId"] = int.Parse(paymentMethodId);
            }

            if (!String.IsNullOrEmpty(validityTime))
            {
                json["validityTime"] = int.Parse(validityTime);
            }

            json["amount"] = amount;
            json["currency"] = currencyCode;
            json["externalId"] = externalId;
            json["description"] = description;
            json["buyer"] = new JObject();
            json["buyer"]["firstName"] = firstName;
            json["buyer"]["lastName"] = lastName;
            json["buyer"]["email"] = customerEmail;

            // The signature below is computed over this exact string, and the same string is the
            // request body. Reformatting or re-serializing after this point would make the
            // signature mismatch.
            String json_string = json.ToString(Newtonsoft.Json.Formatting.None);
            var content = new StringContent(json_string);
            using (var client = new HttpClient())
            {
                // Autoryzacja
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                UTF8Encoding encoding = new UTF8Encoding();
                // Wykonanie transakcji
                HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "v1/payments");
                request.Content = content;
                // The explicit UTF-8 charset matches the UTF-8 bytes that were signed.
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json") { CharSet = Encoding.UTF8.WebName };
                request.Content.Headers.Add("Api-Key", apiKey);
                // Signature is the Base64 of an HMAC-SHA256 keyed with the UTF-8 bytes of
                // signatureKey, computed over the UTF-8 bytes of json_string.
                request.Content.Headers.Add("Signature",
                    Convert.ToBase64String(Crypto.HmacSHA256(encoding.GetBytes(signatureKey), encoding.GetBytes(json_string)))
                );
                // A fresh GUID on each call means a repeated CreatePayment for the same document
                // reaches the server as a new request, not as a deduplicated retry.
                request.Content.Headers.Add("Idempotency-Key", Guid.NewGuid().ToString());
                using HttpResponseMessage response = await client.SendAsync(request);
                String responseContent = "";
                try
                {
                    // The body is read before the status check so an error response's text can go
                    // into the wrapped exception. If reading itself fails, the message shows an
                    // empty body.
                    responseContent = await response.Content.ReadAsStringAsync();
                    response.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception($"Wystąpił błąd: {ex.Message}\r\nStatus: {response.StatusCode}\r\nDane: \r\n{responseContent}");
                }
                // Parsowanie wyniku
                JObject jsonResult = JObject.Parse(responseContent);
                // paymentId and redirectUrl from the success response become the document's
                // PaymentId and PaymentLink. Nothing is written to d when any earlier step throws.
                String paymentId = jsonResult["paymentId"].Value<String>();
                String link = jsonResult["redirectUrl"].Value<String>();
                // Zapis danych do obiektu
                d.PaymentId = paymentId;
                d.PaymentLink = link;
            }
        }

        /// <summary>
        /// Returns the configurable keys with their defaults. Keys built from CONF_PARAMS use the
        /// enum member names as text, so renaming a member changes the stored key that
        /// CreatePayment looks up.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>()
            {
                new SerializableKeyValuePair(){ Key = API_KEY_PARAM, Value =  "" },
                new SerializableKeyValuePair(){ Key = SIGNATURE_KEY_PARAM, Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.externalId.ToString(), Value =  "{DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.description.ToString(), Value =  "Zapłata za fakturę nr {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.continueUrl.ToString(), Value =  "http://www.shop.example/" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.paymentMethodId.ToString(), Value =  "" },
                new SerializableKeyValuePair(){ Key = CONF_PARAMS.validityTime.ToString(), Value =  "864000" },
            };
        }

        enum CONF_PARAMS
        {
            externalId,
            description,
            continueUrl,
            paymentMethodId,
            validityTime
        }
    }
}
