/*
 * Writes and lists file operation log entries in Renbetor_Team.NetDiskOperateLog. Add takes its ID
 * from SequenceHelpers.FLogID and inserts the entity through a reflection-built INSERT that leaves
 * out NotDBColumn properties. GetList returns one file's entries, newest first.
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
    public class NetDiskOperateLogDAO
    {
        public static string TableName = "Renbetor_Team.NetDiskOperateLog";
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public static int Add(NetDiskOperateLogInfo info)
        {
            // An ID set by the caller is replaced before the insert, and this sequence value is
            // what the method returns.
            info.ID = SequenceHelpers.FLogID();
            PropertyInfo[] propertyInfos = info.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
            List<string> columnList = new List<string>(propertyInfos.Length);
            List<string> paramsList = new List<string>(propertyInfos.Length);
            List<MySqlParameter> parms = new List<MySqlParameter>(propertyInfos.Length);
            foreach (var propertyInfo in propertyInfos)
            {
                // On NetDiskOperateLogInfo, ShowCreateTime, IconUrl and OperateTypeText carry this
                // mark, so they never reach the INSERT. Every other public property must match a
                // column name.
                var attribute = Attribute.IsDefined(propertyInfo, typeof(NotDBColumnAttribute));
                if (!attribute)
                {
                    columnList.Add("`" + propertyInfo.Name + "`");
                    paramsList.Add("@" + propertyInfo.Name);
                    parms.Add(new MySqlParameter(propertyInfo.Name, propertyInfo.GetValue(info)));
                }
            }
            // The column list and the placeholder list are built in the same loop, so they line up
            // one-to-one, such as (`ID`,`FID`) with (@ID,@FID).
            string sql = "INSERT INTO " + TableName + @"
                        (" + string.Join(",", columnList) + @")
                        VALUES
                        (" + string.Join(",", paramsList) + ");";
            SqlHelper.ExecuteNonQuery(sql, parms.ToArray());
            return info.ID;
        }


        /// <summary>
        /// 获取文件操作日志
        /// </summary>
        /// <param name="fid"></param>
        /// <returns></returns>
        public static List<NetDiskOperateLogInfo> GetList(int fid)
        {
            List<NetDiskOperateLogInfo> list = new List<NetDiskOperateLogInfo>();
            var sql = $"SELECT * FROM {TableName} WHERE FID = @FID ORDER BY CreateTime DESC";
            List<MySqlParameter> parms = new List<MySqlParameter>() {
                new MySqlParameter("@FID",fid)
            };
            var dt = SqlHelper.ReturnDataTable(sql, parms.ToArray());
            if (dt.Rows.Count > 0)
            {
                // Mapped rows replace the empty list only when the query found some, so callers
                // always get a list and never null.
                list = DataTableHelper.ToList<NetDiskOperateLogInfo>(dt);
            }
            return list;
        }
    }
}
