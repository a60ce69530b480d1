/*
 * Reads a JSON ParamInfo from the first command-line argument and runs up to two independent jobs.
 * When IsRunCert is set, a PFX named after certip is placed in the machine's Personal and Root
 * stores if Root lacks it or holds an expired copy, and is then bound to ip through netsh http
 * sslcert. When IsAddMySql is set, MySQL is downloaded and hash-checked if absent, initialised
 * when its data folder is empty, and installed and started as a service. The certificate job runs
 * first, so an exception there skips the MySQL job and is logged by Main.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace SybeTec
{
    class Program
    {

        /// <summary>
        /// Expects exactly one argument holding the JSON for ParamInfo; a missing argument throws
        /// and is logged by the catch below.
        /// </summary>
        static void Main(string[] args)
        {
            try
            {
                // Properties missing from the JSON keep their defaults: empty strings and false. A
                // JSON null makes paramObj null, and the next line then throws.
                var paramObj = JsonConvert.DeserializeObject<ParamInfo>(args[0]);
                if (paramObj.IsRunCert)
                {
                    X509Certificate(paramObj.ip, paramObj.certip, paramObj.certPwd);
                }
                if (paramObj.IsAddMySql)
                {
                    Install();
                }
            }
            catch (Exception ex)
            {
                // The raw argument is logged with any certPwd value masked, so {"certPwd":"abc"}
                // is written as {"certPwd":"******"}.
                LogUtils.SaveErrorLog(Regex.Replace(args.Length > 0 ? args[0] : string.Empty, "(\"certPwd\"\\s*:\\s*\")[^\"]*", "$1******", RegexOptions.IgnoreCase));
                LogUtils.SaveErrorLog(ex.ToString());
            }
        }

        /// <summary>
        /// 安装证书
        /// </summary>
        private static void X509Certificate(string ip, string certip, string certPwd)
        {

            string certPath = Path.Combine(Constant.CertPath, certip.Replace(".", "-") + ".pfx");

            //检查本机是否包含证书
            X509Store store = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
            store.Open(OpenFlags.MaxAllowed);

            X509Certificate2 X509CertificateObj = new X509Certificate2(certPath, certPwd);

            // With validOnly set to false, any stored copy with this serial counts as a match,
            // even an untrusted or expired one.
            X509Certificate2Collection collection = store.Certificates.Find(X509FindType.FindBySerialNumber, X509CertificateObj.SerialNumber, false);

            // The install is skipped only when a Root copy exists and the first match has not
            // expired. Otherwise both stores and the binding are refreshed.
            if (collection.Count <= 0 || collection[0].NotAfter < DateTime.Now)
            {

                //加载证书并存放到个人证书存储
                X509Certificate2 pfxobject = new X509Certificate2(certPath, certPwd, X509KeyStorageFlags.MachineKeySet | X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                // The second load uses MachineKeySet and PersistKeySet, so the private key stays
                // in the machine key store after this process exits.
                X509Store localCertificateStore = new X509Store(StoreName.My, StoreLocation.LocalMachine);

                localCertificateStore.Open(OpenFlags.ReadWrite);
                // Removing before adding replaces an existing entry. Removing a certificate that
                // is not in the store does nothing.
                localCertificateStore.Remove(pfxobject);
                localCertificateStore.Add(pfxobject);
                localCertificateStore.Close();

                //将证书存放到受信任的根证书颁发机构
                X509Store localCertificateStore1 = new X509Store(StoreName.Root, StoreLocation.LocalMachine);
                localCertificateStore1.Open(OpenFlags.ReadWrite);
                localCertificateStore1.Remove(pfxobject);
                localCertificateStore1.Add(pfxobject);
                localCertificateStore1.Close();

                // ip goes unquoted into the netsh arguments, so a value with whitespace or quotes
                // is logged and rejected. By this point the stores have already been updated.
                if (ip != null && ip.IndexOfAny(new[] { ' ', '\t', '\r', '\n', '"' }) >= 0)
                {
                    LogUtils.SaveErrorLog("Invalid ipport: " + ip);
                    return;
                }

                ProcessStartInfo processStartInfo = new ProcessStartInfo();
                processStartInfo.CreateNoWindow = true;
                processStartInfo.UseShellExecute = false;
                processStartInfo.FileName = "netsh";

                // Deleting any earlier binding for the same ip:port lets the add succeed. When no
                // binding exists, the delete fails and its exit code is ignored.
                processStartInfo.Arguments = $"http delete sslcert ipport={ip}";
                Process.Start(processStartInfo).WaitForExit();
                // Triple braces emit literal braces around a new GUID, giving appid={…}. certhash
                // is the PFX thumbprint.
                processStartInfo.Arguments = $"http add sslcert ipport={ip} certhash={pfxobject.Thumbprint} appid={{{Guid.NewGuid().ToString()}}}";
                Process.Start(processStartInfo).WaitForExit();

            }
        }

        /// <summary>
        /// 安装Mysql
        /// </summary>
        private static void Install()
        {
            // start.txt acts as a lock; if it exists another install is taken to be running and
            // this call exits. Only the run that took the lock releases it in finally.
            if (!Utils.MySql.InstallStart()) return;
            try
            {
                // Download, hash check and extraction happen only when the mysql folder is
                // missing. An existing folder is reused as it is.
                if (!Directory.Exists(Constant.MySqlInstallPath))
                {
                    string installFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql.zip");
                    using (WebClient wc = new WebClient())
                    {
                        wc.DownloadFile(Constant.MySqlDownLoadUrl, installFile);
                    }

                    // On a mismatch the archive is deleted and nothing is installed. The finally
                    // block still releases the lock.
                    if (Utils.GetMD5File(installFile) != Constant.MySqlMD5)
                    {
                        File.Delete(installFile);
                        return;
                    }

                    // Extraction targets the base directory, so the archive needs a top-level
                    // mysql folder for MySqlInstallPath to resolve.
                    ZipFile.ExtractToDirectory(installFile, AppDomain.CurrentDomain.BaseDirectory);
                    File.Delete(installFile);
                }
                var dirInfo = new DirectoryInfo(Path.Combine(Constant.MySqlInstallPath, "data"));
                // An empty data folder means the server is not yet initialised. A missing data
                // folder makes GetFiles throw, and that is logged.
                if (dirInfo.GetFiles().Length == 0)
                {
                    InstallMySql();
                }
            }
            catch (Exception e)
            {
                LogUtils.SaveErrorLog(e.ToString());
            }
            finally
            {
                // Runs on every path after the lock was taken, including the hash-mismatch return.
                Utils.MySql.InstallOver();
            }
        }

        private static void InstallMySql()
        {
            using (Process pro = Process.Start(new ProcessStartInfo
            {
                UseShellExecute = false, //是否指定操作系统外壳进程启动程序
                RedirectStandardInput = true, //重定向输入
                RedirectStandardOutput = true,//重定向标准输出
                RedirectStandardError = true,//重定向错误输出
                CreateNoWindow = true, //不显示程序窗口
                FileName = "cmd.exe"
            }))
            {
                // BaseDirectory ends with a separator, so appending mysql\bin forms the path. The
                // final exit closes cmd's output streams.
                pro.StandardInput.WriteLine($"cd {AppDomain.CurrentDomain.BaseDirectory}mysql\\bin");
                pro.StandardInput.WriteLine(".\\mysqld --initialize --console");
                pro.StandardInput.WriteLine("exit");
                string readLine;
                // Standard output is read to its end first; standard error is read only after cmd
                // exits.
                while ((readLine = pro.StandardOutput.ReadLine()) != null)
                {
                    LogUtils.SaveErrorLog(readLine);
                }
                while ((readLine = pro.StandardError.ReadLine()) != null)
                {
                    // The generated root password is looked for on standard error after this
                    // marker.
                    var paramStr = "A temporary password is generated for root@localhost:";
                    int index = readLine.IndexOf(paramStr);
                    if (index > -1)
                    {
                        // For a line ending "root@localhost: Ab3#x", the text after the marker is
                        // trimmed and "Ab3#x" is saved to pwd.txt.
                        var pwd = readLine.Substring(index + paramStr.Length).Trim();
                        Utils.MySql.SavePassWord(pwd);
                        // The log keeps the marker text but replaces the password with asterisks.
                        LogUtils.SaveErrorLog(readLine.Substring(0, index + paramStr.Length) + " ******");
                        // Error lines after the password line are not logged.
                        break;
                    }
                    LogUtils.SaveErrorLog(readLine);
                }
                pro.WaitForExit();
            }
            // The service is installed and started only after initialisation has returned.
            Start();
        }

        /// <summary>
        /// 启动mysql
        /// </summary>
        static void Start()
        {
            /*打开cmd进程*/
            var start = new ProcessStartInfo();
            start.UseShellExecute = false;
            start.CreateNoWindow = true;
            start.FileName = "cmd.exe";
            start.Verb = "runas";

            // Substring(0, 2) is the drive, for example D:. cmd switches to that drive, changes
            // into mysql\bin, registers mysqld as a service, then starts the service named mysql.
            start.Arguments = $@"/c {AppDomain.CurrentDomain.BaseDirectory.Substring(0, 2)} & cd {Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql", "bin")} & mysqld --install & net start mysql";

            // Waiting here means Install's finally block runs only after the start command has
            // finished.
            Process.Start(start).WaitForExit();
        }
    }
}
