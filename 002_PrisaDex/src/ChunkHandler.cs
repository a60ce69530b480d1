using System.Net;

namespace PrisaDex
{
    public class ChunkHandler : IZHandler
    {
        public ChunkHandler(object param) { }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response) { throw new System.NotImplementedException(); }
    }
}
