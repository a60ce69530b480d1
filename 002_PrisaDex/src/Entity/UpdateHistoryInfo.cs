/*
 * Holds one update record per company. Its separate date and time values are both set at
 * construction, and IsDelete starts false.
 */
using System;

namespace PrisaDex.Entity
{
    public class UpdateHistoryInfo
    {
		public int Oid { get; set; }

		public int CompanyID { get; set; }

        /// <summary>
		/// 更新日期
		/// </summary>		
		public DateTime UpdateDate { get; set; } = DateTime.Now;

        /// <summary>
		/// 更新时间
		/// </summary>		
		public DateTime UpdateTime { get; set; } = DateTime.Now;

		public bool IsDelete { get; set; } = false;


    }
}
