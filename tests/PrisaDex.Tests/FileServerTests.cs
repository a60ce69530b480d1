/*
 * Drives the file endpoints of the shared TestServer end to end. Each test points Constant.Web2API
 * at a fresh FakeWebApi, so calls the code makes to the web side hit stubbed routes and are
 * recorded. Send posts a signed /webserver message and parses the JSON reply, PostBytes returns
 * the raw reply, and WaitFor polls background work for about fifteen seconds. The tests cover
 * chunked upload and merge, download, listings and logs, deletion into the recycle folder, client
 * settings saved to Constant.SavePathFile, /chunk byte ranges, call recording download, and the
 * background delete loop that writes ImageOrFileDelete rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrisaDex.Entity;
using PrisaDex.Helper;
using Xunit;

namespace PrisaDex.Tests
{
    /// <summary>
    /// 文件服务（/webserver、/chunk、/check）、回收站、日志、录音下载与删除文件的后台任务
    /// </summary>
    public class FileServerTests : IDisposable
    {
        private readonly TestServer server = TestServer.Instance;
        private readonly FakeWebApi api = new FakeWebApi();
        /// <summary>
        /// Day folder name in yyyyMMdd form, used by the log and recycle listings below.
        /// </summary>
        private readonly string today = DateTime.Now.ToString("yyyyMMdd");

        public FileServerTests()
        {
            Constant.Web2API = api.Url;
            // UserIDSec "uid1" is what the web calls are expected to send as ?uids=uid1.
            Constant.UserInfoData = new UsersInfo { ServerID = 1, UserIDSec = "uid1" };
        }

        public void Dispose()
        {
            api.Dispose();
        }

        private JObject Send(object message, string query = "")
        {
            return JObject.Parse(server.Post(server.SignedUrl("/webserver", query), JsonConvert.SerializeObject(message)));
        }

        private byte[] PostBytes(string url, object message)
        {
            var content = new StringContent(JsonConvert.SerializeObject(message), Encoding.UTF8, "application/json");
            // Blocking on Result keeps the helper synchronous. The reply is read as bytes so that
            // binary file content is compared unchanged.
            return server.Client.PostAsync(url, content).Result.Content.ReadAsByteArrayAsync().Result;
        }

        private static void WaitFor(Func<bool> done)
        {
            // 150 polls of 100 ms, about 15 seconds. The final Assert fails the test if the
            // condition never became true.
            for (int i = 0; i < 150 && !done(); i++)
            {
                Thread.Sleep(100);
            }
            Assert.True(done());
        }

        [Fact]
        public void Upload_Download_List_Delete_Log()
        {
            // 50000 bytes are sent in three chunks of at most 20000: bytes 0–19999, 20000–39999
            // and 40000–49999. The count parameter is one-based.
            byte[] content = Enumerable.Range(0, 50000).Select(x => (byte)(x * 7)).ToArray();
            string name = "up" + Guid.NewGuid().ToString("N") + ".txt";
            for (int i = 0; i < 3; i++)
            {
                var chunk = new { messagetype = 1, filename = name, base64 = Convert.ToBase64String(content.Skip(i * 20000).Take(20000).ToArray()) };
                Assert.Equal("success", server.Post(server.SignedUrl("/webserver", "&count=" + (i + 1)), JsonConvert.SerializeObject(chunk)));
            }
            // Merging with total=3 returns a tuple serialized as Item1..Item4: the file key, the
            // save base path, and the full stored path, which is base, then the first eight
            // characters of the key, then the key.
            JObject merged = Send(new { messagetype = 2, filename = name, filetype = "file", fromusername = "tester" }, "&total=3");
            string key = (string)merged["Item1"], basePath = (string)merged["Item3"];
            Assert.Equal(MessageManage.GetSavePath(out _).FilePath, basePath);
            Assert.Equal(Path.Combine(basePath, key.Substring(0, 8), key), (string)merged["Item4"]);
            // The stored file holds ten zero bytes before the uploaded content.
            Assert.Equal(new byte[10].Concat(content), File.ReadAllBytes((string)merged["Item4"]));
            // The chunk folder under ChunkTemp may be removed after the merge returns, hence the
            // poll.
            WaitFor(() => !Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChunkTemp", name)));

            string broken = "br" + Guid.NewGuid().ToString("N");
            // Only chunk 1 of a declared total of 2 is sent, so the merge must report the upload
            // as damaged.
            server.Post(server.SignedUrl("/webserver", "&count=1"), JsonConvert.SerializeObject(new { messagetype = 1, filename = broken, base64 = "AAAA" }));
            Assert.Equal("文件上传时发生损坏，请重新上传", (string)Send(new { messagetype = 2, filename = broken, filetype = "file" }, "&total=2")["Item1"]);

            var download = new { messagetype = 4, filekey = key, filename = name, filetype = "file", path = basePath, fromusername = "tester", viewtype = "download", getbyte = 0 };
            // getbyte=0 returns base64 text and getbyte=1 returns raw bytes. Both equal the
            // uploaded content without the ten-byte prefix.
            Assert.Equal(Convert.ToBase64String(content), server.Post(server.SignedUrl("/webserver"), JsonConvert.SerializeObject(download)));
            Assert.Equal(content, PostBytes(server.SignedUrl("/webserver"), new { messagetype = 4, filekey = key, filename = name, filetype = "file", path = basePath, getbyte = 1 }));

            // messagetype 13 lists the keys in a sub-folder, and 16 lists the folder names under
            // the base path.
            Assert.Contains(key, Send(new { messagetype = 13, path = key.Substring(0, 8), filetype = "file" })["backinfo"].Select(x => (string)x["filekey"]));
            Assert.Contains(key.Substring(0, 8), Send(new { messagetype = 16, path = basePath })["backinfo"].Select(x => (string)x["name"]));

            // 14 lists log days and 15 lists the entries of one day. This key must have exactly
            // upload, download and view, in that order.
            Assert.Contains(today, Send(new { messagetype = 14 })["backinfo"].Select(x => (string)x));
            var actions = Send(new { messagetype = 15, path = today })["backinfo"].Where(x => (string)x["key"] == key).Select(x => (string)x["action"]);
            Assert.Equal(new[] { "上传", "下载", "查看" }, actions);

            // 跳出保存目录的key（指向本程序的Bind.dll）：下载与删除都不处理
            string bind = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Bind.dll");
            // The key is an absolute path outside the save folder. Download returns an empty
            // reply, delete answers nofound, and the file stays.
            Assert.Equal(string.Empty, server.Post(server.SignedUrl("/webserver"), JsonConvert.SerializeObject(new { messagetype = 4, filekey = bind, filetype = "file", path = basePath })));
            Assert.Equal("nofound", (string)Send(new { messagetype = 21, filekey = bind, path = basePath })["errormsg"]);
            Assert.True(File.Exists(bind));

            // The first delete succeeds with an empty errormsg and removes the file. The second
            // delete finds nothing.
            Assert.Equal(string.Empty, (string)Send(new { messagetype = 21, filekey = key, path = basePath })["errormsg"]);
            Assert.False(File.Exists(Path.Combine(basePath, key.Substring(0, 8), key)));
            Assert.Equal("nofound", (string)Send(new { messagetype = 21, filekey = key, path = basePath })["errormsg"]);
            // 22 lists recycle days and 23 the items of one day. The recycled copy sits in the
            // recycle path under today's folder.
            Assert.Contains(today, Send(new { messagetype = 22 })["backinfo"].Select(x => (string)x));
            JToken deleted = Send(new { messagetype = 23, path = today })["backinfo"].Single(x => (string)x["name"] == key);
            string recycleDir = Path.GetDirectoryName((string)deleted["fullpath"]);
            Assert.Equal(Path.Combine(SettingHelper.GetRecyclePath(), today), recycleDir);
            // 24 reads from the recycle folder, as base64 or, with getbyte=1, as raw bytes.
            Assert.Equal(Convert.ToBase64String(content), server.Post(server.SignedUrl("/webserver"), JsonConvert.SerializeObject(new { messagetype = 24, filekey = key, filename = key, path = recycleDir })));
            Assert.Equal(content, PostBytes(server.SignedUrl("/webserver"), new { messagetype = 24, filekey = key, filename = key, path = recycleDir, getbyte = 1 }));
        }

        [Fact]
        public void ClientBaseInfo_Saved_And_WrongSign_Changes_Nothing()
        {
            // The saved-path file is kept so that the finally block can restore it after
            // messagetype 17 changes the image folder.
            string saved = File.ReadAllText(Constant.SavePathFile);
            string imgPath = Path.Combine(Path.GetTempPath(), "img" + Guid.NewGuid().ToString("N"));
            try
            {
                // A sign of "0123" does not match, so both endpoints answer with the signature
                // error and the file must stay as it was.
                string url = server.Url + "/webserver?t=1&sign=0123";
                Assert.Equal("签名错误", server.Post(url, JsonConvert.SerializeObject(new { messagetype = 20, data = "1" })));
                Assert.Equal("签名错误", server.Post(server.Url + "/chunk?count=1&size=1", "{}"));
                Assert.Equal(saved, File.ReadAllText(Constant.SavePathFile));

                // 20 with data "1" turns on AutoDownLoad, 17 sets the image folder and creates it,
                // and 12 reads both back.
                Assert.True((bool)Send(new { messagetype = 20, data = "1" })["backinfo"]["AutoDownLoad"]);
                Assert.Equal(string.Empty, (string)Send(new { messagetype = 17, filetype = "img", path = imgPath })["errormsg"]);
                JToken info = Send(new { messagetype = 12 })["backinfo"];
                Assert.True((bool)info["AutoDownLoad"]);
                Assert.Equal(imgPath, (string)info["ImgPath"]);
                Assert.True(Directory.Exists(imgPath));

                // /chunk 按当前的保存目录读取：改过的图片目录中的文件
                string key = MessageManage.SaveFile(Encoding.UTF8.GetBytes("0123"), "m.bin", "img", "tester", MessageManage.GetSavePath(out _), out _);
                // count=2 with size=2 reads from offset (2-1)*2 = 2, so the reply for "0123" is
                // "23".
                Assert.Equal(Encoding.UTF8.GetBytes("23"), PostBytes(server.SignedUrl("/chunk", "&count=2&size=2"), new { filekey = key, path = imgPath }));
            }
            finally
            {
                File.WriteAllText(Constant.SavePathFile, saved);
                Utils.DeleteFolder(imgPath);
            }
        }

        [Fact]
        public void Chunk_Returns_Part_Of_Stored_File_And_Check_Answers()
        {
            // /check answers a plain GET that carries no signature.
            Assert.Equal("success", server.Client.GetStringAsync(server.Url + "/check").Result);
            PathInfo pathInfo = MessageManage.GetSavePath(out _);
            byte[] content = Encoding.UTF8.GetBytes("0123456789abcdef");
            string key = MessageManage.SaveFile(content, "c.bin", "img", "tester", pathInfo, out string savepath);
            var message = new { filekey = key, path = pathInfo.ImgPath };
            // The offset is (count-1)*size. Count 2 with size 4 gives offset 4 and "4567". Size 12
            // gives offset 12, where only "cdef" remains.
            Assert.Equal(Encoding.UTF8.GetBytes("4567"), PostBytes(server.SignedUrl("/chunk", "&count=2&size=4"), message));
            Assert.Equal(Encoding.UTF8.GetBytes("cdef"), PostBytes(server.SignedUrl("/chunk", "&count=2&size=12"), message));

            // 不在图片或文件目录下的文件不返回
            string other = Path.Combine(Path.GetTempPath(), "chunk" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(other, key.Substring(0, 8)));
            File.Copy(savepath, Path.Combine(other, key.Substring(0, 8), key));
            // Same folder layout and key, but a path outside the image and file folders yields an
            // empty reply.
            Assert.Empty(PostBytes(server.SignedUrl("/chunk", "&count=1&size=4"), new { filekey = key, path = other }));
            Utils.DeleteFolder(other);
        }

        [Fact]
        public void CallRecords_Downloaded_And_LocalDiskPath_Sent()
        {
            // The key includes a sub-folder, and the file is expected at the audio path joined
            // with the whole key.
            string filekey = "20240105/rec" + Guid.NewGuid().ToString("N") + ".mp3";
            // DownLoadMode and DateRange from this setting are expected in the list request body
            // as mode=2, start and end.
            api.On("/Api/WebRtc/Setting/GetRecordTimeSetting.aspx", body => "{\"st\":true,\"data\":{\"DownLoadMode\":2,\"DateRange\":\"2024-01-01,2024-01-31\"}}");
            api.On("/Api/WebRtc/GetCallRecordList.aspx", body => JsonConvert.SerializeObject(new { st = true, data = new[] { new { filekey, url = api.Url + "/rec.mp3" } } }));
            api.On("/rec.mp3", body => "RECORDING");
            api.On("/Api/WebRtc/SaveLocalDiskPath.aspx", body => "{\"st\":true}");

            MessageManage.StartDownLoadCallRecord(Constant.UserInfoData);
            string file = Path.Combine(SettingHelper.GetAudioPath(), filekey);
            // 19 bytes is ten zero bytes plus the nine of "RECORDING". The download runs in the
            // background, hence the poll.
            WaitFor(() => File.Exists(file) && new FileInfo(file).Length == 19);
            Assert.Equal(new byte[10].Concat(Encoding.UTF8.GetBytes("RECORDING")), File.ReadAllBytes(file));
            var list = api.Requests.First(x => x.Path == "/Api/WebRtc/GetCallRecordList.aspx");
            Assert.Equal("?uids=uid1", list.Query);
            Assert.Equal("key=" + TestServer.BindKey + "&mode=2&start=2024-01-01&end=2024-01-31", list.Body);

            MessageManage.SaveLocalDiskPath(Constant.UserInfoData, "dev1", "D:\\录音 & call", "call", 1);
            var save = api.Requests.Single(x => x.Path == "/Api/WebRtc/SaveLocalDiskPath.aspx");
            Assert.Equal("?uids=uid1", save.Query);
            // The path is expected percent-encoded, so the space, the ampersand and the Chinese
            // characters stay inside one form field.
            Assert.Equal("key=dev1&path=" + Uri.EscapeDataString("D:\\录音 & call") + "&type=call&havefile=1", save.Body);
        }

        [Fact]
        public void DeleteLoop_Removes_Files_Tells_Web_And_Records_Rows()
        {
            SqlHelper.CheckDataBase();
            SqlHelper.CreateDataBase("Renbetor_Common");
            // Eight columns. Only the first, ImageOrFileID, is the non-nullable primary key.
            var layout = new[] { ("ImageOrFileID", "int"), ("CompanyID", "int"), ("MimeType", "varchar"), ("FileKey", "varchar"), ("ClientKey", "varchar"), ("ClientPath", "varchar"), ("DeleteTime", "datetime"), ("State", "int") }
                .Select((x, i) => new TableInfo { COLUMN_NAME = x.Item1, DATA_TYPE = x.Item2, CHARACTER_MAXIMUM_LENGTH = 200, IS_NULLABLE = i == 0 ? "NO" : "YES", IS_PK = i == 0 }).ToList();
            // Only ImageOrFileDelete gets a layout, and every other table gets st false.
            // Requests.Last() is the current request because FakeWebApi records each request
            // before calling its handler.
            api.On("/Api/WebRtc/UpdateHistory/GetTableInfo.aspx", body => api.Requests.Last().Query.EndsWith("tablename=ImageOrFileDelete")
                ? JsonConvert.SerializeObject(new { st = true, data = layout }) : "{\"st\":false,\"errormsg\":\"other table\"}");
            SqlHelper.CheckAllTable(Constant.UserInfoData, out _);

            PathInfo pathInfo = MessageManage.GetSavePath(out _);
            string key = MessageManage.SaveFile(new byte[] { 1, 2, 3 }, "d.png", "img", "tester", pathInfo, out string stored);
            SettingInfo setting = SettingHelper.GetSetting();
            string oldBusiness = setting.BusinessFilePath;
            // The setting object is changed in place, and GetRealBusinessPath is expected to
            // follow it. The old value is restored in finally.
            setting.BusinessFilePath = Path.Combine(Path.GetTempPath(), "biz" + Guid.NewGuid().ToString("N"));
            string business = Path.Combine(SettingHelper.GetRealBusinessPath(), "客户", "合同.txt");
            Utils.MakeFile(business, "doc");
            // Random ids keep this run's rows apart from rows left in the table by earlier runs.
            // id2 = id1 + 1 stays below int.MaxValue.
            int id1 = new Random().Next(100000000, 900000000), id2 = id1 + 1;
            // One row names a stored image by its key. The other names a business file by a path
            // relative to the business folder, with an empty key.
            var rows = new[] { new { ImageOrFileID = id1, FileKey = key, ClientPath = pathInfo.ImgPath }, new { ImageOrFileID = id2, FileKey = "", ClientPath = "\\客户\\合同.txt" } };
            var dt = rows.Select(x => new { x.ImageOrFileID, CompanyID = 7, MimeType = "image/png", x.FileKey, ClientKey = TestServer.BindKey, x.ClientPath, DeleteTime = DateTime.Now, State = 1 });
            // The same rows are sent as both dt and list.
            api.On("/Api/WebRtc/GetDeleteFileNew.aspx", body => JsonConvert.SerializeObject(new { st = true, data = new { dt, list = dt } }));
            api.On("/Api/WebRtc/DeleteFile.aspx", body => "{\"st\":true}");

            // new JsManage(null)的构造函数编译时要加载PresentationFramework（Start字段），Linux上没有：不经构造函数建对象，isStop取其初始值
            var jsManage = (JsManage)RuntimeHelpers.GetUninitializedObject(typeof(JsManage));
            typeof(JsManage).GetField("isStop", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(jsManage, true);
            try
            {
                jsManage.StartDeleteFile();
                // The loop counts as done once both rows appear in ImageOrFileDelete.
                WaitFor(() => SqlHelper.ReturnResult("SELECT COUNT(1) FROM Renbetor_Common.ImageOrFileDelete WHERE ImageOrFileID IN (@a,@b)",
                    new[] { new MySqlParameter("@a", id1), new MySqlParameter("@b", id2) }) == "2");
            }
            finally
            {
                jsManage.Close();
                Utils.DeleteFolder(setting.BusinessFilePath);
                setting.BusinessFilePath = oldBusiness;
            }
            // The image is expected to move into today's recycle folder and the business file to
            // be removed. The web side should be told both ids in one comma-separated call.
            Assert.False(File.Exists(stored));
            Assert.True(File.Exists(Path.Combine(SettingHelper.GetRecyclePath(), today, key)));
            Assert.False(File.Exists(business));
            var told = api.Requests.Single(x => x.Path == "/Api/WebRtc/DeleteFile.aspx");
            Assert.Equal("?uids=uid1", told.Query);
            Assert.Equal("ids=" + id1 + "," + id2, told.Body);
            Assert.Equal("key=" + TestServer.BindKey, api.Requests.First(x => x.Path == "/Api/WebRtc/GetDeleteFileNew.aspx").Body);
        }
    }
}
