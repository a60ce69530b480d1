/*
 * Runs PrisaDex's database code against a local MySQL server while a FakeWebApi answers as the web
 * end, supplying table layouts and change records. NewFake creates the Renbetor_Common and
 * Renbetor_Team databases and answers GetTableInfo from Layouts. It also points Constant.Web2API
 * at the fake, so SqlHelper's table checks fetch their layouts from it. The first test builds
 * tables from those layouts and round-trips rows through NetDiskEditHistoryDAO. The second serves
 * Customers changes in pages and runs one backup round, then checks the business table, the dated
 * history tables, the stored position and the history search. The third writes decimal and date
 * values into a business table.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Web;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Entity;
using PrisaDex.Helper;
using Xunit;

namespace PrisaDex.Tests
{
    /// <summary>
    /// 本地MySQL：建表、DAO、数据备份和历史查询
    /// </summary>
    public class BackupTests
    {
        private static readonly UsersInfo User = new UsersInfo { ServerID = 1, UserIDSec = "u1" };

        /// <summary>
        /// Keys are the table part of each DAO TableName, the text after the dot; Customers is
        /// written out by hand, with an nvarchar(50) name column.
        /// </summary>
        private static readonly Dictionary<string, List<TableInfo>> Layouts = new Dictionary<string, List<TableInfo>>
        {
            ["ImageOrFileDelete"] = Layout(typeof(ImageOrFileDeleteInfo)),
            ["NetDisk"] = Layout(typeof(NetDiskInfo)),
            ["NetDiskEditHistory"] = Layout(typeof(NetDiskEditHistoryInfo)),
            ["NetDiskOperateLog"] = Layout(typeof(NetDiskOperateLogInfo)),
            ["Customers"] = new List<TableInfo>
            {
                new TableInfo { COLUMN_NAME = "CusID", DATA_TYPE = "int", IS_NULLABLE = "NO", IS_PK = true },
                new TableInfo { COLUMN_NAME = "CusName", DATA_TYPE = "nvarchar", CHARACTER_MAXIMUM_LENGTH = 50, IS_NULLABLE = "YES" }
            }
        };

        /// <summary>
        /// 实体的数据库字段作为网页端返回的表结构，第一个字段为主键
        /// </summary>
        private static List<TableInfo> Layout(Type type)
        {
            // Any property type missing from this map, such as decimal or int?, makes the lookup
            // throw; that fails the static Layouts initializer and with it every test in the
            // class.
            var types = new Dictionary<Type, string> { [typeof(int)] = "int", [typeof(long)] = "bigint", [typeof(string)] = "varchar", [typeof(DateTime)] = "datetime", [typeof(bool)] = "bit" };
            // Properties marked NotDBColumn are filtered out before numbering, so i == 0 is the
            // first stored column; every column gets a maximum length of -1.
            return type.GetProperties().Where(x => !Attribute.IsDefined(x, typeof(NotDBColumnAttribute)))
                .Select((x, i) => new TableInfo { COLUMN_NAME = x.Name, DATA_TYPE = types[x.PropertyType], CHARACTER_MAXIMUM_LENGTH = -1, IS_NULLABLE = i == 0 ? "NO" : "YES", IS_PK = i == 0 })
                .ToList();
        }

        /// <summary>
        /// 网页端：按tablename返回表结构，refused中的表拒绝
        /// </summary>
        private static FakeWebApi NewFake(HashSet<string> refused)
        {
            SqlHelper.CreateDataBase("Renbetor_Common");
            SqlHelper.CreateDataBase("Renbetor_Team");
            SqlHelper.CheckDataBase();
            var fake = new FakeWebApi();
            fake.On("/Api/WebRtc/UpdateHistory/GetTableInfo.aspx", _ =>
            {
                // The handler gets no query itself, so it reads tablename from the last request
                // the fake recorded; this relies on the current request already being in Requests.
                string name = HttpUtility.ParseQueryString(fake.Requests.Last().Query)["tablename"];
                // A refused table gets st false with errormsg "<name>不存在", for example NetDisk不存在;
                // a name that is not in Layouts throws inside the handler.
                return JsonConvert.SerializeObject(refused.Contains(name) ? new ResponseUrlInfo { errormsg = name + "不存在" } : new ResponseUrlInfo { st = true, data = Layouts[name] });
            });
            // Points the code under test at the fake for the rest of the test; the caller disposes
            // the fake with using.
            Constant.Web2API = fake.Url;
            return fake;
        }

        [Fact]
        public void CheckAllTableCreatesTablesFromWebLayoutsAndDaoReadsRows()
        {
            // The handler holds this same set, so clearing it later lets NetDisk through in the
            // next round.
            var refused = new HashSet<string> { "NetDisk" };
            using var fake = NewFake(refused);
            string[] names = { ImageOrFileDeleteDAO.TableName, NetDiskDAO.TableName, NetDiskEditHistoryDAO.TableName, NetDiskOperateLogDAO.TableName };
            foreach (string name in names)
            {
                // Dropping each table and removing its CheckTableDic entry means the check cannot
                // answer from the cache and must create the table again.
                SqlHelper.ExecuteNonQuery("DROP TABLE IF EXISTS " + name, null);
                SqlHelper.CheckTableDic.Remove(name);
            }

            SqlHelper.CheckAllTable(User, out string errormsg);
            // The assertions expect the refusal to be reported, ImageOrFileDelete to be created,
            // and both NetDisk and NetDiskEditHistory to be left missing.
            Assert.Equal("NetDisk不存在", errormsg);
            Assert.True(SqlHelper.CheckTable(ImageOrFileDeleteDAO.TableName));
            Assert.False(SqlHelper.CheckTable(NetDiskDAO.TableName));
            Assert.False(SqlHelper.CheckTable(NetDiskEditHistoryDAO.TableName));

            refused.Clear();
            SqlHelper.CheckAllTable(User, out errormsg);
            // errormsg is empty, not null, when every layout is found.
            Assert.Equal(string.Empty, errormsg);
            foreach (string name in names)
            {
                // Split('.')[1] turns a database-qualified name such as db.NetDisk into NetDisk to
                // find its layout; the columns must come back in layout order.
                Assert.Equal(Layouts[name.Split('.')[1]].Select(x => x.COLUMN_NAME), CommonDAO.GetTableInfo(name).Select(x => x.COLUMN_NAME));
            }
            // The UpdateDataInfo table, which holds each backup's position, must also exist with
            // these four columns in this order.
            Assert.Equal(new[] { "TableID", "LastTime", "GetDataTime", "LastIndexID" }, CommonDAO.GetTableInfo(UpdateDataInfoDAO.TableName).Select(x => x.COLUMN_NAME));

            int fid = SequenceHelpers.FID();
            // A FileSize of 5000000000 is beyond int's 2147483647, so the column must hold a
            // bigint; the Remark a|b checks that a pipe survives storage.
            var first = new NetDiskEditHistoryInfo { FID = fid, UserID = 7, UserName = "张三", FileSize = 5000000000, CreateTime = DateTime.Today.AddHours(9), FileMD5 = "m1", Remark = "a|b" };
            int eid1 = NetDiskEditHistoryDAO.Add(first);
            int eid2 = NetDiskEditHistoryDAO.Add(new NetDiskEditHistoryInfo { FID = fid, CreateTime = DateTime.Today.AddHours(10) });
            // Add returns the new EID and also writes it into the entity passed in.
            Assert.True(eid2 > eid1 && first.EID == eid1);
            var model = NetDiskEditHistoryDAO.GetModel(eid1);
            Assert.Equal((fid, 7, "张三", 5000000000L, first.CreateTime, "a|b"), (model.FID, model.UserID, model.UserName, model.FileSize, model.CreateTime, model.Remark));
            // GetList returns the 10:00 row (eid2) before the 9:00 row (eid1).
            Assert.Equal(new[] { eid2, eid1 }, NetDiskEditHistoryDAO.GetList(fid).Select(x => x.EID));

            // 再次检查：表已存在（缓存清掉后由数据库确认），不再向网页端要表结构，数据保留
            int asked = fake.Requests.Count;
            foreach (string name in names)
            {
                SqlHelper.CheckTableDic.Remove(name);
            }
            SqlHelper.CheckAllTable(User, out errormsg);
            Assert.Equal(string.Empty, errormsg);
            Assert.Equal(asked, fake.Requests.Count);
            Assert.Equal("m1", NetDiskEditHistoryDAO.GetModel(eid1).FileMD5);
        }

        [Fact]
        public void BackupKeepsVersionsAndHistoryFindsRowsAsOfDate()
        {
            using var fake = NewFake(new HashSet<string>());
            // The position table must exist before the rows for tables 39 and 31 are deleted, so
            // table 39's round starts as a first backup.
            SqlHelper.CreateUpdateDataInfoTable();
            SqlHelper.ExecuteNonQuery("DELETE FROM " + UpdateDataInfoDAO.TableName + " WHERE TableID IN (39, 31)", null);
            // A missing settings file is created as {} so GetSetting can load it; switching on
            // only table 39 leaves 31 off for the last search.
            if (!File.Exists(Constant.SETTING_FIlE))
            {
                File.WriteAllText(Constant.SETTING_FIlE, "{}");
            }
            SettingHelper.GetSetting().DataAutoBackList = new List<int> { 39 };

            // 网页端的变更记录：按(变更时间, 主键)之后分批返回，每批2行，取完时通知
            int c1 = new Random().Next(1000000000, 2000000000), c2 = c1 + 1, c3 = c1 + 2;
            string tag = "bk" + c1 + "x";
            var changes = new List<JObject>();
            // Each change is a Customers row plus Back_UpdateTime, to the millisecond, and
            // Back_IsDelete, which is 1 for a delete.
            void Change(int id, string name, DateTime time, int delete) => changes.Add(new JObject
            {
                ["CusID"] = id, ["CusName"] = tag + name, ["Back_UpdateTime"] = time.ToString("yyyy-MM-dd HH:mm:ss.fff"), ["Back_IsDelete"] = delete
            });
            var roundDone = new ManualResetEventSlim();
            DateTime? storedLastTime = null;
            fake.On("/Api/WebRtc/UpdateHistory/GetUpdateData.aspx", body =>
            {
                // Captures LastTime as it is stored when the first page is requested, before the
                // round can move it.
                storedLastTime ??= UpdateDataInfoDAO.Get(39).LastTime;
                var form = HttpUtility.ParseQueryString(body);
                DateTime lastTime = DateTime.Parse(form["lasttime"]);
                int lastID = int.Parse(form["lastindexid"]);
                // Returns up to 2 changes strictly after (lasttime, lastindexid) in (time, ID)
                // order, and nothing for other tableids. Traced from the start: (t1,c1),(t1,c2);
                // then (t1,c3),(t2,c1); then (t3,c2); then nothing after (t3,c2), which sets
                // roundDone.
                var page = changes.Where(x => form["tableid"] == "39" && ((DateTime)x["Back_UpdateTime"] > lastTime || ((DateTime)x["Back_UpdateTime"] == lastTime && (int)x["CusID"] > lastID)))
                    .OrderBy(x => (DateTime)x["Back_UpdateTime"]).ThenBy(x => (int)x["CusID"]).Take(2).ToList();
                if (page.Count == 0)
                {
                    roundDone.Set();
                }
                return JsonConvert.SerializeObject(new ResponseUrlInfo { st = true, data = page });
            });
            string Team() => string.Join(",", SqlHelper.ReturnDataTable("SELECT CusName FROM Renbetor_Team.Customers WHERE CusID IN (@c1, @c2, @c3) ORDER BY CusID",
                new[] { new MySqlParameter("@c1", c1), new MySqlParameter("@c2", c2), new MySqlParameter("@c3", c3) }).Rows.Cast<System.Data.DataRow>().Select(x => x[0].ToString().Replace(tag, "")));
            // GetTableName picks the history table for the given time. Each row prints as its name
            // followed by Back_IsDelete, so a20 is a2, not deleted.
            string History(DateTime time) => string.Join(",", SqlHelper.ReturnDataTable("SELECT CusName, Back_IsDelete FROM " + SqlHelper.GetTableName("Customers", time, false) + " WHERE CusName LIKE @tag ORDER BY Back_UpdateTime, CusID",
                new[] { new MySqlParameter("@tag", tag + "%") }).Rows.Cast<System.Data.DataRow>().Select(x => x[0].ToString().Replace(tag, "") + x[1].ToInt32()));

            // t1 is a year back, and t2 and t3 are tomorrow and the day after at 9:00; those two
            // fall in different years only when today is 30 December.
            DateTime t1 = DateTime.Today.AddYears(-1).AddHours(8), t2 = DateTime.Today.AddDays(1).AddHours(9), t3 = DateTime.Today.AddDays(2).AddHours(9);
            Change(c1, "a", t1, 0);
            Change(c2, "b", t1, 0);
            Change(c3, "c", t1, 0);
            // 修改的行增加一个版本，删除的行在历史表中标记、从业务表中删除；一轮取完所有批次
            Change(c1, "a2", t2, 0);
            Change(c2, "b", t3, 1);
            MessageManage.StartUpdateHistory(User);
            Assert.True(roundDone.Wait(30000));
            // After the round, the business table holds a2 and c: b was deleted and a replaced by
            // a2.
            Assert.Equal("a2,c", Team());
            Assert.Equal("a0,b0,c0", History(t1));
            // t3's rows land in t2's history table only when both fall in the same year, so b1
            // shows up there only then.
            Assert.Equal(t2.Year == t3.Year ? "a20,b1" : "a20", History(t2));
            // 首次备份记下开始时间，不改动取数据的位置
            Assert.Equal(Constant.DefaultTime, storedLastTime);
            var info = UpdateDataInfoDAO.Get(39);
            // The stored position ends at the last change, (t3, c2), and GetDataTime is set to
            // today.
            Assert.Equal((t3, c2, DateTime.Today), (info.LastTime, info.LastIndexID, info.GetDataTime.Date));

            (string, int, string) Search(DateTime date, int tableid, int pageSize = 10, int pageIndex = 1)
            {
                var body = new JObject
                {
                    ["date"] = date.ToString("yyyy-MM-dd"), ["tableid"] = tableid, ["fieldList"] = "CusName", ["pageSize"] = pageSize, ["pageIndex"] = pageIndex,
                    ["searchList"] = new JArray(new JObject { ["searchField"] = "CusName", ["searchText"] = tag })
                };
                // Posts a signed search request to the test server's /history endpoint; Item1
                // holds the matching rows, Item2 the total and Item3 a message.
                var reply = JObject.Parse(TestServer.Instance.Post(TestServer.Instance.SignedUrl("/history"), JsonConvert.SerializeObject(new ApiRequestInfo { action = "search", body = body.ToString() })));
                var data = reply["data"];
                return (string.Join(",", data["Item1"].Select(x => x["CusName"].ToString().Replace(tag, ""))), (int)data["Item2"], (string)data["Item3"]);
            }
            // Today shows the rows as they were before the t2 and t3 changes, higher CusID first.
            // At t2, a becomes a2; at t3, the deleted b drops out, and page 2 of size 1 holds a2
            // while the total stays 2.
            Assert.Equal(("c,b,a", 3, ""), Search(DateTime.Today, 39));
            Assert.Equal(("c,b,a2", 3, ""), Search(t2, 39));
            Assert.Equal(("c,a2", 2, ""), Search(t3, 39));
            Assert.Equal(("a2", 2, ""), Search(t3, 39, 1, 2));
            // A date before today's first backup gives no data, even though the t1 rows are a year
            // older.
            Assert.StartsWith("暂无数据", Search(DateTime.Today.AddDays(-1), 39).Item3);
            // Table 31 is not in DataAutoBackList, so the search is refused with no rows.
            Assert.Equal(("", 0, "数据备份功能未开启"), Search(DateTime.Today, 31));
        }

        [Fact]
        public void BusinessDataTakesFloatAndDateValues_AndShowTableTakesVarcharKey()
        {
            SqlHelper.CreateDataBase("Renbetor_Team");
            string table = "Renbetor_Team.ValueCheck";
            // The table and its _Show companion are both dropped so that CreateDataTable starts
            // from nothing.
            SqlHelper.ExecuteNonQuery("DROP TABLE IF EXISTS " + table + ", " + table + "_Show", null);
            // With these arguments, CreateDataTable also makes ValueCheck_Show, whose key here is
            // the varchar column Code.
            SqlHelper.CreateDataTable(table, new List<TableInfo>
            {
                new TableInfo { COLUMN_NAME = "Code", DATA_TYPE = "varchar", CHARACTER_MAXIMUM_LENGTH = 20, IS_NULLABLE = "NO", IS_PK = true },
                new TableInfo { COLUMN_NAME = "Amount", DATA_TYPE = "decimal", NUMERIC_PRECISION = 10, NUMERIC_SCALE = 2, IS_NULLABLE = "YES" },
                new TableInfo { COLUMN_NAME = "PayTime", DATA_TYPE = "datetime", IS_NULLABLE = "YES" }
            }, true, false);
            Assert.True(SqlHelper.CheckTable(table + "_Show"));

            SqlHelper.InsertBusinessData(table, JArray.Parse("[{\"Code\":\"a\",\"Amount\":1.5,\"PayTime\":\"2024-05-06T07:08:09\"}]"));
            // Row a goes through the plain insert and row b through the upsert keyed on Code; both
            // carry a decimal and an ISO date string.
            SqlHelper.UpdateOrInsertBusinessData(table, "Code", false, JArray.Parse("[{\"Code\":\"b\",\"Amount\":2.25,\"PayTime\":\"2024-05-07T07:08:09\"}]"));
            var rows = SqlHelper.ReturnDataTable("SELECT Code, Amount, PayTime FROM " + table + " ORDER BY Code", null).Rows.Cast<System.Data.DataRow>();
            // The decimal(10,2) column reads 1.5 back as 1.50 and keeps 2.25; dates are compared
            // to the second.
            Assert.Equal("a 1.50 2024-05-06 07:08:09,b 2.25 2024-05-07 07:08:09", string.Join(",", rows.Select(x => x[0] + " " + x[1] + " " + ((DateTime)x[2]).ToString("yyyy-MM-dd HH:mm:ss"))));
        }
    }
}
