/*
 * Returns one slice of a stored message file as raw bytes once the request signature passes. The
 * file lies at path\first eight characters of filekey\filekey. It is served only if it sits under
 * the current image or file save directory; otherwise the response is an empty octet stream. Any
 * failure, such as a missing count or size or a filekey shorter than eight characters, is logged
 * and answered with an empty response.
 */
using PrisaDex.Entity;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace PrisaDex
{
    /// <summary>
    /// 按块读取保存的文件：正文为MessageInfo（filekey、path），参数count为第几块（从1开始），size为块大小
    /// </summary>
    public class ChunkHandler : IZHandler
    {
        public ChunkHandler(object param)
        {
        }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            try
            {
                var error = Utils.CheckSign(reqeust);
                if (!string.IsNullOrEmpty(error))
                {
                    Utils.WriteResponse(error, response);
                    return;
                }
                MessageInfo messageInfo;
                using (var reader = new StreamReader(reqeust.InputStream, Encoding.UTF8))
                {
                    messageInfo = JsonConvert.DeserializeObject<MessageInfo>(reader.ReadToEnd());
                }
                int count = int.Parse(reqeust.QueryString["count"]);
                int chunksize = int.Parse(reqeust.QueryString["size"]);
                byte[] payload = new byte[0];
                string filepath = Path.Combine(messageInfo.path, messageInfo.filekey.Substring(0, 8), messageInfo.filekey);
                //保存目录可能已被修改，每次请求都重新读取
                PathInfo pathInfo = MessageManage.GetSavePath(out _);
                bool stored = MessageManage.IsUnder(pathInfo.ImgPath, filepath) || MessageManage.IsUnder(pathInfo.FilePath, filepath);
                if (stored && File.Exists(filepath))
                {
                    // The whole file is read, then 10 leading bytes plus all earlier chunks are
                    // skipped. For example, count 2 with size 1024 skips 1034 bytes and takes up
                    // to 1024. A chunk that starts past the end yields zero bytes.
                    payload = File.ReadAllBytes(filepath).Skip(chunksize * (count - 1) + 10).Take(chunksize).ToArray();
                }
                response.ContentType = "application/octet-stream";
                response.ContentLength64 = payload.Length;
                response.OutputStream.Write(payload, 0, payload.Length);
                response.Close();
            }
            catch (Exception exp)
            {
                LogUtils.SaveErrorLog(exp.ToString());
                Utils.WriteResponse(string.Empty, response);
            }
        }
    }
}
