/*
 * Replies success to every request, with no signature check, so a page can test that the local
 * service answers.
 */
using System.Net;

namespace PrisaDex
{
    /// <summary>
    /// 页面检查本机文件服务是否可以访问
    /// </summary>
    public class CheckHandler : IZHandler
    {
        public CheckHandler() { }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            Utils.WriteResponse("success", response);
        }
    }
}
