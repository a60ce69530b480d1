using System;

namespace PrisaDex.Entity
{
    
    /// <summary>
    /// 编辑历史表
    /// </summary>
    public class NetDiskEditHistoryInfo
    {

        /// <summary>
        /// 编辑历史ID
        /// </summary>
        public int EID { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public int FID { get; set; }

        /// <summary>
        /// 创建人
        /// </summary>
        public int UserID { get; set; }

        /// <summary>
        /// 创建人姓名
        /// </summary>
        public string UserName { get; set; } = string.Empty;

        /// <summary>
        /// 公司ID
        /// </summary>
        public int CompanyID { get; set; }

        /// <summary>
        /// 文件大小
        /// </summary>
        public long FileSize { get; set; }

        /// <summary>
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 显示时间
        /// </summary>
        [NotDBColumn]
        public string ShowCreateTime { get; set; } = string.Empty;

        /// <summary>
        /// 文件MD5
        /// </summary>
        public string FileMD5 { get; set; } = string.Empty;

        /// <summary>
        /// 备注名称，并且文件名称列表以|分隔
        /// </summary>
        public string Remark { get; set; } = string.Empty;
    }

}
