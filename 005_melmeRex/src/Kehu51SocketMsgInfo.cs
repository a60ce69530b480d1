namespace melmeRex
{
    /// <summary>
    /// LitJSON maps these property names directly to JSON field names, so renaming one changes the
    /// message format the gateway sees.
    /// </summary>
    public class Kehu51SocketMsgInfo
    {
        /// <summary>
        /// 是否系统命令
        /// </summary>
        public bool issysmsg { get; set; }

        /// <summary>
        /// 发送方设备
        /// </summary>
        public int fromdevice { get; set; }

        /// <summary>
        /// 接收方设备
        /// </summary>
        public int todevice { get; set; }

        /// <summary>
        /// 发送方UserID
        /// </summary>
        public int fromuserid { get; set; }

        /// <summary>
        /// 接收方UserID
        /// </summary>
        public int touserid { get; set; }

        /// <summary>
        /// 消息类型
        /// </summary>
        public string msgtype { get; set; } = string.Empty;

        /// <summary>
        /// 消息
        /// </summary>
        public string msg { get; set; } = string.Empty;
    }
}
