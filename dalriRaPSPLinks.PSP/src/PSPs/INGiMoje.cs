/*
 * Requests a payment for a document from a payment service using JSON over HTTPS. CreatePayment
 * reads the merchant, service and bearer token settings plus the title and order templates,
 * converts the document value to minor units, adds the customer's name and email, and posts the
 * request to the sandbox or production endpoint. The payment id and URL from the reply are written
 * back to the document as PaymentId and PaymentLink. GetConfigParams lists the keys CreatePayment
 * reads, and the static constructor widens the process-wide TLS protocols before the first
 * request.
 */
using dorvaRel.Base.Helpers;
using dalriRaPSPLinks.Models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using dorvaRel.Helpers.Classes;
using dorvaRel.Helpers.Classes.Collections;
using System.Threading.Tasks;



namespace dalriRaPSPLinks.PSPs
{
    public class INGiMoje : PSPService, IPSPService
    {
        /// <summary>
        /// CreatePayment appends merchant/{merchantId}/payment to the chosen base, so both bases
        /// must end with a slash.
        /// </summary>
        private const string SANDBOX_SERVICE_POINT = "https://api.sandbox.pay.ing.pl/v1/";
        private const string PRODUCTION_SERVICE_POINT = "https://api.pay.ing.pl/v1/";

        #region static PSPService
        /// <summary>
        /// The same process-wide TLS setting as in DotPayAPI. The OR adds protocols without
        /// dropping any that are already enabled.
        /// </summary>
        static INGiMoje()
        {
            #region SecurityProtocol

            // w przypadku niewystarczających uprawnień SecurityProtocol wyrzuci wyjątek: The request was aborted: Could not create SSL/TLS secure channel.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

            #endregion

        }
        #endregion


        /// <summary>
        /// The result is written into d.PaymentId and d.PaymentLink. A non-success status becomes
        /// an exception carrying the status and the body text.
        /// </summary>
        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // merchantId, serviceId and token are required keys. The return URLs and simp are
            // optional and become empty text when missing.
            string
                merchantId = configParams.GetSingle("merchantId"),
                serviceId = configParams.GetSingle("serviceId"),
                token = configParams.GetSingle("token"),
                returnUrl = configParams.GetSingleOrDefault("returnUrl") ?? "",
                successReturnUrl = configParams.GetSingleOrDefault("successReturnUrl") ?? "",
                failureReturnUrl = configParams.GetSingleOrDefault("failureReturnUrl") ?? "",
                simp = configParams.GetSingleOrDefault("simp") ?? ""
                ;

            // Convert.ToInt32 rounds to the nearest integer, with halves going to even, so 12.34
            // gives 1234. Any total above 21474836.47 overflows Int32 and throws.
            int
                amount = Convert.ToInt32(d.DocumentValue.Value * 100) // iloczyn kwoty i 100 (względem gr) Przykład: 10.00 PLN powinno zostać przekazane jako 1000, co odpowiada 10.00 PLN
                ;
            // title and orderId are templates that DecodeParams fills from the document. The
            // default orderId is just the document number.
            string
                currency = d.DocumentCurrency,
                title = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("title") ?? "", d),
                orderId = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("orderId") ?? "", d)
                ;
            // imię i nazwisko
            string
                firstName = "",
                lastName = "",
                nazwiskoPo = "",
                nazwiskoPrzed = ""
                ;
            // The surname is the word before or after the first name; when none is found (a company
            // customer), the full name is sent as lastName, with an empty firstName.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstName);
            if (!string.IsNullOrEmpty(nazwiskoPrzed))
                lastName = nazwiskoPrzed;
            else if (!string.IsNullOrEmpty(nazwiskoPo))
                lastName = nazwiskoPo;
            else
                lastName = d.CustomerFullName;

            // A null email becomes empty text, so customer.email is always sent.
            string customerEmail = d.CustomerEmail ?? "";

            // send
            JObject jsonRequestObject = new JObject();
            jsonRequestObject["serviceId"] = serviceId;
            // amount goes out as a JSON integer in minor units, not as a string.
            jsonRequestObject["amount"] = amount;
            jsonRequestObject["currency"] = currency;
            jsonRequestObject["title"] = title;
            jsonRequestObject["orderId"] = orderId;
            jsonRequestObject["returnUrl"] = returnUrl;
            jsonRequestObject["successReturnUrl"] = successReturnUrl;
            jsonRequestObject["failureReturnUrl"] = failureReturnUrl;
            // simp is left out of the JSON entirely when it is not configured.
            if (!string.IsNullOrEmpty(simp))
                jsonRequestObject["simp"] = simp;
            jsonRequestObject["customer"] = new JObject();
            jsonRequestObject["customer"]["firstName"] = firstName;
            jsonRequestObject["customer"]["lastName"] = lastName;
            jsonRequestObject["customer"]["email"] = customerEmail;
            // StringContent's default media type is replaced below with application/json and a
            // UTF-8 charset.
            var content = new StringContent(jsonRequestObject.ToString(Newtonsoft.Json.Formatting.Indented));

            using (var httpClient = new HttpClient())
            {
                // Client Headers
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The configured token is sent unchanged in a Bearer header; no token is obtained
                // or refreshed here.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);

                // Example: in production mode, merchantId 42 posts to the production base followed
                // by merchant/42/payment.
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "merchant/" + merchantId + "/payment");
                httpRequestMessage.Content = content;
                httpRequestMessage.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json")
                {
                    CharSet = System.Text.Encoding.UTF8.WebName
                };

                string responseString = "";
                using (var response = await httpClient.SendAsync(httpRequestMessage))
                {
                    try
                    {
                        // The body is read before EnsureSuccessStatusCode so that an error reply's
                        // body can go into the exception message.
                        responseString = await response.Content.ReadAsStringAsync();
                        response.EnsureSuccessStatusCode();
                    }
                    catch (System.Net.Http.HttpRequestException e)
                    {
                        // Rethrown as a plain Exception holding the original message, the status
                        // code and the body.
                        throw new Exception(String.Format("Wystąpił błąd: {0}\r\nStatus: {1}\r\nDane: \r\n{2}", e.Message, response.StatusCode, responseString));
                    }

                }

                // The reply must hold a payment object with id and url. The url is stored
                // unchanged as PaymentLink, with no checksum added as DotPayAPI does.
                JObject responseJson = JObject.Parse(responseString);
                d.PaymentId = responseJson["payment"]["id"].Value<string>();
                d.PaymentLink = responseJson["payment"]["url"].Value<string>();

            }


        }

        /// <summary>
        /// Returns each key that CreatePayment reads, with its default. Braces mark placeholders
        /// for DecodeParams, and merchantId, serviceId and token must be filled in before use.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair> {
                new SerializableKeyValuePair{ Key="merchantId", Value="" },
                new SerializableKeyValuePair{ Key="serviceId", Value="" },
                new SerializableKeyValuePair{ Key="token", Value="" },
                new SerializableKeyValuePair{ Key="title", Value="Płatność za {DocumentNumber}" },
                new SerializableKeyValuePair{ Key="orderId", Value="{DocumentNumber}" },
                new SerializableKeyValuePair{ Key="returnUrl", Value="http://www.payments.example/?result=UNKNOWN" },
                new SerializableKeyValuePair{ Key="successReturnUrl", Value="http://www.payments.example/?result=OK" },
                new SerializableKeyValuePair{ Key="failureReturnUrl", Value="http://www.payments.example/?result=FAIL" },
                new SerializableKeyValuePair{ Key="simp", Value="" }
            };
        }


    }
}
