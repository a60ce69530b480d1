/*
 * Holds one shared SocketHelper tied to a Start window and creates that window's private-server
 * socket on demand. getInstance keeps the first window passed in, and iniKehu51Socket builds,
 * hooks and connects the socket once.
 */
using PrisaDex.Common;
using melmeRex;

namespace PrisaDex
{
    public class SocketHelper
    {
        /// <summary>
        /// 当前类实例对象
        /// </summary>
        private static SocketHelper _instance;

        /// <summary>
        /// 窗口实例对象
        /// </summary>
        private Start windowObj;

        private SocketHelper(Start _windowObj)
        {
            this.windowObj = _windowObj;
        }

        /// <summary>
        /// Later calls ignore their argument and return the instance built on the first call.
        /// </summary>
        public static SocketHelper getInstance(Start _windowObj)
        {
            if (_instance == null) _instance = new SocketHelper(_windowObj);
            return _instance;
        }

        #region 初始化库管端 socket
        public void iniKehu51Socket()
        {
            // A socket is created only when the window has none, so repeated calls do not open a
            // second connection.
            if (this.windowObj.kehu51Socket == null)
            {
                this.windowObj.kehu51Socket = new Kehu51Socket(Kehu51SocketDevice.PrivateServer);

                //收到连接成功触发该事件
                this.windowObj.kehu51Socket.OnConned += () =>
                {

                };

                //收到服务端消息触发该事件
                this.windowObj.kehu51Socket.OnReceiveMsg += (msgObj) =>
                {

                };

                //异常触发该事件
                this.windowObj.kehu51Socket.OnError += (msg) =>
                {

                };

                //连接服务端
                this.windowObj.kehu51Socket.Conn();
            }
        }
        #endregion
    }
}
