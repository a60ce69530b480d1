using System.Net;

namespace PrisaDex
{
    public class BusinessHandler : IZHandler
    {
        public BusinessHandler() { }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response) { throw new System.NotImplementedException(); }
    }
}
