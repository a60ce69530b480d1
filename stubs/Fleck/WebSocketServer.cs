// Stand-in for the Fleck WebSocket library, written from norvonix's calls only.
// The handshake and framing are done by the framework's System.Net.WebSockets.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Fleck
{
    /// <summary>
    /// WebSocket 服务：在 location 的地址和端口上监听
    /// </summary>
    public class WebSocketServer
    {
        private readonly Uri _location;

        private TcpListener _listener;

        /// <summary>
        /// supportDualStack is ignored here; Fleck uses it to let one listening socket take both
        /// IPv4 and IPv6 clients.
        /// </summary>
        public WebSocketServer(string location, bool supportDualStack)
        {
            _location = new Uri(location);
        }

        /// <summary>
        /// 开始监听；每个新连接先交给 config 设置回调，再握手、收消息
        /// </summary>
        public void Start(Action<IWebSocketConnection> config)
        {
            _listener = new TcpListener(IPAddress.Parse(_location.Host), _location.Port);
            _listener.Start();
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient client = await _listener.AcceptTcpClientAsync();
                    _ = Task.Run(() => Serve(client, config));
                }
            });
        }

        private static async Task Serve(TcpClient client, Action<IWebSocketConnection> config)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                string[] lines = ReadHeader(stream).Split("\r\n");
                string key = lines.Select(l => l.Split(':', 2))
                    .Where(p => p.Length == 2 && p[0].Trim().Equals("Sec-WebSocket-Key", StringComparison.OrdinalIgnoreCase))
                    .Select(p => p[1].Trim()).FirstOrDefault();
                string accept = Convert.ToBase64String(SHA1.HashData(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                await stream.WriteAsync(Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n"));

                WebSocket socket = WebSocket.CreateFromStream(stream, true, null, WebSocket.DefaultKeepAliveInterval);
                WebSocketConnection connection = new WebSocketConnection(socket, lines[0].Split(' ')[1]);
                config(connection);
                await connection.Run();
            }
        }

        /// <summary>
        /// 逐字节读 HTTP 升级请求，直到空行，不多读后面的帧
        /// </summary>
        private static string ReadHeader(Stream stream)
        {
            StringBuilder header = new StringBuilder();
            while (header.Length < 4 || header.ToString(header.Length - 4, 4) != "\r\n\r\n")
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("连接在握手前断开");
                }
                header.Append((char)b);
            }
            return header.ToString();
        }
    }
}
