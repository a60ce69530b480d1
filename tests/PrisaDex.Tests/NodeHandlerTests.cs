/*
 * Exercises the /filesavenode and /business handlers through the shared TestServer against a local
 * MariaDB. For each table, the constructor points the GetTableInfo route of a FakeWebApi at a
 * layout built from an entity type and then creates that table. It also redirects the storage
 * node, recycle and business folders of the live setting into a temp folder. Call wraps each
 * action and its JSON body in an ApiRequestInfo and posts it signed. Dispose restores those three
 * setting fields and Web2API, then deletes the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrisaDex.DAO;
using PrisaDex.Entity;
using PrisaDex.Helper;
using Xunit;

namespace PrisaDex.Tests
{
    /// <summary>
    /// /filesavenode 与 /business：经真实的WebServer+Router，数据存入本机MariaDB
    /// </summary>
    public class NodeHandlerTests : IDisposable
    {
        private readonly FakeWebApi fake = new FakeWebApi();
        private readonly TestServer server = TestServer.Instance;
        private readonly string oldWeb2API = Constant.Web2API;
        /// <summary>
        /// A fresh Guid folder per test instance holds the node, recycle and business files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "nodes-" + Guid.NewGuid().ToString("N"));
        private readonly SettingInfo oldSetting;
        private readonly FileSaveNodeInfo node;

        public NodeHandlerTests()
        {
            Constant.Web2API = fake.Url;
            var user = new UsersInfo { ServerID = 1, UserIDSec = "u1" };
            SqlHelper.CreateDataBase("Renbetor_Common");
            SqlHelper.CreateDataBase("Renbetor_Team");
            SqlHelper.CheckDataBase();
            // Table name, the entity whose properties give the columns, and the primary key
            // column.
            var tables = new (string Name, Type Entity, string Pk)[]
            {
                (NetDiskDAO.TableName, typeof(NetDiskInfo), "FID"),
                (NetDiskEditHistoryDAO.TableName, typeof(NetDiskEditHistoryInfo), "EID"),
                (NetDiskOperateLogDAO.TableName, typeof(NetDiskOperateLogInfo), "ID"),
                (CustomersDAO.TableName, typeof(Customer), "CusID"),
            };
            foreach (var table in tables)
            {
                // The route is replaced on each pass, so it must be set before the matching
                // CheckAndCreateTable call.
                fake.On("/Api/WebRtc/UpdateHistory/GetTableInfo.aspx", _ => Layout(table.Entity, table.Pk));
                Assert.True(SqlHelper.CheckAndCreateTable(user, table.Name, false, false, out string errormsg), errormsg);
            }
            if (!File.Exists(Constant.SETTING_FIlE))
            {
                // Ensures a setting file exists before GetSetting reads it.
                Utils.MakeFile(Constant.SETTING_FIlE, "{}");
            }
            SettingInfo setting = SettingHelper.GetSetting();
            // A deep copy made by a JSON round trip, because the object from GetSetting is changed
            // in place just below and later restored from this copy.
            oldSetting = JsonConvert.DeserializeObject<SettingInfo>(JsonConvert.SerializeObject(setting));
            node = new FileSaveNodeInfo { Name = "node", Path = Path.Combine(dir, "node") };
            setting.FileSaveNodeList = new List<FileSaveNodeInfo> { node };
            setting.RecyclePath = Path.Combine(dir, "recycle");
            setting.BusinessFilePath = Path.Combine(dir, "business");
        }

        public void Dispose()
        {
            SettingInfo setting = SettingHelper.GetSetting();
            setting.FileSaveNodeList = oldSetting.FileSaveNodeList;
            setting.RecyclePath = oldSetting.RecyclePath;
            setting.BusinessFilePath = oldSetting.BusinessFilePath;
            Constant.Web2API = oldWeb2API;
            fake.Dispose();
            Utils.DeleteFolder(dir);
        }

        [Fact]
        public void FileSaveNode_EveryActionOnANode_KeepsNetDiskRows()
        {
            Directory.CreateDirectory(Path.Combine(node.Path, "sub"));
            File.WriteAllText(Path.Combine(node.Path, "a.txt"), "first");
            // Bind id, used as the third argument of the NetDisk lookup.
            string key = Utils.GetBindID();

            // 列表：文件夹docType为5，文件取得FID，再列一次不会重复添加
            var list = (JArray)Call("/filesavenode", "list", new { nodeid = node.ID, path = "" })["data"];
            // Folders come before files. A folder has docType 5, and the file gets a fid recorded
            // with ClientPath node id + "\a.txt".
            Assert.Equal(new[] { "sub", "a.txt" }, list.Select(x => (string)x["fName"]));
            Assert.Equal(5, (int)list[0]["docType"]);
            int fidA = (int)list[1]["fid"];
            Assert.Equal(node.ID + "\\a.txt", NetDiskDAO.GetFileInfo(fidA).ClientPath);
            Assert.Equal(fidA, NetDiskDAO.GetFileInfo(Utils.GetMD5File(Path.Combine(node.Path, "a.txt")), node.ID + "\\a.txt", key).FID);
            // Listing again, here without a path, returns the same fid rather than a new row.
            Assert.Equal(fidA, (int)Call("/filesavenode", "list", new { nodeid = node.ID })["data"][1]["fid"]);

            // 上传新文件记操作日志1，再上传同名文件为编辑：历史版本、md5更新、操作日志2
            var user = new { userid = 7, username = "tester", companyid = 3 };
            // The first upload creates the row and logs operate type 1. nodePath is relative to
            // the node, and the MIME type follows from the .txt name.
            var up = Call("/filesavenode", "upload", new { nodeid = node.ID, path = "sub", name = "b.txt", base64 = B64("one"), user.userid, user.username })["data"];
            int fid = (int)up["fid"];
            Assert.Equal("sub", (string)up["nodePath"]);
            Assert.Equal("text/plain", (string)up["mimeType"]);
            Assert.Equal("one", File.ReadAllText(Path.Combine(node.Path, "sub", "b.txt")));
            // The same name again keeps the fid. The row's md5 matches the new 4-byte content, one
            // history version exists, and operate type 2 is logged.
            Assert.Equal(fid, (int)Call("/filesavenode", "upload", new { nodeid = node.ID, path = "sub", name = "b.txt", base64 = B64("two!"), user.userid, user.username })["data"]["fid"]);
            string md5 = Utils.GetMD5File(Path.Combine(node.Path, "sub", "b.txt"));
            Assert.Equal(fid, NetDiskDAO.GetFileInfo(md5, node.ID + "\\sub\\b.txt", key).FID);
            NetDiskEditHistoryInfo version = Assert.Single(NetDiskEditHistoryDAO.GetList(fid));
            Assert.Equal((md5, 4L, "tester"), (version.FileMD5, version.FileSize, version.UserName));
            Assert.Equal(new[] { 2, 1 }, NetDiskOperateLogDAO.GetList(fid).Select(x => x.OperateType).OrderByDescending(x => x));

            // 信息、下载、编辑历史、操作日志
            Assert.Equal("b.txt", (string)Call("/filesavenode", "info", new { fid })["data"]["fName"]);
            Assert.Equal(B64("two!"), (string)Call("/filesavenode", "download", new { fid })["data"]);
            var history = (JArray)Call("/filesavenode", "history", new { fid })["data"];
            Assert.Equal(version.EID, (int)history.Single()["EID"]);
            Assert.NotEmpty((string)history[0]["ShowCreateTime"]);
            var log = (JArray)Call("/filesavenode", "log", new { fid })["data"];
            // Operate types 1 and 2 are shown as upload and modify.
            Assert.Equal(new[] { "上传", "修改" }, log.Select(x => (string)x["OperateTypeText"]).OrderBy(x => x));
            // deletehistory removes the version row entirely.
            Assert.True((bool)Call("/filesavenode", "deletehistory", new { eid = version.EID })["st"]);
            Assert.Null(NetDiskEditHistoryDAO.GetModel(version.EID));

            // 删除到回收站，回收站列表中可见，操作日志6
            Assert.True((bool)Call("/filesavenode", "delete", new { fid, user.userid })["st"]);
            Assert.False(File.Exists(Path.Combine(node.Path, "sub", "b.txt")));
            var recycled = ((JArray)Call("/filesavenode", "recycle", new { })["data"]).Single(x => (int)x["fid"] == fid);
            Assert.Equal(("b.txt", node.ID + "\\sub\\b.txt"), ((string)recycled["fName"], (string)recycled["clientPath"]));
            Assert.NotEmpty((string)recycled["deleteTime"]);
            Assert.Contains(NetDiskOperateLogDAO.GetList(fid), x => x.OperateType == 6);

            // 跳出节点的路径、未知的节点、错误的签名
            Assert.Equal("路径错误", (string)Call("/filesavenode", "list", new { nodeid = node.ID, path = "../" })["errormsg"]);
            Assert.Equal("路径错误", (string)Call("/filesavenode", "upload", new { nodeid = node.ID, path = "sub", name = "..\\..\\x.txt", base64 = B64("x") })["errormsg"]);
            Assert.False(File.Exists(Path.Combine(dir, "x.txt")));
            Assert.Equal("存储节点不存在", (string)Call("/filesavenode", "list", new { nodeid = "none" })["errormsg"]);
            Assert.Equal("签名错误", server.Post(server.Url + "/filesavenode?t=1&sign=0", "{}"));
        }

        [Fact]
        public void FileSaveNode_ListsOnFirstInstall_WithoutSequenceDatabase()
        {
            // 首次安装（JsManage.AfterInstall(true)）不调用SqlHelper.CheckDataBase：没有Renbetor_Sequence库，网盘表为空
            SqlHelper.ExecuteNonQuery("DROP DATABASE IF EXISTS Renbetor_Sequence", null);
            // The tables are emptied, so the first listed file is expected to get fid 1.
            foreach (string table in new[] { NetDiskDAO.TableName, NetDiskEditHistoryDAO.TableName, NetDiskOperateLogDAO.TableName })
            {
                SqlHelper.ExecuteNonQuery("DELETE FROM " + table, null);
            }
            Utils.MakeFile(Path.Combine(node.Path, "a.txt"), "first");
            JObject reply = Call("/filesavenode", "list", new { nodeid = node.ID, path = "" });
            // The errormsg is shown if the listing fails.
            Assert.True((bool)reply["st"], (string)reply["errormsg"]);
            Assert.Equal(1, (int)reply["data"].Single()["fid"]);
        }

        [Fact]
        public void Business_ListUploadDownloadDelete_InACustomerFolder()
        {
            // A random customer id, removed in finally, so that the folder and the row belong to
            // this run only.
            int cusId = new Random().Next(100000000, 999999999);
            SqlHelper.ExecuteNonQuery("INSERT INTO " + CustomersDAO.TableName + " (CusID, CusName) VALUES (@id, 'cus')", new[] { new MySqlParameter("@id", cusId) });
            try
            {
                // The business path is a backslash followed by the customer id as the folder name.
                var up = Call("/business", "upload", new { path = "\\" + cusId, name = "c.txt", base64 = B64("doc") })["data"];
                Assert.Equal("\\" + cusId + "\\c.txt", (string)up["nodePath"]);
                Assert.Equal("doc", File.ReadAllText(Path.Combine(SettingHelper.GetRealBusinessPath(), cusId.ToString(), "c.txt")));

                // The root listing returns folders in Item1 and, in Item2, the customer rows that
                // match them by id.
                var root = Call("/business", "list", new { path = "" })["data"];
                Assert.Equal(cusId.ToString(), (string)root["Item1"].Single()["fName"]);
                Assert.Equal("cus", (string)root["Item2"].Single()["CusName"]);
                // Inside the customer folder, Item1 lists the files and Item2 still carries that
                // customer.
                var folder = Call("/business", "list", new { path = "\\" + cusId })["data"];
                Assert.Equal(("c.txt", cusId), ((string)folder["Item1"].Single()["fName"], (int)folder["Item2"].Single()["CusID"]));

                string clientPath = (string)up["nodePath"];
                Assert.Equal(B64("doc"), (string)Call("/business", "download", new { path = clientPath })["data"]);
                Assert.True((bool)Call("/business", "delete", new { path = clientPath })["st"]);
                Assert.False(File.Exists(Path.Combine(SettingHelper.GetRealBusinessPath(), cusId.ToString(), "c.txt")));

                File.WriteAllText(Path.Combine(dir, "secret.txt"), "s");
                // Paths with .. segments are refused for both download and delete, and the file in
                // the temp folder survives.
                Assert.Equal("路径错误", (string)Call("/business", "download", new { path = "\\..\\..\\secret.txt" })["errormsg"]);
                Assert.Equal("路径错误", (string)Call("/business", "delete", new { path = "\\..\\..\\secret.txt" })["errormsg"]);
                Assert.True(File.Exists(Path.Combine(dir, "secret.txt")));
            }
            finally
            {
                SqlHelper.ExecuteNonQuery("DELETE FROM " + CustomersDAO.TableName + " WHERE CusID = @id", new[] { new MySqlParameter("@id", cusId) });
            }
        }

        private JObject Call(string path, string action, object body)
        {
            // The body is serialized twice: first to a JSON string, then as a field of
            // ApiRequestInfo.
            string reply = server.Post(server.SignedUrl(path), JsonConvert.SerializeObject(new ApiRequestInfo { action = action, body = JsonConvert.SerializeObject(body) }));
            return JObject.Parse(reply);
        }

        private static string B64(string text)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text));
        }

        /// <summary>
        /// Only CusID and CusName, which is enough for Layout to describe the customer table that
        /// the test inserts into.
        /// </summary>
        private class Customer
        {
            public int CusID { get; set; }
            public string CusName { get; set; }
        }

        /// <summary>
        /// 按实体的列给出表结构（GetTableInfo.aspx的应答）
        /// </summary>
        private static string Layout(Type entity, string pk)
        {
            // A property type missing from this map makes the indexer throw KeyNotFoundException.
            var types = new Dictionary<Type, string> { { typeof(int), "int" }, { typeof(long), "bigint" }, { typeof(string), "varchar" }, { typeof(DateTime), "datetime" }, { typeof(bool), "bit" } };
            // Properties marked NotDBColumn are skipped. Every column is non-nullable with length
            // 300, and the column named pk is the primary key.
            var columns = entity.GetProperties().Where(x => !Attribute.IsDefined(x, typeof(NotDBColumnAttribute)))
                .Select(x => new TableInfo { COLUMN_NAME = x.Name, DATA_TYPE = types[x.PropertyType], CHARACTER_MAXIMUM_LENGTH = 300, IS_NULLABLE = "NO", IS_PK = x.Name == pk });
            return JsonConvert.SerializeObject(new ResponseUrlInfo { st = true, data = columns });
        }
    }
}
