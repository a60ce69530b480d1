using System;

namespace PrisaDex.Entity
{
   
    /// <summary>
    /// The start and end dates both default to today, so by default the range is a single day.
    /// </summary>
    public class RecordTimeSettingInfo
    {
        /// <summary>
		/// 下载模式
		/// </summary>		
		public int DownLoadMode { get; set; }
        /// <summary>
        /// 时间范围
        /// </summary>		
        public string DateRange { get; set; } = string.Empty;

        /// <summary>
        /// 开始时间
        /// </summary>		
        public DateTime StartDate { get; set; } = DateTime.Today;

        /// <summary>
        /// 结束时间
        /// </summary>		
        public DateTime EndDate { get; set; } = DateTime.Today;

       
    }
}
