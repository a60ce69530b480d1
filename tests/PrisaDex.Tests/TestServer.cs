/*
 * Starts one file server that all PrisaDex tests share; it is created on first use of Instance.
 * The constructor writes the server address to the address file and the bind key to Bind.dll, then
 * gets the certificate IP and password from Utils.GetIpAddress. It generates a self-signed
 * certificate, saves it as a pfx named after that password with dots turned to dashes, and starts
 * WebServer. SignedUrl and Post let tests call the server with a valid timestamp signature.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PrisaDex.Entity;

namespace PrisaDex.Tests
{
    /// <summary>
    /// 按JsManage.InitHttp的方式启动文件服务：地址来自配置文件，证书为测试自己生成的pfx，绑定key写入Bind.dll
    /// </summary>
    public sealed class TestServer
    {
        /// <summary>
        /// Written to Bind.dll and also hashed by SignedUrl, so the server and the tests use the
        /// same key.
        /// </summary>
        public const string BindKey = "test-bind-key";

        public static readonly TestServer Instance = new TestServer();

        public readonly string Url;
        public readonly HttpClient Client = new HttpClient();

        private TestServer()
        {
            Url = "http://127.0.0.1:" + FakeWebApi.FreePort();
            Utils.MakeFile(Constant.IpAddressFile, Url);
            Utils.MakeFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll"), BindKey);
            // Called after the address file is written; its outputs name the certificate subject,
            // the pfx file and the server binding.
            string localip = Utils.GetIpAddress(out string certip, out string certPwd);
            using (RSA rsa = RSA.Create(2048))
            {
                var request = new CertificateRequest("CN=" + localip, rsa, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
                var cert = request.CreateSelfSigned(DateTimeOffset.Now.AddDays(-1), DateTimeOffset.Now.AddYears(1));
                Directory.CreateDirectory(Constant.CertPath);
                // The pfx password "cids" is the same one passed to WebServer below.
                File.WriteAllBytes(Path.Combine(Constant.CertPath, certPwd.Replace(".", "-") + ".pfx"), cert.Export(X509ContentType.Pfx, "cids"));
            }
            new WebServer(certip, new Router(), MessageManage.GetSavePath(out _), "cids", certPwd);
        }

        /// <summary>
        /// 带正确签名的地址
        /// </summary>
        public string SignedUrl(string path, string query = "")
        {
            // Timestamp text with 13 digits; the sign is the lowercase hex MD5 of that text
            // followed by BindKey. Extra query text is appended directly, so it must begin with
            // "&".
            string t = Utils.GetTimeStamp(DateTime.Now, 13).ToString();
            string sign;
            using (var md5 = MD5.Create())
            {
                sign = Convert.ToHexString(md5.ComputeHash(Encoding.UTF8.GetBytes(t + BindKey))).ToLower();
            }
            return Url + path + "?t=" + t + "&sign=" + sign + query;
        }

        /// <summary>
        /// 以JSON正文发送请求，返回应答文本
        /// </summary>
        public string Post(string url, string json)
        {
            // Blocks on Result, so callers get the reply body as text whatever the status code.
            var reply = Client.PostAsync(url, new StringContent(json, Encoding.UTF8, "application/json")).Result;
            return reply.Content.ReadAsStringAsync().Result;
        }
    }
}
