/*
 * Stores and reads file edit-history records in Renbetor_Team.NetDiskEditHistory. Add takes a
 * fresh EID from SequenceHelpers.FEID, then builds an INSERT by reflection over the entity's
 * public properties, skipping those marked NotDBColumn. GetModel fetches one record by EID, and
 * GetList returns all records of one file, newest first; both map rows back through
 * DataTableHelper.ToList. Delete removes a record only when both EID and FID match.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using PrisaDex.Entity;
using PrisaDex.Helper;
using MySql.Data.MySqlClient;

namespace PrisaDex.DAO
{

    public class NetDiskEditHistoryDAO
    {
        public static string TableName = "Renbetor_Team.NetDiskEditHistory";
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Add(NetDiskEditHistoryInfo info)
        {
            // Any EID the caller set is overwritten before the insert, so the stored and returned
            // id is always the new sequence value, and info keeps it too.
            info.EID = SequenceHelpers.FEID();
            PropertyInfo[] propertyInfos = info.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            List<string> columnList = new List<string>(propertyInfos.Length);
            List<string> paramsList = new List<string>(propertyInfos.Length);
            List<MySqlParameter> parms = new List<MySqlParameter>(propertyInfos.Length);
            foreach (var propertyInfo in propertyInfos)
            {
                // Marked properties, such as the display-only ShowCreateTime, are left out of all
                // three lists together. This keeps each column name at the same position as its
                // placeholder and parameter.
                var attribute = Attribute.IsDefined(propertyInfo, typeof(NotDBColumnAttribute));
                if (!attribute)
                {
                    // Backticks quote the property name as a MySQL identifier, so every unmarked
                    // property needs a column with exactly that name.
                    columnList.Add("`" + propertyInfo.Name + "`");
                    paramsList.Add("@" + propertyInfo.Name);
                    parms.Add(new MySqlParameter(propertyInfo.Name, propertyInfo.GetValue(info)));
                }
            }
            // Columns and placeholders follow the order GetProperties returns. For example, EID
            // and FID give "(`EID`,`FID`) VALUES (@EID,@FID)".
            string sql = "INSERT INTO " + TableName + @"
                        (" + string.Join(",", columnList) + @")
                        VALUES
                        (" + string.Join(",", paramsList) + ");";
            SqlHelper.ExecuteNonQuery(sql, parms.ToArray());
            return info.EID;
        }

        public static NetDiskEditHistoryInfo GetModel(int eid)
        {
            string sql = "SELECT * FROM " + TableName + " WHERE EID = @EID";
            List<MySqlParameter> parms = new List<MySqlParameter>() {
                new MySqlParameter("@EID",eid)
            };
            var dt = SqlHelper.ReturnDataTable(sql, parms.ToArray());
            if (dt.Rows.Count > 0)
            {
               // Only the first mapped row is returned. A missing EID gives null, so callers must
               // check before use.
               return DataTableHelper.ToList<NetDiskEditHistoryInfo>(dt)[0];
            }
            return null;
        }

        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="eid"></param>
        /// <param name="fid"></param>
        public static void Delete(int eid, int fid)
        {
            // Requiring FID alongside EID means a mismatched file id deletes nothing, without
            // raising an error.
            string sql = $"DELETE FROM {TableName} WHERE EID = @EID AND FID = @FID";
            List<MySqlParameter> parms = new List<MySqlParameter>() {
                new MySqlParameter("@EID",eid),
                new MySqlParameter("@FID",fid)
            };
            SqlHelper.ExecuteNonQuery(sql, parms.ToArray());
        }

        /// <summary>
        /// 获取历史列表
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public static List<NetDiskEditHistoryInfo> GetList(int fid)
        {
            List<NetDiskEditHistoryInfo> list = new List<NetDiskEditHistoryInfo>();
            var sql = $"SELECT * FROM {TableName} WHERE FID = @FID ORDER BY CreateTime DESC";
            List<MySqlParameter> parms = new List<MySqlParameter>() {
                new MySqlParameter("@FID",fid)
            };
            var dt = SqlHelper.ReturnDataTable(sql, parms.ToArray());
            if (dt.Rows.Count > 0)
            {
                // Rows come ordered by CreateTime descending. With no rows, the empty list created
                // above is returned, never null.
                list = DataTableHelper.ToList<NetDiskEditHistoryInfo>(dt);
            }
            return list;
        }
    }
}
