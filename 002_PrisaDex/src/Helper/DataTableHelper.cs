/*
 * Maps DataTable rows to new T objects. Each public writable instance property is matched to a
 * column of the same name, and the cell is converted with Convert.ChangeType.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace PrisaDex.Helper
{
    /// <summary>
    /// DataTable 转换
    /// </summary>
    public class DataTableHelper
    {
        /// <summary>
        /// 按列名把每一行填到同名的可写属性上，没有的列保持默认值
        /// </summary>
        public static List<T> ToList<T>(DataTable dt) where T : new()
        {
            List<T> list = new List<T>();
            PropertyInfo[] propertyInfos = typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public);
            foreach (DataRow row in dt.Rows)
            {
                T item = new T();
                foreach (PropertyInfo propertyInfo in propertyInfos)
                {
                    // Read-only properties, properties with no column and DBNull cells are
                    // skipped, so they keep the value new T gave them.
                    if (!propertyInfo.CanWrite || !dt.Columns.Contains(propertyInfo.Name) || row[propertyInfo.Name] == DBNull.Value)
                    {
                        continue;
                    }
                    // A nullable property such as int? is converted to its underlying int, since
                    // ChangeType cannot target Nullable<T>. A cell that cannot be converted
                    // throws.
                    Type type = Nullable.GetUnderlyingType(propertyInfo.PropertyType) ?? propertyInfo.PropertyType;
                    propertyInfo.SetValue(item, Convert.ChangeType(row[propertyInfo.Name], type));
                }
                list.Add(item);
            }
            return list;
        }
    }
}
