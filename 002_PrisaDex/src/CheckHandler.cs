using System.Net;

namespace PrisaDex
{
    public class CheckHandler : IZHandler
    {
        public CheckHandler() { }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response) { throw new System.NotImplementedException(); }
    }
}
