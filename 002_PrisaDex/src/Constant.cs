/*
 * Holds process-wide static settings that the other classes read: file and folder paths built
 * under the application's base directory, service endpoint roots, and date/time format strings.
 * Every field is a mutable static, so a value assigned anywhere at run time is seen by every later
 * reader in the process. Paths are resolved once, when the class is first used, from
 * AppDomain.CurrentDomain.BaseDirectory.
 */
using PrisaDex.Entity;
using System;
using System.IO;

namespace PrisaDex
{
    public class Constant
    {
        /// <summary>
        /// Starts as null and stays null until some code assigns the signed-in user's data, so
        /// readers must handle the null case.
        /// </summary>
        public static UsersInfo UserInfoData = null;
        /// <summary>
        /// Each Path.Combine here joins the base directory with fixed names, so these paths move
        /// with the install folder and do not depend on the working directory.
        /// </summary>
        public static string SavePathFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SavePath.dll");
        public static string IpAddressFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config", "IpAddress.dll");
        public static string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.dll");
        public static string ConfigPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config");
        public static string FileTempAPI = "https://filetemp.service.example";
        public static string RecyclePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Recycle");
        public static string IsLocal = null;
        public static string SETTING_FIlE = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "setting.config");
        public static string CertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cert");
        public static string MySqlDownLoadUrl = "https://download.service.example/server/mysql.zip";
        public static string MySqlInstallPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql");
        public static string MySqlMD5 = "c966d5d9c01996f4cacb865c744fbead";
        public static string MySqlTemp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp");
        public static string BindID = string.Empty;
        public static string SERVER_TOOL = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrisaDex_Tool.exe");
        public static DateTime DefaultTime = new DateTime(1900, 1, 1);

        /// <summary>
        /// Format strings for DateTime.ToString and parsing, nested so callers write
        /// Constant.TimeFormat followed by the pattern name.
        /// </summary>
        public class TimeFormat
        {
            /// <summary>
            /// 格式：yyyy-MM-dd HH:mm:ss
            /// </summary>
            public const string yyyy_MM_dd_HH_mm_ss = "yyyy-MM-dd HH:mm:ss";
            public const string yyyy_MM_dd_HH_mm = "yyyy-MM-dd HH:mm";
            /// <summary>
            /// 格式：yyyy-MM-dd
            /// </summary>
            public const string yyyy_MM_dd = "yyyy-MM-dd";
            public const string yyyyMMddHHmmsss = "yyyyMMddHHmmsss";
            public const string HH_mm = "HH:mm";
            public const string yyyy_MM_dd_HH_mm_ss_fff = "yyyy-MM-dd HH:mm:ss.fff";
        }

        public static string BusinessSubPath = "客户无忧业务文档";
        public static string LoginUrl = "https://service.example";
        /// <summary>
        /// The $ prefix turns the doubled braces into a literal {0}, so callers must fill in the
        /// number with string.Format before using this address.
        /// </summary>
        public static string Web2API = $"https://s{{0}}-2.service.example";
        public static string CenterAPI = "https://center.service.example";
        public static string FileMobileAPI = "https://file_mobile.service.example";
        public static string FileAPI = "https://file.service.example";
        public static string ContractAPI = "https://contractfiles.service.example";
        public static string NetDiskAPI = "https://netdisk1.service.example";
    }
}
