/*
 * Runs the norvonix gateway as a child process and drives it with melmeRex clients, raw TCP
 * sockets on port 15156 and WebSocket clients on port 15155, then checks what it delivers and the
 * connection lists it prints. GatewayProcess starts the executable named in the assembly metadata,
 * gathers its stdout lines under a lock and waits until both ports are listening. All tests in the
 * gateway collection share one such process and its output. Each one therefore reads LineCount
 * before acting and matches only the lines printed after that. Clients that are left connected
 * report OnError when a gateway stops, and their handlers park the reporting thread so that it
 * makes no more reconnect attempts.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using melmeRex;
using Xunit;

// The gateway's ports are fixed: the gateway tests and the no-gateway test must not overlap.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Gateway.Tests
{
    /// <summary>
    /// 从 001_norvonix 的输出目录启动网关进程，收集它输出的连接列表（每行：数量 设备/用户/类型 ...）
    /// </summary>
    public class GatewayProcess : IDisposable
    {
        /// <summary>
        /// First throws when the host name resolves to no IPv4 address, which fails the type
        /// initializer and so every test that touches GatewayProcess.
        /// </summary>
        public static readonly string Host = Dns.GetHostEntry(Dns.GetHostName()).AddressList
            .First(a => a.AddressFamily == AddressFamily.InterNetwork).ToString();

        private readonly Process _process;

        private readonly List<string> _lines = new List<string>();

        public GatewayProcess()
        {
            // The executable path comes from an AssemblyMetadata entry keyed Gateway on this test
            // assembly; without it, First throws before any process starts.
            string exe = typeof(GatewayProcess).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "Gateway").Value;
            _process = Process.Start(new ProcessStartInfo(exe) { RedirectStandardOutput = true });
            // Lines arrive on a thread-pool thread, so every read of _lines takes the same lock; a
            // null Data marks the end of the stream and is not stored.
            _process.OutputDataReceived += (sender, e) => { lock (_lines) { if (e.Data != null) _lines.Add(e.Data); } };
            _process.BeginOutputReadLine();
            // The constructor returns only once ports 15155 and 15156 together show exactly two
            // active TCP listeners, so no test connects before the gateway listens; otherwise Wait
            // fails after 10 seconds.
            Wait(() => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Count(p => p.Port == 15155 || p.Port == 15156) == 2);
        }

        /// <summary>
        /// Tests read this before acting and pass it to WaitLine, so list lines printed earlier,
        /// for example during a previous test, cannot satisfy the match.
        /// </summary>
        public int LineCount
        {
            get { lock (_lines) { return _lines.Count; } }
        }

        /// <summary>
        /// 等到第 from 行之后出现满足 match 的一行
        /// </summary>
        public void WaitLine(int from, Func<string, bool> match)
        {
            Wait(() => { lock (_lines) { return _lines.Skip(from).Any(match); } });
        }

        /// <summary>
        /// Polls every 50 ms. The condition is checked first, so one that is already true returns
        /// at once, and after 10 seconds the failing Assert throws out of the test.
        /// </summary>
        public static void Wait(Func<bool> done)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(10), "timed out");
                Thread.Sleep(50);
            }
        }

        /// <summary>
        /// Killing the gateway drops every client still connected to it; this is what makes those
        /// clients raise OnError.
        /// </summary>
        public void Dispose()
        {
            _process.Kill();
            _process.WaitForExit();
        }
    }

    /// <summary>
    /// xUnit builds one GatewayProcess for the whole gateway collection and disposes it after the
    /// collection's last test, so every GatewayTests test talks to the same gateway.
    /// </summary>
    [CollectionDefinition("gateway")]
    public class GatewayCollection : ICollectionFixture<GatewayProcess>
    {
    }

    [Collection("gateway")]
    public class GatewayTests
    {
        private readonly GatewayProcess _gateway;

        /// <summary>
        /// xUnit makes a new GatewayTests instance for each test, so each test gets its own
        /// 10-second budget, counted from construction, for its WebSocket and raw TCP calls.
        /// </summary>
        private readonly CancellationToken _timeout = new CancellationTokenSource(TimeSpan.FromSeconds(10)).Token;

        public GatewayTests(GatewayProcess gateway)
        {
            _gateway = gateway;
        }

        /// <summary>
        /// melmeRex 客户端连上网关（回答 WhoAreYou 后 OnConned），收到的消息放进队列
        /// </summary>
        private static ConcurrentQueue<Kehu51SocketMsgInfo> Connect(Kehu51SocketDevice device, int userid, out Kehu51Socket client)
        {
            ConcurrentQueue<Kehu51SocketMsgInfo> received = new ConcurrentQueue<Kehu51SocketMsgInfo>();
            ManualResetEventSlim conned = new ManualResetEventSlim();
            // The client is never closed: it stays connected, and listed, until the shared gateway
            // stops.
            client = new Kehu51Socket(device, userid);
            client.OnConned += conned.Set;
            client.OnReceiveMsg += received.Enqueue;
            // The gateway stops when the collection ends: the report parks the thread that would reconnect.
            client.OnError += _ => Thread.Sleep(Timeout.Infinite);
            client.Conn();
            Assert.True(conned.Wait(TimeSpan.FromSeconds(10)), "OnConned");
            return received;
        }

        [Fact]
        public void TcpClientNamesItselfAndIsConnected()
        {
            int from = _gateway.LineCount;
            Connect(Kehu51SocketDevice.PcClient, 11, out _);
            // A PcClient is listed as device 20 with type Socket, for example " 20/11/Socket" for
            // user 11.
            _gateway.WaitLine(from, l => l.Contains(" 20/11/Socket"));
        }

        [Fact]
        public async Task MessageReachesOnlyTheClientsOfThatDeviceAndUser()
        {
            ConcurrentQueue<Kehu51SocketMsgInfo> sender = Connect(Kehu51SocketDevice.PcClient, 21, out Kehu51Socket client);
            // Two PrivateServer clients of user 21 match the SendMsg target; the one of user 22
            // has the right device but the wrong user.
            ConcurrentQueue<Kehu51SocketMsgInfo>[] others =
            {
                Connect(Kehu51SocketDevice.PrivateServer, 21, out _),
                Connect(Kehu51SocketDevice.PrivateServer, 21, out _),
                Connect(Kehu51SocketDevice.PrivateServer, 22, out _),
            };
            // A WebSocket client of the same device and user must not cost the sender its connection.
            using ClientWebSocket webSocket = await WebSocketConnect("?userid=21&type=104");
            // Awaiting the welcome text makes sure the WebSocket client has been accepted before
            // any message is sent.
            await ReceiveText(webSocket);
            for (int i = 1; i <= 2; i++)
            {
                client.SendMsg("test", "你好", Kehu51SocketDevice.PrivateServer, 21);
                // Each round waits until both user-21 PrivateServers hold i messages. The
                // half-second sleep then gives any stray copy to the sender or to user 22 time to
                // arrive before the counts are checked.
                GatewayProcess.Wait(() => others[0].Count == i && others[1].Count == i);
                Thread.Sleep(500);
            }
            // Prepend puts the sender's queue first, so the expected counts are: sender 0, the two
            // matching receivers 2 each, and user 22 0.
            Assert.Equal(new[] { 0, 2, 2, 0 }, others.Prepend(sender).Select(q => q.Count));
            Kehu51SocketMsgInfo msg = others[0].First();
            // The delivered message names its source as device 20, user 21, which is the sending
            // PcClient.
            Assert.Equal((20, 21, "test", "你好"), (msg.fromdevice, msg.fromuserid, msg.msgtype, msg.msg));
        }

        [Fact]
        public async Task LongMessageAndMessagesWrittenTogetherArriveWhole()
        {
            ConcurrentQueue<Kehu51SocketMsgInfo> received = Connect(Kehu51SocketDevice.PrivateServer, 71, out _);
            using TcpClient tcp = new TcpClient(GatewayProcess.Host, 15156);
            NetworkStream stream = tcp.GetStream();
            // Waits for the gateway's first bytes, its request that the client identify itself,
            // before writing anything; their content is not checked.
            await stream.ReadAtLeastAsync(new byte[1024], 1, true, _timeout);
            // The identity and two messages in one write; the first message is over 1024 bytes.
            string text = new string('长', 1000), json = "{\"issysmsg\":false,\"fromdevice\":20,\"fromuserid\":71,\"todevice\":104,\"touserid\":71,\"msgtype\":\"t\",\"msg\":";
            // The identity and both messages go out back to back with no separator. The 1000
            // copies of 长 take 3000 bytes in UTF-8, and the second message's text is {"}, so the
            // test also checks that a brace and a quote inside a string do not end an object.
            await stream.WriteAsync(Encoding.UTF8.GetBytes("{\"issysmsg\":true,\"fromdevice\":20,\"fromuserid\":71,\"msgtype\":\"2\"}"
                + json + "\"" + text + "\"}" + json + "\"{\\\"}\"}"), _timeout);
            GatewayProcess.Wait(() => received.Count == 2);
            // Both messages reach the user-71 PrivateServer whole and in the order they were
            // written.
            Assert.Equal(new[] { text, "{\"}" }, received.Select(m => m.msg));
        }

        [Fact]
        public async Task WebSocketClientWithUserIsWelcomedAndListed_WithoutUserIsClosed()
        {
            int from = _gateway.LineCount;
            using ClientWebSocket named = await WebSocketConnect("?userid=31&type=30");
            // A WebSocket client that gives a userid gets the welcome text as its first frame and
            // is listed with type WebSocket, here as device 30, user 31.
            Assert.Equal("你已成功链接", await ReceiveText(named));
            _gateway.WaitLine(from, l => l.Contains(" 30/31/WebSocket"));

            using ClientWebSocket anonymous = await WebSocketConnect("?type=30");
            // Without a userid, the first frame received is a Close instead of the welcome.
            WebSocketReceiveResult result = await anonymous.ReceiveAsync(new byte[256], _timeout);
            Assert.Equal(WebSocketMessageType.Close, result.MessageType);
        }

        [Fact]
        public async Task DisconnectedClientsLeaveTheList()
        {
            int from = _gateway.LineCount;
            // Neither connection uses using here, because the test closes both itself to watch
            // them drop off the list.
            ClientWebSocket webSocket = await WebSocketConnect("?userid=41&type=30");
            await ReceiveText(webSocket);
            TcpClient tcp = new TcpClient(GatewayProcess.Host, 15156);
            NetworkStream stream = tcp.GetStream();
            await stream.ReadAtLeastAsync(new byte[1024], 1, true, _timeout);
            // The raw client identifies itself as device 20, user 41, with the same kind of
            // identity message as in the long-message test.
            await stream.WriteAsync(Encoding.UTF8.GetBytes("{\"issysmsg\":true,\"fromdevice\":20,\"fromuserid\":41,\"msgtype\":\"2\"}"), _timeout);
            // Both user-41 entries must appear in a single printed list line.
            _gateway.WaitLine(from, l => l.Contains(" 30/41/WebSocket") && l.Contains(" 20/41/Socket"));

            from = _gateway.LineCount;
            await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, _timeout);
            tcp.Close();
            // The test is done once a list line printed after the closes has no user-41 entry at
            // all, meaning both connections were removed.
            _gateway.WaitLine(from, l => !l.Contains("/41/"));
        }

        private async Task<ClientWebSocket> WebSocketConnect(string query)
        {
            ClientWebSocket socket = new ClientWebSocket();
            await socket.ConnectAsync(new Uri($"ws://{GatewayProcess.Host}:15155/{query}"), _timeout);
            return socket;
        }

        private async Task<string> ReceiveText(ClientWebSocket socket)
        {
            byte[] buffer = new byte[256];
            // Reads a single receive of at most 256 bytes and decodes only the bytes received, so
            // a longer text frame would come back cut off.
            WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, _timeout);
            return Encoding.UTF8.GetString(buffer, 0, result.Count);
        }
    }

    /// <summary>
    /// This class is not in the gateway collection, so it starts its own gateways; with
    /// parallelization off, it never runs while the shared gateway is up.
    /// </summary>
    public class ReconnectTests
    {
        [Fact]
        public void LostGatewayRaisesOnError_RestartedGatewayIsConnectedAgain()
        {
            ManualResetEventSlim conned = new ManualResetEventSlim(), lost = new ManualResetEventSlim();
            int errors = 0;
            // Leaving this block kills the first gateway, and the connected client raises OnError.
            // The first report sets lost and returns, which lets the client retry.
            using (new GatewayProcess())
            {
                Kehu51Socket client = new Kehu51Socket(Kehu51SocketDevice.PcClient, 61);
                client.OnConned += conned.Set;
                // Only the first loss is reconnected; the report after the test's last gateway stops parks that thread.
                client.OnError += _ => { if (Interlocked.Increment(ref errors) > 1) Thread.Sleep(Timeout.Infinite); lost.Set(); };
                client.Conn();
                Assert.True(conned.Wait(TimeSpan.FromSeconds(10)), "OnConned");
            }
            Assert.True(lost.Wait(TimeSpan.FromSeconds(10)), "OnError");
            // The event is reset so that only an OnConned raised by the reconnect, not the first
            // connection, can pass the next wait.
            conned.Reset();
            // ReturnError waits 3 to 7 seconds before it reconnects: the gateway is back by then.
            using (new GatewayProcess())
            {
                // Twenty seconds covers the 3 to 7 second delay plus the new gateway's startup.
                Assert.True(conned.Wait(TimeSpan.FromSeconds(20)), "OnConned again");
            }
        }
    }

    public class NoGatewayTests
    {
        [Fact]
        public void FailedConnectIsReportedThroughOnError_RetriesLoopWithoutDeepeningTheStack()
        {
            // A process named norvonix that does not listen: melmeRex then starts no gateway of its own.
            string dir = Directory.CreateTempSubdirectory().FullName;
            // The copy sleeps for 60 seconds, longer than the 25-second wait below; the test needs
            // /bin/sleep, so it runs only where that file exists.
            File.Copy("/bin/sleep", Path.Combine(dir, "norvonix"));
            Process fake = Process.Start(Path.Combine(dir, "norvonix"), "60");
            try
            {
                Kehu51Socket client = new Kehu51Socket(Kehu51SocketDevice.PcClient, 51);
                string error = null;
                int[] depths = new int[3];
                CountdownEvent failed = new CountdownEvent(3);
                // ReturnError retries forever on the thread that called Conn (4 to 8 seconds apart): the third report parks that thread.
                client.OnError += msg =>
                {
                    // Only the first message is kept, for the StartsWith check.
                    error ??= msg;
                    // Signal runs after this line, so 3 - CurrentCount is 0, 1 and 2 on the first,
                    // second and third reports; each slot holds the stack depth at that report.
                    depths[3 - failed.CurrentCount] = new StackTrace().FrameCount;
                    // Signal returns true only when the count reaches zero, on the third report,
                    // which then parks the retry thread.
                    if (failed.Signal()) Thread.Sleep(Timeout.Infinite);
                };
                // A background thread is used so that the parked thread does not keep the test
                // process alive.
                new Thread(client.Conn) { IsBackground = true }.Start();
                // Three failures, each 4 to 8 seconds apart, fit within 25 seconds.
                Assert.True(failed.Wait(TimeSpan.FromSeconds(25)));
                Assert.StartsWith("连接服务器失败：", error);
                // Every retry reports from the same depth.
                Assert.Equal(depths[1], depths[2]);
            }
            finally
            {
                // The fake process and its folder are removed even when an assertion fails.
                fake.Kill();
                fake.WaitForExit();
                Directory.Delete(dir, true);
            }
        }
    }
}
