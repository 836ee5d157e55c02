// A stand-in for the outside web services (payment providers, link shortener, company data), for this program's tests and demo.
using System.Net;
using System.Net.Sockets;

namespace WebServices;

/// <summary>
/// Usage: WebServices [port=18080] [CA certificate file=ca/ca.pem]. Listens on 127.0.0.1 as an HTTP proxy
/// (https_proxy / http_proxy), answers every host it knows from the handlers below and keeps a record of
/// what reached it: GET /requests[?host=name] on the proxy itself returns that record as JSON.
/// </summary>
public static class Program
{
    static readonly List<(string Host, object Entry)> Log = new();

    public static async Task Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 18080;
        string caFile = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "ca", "ca.pem");
        Certificates.Init(caFile);
        CompanyData.Load(Path.Combine(AppContext.BaseDirectory, "registry.json"));

        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"Web services stand-in listening on 127.0.0.1:{port}, CA certificate {Path.GetFullPath(caFile)}");
        while (true)
        {
            var client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() => Proxy.Serve(client, Handle));
        }
    }

    /// <summary>Dispatches on host (and then path inside each service) and records the exchange.</summary>
    static Response Handle(Request r)
    {
        if (r.Host == "" || r.Host == "127.0.0.1" || r.Host == "localhost")
            return r.Path == "/requests" ? Requests(r.Q("host")) : Response.Text(404, "Stand-in: only GET /requests is served here.");

        Response resp;
        try
        {
            resp = Providers.Handle(r) ?? Shortener.Handle(r) ?? CompanyData.Handle(r)
                ?? Response.Text(502, $"Stand-in: no service is simulated for host {r.Host}.");
        }
        catch (Exception ex)
        {
            resp = Response.Text(500, "Stand-in error: " + ex.Message);
        }
        lock (Log)
        {
            Log.Add((r.Host, new
            {
                time = DateTime.Now.ToString("O"), method = r.Method, url = r.Url, host = r.Host, path = r.Path,
                headers = r.Headers, body = r.Body, fields = r.Fields(), status = resp.Status
            }));
            if (Log.Count > 2000) Log.RemoveAt(0);
        }
        Console.WriteLine($"{r.Method} {r.Url} -> {resp.Status}");
        return resp;
    }

    static Response Requests(string host)
    {
        lock (Log)
            return Response.Json(200, Log.Where(e => string.IsNullOrEmpty(host) || e.Host == host).Select(e => e.Entry).ToList());
    }
}
