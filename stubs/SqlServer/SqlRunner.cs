// A stand-in for SQL Server for this program's tests and demo: runs one request on SQLite and turns the outcome into TDS tokens.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>The SQL Server types a result column is sent as.</summary>
enum ColumnKind { Int, BigInt, Bit, Decimal, DateTime, Float, NVarChar, VarBinary }

static class SqlRunner
{
    const ushort CmdSelect = 0xC1, CmdDml = 0xC5, CmdProc = 0xE0;

    /// <summary>
    /// Runs the statements with the parameters bound by name. Each result set becomes
    /// COLMETADATA, ROWs and DONE (DONEINPROC for an RPC) with its row count; the rows changed
    /// come in the closing DONE (DONEINPROC, RETURNSTATUS and DONEPROC for an RPC). When SQLite
    /// rejects a statement its message goes back as an ERROR token and the closing token
    /// carries the error flag.
    /// </summary>
    public static void Run(SqliteConnection db, string sql, List<(string Name, object Value)> parameters, TokenWriter w, bool rpc)
    {
        byte doneToken = rpc ? TokenWriter.DoneInProcToken : TokenWriter.DoneToken;
        int affected = -1;
        bool failed = false;
        try
        {
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (var (name, value) in parameters)
                    cmd.Parameters.AddWithValue(name, value ?? DBNull.Value);

                using (var reader = cmd.ExecuteReader())
                {
                    do
                    {
                        if (reader.FieldCount > 0)
                            w.Done(doneToken, TokenWriter.DoneMore | TokenWriter.DoneCount, CmdSelect, WriteResultSet(reader, w));
                    } while (reader.NextResult());
                    affected = reader.RecordsAffected;
                }
            }
        }
        catch (Exception ex) // SQLite's errors, unbound parameters, values that do not convert
        {
            failed = true;
            w.Error(ex is SqliteException se ? se.SqliteErrorCode : 50000, ex.Message);
            Console.Error.WriteLine($"Rejected: {ex.Message}");
        }

        ushort countFlag = affected >= 0 ? TokenWriter.DoneCount : (ushort)0;
        if (!rpc)
        {
            w.Done(TokenWriter.DoneToken, (ushort)(countFlag | (failed ? TokenWriter.DoneError : 0)), CmdDml, Math.Max(affected, 0));
            return;
        }
        if (affected >= 0)
            w.Done(TokenWriter.DoneInProcToken, (ushort)(TokenWriter.DoneMore | countFlag), CmdDml, affected);
        w.ReturnStatus(failed ? -6 : 0);
        w.Done(TokenWriter.DoneProcToken, failed ? TokenWriter.DoneError : (ushort)0, CmdProc, 0);
    }

    /// <summary>
    /// The whole result set is read and converted before anything is written, so a value that
    /// does not convert leaves no half-written row behind. A column's type is its declared
    /// SQLite type when it has one, otherwise (an expression) that of its first non-null value.
    /// </summary>
    static int WriteResultSet(SqliteDataReader reader, TokenWriter w)
    {
        int n = reader.FieldCount;
        var typeNames = new string[n];
        var rows = new List<object[]>();
        while (reader.Read())
        {
            var row = new object[n];
            reader.GetValues(row);
            rows.Add(row);
            for (int i = 0; i < n; i++)
                if (typeNames[i] == null && !(row[i] is DBNull))
                    typeNames[i] = reader.GetDataTypeName(i);
        }

        var columns = new (string Name, ColumnKind Kind, int Scale, bool Long)[n];
        for (int i = 0; i < n; i++)
        {
            object sample = rows.Select(row => row[i]).FirstOrDefault(v => !(v is DBNull));
            ColumnKind kind = KindOf(typeNames[i] ?? reader.GetDataTypeName(i), sample);
            foreach (var row in rows)
                row[i] = Convert(kind, row[i]);

            var values = rows.Select(row => row[i]).Where(v => v != null).ToList();
            if (kind == ColumnKind.Int && values.Any(v => (long)v < int.MinValue || (long)v > int.MaxValue))
                kind = ColumnKind.BigInt;
            // Money-like columns keep at least two decimal places.
            int scale = kind == ColumnKind.Decimal ? values.Select(v => (decimal.GetBits((decimal)v)[3] >> 16) & 0xFF).Append(2).Max() : 0;
            bool isLong = values.Any(v => v is string s && s.Length > 4000 || v is byte[] b && b.Length > 8000);
            columns[i] = (reader.GetName(i), kind, scale, isLong);
        }

        w.ColMetadata(columns);
        foreach (var row in rows)
            w.Row(columns, row);
        return rows.Count;
    }

    /// <summary>By the declared type name, as SQLite's affinity rules read it; otherwise by the value.</summary>
    static ColumnKind KindOf(string typeName, object sample)
    {
        string t = typeName.ToUpperInvariant();
        if (t.Contains("BIT") || t.Contains("BOOL")) return ColumnKind.Bit;
        if (t.Contains("INT")) return ColumnKind.Int;
        if (t.Contains("DEC") || t.Contains("NUMERIC") || t.Contains("MONEY")) return ColumnKind.Decimal;
        if (t.Contains("DATE") || t.Contains("TIME")) return ColumnKind.DateTime;
        if (t.Contains("CHAR") || t.Contains("TEXT") || t.Contains("CLOB")) return ColumnKind.NVarChar;
        if (t.Contains("REAL") || t.Contains("FLOA") || t.Contains("DOUB")) return ColumnKind.Float;
        return sample is long ? ColumnKind.Int : sample is double ? ColumnKind.Float : sample is byte[] ? ColumnKind.VarBinary : ColumnKind.NVarChar;
    }

    static object Convert(ColumnKind kind, object v)
    {
        if (v is DBNull) return null;
        var inv = CultureInfo.InvariantCulture;
        switch (kind)
        {
            case ColumnKind.Int: return System.Convert.ToInt64(v, inv);
            case ColumnKind.Bit: return System.Convert.ToBoolean(v, inv);
            case ColumnKind.Decimal: return System.Convert.ToDecimal(v, inv);
            case ColumnKind.DateTime: return System.Convert.ToDateTime(v, inv);
            case ColumnKind.Float: return System.Convert.ToDouble(v, inv);
            case ColumnKind.VarBinary: return (byte[])v;
            default: return v is byte[] b ? System.Convert.ToBase64String(b) : System.Convert.ToString(v, inv);
        }
    }
}
