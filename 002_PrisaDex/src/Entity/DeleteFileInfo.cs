namespace PrisaDex.Entity
{
    /// <summary>
    /// 删除文件
    /// </summary>
    public class DeleteFileInfo
    {

        /// <summary>
		/// 文件ID
		/// </summary>		
		public int fid
        {
            // Every other field of this class has a default value, but the id has none, so a new
            // record starts with 0 until something assigns it.
            get;
            set;
        }
        /// <summary>
        /// 文件名称
        /// </summary>
        public string fName { get; set; } = string.Empty;
        /// <summary>
		/// 文件类型
		/// </summary>		
        public string fileType { get; set; } = string.Empty;
        /// <summary>
        /// 文件大小
        /// </summary>
        public string fSize { get; set; } = string.Empty;

        /// <summary>
        /// 删除时间
        /// </summary>
        public string deleteTime { get; set; } = string.Empty;


        /// <summary>
        /// 修改时间
        /// </summary>
        public string lastUpdateTime { get; set; } = string.Empty;

        /// <summary>
        /// 文件类别
        /// </summary>
        public int docType { get; set; } = 1;

        /// <summary>
        /// 显示图片
        /// </summary>
        public string fileIcon { get; set; } = "/theme/default/images/files/default.gif";

        /// <summary>
        /// 客户端key
        /// </summary>
        public string clientKey { get; set; } = string.Empty;

        /// <summary>
        /// 客户端路径
        /// </summary>
        public string clientPath { get; set; } = string.Empty;

        /// <summary>
        /// 是否本地磁盘
        /// </summary>
        public bool isLocal { get; set; } = true;

        /// <summary>
        /// mime类型
        /// </summary>
        public string mimeType { get; set; } = string.Empty;
    }
}
