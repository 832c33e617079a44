using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace Apps.Tests.Gateway
{
    public record Hit(string Path, NameValueCollection Headers, string Body);

    /// <summary>
    /// HTTP listener on a free 127.0.0.1 port. /connect/token answers access tokens t1, t2, ...;
    /// every other request goes to the handler, which sets status/headers and returns the body.
    /// </summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private int _tokens;
        public readonly List<Hit> Hits = new List<Hit>();
        public readonly string Uri;

        public LocalServer(Func<Hit, HttpListenerResponse, byte[]> handler)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Uri = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}";
            probe.Stop();
            _listener.Prefixes.Add(Uri + "/");
            _listener.Start();
            Serve(handler);
        }

        private async void Serve(Func<Hit, HttpListenerResponse, byte[]> handler)
        {
            try
            {
                while (_listener.IsListening)
                {
                    var context = await _listener.GetContextAsync();
                    var hit = new Hit(context.Request.Url.AbsolutePath, context.Request.Headers, new StreamReader(context.Request.InputStream).ReadToEnd());
                    lock (Hits) Hits.Add(hit);
                    var body = hit.Path == "/connect/token" ? Bytes($"{{\"access_token\":\"t{++_tokens}\"}}") : handler(hit, context.Response);
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
            }
            catch (Exception)
            {
                // The listener was closed.
            }
        }

        public static byte[] Bytes(string text) => Encoding.UTF8.GetBytes(text);

        public void Dispose() => _listener.Close();
    }
}
