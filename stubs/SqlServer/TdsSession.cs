// A stand-in for SQL Server for this program's tests and demo: one client connection speaking TDS 7.4.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>
/// Answers one client: PRELOGIN (encryption not supported, so no TLS), LOGIN7 (any user and
/// password), SQL batches, RPC sp_executesql and attention. Statements go to SQLite through
/// SqlRunner. Nothing is kept per connection besides the packet size, so the reset-connection
/// flag a pooled connection sends needs no work.
/// </summary>
sealed class TdsSession(TcpClient client, string connectionString)
{
    const byte SqlBatch = 0x01, Rpc = 0x03, Reply = 0x04, Attention = 0x06, Login7 = 0x10, PreLogin = 0x12;
    const ushort ProcIdExecuteSql = 10;

    readonly NetworkStream _net = client.GetStream();
    int _packetSize = 4096;

    public void Run()
    {
        using (client)
        using (var db = new SqliteConnection(connectionString))
        {
            try
            {
                db.Open();
                byte[] message;
                while ((message = ReadMessage(out byte type)) != null)
                {
                    if (type == PreLogin)
                    {
                        Send(PreLoginReply);
                        continue;
                    }

                    var reply = new TokenWriter();
                    int newPacketSize = _packetSize;
                    try
                    {
                        switch (type)
                        {
                            case Login7: newPacketSize = Login(message, reply); break;
                            case SqlBatch: Batch(db, message, reply); break;
                            case Rpc: ExecuteRpc(db, message, reply); break;
                            case Attention: reply.Done(TokenWriter.DoneToken, TokenWriter.DoneAttn, 0, 0); break;
                            default: throw new NotSupportedException($"The stand-in does not handle TDS messages of type 0x{type:X2}.");
                        }
                    }
                    catch (NotSupportedException ex)
                    {
                        reply = new TokenWriter();
                        reply.Error(50000, ex.Message);
                        reply.Done(TokenWriter.DoneToken, TokenWriter.DoneError, 0, 0);
                    }
                    Send(reply.ToArray());
                    _packetSize = newPacketSize;
                }
            }
            catch (IOException) { } // the client went away
            catch (Exception ex) { Console.Error.WriteLine($"Connection dropped: {ex}"); }
        }
    }

    // A message is one or more packets; the last one has the end-of-message bit in its status.
    byte[] ReadMessage(out byte type)
    {
        var body = new MemoryStream();
        var header = new byte[8];
        while (true)
        {
            if (!ReadFully(header)) { type = 0; return null; }
            type = header[0];
            var data = new byte[(header[2] << 8 | header[3]) - 8];
            if (!ReadFully(data)) return null;
            body.Write(data, 0, data.Length);
            if ((header[1] & 0x01) != 0) return body.ToArray();
        }
    }

    bool ReadFully(byte[] buffer)
    {
        for (int done = 0, n; done < buffer.Length; done += n)
            if ((n = _net.Read(buffer, done, buffer.Length - done)) == 0) return false;
        return true;
    }

    void Send(byte[] data)
    {
        int offset = 0;
        byte packetId = 1;
        do
        {
            int n = Math.Min(_packetSize - 8, data.Length - offset);
            var packet = new byte[n + 8];
            packet[0] = Reply;
            packet[1] = (byte)(offset + n == data.Length ? 0x01 : 0x00);
            packet[2] = (byte)((n + 8) >> 8);
            packet[3] = (byte)(n + 8);
            packet[6] = packetId++;
            Buffer.BlockCopy(data, offset, packet, 8, n);
            _net.Write(packet, 0, packet.Length);
            offset += n;
        } while (offset < data.Length);
    }

    // Options VERSION (15.0.2000) at 21, ENCRYPTION at 27 (2: not supported), INSTOPT at 28 and
    // MARS at 29 (off), each as id, offset and length (both big-endian), then the terminator and the data.
    static readonly byte[] PreLoginReply =
    {
        0, 0, 21, 0, 6,  1, 0, 27, 0, 1,  2, 0, 28, 0, 1,  4, 0, 29, 0, 1,  0xFF,
        15, 0, 0x07, 0xD0, 0, 0,  2,  0,  0,
    };

    // LOGIN7: only the packet size (offset 8) and the database name (offset/length at 68) matter.
    static int Login(byte[] m, TokenWriter w)
    {
        int packetSize = BitConverter.ToInt32(m, 8);
        packetSize = packetSize < 512 || packetSize > 32767 ? 4096 : packetSize;
        string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
        w.EnvChange(1, database == "" ? "master" : database, "master");
        w.EnvChangeCollation();
        w.LoginAck();
        w.EnvChange(4, packetSize.ToString(), "4096");
        w.Done(TokenWriter.DoneToken, 0, 0, 0);
        return packetSize;
    }

    // SQL batch: ALL_HEADERS (its first DWORD is its own length), then the text in UTF-16.
    static void Batch(SqliteConnection db, byte[] m, TokenWriter w)
    {
        int headers = BitConverter.ToInt32(m, 0);
        SqlRunner.Run(db, Encoding.Unicode.GetString(m, headers, m.Length - headers), new List<(string, object)>(), w, false);
    }

    // RPC: ALL_HEADERS, procedure (name or id), option flags, then the parameters. Only
    // sp_executesql is known: its first two parameters are the statement and the parameter
    // declaration, the rest are the values.
    static void ExecuteRpc(SqliteConnection db, byte[] m, TokenWriter w)
    {
        var r = new BinaryReader(new MemoryStream(m));
        r.BaseStream.Position = r.ReadInt32();
        int nameLength = r.ReadUInt16();
        string proc = nameLength == 0xFFFF ? (r.ReadUInt16() == ProcIdExecuteSql ? "sp_executesql" : "(system procedure)") : ReadUnicode(r, nameLength);
        r.ReadUInt16();

        var args = new List<(string Name, byte Status, object Value)>();
        while (r.BaseStream.Position < r.BaseStream.Length)
        {
            string name = ReadUnicode(r, r.ReadByte());
            byte status = r.ReadByte();
            args.Add((name, status, ReadValue(r)));
        }

        // A parameter whose Value is null (not DBNull) comes flagged "default"; SQL Server
        // refuses it, since sp_executesql parameters have no defaults.
        var missing = args.Skip(2).FirstOrDefault(a => (a.Status & 0x02) != 0);
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            w.Error(2812, $"Could not find stored procedure '{proc}'.");
        else if (missing.Name != null)
            w.Error(8178, $"The parameterized query '({args[1].Value}){args[0].Value}' expects the parameter '{missing.Name}', which was not supplied.");
        else
        {
            SqlRunner.Run(db, (string)args[0].Value, args.Skip(2).Select(a => (a.Name, a.Value)).ToList(), w, true);
            return;
        }
        w.Done(TokenWriter.DoneProcToken, TokenWriter.DoneError, 0, 0);
    }

    static string ReadUnicode(BinaryReader r, int chars) => Encoding.Unicode.GetString(r.ReadBytes(chars * 2));

    /// <summary>
    /// Reads TYPE_INFO and the value of one RPC parameter (SqlClient always sends the nullable
    /// types) and returns what SQLite gets: long, double, string (dates as in DateTimeText),
    /// byte[] or null.
    /// </summary>
    static object ReadValue(BinaryReader r)
    {
        byte type = r.ReadByte();
        switch (type)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: // int, bit, float, money, datetime, uniqueidentifier
            {
                r.ReadByte();
                int len = r.ReadByte();
                if (len == 0) return null;
                if (type == 0x24) return new Guid(r.ReadBytes(16)).ToString();
                if (type == 0x6D) return len == 4 ? r.ReadSingle() : r.ReadDouble();
                if (type == 0x6E) return (len == 4 ? r.ReadInt32() : (long)r.ReadInt32() << 32 | r.ReadUInt32()) / 10000.0;
                if (type == 0x6F)
                    return DateTimeText(len == 4 ? new DateTime(1900, 1, 1).AddDays(r.ReadUInt16()).AddMinutes(r.ReadUInt16())
                                                 : new DateTime(1900, 1, 1).AddDays(r.ReadInt32()).AddMilliseconds(r.ReadUInt32() * 10 / 3.0));
                return len == 1 ? r.ReadByte() : len == 2 ? r.ReadInt16() : len == 4 ? r.ReadInt32() : r.ReadInt64();
            }
            case 0x6A: case 0x6C:                                          // decimal, numeric
            {
                r.ReadByte(); r.ReadByte();
                int scale = r.ReadByte(), len = r.ReadByte();
                if (len == 0) return null;
                int sign = r.ReadByte() == 1 ? 1 : -1;
                return sign * (double)((decimal)new BigInteger(r.ReadBytes(len - 1), isUnsigned: true) / (decimal)Math.Pow(10, scale));
            }
            case 0x28: return r.ReadByte() == 0 ? null : DateTimeText(DateFromDays(r)); // date
            case 0x2A:                                                     // datetime2: time in 10^-scale s, then the date
            {
                int scale = r.ReadByte(), len = r.ReadByte();
                if (len == 0) return null;
                var time = new byte[8];
                r.Read(time, 0, len - 3);
                long ticks = BitConverter.ToInt64(time, 0) * (long)Math.Pow(10, 7 - scale);
                return DateTimeText(DateFromDays(r).AddTicks(ticks));
            }
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD: // (n)varchar, (n)char, (var)binary
            {
                int maxLength = r.ReadUInt16();
                if (type != 0xA5 && type != 0xAD) r.ReadBytes(5);          // collation
                int len = maxLength == 0xFFFF ? -2 : r.ReadUInt16();
                byte[] data = len == -2 ? ReadPlp(r) : len == 0xFFFF ? null : r.ReadBytes(len);
                return data == null ? null
                    : type == 0xA5 || type == 0xAD ? data
                    : type == 0xA7 || type == 0xAF ? Encoding.Latin1.GetString(data)
                    : (object)Encoding.Unicode.GetString(data);
            }
            case 0x63:                                                     // ntext: long statements come this way
            {
                r.ReadInt32();
                r.ReadBytes(5);
                int len = r.ReadInt32();
                return len < 0 ? null : Encoding.Unicode.GetString(r.ReadBytes(len));
            }
            default:
                throw new NotSupportedException($"The stand-in does not read parameters of TDS type 0x{type:X2}.");
        }
    }

    static byte[] ReadPlp(BinaryReader r)
    {
        if (r.ReadUInt64() == ulong.MaxValue) return null;
        var ms = new MemoryStream();
        for (uint n; (n = r.ReadUInt32()) != 0;) ms.Write(r.ReadBytes((int)n));
        return ms.ToArray();
    }

    static DateTime DateFromDays(BinaryReader r)
    {
        byte[] b = r.ReadBytes(3);
        return new DateTime(1, 1, 1).AddDays(b[0] | b[1] << 8 | b[2] << 16);
    }

    // Midnight is written as the bare date, so that, compared as text with dates stored as
    // 'yyyy-MM-dd', it behaves as SQL Server's date against datetime: equal at midnight, later
    // with a time of day.
    static string DateTimeText(DateTime d) =>
        d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff");
}
