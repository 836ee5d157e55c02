/*
 * Fills an XmlDocument with the data of a transaction-list export. PrepareTransactionsData
 * replaces the document with serialized data under the DocumentElement root. The fragment methods
 * then prepend Account, BankStatement, or Podmiot and PodmiotAdres elements to that root, and
 * SetDocumentRoot adds number-format attributes to it. PrepareTransactionsData must come first,
 * since the others need a root element. Each fragment is prepended, so the one added last comes
 * first: adding account data and then statement data puts BankStatement before Account.
 */
using System;
using System.Xml;
using System.Globalization;

namespace dorvaRel.Helpers.Classes
{
    public class XMLTransactionListExporter
    {
        public const string DOCUMENT_ROOT = "DocumentElement";

        /// <summary>
        /// Only "." and "," are handled; any other separator leaves the root without these
        /// attributes.
        /// </summary>
        public static void SetDocumentRoot(XmlDocument xmlDoc, string decimalSeparator)
        {
            // Set Decimal Format
            if (decimalSeparator == ".")
            {
                xmlDoc.DocumentElement.SetAttribute("decimal-format-name", "US");
                xmlDoc.DocumentElement.SetAttribute("format-number-pattern", "0.00");
            }
            else if (decimalSeparator == ",")
            {
                xmlDoc.DocumentElement.SetAttribute("decimal-format-name", "PL");
                xmlDoc.DocumentElement.SetAttribute("format-number-pattern", "0,00");
            }
        }

        /// <summary>
        /// Goes through XMLExporter's serialization, so forbidden characters are already replaced
        /// with '?'; any earlier content of xmlDoc is lost.
        /// </summary>
        public static void PrepareTransactionsData(XmlDocument xmlDoc, Type dataType, object data)
        {
            xmlDoc.LoadXml(XMLExporter.SerializeToXmlString(dataType, data, DOCUMENT_ROOT));
        }

        #region Prepare special XML fragments

        /// <summary>
        /// Prepares the account data.
        /// </summary>
        public static void PrepareAccountData(XmlDocument xmlDoc, int accountId, string accountName, 
            string accountNumber, string accountCurrency,
            decimal accountBalance, decimal accountAvailableFunds, string customAccountNumber)
        {
            XmlDocumentFragment xmlNewDocFrag = xmlDoc.CreateDocumentFragment();

            // Amounts use InvariantCulture, so the decimal separator is always '.' whatever the
            // machine's culture; 1234.50m is written as "1234.50". Name and number are left empty
            // here and set through InnerText below, so characters such as '&' or '<' are escaped
            // instead of breaking the markup.
            xmlNewDocFrag.InnerXml = string.Format("\r\n" +
"<Account>\r\n" +
"<AccountAvailableFunds>{0}</AccountAvailableFunds>\r\n" +
"<AccountBalance>{1}</AccountBalance>\r\n" +
"<AccountCurrency>{2}</AccountCurrency>\r\n" +
"<AccountId>{3}</AccountId>\r\n" +
"<AccountName></AccountName>\r\n" +
"<AccountNumber></AccountNumber>\r\n" +
"</Account>\r\n",
accountAvailableFunds.ToString(CultureInfo.InvariantCulture),
accountBalance.ToString(CultureInfo.InvariantCulture),
accountCurrency,
accountId
);

            xmlNewDocFrag["Account"]["AccountName"].InnerText = accountName;
            // A non-empty customAccountNumber replaces accountNumber; a null or empty one falls
            // back to it.
            if (!string.IsNullOrEmpty(customAccountNumber))
            {
                xmlNewDocFrag["Account"]["AccountNumber"].InnerText = customAccountNumber;
            }
            else
            {
                xmlNewDocFrag["Account"]["AccountNumber"].InnerText = accountNumber;
            }

            // PrependChild moves the fragment's children, including its whitespace text, to the
            // start of the root.
            xmlDoc.DocumentElement.PrependChild(xmlNewDocFrag);
        }

        /// <summary>
        /// Prepares the statement data.
        /// </summary>
        public static void PrepareStatementData(XmlDocument xmlDoc, string statementName, DateTime startDate, DateTime endDate, decimal startBalance, decimal endBalance)
        {
            // Read once so the export time and its day-of-year suffix come from the same moment.
            DateTime DateTimeNow = DateTime.Now;

            XmlDocumentFragment xmlNewDocFrag = xmlDoc.CreateDocumentFragment();

            // Elements are in alphabetical order, not index order: {0} is the export date and
            // time, {1} the start date, {2} the end date, and {3} and {4} the balances. Each date
            // is followed by a space and a three-digit day of the year, so day 36 gives "036".
            xmlNewDocFrag.InnerXml = string.Format("\r\n" +
"<BankStatement>\r\n" +
"<EndBalance>{4}</EndBalance>\r\n" +
"<EndDate>{2}</EndDate>\r\n" +
"<ExportDate>{0}</ExportDate>\r\n" +
"<StartBalance>{3}</StartBalance>\r\n" +
"<StartDate>{1}</StartDate>\r\n" +
"<StatementName></StatementName>\r\n" +
"</BankStatement>\r\n",
DateTimeNow.ToString("yyyy-MM-dd HH:mm:ss") + " " + DateTimeNow.DayOfYear.ToString("D3"),
startDate.ToString("yyyy-MM-dd") + " " + startDate.DayOfYear.ToString("D3"),
endDate.ToString("yyyy-MM-dd") + " " + endDate.DayOfYear.ToString("D3"),
startBalance.ToString(CultureInfo.InvariantCulture),
endBalance.ToString(CultureInfo.InvariantCulture)
);

            // Set through InnerText so the name is escaped.
            xmlNewDocFrag["BankStatement"]["StatementName"].InnerText = statementName;

            xmlDoc.DocumentElement.PrependChild(xmlNewDocFrag);
        }

        public static void PreparePodmiotData(XmlDocument xmlDoc, 
            string kodKraju,
            string nazwaPodmiotu,
            string NIP,
            string REGON,
            string kodUS,
            string adresWojewodztwo, 
            string adresPowiat,
            string adresGmina,
            string adresMiejscowosc,
            string adresUlica,
            string adresNumerDomu,
            string adresNumerLokalu, 
            string adresKodPocztowy,
            string adresPoczta
            )
        {
            // Both elements are created empty in one fragment and filled through InnerText, so
            // every value is escaped; prepending the fragment keeps Podmiot before PodmiotAdres at
            // the start of the root.
            XmlDocumentFragment xmlNewDocFrag = xmlDoc.CreateDocumentFragment();

            xmlNewDocFrag.InnerXml = "\r\n" +
"<Podmiot>\r\n" +
"<Nazwa></Nazwa>\r\n" +
"<NIP></NIP>\r\n" +
"<REGON></REGON>\r\n" +
"<KodUS></KodUS>\r\n" +
"</Podmiot>\r\n" +
"<PodmiotAdres>\r\n" +
"<KodKraju></KodKraju>\r\n" +
"<Wojewodztwo></Wojewodztwo>\r\n" +
"<Powiat></Powiat>\r\n" +
"<Gmina></Gmina>\r\n" +
"<Miejscowosc></Miejscowosc>\r\n" +
"<Ulica></Ulica>\r\n" +
"<NumerDomu></NumerDomu>\r\n" +
"<NumerLokalu></NumerLokalu>\r\n" +
"<KodPocztowy></KodPocztowy>\r\n" +
"<Poczta></Poczta>\r\n" +
"</PodmiotAdres>\r\n";
            xmlNewDocFrag["Podmiot"]["Nazwa"].InnerText = nazwaPodmiotu;
            xmlNewDocFrag["Podmiot"]["NIP"].InnerText = NIP;
            xmlNewDocFrag["Podmiot"]["REGON"].InnerText = REGON;
            xmlNewDocFrag["Podmiot"]["KodUS"].InnerText = kodUS;
            xmlNewDocFrag["PodmiotAdres"]["KodKraju"].InnerText = kodKraju;
            xmlNewDocFrag["PodmiotAdres"]["Wojewodztwo"].InnerText = adresWojewodztwo;
            xmlNewDocFrag["PodmiotAdres"]["Powiat"].InnerText = adresPowiat;
            xmlNewDocFrag["PodmiotAdres"]["Gmina"].InnerText = adresGmina;
            xmlNewDocFrag["PodmiotAdres"]["Miejscowosc"].InnerText = adresMiejscowosc;
            xmlNewDocFrag["PodmiotAdres"]["Ulica"].InnerText = adresUlica;
            xmlNewDocFrag["PodmiotAdres"]["NumerDomu"].InnerText = adresNumerDomu;
            xmlNewDocFrag["PodmiotAdres"]["NumerLokalu"].InnerText = adresNumerLokalu;
            xmlNewDocFrag["PodmiotAdres"]["KodPocztowy"].InnerText = adresKodPocztowy;
            xmlNewDocFrag["PodmiotAdres"]["Poczta"].InnerText = adresPoczta;


            xmlDoc.DocumentElement.PrependChild(xmlNewDocFrag);
        }
        #endregion
    }

}
