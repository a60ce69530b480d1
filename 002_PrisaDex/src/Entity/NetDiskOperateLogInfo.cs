using System;

namespace PrisaDex.Entity
{
    /// <summary>
    /// 文件操作日志
    /// </summary>
    public class NetDiskOperateLogInfo
    {

        /// <summary>
        /// 日志ID
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// 文件ID
        /// </summary>
        public int FID { get; set; }

        /// <summary>
        /// 操作类型 1.上传 2.修改 3.另存为 4.分享 5.历史版本 6.删除 7.回收站删除
        /// </summary>
        public int OperateType { get; set; }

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
        /// 创建时间
        /// </summary>
        public DateTime CreateTime { get; set; } = DateTime.Now;

        /// <summary>
        /// 显示时间
        /// </summary>
        [NotDBColumn]
        public string ShowCreateTime { get; set; } = string.Empty;

        /// <summary>
        /// 显示图片地址
        /// </summary>
        [NotDBColumn]
        public string IconUrl { get; set; } = string.Empty;

        /// <summary>
        /// 显示操作类型
        /// </summary>
        [NotDBColumn]
        public string OperateTypeText{ get; set; } = string.Empty;
    }

}
