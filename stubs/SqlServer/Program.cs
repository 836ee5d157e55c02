// A stand-in for SQL Server for this program's tests and demo: a TDS front end that hands every statement to SQLite.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Usage: SqlServer [port] [database file]. Listens on 127.0.0.1 only. When the database file
/// does not exist it is created from example.sql (the example invoicing database) beside the
/// program. Every client connection gets its own thread and its own SQLite connection.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
        string dbFile = Path.GetFullPath(args.Length > 1 ? args[1] : "faktury.db");
        string connectionString = new SqliteConnectionStringBuilder { DataSource = dbFile, DefaultTimeout = 30 }.ToString();

        var listener = new TcpListener(IPAddress.Loopback, port);
        try { listener.Start(); }
        catch (SocketException ex)
        {
            Console.Error.WriteLine($"Cannot listen on 127.0.0.1:{port}: {ex.Message}");
            return 1;
        }
        if (!File.Exists(dbFile))
            CreateDatabase(connectionString, Path.Combine(AppContext.BaseDirectory, "example.sql"));
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1:{port}, database {dbFile}");

        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new TdsSession(client, connectionString).Run()) { IsBackground = true }.Start();
        }
    }

    static void CreateDatabase(string connectionString, string scriptFile)
    {
        using (var db = new SqliteConnection(connectionString))
        {
            db.Open();
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = File.ReadAllText(scriptFile);
                cmd.ExecuteNonQuery();
            }
        }
        Console.WriteLine($"Created the database from {Path.GetFileName(scriptFile)}");
    }
}
