// Stand-in for the Fleck WebSocket library, written from norvonix's calls only.
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Fleck
{
    /// <summary>
    /// 一个 WebSocket 连接
    /// </summary>
    public interface IWebSocketConnection
    {
        Action OnOpen { get; set; }
        Action OnClose { get; set; }
        Action<string> OnMessage { get; set; }
        Action<byte[]> OnBinary { get; set; }
        WebSocketConnectionInfo ConnectionInfo { get; }
        /// <summary>
        /// Here Send returns void and blocks until the frame is written, unlike Fleck, whose Send
        /// returns a Task.
        /// </summary>
        void Send(string message);
        void Close();
    }

    /// <summary>
    /// 连接信息：请求路径（含查询串）和连接ID
    /// </summary>
    public class WebSocketConnectionInfo
    {
        public string Path { get; set; }
        public Guid Id { get; set; }
    }

    public class WebSocketConnection : IWebSocketConnection
    {
        private readonly WebSocket _socket;

        /// <summary>
        /// WebSocket 同一时刻只许一个发送
        /// </summary>
        private readonly object _sendLock = new object();

        internal WebSocketConnection(WebSocket socket, string path)
        {
            _socket = socket;
            ConnectionInfo = new WebSocketConnectionInfo { Path = path, Id = Guid.NewGuid() };
        }

        public Action OnOpen { get; set; } = () => { };
        public Action OnClose { get; set; } = () => { };
        public Action<string> OnMessage { get; set; } = message => { };
        public Action<byte[]> OnBinary { get; set; } = bytes => { };
        public WebSocketConnectionInfo ConnectionInfo { get; }

        public void Send(string message)
        {
            Send(Encoding.UTF8.GetBytes(message), WebSocketMessageType.Text);
        }

        /// <summary>
        /// Send(byte[]) exists only on this class, unlike Fleck, which also declares it on
        /// IWebSocketConnection, so a caller holding the interface cannot send binary here.
        /// </summary>
        public void Send(byte[] message)
        {
            Send(message, WebSocketMessageType.Binary);
        }

        private void Send(byte[] data, WebSocketMessageType type)
        {
            lock (_sendLock)
            {
                _socket.SendAsync(new ArraySegment<byte>(data), type, true, CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// 发出关闭帧；对方回关闭帧后收消息循环结束并触发 OnClose
        /// </summary>
        public void Close()
        {
            lock (_sendLock)
            {
                _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// 触发 OnOpen，然后收消息直到关闭或断开，最后触发 OnClose
        /// </summary>
        internal async Task Run()
        {
            // Read errors end the connection with no report here; Fleck passes them to an OnError
            // callback, which this stub does not have.
            try
            {
                OnOpen();
                byte[] buffer = new byte[4096];
                MemoryStream message = new MemoryStream();
                while (true)
                {
                    WebSocketReceiveResult result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        if (_socket.State == WebSocketState.CloseReceived)
                        {
                            Close();
                        }
                        break;
                    }
                    message.Write(buffer, 0, result.Count);
                    if (!result.EndOfMessage)
                    {
                        continue;
                    }
                    byte[] data = message.ToArray();
                    message.SetLength(0);
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        OnMessage(Encoding.UTF8.GetString(data));
                    }
                    else
                    {
                        OnBinary(data);
                    }
                }
            }
            catch (Exception)
            {
                //连接中断
            }
            _socket.Dispose();
            OnClose();
        }
    }
}
