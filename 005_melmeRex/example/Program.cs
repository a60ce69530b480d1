/*
 * Waits for both clients' OnConned before sending, using a CountdownEvent of two that each client
 * signals once, so nothing is sent before both are connected. A ManualResetEventSlim set by
 * PrivateServer's receive handler then decides the exit code: 0 if it fires within 10 seconds, 1
 * on either timeout.
 */
using System;
using System.Threading;
using melmeRex;

namespace melmeRex.Example
{
    class Program
    {
        /// <summary>
        /// 网关运行时：同一用户的两个设备连上网关，PcClient 发一条消息给 PrivateServer
        /// </summary>
        static int Main(string[] args)
        {
            Kehu51Socket pcClient = new Kehu51Socket(Kehu51SocketDevice.PcClient, 1);
            Kehu51Socket privateServer = new Kehu51Socket(Kehu51SocketDevice.PrivateServer, 1);
            CountdownEvent conned = new CountdownEvent(2);
            ManualResetEventSlim received = new ManualResetEventSlim();
            pcClient.OnConned += () => conned.Signal();
            privateServer.OnConned += () => conned.Signal();
            privateServer.OnReceiveMsg += msgObj =>
            {
                Console.WriteLine($"PrivateServer 收到 {msgObj.fromdevice}/{msgObj.fromuserid} 的消息 [{msgObj.msgtype}] {msgObj.msg}");
                received.Set();
            };
            pcClient.Conn();
            privateServer.Conn();
            if (!conned.Wait(TimeSpan.FromSeconds(10)))
            {
                Console.WriteLine("网关未确认连接");
                return 1;
            }
            // The target is PrivateServer with user 1, the same pair privateServer was created
            // with, so its OnReceiveMsg should fire.
            pcClient.SendMsg("hello", "你好，私有云", Kehu51SocketDevice.PrivateServer, 1);
            return received.Wait(TimeSpan.FromSeconds(10)) ? 0 : 1;
        }
    }
}
