/*
 * Numeric system message codes, carried as text in msgtype.
 */
namespace melmeRex
{
    /// <summary>
    /// 消息类型
    /// </summary>
    public enum MsgType
    {
        None = 0,
        WhoAreYou = 1,
        MyIdentityInfo = 2,
        GatewayConnSuccess =3            ///网关已经连接上
    }
}
