/*
 * Passes the deletion records that the web page sends back, as a DataTable, straight to
 * ImageOrFileDeleteDAO for storage.
 */
using PrisaDex.DAO;
using System.Data;

namespace PrisaDex.Manage
{
    /// <summary>
    /// 已删除的图片或文件记录
    /// </summary>
    public class ImageOrFileDeleteManage
    {
        /// <summary>
        /// 保存网页端返回的删除记录
        /// </summary>
        public static void Add(DataTable dt)
        {
            ImageOrFileDeleteDAO.Add(dt);
        }
    }
}
