using System.Net;

namespace PrisaDex
{
    public class FileSaveNodeHandler : IZHandler
    {
        public FileSaveNodeHandler() { }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response) { throw new System.NotImplementedException(); }
    }
}
