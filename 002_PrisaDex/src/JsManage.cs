/*
 * Bridges the hosting window's web page to the local client: it logs in from a saved token, binds
 * the machine to a server entry and hands the page the user's identifiers. InitNew loads storage
 * paths, runs the page's Init script, then starts a local HTTPS server once per process and
 * reports its IP. The certificate and MySQL check may launch an external setup tool and then
 * prepare the databases. A background loop polls the server for files to delete. The WebRtc
 * methods serve file sizes, chunks and uploads from the image and file folders held in the
 * window's pathInfo.
 */
using PrisaDex.Common;
using PrisaDex.Entity;
using static PrisaDex.Entity.Enum;
using PrisaDex.Helper;
using PrisaDex.Manage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace PrisaDex
{
    /// <summary>
    /// ComVisible with an AutoDual class interface exposes the public methods to COM callers such
    /// as a script host, so page-side calls land on these members with string and byte-array
    /// arguments.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class JsManage
    {
        /// <summary>
        /// The owning window, used for UI calls, its WebView2, its Title and its pathInfo, which
        /// GetSavePath must fill before the WebRtc file methods or InitHttp use it.
        /// </summary>
        private Start windowObj;
        /// <summary>
        /// True means the delete loop is not running; StartDeleteFile clears it to start the loop
        /// and Close sets it to make the loop exit.
        /// </summary>
        private bool isStop=true;
        /// <summary>
        /// Chunks of an upload in progress, keyed by pcid, grown by WebRtcSaveChunk and taken out
        /// by WebRtcUploadMerge.
        /// </summary>
        private Dictionary<string, byte[]> dic = new Dictionary<string, byte[]>();

        public JsManage(Start windowInput)
        {
            this.windowObj = windowInput;
        }


        #region 登录初始化

        /// <summary>
        /// 检查登录
        /// </summary>
        public void CheckLogin()
        {
            // The saved login token is a text file in the application base directory; Logout
            // deletes the same file.
            string path=Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrisaDexClient.dll");
            //判断文件是否存在
            if (File.Exists(path))
            {
                // On every path that returns normally, the token file is deleted below, so a token
                // is used for at most one automatic login.
                string token = File.ReadAllText(path);
                bool isHasLogin = false;
                if (!string.IsNullOrEmpty(token))
                {
                    string url = Constant.CenterAPI + "/API/QRCode/ServerLogin/Login.aspx?token=" + token+ "&t="+ Utils.GetTimeStamp(DateTime.Now, 13);
                    string response= HttpUtils.Get(url);
                    ResponseUrlInfo resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(response);
                    // st reports success; data comes back as an untyped object, so it is
                    // serialized and parsed again to get a UsersInfo.
                    if (resUrlInfo.st)
                    {
                        UsersInfo infoData = (UsersInfo)JsonConvert.DeserializeObject<UsersInfo>(JsonConvert.SerializeObject(resUrlInfo.data));

                        // With no bind key stored yet, the machine binds automatically only when
                        // the account has exactly one client entry and it is not already bound;
                        // otherwise no login happens and the user must choose.
                        if (string.IsNullOrEmpty(GetBindID()))
                        {
                            if (infoData.ClientList.Count != 0 && infoData.ClientList.Count == 1 && !infoData.ClientList[0].isbind)
                            {
                                Utils.DeleteFile(path);
                                isHasLogin = true;
                                Bind(infoData.ClientList[0].key, JsonConvert.SerializeObject(infoData));
                            } 
                        }
                        else
                        {
                            // A bind key already exists, so SaveUserInfo checks it against the
                            // account's client list instead of binding again.
                            Utils.DeleteFile(path);
                            isHasLogin = true;
                            SaveUserInfo(JsonConvert.SerializeObject(infoData));
                        }
                    }
                }
                //保存失败则删除文件
                if (!isHasLogin)
                {
                    // Reached when the server rejected the token, the token was empty, or
                    // auto-binding did not apply.
                    Utils.DeleteFile(path);
                }
            }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void InitNew()
        {
            bool isnew;
            // Sets windowObj.pathInfo, which InitHttp passes to the web server and the WebRtc
            // methods read, so this must run first.
            GetSavePath(out isnew);
            // Invoke runs the lambda on the UI thread but returns as soon as the lambda returns
            // its Task, so the script may still be running when InitHttp starts.
            this.windowObj.Dispatcher.Invoke(new Func<Task>(async () =>
            {
                // The user identifiers are placed in single-quoted JavaScript strings, and the
                // page's Init function is called only after all four globals are set.
                string script = $@"
                companyID = '{ Constant.UserInfoData.CompanyID }';
                clientUserIdSec = '{ Constant.UserInfoData.ClientUserIDSec }';
                companyIdSec = '{ Constant.UserInfoData.CompanyIDSec }';
                serverIdSec = '{ Constant.UserInfoData.ServerIDSec }';
                Init();
                ";
                await windowObj.webView.CoreWebView2.ExecuteScriptAsync(script);
            }));
            InitHttp(Constant.UserInfoData);
            MessageManage.StartDownLoadCallRecord(Constant.UserInfoData);
        }

        private static CancellationTokenSource cancelTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Static, so the local web server and certificate check run once per process; it is set
        /// only after CallServerTool returns, so a thrown exception lets a later call retry.
        /// </summary>
        private static bool ipInit = false;

        /// <summary>
        /// 初始化http
        /// </summary>
        /// <param name="usersInfo"></param>
        private void InitHttp(UsersInfo usersInfo)
        {
            if (ipInit)
                return;
            try
            {
                // Returns the local IP to report, and through out parameters the HTTPS address and
                // password for the server certificate.
                string localip = Utils.GetIpAddress(out string certip, out string certPwd);
                WebServer server = new WebServer(certip, new Router(), this.windowObj.pathInfo, Constant.UserInfoData.CompanyIDSec, certPwd);

                // The scheme is removed from the certificate address; the password becomes
                // CallServerTool's second parameter, used in the certificate file name, and
                // CompanyIDSec becomes its third, used as the .pfx password.
                CallServerTool(certip.Replace("https://", ""), certPwd, Constant.UserInfoData.CompanyIDSec);
                ipInit = true;

                string key = GetBindID();
                // Reports this machine's IP under the bind key so the server can reach the local
                // web server; a failure is only logged.
                string url = string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/SaveWebServerIpAddress.aspx?uids=" + Constant.UserInfoData.UserIDSec;
                string postData = "key=" + key + "&ip=" + localip;
                var resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8));
                if (!resUrlInfo.st)
                {
                    LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                }
            }
            catch (Exception ex)
            {
                // Any failure in setup, including the certificate load, is written to log.txt in
                // the current working directory and is not rethrown.
                File.WriteAllText("log.txt",ex.ToString());
            }
        }

        /// <summary>
        /// 检查证书是否存在
        /// </summary>
        private void CallServerTool(string ip,string certip,string certPwd)
        {
            bool IsRunCert = false;
            string certPath = Path.Combine(Constant.CertPath, certip.Replace(".", "-") + ".pfx");
            // Looks in the local machine's trusted root store; MaxAllowed opens it with the most
            // access the process has.
            X509Store store=new System.Security.Cryptography.X509Certificates.X509Store(StoreName.Root,StoreLocation.LocalMachine);
            store.Open(OpenFlags.MaxAllowed);
            X509Certificate2 certificate = new X509Certificate2(certPath,certPwd);
            X509Certificate2Collection certificates = store.Certificates.Find(X509FindType.FindBySerialNumber, certificate.SerialNumber,false);
            // The certificate needs installing if no root certificate shares its serial number or
            // the first match has expired.
            if (certificates.Count == 0 || certificates[0].NotAfter < DateTime.Now)
            {
                IsRunCert = true;
            }

            bool IsAddMySql = false;
            // MySQL is checked only for local-disk setups; a missing or empty data directory
            // counts as not installed.
            if (Utils.IsLocalDisk(Constant.UserInfoData))
            {
                //检查是否安装mysql
                if (!Directory.Exists(Path.Combine(Constant.MySqlInstallPath, "data")))
                {
                    IsAddMySql = true;
                }
                else
                {
                    DirectoryInfo direction = new DirectoryInfo(Path.Combine(Constant.MySqlInstallPath, "data"));
                    if (direction == null || direction.GetFiles().Length == 0)
                    {
                        IsAddMySql = true;
                    }
                }
            }

            // The tool gets a JSON object serialized a second time, so the command-line argument
            // is a quoted, escaped JSON string.
            if (IsRunCert || IsAddMySql)
            {
                ParamInfo param = new ParamInfo()
                {
                    IsRunCert = IsRunCert,
                    IsAddMySql = IsAddMySql,
                    ip = ip.Replace("https://", ""),
                    certip = certip,
                    certPwd = certPwd
                };
                System.Diagnostics.Process.Start(Constant.SERVER_TOOL, JsonConvert.SerializeObject(JsonConvert.SerializeObject(param)));
            }

            // Always called; it waits for the tool's marker files only when MySQL is being
            // installed, otherwise it checks the existing databases at once.
            this.AfterInstall(IsAddMySql);
        }


        /// <summary>
        /// 退出登录
        /// </summary>
        public void Logout()
        {
            // Removing the token file keeps CheckLogin from logging in again on the next start.
            Utils.DeleteFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrisaDexClient.dll"));
            this.windowObj.Close();
        }

        public void OpenSetting()
        {
            SettingWindow setting = new SettingWindow();
            setting.Owner = this.windowObj;
            setting.Show();
        }


        /// <summary>
        /// 保存登录信息
        /// </summary>
        /// <param name="user"></param>
        public string SaveUserInfo(string user)
        {
            // Returns an empty string on success or a message for the page; any non-empty message
            // also removes the bind file, so the next login asks for binding again.
            string key = this.GetBindID();
            UsersInfo usersInfo = (UsersInfo)JsonConvert.DeserializeObject<UsersInfo>(user);
            string errormsg = string.Empty;
            if (string.IsNullOrEmpty(key))
            {
                errormsg = "请先绑定服务端";
            }
            else
            {
                // The stored bind key must match one of the account's client entries.
                LocalDiskInfo par =usersInfo.ClientList.FirstOrDefault(x => x.key == key);
                if (par == null)
                {
                    errormsg = "服务端不存在或已被删除，请重新登录";
                }
                else if (string.IsNullOrEmpty(par.useridsec) || par.userid == 0)
                {
                    // The entry exists but has no user assigned yet, so it is bound now and Bind's
                    // result becomes this method's result.
                    errormsg = Bind(par.key, user);
                }
                else
                {
                    // Fully bound: the client user id is taken from the matched entry and the
                    // window moves to the main view.
                    usersInfo.ClientUserIDSec = par.useridsec;
                    Constant.UserInfoData = usersInfo;
                    this.windowObj.JumpToMain();
                    windowObj.Title = "客户无忧-" + par.name;
                }
                if (!string.IsNullOrEmpty(errormsg))
                {
                    Utils.DeleteFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll"));
                }
            }
            return errormsg;
        }

        //获取本地磁盘列表
        public string GetDiskInfo(string path)
        {
            return JsonConvert.SerializeObject(Utils.GetDiskInfo(path));
        }


        //获取本地保存的key
        public string GetBindID()
        {
            return Utils.GetBindID();
        }

        //绑定服务端
        public string Bind(string key,string user)
        {
            // Binding posts the key to the user's server; on success data holds the client user
            // id.
            UsersInfo usersInfo = (UsersInfo)JsonConvert.DeserializeObject<UsersInfo>(user);
            string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/BindLocalServerClient.aspx?uids=" + usersInfo.UserIDSec;
            string postData = "key=" + key;

            ResponseUrlInfo resInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8));
            if (resInfo.st)
            {
                usersInfo.ClientUserIDSec = resInfo.data.ToString();
                Constant.UserInfoData = usersInfo;
                //保存本地
                Utils.MakeFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll"), key);
                // The window title is built from the name of the client entry whose key matches.
                LocalDiskInfo par = usersInfo.ClientList.FirstOrDefault(x => x.key == key);
                this.windowObj.JumpToMain();
                windowObj.Title = "客户无忧-"+par.name;
            }
            else
            {
                // A rejected bind removes any stored key and returns the server's message; success
                // returns an empty string.
                Utils.DeleteFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll"));
                return resInfo.errormsg;
            }
            return string.Empty;
        }
        #endregion

        #region 公用处理方法
        //删除文件
        public void StartDeleteFile()
        {
            // Starts the delete loop only when it is not already running, so repeated calls from
            // both branches of AfterInstall start one loop.
            if (!isStop)
                return;
            isStop = false;
            Task.Factory.StartNew(DeleteFile);
        }


        /// <summary>
        /// 本机安装的后续动作
        /// </summary>
        public async void AfterInstall(bool isWait)
        {
            // Database setup applies only to local-disk setups, and the work runs on a pool thread
            // so the caller is not blocked.
            if (!Utils.IsLocalDisk(Constant.UserInfoData))
                return;
            await Task.Run(() =>
            {
                // Fresh MySQL install: poll once a second until the setup tool writes over.txt;
                // the loop has no timeout.
                if (isWait)
                {
                    while (true)
                    {
                        if (File.Exists(Path.Combine(Constant.MySqlTemp, "over.txt")))
                        {
                            string pwdFilePath = Path.Combine(Constant.MySqlTemp, "pwd.txt");
                            // Without the password file nothing is set up and the loop ends; the
                            // marker is left in place.
                            if (!File.Exists(pwdFilePath))
                                break;
                            try
                            {
                                SqlHelper.PassWord = File.ReadAllText(pwdFilePath);
                                SqlHelper.SetPassWord();
                                // Creates 30 yearly databases, from the current year Y through
                                // Y+29, plus two shared ones.
                                for (int i = 0; i < 30; i++)
                                {
                                    SqlHelper.CreateDataBase(string.Format("Renbetor_Team_{0}", DateTime.Now.Year + i));
                                }
                                SqlHelper.CreateDataBase("Renbetor_Common");
                                SqlHelper.CreateDataBase("Renbetor_Team");
                                SqlHelper.CreateUpdateDataInfoTable();

                                SqlHelper.CheckAllTable(Constant.UserInfoData, out string errormsg);
                                if (!string.IsNullOrEmpty(errormsg))
                                {
                                    // Table check problems are shown to the user but do not stop
                                    // the history update or the delete loop.
                                    MessageBox.Show(errormsg);
                                }
                                MessageManage.StartUpdateHistory(Constant.UserInfoData);
                                StartDeleteFile();

                            }
                            catch (Exception ex)
                            {
                                LogUtils.SaveErrorLog(ex.ToString());
                            }
                            finally
                            {
                                // Both marker files are removed whether setup succeeded or failed,
                                // so a later run does not repeat it.
                                Utils.DeleteFile(Path.Combine(Constant.MySqlTemp, "over.txt"));
                                Utils.DeleteFile(pwdFilePath);
                            }
                            break;
                        }
                        Thread.Sleep(1000);
                    }
                }
                else
                {
                    try
                    {
                        string errormsg=string.Empty;
                        // Existing install: only verify databases and tables, then start the same
                        // background jobs as above.
                        SqlHelper.CheckDataBase();
                        SqlHelper.CheckAllTable(Constant.UserInfoData, out errormsg);
                        if (!string.IsNullOrEmpty(errormsg))
                        {
                            MessageBox.Show(errormsg);
                        }
                        MessageManage.StartUpdateHistory(Constant.UserInfoData);
                        StartDeleteFile();
                    }
                    catch (Exception ex)
                    {
                        LogUtils.SaveErrorLog(ex.ToString());
                    }
                }
            });

        }


        //关闭
        public void Close()
        {
            this.isStop = true;
        }

        /// <summary>
        /// webrtc保存路径
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string SavePath(string path, string type)
        {
            bool isnew;
            return MessageManage.SavePath(path, type, this.windowObj.pathInfo, out isnew);
        }

        /// <summary>
        /// 选择目录
        /// </summary>
        /// <returns></returns>
        public string SelectFolder()
        {
            System.Windows.Forms.FolderBrowserDialog dir = new System.Windows.Forms.FolderBrowserDialog();
            dir.ShowDialog();
            return dir.SelectedPath;
        }

        /// <summary>
        /// 获取保存地址信息
        /// </summary>
        public string GetSavePath(out bool isnew)
        {
            isnew = true;
            PathInfo savepath = MessageManage.GetSavePath(out isnew);
            this.windowObj.pathInfo = savepath;
            return JsonConvert.SerializeObject(savepath);
        }

        /// <summary>
        /// 获取日志日期
        /// </summary>
        /// <returns></returns>
        public string GetLogDate()
        {
            return JsonConvert.SerializeObject(MessageManage.GetLogDate());
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public string GetLog(string date)
        {
            return JsonConvert.SerializeObject(MessageManage.GetLog(date));
        }

        /// <summary>
        /// 获取路径下的文件信息
        /// </summary>
        /// <param name="path"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        public string GetPathData(string path, string type)
        {
            return JsonConvert.SerializeObject(MessageManage.GetFileInfo(path, type, this.windowObj.pathInfo));
        }
#endregion

        #region 后台处理

        /// <summary>
        /// 删除文件
        /// </summary>
        private void DeleteFile()
        {

            // Checked once per pass, so after Close the loop ends only when its current sleep
            // finishes, which can take up to three hours.
            while (!isStop)
            {
                try
                {
                    string key = this.GetBindID();
                    //判断是否有图片或者文件要删除
                    string url = string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/GetDeleteFileNew.aspx?uids=" + Constant.UserInfoData.UserIDSec;
                    string postData = "key=" + key;
                    var resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8));
                    if (resUrlInfo.st)
                    {
                        ImageOrFileDeleteResponseInfo deleteInfo = (ImageOrFileDeleteResponseInfo)JsonConvert.DeserializeObject<ImageOrFileDeleteResponseInfo>(JsonConvert.SerializeObject(resUrlInfo.data));
                        List<ImageOrFileDeleteInfo> list = deleteInfo.list;
                        if (list.Count > 0)
                        {
                            foreach (var item in list)
                            {
                                string err = string.Empty;
                                // Paths starting with a backslash are treated as business files;
                                // other entries are deleted by file key and path.
                                if (item.ClientPath.StartsWith("\\"))
                                {
                                    err = MessageManage.DeleteBusinessFile(item.ClientPath);
                                }
                                else
                                {
                                    // Keys shorter than 8 characters are skipped, yet their ids
                                    // are still reported in the list sent below.
                                    if (item.FileKey.Length < 8)
                                        continue;
                                    err = MessageManage.DeleteFile(item.FileKey, item.ClientPath);
                                }
                                // A "nofound" result means the file was already gone and is not
                                // logged as an error.
                                if (err != "nofound" && !string.IsNullOrEmpty(err))
                                {
                                    LogUtils.SaveErrorLog(err);
                                }
                            }

                            //通知服务端已删除，并删除图片或文件记录
                            string url2 = string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/DeleteFile.aspx?uids=" + Constant.UserInfoData.UserIDSec;
                            // Reports every listed id as a comma-separated list, for example
                            // 12,15,40.
                            postData = "ids=" + string.Join(",", list.Select(x => x.ImageOrFileID));
                            resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url2, postData, Encoding.Default));
                            if (!resUrlInfo.st)
                            {
                                LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                            }
                            else
                            {
                                // On a confirmed server delete, the dt part of the response is
                                // saved locally.
                                ImageOrFileDeleteManage.Add(deleteInfo.dt);
                            }
                            // When there was work, check again after 30 seconds; an empty list or
                            // an error waits 10800000 ms, which is three hours.
                            Thread.Sleep(30000);
                        }
                        else
                        {
                            Thread.Sleep(10800000);
                        }
                    }
                    else
                    {
                        LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                        Thread.Sleep(10800000);
                    }
                }
                catch (Exception ex)
                {
                    LogUtils.SaveErrorLog(ex.ToString());
                    Thread.Sleep(10800000);
                }
            }
        }
        #endregion

        #region webrtc端调用

        /// <summary>
        /// 保存文件块
        /// </summary>
        /// <param name="pcid"></param>
        /// <param name="text"></param>
        public void WebRtcSaveChunk(string pcid,string text)
        {

            // The chunk arrives as comma-separated decimal byte values, for example "72,105,0"
            // gives three bytes.
            string[] bytes = text.Split(',');
            byte[] data = new byte[bytes.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                data[i] = (byte)(int.Parse(bytes[i]));
            }
            if (dic.ContainsKey(pcid))
            {
                // Each chunk is appended by building a new array that holds the old bytes and then
                // the new ones.
                dic[pcid] = dic[pcid].Concat(data).ToArray();
            }
            else
            {
                dic.Add(pcid, data);
            }
        }

        /// <summary>
        /// 合并文件
        /// </summary>
        /// <param name="message"></param>
        public string WebRtcUploadMerge(string message,string pcid,string fromusername)
        {
            // The pcid must have received at least one chunk or the lookup throws; removing it
            // lets the same pcid start a new upload.
            byte[] filebyte = dic[pcid];
            dic.Remove(pcid);
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);

            return JsonConvert.SerializeObject(MessageManage.UploadMerge(filebyte, messageInfo, fromusername, this.windowObj));
        }

        /// <summary>
        /// 获取磁盘信息
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string WebRtcGetDiskInfo(string message)
        {
            return JsonConvert.SerializeObject(MessageManage.GetDiskInfo(JsonConvert.DeserializeObject<MessageInfo>(message), this.windowObj));
        }

        /// <summary>
        /// 获取文件内容
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public byte[] WebRtcGetFileBytes(string message)
        {
            byte[] payload = new byte[0];
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);

            string filepath = GetStoredFilePath(messageInfo);
            // Only files whose key ends in _small are returned whole; any other key, a path
            // outside the storage roots or a missing file gives an empty array.
            if (filepath != null && File.Exists(filepath) && messageInfo.filekey.EndsWith("_small"))
            {
                // Stored files carry 10 leading bytes that are never sent; WebRtcGetFileSize and
                // WebRtcGetFileChunk skip the same 10.
                payload = File.ReadAllBytes(filepath).Skip(10).ToArray();
            }

            return payload;
        }

        /// <summary>
        /// 获取文件大小
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public long WebRtcGetFileSize(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);

            string filepath = GetStoredFilePath(messageInfo);
            if (filepath != null && File.Exists(filepath))
            {
                // Reported size leaves out the 10 leading bytes, so a 1010-byte stored file
                // reports 1000.
                return new FileInfo(filepath).Length - 10;
            }

            return 0;
        }

        /// <summary>
        /// 获取文件块
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public byte[] WebRtcGetFileChunk(string message,int count,int chunksize)
        {
            byte[] payload = new byte[0];
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);

            string filepath = GetStoredFilePath(messageInfo);
            if (filepath != null && File.Exists(filepath))
            {
                // count is 1-based and the whole file is read each call; count 3 with chunksize
                // 1000 skips 2010 bytes and returns up to 1000, and the last chunk may be shorter.
                payload = File.ReadAllBytes(filepath).Skip(chunksize * (count - 1)+10).Take(chunksize).ToArray();
            }

            return payload;
        }

        /// <summary>
        /// 获取存储目录下的文件路径，不在图片或文件目录下时返回null
        /// </summary>
        private string GetStoredFilePath(MessageInfo messageInfo)
        {
            // Files are stored under a subfolder named by the first 8 characters of the key; a
            // shorter key throws here.
            string folder = messageInfo.filekey.Substring(0, 8);
            // GetFullPath resolves any .. segments, so the prefix test below checks where the path
            // really ends up.
            string filepath = Path.GetFullPath(Path.Combine(messageInfo.path, folder, messageInfo.filekey));
            PathInfo pathInfo = this.windowObj.pathInfo;
            foreach (string basePath in new[] { pathInfo.ImgPath, pathInfo.FilePath })
            {
                if (string.IsNullOrEmpty(basePath))
                    continue;
                // Adding a trailing separator keeps a sibling such as C:\img2 from passing as
                // inside C:\img.
                string root = Path.GetFullPath(basePath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
                // The comparison ignores case; a path under neither ImgPath nor FilePath gives
                // null.
                if (filepath.StartsWith(root, StringComparison.OrdinalIgnoreCase))
                    return filepath;
            }
            return null;
        }


        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="message"></param>
        public void WebRtcLog(string message,string fromusername)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            LogUtils.SaveLog(fromusername, messageInfo.viewtype == "download" ? "下载" : "查看", messageInfo.filename, messageInfo.filekey, messageInfo.filetype, messageInfo.path);
        }

        /// <summary>
        /// 获取文件地址
        /// </summary>
        public string WebRtcGetFileUrl(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            MessageInfo backInfo = new MessageInfo();
            string filepath = GetStoredFilePath(messageInfo);
            if (filepath != null && File.Exists(filepath))
            {
                // A temporary copy without the 10 leading bytes is uploaded, then deleted; the
                // upload's response is sent back as the file address.
                string temppath = filepath + "_temp";
                byte[] allBytes = File.ReadAllBytes(filepath);
                File.WriteAllBytes(temppath, allBytes.Skip(10).ToArray());
                var response = HttpUtils.PostFile(Constant.FileTempAPI + "/api/file/upload", temppath, messageInfo.filekey);
                Utils.DeleteFile(temppath);
                backInfo.messagetype = MessageType.SendFileUrl;
                backInfo.backinfo = new v<string>(response);
            }
            else
            {
                backInfo.messagetype = MessageType.NoFound;
            }


            return JsonConvert.SerializeObject(backInfo);
        }

        /// <summary>
        /// 获取客户端基础信息
        /// </summary>
        public string WebRtcGetClientBaseInfo()
        {
            return JsonConvert.SerializeObject(MessageManage.GetClientBaseInfo(this.windowObj.pathInfo));
        }

        /// <summary>
        /// 获取文件信息
        /// </summary>
        public string WebRtcGetFileInfo(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            // filetype img reads from the image root, and any other value from the file root.
            return JsonConvert.SerializeObject(MessageManage.GetFileInfo(messageInfo.path, messageInfo.filetype == "img" ? this.windowObj.pathInfo.ImgPath : this.windowObj.pathInfo.FilePath, messageInfo.filetype));
        }

        /// <summary>
        /// 获取日志日期
        /// </summary>
        /// <returns></returns>
        public string WebRtcGetLogDate()
        {
            return JsonConvert.SerializeObject(new MessageInfo() { messagetype = MessageType.GetLogDate, backinfo = MessageManage.GetLogDate() });
        }

        /// <summary>
        /// 获取日志
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        public string WebRtcGetLog(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            // The path field carries the log date requested by the page.
            return JsonConvert.SerializeObject(new MessageInfo() { messagetype = MessageType.GetLog, backinfo = MessageManage.GetLog(messageInfo.path) });
        }

        /// <summary>
        /// 获取文件目录信息
        /// </summary>
        public string WebRtcGetFolderInfo(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            return JsonConvert.SerializeObject(MessageManage.GetFolderInfo(messageInfo.path));
        }

        /// <summary>
        /// 保存客户端信息
        /// </summary>
        public string WebRtcSaveClientBaseInfo(string message)
        {
            MessageInfo messageInfo = JsonConvert.DeserializeObject<MessageInfo>(message);
            return JsonConvert.SerializeObject(MessageManage.SaveClientBaseInfo(messageInfo, this.windowObj.pathInfo));
        }
        #endregion
    }
}
