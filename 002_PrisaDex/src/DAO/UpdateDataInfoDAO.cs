/*
 * Keeps sync-progress values per TableID in Renbetor_Common.UpdateDataInfo. Add seeds a row with
 * Constant.DefaultTime for both timestamps. Each Update method then changes a single column
 * matched by TableID, and Get reads the row back as an UpdateDataInfo. An Update on a TableID with
 * no row changes nothing, so a row must be added first for updates to have effect.
 */
using System;
using PrisaDex.Entity;
using PrisaDex.Helper;
using MySql.Data.MySqlClient;


namespace PrisaDex.DAO
{
    /// <summary>
    /// 更新数据表
    /// </summary>
    public class UpdateDataInfoDAO
    {

        public static string TableName = "Renbetor_Common.UpdateDataInfo";

        public static void Add(int tableID)
        {
            // INSERT IGNORE makes MySQL skip a row that would break a key or constraint instead of
            // failing. Repeated Add calls therefore raise no duplicate-key error.
            string sql = $@"INSERT IGNORE INTO {TableName} (TableID, LastTime, GetDataTime, LastIndexID)
                        VALUES(@TableID, @LastTime, @GetDataTime, @LastIndexID)";
            MySqlParameter[] parms = new MySqlParameter[] {
                new MySqlParameter("@TableID",tableID),
                new MySqlParameter("@LastTime",Constant.DefaultTime.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                new MySqlParameter("@GetDataTime",Constant.DefaultTime),
                new MySqlParameter("@LastIndexID", MySqlDbType.Decimal)};

            SqlHelper.ExecuteNonQuery(sql, parms);

        }

        public static UpdateDataInfo Get(int tableID)
        {

            string sql = $"SELECT * FROM {TableName} WHERE TableID = @TableID";
            MySqlParameter[] parms = new MySqlParameter[] {
                new MySqlParameter("@TableID",tableID)
                };

            var dt = SqlHelper.ReturnDataTable(sql, parms);
            if (dt.Rows.Count > 0)
            {
                // Only the first mapped row is returned. With no row for tableID the result is
                // null, so callers must check.
                return DataTableHelper.ToList<UpdateDataInfo>(dt)[0];
            }
            return null;

        }

        /// <summary>
        /// 更新ID
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="indexID"></param>
        public static void UpdateLastIndexID(int tableID, int indexID)
        {

            // With no row for tableID, zero rows change and no error is raised.
            string sql = $"UPDATE {TableName} SET LastIndexID = @LastIndexID WHERE TableID = @TableID";
            MySqlParameter[] parms = new MySqlParameter[] {
                new MySqlParameter("@LastIndexID",indexID),
                new MySqlParameter("@TableID",tableID)
                };
            SqlHelper.ExecuteNonQuery(sql, parms);
        }

        /// <summary>
        /// 应用内同步数据附带时间
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="time"></param>
        public static void UpdateLastTime(int tableID, DateTime time)
        {

            string sql = $"UPDATE {TableName} SET LastTime = @LastTime WHERE TableID = @TableID";
            MySqlParameter[] parms = new MySqlParameter[] {
                new MySqlParameter("@LastTime",time.ToString("yyyy-MM-dd HH:mm:ss.fff")),
                new MySqlParameter("@TableID",tableID),
                };
            SqlHelper.ExecuteNonQuery(sql, parms);
        }

        /// <summary>
        /// 网页端同步，上次数据返回的时间
        /// </summary>
        /// <param name="tableID"></param>
        /// <param name="time"></param>
        public static void UpdateGetDataTime(int tableID, DateTime time)
        {

            string sql = $"UPDATE {TableName} SET GetDataTime = @GetDataTime WHERE TableID = @TableID";
            // The DateTime is passed as-is and converted by the MySQL connector, unlike LastTime
            // above.
            MySqlParameter[] parms = new MySqlParameter[] {
                new MySqlParameter("@GetDataTime",time),
                new MySqlParameter("@TableID",tableID),
                };
            SqlHelper.ExecuteNonQuery(sql, parms);
        }

    }
}
