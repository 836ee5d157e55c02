/*
 * Looks up a company or sole trader by NIP and checks a VAT status, using asynchronous WebClient
 * calls whose completion handlers report back by raising events. A lookup runs in steps: a search
 * request, then a report chosen from the search's type and silo, and for F and LF types one more
 * report. The partly filled DanePodmiotu travels as each request's UserState until
 * PobierzDanePodmiotuResult is raised with it. Replies are SOAP XML whose result element holds
 * escaped XML, which the Decode methods unwrap and read. Inside every handler, failures are caught
 * and delivered as the event's exception with a null result.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using System.Web;
using System.Xml;
using dorvaRel.Helpers;
using Newtonsoft.Json.Linq;

namespace dorvaRel.Helpers.Services
{
    public class KontrahentService
    {
        /// <summary>
        /// The search fills most fields. The report handlers fill Imie, Nazwisko,
        /// NumerNieruchomosci and NumerLokalu only while they are still empty.
        /// </summary>
        public class DanePodmiotu
        {
            /// <summary>
            /// Set after the first report reply, so the handler can tell whether another report is
            /// still pending.
            /// </summary>
            public Boolean Checked { get; set; }
            public String TypPodmiotu { get; set; }
            public String Imie { get; set; }
            public String Nazwisko { get; set; }
            public String NazwaPodmiotu { get; set; }
            public String REGON { get; set; }
            public String Wojewodztwo { get; set; }
            public String Powiat { get; set; }
            public String Gmina { get; set; }
            public String Miejscowosc { get; set; }
            public String KodPocztowy { get; set; }
            public String Ulica { get; set; }
            public String NumerNieruchomosci { get; set; }
            public String NumerLokalu { get; set; }
        }

        /// <summary>
        /// For the JSON service, Kod stays empty unless the reply carried an error code.
        /// </summary>
        public class StatusPodmiotu
        {
            public String Kod { get; set; }
            public String Komunikat { get; set; }
        }

        /// <summary>
        /// result is null when a call fails or finds nothing; ex is set only on failure.
        /// </summary>
        public delegate void MFServiceResultEH(Object sender, Object result, Exception ex = null);

        public event MFServiceResultEH PobierzDanePodmiotuResult;

        /// <summary>
        /// Raises the event only when a handler is attached; with none attached the result is
        /// dropped.
        /// </summary>
        protected void OnPobierzDanePodmiotuResult(Object result, Exception ex = null)
        {
            if (PobierzDanePodmiotuResult != null)
            {
                PobierzDanePodmiotuResult(this, result, ex);
            }
        }

        /// <summary>
        /// Returns at once; the outcome arrives only through PobierzDanePodmiotuResult. Each
        /// request uses its own WebClient, so lookups may overlap, but the event carries no NIP to
        /// tell them apart.
        /// </summary>
        public void PobierzDanePodmiotuAsync(String nip)
        {
            WebClient webC = new WebClient();

            webC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(WebC_GUSDaneSzukajDownloadStringCompleted);
            webC.Encoding = Encoding.UTF8;
            webC.Headers.Add("APIKEY", "YOUR_API_KEY");
            webC.DownloadStringAsync(new Uri("https://api.example/services/gus.php?nip=" + nip));
        }

        private void WebC_GUSDaneSzukajDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                // Rethrowing sends transport errors to the same catch as parse errors, so every
                // failure reaches the event the same way.
                if (e.Error != null)
                {
                    throw e.Error;
                }
                else
                {
                    String strResp = e.Result;

                    // Checked before parsing, so a reply containing this text gets its own message
                    // rather than an XML parse error.
                    if (strResp.Contains("Service Unavailable"))
                    {
                        throw new Exception("Serwis GUS jest chwilowo niedostępny.");
                    }

                    XmlDocument xDoc = new XmlDocument();
                    try
                    {
                        xDoc.LoadXml(strResp);
                    }
                    catch (Exception xmlEx)
                    {
                        throw new Exception("Wystąpił problem z serwisem GUS: " + xmlEx.Message + ".");
                    }

                    String typ = "",
                        silosID = "",
                        nazwaPodmiotu = "",
                        regon = "",
                        wojewodztwo = "",
                        powiat = "",
                        gmina = "",
                        miejscowosc = "",
                        ulica = "",
                        kodPocztowy = "";

                    // false means the search result was empty, and the event gets a null result
                    // without an exception. A non-empty result missing a field element throws
                    // instead and lands in the catch below.
                    if (DecodeGUSDaneSzukajResponse(xDoc, out nazwaPodmiotu, out regon, out wojewodztwo, out powiat, out gmina,
                        out miejscowosc, out ulica, out kodPocztowy, out typ, out silosID))
                    {
                        // typ and silosID choose the report that the second request asks for.
                        String raport = GetRaportPublDaneNazwa(typ, silosID);
                        DanePodmiotu danePodmiotu = new DanePodmiotu
                        {
                            TypPodmiotu = typ,
                            Wojewodztwo = wojewodztwo,
                            Powiat = powiat,
                            Gmina = gmina,
                            KodPocztowy = kodPocztowy,
                            Miejscowosc = miejscowosc,
                            NazwaPodmiotu = nazwaPodmiotu,
                            REGON = regon,
                            Ulica = ulica
                        };

                        WebClient webC = new WebClient();

                        webC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(WebC_GUSDaneRaportDownloadStringCompleted);
                        webC.Encoding = Encoding.UTF8;
                        webC.Headers.Add("APIKEY", "YOUR_API_KEY");
                        // The partly filled object is passed as UserState and comes back as
                        // e.UserState in the report handler.
                        webC.DownloadStringAsync(new Uri("https://api.example/services/gus2.php?regon=" + regon + "&raport=" + raport), danePodmiotu);
                    }
                    else
                    {
                        OnPobierzDanePodmiotuResult(null);
                    }
                }
            }
            catch (Exception ex)
            {
                OnPobierzDanePodmiotuResult(null, ex);
            }
        }

        /// <summary>
        /// Maps typ to a report name, with F split further on silosID. Any other typ gives an empty
        /// string, which is still sent as raport=.
        /// </summary>
        private static String GetRaportPublDaneNazwa(String typ, String silosID)
        {
            String raportPublDaneNazwa = "";
            if (typ == "P")
            {
                raportPublDaneNazwa = "PublDaneRaportPrawna";
            }
            else if (typ == "F")
            {
                if (silosID == "1") //silosID == 1: pełnaDzialnoscGospodarcza_CEIDG_Rejestr
                {
                    raportPublDaneNazwa = "PublDaneRaportDzialalnoscFizycznejCeidg";
                }
                else if (silosID == "2") //silosID == 2: pełnaDzialnoscGospodarcza_KRUP_Rejestr
                {
                    raportPublDaneNazwa = "PublDaneRaportDzialalnoscFizycznejRolnicza";
                }
                else
                {
                    raportPublDaneNazwa = "PublDaneRaportDzialalnoscFizycznejPozostala";
                }
            }
            else if (typ == "LP")
            {
                raportPublDaneNazwa = "PublDaneRaportLokalnaPrawnej";
            }
            else if (typ == "LF")
            {
                raportPublDaneNazwa = "PublDaneRaportLokalnaFizycznej";
            }

            return raportPublDaneNazwa;
        }

        /// <summary>
        /// The SOAP body's DaneSzukajResult holds HTML-escaped XML, which is decoded, loaded again
        /// and read under //dane. Returns false with all outputs empty when that result is empty.
        /// If the SOAP element itself is absent, SelectSingleNode returns null and .InnerText
        /// throws.
        /// </summary>
        public static Boolean DecodeGUSDaneSzukajResponse(XmlDocument xDoc, out String nazwaPodmiotu, out String regon, out String wojewodztwo,
            out String powiat, out String gmina, out String miejscowosc, out String ulica, out String kodPocztowy, out String typ, out String silosID)
        {
            nazwaPodmiotu = "";
            regon = "";
            wojewodztwo = "";
            powiat = "";
            gmina = "";
            miejscowosc = "";
            ulica = "";
            kodPocztowy = "";
            typ = "";
            silosID = "";

            XmlNamespaceManager manager = new XmlNamespaceManager(xDoc.NameTable);

            manager.AddNamespace("s", "http://www.w3.org/2003/05/soap-envelope");
            manager.AddNamespace("a", "http://www.w3.org/2005/08/addressing");
            manager.AddNamespace("ns", "http://CIS/BIR/PUBL/2014/07");

            String strNode = HttpUtility.HtmlDecode(xDoc.SelectSingleNode("//s:Body/ns:DaneSzukajResponse/ns:DaneSzukajResult", manager).InnerText);

            if (!String.IsNullOrEmpty(strNode))
            {
                // HtmlDecode also turns &amp; into a bare &, which LoadXml rejects, so each & is
                // escaped again.
                strNode = strNode.Replace("&", "&amp;");
                xDoc = new XmlDocument();
                xDoc.LoadXml(strNode);

                // Every field here is required: a missing element makes SelectSingleNode return
                // null and the call throw.
                nazwaPodmiotu = xDoc.SelectSingleNode("//dane/Nazwa").InnerText;
                // Shortens long legal-form phrases, so a name ending in SPÓŁKA AKCYJNA ends in
                // S.A. The match is exact and case-sensitive.
                nazwaPodmiotu = nazwaPodmiotu.Replace("SPÓŁKA AKCYJNA", "S.A.");
                nazwaPodmiotu = nazwaPodmiotu.Replace("SPÓŁKA Z OGRANICZONĄ ODPOWIEDZIALNOŚCIĄ", "SP. Z O.O.");
                nazwaPodmiotu = nazwaPodmiotu.Replace("SPÓŁKA JAWNA", "SP. J.");
                nazwaPodmiotu = nazwaPodmiotu.Replace("SPÓŁKA KOMANDYTOWA", "SP. K.");

                regon = xDoc.SelectSingleNode("//dane/Regon").InnerText;
                // A 14-digit value ending in five zeros is cut to 9 digits, so 12345678900000
                // becomes 123456789. Other values pass unchanged; this shortened value is the one
                // sent in report requests.
                if (regon.Length == 14 && regon.EndsWith("00000"))
                {
                    regon = regon.Substring(0, 9);
                }

                wojewodztwo = xDoc.SelectSingleNode("//dane/Wojewodztwo").InnerText;
                powiat = xDoc.SelectSingleNode("//dane/Powiat").InnerText;
                gmina = xDoc.SelectSingleNode("//dane/Gmina").InnerText;
                miejscowosc = xDoc.SelectSingleNode("//dane/Miejscowosc").InnerText;
                ulica = xDoc.SelectSingleNode("//dane/Ulica").InnerText;
                kodPocztowy = xDoc.SelectSingleNode("//dane/KodPocztowy").InnerText;
                typ = xDoc.SelectSingleNode("//dane/Typ").InnerText;
                silosID = xDoc.SelectSingleNode("//dane/SilosID").InnerText;

                return true;
            }
            return false;
        }

        private void WebC_GUSDaneRaportDownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    throw e.Error;
                }
                else
                {
                    // The object built by the search handler, or by the previous report pass,
                    // returned through UserState.
                    DanePodmiotu danePodmiotu = (DanePodmiotu)e.UserState;

                    XmlDocument xDoc = new XmlDocument();
                    // There is no unavailable-service text check here; a non-XML reply fails in
                    // LoadXml and goes to the catch.
                    xDoc.LoadXml(e.Result);

                    String imie = "",
                        nazwisko = "",
                        numerLokalu = "",
                        numerNieruchomosci = "";

                    if (DecodeGUSDaneRaportResponse(xDoc, out imie, out nazwisko, out numerNieruchomosci, out numerLokalu))
                    {
                        // Only empty fields are filled, so for F and LF types the values from the
                        // first report outrank the person report that follows.
                        if (String.IsNullOrEmpty(danePodmiotu.Imie))
                        {
                            danePodmiotu.Imie = imie;
                        }
                        if (String.IsNullOrEmpty(danePodmiotu.Nazwisko))
                        {
                            danePodmiotu.Nazwisko = nazwisko;
                        }
                        if (String.IsNullOrEmpty(danePodmiotu.NumerNieruchomosci))
                        {
                            danePodmiotu.NumerNieruchomosci = numerNieruchomosci;
                        }
                        if (String.IsNullOrEmpty(danePodmiotu.NumerLokalu))
                        {
                            danePodmiotu.NumerLokalu = numerLokalu;
                        }

                        // On the first pass, F and LF types need one more report and other types
                        // are finished. On the second pass Checked is already true and the result
                        // is raised.
                        if (!danePodmiotu.Checked)
                        {
                            if (danePodmiotu.TypPodmiotu == "F" || danePodmiotu.TypPodmiotu == "LF")
                            {
                                // Set before the request so that its reply takes the else branch
                                // and ends the chain instead of asking again.
                                danePodmiotu.Checked = true;

                                WebClient webC = new WebClient();
                                webC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(WebC_GUSDaneRaportDownloadStringCompleted);
                                webC.Encoding = Encoding.UTF8;
                                webC.Headers.Add("APIKEY", "YOUR_API_KEY");
                                // Uses the same handler and the same object as UserState.
                                webC.DownloadStringAsync(new Uri("https://api.example/services/gus2.php?regon=" + danePodmiotu.REGON + "&raport=PublDaneRaportFizycznaOsoba"), danePodmiotu);
                            }
                            else
                            {
                                danePodmiotu.Checked = true;
                                OnPobierzDanePodmiotuResult(danePodmiotu);
                            }
                        }
                        else
                        {
                            OnPobierzDanePodmiotuResult(danePodmiotu);
                        }
                    }
                    else
                    {
                        // Reached when the report result is empty; the message includes the whole
                        // reply.
                        throw new Exception("Serwis zwrócił niepoprawną odpowiedź (2/2).\r\nDane:\r\n" + xDoc.OuterXml);
                    }
                }
            }
            catch (Exception ex)
            {
                OnPobierzDanePodmiotuResult(null, ex);
            }
        }

        /// <summary>
        /// Unwraps the full-report reply the same way as the search reply. All four fields are
        /// optional. For both address fields the praw_ element is read after the fiz_ one, so praw_
        /// wins when both exist.
        /// </summary>
        public static Boolean DecodeGUSDaneRaportResponse(XmlDocument xmlDoc, out String imie, out String nazwisko, out String numerNieruchomosci, out String numerLokalu)
        {
            imie = "";
            nazwisko = "";
            numerLokalu = "";
            numerNieruchomosci = "";

            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);

            manager.AddNamespace("s", "http://www.w3.org/2003/05/soap-envelope");
            manager.AddNamespace("a", "http://www.w3.org/2005/08/addressing");
            manager.AddNamespace("ns", "http://CIS/BIR/PUBL/2014/07");

            String strNode = HttpUtility.HtmlDecode(xmlDoc.SelectSingleNode("//s:Body/ns:DanePobierzPelnyRaportResponse/ns:DanePobierzPelnyRaportResult", manager).InnerText);

            if (!String.IsNullOrEmpty(strNode))
            {
                strNode = strNode.Replace("&", "&amp;");
                xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(strNode);

                if (xmlDoc.SelectSingleNode("//dane/fiz_imie1") != null)
                {
                    imie = xmlDoc.SelectSingleNode("//dane/fiz_imie1").InnerText.ToLower();
                    // Capitalizes only the first letter, so "ABC-DEF" becomes "Abc-def". An empty
                    // element makes imie[0] throw.
                    imie = imie[0].ToString().ToUpper() + imie.Substring(1);
                }
                if (xmlDoc.SelectSingleNode("//dane/fiz_nazwisko") != null)
                {
                    nazwisko = xmlDoc.SelectSingleNode("//dane/fiz_nazwisko").InnerText.ToLower();
                    nazwisko = nazwisko[0].ToString().ToUpper() + nazwisko.Substring(1);
                }
                //siedziba
                if (xmlDoc.SelectSingleNode("//dane/fiz_adSiedzNumerNieruchomosci") != null)
                {
                    numerNieruchomosci = xmlDoc.SelectSingleNode("//dane/fiz_adSiedzNumerNieruchomosci").InnerText;
                }
                if (xmlDoc.SelectSingleNode("//dane/praw_adSiedzNumerNieruchomosci") != null)
                {
                    numerNieruchomosci = xmlDoc.SelectSingleNode("//dane/praw_adSiedzNumerNieruchomosci").InnerText;
                }
                if (xmlDoc.SelectSingleNode("//dane/fiz_adSiedzNumerLokalu") != null)
                {
                    numerLokalu = xmlDoc.SelectSingleNode("//dane/fiz_adSiedzNumerLokalu").InnerText;
                }
                if (xmlDoc.SelectSingleNode("//dane/praw_adSiedzNumerLokalu") != null)
                {
                    numerLokalu = xmlDoc.SelectSingleNode("//dane/praw_adSiedzNumerLokalu").InnerText;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Both VAT lookups raise this event, so a subscriber cannot tell which service answered.
        /// </summary>
        public event MFServiceResultEH StatusPodatnikaVATResult;

        protected void OnStatusPodatnikaVATResult(StatusPodmiotu statusPodmiotu, Exception ex = null)
        {
            if (StatusPodatnikaVATResult != null)
            {
                StatusPodatnikaVATResult(this, statusPodmiotu, ex);
            }
        }

        /// <summary>
        /// Queries the keyed XML service; WebClient_StatusPodatnikaVAT_Completed handles the reply.
        /// </summary>
        public void StatusPodatnikaVATAsync(String nip)
        {
            WebClient webC = new WebClient();
            webC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(WebClient_StatusPodatnikaVAT_Completed);
            webC.Encoding = Encoding.UTF8;
            webC.Headers.Add("APIKEY", "YOUR_API_KEY");
            webC.DownloadStringAsync(new Uri("https://api.example/services/vat.php?nip=" + nip));
        }

        /// <summary>
        /// Queries the JSON service with today's local date as yyyy-MM-dd and without the APIKEY
        /// header.
        /// </summary>
        public void StatusPodatnikaVATNewAsync(String nip)
        {
            WebClient webC = new WebClient();
            webC.DownloadStringCompleted += new DownloadStringCompletedEventHandler(WebClient_StatusPodatnikaVATNew_Completed);
            webC.Encoding = Encoding.UTF8;

            webC.DownloadStringAsync(new Uri("https://wl-api.mf.gov.pl/api/search/nip/" + nip + "?date=" + DateTime.Today.ToString("yyyy-MM-dd")));
        }

        /// <summary>
        /// Reads Kod and Komunikat from the SOAP WynikOperacji element; if either is missing, the
        /// call throws.
        /// </summary>
        public static Boolean DecodeStatusPodatnikaVATResponse(XmlDocument xmlDoc, out String kod, out String komunikat)
        {
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace("s", "http://schemas.xmlsoap.org/soap/envelope/");
            manager.AddNamespace("ns", "http://www.mf.gov.pl/uslugiBiznesowe/uslugiDomenowe/AP/WeryfikacjaVAT/2018/03/01");

            kod = xmlDoc.SelectSingleNode("//s:Body/ns:WynikOperacji/ns:Kod", manager).InnerText;
            komunikat = xmlDoc.SelectSingleNode("//s:Body/ns:WynikOperacji/ns:Komunikat", manager).InnerText;

            return true;
        }

        /// <summary>
        /// A top-level code means an error, and its code and message are passed on. A non-null
        /// result.subject gives an empty kod and a message with the lowercased statusVat plus any
        /// account numbers. Anything else gives a no-information message. A reply with neither code
        /// nor result makes the indexer chain throw.
        /// </summary>
        public static Boolean DecodeStatusPodatnikaVATNewResponse(JObject jO, out String kod, out String komunikat)
        {
            if (jO["code"] != null)
            {
                kod = jO["code"].Value<String>() ?? "";
                komunikat = jO["message"].Value<String>() ?? "";
            }
            else if (jO["result"]["subject"] != null && jO["result"]["subject"].Type != JTokenType.Null)
            {
                // The ?? keeps a JSON null from reaching ToLower.
                var statusVat = (jO["result"]["subject"]["statusVat"].Value<String>() ?? "").ToLower();

                kod = "";
                komunikat = "Aktualny status VAT podmiotu: " + statusVat + ".";

                if (jO["result"]["subject"]["accountNumbers"] != null && jO["result"]["subject"]["accountNumbers"].Type != JTokenType.Null)
                {
                    var accountNumbers = jO["result"]["subject"]["accountNumbers"].Value<JArray>();
                    // Puts each account number on its own CRLF line after the heading.
                    komunikat += "\r\nRachunki bankowe:\r\n" + String.Join("\r\n", accountNumbers.ToObject<String[]>());
                }
            }
            else
            {
                kod = "";
                komunikat = "Aktualany status VAT podmiotu: brak informacji.";
            }

            return true;
        }

        private void WebClient_StatusPodatnikaVAT_Completed(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    throw e.Error;
                }
                else
                {
                    string strResp = e.Result;

                    // Checked before parsing, so this text yields a service message with the raw
                    // reply instead of an XML parse error.
                    if (strResp.Contains("Failed to connect"))
                    {
                        throw new Exception("Serwis 'sprawdz-status-vat.mf.gov.pl' może być chwilowo niedostępny." + "\r\n" + "Dane:\r\n" + strResp);
                    }

                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.LoadXml(strResp);

                    String kod, komunikat;
                    if (DecodeStatusPodatnikaVATResponse(xmlDoc, out kod, out komunikat))
                    {
                        OnStatusPodatnikaVATResult(new StatusPodmiotu
                        {
                            Komunikat = komunikat,
                            Kod = kod
                        });
                    }
                    else
                    {
                        throw new Exception("Serwis zwrócił niepoprawną odpowiedź." + "\r\n" + "Dane:\r\n" + xmlDoc.OuterXml);
                    }
                }
            }
            catch (Exception ex)
            {
                OnStatusPodatnikaVATResult(null, ex);
            }
        }

        private void WebClient_StatusPodatnikaVATNew_Completed(object sender, DownloadStringCompletedEventArgs e)
        {
            try
            {
                if (e.Error != null)
                {
                    throw e.Error;
                }
                else
                {
                    // JObject.Parse throws on a reply that is not a JSON object, and the catch
                    // delivers that as the event's exception.
                    var jO = JObject.Parse(e.Result);

                    String kod, komunikat;
                    if (DecodeStatusPodatnikaVATNewResponse(jO, out kod, out komunikat))
                    {
                        OnStatusPodatnikaVATResult(new StatusPodmiotu
                        {
                            Komunikat = komunikat,
                            Kod = kod
                        });
                    }
                    else
                    {
                        throw new Exception("Serwis zwrócił niepoprawną odpowiedź." + "\r\n" + "Dane:\r\n" + jO.ToString(Newtonsoft.Json.Formatting.None));
                    }
                }
            }
            catch (Exception ex)
            {
                OnStatusPodatnikaVATResult(null, ex);
            }
        }
    }
}
