/*
 * Maps a request path to a handler by its ending and creates a new handler for each request. The
 * checks run in order and the first matching suffix wins; a path with none of these endings yields
 * null, which WebServer answers with a 404 status.
 */
using PrisaDex.Entity;

namespace PrisaDex
{
    public class Router : IZRouter
    {
        public PathInfo pathInfo = new PathInfo();
        /// <summary>
        /// 获取对应的请求的处理程序
        /// </summary>
        /// <param name="url">访问的地址</param>
        /// <param name="param">其他额外的参数，自己验证用</param>
        /// <returns></returns>
        public IZHandler GetHandler(string url, object param)
        {
            // Only Handler and ChunkHandler receive the extra parameter from WebServer.
            if (url.EndsWith("/webserver"))
            {
                return new Handler(param);
            }
            else if (url.EndsWith("/chunk"))
            {
                return new ChunkHandler(param);
            }
            else if (url.EndsWith("/check"))
            {
                return new CheckHandler();
            }
            else if (url.EndsWith("/history"))
            {
                return new HistoryHandler();
            }
            else if (url.EndsWith("/filesavenode"))
            {
                return new FileSaveNodeHandler();
            }
            else if (url.EndsWith("/business"))
            {
                return new BusinessHandler();
            }
            return null;
        }
    }
}
