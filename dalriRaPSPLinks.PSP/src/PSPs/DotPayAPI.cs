/*
 * Creates a payment link for a billing document. CreatePayment reads the account credentials and
 * text templates from the configuration pairs, builds a JSON order from the document's amount,
 * currency and customer, and posts it with Basic authentication to the sandbox or production
 * endpoint. The token in the reply becomes the document's PaymentId. The returned payment_url,
 * with a checksum from HashSHA256 appended, becomes its PaymentLink. GetConfigParams lists the
 * same keys with default values, and the static constructor widens the allowed TLS protocols
 * before the first request.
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
using System.Threading.Tasks;
using dorvaRel.Helpers.Classes.Collections;


namespace dalriRaPSPLinks.PSPs
{
    public class DotPayAPI : PSPService, IPSPService
    {
        /// <summary>
        /// CreatePayment picks one of these bases by its sandbox flag and appends
        /// accounts/{id}/payment_links/ to it, so both must end with a slash.
        /// </summary>
        private const string SANDBOX_SERVICE_POINT = "https://ssl.dotpay.pl/test_seller/api/v1/";
        private const string PRODUCTION_SERVICE_POINT = "https://ssl.dotpay.pl/s2/login/api/v1/";

        #region static PSPService
        /// <summary>
        /// Runs once, before the type is first used. The OR keeps protocols that are already
        /// enabled and adds TLS 1.0 to 1.2, and the setting applies to the whole process, not just
        /// to this class.
        /// </summary>
        static DotPayAPI()
        {
            // w przypadku niewystarczających uprawnień SecurityProtocol wyrzuci wyjątek: The request was aborted: Could not create SSL/TLS secure channel.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }
        #endregion


        /// <summary>
        /// The result is written into d.PaymentId and d.PaymentLink. A non-success HTTP status
        /// turns into an exception carrying the status and the body text. Failures thrown by
        /// SendAsync itself pass through unchanged.
        /// </summary>
        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            // id, pin, login and password are read with GetSingle as required keys. The optional
            // keys fall back to empty text when GetSingleOrDefault yields null.
            string
                id = configParams.GetSingle("id"),
                pin = configParams.GetSingle("pin"),
                login = configParams.GetSingle("login"),
                password = configParams.GetSingle("password"),
                url = configParams.GetSingleOrDefault("url") ?? "",
                channel_id = configParams.GetSingleOrDefault("channel_id") ?? ""
                ;
            // Fixed values sent with every request; they are not read from the configuration.
            int
                ignore_last_payment_channel = 1,
                redirection_type = 0
                ;
            // language becomes pl when the key is absent.
            string
                urlc = configParams.GetSingleOrDefault("urlc") ?? "",
                language = configParams.GetSingleOrDefault("language") ?? "pl"
                ;

            // The amount uses two decimals and the invariant culture, so 1234.5 becomes 1234.50
            // with a dot, whatever the server culture. description and control are templates that
            // DecodeParams fills from the document, for example the {DocumentNumber} placeholder
            // in the defaults.
            string
                amount = d.DocumentValue.Value.ToString("0.00", System.Globalization.CultureInfo.InvariantCulture),
                currency = d.DocumentCurrency,
                description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d),
                control = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("control") ?? "", d)
                ;

            // imię i nazwisko
            string firstName = "";
            string
                lastName = "",
                nazwiskoPo = "",
                nazwiskoPrzed = ""
                ;
            // The surname before the first name is preferred, then the one after it.
            dorvaRel.Helpers.Classes.CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstName);
            if (!string.IsNullOrEmpty(nazwiskoPrzed))
                lastName = nazwiskoPrzed;
            else if (!string.IsNullOrEmpty(nazwiskoPo))
                lastName = nazwiskoPo;

            // A null email becomes empty text, so the payer email field is always sent.
            string customerEmail = d.CustomerEmail ?? "";

            // No address data is taken from the document; these fields go out as empty strings.
            string
                payerCity = "",
                payerPostcode = "",
                payerStreet = "",
                payerBuildingNumber = "",
                payerFlatNumber = ""
                ;

            // send
            JObject jsonRequestObject = new JObject();
            jsonRequestObject["amount"] = amount;
            jsonRequestObject["currency"] = currency;
            jsonRequestObject["description"] = description;
            jsonRequestObject["control"] = control;
            jsonRequestObject["language"] = language;
            // When channel_id is not configured, the key is left out of the JSON rather than sent
            // empty.
            if (!string.IsNullOrEmpty(channel_id))
                jsonRequestObject["channel_id"] = channel_id;
            jsonRequestObject["ignore_last_payment_channel"] = ignore_last_payment_channel;
            jsonRequestObject["redirection_type"] = redirection_type;
            jsonRequestObject["url"] = url;
            jsonRequestObject["urlc"] = urlc;
            jsonRequestObject["payer"] = new JObject();
            jsonRequestObject["payer"]["first_name"] = firstName;
            jsonRequestObject["payer"]["last_name"] = lastName;
            jsonRequestObject["payer"]["email"] = customerEmail;
            jsonRequestObject["payer"]["address"] = new JObject();
            jsonRequestObject["payer"]["address"]["city"] = payerCity;
            jsonRequestObject["payer"]["address"]["postcode"] = payerPostcode;
            jsonRequestObject["payer"]["address"]["street"] = payerStreet;
            jsonRequestObject["payer"]["address"]["building_number"] = payerBuildingNumber;
            jsonRequestObject["payer"]["address"]["flat_number"] = payerFlatNumber;
            // StringContent's default media type is replaced below with application/json and a
            // UTF-8 charset.
            var content = new StringContent(jsonRequestObject.ToString(Newtonsoft.Json.Formatting.Indented));

            using (var httpClient = new HttpClient())
            {
                // Client Headers
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // The Basic credentials are login:password, encoded as ASCII and then as Base64.
                // Characters outside ASCII become '?' before the Base64 step.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(login + ":" + password)));

                // Example: in sandbox mode, id 123456 posts to the sandbox base followed by
                // accounts/123456/payment_links/.
                var httpRequestMessage = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "accounts/" + id + "/payment_links/");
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

                // Reached only after a success status. The body must be a JSON object with token
                // and payment_url fields.
                JObject responseJson = JObject.Parse(responseString);
                d.PaymentId = responseJson["token"].Value<string>();

                // The checksum is the hash of the PIN followed by the token, so pin abc and token
                // XYZ hash the text abcXYZ. It is joined with &, so payment_url is expected to
                // carry a query string already.
                string chk = dorvaRel.Crypto.Helpers.Crypto.HashSHA256(pin + d.PaymentId);
                d.PaymentLink = responseJson["payment_url"].Value<string>() + "&chk=" + chk;

            }

        }

        /// <summary>
        /// Returns each key that CreatePayment reads, with its default. Braces mark placeholders
        /// that DecodeParams resolves, and the empty credentials must be filled in before use.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair> {
                new SerializableKeyValuePair{ Key="id", Value="" },
                new SerializableKeyValuePair{ Key="pin", Value="" },
                new SerializableKeyValuePair{ Key="login", Value="" },
                new SerializableKeyValuePair{ Key="password", Value="" },
                new SerializableKeyValuePair{
                    Key="description",
                    Value="Faktura nr {DocumentNumber}"
                },
                new SerializableKeyValuePair{ Key="control", Value="Dane płatności {DocumentNumber}" },
                new SerializableKeyValuePair{ Key="url", Value="http://www.payments.example/?result=OKFAIL" },
                new SerializableKeyValuePair{ Key="urlc", Value="" },
                new SerializableKeyValuePair{ Key="channel_id", Value="" },
                new SerializableKeyValuePair{ Key="language", Value="pl" }
            };
        }


    }
}
