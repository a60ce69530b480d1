/*
 * IZRouter maps a URL and parameter to an IZHandler, which answers an HttpListener request.
 */
using System.Net;

namespace PrisaDex
{
    public interface IZHandler
    {
        void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response);
    }

    public interface IZRouter
    {
        IZHandler GetHandler(string url, object param);
    }
}
