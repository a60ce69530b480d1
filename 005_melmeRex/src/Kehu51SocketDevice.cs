namespace melmeRex
{
    /// <summary>
    /// 设备类型
    /// </summary>
    public enum Kehu51SocketDevice
    {
        /// <summary>
        /// 啥也不是
        /// </summary>
        None = 0,
        /// <summary>
        /// 网关
        /// </summary>
        GateWay = 10,
        /// <summary>
        /// pc客户端
        /// </summary>
        PcClient = 20,
        /// <summary>
        /// PC浏览器
        /// </summary>
        PcWeb = 30,
        /// <summary>
        /// 安卓
        /// </summary>
        Android = 40,
        /// <summary>
        /// ip
        /// </summary>
        Iphone = 50,
        /// <summary>
        /// SIP用户端
        /// </summary>
        Sip = 101,
        /// <summary>
        /// 蓝牙设备
        /// </summary>
        Bluetooth = 102,
        /// <summary>
        /// 客户端更新进程
        /// </summary>
        Update = 103,
        /// <summary>
        /// 私有云服务端进程
        /// </summary>
        PrivateServer = 104,
        /// <summary>
        /// 录音
        /// </summary>
        RecordVoice = 105
    }
}
