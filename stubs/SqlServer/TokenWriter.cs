// A stand-in for SQL Server for this program's tests and demo: writes the TDS 7.4 tokens of a reply.
using System;
using System.Globalization;
using System.IO;
using System.Numerics;
using System.Text;

namespace SqlServerStandIn;

/// <summary>Collects the tokens of one reply (little-endian, as TDS wants them).</summary>
sealed class TokenWriter
{
    public const byte DoneToken = 0xFD, DoneProcToken = 0xFE, DoneInProcToken = 0xFF;
    public const ushort DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10, DoneAttn = 0x20;

    // Latin1_General_CI_AS (LCID 0x0409, sort id 52, code page 1252), the server's default collation.
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    static readonly DateTime DateTimeBase = new DateTime(1900, 1, 1);

    readonly MemoryStream _ms = new MemoryStream();
    readonly BinaryWriter _w;

    public TokenWriter() => _w = new BinaryWriter(_ms);

    public byte[] ToArray() => _ms.ToArray();

    void BVarChar(string s) { _w.Write((byte)s.Length); _w.Write(Encoding.Unicode.GetBytes(s)); }

    // A token followed by a USHORT length of what the body writes.
    void Sized(byte token, Action body)
    {
        _w.Write(token);
        long at = _ms.Position;
        _w.Write((ushort)0);
        body();
        long end = _ms.Position;
        _ms.Position = at;
        _w.Write((ushort)(end - at - 2));
        _ms.Position = end;
    }

    public void EnvChange(byte type, string newValue, string oldValue) =>
        Sized(0xE3, () => { _w.Write(type); BVarChar(newValue); BVarChar(oldValue); });

    // The client needs a collation to send string parameters with.
    public void EnvChangeCollation() =>
        Sized(0xE3, () => { _w.Write((byte)7); _w.Write((byte)Collation.Length); _w.Write(Collation); _w.Write((byte)0); });

    // Interface SQL, TDS 7.4 (written high byte first), program name and version 15.0.2000.
    public void LoginAck() =>
        Sized(0xAD, () => { _w.Write((byte)1); _w.Write(new byte[] { 0x74, 0, 0, 4 }); BVarChar("Microsoft SQL Server"); _w.Write(new byte[] { 15, 0, 0x07, 0xD0 }); });

    public void Error(int number, string message) => Sized(0xAA, () =>
    {
        _w.Write(number);
        _w.Write((byte)1);                 // state
        _w.Write((byte)16);                // class: an error the user can fix
        _w.Write((ushort)message.Length);
        _w.Write(Encoding.Unicode.GetBytes(message));
        BVarChar("SqlServerStandIn");
        BVarChar("");
        _w.Write(1);                       // line number
    });

    public void Done(byte token, ushort status, ushort command, long rowCount)
    {
        _w.Write(token);
        _w.Write(status);
        _w.Write(command);
        _w.Write(rowCount);
    }

    public void ReturnStatus(int value) { _w.Write((byte)0x79); _w.Write(value); }

    public void ColMetadata((string Name, ColumnKind Kind, int Scale, bool Long)[] columns)
    {
        _w.Write((byte)0x81);
        _w.Write((ushort)columns.Length);
        foreach (var c in columns)
        {
            _w.Write(0);                       // user type
            // Every column is flagged nullable, whatever it holds; SQL Server sets this flag from
            // each column's own definition.
            _w.Write((ushort)0x0001);          // flags: nullable
            switch (c.Kind)
            {
                case ColumnKind.Int: _w.Write(new byte[] { 0x26, 4 }); break;
                case ColumnKind.BigInt: _w.Write(new byte[] { 0x26, 8 }); break;
                case ColumnKind.Bit: _w.Write(new byte[] { 0x68, 1 }); break;
                // Decimal columns are always declared with precision 38 and 17-byte values,
                // whatever precision they have; SQL Server sends the column's own precision and a
                // value length of 5, 9, 13 or 17 bytes to match it.
                case ColumnKind.Decimal: _w.Write(new byte[] { 0x6A, 17, 38, (byte)c.Scale }); break;
                case ColumnKind.DateTime: _w.Write(new byte[] { 0x6F, 8 }); break;
                case ColumnKind.Float: _w.Write(new byte[] { 0x6D, 8 }); break;
                case ColumnKind.NVarChar: _w.Write((byte)0xE7); _w.Write((ushort)(c.Long ? 0xFFFF : 8000)); _w.Write(Collation); break;
                case ColumnKind.VarBinary: _w.Write((byte)0xA5); _w.Write((ushort)(c.Long ? 0xFFFF : 8000)); break;
            }
            BVarChar(c.Name);
        }
    }

    public void Row((string Name, ColumnKind Kind, int Scale, bool Long)[] columns, object[] values)
    {
        _w.Write((byte)0xD1);
        for (int i = 0; i < columns.Length; i++)
        {
            object v = values[i];
            var c = columns[i];
            if (c.Kind == ColumnKind.NVarChar || c.Kind == ColumnKind.VarBinary)
            {
                byte[] data = v as byte[] ?? (v == null ? null : Encoding.Unicode.GetBytes((string)v));
                if (!c.Long)
                {
                    _w.Write((ushort)(data?.Length ?? 0xFFFF));
                    if (data != null) _w.Write(data);
                }
                else if (data == null)
                    _w.Write(ulong.MaxValue);
                else
                {
                    _w.Write((ulong)data.Length);          // PLP: total length, one chunk, terminator
                    if (data.Length > 0) { _w.Write(data.Length); _w.Write(data); }
                    _w.Write(0);
                }
                continue;
            }
            if (v == null) { _w.Write((byte)0); continue; }
            switch (c.Kind)
            {
                case ColumnKind.Int: _w.Write((byte)4); _w.Write((int)(long)v); break;
                case ColumnKind.BigInt: _w.Write((byte)8); _w.Write((long)v); break;
                case ColumnKind.Bit: _w.Write((byte)1); _w.Write((bool)v); break;
                case ColumnKind.Float: _w.Write((byte)8); _w.Write((double)v); break;
                case ColumnKind.Decimal:
                {
                    // Sign byte (1 = positive), then the value times 10^scale as a 16-byte integer.
                    decimal d = (decimal)v;
                    var magnitude = BigInteger.Parse(Math.Abs(d).ToString("F" + c.Scale, CultureInfo.InvariantCulture).Replace(".", ""));
                    var bytes = new byte[16];
                    magnitude.TryWriteBytes(bytes, out _, isUnsigned: true);
                    _w.Write((byte)17);
                    _w.Write((byte)(d < 0 ? 0 : 1));
                    _w.Write(bytes);
                    break;
                }
                case ColumnKind.DateTime:
                {
                    // Days since 1900-01-01, then the time of day in 1/300 s.
                    var t = (DateTime)v;
                    _w.Write((byte)8);
                    _w.Write((t.Date - DateTimeBase).Days);
                    _w.Write((uint)Math.Min(Math.Round(t.TimeOfDay.Ticks * 300.0 / TimeSpan.TicksPerSecond), 300 * 86400 - 1));
                    break;
                }
            }
        }
    }
}
