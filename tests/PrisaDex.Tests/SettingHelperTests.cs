/*
 * Tests how the settings helper creates, caches, saves and reloads its configuration, takes the
 * node list from the web API, and picks the recycle folder. Each test instance points the static
 * paths in Constant at a fresh temp folder and aims the web API address at an in-process fake
 * server that answers the update call with success. It also sets a user, and Dispose puts every
 * value back and deletes the folder. SettingHelper caches the loaded configuration in a private
 * static field, so tests clear it through reflection whenever the next GetSetting must read the
 * file again.
 */
using Newtonsoft.Json;
using PrisaDex.Entity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Xunit;

namespace PrisaDex.Tests
{
    /// <summary>
    /// 配置的保存与读回、从网页端取节点列表、回收站位置
    /// </summary>
    public class SettingHelperTests : IDisposable
    {
        private const string UpdatePath = "/Api/WebRtc/Setting/UpdateSetting.aspx";
        private const string GetPath = "/Api/WebRtc/Setting/GetSetting.aspx";

        private readonly FakeWebApi web = new FakeWebApi();
        private readonly string dir = Path.Combine(Path.GetTempPath(), "prisadex-setting-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body overwrites these statics, so Dispose
        /// can restore the process-wide values for other tests.
        /// </summary>
        private readonly string oldSettingFile = Constant.SETTING_FIlE, oldLogFile = Constant.LogFile, oldRecyclePath = Constant.RecyclePath, oldSavePathFile = Constant.SavePathFile, oldWeb2API = Constant.Web2API;
        private readonly UsersInfo oldUser = Constant.UserInfoData;

        public SettingHelperTests()
        {
            Directory.CreateDirectory(dir);
            Constant.SETTING_FIlE = Path.Combine(dir, "setting.config");
            Constant.LogFile = Path.Combine(dir, "log.dll");
            Constant.RecyclePath = Path.Combine(dir, "Recycle");
            Constant.SavePathFile = Path.Combine(dir, "SavePath.dll");
            Constant.Web2API = web.Url;
            Constant.UserInfoData = new UsersInfo { ServerID = 3, UserIDSec = "u1" };
            // Every SaveSetting call in these tests posts to this path, so it gets a successful
            // reply by default; tests register the get path themselves.
            web.On(UpdatePath, _ => "{\"st\":true}");
            // Drops any configuration cached by an earlier test so the first GetSetting reads from
            // this test's folder.
            ClearCache();
        }

        public void Dispose()
        {
            ClearCache();
            Constant.SETTING_FIlE = oldSettingFile;
            Constant.LogFile = oldLogFile;
            Constant.RecyclePath = oldRecyclePath;
            Constant.SavePathFile = oldSavePathFile;
            Constant.Web2API = oldWeb2API;
            Constant.UserInfoData = oldUser;
            web.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// 清掉进程内缓存的配置，下次 GetSetting 从文件读
        /// </summary>
        private static void ClearCache()
        {
            // Sets the private static SettingInfo field to null by reflection; if that field is
            // renamed, GetField returns null and SetValue throws.
            typeof(SettingHelper).GetField("SettingInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        [Fact]
        public void SaveSetting_IsReadBackFromFile_AndSentToWeb()
        {
            // 无配置文件时生成默认配置并保存
            SettingInfo setting = SettingHelper.GetSetting();
            // With no file present, GetSetting writes defaults: a backup list holding 39, the
            // recycle path from Constant and the call path from the save-path settings.
            Assert.True(File.Exists(Constant.SETTING_FIlE));
            Assert.Equal(new List<int> { 39 }, setting.DataAutoBackList);
            Assert.Equal(Constant.RecyclePath, setting.RecyclePath);
            Assert.Equal(MessageManage.GetSavePath(out _).CallPath, setting.AudioPath);

            var node = new FileSaveNodeInfo { Name = "节点一", Path = Path.Combine(dir, "node") };
            setting.FileSaveNodeList = new List<FileSaveNodeInfo> { node };
            setting.BusinessFilePath = Path.Combine(dir, "business");
            SettingHelper.SaveSetting();

            // Clearing the cache forces a read from the file, so NotSame proves the values came
            // back through serialization rather than from the cached object.
            ClearCache();
            SettingInfo back = SettingHelper.GetSetting();
            Assert.NotSame(setting, back);
            FileSaveNodeInfo backNode = Assert.Single(back.FileSaveNodeList);
            Assert.Equal((node.ID, node.Name, node.Path), (backNode.ID, backNode.Name, backNode.Path));
            Assert.Equal(setting.BusinessFilePath, back.BusinessFilePath);

            // The user's UserIDSec goes in the query as uids, and the body is json= followed by
            // the URL-encoded settings; Substring(5) strips the five characters of "json=".
            var sent = web.Requests.Last(r => r.Path == UpdatePath);
            Assert.Contains("uids=u1", sent.Query);
            Assert.StartsWith("json=", sent.Body);
            Assert.Equal("节点一", JsonConvert.DeserializeObject<SettingInfo>(WebUtility.UrlDecode(sent.Body.Substring(5))).FileSaveNodeList.Single().Name);
        }

        [Fact]
        public void GetSettingFromWeb_TakesOnlyNodeList_AndKeepsLocalOnFailure()
        {
            // The local file and the web reply differ in every checked field, so each assertion
            // shows which source won.
            var local = new SettingInfo { BusinessFilePath = Path.Combine(dir, "business"), DataAutoBackList = new List<int> { 39 } };
            File.WriteAllText(Constant.SETTING_FIlE, JsonConvert.SerializeObject(local));

            var fromWeb = new SettingInfo { BusinessFilePath = "web", DataAutoBackList = new List<int> { 1 } };
            fromWeb.FileSaveNodeList.Add(new FileSaveNodeInfo { Name = "网页节点", Path = Path.Combine(dir, "web") });
            web.On(GetPath, _ => JsonConvert.SerializeObject(new ResponseUrlInfo { st = true, data = fromWeb }));
            SettingHelper.GetSettingFromWeb();
            SettingInfo setting = SettingHelper.GetSetting();
            // Only FileSaveNodeList is taken from the web; BusinessFilePath and DataAutoBackList
            // keep their local values.
            Assert.Equal("网页节点", Assert.Single(setting.FileSaveNodeList).Name);
            Assert.Equal(local.BusinessFilePath, setting.BusinessFilePath);
            Assert.Equal(new List<int> { 39 }, setting.DataAutoBackList);
            Assert.Contains("uids=u1", web.Requests.Last(r => r.Path == GetPath).Query);

            // 网页端失败：记日志，仍用本地配置
            ClearCache();
            // A reply with st false and an error message, which must end up in the log file while
            // the local file, with no nodes, stays in use.
            web.On(GetPath, _ => "{\"st\":false,\"errormsg\":\"no setting\"}");
            SettingHelper.GetSettingFromWeb();
            Assert.Empty(SettingHelper.GetSetting().FileSaveNodeList);
            Assert.Equal(local.BusinessFilePath, SettingHelper.GetSetting().BusinessFilePath);
            Assert.Contains("no setting", File.ReadAllText(Constant.LogFile));

            // 网页端无法访问：仍用本地配置，保存照样写入本地文件
            ClearCache();
            // Points the API at a port from FreePort, where the test expects nothing to answer, so
            // the fetch cannot reach the web.
            Constant.Web2API = "http://127.0.0.1:" + FakeWebApi.FreePort();
            SettingHelper.GetSettingFromWeb();
            Assert.Equal(local.BusinessFilePath, SettingHelper.GetSetting().BusinessFilePath);
            // The cached object is changed in place; SaveSetting still writes it to the local file
            // even though the web update cannot be reached.
            SettingHelper.GetSetting().BusinessFilePath = Path.Combine(dir, "moved");
            SettingHelper.SaveSetting();
            Assert.Contains("moved", File.ReadAllText(Constant.SETTING_FIlE));
        }

        [Fact]
        public void GetRecyclePath_UsesSubfolderByRule()
        {
            File.WriteAllText(Constant.SETTING_FIlE, JsonConvert.SerializeObject(new SettingInfo()));
            SettingInfo setting = SettingHelper.GetSetting();
            // Subfolder under the default recycle path; it is created only later so that both
            // outcomes can be checked.
            string subfolder = Path.Combine(Constant.RecyclePath, "Kehu51Recycle");

            setting.RecyclePath = string.Empty;
            // An empty RecyclePath falls back to Constant.RecyclePath.
            Assert.Equal(Constant.RecyclePath, SettingHelper.GetRecyclePath());

            // 设为默认目录：子目录存在才用子目录
            setting.RecyclePath = Constant.RecyclePath + Path.DirectorySeparatorChar;
            // With a trailing separator the default folder is still recognised, and while the
            // subfolder is missing the setting comes back unchanged, separator included.
            Assert.Equal(setting.RecyclePath, SettingHelper.GetRecyclePath());
            Directory.CreateDirectory(subfolder);
            Assert.Equal(subfolder, SettingHelper.GetRecyclePath());

            // 自定义目录总用子目录
            setting.RecyclePath = Path.Combine(dir, "custom");
            // For any other folder the subfolder name is appended whether or not it exists.
            Assert.Equal(Path.Combine(dir, "custom", "Kehu51Recycle"), SettingHelper.GetRecyclePath());
        }
    }
}
