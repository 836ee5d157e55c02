/*
 * Requests a payment link from a payment gateway for one document and writes the gateway's payment
 * id and redirect link back onto that document. CreatePayment reads its settings from configParams
 * and builds a form-encoded body. From the same values it builds a pipe-joined signature string,
 * hashes it with the shared key, posts the body and reads an XML reply. GetConfigParams lists the
 * same seven setting keys with default values. The static constructor widens the process-wide TLS
 * setting once, before the class is first used.
 */
using dorvaRel.Helpers.Classes.Collections;
using dorvaRel.Base.Helpers;
using dorvaRel.Crypto.Helpers;
using dalriRaPSPLinks.Models;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace dalriRaPSPLinks.PSPs
{
    public class AutopayAPI : PSPService, IPSPService
    {
        private const string SANDBOX_SERVICE_POINT = "https://testpay.autopay.eu/payment/";
        private const string PRODUCTION_SERVICE_POINT = "https://pay.autopay.eu/payment/";

        static AutopayAPI()
        {
            // ORs the TLS 1.0, 1.1 and 1.2 flags into the process-wide ServicePointManager
            // setting, so protocols that are already enabled stay enabled. As a static constructor
            // it runs once, before the first use of this class.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // Only the exact text "SHA512" selects SHA-512 below; any other value, including a
            // missing one, ends in SHA-256.
            string algorithm = configParams.GetSingleOrDefault("algorithm") ?? "SHA256";
            string key = configParams.GetSingle("key");
            string serviceId = configParams.GetSingle("serviceId");
            // The order id template, or the document number when no template is configured, is
            // resolved first. Spaces are then removed and both kinds of slash become underscores,
            // e.g. "FV 7/2" becomes "FV7_2". This cleaned value goes into both the body and the
            // hash.
            string orderId = DocumentEntity.DecodeParams((configParams.GetSingleOrDefault("orderId") ?? d.DocumentNumber), d)
                .Replace(" ", "")
                .Replace("\\", "_")
                .Replace("/", "_");
            // Invariant culture keeps a dot as the decimal separator, and decimal keeps its scale,
            // so 12.50m gives "12.50"; the body and the hash carry this identical text.
            string amount = d.DocumentValue.Value.ToString(CultureInfo.InvariantCulture);
            string description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            // int.Parse throws when the gatewayId or validityTime setting is missing or not a
            // whole number, so the payment fails before any request is sent.
            int gatewayId = int.Parse(configParams.GetSingleOrDefault("gatewayId"));
            string currency = d.DocumentCurrency;
            string email = d.CustomerEmail ?? "";
            // Local time now plus the configured number of seconds; the default of 864000 seconds
            // is 10 days. The same text is sent as both ValidityTime and LinkValidityTime.
            string validityTime = DateTime.Now.AddSeconds(int.Parse(configParams.GetSingleOrDefault("validityTime"))).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);

            // body
            string parstr = "ServiceID=" + serviceId + "&OrderID=" + UrlEncode(orderId) + "&Amount=" + UrlEncode(amount);
            // Description and email are optional. When empty they are left out of the body and out
            // of the hash alike, so the two stay in step.
            if (!string.IsNullOrEmpty(description))
            {
                // Any + produced by encoding the description is turned into %20.
                parstr += "&Description=" + UrlEncode(description).Replace("+", "%20");
            }
            parstr += string.Format("&GatewayID={0}&Currency={1}", gatewayId, currency);
            if (!string.IsNullOrEmpty(email))
            {
                parstr += "&CustomerEmail=" + UrlEncode(email);
            }
            // Fixed client address; the hash repeats this same literal.
            parstr += "&CustomerIP=127.0.0.0"
                + "&ValidityTime=" + UrlEncode(validityTime)
                + "&LinkValidityTime=" + UrlEncode(validityTime);

            // hash
            string hashstr = serviceId + "|" + orderId + "|" + amount;
            if (!string.IsNullOrEmpty(description))
            {
                hashstr += "|" + description;
            }
            hashstr += string.Format("|{0}|{1}", gatewayId, currency);
            if (!string.IsNullOrEmpty(email))
            {
                hashstr += "|" + email;
            }
            hashstr += "|127.0.0.0"
                + "|" + validityTime
                + "|" + validityTime;
            string hash = "";
            if (algorithm == "SHA512")
            {
                hash = Crypto.HashSHA512(hashstr + "|" + key);
            }
            else
            {
                hash = Crypto.HashSHA256(hashstr + "|" + key);
            }
            parstr += "&Hash=" + hash;

            // StringContent encodes the body as UTF-8; its content type is replaced below with the
            // form type.
            var postData = new StringContent(parstr);
            HttpClientHandler myHandler = new HttpClientHandler();
            // Redirects are not followed, so the reply is the gateway's own response. A 3xx status
            // does not count as success for EnsureSuccessStatusCode and ends in the exception
            // below.
            myHandler.AllowAutoRedirect = false;
            using (var httpClient = new HttpClient(myHandler))
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("*/*"));
                var req = new HttpRequestMessage(HttpMethod.Post, sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT);
                req.Content = postData;
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded")
                {
                    CharSet = Encoding.UTF8.WebName
                };
                req.Content.Headers.Add("BmHeader", "pay-bm-continue-transaction-url");

                var res = await httpClient.SendAsync(req);
                string responseString = "";
                try
                {
                    // The body is read before the status check so that a failing reply's text can
                    // go into the rethrown exception, together with the status code.
                    responseString = await res.Content.ReadAsStringAsync();
                    res.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception(string.Format("Wystąpił błąd: {0}\r\nStatus: {1}\r\nDane: \r\n{2}", ex.Message, res.StatusCode, responseString));
                }

                // XDocument.Parse throws if the reply is not XML. A reason element marks a
                // rejected request; otherwise remoteID and redirecturl are copied onto the
                // document.
                XDocument doc = XDocument.Parse(responseString);
                if (doc.Root.Element("reason") != null)
                {
                    throw new Exception("Wystąpił błąd przy tworzeniu przedtransakcji: " + doc.Root.Element("reason").Value);
                }
                d.PaymentId = doc.Root.Element("remoteID").Value;
                d.PaymentLink = doc.Root.Element("redirecturl").Value;
            }
        }

        /// <summary>
        /// Default settings for this gateway. The {DocumentNumber} placeholders in orderId and
        /// description are resolved through DocumentEntity.DecodeParams when a payment is created.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>()
            {
                new SerializableKeyValuePair(){ Key = "algorithm", Value = "SHA256" },
                new SerializableKeyValuePair(){ Key = "key", Value = "" },
                new SerializableKeyValuePair(){ Key = "serviceId", Value = "" },
                new SerializableKeyValuePair(){ Key = "orderId", Value = "{DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = "description", Value = "Zapłata za fakturę nr {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = "gatewayId", Value = "0" },
                new SerializableKeyValuePair(){ Key = "validityTime", Value = "864000" },
            };
        }
    }
}
