/*
 * Creates a bank-transfer sale through a payment gateway's JSON REST interface for one document,
 * then stores the returned sale id and redirect link on it. CreatePayment reads credentials and
 * options from configParams and builds the sale and customer JSON. It posts that JSON with Basic
 * authentication and checks both the HTTP status and a success flag in the reply. GetConfigParams
 * lists defaults for the five settings read here. The static constructor widens the process-wide
 * TLS setting once, before first use.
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
    public class PePOnlineAPI : PSPService, IPSPService
    {
        private const string SANDBOX_SERVICE_POINT = "https://direct.pep.pl/rest/";
        /// <summary>
        /// Both modes use the same address, so the sandbox flag does not change where requests go.
        /// </summary>
        private const string PRODUCTION_SERVICE_POINT = "https://direct.pep.pl/rest/";

        static PePOnlineAPI()
        {
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
        }

        public async Task CreatePayment(DocumentEntity d, List<Tuple<string, string>> configParams, bool sandbox)
        {
            string login = configParams.GetSingle("login");
            string password = configParams.GetSingle("password");

            string payment_type = configParams.GetSingleOrDefault("payment_type") ?? "";
            string back_url = configParams.GetSingleOrDefault("back_url") ?? "";

            // Sent as a JSON number taken straight from the decimal, not as formatted text.
            decimal amount = d.DocumentValue.Value;
            string currency = d.DocumentCurrency;
            string description = DocumentEntity.DecodeParams(configParams.GetSingleOrDefault("description") ?? "", d);
            string firstname = "";
            string lastname = "";
            string nazwiskoPo = "";
            string nazwiskoPrzed = "";
            // The name is split as in the URL-based gateway: a surname before the first name wins
            // over one after it.
            CustomerIdentification.GetImieNazwisko(d.CustomerFullName, ref nazwiskoPo, ref nazwiskoPrzed, ref firstname);
            if (!string.IsNullOrEmpty(nazwiskoPrzed))
            {
                lastname = nazwiskoPrzed;
            }
            else if (!string.IsNullOrEmpty(nazwiskoPo))
            {
                lastname = nazwiskoPo;
            }
            // For example, first name "A" with surname "B" gives "A B". If parsing yields neither,
            // the unparsed full name is sent instead.
            string name = (firstname + " " + lastname).Trim();
            if (string.IsNullOrEmpty(name))
            {
                name = d.CustomerFullName;
            }
            string email = d.CustomerEmail ?? "";
            // A fixed country, a loopback IP and empty address parts are sent for every customer.
            string country_code = "PL";
            string ip = "127.0.0.1";
            string city = "";
            string state = "";
            string zip = "";
            string street_house = "";

            // Body shape: payment_type and back_url at the top level, then sale with amount,
            // currency and description, then customer with name, email, ip and a nested address.
            JObject j = new JObject
            {
                ["payment_type"] = payment_type,
                ["back_url"] = back_url,
                ["sale"] = new JObject()
            };
            j["sale"]["amount"] = amount;
            j["sale"]["currency"] = currency;
            j["sale"]["description"] = description;

            j["customer"] = new JObject();
            j["customer"]["name"] = name;
            j["customer"]["email"] = email;
            j["customer"]["ip"] = ip;
            j["customer"]["address"] = new JObject();
            j["customer"]["address"]["street_house"] = street_house;
            j["customer"]["address"]["city"] = city;
            j["customer"]["address"]["state"] = state;
            j["customer"]["address"]["zip"] = zip;
            j["customer"]["address"]["country_code"] = country_code;
            

            // Indenting only changes layout; the content type is replaced below with JSON in
            // UTF-8.
            var content = new StringContent(j.ToString(Formatting.Indented));

            using (HttpClient httpClient = new HttpClient())
            {
                httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                // Basic authentication uses the login and password joined by a colon,
                // ASCII-encoded, then Base64-encoded.
                httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(login + ":" + password)));
                var req = new HttpRequestMessage(HttpMethod.Post, (sandbox ? SANDBOX_SERVICE_POINT : PRODUCTION_SERVICE_POINT) + "banktransfers/sale");
                req.Content = content;
                req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json")
                {
                    CharSet = Encoding.UTF8.WebName
                };
                var resp = await httpClient.SendAsync(req);
                var respString = "";
                try
                {
                    // The body is read before the status check so a failing reply's text can go
                    // into the exception together with the status.
                    respString = await resp.Content.ReadAsStringAsync();
                    resp.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException ex)
                {
                    throw new Exception(string.Format("Wystąpił błąd: {0}\r\nStatus: {1}\r\nDane: \r\n{2}", ex.Message, resp.StatusCode, respString));
                }
                // A 2xx reply can still report failure. success must be true, otherwise the whole
                // reply text goes into the exception. id_sale and redirect_url are read only after
                // that check.
                var jResult = JObject.Parse(respString);
                if (!jResult["success"].Value<bool>())
                {
                    throw new Exception("Wystąpił błąd: " + respString);
                }
                
                d.PaymentId = jResult["id_sale"].Value<string>();
                d.PaymentLink = jResult["redirect_url"].Value<string>();
            }
        }

        /// <summary>
        /// Defaults. payment_type and back_url fall back to empty strings in CreatePayment when
        /// absent, and description's {DocumentNumber} is resolved by DocumentEntity.DecodeParams.
        /// </summary>
        public List<SerializableKeyValuePair> GetConfigParams()
        {
            return new List<SerializableKeyValuePair>()
            {
                new SerializableKeyValuePair(){ Key = "login", Value = "" },
                new SerializableKeyValuePair(){ Key = "password", Value = "" },
                new SerializableKeyValuePair(){ Key = "description", Value = "Faktura nr {DocumentNumber}" },
                new SerializableKeyValuePair(){ Key = "back_url", Value = "http://www.paylinks.example/" },
                new SerializableKeyValuePair(){ Key = "payment_type", Value = "BLIK" }
            };
        }
    }
}
