/*
 * Shared helpers used across the client: writing HttpListener replies, checking request signatures
 * against the bind key, small file and folder operations, MD5 and timestamps, listing drives and
 * folders, finding the local service address, and asking the web API whether local disk storage is
 * on. The bind key file and the address file are read from disk on each call; only the local-disk
 * answer is cached, in Constant.IsLocal.
 */
using PrisaDex.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;

namespace PrisaDex
{
    /// <summary>
    /// 公用方法：应答、签名、文件与目录、本机信息
    /// </summary>
    public class Utils
    {
        /// <summary>
        /// 输出文本应答并结束请求
        /// </summary>
        public static void WriteResponse(string content, HttpListenerResponse response)
        {
            // A null content is sent as an empty body instead of throwing.
            byte[] bytes = Encoding.UTF8.GetBytes(content ?? string.Empty);
            response.ContentType = "text/plain;charset=utf-8";
            // The length is set before writing, since HttpListener fixes the headers once the body
            // starts.
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.Close();
        }

        /// <summary>
        /// 输出文件内容并结束请求
        /// </summary>
        public static void WriteFile(string path, HttpListenerResponse response)
        {
            response.ContentType = "application/octet-stream";
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                // The file length is the body length, so the whole file is streamed including any
                // 10-byte prefix it holds.
                response.ContentLength64 = fs.Length;
                fs.CopyTo(response.OutputStream);
            }
            response.Close();
        }

        /// <summary>
        /// 校验签名：请求参数t为时间戳，sign为 md5(t + 绑定key) 的小写十六进制。通过返回空字符串，否则返回错误信息
        /// </summary>
        public static string CheckSign(HttpListenerRequest request)
        {
            string t = request.QueryString["t"];
            string sign = request.QueryString["sign"];
            // The bind key is the shared secret; with no bind file every request fails the check.
            string key = GetBindID();
            if (string.IsNullOrEmpty(t) || string.IsNullOrEmpty(sign) || string.IsNullOrEmpty(key))
            {
                return "签名错误";
            }
            // The sign is compared without regard to case, so an upper-case hex digest also
            // passes.
            if (!string.Equals(GetMD5(t + key), sign, StringComparison.OrdinalIgnoreCase))
            {
                return "签名错误";
            }
            return string.Empty;
        }

        /// <summary>
        /// 删除目录及其下所有内容
        /// </summary>
        public static void DeleteFolder(string path)
        {
            if (!string.IsNullOrEmpty(path) && Directory.Exists(path))
            {
                // Recursive delete: the folder and everything under it are removed.
                Directory.Delete(path, true);
            }
        }

        /// <summary>
        /// 删除文件
        /// </summary>
        public static void DeleteFile(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// 创建目录
        /// </summary>
        public static void CreateFolder(string path)
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 目录是否为空，不存在也算空
        /// </summary>
        public static bool IsEmptyFolder(string path)
        {
            // A null or empty path counts as empty, as does a missing folder; any file or
            // subfolder makes it non-empty.
            return string.IsNullOrEmpty(path) || !Directory.Exists(path) || !Directory.EnumerateFileSystemEntries(path).Any();
        }

        /// <summary>
        /// 目录下（含子目录）是否存在文件
        /// </summary>
        public static bool ExistFile(string path)
        {
            // Searches all subfolders, so a folder holding only empty subfolders returns false.
            return !string.IsNullOrEmpty(path) && Directory.Exists(path) && Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories).Any();
        }

        /// <summary>
        /// 两个路径是否相同，忽略大小写和末尾的分隔符
        /// </summary>
        public static bool IsEquals(string path1, string path2)
        {
            // "C:\Data\" and "c:\data" compare equal; relative paths are resolved against the
            // current directory first.
            return string.Equals(NormalPath(path1), NormalPath(path2), StringComparison.OrdinalIgnoreCase);
        }

        private static string NormalPath(string path)
        {
            // Both separator kinds are trimmed; null or empty becomes an empty string, so two
            // empty paths compare equal.
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFullPath(path).TrimEnd('\\', '/');
        }

        /// <summary>
        /// 读取文本文件，不存在返回空字符串
        /// </summary>
        public static string ReadTxtContent(string path)
        {
            return File.Exists(path) ? File.ReadAllText(path, Encoding.UTF8) : string.Empty;
        }

        /// <summary>
        /// 写入文本文件，目录不存在时创建
        /// </summary>
        public static void MakeFile(string fileName, string fileContent)
        {
            string dir = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(dir))
            {
                CreateFolder(dir);
            }
            // GetDirectoryName is empty for a bare file name, in which case no folder is created
            // and the file is written relative to the current directory.
            File.WriteAllText(fileName, fileContent, Encoding.UTF8);
        }

        /// <summary>
        /// 文件的md5，小写十六进制；文件不存在返回空字符串
        /// </summary>
        public static string GetMD5File(string file)
        {
            if (!File.Exists(file))
            {
                return string.Empty;
            }
            using (var fs = File.OpenRead(file))
            using (var md5 = MD5.Create())
            {
                // Hashes the file bytes; the result is 32 lower-case hex characters without
                // dashes.
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "").ToLower();
            }
        }

        private static string GetMD5(string text)
        {
            using (var md5 = MD5.Create())
            {
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(text))).Replace("-", "").ToLower();
            }
        }

        /// <summary>
        /// 时间戳，length为13时是毫秒，否则是秒
        /// </summary>
        public static long GetTimeStamp(DateTime time, int length)
        {
            // Converting to UTC first makes local and UTC inputs give the same value.
            TimeSpan span = time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            // Any length other than 13 gives seconds.
            return length == 13 ? (long)span.TotalMilliseconds : (long)span.TotalSeconds;
        }

        /// <summary>
        /// 本地保存的绑定key（Bind.dll）
        /// </summary>
        public static string GetBindID()
        {
            // Trimmed so a trailing newline in the file does not become part of the key.
            return ReadTxtContent(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll")).Trim();
        }

        /// <summary>
        /// 获取磁盘或目录下的文件夹列表：path为空时列出本机磁盘
        /// </summary>
        public static List<FolderInfo> GetDiskInfo(string path)
        {
            // With no path only fixed drives that are ready are listed; inside a folder hidden
            // subfolders are skipped.
            IEnumerable<DirectoryInfo> dirs = string.IsNullOrEmpty(path)
                ? DriveInfo.GetDrives().Where(x => x.IsReady && x.DriveType == DriveType.Fixed).Select(x => x.RootDirectory)
                : new DirectoryInfo(path).GetDirectories().Where(x => !x.Attributes.HasFlag(FileAttributes.Hidden));
            return dirs.Select(x => new FolderInfo
            {
                name = string.IsNullOrEmpty(path) ? x.FullName : x.Name,
                fullname = x.FullName,
                islast = !HasSubFolder(x)
            }).ToList();
        }

        private static bool HasSubFolder(DirectoryInfo dir)
        {
            try
            {
                // islast is true when there are no subfolders, and also when the folder cannot be
                // read.
                return dir.EnumerateDirectories().Any();
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// 本机文件服务地址。配置文件（Constant.IpAddressFile）保存监听地址，如 https://192.168.1.2:8443；
        /// 没有时取本机第一个IPv4地址和默认端口并保存。certip为监听地址，certPwd为证书对应的ip
        /// </summary>
        public static string GetIpAddress(out string certip, out string certPwd)
        {
            // The saved address is reused on every later call; nothing checks that it still
            // matches the machine.
            certip = ReadTxtContent(Constant.IpAddressFile).Trim();
            if (string.IsNullOrEmpty(certip))
            {
                string localip = "127.0.0.1";
                // First IPv4 address of the host; if there is none the loopback address is used.
                IPAddress address = Dns.GetHostEntry(Dns.GetHostName()).AddressList.FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                if (address != null)
                {
                    localip = address.ToString();
                }
                certip = "https://" + localip + ":8443";
                MakeFile(Constant.IpAddressFile, certip);
            }
            // certPwd and the return value are the same host taken from the address.
            certPwd = new Uri(certip).Host;
            return certPwd;
        }

        /// <summary>
        /// 当前服务端是否使用本机磁盘存储（网页端设置，取到后缓存在Constant.IsLocal）
        /// </summary>
        public static bool IsLocalDisk(UsersInfo usersInfo)
        {
            // The answer is cached only on success; after a failed request this returns false and
            // asks again on the next call.
            if (Constant.IsLocal == null)
            {
                string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/IsLocalDisk.aspx?uids=" + usersInfo.UserIDSec;
                ResponseUrlInfo resInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, "key=" + GetBindID(), Encoding.UTF8));
                if (!resInfo.st)
                {
                    LogUtils.SaveErrorLog(resInfo.errormsg);
                    return false;
                }
                Constant.IsLocal = Convert.ToString(resInfo.data);
            }
            // The server's data is kept as text and only "1" counts as local.
            return Constant.IsLocal == "1";
        }

        /// <summary>
        /// 去掉sql中的危险字符
        /// </summary>
        public static string DelSQLStr(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return string.Empty;
            }
            // Patterns are removed in this order, so removing one can join characters into a later
            // one: "-;-" loses ";" and then the resulting "--", leaving "".
            foreach (string item in new[] { "'", ";", "--", "/*", "*/" })
            {
                str = str.Replace(item, string.Empty);
            }
            return str;
        }

        /// <summary>
        /// 组织返回结果，errormsg为空时成功
        /// </summary>
        public static ResponseUrlInfo GetResponseUrl(string errormsg, object data)
        {
            return new ResponseUrlInfo
            {
                st = string.IsNullOrEmpty(errormsg),
                errormsg = errormsg,
                data = data
            };
        }
    }
}
