/*
 * Runs MySQL work through short-lived root connections to a local server, one connection per call.
 * A setup path downloads and checks a server package, unpacks and initializes it, captures the
 * generated root password into the shared PassWord field, replaces it, and creates the per-year
 * and common databases; PassWord must hold the current password before any other call connects.
 * Tables are created on demand: CheckAndCreateTable probes a table, builds it from a fixed schema
 * or from column definitions fetched over HTTP, and records it in a shared cache. Query helpers
 * rethrow driver errors as plain exceptions, while ExSql only prints them.
 */
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Entity;
using MySql.Data.MySqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace PrisaDex.Helper
{
    public class SqlHelper
    {
        /// <summary>
        /// Process-wide cache of table names known to exist. Only CheckAndCreateTable adds to it,
        /// and only after creating a table, so tables that already existed are probed again on each
        /// check.
        /// </summary>
        public static Dictionary<string, bool> CheckTableDic = new Dictionary<string, bool>();
        /// <summary>
        /// Default database for ExecuteNonQuery, ReturnDataSet, ReturnResult and the insert
        /// helpers; their SQL can still reach other databases through a schema prefix.
        /// </summary>
        public static string BaseDataBase = "Renbetor_Common";
        /// <summary>
        /// Used in every connection string this class builds; InstallMySql and SetPassWord
        /// overwrite it, so later connections pick up the new value.
        /// </summary>
        public static string PassWord = "YOUR_DB_PASSWORD";

        /// <summary>
        /// Opens a connection to dbName and runs one non-query. An empty dbName connects with no
        /// default database, which is enough for CREATE DATABASE and SET PASSWORD. A MySqlException
        /// is printed to the console and swallowed, so callers get no sign of failure.
        /// </summary>
        public static void ExSql(string dbName,string sql)
        {
            string server = $"server=localhost;user=root;database={dbName};password={PassWord};";
            using (var connection = new MySqlConnection(server))
            {
                // Prints the connection target without the password part.
                System.Console.WriteLine($"server=localhost;user=root;database={dbName};");
                MySqlCommand mySqlCommand = new MySqlCommand(sql, connection);

                try
                {
                    connection.Open();
                    mySqlCommand.ExecuteNonQuery();
                }
                catch (MySqlException ex)
                {
                    System.Console.WriteLine($"连接MySQL数据库时发生错误：{ex.Message}");
                }
                finally
                {
                    mySqlCommand.Dispose();
                    connection.Close();
                    connection.Dispose();
                }
            }
        }

        /// <summary>
        /// Connection string for the query and insert helpers, which always default to
        /// BaseDataBase.
        /// </summary>
        private static string GetDataBaeeString()
        {
            return $"server=localhost;user=root;database={BaseDataBase};password={PassWord};";
        }

        /// <summary>
        /// dbName is concatenated into the statement, so it must be a plain identifier; IF NOT
        /// EXISTS turns repeated calls into no-ops.
        /// </summary>
        public static void CreateDataBase(string dbName)
        {
            string sql = "CREATE DATABASE IF NOT EXISTS " + dbName + ";";
            ExSql(string.Empty, sql);
        }

        /// <summary>
        /// 修改mysql
        /// </summary>
        public static void SetPassWord()
        {
            // Connects with whatever PassWord holds at this point and changes the root password on
            // the server, then updates PassWord so the next connection string matches. The two
            // must change together or later connections fail to log in.
            string sql = $"set password='YOUR_DB_PASSWORD'";
            ExSql(string.Empty, sql);
            SqlHelper.PassWord = "YOUR_DB_PASSWORD";
        }

        /// <summary>
        /// Builds CREATE TABLE text from the column list and runs it against the default database.
        /// The history and createtime steps change the caller's list in place.
        /// </summary>
        public static void CreateDataTable(string tableName, List<TableInfo> tableInfos, bool isAddShow, bool isHistory)
        {
            // History tables get two leading key columns, so the key becomes composite: with ID as
            // the only other key column, it reads PRIMARY
            // KEY(`Back_UpdateTime`,`Back_IsDelete`,`ID`).
            if (isHistory)
            {
                tableInfos.Insert(0, new TableInfo() { COLUMN_NAME = "Back_UpdateTime", DATA_TYPE = "datetime", IS_NULLABLE = "NO", IS_PK = true });
                tableInfos.Insert(1, new TableInfo() { COLUMN_NAME = "Back_IsDelete", DATA_TYPE = "bit", IS_NULLABLE = "NO", IS_PK = true });
            }
            // A column named createtime, in any letter case, is forced into the key and made
            // non-null, because key columns cannot be null.
            var ct = tableInfos.FirstOrDefault(x => x.COLUMN_NAME.ToLower() == "createtime");
            if (ct != null)
            {
                ct.IS_PK = true;
                ct.IS_NULLABLE = "NO";
            }
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("CREATE TABLE IF NOT EXISTS " + tableName + "(");
            foreach (var item in tableInfos)
            {
                string columnName = item.COLUMN_NAME;
                string columnType = GetColumnType(item);
                // Only the exact text YES makes a column nullable; any other value, including
                // null, gives NOT NULL.
                string nullAble = (item.IS_NULLABLE == "YES") ? " NULL" : " NOT NULL";
                stringBuilder.Append("`" + columnName + "` " + columnType + " " + nullAble + ",");
            }
            var pks = tableInfos.Where(x => x.IS_PK).Select(x => x.COLUMN_NAME).ToList();
            // Key columns appear in list order, and the main table and the _Show table share this
            // key.
            stringBuilder.Append("PRIMARY KEY(`" + string.Join("`,`", pks) + "`)");
            stringBuilder.Append(");");
            ExecuteNonQuery(stringBuilder.ToString(), null);
            // The _Show companion keeps each key column's real type and turns every other column
            // into nullable text. For an int key ID and a varchar(50) Name, it gets `ID` int NOT
            // NULL and `Name` text NULL.
            if (isAddShow)
            {
                stringBuilder = new StringBuilder();
                stringBuilder.Append("CREATE TABLE IF NOT EXISTS " + tableName + "_Show(");
                foreach (var item in tableInfos)
                {
                    string columnName = item.COLUMN_NAME;
                    string type = item.IS_PK ? GetColumnType(item) : "text";
                    string nullAble = item.IS_PK ? "NOT NULL" : "NULL";
                    stringBuilder.Append("`" + columnName + "` " + type + " " + nullAble + ",");
                }
                stringBuilder.Append("PRIMARY KEY(`" + string.Join("`,`", pks) + "`)");
                stringBuilder.Append(");");
                ExecuteNonQuery(stringBuilder.ToString(), null);
            }

        }

        /// <summary>
        /// Runs two statements in one command against the common database: it drops the LastTime
        /// table, then creates UpdateDataInfo if that table is missing. ExSql only prints any
        /// errors.
        /// </summary>
        public static void CreateUpdateDataInfoTable()
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("DROP TABLE IF EXISTS Renbetor_Common.LastTime;");
            stringBuilder.Append("CREATE TABLE IF NOT EXISTS Renbetor_Common.UpdateDataInfo(");
            stringBuilder.Append("TableID int NOT NULL PRIMARY KEY,");
            stringBuilder.Append("LastTime varchar(30) NOT NULL,");
            stringBuilder.Append("GetDataTime datetime NOT NULL,");
            stringBuilder.Append("LastIndexID int NOT NULL");
            stringBuilder.Append(");");
            var sql = stringBuilder.ToString();
            ExSql("Renbetor_Common", sql);
        }

        /// <summary>
        /// Creates a two-column table keyed on Oid. Without a schema prefix on tableName, the table
        /// lands in the common database that ExSql connects to.
        /// </summary>
        public static void CreateRelateTable(string tableName)
        {
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append("CREATE TABLE IF NOT EXISTS " + tableName + "(");
            stringBuilder.Append("Oid int NOT NULL PRIMARY KEY,");
            stringBuilder.Append("Year text NOT NULL");
            stringBuilder.Append(");");
            var sql = stringBuilder.ToString();
            ExSql("Renbetor_Common", sql);
        }

        /// <summary>
        /// Team tables go to the shared team database, and lasttime and updatedatainfo (in any
        /// case) go to the common one. Every other name goes to a database suffixed with time.Year,
        /// so a time in year Y gives a schema ending in _Y. Team is tested first, so it wins even
        /// for the two common names.
        /// </summary>
        public static string GetTableName(string tableName, DateTime time, bool team)
        {
            if (team)
            {
                return "Renbetor_Team." + tableName;
            }
            var tblName = tableName.ToLower();
            if (tblName == "lasttime" || tblName == "updatedatainfo")
            {
                return "Renbetor_Common." + tableName;
            }
            return $"Renbetor_Team_{time.Year}.{tableName}";
        }

        /// <summary>
        /// Runs one statement with optional parameters. A MySqlException is rethrown as a plain
        /// Exception that carries only its message, so callers cannot catch the driver type.
        /// </summary>
        public static void ExecuteNonQuery(string sql, MySqlParameter[] arrParameter)
        {
            using (MySqlConnection mySqlConnection = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {

                MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
                try
                {
                    mySqlConnection.Open();
                    mySqlCommand.CommandType = CommandType.Text;
                    if (arrParameter != null)
                    {
                        mySqlCommand.Parameters.AddRange(arrParameter);
                    }
                    mySqlCommand.ExecuteNonQuery();
                }
                catch (MySqlException e)
                {

                    throw new Exception(e.Message);
                }
                finally
                {
                    mySqlCommand.Dispose();
                    mySqlConnection.Close();
                    mySqlConnection.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the first result set, so the SQL must produce at least one or indexing Tables
        /// fails.
        /// </summary>
        public static DataTable ReturnDataTable(string sql, MySqlParameter[] arrParameter)
        {

            return ReturnDataSet(sql, arrParameter).Tables[0];
        }

        /// <summary>
        /// Fills every result set of the SQL into one DataSet and names the first table ds.
        /// </summary>
        public static DataSet ReturnDataSet(string sql, MySqlParameter[] arrParameter)
        {
            using (MySqlConnection mySqlConnection = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {
                DataSet result = new DataSet();
                MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
                try
                {
                    mySqlConnection.Open();
                    mySqlCommand.CommandType = CommandType.Text;
                    if (arrParameter != null)
                    {
                        mySqlCommand.Parameters.AddRange(arrParameter);
                    }
                    MySqlDataAdapter mySqlDataAdapter = new MySqlDataAdapter(mySqlCommand);
                    mySqlDataAdapter.Fill(result, "ds");
                }
                catch (MySqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    mySqlCommand.Dispose();
                    mySqlConnection.Close();
                    mySqlConnection.Dispose();
                }
                return result;
            }
        }

        /// <summary>
        /// Returns the first column of the first row, converted to text by the ToStr extension;
        /// driver failures are rethrown as plain exceptions.
        /// </summary>
        public static string ReturnResult(string sql, MySqlParameter[] arrParameter)
        {
            string result = string.Empty;
            using (MySqlConnection mySqlConnection = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {
                MySqlCommand mySqlCommand = new MySqlCommand(sql, mySqlConnection);
                try
                {
                    mySqlConnection.Open();
                    mySqlCommand.CommandType = CommandType.Text;
                    if (arrParameter != null)
                    {
                        mySqlCommand.Parameters.AddRange(arrParameter);
                    }
                    result = mySqlCommand.ExecuteScalar().ToStr();
                }
                catch (MySqlException e)
                {
                    throw new Exception(e.Message);
                }
                finally
                {
                    mySqlCommand.Dispose();
                    mySqlConnection.Close();
                    mySqlConnection.Dispose();
                }
            }
            return result;
        }

        /// <summary>
        /// 插入所有字段都相同的内容
        /// </summary>
        public static void Insert(string tableName, DataTable dt)
        {
            // One INSERT text, with one parameter per DataTable column, is reused for every row
            // over a single connection and without a transaction, so rows written before a failure
            // stay in the table.
            using (MySqlConnection conn = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {
                var command = new MySqlCommand();

                try
                {
                    conn.Open();
                    command.Connection = conn;
                    List<string> columnNames = new List<string>();
                    foreach (DataColumn column in dt.Columns)
                    {
                        columnNames.Add(column.ColumnName);
                    }
                    // Column names serve both as backtick-quoted columns and as parameter names:
                    // columns A and B give (`A`,`B`) VALUES (@A,@B).
                    string sqlString = "INSERT INTO " + tableName + " (`" + string.Join("`,`", columnNames) + "`) VALUES (@" + string.Join(",@", columnNames) + ")";

                    foreach (DataRow row in dt.Rows)
                    {
                        command.CommandText = sqlString;
                        // Parameters are cleared for each row because the same command object is
                        // reused.
                        command.Parameters.Clear();
                        foreach (string column in columnNames)
                        {
                            command.Parameters.AddWithValue("@" + column, row[column]);
                        }
                        command.ExecuteNonQuery();
                    }
                }
                catch (MySqlException ex)
                {
                    throw new Exception(ex.Message);
                }
                finally
                {
                    command.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 插入业务数据，所有字段都相同，业务数据需要精心挑选所有相同的字段
        /// </summary>
        public static void InsertBusinessData(string tableName, JArray array)
        {
            // An empty array returns before any connection opens. Otherwise the first element's
            // property names fix the column list for every row.
            if (array.Count == 0)
            {
                return;
            }
            using (MySqlConnection conn = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {
                var command = new MySqlCommand();

                try
                {
                    conn.Open();
                    command.Connection = conn;
                    List<string> columnNames = new List<string>();
                    // Each child of a JSON object is a property, so its name becomes a column.
                    foreach (JToken item in array[0].Children())
                    {
                        var property = item.ToObject<JProperty>();
                        string columnName = property.Name;
                        columnNames.Add(columnName);
                    }
                    // INSERT IGNORE makes the server skip a row that clashes with an existing key,
                    // so the row is neither written nor reported as an error.
                    string sqlString = "INSERT IGNORE INTO " + tableName + " (`" + string.Join("`,`", columnNames) + "`) VALUES (@" + string.Join(",@", columnNames) + ")";

                    for (int i = 0; i < array.Count; i++)
                    {
                        var row = array[i];
                        command.CommandText = sqlString;
                        command.Parameters.Clear();
                        foreach (string column in columnNames)
                        {
                            // Every row must carry every column of the first row. A missing
                            // property yields null here, and reading its Type throws before the
                            // statement runs.
                            var token = row[column];
                            // Maps JSON types to parameter values: integers become 64-bit, JSON
                            // null becomes DBNull, and other value kinds such as floats or dates
                            // pass their raw value. An object or array value fails the JValue
                            // cast.
                            switch (row[column].Type)
                            {
                                case JTokenType.String:
                                    command.Parameters.AddWithValue("@" + column, token.ToString());
                                    break;
                                case JTokenType.Integer:
                                    command.Parameters.AddWithValue("@" + column, token.ToInt64());
                                    break;
                                case JTokenType.Boolean:
                                    command.Parameters.AddWithValue("@" + column, token.ToBoolean());
                                    break;
                                case JTokenType.Null:
                                    command.Parameters.AddWithValue("@" + column, DBNull.Value);
                                    break;
                                default:
                                    command.Parameters.AddWithValue("@" + column, ((JValue)token).Value);
                                    break;
                            }
                        }
                        command.ExecuteNonQuery();
                    }
                }
                catch (MySqlException ex)
                {
                    // Driver errors are logged and then rethrown as plain exceptions; other
                    // exceptions pass through without being logged.
                    LogUtils.SaveErrorLog(ex.Message);
                    throw new Exception(ex.Message);
                }
                finally
                {
                    command.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces rows by key. For each element it deletes the rows whose pk column equals that
        /// element's value, then inserts the element, as two statements in one command.
        /// </summary>
        public static void UpdateOrInsertBusinessData(string tableName, string pk, bool isteam, JArray array)
        {
            if (array.Count == 0)
            {
                return;
            }
            using (MySqlConnection conn = new MySqlConnection(SqlHelper.GetDataBaeeString()))
            {
                var command = new MySqlCommand();
                try
                {
                    conn.Open();
                    command.Connection = conn;
                    List<string> values = new List<string>();
                    List<string> columnNames = new List<string>();
                    foreach (JToken item in array[0].Children())
                    {
                        var property = item.ToObject<JProperty>();
                        string columnName = property.Name;
                        // For team tables the two history key columns are left out of the column
                        // list, so they are neither bound nor inserted.
                        if (isteam && (columnName.ToLower() == "back_updatetime" || columnName.ToLower() == "back_isdelete"))
                        {
                            continue;
                        }
                        columnNames.Add(columnName);
                        values.Add($"{columnName}=@{columnName}");
                    }
                    // pk must be one of the columns that are kept, because @pk is bound only from
                    // that list.
                    string sqlString = $"DELETE FROM {tableName}  WHERE {pk} = @{pk}; "
                        + "INSERT IGNORE INTO " + tableName + " (`" + string.Join("`,`", columnNames) + "`) VALUES (@" + string.Join(",@", columnNames) + ")";

                    for (int i = 0; i < array.Count; i++)
                    {
                        var row = array[i];
                        command.CommandText = sqlString;
                        command.Parameters.Clear();
                        foreach (string column in columnNames)
                        {
                            var t = row[column];
                            // Uses the same JSON-to-parameter mapping as InsertBusinessData.
                            switch(t.Type)
                            {
                                case JTokenType.String:
                                    command.Parameters.AddWithValue("@" + column, t.ToString());
                                    break;
                                case JTokenType.Integer:
                                    command.Parameters.AddWithValue("@" + column, t.ToInt64());
                                    break;
                                case JTokenType.Boolean:
                                    command.Parameters.AddWithValue("@" + column, t.ToBoolean());
                                    break;
                                case JTokenType.Null:
                                    command.Parameters.AddWithValue("@" + column, DBNull.Value);
                                    break;
                                default:
                                    command.Parameters.AddWithValue("@" + column, ((JValue)t).Value);
                                    break;
                            }
                        }
                        command.ExecuteNonQuery();
                    }
                }
                catch (MySqlException ex)
                {
                    LogUtils.SaveErrorLog(ex.Message);
                    throw new Exception(ex.Message);
                }
                finally
                {
                    command.Dispose();
                    conn.Close();
                    conn.Dispose();
                }
            }
        }

        /// <summary>
        /// 安装mysql
        /// </summary>
        public async Task Install()
        {
            // Runs the whole setup on a worker thread. The package is fetched only when the
            // install folder is missing, and a checksum mismatch deletes the download and ends
            // setup. The one-time initialization runs only while the data folder is empty.
            await Task.Run(() =>
            {
                if (!Directory.Exists(Constant.MySqlInstallPath))
                {
                    var zipFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql.zip");
                    using (WebClient client = new WebClient())
                    {
                        client.DownloadFile(Constant.MySqlDownLoadUrl, zipFile);
                    }
                    // Checks the MD5 of the downloaded file against the expected constant before
                    // anything is extracted.
                    if (Utils.GetMD5File(zipFile) != Constant.MySqlMD5)
                    {
                        File.Delete(zipFile);
                        return;
                    }
                    // This overload of ExtractToDirectory throws if an extracted file already
                    // exists at its target path.
                    System.IO.Compression.ZipFile.ExtractToDirectory(zipFile, AppDomain.CurrentDomain.BaseDirectory);
                    File.Delete(zipFile);
                }
                DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Constant.MySqlInstallPath, "data"));
                // GetFiles throws if the data folder does not exist. The steps below run only when
                // the folder holds no files.
                FileInfo[] fileInfos = directoryInfo.GetFiles();
                if (fileInfos.Length == 0)
                {
                    // Order matters: InstallMySql stores the generated password in PassWord,
                    // SetPassWord needs that password to connect, and the database calls that
                    // follow use the replaced one.
                    InstallMySql();
                    SetPassWord();
                    // Creates one team database for each of 30 years, from the current year Y
                    // through Y+29.
                    for (int i = 0; i < 30; i++)
                    {
                        CreateDataBase($"Renbetor_Team_{DateTime.Now.Year + i}");
                    }
                    CreateDataBase("Renbetor_Common");
                    CreateUpdateDataInfoTable();
                }
            });
        }

        /// <summary>
        /// Drives a hidden cmd.exe through its standard input to run the server's initialize step
        /// from mysql\bin under the application folder, then starts the service.
        /// </summary>
        private void InstallMySql()
        {
            using (Process process = Process.Start(new ProcessStartInfo
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardInput = true,
                RedirectStandardError = true,
                CreateNoWindow = true,
                FileName = "cmd.exe"
            }))
            {
                process.StandardInput.WriteLine("cd " + AppDomain.CurrentDomain.BaseDirectory + "mysql\\bin");
                process.StandardInput.WriteLine(".\\mysqld --initialize --console");
                process.StandardInput.WriteLine("exit");
                string line;

                // Standard output is read to its end and logged before standard error is read at
                // all.
                while ((line = process.StandardOutput.ReadLine()) != null)
                {
                    LogUtils.SaveErrorLog(line);
                }

                while ((line = process.StandardError.ReadLine()) != null)
                {
                    // Searches each standard error line for this marker. The trimmed text after it
                    // becomes PassWord and reading stops; if no line contains it, PassWord keeps
                    // its old value.
                    var t = "A temporary password is generated for root@localhost:";
                    var temp = line.IndexOf(t);
                    if (temp > -1)
                    {
                        PassWord = line.Substring(temp + t.Length).Trim();
                        break;
                    }
                    LogUtils.SaveErrorLog(line);
                }
                process.WaitForExit();
            }
            // The service starts only after the initialize process has exited.
            Start();
        }

        /// <summary>
        /// cmd /c makes the shell exit when done. It changes to the bin folder, with /d allowing a
        /// drive switch, registers the server as a service and then starts it; &amp; runs each step
        /// whatever the previous step returned.
        /// </summary>
        private void Start()
        {
            using (Process process = Process.Start(new ProcessStartInfo()
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                FileName = "cmd.exe",
                Verb = "runas",
                Arguments = "/c cd /d " + AppDomain.CurrentDomain.BaseDirectory + "mysql\\bin & mysqld --install & net start mysql",
            }))
            {
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Makes sure the sequence database exists; ExSql only prints any errors.
        /// </summary>
        public static void CheckDataBase()
        {
            CreateDataBase("Renbetor_Sequence");
        }

        /// <summary>
        /// Checks five tables in a fixed order and stops at the first failure, leaving that
        /// failure's message in errormsg; when all five pass, errormsg is empty.
        /// </summary>
        public static void CheckAllTable(UsersInfo userInfo, out string errormsg)
        {
            if (!CheckAndCreateTable(userInfo, ImageOrFileDeleteDAO.TableName, false, false, out errormsg))
            {
                return;
            }
            if (!CheckAndCreateTable(userInfo, UpdateDataInfoDAO.TableName, false, false, out errormsg))
            {
                return;
            }
            if (!CheckAndCreateTable(userInfo, NetDiskDAO.TableName, false, false, out errormsg))
            {
                return;
            }
            if (!CheckAndCreateTable(userInfo, NetDiskEditHistoryDAO.TableName, false, false, out errormsg))
            {
                return;
            }
            if (!CheckAndCreateTable(userInfo, NetDiskOperateLogDAO.TableName, false, false, out errormsg))
            {
                return;
            }
        }

        /// <summary>
        /// A cached name counts as existing without a query. Otherwise any exception from the probe
        /// query, not only a missing table, is read as absent.
        /// </summary>
        public static bool CheckTable(string tableName)
        {
            if (CheckTableDic.ContainsKey(tableName))
            {
                return true;
            }
            try
            {
                ExecuteNonQuery("SELECT COUNT(1) FROM " + tableName, null);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when the table already exists or was created, and false only when the
        /// remote schema request reports failure.
        /// </summary>
        public static bool CheckAndCreateTable(UsersInfo userInfo, string tableName, bool isAddShow, bool isHistory, out string errormsg)
        {
            errormsg = string.Empty;
            if (!CheckTable(tableName))
            {
                // Two kinds of name have fixed local schemas; every other table takes its columns
                // from the web API.
                if (tableName == UpdateDataInfoDAO.TableName)
                {
                    CreateUpdateDataInfoTable();
                    CheckTableDic.Add(tableName, true);
                }
                else if (tableName.EndsWith("_Relate"))
                {
                    CreateRelateTable(tableName);
                    CheckTableDic.Add(tableName, true);
                }
                else
                {
                    string[] arr = tableName.Split('.');
                    // The API gets the bare table name: db.Orders sends Orders, and a name without
                    // a dot is sent unchanged.
                    var tname = arr.Length == 2 ? arr[1] : arr[0];
                    // ServerID fills the placeholder in the Web2API format string; when st is
                    // true, the reply's data is the column list.
                    string res = HttpUtils.Get(string.Format(Constant.Web2API, userInfo.ServerID) + "/Api/WebRtc/UpdateHistory/GetTableInfo.aspx?uids=" + userInfo.UserIDSec + "&tablename=" + tname);
                    ResponseUrlInfo responseUrlInfo = JsonConvert.DeserializeObject<ResponseUrlInfo>(res);
                    if (responseUrlInfo.st)
                    {
                        // data arrives as an untyped JSON token, so it is serialized again and
                        // parsed into TableInfo objects.
                        List<TableInfo> tableInfos = JsonConvert.DeserializeObject<List<TableInfo>>(JsonConvert.SerializeObject((responseUrlInfo.data)));

                        CreateDataTable(tableName, tableInfos, isAddShow, isHistory);
                        // The name is cached only after creation, so the next check for it skips
                        // the database probe.
                        CheckTableDic.Add(tableName, true);
                    }
                    else
                    {
                        errormsg = responseUrlInfo.errormsg;
                        LogUtils.SaveErrorLog(responseUrlInfo.errormsg);
                        return false;
                    }
                }
            }
            return true;
        }

        public static bool CheckAndCreateDataBase(UsersInfo usersInfo, string dbName)
        {
            return true;
        }

        /// <summary>
        /// Maps a column description to a MySQL type string. A varchar of length 500 or more, or
        /// -1, becomes text; otherwise it keeps its length, so 50 gives varchar(50). nvarchar
        /// doubles the length before the same test, so 100 gives nvarchar(200) and 250 gives text.
        /// decimal gets (precision,scale), smalldatetime becomes datetime, and any other type
        /// passes through with no length.
        /// </summary>
        public static string GetColumnType(TableInfo info)
        {
            string type = info.DATA_TYPE;
            string leng = string.Empty;
            switch (type)
            {
                case "varchar":
                    if (info.CHARACTER_MAXIMUM_LENGTH >= 500 || info.CHARACTER_MAXIMUM_LENGTH == -1)
                    {
                        type = "text";
                    }
                    else
                    {
                        leng = $"({info.CHARACTER_MAXIMUM_LENGTH})";
                    }
                    break;
                case "nvarchar":
                    var l = info.CHARACTER_MAXIMUM_LENGTH * 2;
                    if (l >= 500 || info.CHARACTER_MAXIMUM_LENGTH == -1)
                    {
                        type = "text";
                    }
                    else
                    {
                        leng = $"({l})";
                    }
                    break;
                case "decimal":
                    leng = $"({info.NUMERIC_PRECISION},{info.NUMERIC_SCALE})";
                    break;
                case "smalldatetime":
                    type = "datetime";
                    break;
                default:
                    break;
            }
            return $"{type}{leng}";
        }
    }
}
