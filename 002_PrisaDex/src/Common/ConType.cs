/*
 * Lenient conversions used as extension methods on any object. Each goes through ToStr, so null
 * and DBNull become an empty string. A value that does not parse yields 0, false or
 * Constant.DefaultTime instead of throwing.
 */
using System;

namespace PrisaDex.Common
{
    /// <summary>
    /// 类型转换，转换失败时返回默认值；同时作为值的扩展方法使用
    /// </summary>
    public static class ConType
    {
        /// <summary>
        /// 转换为int，失败返回0
        /// </summary>
        public static int ToInt32(this object value)
        {
            // Text such as 12.5 or a number out of int range fails TryParse and yields 0.
            int.TryParse(ToStr(value), out int result);
            return result;
        }

        /// <summary>
        /// 转换为long，失败返回0
        /// </summary>
        public static long ToInt64(this object value)
        {
            long.TryParse(ToStr(value), out long result);
            return result;
        }

        /// <summary>
        /// 转换为bool，"1"或"true"为真
        /// </summary>
        public static bool ToBoolean(this object value)
        {
            string str = ToStr(value);
            // Only 1, or true in any letter case, counts as true; yes, on, 2 and an empty string
            // are all false.
            return str == "1" || str.Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 转换为时间，失败返回默认时间
        /// </summary>
        public static DateTime ToDateTime(this object value)
        {
            if (value is DateTime time)
            {
                return time;
            }
            return DateTime.TryParse(ToStr(value), out DateTime result) ? result : Constant.DefaultTime;
        }

        /// <summary>
        /// 转换为字符串，null返回空字符串
        /// </summary>
        public static string ToStr(this object value)
        {
            return value == null || value == DBNull.Value ? string.Empty : value.ToString();
        }
    }
}
