/*
 * Maps a table to its primary key column name. Only Customers is known (CusID); every other table
 * throws NotSupportedException.
 */
namespace PrisaDex.Common
{
    /// <summary>
    /// 数据表信息
    /// </summary>
    public class DataBaseClusters
    {
        /// <summary>
        /// 获取表的主键字段名
        /// </summary>
        public static string GetPKFieldName(TableName tableName)
        {
            switch (tableName)
            {
                case TableName.Customers:
                    return "CusID";
                default:
                    throw new System.NotSupportedException("表" + tableName + "没有主键信息");
            }
        }
    }
}
