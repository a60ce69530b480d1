/*
 * Runs the HTTP listener: the constructor fetches the certificate file if needed, registers the
 * prefix and starts accepting asynchronously. Each accepted request gets CORS headers, OPTIONS
 * preflights are answered directly, and other requests go to the handler the router returns, or
 * get a 404 when there is none. Exceptions while accepting or handling are appended to log.dll.
 */
using melmeRex;
using System;
using System.IO;
using System.Net;
using static PrisaDex.Entity.Enum;

namespace PrisaDex
{
    public class WebServer
    {
        private IZRouter _router = null;
        private object _param = null;
        public WebServer(string ip, IZRouter iZRouter, object param, string cids, string certip)
        {
            _router = iZRouter;
            _param = param;
            HttpListener httpListener = new HttpListener();
            // The certificate step runs before Start, so a failed download throws out of the
            // constructor and the listener never starts.
            CreateSSLPfx(cids, certip);
            // HttpListener needs prefixes that end in "/", so one is added to the given address.
            httpListener.Prefixes.Add(ip + "/");
            httpListener.Start();
            httpListener.BeginGetContext(OnGetContext, httpListener);
        }

        private HttpListenerTimeoutManager manager;

        private void OnGetContext(IAsyncResult ar)
        {
            try
            {
                var listener = ar.AsyncState as HttpListener; //获取原始状态下传过来的数据。
                // Re-arming before EndGetContext lets the next request be accepted while this one
                // is still being processed.
                listener.BeginGetContext(OnGetContext, listener); //重新开始监控。
                var context = listener.EndGetContext(ar); //得到对应的请求上下文。
                var request = context.Request; //请求。
                var response = context.Response; //响应。
                response.Headers.Add("Access-Control-Allow-Origin", "*");
                response.Headers.Add("Access-Control-Allow-Credentials", "true");
                if (request.HttpMethod == "OPTIONS")
                {
                    //CORS 预检请求
                    context.Response.AppendHeader("Access-Control-Allow-Headers", "Authorization,Content-Type,Accept,Origin,User-Agent,DNT,Cache-Control,X-Mx-ReqToken,X-Requested-With");
                    context.Response.AppendHeader("Access-Control-Max-Age", "86400");
                    //OPTIONS 直接放行回复200，告诉前端服务器接受该跨域请求。不然就会出现跨域问题
                    Utils.WriteResponse("OK", response);
                    return;
                }
                //获取下文处理程序。
                IZHandler handler = _router.GetHandler(request.Url.AbsolutePath, _param);
                if (handler != null)
                {
                    handler.HandleRequest(request, response);
                }
                else
                {
                    response.StatusCode = 404;
                    response.Close();
                }
            }
            catch (Exception exp)
            {
                // The relative file name resolves against the process's working directory.
                File.AppendAllText("log.dll", exp.ToString() + "\r\n");
            }
        }

        private void CreateSSLPfx(string cids, string ip)
        {
            // Dots become hyphens for the file name: "a.b.c" gives Cert/a-b-c.pfx.
            ip = ip.Replace(".", "-");
            // 读取证书文件
            string pfxPath = Path.Combine(Constant.CertPath, ip + ".pfx");
            // An existing file is kept unless the age test deletes it, and a kept file ends the
            // method.
            if (File.Exists(pfxPath))
            {
                FileInfo fileInfo = new FileInfo(pfxPath);
                if ((fileInfo.CreationTime - DateTime.Now).TotalDays >= 36500)
                {
                    File.Delete(pfxPath);
                }
                else
                {
                    return;
                }
            }
            if (File.Exists(pfxPath))
            {
                return;
            }
            try
            {
                // Before the download, the whole Cert folder is removed and recreated, so only the
                // new file remains there; the download address is built from cids and the
                // hyphenated ip.
                Utils.DeleteFolder(Constant.CertPath);
                Directory.CreateDirectory(Constant.CertPath);
                using (WebClient wc = new WebClient())
                {
                    wc.DownloadFile(Constant.ContractAPI + "/api/cert/GetCertFile/" + cids + "/" + ip, pfxPath);
                }
            }
            catch (Exception exp)
            {
                // Any failure is replaced by a generic exception with a fixed message.
                throw new Exception("生成证书错误");
            }
        }
    }
}
