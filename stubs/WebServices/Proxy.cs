// A stand-in for the outside web services: the HTTP proxy, its TLS termination and its own CA, for this program's tests and demo.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;

namespace WebServices;

/// <summary>
/// One client connection: CONNECT host:port is answered 200 and the tunnel is served over TLS with a
/// certificate for that host; any other request (absolute URI through the proxy, or origin-form to the
/// proxy itself) is served as plain HTTP. Keep-alive, Content-Length, chunked bodies and Expect: 100-continue.
/// </summary>
public static class Proxy
{
    public static async Task Serve(TcpClient client, Func<Request, Response> handle)
    {
        using var _ = client;
        try
        {
            Stream stream = client.GetStream();
            var reader = new LineReader(stream);
            var first = await reader.Line();
            if (first == null) return;
            var parts = first.Split(' ');
            if (parts[0] == "CONNECT")
            {
                while (!string.IsNullOrEmpty(await reader.Line())) { }
                // The port after the colon is dropped, so requests for one host on different ports
                // share one certificate. Nothing is ever opened to that host and port, whereas a
                // real proxy would open its tunnel there.
                var host = parts[1].Split(':')[0].ToLowerInvariant();
                await Write(stream, "HTTP/1.1 200 Connection established\r\n\r\n", null);
                var tls = new SslStream(stream);
                await tls.AuthenticateAsServerAsync(Certificates.For(host), false, SslProtocols.None, false);
                await Loop(tls, new LineReader(tls), null, "https", host, handle);
            }
            else
                await Loop(stream, reader, first, "http", null, handle);
        }
        catch (Exception ex) when (ex is IOException || ex is AuthenticationException || ex is SocketException)
        {
            Console.Error.WriteLine("Connection ended: " + ex.Message);
        }
    }

    static async Task Loop(Stream s, LineReader reader, string first, string scheme, string tunnelHost, Func<Request, Response> handle)
    {
        for (var line = first ?? await reader.Line(); !string.IsNullOrEmpty(line); line = await reader.Line())
        {
            var p = line.Split(' ');
            var r = new Request { Method = p[0], Scheme = scheme, Host = tunnelHost ?? "" };
            var target = p.Length > 1 ? p[1] : "/";
            var abs = Regex.Match(target, "^(?<scheme>https?)://(?<host>[^/:?]+)(:\\d+)?(?<rest>.*)$");
            if (abs.Success)
            {
                r.Scheme = abs.Groups["scheme"].Value;
                r.Host = abs.Groups["host"].Value.ToLowerInvariant();
                target = abs.Groups["rest"].Value.Length > 0 ? abs.Groups["rest"].Value : "/";
            }
            var q = target.IndexOf('?');
            r.Path = q < 0 ? target : target[..q];
            r.Query = q < 0 ? "" : target[(q + 1)..];
            for (var h = await reader.Line(); !string.IsNullOrEmpty(h); h = await reader.Line())
            {
                var i = h.IndexOf(':');
                if (i > 0) r.Headers[h[..i].Trim()] = h[(i + 1)..].Trim();
            }
            if ((r.Header("Expect") ?? "").Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                await Write(s, "HTTP/1.1 100 Continue\r\n\r\n", null);
            r.Body = Encoding.UTF8.GetString(await ReadBody(reader, r));

            // Requests in absolute-URI form are not forwarded to the origin server as a real proxy
            // would forward them. Every response comes from handle.
            var resp = handle(r);
            var head = new StringBuilder($"HTTP/1.1 {resp.Status} {Reason(resp.Status)}\r\n");
            var body = Encoding.UTF8.GetBytes(resp.Body ?? "");
            head.Append($"Content-Type: {resp.ContentType}\r\nContent-Length: {body.Length}\r\n");
            foreach (var kv in resp.Headers) head.Append($"{kv.Key}: {kv.Value}\r\n");
            var close = (r.Header("Connection") ?? r.Header("Proxy-Connection") ?? "").Equals("close", StringComparison.OrdinalIgnoreCase);
            head.Append(close ? "Connection: close\r\n\r\n" : "\r\n");
            await Write(s, head.ToString(), body);
            if (close) return;
        }
    }

    static async Task<byte[]> ReadBody(LineReader reader, Request r)
    {
        if ((r.Header("Transfer-Encoding") ?? "").Contains("chunked", StringComparison.OrdinalIgnoreCase))
        {
            var all = new MemoryStream();
            for (int n; (n = Convert.ToInt32((await reader.Line()).Split(';')[0].Trim(), 16)) > 0; await reader.Line())
                all.Write(await reader.Bytes(n));
            while (!string.IsNullOrEmpty(await reader.Line())) { }
            return all.ToArray();
        }
        return int.TryParse(r.Header("Content-Length"), out var len) && len > 0 ? await reader.Bytes(len) : Array.Empty<byte>();
    }

    static async Task Write(Stream s, string head, byte[] body)
    {
        await s.WriteAsync(Encoding.UTF8.GetBytes(head));
        if (body != null) await s.WriteAsync(body);
        await s.FlushAsync();
    }

    /// <summary>"BadRequest" becomes "Bad Request": the clients show the reason phrase in their messages.</summary>
    static string Reason(int status) => Regex.Replace(((HttpStatusCode)status).ToString(), "(?<=[a-z])(?=[A-Z])", " ");

    sealed class LineReader
    {
        readonly Stream s;
        readonly byte[] buf = new byte[16384];
        int pos, len;
        public LineReader(Stream stream) { s = stream; }

        async Task<bool> Fill()
        {
            if (pos < len) return true;
            pos = 0;
            len = await s.ReadAsync(buf);
            return len > 0;
        }

        /// <summary>The next line without its CR LF; null at the end of the stream.</summary>
        public async Task<string> Line()
        {
            var line = new List<byte>();
            while (true)
            {
                if (!await Fill()) return line.Count > 0 ? Encoding.UTF8.GetString(line.ToArray()) : null;
                var b = buf[pos++];
                if (b == '\n') return Encoding.UTF8.GetString(line.ToArray()).TrimEnd('\r');
                line.Add(b);
            }
        }

        public async Task<byte[]> Bytes(int n)
        {
            var result = new byte[n];
            for (int got = 0; got < n;)
            {
                if (!await Fill()) throw new IOException("Body shorter than announced.");
                var k = Math.Min(n - got, len - pos);
                Array.Copy(buf, pos, result, got, k);
                pos += k; got += k;
            }
            return result;
        }
    }
}

/// <summary>
/// The stand-in's own CA: loaded from the given PEM file and the key beside it (same name, .key), or created
/// and written there on the first run. Host certificates are issued from it on demand and kept in memory.
/// </summary>
public static class Certificates
{
    static X509Certificate2 ca;
    static readonly RSA hostKey = RSA.Create(2048);
    static readonly ConcurrentDictionary<string, X509Certificate2> hosts = new ConcurrentDictionary<string, X509Certificate2>();

    public static void Init(string caFile)
    {
        var keyFile = Path.ChangeExtension(caFile, ".key");
        Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(caFile)));
        if (File.Exists(caFile) && File.Exists(keyFile))
        {
            ca = X509Certificate2.CreateFromPemFile(caFile, keyFile);
            return;
        }
        using var key = RSA.Create(2048);
        // A CA of its own name each time it is made: cert-sync drops a new CA whose subject equals the one it replaces.
        var req = new CertificateRequest($"CN=dalriRa web services stand-in CA {DateTime.UtcNow:yyyyMMddHHmmss}, O=dalriRa tests", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        req.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.KeyCertSign | X509KeyUsageFlags.CrlSign, true));
        req.CertificateExtensions.Add(new X509SubjectKeyIdentifierExtension(req.PublicKey, false));
        ca = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(10));
        File.WriteAllText(keyFile, key.ExportPkcs8PrivateKeyPem());
        if (!OperatingSystem.IsWindows()) File.SetUnixFileMode(keyFile, UnixFileMode.UserRead | UnixFileMode.UserWrite);
        File.WriteAllText(caFile, ca.ExportCertificatePem() + "\n");
    }

    public static X509Certificate2 For(string host) => hosts.GetOrAdd(host, h =>
    {
        var req = new CertificateRequest("CN=" + h, hostKey, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(h, out var ip)) san.AddIpAddress(ip); else san.AddDnsName(h);
        req.CertificateExtensions.Add(san.Build());
        req.CertificateExtensions.Add(new X509BasicConstraintsExtension(false, false, 0, false));
        req.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment, false));
        req.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension(new OidCollection { new Oid("1.3.6.1.5.5.7.3.1") }, false));
        req.CertificateExtensions.Add(X509AuthorityKeyIdentifierExtension.CreateFromCertificate(ca, true, false));
        var serial = RandomNumberGenerator.GetBytes(16);
        serial[0] &= 0x7f;
        var notAfter = DateTimeOffset.UtcNow.AddYears(1) < ca.NotAfter ? DateTimeOffset.UtcNow.AddYears(1) : new DateTimeOffset(ca.NotAfter);
        using var cert = req.Create(ca, DateTimeOffset.UtcNow.AddDays(-1), notAfter, serial);
        using var withKey = cert.CopyWithPrivateKey(hostKey);
        return X509CertificateLoader.LoadPkcs12(withKey.Export(X509ContentType.Pkcs12), null);
    });
}
