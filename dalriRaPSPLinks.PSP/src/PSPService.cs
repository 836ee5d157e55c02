/*
 * Resolves an integer provider id from 0 to 10 either to a shared IPSPService instance or to that
 * provider's default configuration list. It also offers static helpers for shortening a link
 * through a remote service, UTF-8 URL encoding and mapping currency codes to numeric strings.
 * Provider classes such as Cashbill derive from PSPService, so they reach these helpers without a
 * prefix. GetPSPService and GetConfigParams each carry the same id-to-provider table, so a change
 * to one must be made in both.
 */
using dorvaRel.Helpers.Classes.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Web;

namespace dalriRaPSPLinks
{
    public class PSPService
    {
        /// <summary>
        /// Used both as the endpoint the shortening request is posted to and as the prefix of the
        /// link MaskURL returns.
        /// </summary>
        public const string MASK_URL = "https://web.link-shortener.example/urls/l/";

        /// <summary>
        /// Ids outside 0–10 throw. Each call for a given id returns the same static instance, so
        /// any state a provider keeps is shared by all callers.
        /// </summary>
        public static IPSPService GetPSPService(int pspId)
        {
            switch (pspId)
            {
                case 0:
                    return Cashbill;
                case 1:
                    return TPay;
                case 2:
                    return TPayKartyPlatnicze;
                case 3:
                    return DotPayURL;
                case 4:
                    return DotPayAPI;
                case 5:
                    return Przelewy24API;
                case 6:
                    return PePOnlineAPI;
                case 7:
                    return PayUAPI;
                case 8:
                    return INGiMoje;
                case 9:
                    return PayNowAPI;
                case 10:
                    return AutopayAPI;
                default:
                    throw new Exception("Niepoprawny identyfikator PSPId.");
            }
        }

        /// <summary>
        /// Created once when the class is first used. These are the instances GetPSPService hands
        /// out and the ones GetConfigParams asks for defaults.
        /// </summary>
        private static IPSPService Cashbill = new PSPs.Cashbill();
        private static IPSPService DotPayAPI = new PSPs.DotPayAPI();
        private static IPSPService DotPayURL = new PSPs.DotPayURL();
        private static IPSPService PePOnlineAPI = new PSPs.PePOnlineAPI();
        private static IPSPService INGiMoje = new PSPs.INGiMoje();
        private static IPSPService PayUAPI = new PSPs.PayUAPI();
        private static IPSPService Przelewy24API = new PSPs.Przelewy24API();
        private static IPSPService TPay = new PSPs.TPay();
        private static IPSPService TPayKartyPlatnicze = new PSPs.TPayKartyPlatnicze();
        private static IPSPService PayNowAPI = new PSPs.PayNowAPI();
        private static IPSPService AutopayAPI = new PSPs.AutopayAPI();

        /// <summary>
        /// The list comes from the provider itself. For Cashbill a new list is built on each call,
        /// so editing a returned list does not change later defaults.
        /// </summary>
        public static List<SerializableKeyValuePair> GetConfigParams(int pspId)
        {
            switch (pspId)
            {
                case 0: return Cashbill.GetConfigParams();
                case 1: return TPay.GetConfigParams();
                case 2: return TPayKartyPlatnicze.GetConfigParams();
                case 3: return DotPayURL.GetConfigParams();
                case 4: return DotPayAPI.GetConfigParams();
                case 5: return Przelewy24API.GetConfigParams();
                case 6: return PePOnlineAPI.GetConfigParams();
                case 7: return PayUAPI.GetConfigParams();
                case 8: return INGiMoje.GetConfigParams();
                case 9: return PayNowAPI.GetConfigParams();
                case 10: return AutopayAPI.GetConfigParams();
                default: throw new Exception("Niepoprawny identyfikator PSPId.");
            }
        }

        /// <summary>
        /// Posts an indented JSON object with URL, ValidTo (null when not given) and OneTime, and
        /// waits synchronously for the reply. It returns MASK_URL followed by the reply's ShortURL,
        /// so a ShortURL of "abc" gives MASK_URL + "abc".
        /// </summary>
        public static string MaskURL(string url, DateTime? validTo = null, bool oneTime = false)
        {
            var json = new JObject
            {
                {"URL",url},
                {"ValidTo", validTo},
                {"OneTime", oneTime},
            }.ToString(Formatting.Indented);

            var stringContent = new StringContent(json);

            using (var client = new HttpClient())
            {
                client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                var request = new HttpRequestMessage(HttpMethod.Post, MASK_URL);

                request.Content = stringContent;
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json")
                {
                    CharSet = Encoding.UTF8.WebName
                };

                var response = client.SendAsync(request).Result;

                var content = "";

                try
                {
                    // The body is read before EnsureSuccessStatusCode so that a failure message
                    // can include it along with the status code.
                    content = response.Content.ReadAsStringAsync().Result;
                    response.EnsureSuccessStatusCode();
                }
                catch (HttpRequestException e)
                {
                    throw new Exception($"Wystąpił błąd: {e.Message}\r\nStatus: {response.StatusCode}\r\nDane: \r\n{content}");
                }

                var obj = JObject.Parse(content);

                return MASK_URL + obj["ShortURL"].Value<string>();
            }
        }

        /// <summary>
        /// HttpUtility encodes a space as '+' and other reserved characters as UTF-8 percent
        /// escapes, e.g. "a b&amp;c" becomes "a+b%26c".
        /// </summary>
        public static string UrlEncode(string input)
        {
            return HttpUtility.UrlEncode(input, Encoding.UTF8);
        }

        /// <summary>
        /// Only the five listed codes map to fixed numeric strings. Matching is case-sensitive, and
        /// anything else, such as "SEK" or "pln", is returned unchanged.
        /// </summary>
        public static string CurrencyToIBANISO(string input)
        {
            switch (input)
            {
                case "PLN":
                    return "985";
                case "GBP":
                    return "826";
                case "USD":
                    return "840";
                case "EUR":
                    return "978";
                case "CZK":
                    return "203";
                default:
                    return input;
            }
        }

    }
}
