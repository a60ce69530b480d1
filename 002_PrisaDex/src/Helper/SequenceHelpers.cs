/*
 * Hands out new IDs for NetDisk files, edit history rows and operate logs from auto-increment
 * tables in MySQL, one table per name.
 */
using PrisaDex.Common;

namespace PrisaDex.Helper
{
    /// <summary>
    /// 序列号：每种序列在 Renbetor_Sequence 库中有一张自增表（首次安装时库和表都在第一次取号时建），取号即插入一行并返回新ID
    /// </summary>
    public class SequenceHelpers
    {
        /// <summary>
        /// 网盘文件ID
        /// </summary>
        public static int FID()
        {
            return Next("FID");
        }

        /// <summary>
        /// 网盘编辑历史ID
        /// </summary>
        public static int FEID()
        {
            return Next("FEID");
        }

        /// <summary>
        /// 网盘操作日志ID
        /// </summary>
        public static int FLogID()
        {
            return Next("FLogID");
        }

        private static int Next(string name)
        {
            string table = "Renbetor_Sequence." + name;
            // One batch creates the database and the table if needed, inserts an empty row and
            // reads LAST_INSERT_ID. MySQL keeps that value per connection, so the ID returned is
            // the one this insert produced.
            string sql = "CREATE DATABASE IF NOT EXISTS Renbetor_Sequence;"
                + $" CREATE TABLE IF NOT EXISTS {table}(ID int NOT NULL AUTO_INCREMENT PRIMARY KEY);"
                + $" INSERT INTO {table} VALUES(); SELECT LAST_INSERT_ID();";
            return SqlHelper.ReturnResult(sql, null).ToInt32();
        }
    }
}
