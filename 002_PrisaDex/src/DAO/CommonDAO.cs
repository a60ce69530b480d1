/*
 * Reads MySQL schema metadata and changes table columns through SqlHelper. GetTableInfo runs SHOW
 * COLUMNS and maps each row's Field and Type into a TableInfo. GetDataBase returns the names from
 * SHOW DATABASES. AddColumn and UpdateColumn first call SqlHelper.CheckTable and issue ALTER TABLE
 * only when it returns true; AddColumn also alters a companion table named with a "_Show" suffix
 * in the same batch.
 */
using System.Collections.Generic;
using PrisaDex.Entity;
using PrisaDex.Helper;

namespace PrisaDex.DAO
{
    public class CommonDAO
    {
        /// <summary>
        /// 获取表字段信息
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public static List<TableInfo> GetTableInfo(string tableName)
        {
            List<TableInfo> list = new List<TableInfo>();
            string sql = "SHOW COLUMNS FROM " + tableName;
            var dt = SqlHelper.ReturnDataTable(sql, null);
            if (dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    // Only COLUMN_NAME and DATA_TYPE are filled, and the other TableInfo fields
                    // keep their defaults. DATA_TYPE holds the full SHOW COLUMNS type text, such
                    // as varchar(50) with its length.
                    list.Add(new TableInfo()
                    {
                        COLUMN_NAME = item["Field"].ToString(),
                        DATA_TYPE = item["Type"].ToString()
                    });
                }
            }

            return list;
        }

        public static List<string> GetDataBase()
        {
            List<string> list = new List<string>();
            string sql = "SHOW DATABASES;";
            var dt = SqlHelper.ReturnDataTable(sql, null);
            if (dt.Rows.Count > 0)
            {
                foreach (System.Data.DataRow item in dt.Rows)
                {
                    list.Add(item["Database"].ToString());
                }
            }

            return list;
        }

        public static void AddColumn(string tableName, string name, string type)
        {
            if (SqlHelper.CheckTable(tableName))
            {
                // Two statements in one string: the requested type on the table, and a text column
                // of the same name on tableName + "_Show". For example, "T", "Qty", "int" adds Qty
                // int to T and Qty text to T_Show.
                string sql = $"ALTER TABLE {tableName} ADD COLUMN {name} {type};" +
                             $" ALTER TABLE {tableName}_Show ADD COLUMN {name} text;";
                SqlHelper.ExecuteNonQuery(sql, null);
            }
        }

        public static void UpdateColumn(string tableName, string name, string type)
        {
            // When CheckTable is false, nothing runs and no error is raised. Unlike AddColumn,
            // this never touches the "_Show" table.
            if (SqlHelper.CheckTable(tableName))
            {
                string sql = $"ALTER TABLE {tableName} MODIFY {name} {type}";
                SqlHelper.ExecuteNonQuery(sql, null);
            }
        }
    }


}
