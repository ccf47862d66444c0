/*
 * Runs an in-memory, S3-style object store over HTTP on the loopback address. The constructor
 * picks a free port, starts an HttpListener on it and launches a background loop that takes
 * requests one at a time and hands each to Handle. Handle reads the key from the path after the
 * first segment, ignoring the bucket name, and serves listing, upload, delete, HEAD and GET from
 * one sorted dictionary under a lock. Dispose closes the listener, which ends the loop.
 */
using System.Net;
using System.Net.Sockets;
using System.Security;
using System.Text;

namespace Deployment.Tests;

/// <summary>
/// Test helper: a minimal S3-style object server on 127.0.0.1 (path-style: /bucket/key) for the
/// S3 storage's ServiceUrl setting. Serves ListObjectsV2, HEAD, GET, PUT (also aws-chunked bodies)
/// and DELETE; signatures are not checked.
/// </summary>
internal sealed class LoopbackS3Server : IDisposable
{
    private readonly HttpListener _listener = new();
    /// <summary>
    /// Ordinal ordering keeps keys in code-unit order, so listings come out sorted that way; each
    /// value pairs the stored bytes with their upload time.
    /// </summary>
    private readonly SortedDictionary<string, (byte[] Data, DateTime Modified)> _objects = new(StringComparer.Ordinal);

    public LoopbackS3Server()
    {
        // Binding port 0 lets the operating system choose a free port, which is read back and
        // released so the HttpListener can bind the same number.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        ServiceUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(ServiceUrl);
        _listener.Start();
        // The loop runs on the thread pool; its task is deliberately not awaited.
        _ = Task.Run(LoopAsync);
    }

    public string ServiceUrl { get; }

    private async Task LoopAsync()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            // GetContextAsync fails once the listener is closed, and returning here is how the
            // loop stops.
            try { context = await _listener.GetContextAsync(); }
            catch { return; }
            try { Handle(context); }
            catch { context.Response.StatusCode = 500; }
            context.Response.Close();
        }
    }

    private void Handle(HttpListenerContext context)
    {
        var request = context.Request;
        var response = context.Response;
        // "/bucket/dir%2Ffile" unescapes to "bucket/dir/file", giving the key "dir/file"; a bare
        // "/bucket" gives the empty key.
        var path = Uri.UnescapeDataString(request.Url!.AbsolutePath).TrimStart('/');
        var slash = path.IndexOf('/');
        var key = slash < 0 ? "" : path.Substring(slash + 1);
        lock (_objects)
        {
            // A GET on the bucket itself is the object listing.
            if (key.Length == 0 && request.HttpMethod == "GET")
            {
                var prefix = request.QueryString["prefix"] ?? "";
                // A missing or non-numeric max-keys falls back to 1000.
                var maxKeys = int.TryParse(request.QueryString["max-keys"], out var m) ? m : 1000;
                // IsTruncated is always false, and no continuation token is produced.
                var xml = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?><ListBucketResult xmlns=\"http://s3.amazonaws.com/doc/2006-03-01/\"><IsTruncated>false</IsTruncated>");
                foreach (var item in _objects.Where(o => o.Key.StartsWith(prefix, StringComparison.Ordinal)).Take(maxKeys))
                    xml.Append($"<Contents><Key>{SecurityElement.Escape(item.Key)}</Key><LastModified>{item.Value.Modified:yyyy-MM-ddTHH:mm:ss.fffZ}</LastModified><ETag>{SecurityElement.Escape(ETag(item.Value.Data))}</ETag><Size>{item.Value.Data.Length}</Size></Contents>");
                Write(response, Encoding.UTF8.GetBytes(xml.Append("</ListBucketResult>").ToString()), "application/xml");
            }
            else if (request.HttpMethod == "PUT")
            {
                using var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                var data = body.ToArray();
                // Streaming uploads announce themselves in x-amz-content-sha256 with a value
                // starting "STREAMING-"; only those bodies are unframed.
                if ((request.Headers["x-amz-content-sha256"] ?? "").StartsWith("STREAMING-"))
                    data = DecodeAwsChunked(data);
                // Overwrites any object with the same key and stamps it with the current UTC time.
                _objects[key] = (data, DateTime.UtcNow);
                response.AddHeader("ETag", ETag(data));
            }
            else if (request.HttpMethod == "DELETE")
            {
                // Deleting a missing key is not an error; the answer is 204 either way.
                _objects.Remove(key);
                response.StatusCode = 204;
            }
            else if (_objects.TryGetValue(key, out var item))
            {
                response.AddHeader("ETag", ETag(item.Data));
                // "R" formats the time as RFC 1123, as the Last-Modified header expects.
                response.AddHeader("Last-Modified", item.Modified.ToString("R"));
                if (request.HttpMethod == "HEAD")
                    response.ContentLength64 = item.Data.Length;
                else
                    Write(response, item.Data, "application/octet-stream");
            }
            else
            {
                response.StatusCode = 404;
                // A HEAD response must carry no body, so only other methods get the XML error.
                if (request.HttpMethod != "HEAD")
                    Write(response, Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><Error><Code>NoSuchKey</Code><Message>missing</Message></Error>"), "application/xml");
            }
        }
    }

    private static string ETag(byte[] data)
    {
        // The ETag is the quoted, lowercase hex MD5 of the stored bytes, the form S3 uses for
        // single-part uploads.
        using var md5 = System.Security.Cryptography.MD5.Create();
        return "\"" + BitConverter.ToString(md5.ComputeHash(data)).Replace("-", "").ToLowerInvariant() + "\"";
    }

    private static void Write(HttpListenerResponse response, byte[] data, string contentType)
    {
        response.ContentType = contentType;
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
    }

    /// <summary>Strips the "size;chunk-signature=...\r\n" framing of a streaming upload.</summary>
    private static byte[] DecodeAwsChunked(byte[] body)
    {
        var result = new MemoryStream();
        var position = 0;
        while (position < body.Length)
        {
            // Each chunk is "hex-size;chunk-signature=...\r\n", then the data, then "\r\n"; Trim
            // removes the '\r' before the size is parsed.
            var lineEnd = Array.IndexOf(body, (byte)'\n', position);
            var header = Encoding.ASCII.GetString(body, position, lineEnd - position).Trim();
            var size = Convert.ToInt32(header.Split(';')[0], 16);
            // A chunk of size zero ends the stream.
            if (size == 0)
                break;
            result.Write(body, lineEnd + 1, size);
            // Skips the data and its trailing CRLF: for "5;chunk-signature=...\r\nhello\r\n" the
            // next header starts 5 + 2 bytes after the first line.
            position = lineEnd + 1 + size + 2;
        }
        return result.ToArray();
    }

    public void Dispose() => _listener.Close();
}
