/*
 * Connects over TCP to a local gateway process and exchanges JSON messages with it. If no process
 * with the gateway's name is running, it starts the gateway first. Each successful connect starts
 * a background thread that splits the incoming bytes into whole JSON objects. System messages from
 * that thread answer an identity query or raise OnConned, and other messages raise OnReceiveMsg.
 * Failures go through ReturnError, which raises OnError and then keeps restarting the gateway and
 * reconnecting on the calling thread until a connection is made.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace melmeRex
{
    public class Kehu51Socket
    {
        /// <summary>
        /// Stamped as fromuserid on every outgoing message; the one-argument constructor leaves it
        /// 0.
        /// </summary>
        private int _userID;
        private Kehu51SocketDevice _kehu51SocketDevice;

        public delegate void _OnConned();

        public event _OnConned OnConned;

        public delegate void _OnReceiveMsg(Kehu51SocketMsgInfo msgObj);

        public event _OnReceiveMsg OnReceiveMsg;

        public delegate void _OnError(string msg);

        public event _OnError OnError;

        /// <summary>
        /// Set once at construction to the host's first IPv4 address, or loopback; the port is
        /// fixed at 15156.
        /// </summary>
        private string _socketIP;
        private int _socketPort = 15156;
        /// <summary>
        /// Replaced by a new socket on every Init call, so a receive thread never relies on this
        /// field.
        /// </summary>
        public Socket _clientSocket;
        private byte[] _buffer;

        /// <summary>
        /// 当前线程正在 ReturnError 的循环中重连
        /// </summary>
        [ThreadStatic]
        private static bool _reconnecting;

        public Kehu51Socket(Kehu51SocketDevice kehu51SocketDevice)
        {
            InitParam(kehu51SocketDevice, 0);
        }

        public Kehu51Socket(Kehu51SocketDevice kehu51SocketDevice, int userid)
        {
            InitParam(kehu51SocketDevice, userid);
        }

        /// <summary>
        /// Resolves the address, may launch the gateway, then sleeps one second, so each
        /// constructor blocks for about a second.
        /// </summary>
        private void InitParam(Kehu51SocketDevice kehu51SocketDevice, int userid)
        {
            _socketIP = GetLocalIP();
            _userID = userid;
            _kehu51SocketDevice = kehu51SocketDevice;
            InitGateWay();
            Thread.Sleep(1000);
        }

        public void Conn()
        {
            Init();
        }

        /// <summary>
        /// Process names are compared case-insensitively. When no match is found, the gateway
        /// executable is started hidden from the gateway folder under the application base
        /// directory. Disposing the Process object releases only its handle.
        /// </summary>
        private void InitGateWay()
        {
            var blIisStartGetWay = true;
            foreach (var process in Process.GetProcesses())
            {
                if (process.ProcessName.ToLower() == "norvonix".ToLower())
                {
                    blIisStartGetWay = false;
                    break;
                }
            }
            if (blIisStartGetWay)
            {
                var info = new ProcessStartInfo();
                info.UseShellExecute = true;
                info.FileName = System.AppDomain.CurrentDomain.BaseDirectory + "\\gateway\\norvonix.exe";
                info.WindowStyle = ProcessWindowStyle.Hidden;
                info.CreateNoWindow = true;
                using (Process p = Process.Start(info))
                { }
            }
        }

        /// <summary>
        /// Builds a fresh socket on each call. A failed connect is closed and handed to
        /// ReturnError, which may call Init again.
        /// </summary>
        private void Init()
        {
            _clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            // Each Receive reads at most 1024 bytes; the bytes are gathered until a JSON message is
            // whole, so one read may hold part of a message or several messages.
            _buffer = new byte[1024];
            var point = new IPEndPoint(IPAddress.Parse(_socketIP), _socketPort);
            try
            {
                _clientSocket.Connect(point);
            }
            catch (Exception ex)
            {
                //释放连接失败的socket
                _clientSocket.Close();
                // Inside ReturnError's own loop this call returns at once, and that loop makes the
                // next attempt.
                ReturnError("连接服务器失败：" + ex.Message);
                return;
            }
            // Every successful connect starts its own background receive thread, which cannot keep
            // the process alive. The thread keeps this connection's socket and buffer, so a later
            // reconnect never hands it another connection's.
            var socket = _clientSocket;
            var buffer = _buffer;
            var thread = new Thread(() => ReceiveMsg(socket, buffer));
            thread.IsBackground = true;
            thread.Start();
        }

        private void ReceiveMsg(Socket socket, byte[] buffer)
        {
            //已收到但还不成一条完整消息的字节，留到下次接收
            var pending = new List<byte>();
            while (true)
            {
                try
                {
                    int num = socket.Receive(buffer);
                    //收到0字节：网关已断开连接
                    if (num == 0) throw new SocketException((int)SocketError.ConnectionReset);
                    // Only the num bytes just read are kept, because the reused buffer still holds
                    // older data past them.
                    pending.AddRange(new ArraySegment<byte>(buffer, 0, num));
                    string strMsg;
                    // Drains every complete message. For example, one read of {"a":1}{"b": yields
                    // one message and leaves {"b": for later reads.
                    while ((strMsg = TakeMsg(pending)) != null)
                    {
                        HandleReceiveMsg(strMsg);
                    }
                }
                catch (Exception ex)
                {
                    // Any receive or parse failure ends this thread and closes its socket (a reset
                    // one is not shut down); ReturnError may then start a new connection and thread.
                    if (socket.Connected) socket.Shutdown(SocketShutdown.Both);
                    socket.Close();
                    // ReturnError runs on this thread and returns only once a new connection and
                    // its own thread exist; break then ends this one.
                    ReturnError("接收消息异常：" + ex.Message);
                    break;
                }
            }
        }

        /// <summary>
        /// 处理接收的消息
        /// </summary>
        /// <param name="msg"></param>
        private void HandleReceiveMsg(string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            // Malformed JSON throws here, and ReceiveMsg's catch then drops the connection.
            var msgObj = JsonMapper.ToObject<Kehu51SocketMsgInfo>(msg);
            if (msgObj.issysmsg)
            {
                // msgtype holds the code as text: for example, "1" becomes WhoAreYou. Non-numeric
                // text throws.
                var msgType = (MsgType)(int.Parse(msgObj.msgtype));
                switch (msgType)
                {
                    case MsgType.WhoAreYou:
                        // The reply carries this instance's user id and device, with an empty msg.
                        SendMsg_Sys(MsgType.MyIdentityInfo);
                        break;
                    case MsgType.GatewayConnSuccess:
                        // Raised on the receive thread, as is OnReceiveMsg below.
                        if (OnConned != null)
                        {
                            OnConned();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (OnReceiveMsg != null)
                {
                    OnReceiveMsg(msgObj);
                }
            }
        }

        /// <summary>
        /// 从已收到的字节中取出第一条完整的 JSON 消息（按字符串外的大括号配对），还不完整时返回 null
        /// </summary>
        /// <param name="pending"></param>
        /// <returns></returns>
        private static string TakeMsg(List<byte> pending)
        {
            // Braces inside JSON strings are ignored, and a backslash in a string skips the next
            // byte. For example, {"k":"}"} closes only at its ninth byte. Working on raw bytes is
            // valid because multi-byte UTF-8 sequences never contain these ASCII bytes. Bytes
            // before the first brace are returned with the message.
            int depth = 0;
            bool inString = false, escaped = false;
            for (int i = 0; i < pending.Count; i++)
            {
                byte b = pending[i];
                if (escaped) escaped = false;
                else if (inString && b == '\\') escaped = true;
                else if (b == '"') inString = !inString;
                else if (!inString && b == '{') depth++;
                else if (!inString && b == '}' && --depth == 0)
                {
                    // Decoding happens only once an object is complete, so a character split
                    // across two reads is not broken.
                    string msg = Encoding.UTF8.GetString(pending.GetRange(0, i + 1).ToArray());
                    pending.RemoveRange(0, i + 1);
                    return msg;
                }
            }
            return null;
        }

        /// <summary>
        /// If the socket is not connected, this starts the gateway if needed, waits a second and
        /// connects once. A failure there blocks in ReturnError's retry loop. Messages are written
        /// with no length prefix, relying on the receiver's brace matching.
        /// </summary>
        public void SendMsg(string msgType,string msg, Kehu51SocketDevice toKehu51SocketDevice, int toUserID = 0)
        {
            if (this._clientSocket == null || !this._clientSocket.Connected)
            {
                InitGateWay();
                Thread.Sleep(1000);
                Init();
            }

            // Checked again because Init can return unconnected when this thread is already inside
            // ReturnError's loop.
            if (this._clientSocket != null && this._clientSocket.Connected)
            {
                var msgObj = new Kehu51SocketMsgInfo
                {
                    issysmsg = false,
                    fromuserid = this._userID,
                    fromdevice = Convert.ToInt32(this._kehu51SocketDevice),
                    touserid = toUserID,
                    todevice = Convert.ToInt32(toKehu51SocketDevice),
                    msgtype = msgType,
                    msg = msg
                };
                string str = JsonMapper.ToJson(msgObj);
                this._clientSocket.Send(Encoding.UTF8.GetBytes(str));
            }
        }

        /// <summary>
        /// Never reconnects, so a system message is dropped when the socket is down. The target
        /// user and device stay 0.
        /// </summary>
        private void SendMsg_Sys(MsgType msgType, string msg = "")
        {
            if (this._clientSocket != null && this._clientSocket.Connected)
            {
                var msgObj = new Kehu51SocketMsgInfo
                {
                    issysmsg = true,
                    fromuserid = this._userID,
                    fromdevice = Convert.ToInt32(this._kehu51SocketDevice),
                    msgtype = string.Format("{0}", Convert.ToInt32(msgType)),
                    msg = msg
                };
                string str = JsonMapper.ToJson(msgObj);
                this._clientSocket.Send(Encoding.UTF8.GetBytes(str));
            }
        }

        /// <summary>
        /// The reentry flag is per thread, so a receive thread and a sending thread can each run
        /// their own retry loop.
        /// </summary>
        private void ReturnError(string msg)
        {
            if (OnError != null)
            {
                OnError(msg);
            }
            //本线程已在下面的循环中重连时，由那个循环再试，不再递归
            if (_reconnecting) return;
            _reconnecting = true;
            // Reads the field that Init replaces, so each pass tests the newest socket.
            while (!_clientSocket.Connected)
            {
                // Next's upper bound is exclusive, giving 3 to 7 seconds, plus one second below: 4
                // to 8 seconds per attempt.
                var rand = new Random().Next(3, 8);
                Thread.Sleep(rand*1000);
                ///连接不上可能网关挂了，重启网关
                InitGateWay();
                ///这里需要重新连接网关
                Thread.Sleep(1000);
                // Reconnecting here runs on the caller's thread, which is the receive thread when
                // called from ReceiveMsg; a failed attempt reports through OnError and loops here.
                Init();
            }
            // Cleared so a later failure on this thread starts a new loop.
            _reconnecting = false;
        }

        /// <summary>
        /// 获取本机IP地址和端口
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private string GetLocalIP(string port = "")
        {
            string localIP = "127.0.0.1";
            try
            {
                var ipHostEntry = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
                for (int i = 0; i < ipHostEntry.AddressList.Length; i++)
                {
                    if (ipHostEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        localIP = ipHostEntry.AddressList[i].ToString();
                        break;
                    }
                }
            }
            catch (Exception) { }

            if (string.IsNullOrEmpty(port))
            {
                return (localIP??"");
            }
            return string.Format("{0}:{1}", localIP, port);
        }
    }
}
