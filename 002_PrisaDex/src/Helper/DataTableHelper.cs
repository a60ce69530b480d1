using System.Collections.Generic;
using System.Data;

namespace PrisaDex.Helper
{
    /// <summary>
    /// DataTable 转换
    /// </summary>
    public class DataTableHelper
    {
        public static List<T> ToList<T>(DataTable dt) where T : new() { throw new System.NotImplementedException(); }
    }
}
