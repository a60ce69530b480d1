/*
 * Serves a local HTTP endpoint for tests. The constructor picks a free loopback port, starts an
 * HttpListener on it and runs Serve on a background thread. Tests register a reply per path with
 * On. Serve records every request in Requests and answers with the matching reply, or with an
 * error JSON when no route matches. Requests are handled one at a time on that single thread, and
 * Dispose stops the listener, which ends the loop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrisaDex.Tests
{
    /// <summary>
    /// 测试用的网页端接口：在127.0.0.1上监听，按路径返回测试给出的应答，并记下收到的请求
    /// </summary>
    public sealed class FakeWebApi : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        /// <summary>
        /// Path lookup ignores case, so "/api/x" and "/Api/X" reach the same reply.
        /// </summary>
        private readonly ConcurrentDictionary<string, Func<string, string>> routes = new ConcurrentDictionary<string, Func<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// 收到的请求：路径、查询串和正文
        /// </summary>
        public readonly ConcurrentQueue<(string Path, string Query, string Body)> Requests = new ConcurrentQueue<(string, string, string)>();

        public string Url { get; }

        public FakeWebApi()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // A background thread, so the test run can exit while the loop is still blocked in
            // GetContext.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>
        /// 设置某个路径的应答，参数为请求正文
        /// </summary>
        public void On(string path, Func<string, string> reply)
        {
            // Setting a path again replaces its earlier reply.
            routes[path] = reply;
        }

        public static int FreePort()
        {
            // Port 0 lets the OS choose a free port, and the listener is stopped at once so the
            // HttpListener can take that port.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                // GetContext throws once the listener is stopped or closed, which ends this
                // thread.
                try { context = listener.GetContext(); }
                catch { return; }
                string body;
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    body = reader.ReadToEnd();
                }
                string path = context.Request.Url.AbsolutePath;
                // The request is recorded before its handler runs, so a handler that reads
                // Requests.Last() sees its own request.
                Requests.Enqueue((path, context.Request.Url.Query, body));
                string reply = routes.TryGetValue(path, out var handler) ? handler(body) : "{\"st\":false,\"errormsg\":\"no route " + path + "\"}";
                byte[] bytes = Encoding.UTF8.GetBytes(reply);
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
