/*
 * Starts the gateway service object and prints its connection list each time a socket connects or
 * closes, as one line: the count, then device/user/type for each connection. The main thread then
 * blocks forever so the process keeps running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace norvonix
{
    class Program
    {
        /// <summary>
        /// 启动网关（构造时已启动 WebSocket 和 Socket 两个服务），连接列表变化时输出列表
        /// </summary>
        static void Main(string[] args)
        {
            Kehu51WebSocket gateway = new Kehu51WebSocket();
            gateway.OnSocketConnSuccess += PrintSocketList;
            gateway.OnSocketCloseSuccess += PrintSocketList;
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// 一行：连接数，然后每个连接的 设备/用户/类型
        /// </summary>
        private static void PrintSocketList(List<SocketInfo> socketList)
        {
            SocketInfo[] items = socketList.ToArray();
            Console.WriteLine(items.Length + " " + string.Join(" ", items.Select(m => m.socketDevice + "/" + m.userID + "/" + m.socketType)));
        }
    }
}
