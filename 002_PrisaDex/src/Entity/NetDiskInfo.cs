/*
 * Carries one network-disk entry, file or folder, with its owner, sharing scope, folder placement,
 * size, timestamps and counters. Most values sit in private backing fields exposed by plain
 * get/set properties that add no checks; the rest are auto-properties. Defaults matter when a
 * value is never set: TeamID is -1, ShareTime is 1900-01-01, CreateTime is the moment of
 * construction, LastUpdateTime is DateTime.MinValue, and IsLocal is false. Strings start empty
 * rather than null.
 */
using System;

namespace PrisaDex.Entity
{
   
    /// <summary>
    /// 网络磁盘表
    /// </summary>
    public class NetDiskInfo
    {
        #region private members

        /// <summary>
        /// Backing value for FID; it stays 0 until assigned.
        /// </summary>
        private int _fid;
        /// <summary>
        /// Backing value for ViewType. It defaults to 0, which the property's own description lists
        /// as custom sharing.
        /// </summary>
        private int _viewtype;
        private int _userid;
        private int _companyid;
        /// <summary>
        /// Backing value for ShareID; it stays 0 when the entry has no sharer set.
        /// </summary>
        private int _shareid;
        private string _username = string.Empty;
        private string _realname = string.Empty;
        /// <summary>
        /// Starts at -1 rather than 0, so a fresh instance reports TeamID -1 until a department id
        /// is assigned.
        /// </summary>
        private int _teamid = -1;
        private string _sharerange = string.Empty;
        /// <summary>
        /// Converted from the text "1900-1-1" on each construction, so an unshared entry carries
        /// that date instead of DateTime.MinValue.
        /// </summary>
        private DateTime _sharetime = Convert.ToDateTime("1900-1-1");
        /// <summary>
        /// Defaults to 0, outside the 1 to 5 range listed on DocType, until a type is assigned.
        /// </summary>
        private int _doctype;
        private int _folderid;
        /// <summary>
        /// Backing value for FolderFileNum; nothing in this class updates it when folder contents
        /// change.
        /// </summary>
        private int _folderfilenum;
        private int _folderparentid;
        private string _fname = string.Empty;
        private string _filepath = string.Empty;
        private string _folderpath = string.Empty;
        /// <summary>
        /// An int, so FSize holds at most 2,147,483,647, while the edit-history entity stores its
        /// FileSize as a long.
        /// </summary>
        private int _fsize;
        private string _filetype = string.Empty;
        private string _createip = string.Empty;
        /// <summary>
        /// Evaluated per instance, so CreateTime holds the local time at which this object was
        /// built.
        /// </summary>
        private DateTime _createtime = DateTime.Now;
        /// <summary>
        /// No initializer, so LastUpdateTime reads as DateTime.MinValue (0001-01-01) until set.
        /// </summary>
        private DateTime _lastupdatetime;
        private int _readnum;
        private int _downloadnum;
        private string _explain = string.Empty;
        /// <summary>
        /// Backing value for FileMD5, empty until set; no format or length rule applies here.
        /// </summary>
        private string _filemd5 = string.Empty;

        #endregion

        #region public properties
        /// <summary>
		/// 文件ID
		/// </summary>		
		public int FID
        {
            get
            {
                return _fid;
            }
            set
            {
                // Stored as given, with no check, so zero or negative ids are kept unchanged.
                _fid = value;
            }
        }

        /// <summary>
        /// 备注名称
        /// </summary>
        public string Remark { get; set; } = string.Empty;

        /// <summary>
        /// 客户端文件key
        /// </summary>
        public string ClientKey { get; set; } = string.Empty;

        /// <summary>
        /// 客户端文件路径   因平台不同使用 \\\\ 分隔符
        /// </summary>
        public string ClientPath { get; set; } = string.Empty;

        /// <summary>
		/// 共享方式：0为自定义，1为部门，2为公司
		/// </summary>		
		public int ViewType
        {
            get
            {
                return _viewtype;
            }
            set
            {
                // Accepts any int, though only 0, 1 and 2 have a described meaning.
                _viewtype = value;
            }
        }

        /// <summary>
		/// 上传者ID
		/// </summary>		
		public int UserID
        {
            get
            {
                return _userid;
            }
            set
            {
                _userid = value;
            }
        }

        /// <summary>
        /// 上传者名称
        /// </summary>
        public string UserName
        {
            get
            {
                return _username;
            }
            set
            {
                // Assigns whatever is passed, so a null here replaces the empty-string default.
                _username = value;
            }
        }

        /// <summary>
        /// 真实名
        /// </summary>
        public string RealName
        {
            get
            {
                return _realname;
            }
            set
            {
                _realname = value;
            }
        }

        /// <summary>
        /// 部门ID
        /// </summary>
        public int TeamID
        {
            get
            {
                // Returns -1 on a fresh instance because of the backing field's initializer.
                return _teamid;
            }
            set
            {
                _teamid = value;
            }
        }

        /// <summary>
        /// 公司id
        /// </summary>
        public int CompanyID
        {
            get
            {
                return _companyid;
            }
            set
            {
                _companyid = value;
            }
        }

        /// <summary>
        /// 共享人ID
        /// </summary>
        public int ShareID
        {
            get
            {
                return _shareid;
            }
            set
            {
                _shareid = value;
            }
        }

        /// <summary>
        /// 共享范围
        /// </summary>
        public string ShareRange
        {
            get
            {
                return _sharerange;
            }
            set
            {
                _sharerange = value;
            }
        }

        /// <summary>
        /// 显示共享范围名称
        /// </summary>
        public string ShareRangeShowName { get; set; } = string.Empty;

        /// <summary>
        /// 共享时间
        /// </summary>
        public DateTime ShareTime
        {
            get
            {
                // Returns the 1900-01-01 default until a share time is assigned.
                return _sharetime;
            }
            set
            {
                _sharetime = value;
            }
        }

        /// <summary>
        /// 文件类型 1.图片 2.视频 3.语音 4.文件 5.文件夹
        /// </summary>
        public int DocType
        {
            get
            {
                // Returns 0 until set. Per the description, 5 marks a folder and 1 to 4 mark file
                // kinds.
                return _doctype;
            }
            set
            {
                _doctype = value;
            }
        }

        /// <summary>
        /// 文件夹ID
        /// </summary>
        public int FolderID
        {
            get
            {
                return _folderid;
            }
            set
            {
                _folderid = value;
            }
        }

        /// <summary>
        /// 文件夹下文件数量
        /// </summary>
        public int FolderFileNum
        {
            get
            {
                return _folderfilenum;
            }
            set
            {
                // Stored as given; the count is not derived from FolderID or any other value here.
                _folderfilenum = value;
            }
        }

        /// <summary>
        /// 上级文件夹ID
        /// </summary>
        public int FolderParentID
        {
            get
            {
                return _folderparentid;
            }
            set
            {
                // Stored as given, with no check against FolderID, so a folder can be given itself
                // as parent.
                _folderparentid = value;
            }
        }

        /// <summary>
        /// 文件名称
        /// </summary>
        public string FName
        {
            get
            {
                return _fname;
            }
            set
            {
                _fname = value;
            }
        }

        /// <summary>
        /// 备份文件路径
        /// </summary>
        public string FilePath
        {
            get
            {
                return _filepath;
            }
            set
            {
                _filepath = value;
            }
        }

        /// <summary>
        /// 文件夹路径[属性折叠]
        /// </summary>
        public string FolderPath
        {
            get
            {
                return _folderpath;
            }
            set
            {
                _folderpath = value;
            }
        }

        /// <summary>
		/// 文件大小
		/// </summary>		
		public int FSize
        {
            get
            {
                // Limited to the int range of its backing field, so larger sizes cannot be
                // represented.
                return _fsize;
            }
            set
            {
                _fsize = value;
            }
        }

        /// <summary>
		/// 文件类型
		/// </summary>		
		public string FileType
        {
            get
            {
                return _filetype;
            }
            set
            {
                _filetype = value;
            }
        }

        /// <summary>
		/// 创建时的IP
		/// </summary>		
		public string CreateIP
        {
            get
            {
                return _createip;
            }
            set
            {
                _createip = value;
            }
        }

        /// <summary>
		/// 创建时间
		/// </summary>		
		public DateTime CreateTime
        {
            get
            {
                // Returns the construction time unless another value has been assigned.
                return _createtime;
            }
            set
            {
                _createtime = value;
            }
        }

        /// <summary>
		/// 修改时间
		/// </summary>		
		public DateTime LastUpdateTime
        {
            get
            {
                // Returns DateTime.MinValue until set, unlike CreateTime, which starts at
                // construction time.
                return _lastupdatetime;
            }
            set
            {
                _lastupdatetime = value;
            }
        }

        /// <summary>
		/// 预览次数
		/// </summary>		
		public int ReadNum
        {
            get
            {
                return _readnum;
            }
            set
            {
                _readnum = value;
            }
        }

        /// <summary>
		/// 已下载次数
		/// </summary>		
		public int DownloadNum
        {
            get
            {
                // Returns the counter as stored; nothing in this class increments it.
                return _downloadnum;
            }
            set
            {
                _downloadnum = value;
            }
        }

        /// <summary>
		/// 文件夹说明
		/// </summary>		
		public string Explain
        {
            get
            {
                return _explain;
            }
            set
            {
                // Stored as given; null replaces the empty-string default.
                _explain = value;
            }
        }
        /// <summary>
        /// 上传人姓名
        /// </summary>
        public string ShareAuthor { get; set; } = string.Empty;

        /// <summary>
        /// 设备来源
        /// </summary>
        public int DeviceSource { get; set; }

        /// <summary>
        /// 设备名称
        /// </summary>
        public string DeviceName { get; set; } = string.Empty;



        /// <summary>
        /// 服务器地址
        /// </summary>
        public string ServerUrl { get; set; } = string.Empty;

        /// <summary>
		/// 文件md5
		/// </summary>		
		public string FileMD5
        {
            get
            {
                return _filemd5;
            }
            set
            {
                // Stored as given, with no length or hex check on the value.
                _filemd5 = value;
            }
        }

        /// <summary>
        /// 共享文件夹ID
        /// </summary>
        public int ShareFolderID { get; set; }

        /// <summary>
        /// 文件扩展名称
        /// </summary>
        public string FileExt { get; set; } = string.Empty;

        /// <summary>
        /// mimeType
        /// </summary>
        public string MimeType { get; set; } = string.Empty;

        /// <summary>
        /// 不计入容量文件大小
        /// </summary>
        public int NotCountFSize { get; set; }

        /// <summary>
        /// 本地磁盘IsLocal
        /// </summary>
        public bool IsLocal { get; set; }

        /// <summary>
        /// 文件模板ID
        /// </summary>
        public int FileTemplateID { get; set; }
        #endregion
    }

}
