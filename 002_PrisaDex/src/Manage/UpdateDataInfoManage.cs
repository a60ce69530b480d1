/*
 * Returns a table's backup progress by tableID, passing the lookup straight to UpdateDataInfoDAO.
 */
using PrisaDex.DAO;
using PrisaDex.Entity;

namespace PrisaDex.Manage
{
    /// <summary>
    /// 数据备份进度
    /// </summary>
    public class UpdateDataInfoManage
    {
        /// <summary>
        /// 获取某张表的备份进度，没有开启备份时返回null
        /// </summary>
        public static UpdateDataInfo Get(int tableID)
        {
            return UpdateDataInfoDAO.Get(tableID);
        }
    }
}
