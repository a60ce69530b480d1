namespace norvonix
{
    /* 消息格式规范
     * 
    {
        "issysmsg": false,

        "fromdevice": 10,

        "todevice": 20,

        "fromuserid": 111,

        "touserid" : 111,
    
        "msgtype" : "msgtype",

        "msg" : " im msg "
    }
     */


    /// <summary>
    /// 客户云消息类
    /// </summary>
    public class Kehu51SocketMsgInfo
    {
        /// <summary>
        /// 是否是系统消息
        /// </summary>
        public bool issysmsg { get; set; }

        /// <summary>
        /// 消息来源设备
        /// </summary>
        public int fromdevice { get; set; }

        /// <summary>
        /// 发送到设备
        /// </summary>
        public int todevice { get; set; }

        /// <summary>
        /// 消息的来源用户ID
        /// </summary>
        public int fromuserid { get; set; }

        /// <summary>
        /// 发送到用户ID
        /// </summary>
        public int touserid { get; set; }


        /// <summary>
        /// 消息类型： socket_desc[识别消息类型，自定义规范成员间所有的消息业务类型],通话相关
        /// </summary>
        public string msgtype { get; set; } = string.Empty;


        /// <summary>
        /// 消息体
        /// </summary>
        public string msg { get; set; } = string.Empty;



    }


    /// <summary>
    /// 消息来源设备
    /// </summary>
    public enum Kehu51SocketDevice
    {
        /// <summary>
        /// These numbers go out as plain ints in fromdevice and todevice; a raw socket keeps 0
        /// until it identifies itself.
        /// </summary>
        None = 0,

        GateWay = 10,

        PcClient = 20,

        PcWeb = 30,

        Android = 40,

        Iphone = 50,

        Sip = 101,

        Bluetooth = 102,

        Update = 103,

        PrivateServer = 104,

        RecordVoice =105
    }

    public enum Kehu51SocketType
    {
        None,
        WebSocket,
        Socket,
    }

    /// <summary>
    /// Travels as its decimal number in the string field msgtype, e.g. MyIdentityInfo as "2".
    /// </summary>
    public enum MsgType
    {
        None = 0,
        /// <summary>
        /// Sent by the gateway to each new raw socket; the client answers with MyIdentityInfo, and
        /// the gateway confirms with GatewayConnSuccess.
        /// </summary>
        WhoAreYou = 1,
        MyIdentityInfo = 2,
        GatewayConnSuccess = 3

    }
}
