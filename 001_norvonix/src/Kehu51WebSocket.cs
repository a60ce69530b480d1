/*
 * Runs two listeners side by side: a Fleck WebSocket server on port 15155 and a raw TCP listener
 * on port 15156, both bound to the host's first IPv4 address and both started by the constructor.
 * Both kinds of connection are recorded as SocketInfo entries in one shared list guarded by
 * socketListChangeLock. Each add or remove notifies subscribers with that list. TCP peers are
 * first asked to identify themselves; their reply sets the user and device on the entry. After
 * that, JSON objects are split out of each peer's byte stream and forwarded to every TCP
 * connection matching the target device and user.
 */
using Fleck;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;



namespace norvonix
{
    /// <summary>
    /// Constructing an instance binds both ports at once, so both ports must be free when it is
    /// created.
    /// </summary>
    public class Kehu51WebSocket
    {

        /// <summary>
        /// webSocket IP (不包含端口号) 
        /// </summary>
        private string _webSocketIP = null;

        /// <summary>
        /// webSocket 端口号
        /// </summary>
        private int _webSocketPort = 15155;

        /// <summary>
        /// webSocketServer
        /// </summary>
        private WebSocketServer _webSocketServer = null;


        /// <summary>
        /// Socket IP (不包含端口号) 
        /// </summary>
        private string _socketIP = null;

        /// <summary>
        /// Socket 端口号
        /// </summary>
        private int _socketPort = 15156;

        /// <summary>
        /// SocketServer
        /// </summary>
        private Socket _socketServer = null;




        /// <summary>
        /// Subscribers receive the shared socketList itself, not a snapshot, and run while
        /// socketListChangeLock is held.
        /// </summary>
        public delegate void _OnSocketConnSuccess(List<SocketInfo> socketList);

        public delegate void _OnSocketCloseSuccess(List<SocketInfo> socketList);

        /// <summary>
        /// webSocket连接成功回调
        /// </summary>
        public event _OnSocketConnSuccess OnSocketConnSuccess;


        /// <summary>
        /// 关闭了一个连接
        /// </summary>
        public event _OnSocketCloseSuccess OnSocketCloseSuccess;


        /// <summary>
        /// 统一维护socket列表
        /// </summary>
        private List<SocketInfo> socketList = new List<SocketInfo>();


        /// <summary>
        /// socketList的读写锁
        /// </summary>
        private object socketListChangeLock = new object();



        /// <summary>
        /// 构造
        /// </summary>
        public Kehu51WebSocket()
        {
            _webSocketIP = this.GetLocalIP(_webSocketPort + "");
            _socketIP = this.GetLocalIP();


            // An instance accepts connections as soon as the constructor returns; an exception
            // from either start propagates out of the constructor.
            this.StartWebSocket();
            this.StartSocket();
        }




        private void StartWebSocket()
        {
            _webSocketServer = new WebSocketServer($"ws://{_webSocketIP}", true);
            // The callback runs once per incoming connection and wires that connection's handlers;
            // each lambda captures that client's socket.
            _webSocketServer.Start(socket =>
            {
                //连接成功
                socket.OnOpen = () =>
                {
                    bool _success = true;
                    try
                    {
                        // The client passes its identity in the connection URL query, e.g.
                        // "/?userid=7&type=20" gives userID 7 and socketDevice 20.
                        Dictionary<string, string> urlinfo = GetUrlInfoDic(socket.ConnectionInfo.Path);
                        // A missing userid throws here, as does a non-numeric value in int.Parse
                        // or a repeated key in GetUrlInfoDic. Every such case lands in the catch,
                        // which closes the connection without adding it to the list.
                        string userid = urlinfo["userid"];
                        lock (socketListChangeLock)
                        {
                            socketList.Add(new SocketInfo
                            {
                                id = socket.ConnectionInfo.Id.ToString(),
                                userID = urlinfo.ContainsKey("userid") ? int.Parse(urlinfo["userid"]) : 0,
                                socketDevice = urlinfo.ContainsKey("type") ? int.Parse(urlinfo["type"]) : 0,
                                webSocket = socket,
                                socketType = Kehu51SocketType.WebSocket
                            });
                        }
                        // Raised after the lock is released; the handler takes the lock again
                        // while subscribers run.
                        OnSocketConnSuccess_Handle();

                        socket.Send("你已成功链接");
                    }
                    catch (Exception e)
                    {
                        _success = false;
                    }
                    if (!_success)
                    {
                        socket.Close();
                    }
                };
                //关闭连接
                socket.OnClose = () =>
                {
                    lock (socketListChangeLock)
                    {
                        // WebSocket entries are matched by connection object reference, the one
                        // this lambda captured.
                        SocketInfo item = socketList.Where(m => m.webSocket == socket).FirstOrDefault();
                        if (item != null)
                        {
                            socketList.Remove(item);
                        }
                    }
                    // Raised whether or not an entry was removed.
                    OnSocketCloseSuccess_Handle();
                };

                //客户端接收到消息
                socket.OnMessage = message =>
                {

                };

                //收到二进制数据
                socket.OnBinary = bytes =>
                {

                };
            });
        }

        private void StartSocket()
        {
            _socketServer = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            IPEndPoint endPoint = new IPEndPoint(IPAddress.Parse(_socketIP), _socketPort);
            _socketServer.Bind(endPoint);
            _socketServer.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            // Up to 20 pending connections can wait for Accept.
            _socketServer.Listen(20);
            // Accept blocks, so the accept loop runs on its own background thread, which does not
            // keep the process alive.
            Thread t0 = new Thread(SocketServerConnected);
            t0.IsBackground = true;
            t0.Start();
        }

        //socket接收到连接请求
        private void SocketServerConnected()
        {
            while (true)
            {
                Socket connSocket = _socketServer.Accept();
                // Each connection gets a dedicated background receive thread that reads until the
                // peer closes or an error occurs, then removes the connection through SocketClose.
                Thread t = new Thread(new ParameterizedThreadStart(info =>
                {
                    SocketInfo socketInfo = info as SocketInfo;
                    //已收到但还不成一条完整消息的字节，留到下次接收
                    List<byte> pending = new List<byte>();
                    while (true)
                    {
                        try
                        {
                            byte[] buffer = new byte[1024];
                            // Each call returns at most 1024 bytes, and returns 0 once the peer
                            // has shut down its sending side.
                            int result = socketInfo.socket.Receive(buffer);
                            if (result == 0)
                            {
                                break;
                            }
                            // TCP keeps no message boundaries, so one read can hold part of a
                            // message or several messages. Bytes therefore accumulate in pending
                            // until TakeMsg finds a complete object.
                            pending.AddRange(buffer.Take(result));

                            string msg;
                            // Drains every complete object. For example, a buffer holding
                            // {...}{... yields the first object and leaves the partial second one
                            // in pending.
                            while ((msg = TakeMsg(pending)) != null)
                            {
                                HandleReceiveMsg(socketInfo, msg);
                            }
                        }
                        catch (Exception e)
                        {
                            // Socket errors end the loop and close this connection. So does any
                            // exception thrown while handling a message, such as malformed JSON or
                            // a non-numeric msgtype.
                            break;
                        }
                    }
                    this.SocketClose(socketInfo);
                }));
                t.IsBackground = true;
                // TCP entries start with userID and socketDevice 0 until the client answers
                // WhoAreYou with MyIdentityInfo.
                SocketInfo info = new SocketInfo()
                {
                    id = Guid.NewGuid().ToString(),
                    socketType = Kehu51SocketType.Socket,
                    socket = connSocket
                };
                // The entry must be in the list before SendMsg_Sys runs, because SendMsg_Sys looks
                // the connection up there by id and sends nothing if it is absent.
                lock (socketListChangeLock)
                {
                    socketList.Add(info);
                }
                t.Start(info);

                // Sent before identification, so the message is addressed to device 0 and user 0.
                this.SendMsg_Sys(info.id, MsgType.WhoAreYou);//需要连接方标明身份

                // Subscribers see the connection while it is still anonymous and are notified
                // again once it identifies itself.
                this.OnSocketConnSuccess_Handle();
            }
        }



        //关闭一个socket
        private void SocketClose(SocketInfo socketInfo)
        {
            if (socketInfo == null) return;

            //关闭
            if (socketInfo.socket.Connected)
            {
                // Shutdown is attempted only on a connected socket; Close releases the socket
                // either way.
                socketInfo.socket.Shutdown(SocketShutdown.Both);
            }
            socketInfo.socket.Close();

            //从列表删除
            lock (socketListChangeLock)
            {
                // TCP entries are removed by the Guid id assigned on accept.
                SocketInfo item = socketList.Where(m => m.id == socketInfo.id).FirstOrDefault();
                if (item != null)
                {
                    socketList.Remove(item);
                }
            }
            OnSocketCloseSuccess_Handle();
        }


        /// <summary>
        /// Subscribers get the live list under the lock, so threads adding or removing entries wait
        /// until every subscriber returns.
        /// </summary>
        private void OnSocketCloseSuccess_Handle()
        {
            if (OnSocketCloseSuccess != null)
            {
                lock (socketListChangeLock)
                {
                    OnSocketCloseSuccess(socketList);
                }
            }
        }
        
        /// <summary>
        /// HandleReceiveMsg also raises this after a connection identifies itself.
        /// </summary>
        private void OnSocketConnSuccess_Handle()
        {
            if (OnSocketConnSuccess != null)
            {
                lock (socketListChangeLock)
                {
                    OnSocketConnSuccess(socketList);
                }
            }
        }


        /// <summary>
        /// Sends a file to one WebSocket client as a series of binary frames of up to 2048 bytes
        /// each, e.g. a 5000-byte file goes out as frames of 2048, 2048 and 904 bytes. Throws
        /// FileNotFoundException before opening anything if the path does not exist.
        /// </summary>
        public static void SendFile(WebSocketConnection connection, string filePath)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            if (!fileInfo.Exists)
                throw new FileNotFoundException("File not found", filePath);

            using (var stream = File.OpenRead(filePath))
            {
                var length = fileInfo.Length;
                long position = 0;
                var data = new byte[1024 * 2];
                MemoryStream memorystream = new MemoryStream();
                while (position < length)
                {
                    var read = stream.Read(data, 0, data.Length);
                    memorystream.Write(data, 0, read);
                    connection.Send(memorystream.ToArray());
                    // Emptying the stream after each send makes the next frame hold only the next
                    // chunk.
                    memorystream.Position = 0;
                    memorystream.SetLength(0);
                    position += read;
                }
            }
        }

        /// <summary>
        /// 获取本机IP
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        private string GetLocalIP(string port = "")
        {
            // Stays in place if DNS lookup throws or no IPv4 address is found.
            string ip = "127.0.0.1";
            try
            {
                IPHostEntry IpEntry = Dns.GetHostEntry(Dns.GetHostName());
                // Takes the first IPv4 address in the order DNS returns them; IPv6 entries are
                // skipped.
                for (int i = 0; i < IpEntry.AddressList.Length; i++)
                {
                    //从IP地址列表中筛选出IPv4类型的IP地址
                    //AddressFamily.InterNetwork表示此IP为IPv4,
                    //AddressFamily.InterNetworkV6表示此地址为IPv6类型
                    if (IpEntry.AddressList[i].AddressFamily == AddressFamily.InterNetwork)
                    {
                        ip = IpEntry.AddressList[i].ToString();
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            if (string.IsNullOrEmpty(port))
            {
                return ip ?? "";
            }
            else
            {
                return ip + ":" + port;
            }
        }


        /// <summary>
        /// 解析url的参数
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetUrlInfoDic(string path)
        {
            // Only the text after the first '?' is read, and a path without '?' gives an empty
            // dictionary. Pairs split on '&' then '=', pieces without '=' are skipped, and values
            // are not URL-decoded. In "a=b=c", a maps to "b". A repeated key throws from
            // Dictionary.Add.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            string[] array = path.Split(new char[] { '?' });
            if (array.Length >= 2)
            {
                string[] array2 = array[1].Split(new char[] { '&' });
                for (int i = 0; i < array2.Length; i++)
                {
                    string[] array3 = array2[i].Split(new char[] { '=' });
                    if (array3.Length >= 2)
                    {
                        dic.Add(array3[0], array3[1]);
                    }
                }
            }
            return dic;
        }










        //------------------------------------
        #region Kehu51Socket

        private void HandleReceiveMsg(SocketInfo socketInfo, string msg)
        {
            if (string.IsNullOrEmpty(msg)) return;
            Kehu51SocketMsgInfo msgObj = JsonMapper.ToObject<Kehu51SocketMsgInfo>(msg);
            // System messages are consumed by the gateway itself; all others are forwarded.
            if (msgObj.issysmsg)
            {
                //这是一个系统消息
                int msgtype = int.Parse(msgObj.msgtype);
                // msgtype carries the MsgType number as text, so MyIdentityInfo arrives as "2";
                // other system types are ignored.
                if (msgtype == (int)MsgType.MyIdentityInfo)//客户端已标明身份
                {
                    // Routing matches this connection by these two values from now on; they are
                    // written outside the lock.
                    socketInfo.userID = msgObj.fromuserid;
                    socketInfo.socketDevice = msgObj.fromdevice;

                    // The reply is addressed to the identified device and user, because
                    // SendMsg_Sys reads them from this entry.
                    this.SendMsg_Sys(socketInfo.id, MsgType.GatewayConnSuccess);//告诉客户端，已经建立连接了


                    this.OnSocketConnSuccess_Handle();

                }
            }
            else
            {
                //普通消息
                List<SocketInfo> todeviceSocketList;
                lock (socketListChangeLock)
                {
                    // Targets are copied under the lock and sent to outside it. Every entry
                    // matching both device and user receives the message. WebSocket entries can
                    // match but are skipped by SocketSendMsg, since their socket is null.
                    todeviceSocketList = socketList.Where(m => m.socketDevice == msgObj.todevice && m.userID == msgObj.touserid).ToList();
                }
                this.SocketSendMsg(todeviceSocketList, msgObj);
            }
        }


        /// <summary>
        /// 从已收到的字节中取出第一条完整的 JSON 消息（按字符串外的大括号配对），还不完整时返回 null
        /// </summary>
        /// <param name="pending"></param>
        /// <returns></returns>
        private static string TakeMsg(List<byte> pending)
        {
            // Scans bytes rather than characters. Every byte of a multi-byte UTF-8 sequence is
            // 0x80 or above, so it never equals a quote, backslash or brace.
            int depth = 0;
            bool inString = false, escaped = false;
            for (int i = 0; i < pending.Count; i++)
            {
                byte b = pending[i];
                // Braces inside strings and escaped quotes are ignored. For {"a":"}"}{"b the depth
                // returns to 0 at index 8, so nine bytes are returned and {"b stays pending.
                if (escaped) escaped = false;
                else if (inString && b == '\\') escaped = true;
                else if (b == '"') inString = !inString;
                else if (!inString && b == '{') depth++;
                else if (!inString && b == '}' && --depth == 0)
                {
                    // Returns everything up to the closing brace, including any bytes before the
                    // opening brace.
                    string msg = Encoding.UTF8.GetString(pending.GetRange(0, i + 1).ToArray());
                    pending.RemoveRange(0, i + 1);
                    return msg;
                }
            }
            // null means no complete object yet; the caller keeps the bytes and waits for more.
            return null;
        }


        /// <summary>
        /// Forwards the message unchanged, so receivers see the original sender's from fields; only
        /// TCP sockets reporting Connected are written to.
        /// </summary>
        private void SocketSendMsg(List<SocketInfo> sockets, Kehu51SocketMsgInfo msgInfo)
        {
            foreach (var item in sockets)
            {
                if (item.socket != null && item.socket.Connected)
                {
                    byte[] msg = Encoding.UTF8.GetBytes(JsonMapper.ToJson(msgInfo));
                    item.socket.Send(msg);
                }
            }
        }


        /// <summary>
        /// Builds a gateway system message (device 10, user 0) for one TCP connection by id;
        /// msgtype is the enum number as text, e.g. WhoAreYou becomes "1". Unknown ids, WebSocket
        /// entries and disconnected sockets get nothing.
        /// </summary>
        private void SendMsg_Sys(string socketID, MsgType msgType, string msg = "")
        {
            SocketInfo info;
            lock (socketListChangeLock)
            {
                info = socketList.Where(m => m.socketType == Kehu51SocketType.Socket && m.id == socketID).FirstOrDefault();
            }
            if (info != null && info.socket.Connected)
            {
                byte[] msgArray = Encoding.UTF8.GetBytes(JsonMapper.ToJson(new Kehu51SocketMsgInfo
                {
                    issysmsg = true,
                    fromdevice = (int)Kehu51SocketDevice.GateWay,
                    fromuserid = 0,
                    todevice = Convert.ToInt32(info.socketDevice),
                    touserid = info.userID,
                    msgtype = $"{Convert.ToInt32(msgType)}",
                    msg = msg
                }));
                try
                {
                    // A failed send closes the connection and raises the close event.
                    info.socket.Send(msgArray);
                }
                catch (Exception e)
                {
                    //报错说明送达失败
                    SocketClose(info);
                }
            }
        }

        #endregion


    }




    //------------------------
    #region 数据结构类

    public class SocketInfo
    {
        /// <summary>
        /// A Guid assigned on accept for TCP entries, or the Fleck connection id for WebSocket
        /// entries.
        /// </summary>
        public string id { get; set; } = string.Empty;
        public int userID { get; set; }
        /// <summary>
        /// Holds a Kehu51SocketDevice number; stays 0 until the connection is identified.
        /// </summary>
        public int socketDevice { get; set; }
        public Kehu51SocketType socketType { get; set; }
        /// <summary>
        /// webSocket is set for WebSocket entries and socket for TCP entries, matching socketType.
        /// </summary>
        public IWebSocketConnection webSocket { get; set; }
        public Socket socket { get; set; }
    }


    #endregion
}
