/*
 * Reads and updates invoice document rows in an external system's database, using SQL text taken
 * from that system's XML configuration. GetSystemParamsBySystemId runs each configured parameter
 * query and stores the scalar results in a static dictionary. DecodeSQLQuery then pastes those
 * results into {name} placeholders in the document-list, set-link and remove-link queries.
 * Placeholders stay in the SQL as written until the parameters are loaded. Every public query
 * opens its own connection from the SystemNode's connection string and disposes it when done. The
 * dictionary is shared by all callers, so the parameters of the last system loaded apply to every
 * later query.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using dalriRaPSPLinks.Models;
using dalriRaPSPLinks.Models.XML;
using System.Data;
using System.Text.RegularExpressions;

namespace dalriRaPSPLinks.Classes
{
    public class DatabaseManager
    {
        /// <summary>
        /// Returns a new connection that is not yet open; each caller opens it and disposes it
        /// through a using block.
        /// </summary>
        private static IDbConnection GetDbConnection(string connectionString)
        {
            return new SqlConnection(connectionString);
        }

        /// <summary>
        /// Maps each parameter name to the scalar value from the last GetSystemParamsBySystemId
        /// call; one static set serves every system and caller.
        /// </summary>
        private static Dictionary<string, object> _systemParamsDict = new Dictionary<string, object>();

        /// <summary>
        /// Replaces each {name} with the stored value as text; with Branch = 7 stored, "WHERE B =
        /// {Branch}" becomes "WHERE B = 7". Values are pasted as raw text rather than bound as
        /// command parameters, so text values need quotes in the configured SQL. A null value
        /// becomes empty text, and names not in the dictionary keep their braces.
        /// </summary>
        private static string DecodeSQLQuery(string query)
        {
            foreach (string systemParamName in _systemParamsDict.Keys)
                query = query.Replace("{" + systemParamName + "}", Convert.ToString(_systemParamsDict[systemParamName]));

            return query;
        }

        public static void GetSystemParamsBySystemId(SystemNode system)
        {
            // Single throws when no system element, or more than one, has this id, so ids in the
            // configuration must be unique.
            var xSystem = DataConfigManager.XMLConfig.Root.Element("systems").Elements("system").Where(w => w.Element("id").Value == system.Id.ToString()).Single();

            // Clearing first drops the previous system's values; a repeated param name within one
            // system makes Add throw, and a failing query leaves the dictionary partly filled.
            _systemParamsDict.Clear();
            foreach (var xSystemParam in xSystem.Element("params").Elements("param"))
            {
                var paramName = xSystemParam.Attribute("name").Value;
                var paramQuery = xSystemParam.Value;

                // Each parameter query runs at once against the system's database. No row or NULL
                // gives empty text in DecodeSQLQuery.
                _systemParamsDict.Add(paramName, SQLExecuteScalar(system, paramQuery));
            }
        }

        /// <summary>
        /// Runs the query as given, without placeholder decoding, and returns the first column of
        /// the first row, or null when there are no rows.
        /// </summary>
        private static object SQLExecuteScalar(SystemNode systemNode, string query)
        {
            using (IDbConnection db = GetDbConnection(systemNode.ConnectionString))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = query;
                cmd.CommandType = System.Data.CommandType.Text;

                return cmd.ExecuteScalar();
            }
        }

        public static List<DocumentEntity> GetDocumentList(SystemNode systemNode, DateTime dateSince, DateTime dateTo)
        {
            List<DocumentEntity> documentList = new List<DocumentEntity>();
            using (IDbConnection db = GetDbConnection(systemNode.ConnectionString))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = DecodeSQLQuery(systemNode.GetDocuments);
                cmd.CommandType = System.Data.CommandType.Text;

                // Both bounds are bound as @DateSince and @DateTo with DbType.Date, so only the
                // date part reaches the server; the configured SQL must use these names.
                IDbDataParameter dbDateSince = cmd.CreateParameter();
                dbDateSince.DbType = DbType.Date;
                dbDateSince.ParameterName = "DateSince";
                dbDateSince.Value = dateSince;
                cmd.Parameters.Add(dbDateSince);

                IDbDataParameter dbDateTo = cmd.CreateParameter();
                dbDateTo.DbType = DbType.Date;
                dbDateTo.ParameterName = "DateTo";
                dbDateTo.Value = dateTo;
                cmd.Parameters.Add(dbDateTo);

                using (IDataReader dr = cmd.ExecuteReader())
                {
                    // Columns are read by name, so the configured query must return every one of
                    // them or the indexer throws. The "as" casts turn DBNull, or a column of
                    // another type such as bigint for DocumentId, into null instead of failing.
                    // PaymentLinkSet goes through Convert.ToBoolean, which turns 0 and 1 into
                    // false and true but throws on DBNull.
                    while (dr.Read())
                        documentList.Add(new DocumentEntity()
                        {
                            CustomerFullName = dr["CustomerFullName"] as string,
                            CustomerEmail = dr["CustomerEmail"] as string,
                            DocumentId = dr["DocumentId"] as int?,
                            DocumentDate = dr["DocumentDate"] as DateTime?,
                            DocumentValue = dr["DocumentValue"] as decimal?,
                            DocumentCurrency = dr["DocumentCurrency"] as string,
                            DocumentValuePLN = dr["DocumentValuePLN"] as decimal?,
                            DocumentNumber = dr["DocumentNumber"] as string,
                            DocumentNote = dr["DocumentNote"] as string,
                            PaymentLinkSet = Convert.ToBoolean(dr["PaymentLinkSet"]),
                            PaymentLink = GetPaymentLinkFromString(dr["PaymentLink"] as string)
                        });
                }
            }

            // The list is empty when the query returns no rows.
            return documentList;
        }

        /// <summary>
        /// Extracts the first https address from free text, optionally wrapped in &lt;PSP&gt; tags,
        /// and returns it without the tags. The address ends at a space or angle bracket, so "paid
        /// at https:… later" yields only the address before the space. Null, empty text, or text
        /// without an https address gives "".
        /// </summary>
        private static string GetPaymentLinkFromString(string s)
        {
            string paymentLink = "";

            if (!string.IsNullOrEmpty(s))
            {
                Match match = Regex.Match(s, @"(<PSP>){0,1}https:\/\/[^<> ]*(<\/PSP>){0,1}");

                if (match.Success)
                {
                    paymentLink = match.Value.Replace("<PSP>", "").Replace(@"</PSP>", "").Trim();
                }
            }

            return paymentLink;
        }

        public static void SetPaymentLink(DocumentEntity d, SystemNode systemNode)
        {
            using (IDbConnection db = GetDbConnection(systemNode.ConnectionString))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = DecodeSQLQuery(systemNode.SetPaymentLink);
                cmd.CommandType = System.Data.CommandType.Text;

                IDbDataParameter id = cmd.CreateParameter();
                id.DbType = DbType.Int32;
                id.ParameterName = "Id";
                id.Value = d.DocumentId;
                cmd.Parameters.Add(id);

                IDbDataParameter paymentLink = cmd.CreateParameter();
                paymentLink.DbType = DbType.String;
                paymentLink.ParameterName = "PaymentLink";
                paymentLink.Value = d.PaymentLink;
                cmd.Parameters.Add(paymentLink);

                IDbDataParameter paymentId = cmd.CreateParameter();
                paymentId.DbType = DbType.String;
                paymentId.ParameterName = "PaymentId";
                paymentId.Value = d.PaymentId;
                cmd.Parameters.Add(paymentId);

                cmd.ExecuteNonQuery();
            }
        }

        public static void RemovePaymentLink(DocumentEntity d, SystemNode systemNode)
        {
            using (IDbConnection db = GetDbConnection(systemNode.ConnectionString))
            {
                db.Open();
                IDbCommand cmd = db.CreateCommand();
                cmd.CommandText = DecodeSQLQuery(systemNode.RemovePaymentLink);
                cmd.CommandType = System.Data.CommandType.Text;

                IDbDataParameter id = cmd.CreateParameter();
                id.DbType = DbType.Int32;
                id.ParameterName = "Id";
                id.Value = d.DocumentId;
                cmd.Parameters.Add(id);

                IDbDataParameter paymentLink = cmd.CreateParameter();
                paymentLink.DbType = DbType.String;
                paymentLink.ParameterName = "PaymentLink";
                paymentLink.Value = d.PaymentLink;
                cmd.Parameters.Add(paymentLink);

                cmd.ExecuteNonQuery();
            }
        }
    }
}
