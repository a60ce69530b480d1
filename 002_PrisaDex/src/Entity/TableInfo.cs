/*
 * Describes one table column. CommonDAO.GetTableInfo fills only COLUMN_NAME and DATA_TYPE; the
 * length, nullability, precision, scale and key fields keep their defaults there.
 */
namespace PrisaDex.Entity
{
   

    public class TableInfo
    {
        

        public string COLUMN_NAME { get; set; } = string.Empty;

        public string DATA_TYPE { get; set; } = string.Empty;

        public int CHARACTER_MAXIMUM_LENGTH { get; set; }

        public string IS_NULLABLE { get; set; } = string.Empty;

        public int NUMERIC_PRECISION { get; set; }

        public int NUMERIC_SCALE { get; set; }

        /// <summary>
        /// 是否主键
        /// </summary>
        public bool IS_PK { get; set; } = false;
       
    }
}
