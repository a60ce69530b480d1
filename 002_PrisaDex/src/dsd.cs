/*
 * Loads, caches and saves the program's settings. A local JSON file is read once into a static
 * cache; when the file is missing, defaults are built and written back, and every save writes that
 * file and then posts the same JSON to a web API. Server calls build their URLs from
 * Constant.Web2API and the current user's ServerID and UserIDSec, and read a ResponseUrlInfo whose
 * st flag decides between using data and logging errormsg. Record-time settings are fetched and
 * posted separately and never touch the cache. The path getters read the cached settings and fall
 * back to defaults when a path is empty.
 */
using PrisaDex.Entity;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace PrisaDex
{
    /// <summary>
    /// 记录配置信息
    /// </summary>
    public class SettingInfo
    {
        /// <summary>
        /// 文件保存节点
        /// </summary>
        public List<FileSaveNodeInfo> FileSaveNodeList { get; set; } = new List<FileSaveNodeInfo>();

        /// <summary>
        /// 业务文件的保存路径
        /// </summary>
        public string BusinessFilePath { get; set; } = string.Empty;

        /// <summary>
        /// 回收站的路径
        /// </summary>
        public string RecyclePath { get; set; } = string.Empty;

        /// <summary>
        /// 数据备份时间
        /// </summary>
        public List<int> DataAutoBackList { get; set; } = new List<int>();

        /// <summary>
        /// 日志备份时间。注意：日志备份不能在数据备份的时间上。
        /// 因为本地win系统的调度无法控制，会导致数据备份不过去
        /// </summary>
        public List<int> LogAutoBackList { get; set; } = new List<int>();

        /// <summary>
        /// 录音支持远程存储，可选择存储到dr下面
        /// </summary>
        public string AudioPath { get; set; } = string.Empty;
    }

    /// <summary>
    /// Static access point for the settings; every method here reads the cache through GetSetting
    /// rather than the field directly.
    /// </summary>
    public class SettingHelper
    {
        /// <summary>
        /// Shared cache, null until the first GetSetting call fills it from disk or from defaults.
        /// </summary>
        private static SettingInfo SettingInfo;

        /// <summary>
        /// 获取配置信息
        /// </summary>
        public static SettingInfo GetSetting()
        {
            if (SettingInfo == null)
            {
                // The file is only consulted while the cache is empty, so later edits to it are
                // not seen without restarting.
                if (File.Exists(Constant.SETTING_FIlE))
                {
                    SettingInfo = JsonConvert.DeserializeObject<SettingInfo>(Utils.ReadTxtContent(Constant.SETTING_FIlE));
                }
                else
                {
                    // The new object is assigned to the cache before SaveSetting runs. SaveSetting
                    // calls GetSetting, which then returns this object instead of re-entering this
                    // branch, and the values set below are what get written.
                    SettingInfo = new SettingInfo();
                    SettingInfo.DataAutoBackList = new List<int> { 39 };
                    SettingInfo.RecyclePath = Constant.RecyclePath;
                    SettingInfo.AudioPath = MessageManage.GetSavePath(out _).CallPath;
                    SaveSetting();
                }
            }
            return SettingInfo;
        }

        public static void GetSettingFromWeb()
        {
            ResponseUrlInfo resultInfo;
            try
            {
                // The user key from Utils.GetBindID is sent alongside the user id.
                resultInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Get(string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/Setting/GetSetting.aspx?uids=" + Constant.UserInfoData.UserIDSec + "&key=" + Utils.GetBindID()));
            }
            catch (Exception ex)
            {
                // A thrown exception becomes a response holding only the message, so st keeps its
                // default false and the failure takes the logging branch below.
                resultInfo = new ResponseUrlInfo { errormsg = ex.ToString() };
            }
            if (resultInfo.st)
            {
                // data is round-tripped through JSON to turn the loosely typed payload into a
                // SettingInfo.
                SettingInfo taskInfo = JsonConvert.DeserializeObject<SettingInfo>(JsonConvert.SerializeObject(resultInfo.data));
                SettingInfo = GetSetting();
                // Only the file save nodes come from the server; the other local values stay as
                // they were, and nothing is written to disk here.
                SettingInfo.FileSaveNodeList = taskInfo.FileSaveNodeList;
            }
            else
            {
                LogUtils.SaveErrorLog(resultInfo.errormsg);
                // Still loads the local settings into the cache when the server call fails.
                GetSetting();
            }
        }

        /// <summary>
        /// 获取录音的时间设置包括按时间备份、按序列号备份，同时数据的保存方式也在这个里面设置
        /// </summary>
        public static RecordTimeSettingInfo GetRecordTimeSetting()
        {
            try
            {
                ResponseUrlInfo resultInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Get(string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/Setting/GetRecordTimeSetting.aspx?uids=" + Constant.UserInfoData.UserIDSec));
                if (resultInfo.st)
                {
                    RecordTimeSettingInfo recordTimeSettingInfo = JsonConvert.DeserializeObject<RecordTimeSettingInfo>(JsonConvert.SerializeObject(resultInfo.data));

                    // In mode 2, DateRange holds two values separated by a comma, such as
                    // "start,end". Each half is parsed on its own, so a half that fails to parse
                    // leaves the matching StartDate or EndDate as the payload gave it.
                    if (recordTimeSettingInfo.DownLoadMode == 2)
                    {
                        string[] arrry = recordTimeSettingInfo.DateRange.Split(',');

                        if (DateTime.TryParse(arrry[0], out DateTime startDatetTime))
                        {
                            recordTimeSettingInfo.StartDate = startDatetTime;
                        }
                        if (DateTime.TryParse(arrry[1], out DateTime endDateTime))
                        {
                            recordTimeSettingInfo.EndDate = endDateTime;
                        }
                    }
                    return recordTimeSettingInfo;
                }
                else
                {
                    LogUtils.SaveErrorLog(resultInfo.errormsg);
                }
            }
            catch (Exception ex)
            {
                LogUtils.SaveErrorLog(ex.ToString());
            }
            // Both failure paths end here after logging, so callers get a default-constructed
            // object instead of an exception.
            return new RecordTimeSettingInfo();
        }

        public static void SaveRecordTimeSetting(RecordTimeSettingInfo info)
        {
            try
            {
                string url = string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/Setting/SaveRecordTimeSetting.aspx?uids=" + Constant.UserInfoData.UserIDSec;
                // The settings travel as one form field named json, URL-encoded so that quotes,
                // braces and ampersands survive the form body.
                string body = "json=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(info));
                ResponseUrlInfo resulInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, body, Encoding.UTF8));
                // A rejected save is only logged, so the caller cannot tell that it failed.
                if (!resulInfo.st)
                {
                    LogUtils.SaveErrorLog("SaveSetting:" + resulInfo.errormsg);
                }
            }
            catch (Exception ex)
            {
                LogUtils.SaveErrorLog(ex.ToString());
            }
        }
        /// <summary>
        /// 保存配置
        /// </summary>
        public static void SaveSetting()
        {
            // The local file is written before the web update, so a failed or rejected upload
            // still leaves the settings on disk. A failure of the web update is only logged.
            Utils.MakeFile(Constant.SETTING_FIlE, JsonConvert.SerializeObject(GetSetting()));
            try
            {
                string url = string.Format(Constant.Web2API, Constant.UserInfoData.ServerID) + "/Api/WebRtc/Setting/UpdateSetting.aspx?uids=" + Constant.UserInfoData.UserIDSec + "&key=" + Utils.GetBindID();
                string body = "json=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(GetSetting()));
                ResponseUrlInfo resulInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(HttpUtils.Post(url, body, Encoding.UTF8));
                if (!resulInfo.st)
                {
                    LogUtils.SaveErrorLog("SaveSetting:" + resulInfo.errormsg);
                }
            }
            catch (Exception ex)
            {
                LogUtils.SaveErrorLog(ex.ToString());
            }
        }

        /// <summary>
        /// 拿回收站的实际位置
        /// </summary>
        public static string GetRecyclePath()
        {
            // No configured path means the built-in default recycle location.
            if (string.IsNullOrEmpty(GetSetting().RecyclePath))
            {
                return Constant.RecyclePath;
            }

            string firstPath = Path.Combine(GetSetting().RecyclePath, "Kehu51Recycle");
            // When the configured path is the default one, the subfolder is used only if it
            // already exists, otherwise the default path itself. Any other configured path always
            // gets the subfolder appended, whether or not it exists.
            if (Utils.IsEquals(GetSetting().RecyclePath, Constant.RecyclePath))
            {
                if (Directory.Exists(firstPath))
                {
                    return firstPath;
                }
                else
                {
                    return GetSetting().RecyclePath;
                }
            }
            else
            {
                return firstPath;
            }
        }

        public static string GetAudioPath()
        {
            // The default call-recording path is looked up on every call, even when a configured
            // AudioPath is returned instead.
            string callPath = MessageManage.GetSavePath(out _).CallPath;
            if (string.IsNullOrEmpty(GetSetting().AudioPath))
            {
                return callPath;
            }
            else
            {
                return GetSetting().AudioPath;
            }
        }

        public static string GetRealBusinessPath()
        {
            // Unlike the other getters, an unset business path has no fallback and gives an empty
            // string, which callers must check for.
            if (string.IsNullOrEmpty(GetSetting().BusinessFilePath))
            {
                return string.Empty;
            }
            return Path.Combine(GetSetting().BusinessFilePath, Constant.BusinessSubPath);
        }

    }
}
