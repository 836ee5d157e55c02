/*
 * Stores and reads per-account JSON settings for file-based transaction import.
 * CreateConfiguration writes a JSON object with fixed keys to whatever path it is given.
 * LoadConfiguration works out the path from the account number and parses the file back into a
 * JObject. It only finds a file that CreateConfiguration wrote when the caller passed it the path
 * from GetConfigFileFullPath.
 */
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace dorvaRel.Helpers.Classes
{
    public class ImportPlikowyKonfiguracja
    {
        public static string GetConfigFileFullPath(string accountNumber)
        {
            // For account "123" this gives the roaming ApplicationData folder, then a fixed
            // subfolder, then 123.impconfig.json; the account number goes into the file name
            // unchanged.
            return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "dalriRa 3"), accountNumber + ".impconfig.json");
        }

        public static void CreateConfiguration(
            string configFilePath,
            string transferProtocol = "FILE", 
            string transactionsListURI = "",
            string transactionsListImportType = "",
            string importEncoding = "",
            bool importTranactionsInReverseOrder = false,
            string importParams = "",
            bool deleteAfterImport = false,
            bool moveAfterImport = false
            )
        {
            // Readers must use these key spellings exactly, including
            // "ImportTranactionsInReverseOrder"; an existing file at the path is overwritten.
            string json = new JObject
            {
                ["TransferProtocol"] = transferProtocol,
                ["TransactionsListURI"] = transactionsListURI,
                ["TransactionsListImportType"] = transactionsListImportType,
                ["Encoding"] = importEncoding,
                ["ImportTranactionsInReverseOrder"] = importTranactionsInReverseOrder,
                ["ImportParams"] = importParams,
                ["DeleteAfterImport"] = deleteAfterImport,
                ["MoveAfterImport"] = moveAfterImport
            }.ToString(Formatting.Indented);

            File.WriteAllText(configFilePath, json, Encoding.UTF8);
        }

        public static JObject LoadConfiguration(string accountNumber)
        {
            var configFilePath = GetConfigFileFullPath(accountNumber);
            // A missing file throws with a message naming both the path and the account.
            if (!File.Exists(configFilePath))
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Nie znaleziono pliku konfiguracyjnego automatycznego importu plikowego:\r\n'{0}'\r\ndla rachunku:\r\n'{1}'.", configFilePath, accountNumber);

                throw new Exception(sb.ToString());
            }

            var configText = File.ReadAllText(configFilePath);
            // Malformed JSON makes JObject.Parse throw; missing keys are not checked here.
            return JObject.Parse(configText);
        }
    }
}
