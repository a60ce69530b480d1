using PrisaDex.Entity;
using System;
using System.Collections.Generic;

namespace PrisaDex
{
    public class MessageManage
    {
        public static PathInfo GetSavePath(out bool isnew) { throw new NotImplementedException(); }
        public static string SavePath(string path, string type, PathInfo pathInfo, out bool isnew) { throw new NotImplementedException(); }
        public static string SaveFile(byte[] bytes, string filename, string filetype, string fromusername, PathInfo pathInfo, out string savepath) { throw new NotImplementedException(); }
        public static MessageInfo UploadMerge(byte[] filebyte, MessageInfo messageInfo, string fromusername, Start windowObj) { throw new NotImplementedException(); }
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, Start windowObj) { throw new NotImplementedException(); }
        public static MessageInfo GetClientBaseInfo(PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetFolderInfo(string path) { throw new NotImplementedException(); }
        public static MessageInfo GetFileInfo(string path, string filetype, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetFileInfo(string path, string basePath, string filetype) { throw new NotImplementedException(); }
        public static List<string> GetLogDate() { throw new NotImplementedException(); }
        public static List<LogInfo> GetLog(string date) { throw new NotImplementedException(); }
        public static MessageInfo SaveClientBaseInfo(MessageInfo messageInfo, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo SaveAutoDownLoad(PathInfo pathInfo) { throw new NotImplementedException(); }
        public static string DeleteFile(string filekey, string path) { throw new NotImplementedException(); }
        public static List<string> GetDeleteDate() { throw new NotImplementedException(); }
        public static List<FileManageInfo> GetDeleteFile(string path) { throw new NotImplementedException(); }
        public static string DeleteBusinessFile(string clientPath) { throw new NotImplementedException(); }
        public static void SaveLocalDiskPath(UsersInfo usersInfo, string deviceNo, string path, string type, int haveFile) { throw new NotImplementedException(); }
        public static void StartDownLoadCallRecord(UsersInfo usersInfo) { throw new NotImplementedException(); }

        #region 数据备份

        private static readonly System.Threading.AutoResetEvent updateHistoryEvent = new System.Threading.AutoResetEvent(false);
        private static UsersInfo updateHistoryUser;
        private static bool isUpdateHistoryStart = false;

        /// <summary>
        /// 开始数据备份（SettingHelper.GetSetting().DataAutoBackList中的表）：后台立即备份一轮，之后每3小时一轮；
        /// 已开始时再次调用则立即开始新的一轮
        /// </summary>
        public static void StartUpdateHistory(UsersInfo usersInfo)
        {
            updateHistoryUser = usersInfo;
            if (isUpdateHistoryStart)
            {
                updateHistoryEvent.Set();
                return;
            }
            isUpdateHistoryStart = true;
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    foreach (int tableID in SettingHelper.GetSetting().DataAutoBackList.ToArray())
                    {
                        try
                        {
                            UpdateHistory(updateHistoryUser, tableID);
                        }
                        catch (Exception ex)
                        {
                            LogUtils.SaveErrorLog(ex.ToString());
                        }
                    }
                    updateHistoryEvent.WaitOne(10800000);
                }
            }, System.Threading.Tasks.TaskCreationOptions.LongRunning);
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
            string tableName = Common.ConType.ToStr((Common.TableName)tableID);
            string pkFieldName = Common.DataBaseClusters.GetPKFieldName((Common.TableName)tableID);
            string teamTable = Helper.SqlHelper.GetTableName(tableName, DateTime.Now, true);
            if (!Helper.SqlHelper.CheckAndCreateTable(usersInfo, teamTable, false, false, out _))
            {
                return;
            }
            DAO.UpdateDataInfoDAO.Add(tableID);
            UpdateDataInfo updateDataInfo = DAO.UpdateDataInfoDAO.Get(tableID);
            if (updateDataInfo.GetDataTime == Constant.DefaultTime)
            {
                //首次备份：记下开始备份的时间，取数据的位置不变
                DAO.UpdateDataInfoDAO.UpdateGetDataTime(tableID, DateTime.Now);
                DAO.UpdateDataInfoDAO.UpdateLastTime(tableID, updateDataInfo.LastTime);
            }
            DateTime lastTime = updateDataInfo.LastTime;
            int lastIndexID = updateDataInfo.LastIndexID;
            var settings = new Newtonsoft.Json.JsonSerializerSettings { DateParseHandling = Newtonsoft.Json.DateParseHandling.None };
            while (true)
            {
                string url = string.Format(Constant.Web2API, usersInfo.ServerID) + "/Api/WebRtc/UpdateHistory/GetUpdateData.aspx?uids=" + usersInfo.UserIDSec;
                string postData = "tableid=" + tableID + "&lasttime=" + System.Net.WebUtility.UrlEncode(lastTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm_ss_fff)) + "&lastindexid=" + lastIndexID;
                ResponseUrlInfo resUrlInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, postData, System.Text.Encoding.UTF8), settings);
                if (!resUrlInfo.st)
                {
                    LogUtils.SaveErrorLog(resUrlInfo.errormsg);
                    return;
                }
                var rows = (Newtonsoft.Json.Linq.JArray)resUrlInfo.data;
                if (rows.Count == 0)
                {
                    return;
                }
                var yearRows = new Dictionary<int, Newtonsoft.Json.Linq.JArray>();
                var lastRows = new Dictionary<string, Newtonsoft.Json.Linq.JToken>();
                foreach (var row in rows)
                {
                    int year = Common.ConType.ToDateTime(row["Back_UpdateTime"]).Year;
                    if (!yearRows.ContainsKey(year))
                    {
                        yearRows[year] = new Newtonsoft.Json.Linq.JArray();
                    }
                    yearRows[year].Add(row);
                    lastRows[Common.ConType.ToStr(row[pkFieldName])] = row;
                }
                foreach (var item in yearRows)
                {
                    Helper.SqlHelper.CreateDataBase("Renbetor_Team_" + item.Key);
                    string historyTable = Helper.SqlHelper.GetTableName(tableName, new DateTime(item.Key, 1, 1), false);
                    if (!Helper.SqlHelper.CheckAndCreateTable(usersInfo, historyTable, false, true, out _))
                    {
                        return;
                    }
                    Helper.SqlHelper.InsertBusinessData(historyTable, item.Value);
                }
                var updateRows = new Newtonsoft.Json.Linq.JArray();
                foreach (var row in lastRows.Values)
                {
                    if (Common.ConType.ToBoolean(row["Back_IsDelete"]))
                    {
                        Helper.SqlHelper.ExecuteNonQuery($"DELETE FROM {teamTable} WHERE {pkFieldName} = @ID", new[] { new MySql.Data.MySqlClient.MySqlParameter("@ID", Common.ConType.ToStr(row[pkFieldName])) });
                    }
                    else
                    {
                        updateRows.Add(row);
                    }
                }
                Helper.SqlHelper.UpdateOrInsertBusinessData(teamTable, pkFieldName, true, updateRows);
                lastTime = Common.ConType.ToDateTime(rows[rows.Count - 1]["Back_UpdateTime"]);
                lastIndexID = Common.ConType.ToInt32(rows[rows.Count - 1][pkFieldName]);
                DAO.UpdateDataInfoDAO.UpdateLastTime(tableID, lastTime);
                DAO.UpdateDataInfoDAO.UpdateLastIndexID(tableID, lastIndexID);
            }
        }

        #endregion
    }
}
