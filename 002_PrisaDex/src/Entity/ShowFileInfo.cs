namespace PrisaDex.Entity
{
    /// <summary>
    /// A view of a file row for display. Numbers and times are kept as text, and the icon starts at
    /// the default picture path until a type sets its own.
    /// </summary>
    public class ShowFileInfo
    {

        /// <summary>
		/// 文件ID
		/// </summary>		
		public int fid { get; set; }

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
        /// 网盘文件夹路径
        /// </summary>
        public string nodePath { get; set; } = string.Empty;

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
