/*
 * Runs the client's file store: a JSON settings file holding the image, file and call-recording
 * folders, uploads kept under dated folders, listings, a recycle folder for deletions, daily logs,
 * and two background loops. Most methods take the shared PathInfo (the window's pathInfo for
 * WebRTC calls) and either read it or change it in place and rewrite the settings file through
 * SavePathInfo, so callers see the new paths at once. Replies to the page are wrapped in
 * MessageInfo with a messagetype; methods that return a string use an empty string for success.
 * One loop downloads call recordings each midnight and the other pulls table changes from the web
 * API every three hours; a static flag starts each loop once per process.
 */
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Entity;
using PrisaDex.Helper;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static PrisaDex.Entity.Enum;

namespace PrisaDex
{
    /// <summary>
    /// 文件服务的业务处理：保存路径、文件的保存、查询、删除，日志，录音下载
    /// </summary>
    public class MessageManage
    {
        #region 保存路径

        /// <summary>
        /// 获取保存路径（SavePath.dll）。不存在时在程序目录下建立img、file、call目录并保存，isnew为true
        /// </summary>
        public static PathInfo GetSavePath(out bool isnew)
        {
            // The settings file's existence alone decides first run; when it exists its contents
            // are trusted and no folder is created or checked.
            isnew = !File.Exists(Constant.SavePathFile);
            if (!isnew)
            {
                return JsonConvert.DeserializeObject<PathInfo>(Utils.ReadTxtContent(Constant.SavePathFile));
            }
            // First run: all three folders sit under the program directory and are created before
            // the settings are written, so the saved paths always point at real folders.
            PathInfo pathInfo = new PathInfo
            {
                ImgPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "img"),
                FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "file"),
                CallPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "call")
            };
            Utils.CreateFolder(pathInfo.ImgPath);
            Utils.CreateFolder(pathInfo.FilePath);
            Utils.CreateFolder(pathInfo.CallPath);
            SavePathInfo(pathInfo);
            return pathInfo;
        }

        /// <summary>
        /// 设置图片（img）、文件（file）或录音（call）的保存路径并保存。成功返回空字符串，否则返回错误信息；isnew表示目录是新建的
        /// </summary>
        public static string SavePath(string path, string type, PathInfo pathInfo, out bool isnew)
        {
            isnew = false;
            try
            {
                // isnew is taken before CreateFolder, because afterwards the folder always exists
                // and the flag would be false.
                isnew = !Directory.Exists(path);
                Utils.CreateFolder(path);
                // On an unknown type the folder has already been created, but pathInfo is left
                // unchanged and nothing is written.
                switch (type)
                {
                    case "img":
                        // pathInfo is changed in place, so the caller's shared object sees the new
                        // path even before it is written to disk.
                        pathInfo.ImgPath = path;
                        break;
                    case "file":
                        pathInfo.FilePath = path;
                        break;
                    case "call":
                        pathInfo.CallPath = path;
                        break;
                    default:
                        return "保存类型错误";
                }
                SavePathInfo(pathInfo);
            }
            catch (Exception ex)
            {
                // Errors from creating the folder or writing the settings come back as text;
                // pathInfo may already hold the new path when the write fails.
                return ex.Message;
            }
            return string.Empty;
        }

        private static void SavePathInfo(PathInfo pathInfo)
        {
            // Stores the whole PathInfo, so the auto-download flag that SaveAutoDownLoad relies on
            // is saved along with the three folders.
            Utils.MakeFile(Constant.SavePathFile, JsonConvert.SerializeObject(pathInfo));
        }

        #endregion

        #region 文件

        /// <summary>
        /// 保存上传的文件，返回文件key（yyyyMMdd+guid+扩展名）。文件保存在 保存路径/key前8位/key，前面加10个0字节；savepath为文件的完整路径
        /// </summary>
        public static string SaveFile(byte[] bytes, string filename, string filetype, string fromusername, PathInfo pathInfo, out string savepath)
        {
            // Any filetype other than "img" goes to the file folder.
            string basePath = filetype == "img" ? pathInfo.ImgPath : pathInfo.FilePath;
            // The key is eight date digits, 32 hex digits from the GUID and the original
            // extension, e.g. "yyyyMMdd" + 32 hex + ".png"; GUID uniqueness keeps two uploads of
            // the same name from overwriting each other.
            string filekey = DateTime.Now.ToString("yyyyMMdd") + Guid.NewGuid().ToString("N") + Path.GetExtension(filename);
            // The first 8 characters of the key are the date, so each day's uploads share one
            // folder; DeleteFile rebuilds the same path from the key.
            string dir = Path.Combine(basePath, filekey.Substring(0, 8));
            Utils.CreateFolder(dir);
            savepath = Path.Combine(dir, filekey);
            // FileMode.Create truncates any file already at that path.
            using (FileStream fs = new FileStream(savepath, FileMode.Create))
            {
                // Ten zero bytes go before the content, the same layout DownLoadCallRecord writes,
                // so the stored file is 10 bytes longer than the upload.
                fs.Write(new byte[10], 0, 10);
                fs.Write(bytes, 0, bytes.Length);
            }
            // The log records the base folder, not the dated subfolder, together with the key.
            LogUtils.SaveLog(application: fromusername, operationtype: "上传", filename: filename, filekey: filekey, filetype: filetype, externalPath: basePath);
            return filekey;
        }

        /// <summary>
        /// 合并webrtc上传的文件并保存
        /// </summary>
        public static MessageInfo UploadMerge(byte[] filebyte, MessageInfo messageInfo, string fromusername, Start windowObj)
        {
            PathInfo pathInfo = windowObj.pathInfo;
            // The object initializer runs in order: filekey calls SaveFile, which sets savepath,
            // before backinfo reads it; putting backinfo first would not compile.
            return new MessageInfo
            {
                messagetype = MessageType.UploadOver,
                filename = messageInfo.filename,
                filetype = messageInfo.filetype,
                filekey = SaveFile(filebyte, messageInfo.filename, messageInfo.filetype, fromusername, pathInfo, out string savepath),
                path = messageInfo.filetype == "img" ? pathInfo.ImgPath : pathInfo.FilePath,
                backinfo = savepath
            };
        }

        /// <summary>
        /// 获取磁盘或目录下的文件夹（path为空时为本机磁盘），data为当前保存路径
        /// </summary>
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, PathInfo pathInfo)
        {
            // The request's path is echoed back so the page can match the folder list to the
            // folder it asked for; data carries the current save paths.
            return new MessageInfo
            {
                messagetype = MessageType.SendDiskInfo,
                path = messageInfo.path,
                data = pathInfo,
                backinfo = Utils.GetDiskInfo(messageInfo.path)
            };
        }

        /// <summary>
        /// 获取磁盘信息（webrtc）
        /// </summary>
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, Start windowObj)
        {
            return GetDiskInfo(messageInfo, windowObj.pathInfo);
        }

        /// <summary>
        /// 获取客户端基础信息：保存路径和是否自动下载
        /// </summary>
        public static MessageInfo GetClientBaseInfo(PathInfo pathInfo)
        {
            return new MessageInfo { messagetype = MessageType.GetClientBaseInfo, backinfo = pathInfo };
        }

        /// <summary>
        /// 获取目录下的文件夹
        /// </summary>
        public static MessageInfo GetFolderInfo(string path)
        {
            return new MessageInfo { messagetype = MessageType.GetFolderInfo, path = path, backinfo = Utils.GetDiskInfo(path) };
        }

        /// <summary>
        /// 获取保存的文件，filetype为img时在图片目录下，否则在文件目录下
        /// </summary>
        public static MessageInfo GetFileInfo(string path, string filetype, PathInfo pathInfo)
        {
            // Picks the base folder, then calls the three-string overload; the two overloads
            // differ only in the type of the third argument.
            return GetFileInfo(path, filetype == "img" ? pathInfo.ImgPath : pathInfo.FilePath, filetype);
        }

        /// <summary>
        /// 获取保存目录basePath下path（日期目录，为空时全部）中的文件
        /// </summary>
        public static MessageInfo GetFileInfo(string path, string basePath, string filetype)
        {
            return new MessageInfo
            {
                messagetype = MessageType.GetFileInfo,
                path = path,
                filetype = filetype,
                backinfo = GetFileManageInfo(Path.Combine(basePath, path ?? string.Empty), filetype)
            };
        }

        private static List<FileManageInfo> GetFileManageInfo(string folder, string filetype)
        {
            // A missing folder gives an empty list rather than an error, so an empty date or an
            // unused base folder is not a failure.
            if (!Directory.Exists(folder))
            {
                return new List<FileManageInfo>();
            }
            // Newest files come first, ordered by last write time across all subfolders.
            return new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories).OrderByDescending(x => x.LastWriteTime).Select(x => new FileManageInfo
            {
                name = x.Name,
                time = x.LastWriteTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm_ss),
                extension = x.Extension.TrimStart('.').ToLower(),
                extensionstr = x.Extension.TrimStart('.').ToUpper(),
                size = GetSizeStr(x.Length),
                fullpath = x.FullName,
                filekey = x.Name,
                filetype = filetype
            }).ToList();
        }

        /// <summary>
        /// Divides by 1024 until the value drops under 1024 or the largest unit is reached: 500
        /// gives "500B", 1536 gives "1.5KB", and 5 GB-sized lengths stay in "GB". Bytes print
        /// without decimals, larger units with up to two.
        /// </summary>
        private static string GetSizeStr(long length)
        {
            string[] units = { "B", "KB", "MB", "GB", "TB" };
            double size = length;
            int i = 0;
            while (size >= 1024 && i < units.Length - 1)
            {
                size /= 1024;
                i++;
            }
            return size.ToString(i == 0 ? "0" : "0.##") + units[i];
        }

        /// <summary>
        /// 保存客户端信息：把类型filetype（img、file、call）的保存路径设为path
        /// </summary>
        public static MessageInfo SaveClientBaseInfo(MessageInfo messageInfo, PathInfo pathInfo)
        {
            // errormsg is empty on success; backinfo is the same PathInfo instance, so it shows
            // the new path on success and the old one when the type was wrong.
            return new MessageInfo
            {
                messagetype = MessageType.SaveClientBaseInfo,
                errormsg = SavePath(messageInfo.path, messageInfo.filetype, pathInfo, out bool isnew),
                backinfo = pathInfo
            };
        }

        /// <summary>
        /// 保存是否自动下载
        /// </summary>
        public static MessageInfo SaveAutoDownLoad(PathInfo pathInfo)
        {
            // The caller is expected to have set the auto-download flag on pathInfo already; this
            // only writes it out.
            SavePathInfo(pathInfo);
            return new MessageInfo { messagetype = MessageType.SaveAutoDownLoad, backinfo = pathInfo };
        }

        /// <summary>
        /// 路径是否在目录下
        /// </summary>
        internal static bool IsUnder(string baseDir, string path)
        {
            // A null or empty base matches nothing, so callers treat the path as outside.
            if (string.IsNullOrEmpty(baseDir))
            {
                return false;
            }
            // A separator is added to the normalized base so that a sibling such as "C:\data2" is
            // not taken as inside "C:\data"; the base itself, without a trailing separator, is
            // also not inside.
            string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Both sides are made absolute, so ".." segments are resolved before comparing, and
            // case is ignored.
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region 日志

        /// <summary>
        /// 获取有日志的日期（yyyyMMdd），新的在前
        /// </summary>
        public static List<string> GetLogDate()
        {
            return GetDateFolders(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log"));
        }

        /// <summary>
        /// 获取某天（yyyyMMdd）的日志
        /// </summary>
        public static List<LogInfo> GetLog(string date)
        {
            // Each day's log is a single file named "log" in a yyyyMMdd folder under the program's
            // log folder.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", date, "log");
            if (!File.Exists(file))
            {
                return new List<LogInfo>();
            }
            // One JSON object per line; blank lines are skipped so a trailing newline does not
            // produce a null entry.
            return File.ReadAllLines(file, Encoding.UTF8).Where(x => !string.IsNullOrWhiteSpace(x)).Select(x => JsonConvert.DeserializeObject<LogInfo>(x)).ToList();
        }

        private static List<string> GetDateFolders(string path)
        {
            if (!Directory.Exists(path))
            {
                return new List<string>();
            }
            // Names are sorted as strings, which for yyyyMMdd folders is newest first; any other
            // folder name is sorted in among them.
            return new DirectoryInfo(path).GetDirectories().Select(x => x.Name).OrderByDescending(x => x).ToList();
        }

        #endregion

        #region 删除

        /// <summary>
        /// 把保存目录path下的文件移到回收站的当天目录（回收站/yyyyMMdd/filekey）。文件不存在返回nofound，成功返回空字符串，否则返回错误信息
        /// </summary>
        public static string DeleteFile(string filekey, string path)
        {
            try
            {
                // Rebuilds the location SaveFile used, base/first 8 characters/key; a key shorter
                // than 8 characters throws and comes back as the error text.
                string filepath = Path.Combine(path, filekey.Substring(0, 8), filekey);
                // A key that resolves outside the base folder, for example through "..", is
                // reported as not found, the same as a missing file.
                if (!IsUnder(path, filepath) || !File.Exists(filepath))
                {
                    return "nofound";
                }
                // Deletions are grouped by the day they happened, not by the day the file was
                // uploaded.
                string dir = Path.Combine(SettingHelper.GetRecyclePath(), DateTime.Now.ToString("yyyyMMdd"));
                Utils.CreateFolder(dir);
                // Overwrite is true, so a file with the same key already in today's recycle folder
                // is replaced.
                File.Move(filepath, Path.Combine(dir, filekey), true);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取回收站中有文件的日期（yyyyMMdd），新的在前
        /// </summary>
        public static List<string> GetDeleteDate()
        {
            return GetDateFolders(SettingHelper.GetRecyclePath());
        }

        /// <summary>
        /// 获取回收站中某天（yyyyMMdd）删除的文件
        /// </summary>
        public static List<FileManageInfo> GetDeleteFile(string path)
        {
            // filetype is left empty because files in the recycle folder are not split into images
            // and files.
            return GetFileManageInfo(Path.Combine(SettingHelper.GetRecyclePath(), path), string.Empty);
        }

        /// <summary>
        /// 删除业务文档，clientPath为业务文档目录下以\开头的相对路径。文件不存在返回nofound，成功返回空字符串，否则返回错误信息
        /// </summary>
        public static string DeleteBusinessFile(string clientPath)
        {
            try
            {
                string businessPath = SettingHelper.GetRealBusinessPath();
                // The leading backslash is trimmed because Path.Combine would treat a rooted
                // second part as absolute and drop the business folder; "\a\b.doc" becomes a\b.doc
                // under it.
                string filepath = Path.Combine(businessPath, clientPath.TrimStart('\\').Replace('\\', Path.DirectorySeparatorChar));
                // The business folder is checked after combining because Combine accepts an empty
                // first part without error.
                if (string.IsNullOrEmpty(businessPath) || !File.Exists(filepath))
                {
                    return "nofound";
                }
                File.Delete(filepath);
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            return string.Empty;
        }

        #endregion

        #region 录音

        /// <summary>
        /// 同步保存路径的变更到web端：key为设备号，type为img、file或call，havefile为原目录是否有文件
        /// </summary>
        public static void SaveLocalDiskPath(UsersInfo usersInfo, string deviceNo, string path, string type, int haveFile)
        {
            try
            {
                string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/SaveLocalDiskPath.aspx?uids=" + usersInfo.UserIDSec;
                // Only path is URL-escaped; deviceNo and type are sent as given.
                string postData = "key=" + deviceNo + "&path=" + Uri.EscapeDataString(path) + "&type=" + type + "&havefile=" + haveFile;
                // Failures, whether a false st or an exception, are only logged so a failed sync
                // never stops the caller.
                ResponseUrlInfo resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8));
                if (!resUrlInfo.st)
                {
                    LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                }
            }
            catch (Exception ex)
            {
                LogUtils.SaveErrorLog(ex.ToString());
            }
        }

        /// <summary>
        /// Static, so one download loop serves the whole process no matter how many callers start
        /// it.
        /// </summary>
        private static bool isDownLoadCallRecord = false;

        /// <summary>
        /// 后台下载录音：启动时下载一次，之后每天00:00下载
        /// </summary>
        public static void StartDownLoadCallRecord(UsersInfo usersInfo)
        {
            // Set before the task is queued, so a second call made while the loop is starting
            // returns here.
            if (isDownLoadCallRecord)
                return;
            isDownLoadCallRecord = true;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    try
                    {
                        // Exceptions are logged inside the loop so one failed round does not end
                        // the task.
                        DownLoadCallRecord(usersInfo);
                    }
                    catch (Exception ex)
                    {
                        LogUtils.SaveErrorLog(ex.ToString());
                    }
                    // Sleeps until the next midnight: a round finishing at 22:30 waits 1 h 30 min.
                    // Because each round starts at midnight, later rounds run daily at 00:00.
                    Thread.Sleep(DateTime.Today.AddDays(1) - DateTime.Now);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// 按录音下载设置向web端取要下载的录音（filekey为 日期目录/文件名，url为下载地址），下载到录音目录/filekey，前面加10个0字节；已下载的跳过
        /// </summary>
        private static void DownLoadCallRecord(UsersInfo usersInfo)
        {
            // The download mode and date range are read again each round, so changes to the
            // setting apply at the next midnight.
            RecordTimeSettingInfo setting = SettingHelper.GetRecordTimeSetting();
            string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/GetCallRecordList.aspx?uids=" + usersInfo.UserIDSec;
            string postData = "key=" + Utils.GetBindID() + "&mode=" + setting.DownLoadMode + "&start=" + setting.StartDate.ToString(Constant.TimeFormat.yyyy_MM_dd) + "&end=" + setting.EndDate.ToString(Constant.TimeFormat.yyyy_MM_dd);
            ResponseUrlInfo resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8));
            if (!resUrlInfo.st)
            {
                LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                return;
            }
            string audioPath = SettingHelper.GetAudioPath();
            // The key is read from the bind file on each round; data is expected to be an array of
            // objects with filekey and url.
            foreach (JToken item in JArray.FromObject(resUrlInfo.data))
            {
                // The web side uses '/' in filekey; converting it lets the date folder become a
                // real subfolder under the recording folder.
                string filepath = Path.Combine(audioPath, item["filekey"].ToString().Replace('/', Path.DirectorySeparatorChar));
                // Existence alone decides whether a recording has been fetched, so a file already
                // on disk under that name is never downloaded again.
                if (File.Exists(filepath))
                    continue;
                try
                {
                    byte[] bytes;
                    using (WebClient wc = new WebClient())
                    {
                        bytes = wc.DownloadData(item["url"].ToString());
                    }
                    Utils.CreateFolder(Path.GetDirectoryName(filepath));
                    // Ten zero bytes go before the audio, the same layout SaveFile uses; the
                    // folder is created only after the download succeeds.
                    File.WriteAllBytes(filepath, new byte[10].Concat(bytes).ToArray());
                }
                catch (Exception ex)
                {
                    // One failed download is logged and the rest of the list is still processed.
                    LogUtils.SaveErrorLog(ex.ToString());
                }
            }
        }

        #endregion

        #region 数据备份

        /// <summary>
        /// Static guard like isDownLoadCallRecord: one backup loop per process.
        /// </summary>
        private static bool isUpdateHistoryStart = false;

        /// <summary>
        /// 开始数据备份（SettingHelper.GetSetting().DataAutoBackList中的表）：后台立即备份一轮，之后每3小时一轮；
        /// 已开始时再次调用不做处理
        /// </summary>
        public static void StartUpdateHistory(UsersInfo usersInfo)
        {
            if (isUpdateHistoryStart)
                return;
            isUpdateHistoryStart = true;
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    // The table list is copied with ToArray so that changes to the setting during
                    // a round do not break the enumeration; new tables join on the next round.
                    foreach (int tableID in SettingHelper.GetSetting().DataAutoBackList.ToArray())
                    {
                        try
                        {
                            UpdateHistory(usersInfo, tableID);
                        }
                        catch (Exception ex)
                        {
                            LogUtils.SaveErrorLog(ex.ToString());
                        }
                    }
                    // 10,800,000 ms is three hours, counted from the end of a round, so rounds
                    // drift by however long each one took.
                    Thread.Sleep(10800000);
                }
            }, TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// 备份一张表：从上次的位置起向网页端分批取变更的数据，直到取完。
        /// 接口 /Api/WebRtc/UpdateHistory/GetUpdateData.aspx，post：tableid、lasttime（yyyy-MM-dd HH:mm:ss.fff）、lastindexid；
        /// data 为行的数组，按 Back_UpdateTime、主键升序，只含 (Back_UpdateTime, 主键) 在 (lasttime, lastindexid) 之后的行，空数组表示已取完。
        /// 每行为表的字段（时间、小数为文本），加上 Back_UpdateTime（变更时间）和 Back_IsDelete（1为删除，字段为删除前的值）。
        /// 每行在其变更年份的历史表中记一个版本，业务表中替换为最新的行，删除的行从业务表中删除
        /// </summary>
        private static void UpdateHistory(UsersInfo usersInfo, int tableID)
        {
            string tableName = ConType.ToStr((TableName)tableID);
            string pkFieldName = DataBaseClusters.GetPKFieldName((TableName)tableID);
            // teamTable is the current business table (last argument true), and it must exist
            // before any history is stored; if it cannot be created the table is skipped this
            // round.
            string teamTable = SqlHelper.GetTableName(tableName, DateTime.Now, true);
            if (!SqlHelper.CheckAndCreateTable(usersInfo, teamTable, false, false, out _))
            {
                return;
            }
            UpdateDataInfoDAO.Add(tableID);
            // The stored cursor (LastTime, LastIndexID) is where the previous run stopped, so each
            // run asks only for rows after it.
            UpdateDataInfo updateDataInfo = UpdateDataInfoDAO.Get(tableID);
            if (updateDataInfo.GetDataTime == Constant.DefaultTime)
            {
                //首次备份：记下开始备份的时间，取数据的位置不变
                UpdateDataInfoDAO.UpdateGetDataTime(tableID, DateTime.Now);
            }
            DateTime lastTime = updateDataInfo.LastTime;
            int lastIndexID = updateDataInfo.LastIndexID;
            // DateParseHandling.None keeps time fields as the server's text, so they reach MySQL
            // unchanged instead of being parsed and reformatted by Json.NET.
            var settings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };
            while (true)
            {
                string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/UpdateHistory/GetUpdateData.aspx?uids=" + usersInfo.UserIDSec;
                string postData = "tableid=" + tableID + "&lasttime=" + WebUtility.UrlEncode(lastTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm_ss_fff)) + "&lastindexid=" + lastIndexID;
                ResponseUrlInfo resUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, Encoding.UTF8), settings);
                if (!resUrlInfo.st)
                {
                    LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                    return;
                }
                var rows = (JArray)resUrlInfo.data;
                // An empty batch is the end signal; the loop only ends here, on an error, or when
                // a history table cannot be created.
                if (rows.Count == 0)
                {
                    return;
                }
                var yearRows = new Dictionary<int, JArray>();
                // Keyed by primary key and overwritten in row order; since rows come sorted by
                // change time, the entry left for each key is its newest version in the batch.
                var lastRows = new Dictionary<string, JToken>();
                foreach (var row in rows)
                {
                    // Each version goes to the history table of the year it changed, so a batch
                    // spanning New Year writes to two yearly databases.
                    int year = ConType.ToDateTime(row["Back_UpdateTime"]).Year;
                    if (!yearRows.ContainsKey(year))
                    {
                        yearRows[year] = new JArray();
                    }
                    yearRows[year].Add(row);
                    lastRows[ConType.ToStr(row[pkFieldName])] = row;
                }
                foreach (var item in yearRows)
                {
                    SqlHelper.CreateDataBase("Renbetor_Team_" + item.Key);
                    string historyTable = SqlHelper.GetTableName(tableName, new DateTime(item.Key, 1, 1), false);
                    if (!SqlHelper.CheckAndCreateTable(usersInfo, historyTable, false, true, out _))
                    {
                        // Returning before the cursor moves means the whole batch is requested
                        // again next round, and history rows already inserted for other years in
                        // this batch will be inserted again.
                        return;
                    }
                    SqlHelper.InsertBusinessData(historyTable, item.Value);
                }
                var updateRows = new JArray();
                foreach (var row in lastRows.Values)
                {
                    // A delete removes the row from the business table; the delete's own version
                    // has already been kept in history above.
                    if (ConType.ToBoolean(row["Back_IsDelete"]))
                    {
                        SqlHelper.ExecuteNonQuery($"DELETE FROM {teamTable} WHERE {pkFieldName} = @ID", new[] { new MySqlParameter("@ID", ConType.ToStr(row[pkFieldName])) });
                    }
                    else
                    {
                        updateRows.Add(row);
                    }
                }
                // Only the newest non-deleted version of each key is written, so the business
                // table ends with the current state.
                SqlHelper.UpdateOrInsertBusinessData(teamTable, pkFieldName, true, updateRows);
                // The cursor moves to the last row of the batch, which is the largest (time, key)
                // pair given the server's ordering: a last row changed at 10:00:00.123 with key 57
                // makes the next request ask for rows after (10:00:00.123, 57).
                lastTime = ConType.ToDateTime(rows[rows.Count - 1]["Back_UpdateTime"]);
                lastIndexID = ConType.ToInt32(rows[rows.Count - 1][pkFieldName]);
                // The cursor is saved only after both tables are written; a failure before this
                // point makes the next run fetch the same batch again.
                UpdateDataInfoDAO.UpdateLastTime(tableID, lastTime);
                UpdateDataInfoDAO.UpdateLastIndexID(tableID, lastIndexID);
            }
        }

        #endregion
    }
}
