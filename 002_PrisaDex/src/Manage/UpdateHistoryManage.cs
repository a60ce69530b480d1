/*
 * Rebuilds how a backed-up table looked at the end of a given day from the yearly history
 * databases, with paging and a total count.
 */
using MySql.Data.MySqlClient;
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Helper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace PrisaDex.Manage
{
    /// <summary>
    /// 备份数据的历史查询
    /// </summary>
    public class UpdateHistoryManage
    {
        /// <summary>
        /// 查询某一天结束时表中的数据：每个主键取该时间之前最新的版本，最新版本为删除时不显示。
        /// 版本分布在 Renbetor_Team_{年份} 的历史表中，strSqlWhere 以 A 为别名
        /// </summary>
        /// <param name="pageIndex">页码，从1开始</param>
        /// <param name="count">符合条件的总行数</param>
        public static DataTable Search(string tableName, string pkFieldName, string fieldList, string strSqlWhere, int pageSize, int pageIndex, DateTime minDate, out int count)
        {
            count = 0;
            // Candidates are tableName in every Renbetor_Team_ database whose suffix after the
            // 14-character prefix is a year not after minDate's year. A candidate is kept only
            // when that table exists.
            List<string> tables = CommonDAO.GetDataBase()
                .Where(x => x.StartsWith("Renbetor_Team_", StringComparison.OrdinalIgnoreCase) && x.Substring(14).ToInt32() <= minDate.Year)
                .Select(x => x + "." + tableName)
                .Where(x => SqlHelper.CheckTable(x))
                .ToList();
            if (tables.Count == 0)
            {
                return new DataTable();
            }
            string versions = string.Join(" UNION ALL ", tables.Select(x => "SELECT * FROM " + x + " WHERE Back_UpdateTime < @EndTime"));
            // A version H is kept when it is not a delete and no other version of the same key
            // before the cutoff is newer, or equally new and a delete. For example, key 7 edited
            // at 09:00 and deleted at 15:00 on the queried day is hidden.
            string from = $@" FROM (SELECT H.* FROM ({versions}) H WHERE H.Back_IsDelete = 0 AND NOT EXISTS
                        (SELECT 1 FROM ({versions}) N WHERE N.{pkFieldName} = H.{pkFieldName}
                        AND (N.Back_UpdateTime > H.Back_UpdateTime OR (N.Back_UpdateTime = H.Back_UpdateTime AND N.Back_IsDelete = 1)))) A {strSqlWhere}";
            // EndTime is midnight after minDate, so the whole day is included. Page 3 with size 20
            // gives Start 40. Fresh parameter objects are built for each of the two queries.
            Func<MySqlParameter[]> parms = () => new MySqlParameter[] {
                new MySqlParameter("@EndTime", minDate.Date.AddDays(1)),
                new MySqlParameter("@Start", (pageIndex - 1) * pageSize),
                new MySqlParameter("@PageSize", pageSize)
            };
            count = SqlHelper.ReturnResult("SELECT COUNT(1)" + from, parms()).ToInt32();
            return SqlHelper.ReturnDataTable("SELECT " + fieldList + from + $" ORDER BY A.{pkFieldName} DESC LIMIT @Start, @PageSize", parms());
        }
    }
}
