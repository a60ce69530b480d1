/*
 * Mirrors one sync-progress row. Both timestamps default to Constant.DefaultTime, the same value
 * UpdateDataInfoDAO.Add inserts.
 */
using System;

namespace PrisaDex.Entity
{
    
    public class UpdateDataInfo
    {
        public int TableID { get; set; }

        public DateTime LastTime { get; set; } = Constant.DefaultTime;

        public DateTime GetDataTime { get; set; } = Constant.DefaultTime;

        public int LastIndexID { get; set; }
    }

}
