// Stand-in for the direct-API telemetry server, the peer of 009_PlatinumDirectApiSample's RequestHelper,
// which can't be had. It listens on http://127.0.0.1:<free port>/, checks the HMAC-SHA512 signature of every
// POST with the shared secret, issues a fresh token on api/v2/direct/GetToken and keeps every other message.
using System.Collections.Concurrent;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;

namespace Stubs.DirectApi;

public sealed class DirectApiServer : IDisposable
{
    private const string TokenAction = "api/v2/direct/GetToken";
    private const string SignatureHeader = "Signature";
    // The body fields the client signs, in ordinal order, as "name=value" joined by '|'.
    private static readonly string[] SignedFields = { "Entropy", "SerialNumber" };

    private readonly HttpListener _listener = new HttpListener();
    private readonly byte[] _key;

    public string Url { get; }

    /// <summary>Signed messages taken so far: the action (path) and the JSON body.</summary>
    public ConcurrentQueue<(string Action, Dictionary<string, string> Body)> Messages { get; } = new();

    public DirectApiServer(string sharedSecret)
    {
        _key = Encoding.UTF8.GetBytes(sharedSecret.ToUpperInvariant());
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Url = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(Url);
        _listener.Start();
        _ = Task.Run(Serve);
    }

    private async Task Serve()
    {
        while (true)
        {
            HttpListenerContext context;
            try { context = await _listener.GetContextAsync(); }
            catch (Exception) when (!_listener.IsListening) { return; }
            Handle(context.Request, context.Response);
        }
    }

    private void Handle(HttpListenerRequest request, HttpListenerResponse response)
    {
        string action = request.Url.AbsolutePath.Trim('/');
        Dictionary<string, string> body = null;
        if (request.HttpMethod != "POST") response.StatusCode = 405;
        else if ((body = ReadBody(request)) == null) response.StatusCode = 400;
        else if (!SignatureMatches(request.Headers[SignatureHeader], body)) response.StatusCode = 401;
        else if (action == TokenAction)
        {
            var token = new Dictionary<string, string> { ["Token"] = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)) };
            byte[] json = JsonSerializer.SerializeToUtf8Bytes(token);
            response.ContentType = "application/json";
            response.OutputStream.Write(json, 0, json.Length);
        }
        else Messages.Enqueue((action, body));
        response.Close();
    }

    private static Dictionary<string, string> ReadBody(HttpListenerRequest request)
    {
        try { return JsonSerializer.Deserialize<Dictionary<string, string>>(request.InputStream); }
        catch (JsonException) { return null; }
    }

    private bool SignatureMatches(string signature, Dictionary<string, string> body)
    {
        if (string.IsNullOrEmpty(signature) || !SignedFields.All(body.ContainsKey)) return false;
        string message = string.Join("|", SignedFields.Select(field => field + "=" + body[field]));
        using var hmac = new HMACSHA512(_key);
        return signature == Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(message)));
    }

    public void Dispose() => _listener.Close();
}
