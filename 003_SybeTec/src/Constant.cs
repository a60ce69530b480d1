/*
 * Holds shared settings: where the MySQL archive comes from and the hash it must have, plus paths
 * under the application base directory for the MySQL install, the log, the temp markers and the
 * certificate files.
 */
using System;
using System.IO;

namespace SybeTec
{
    public class Constant
    {
        public static string MySqlDownLoadUrl = "https://downloads.example/server/mysql.zip";
        public static string MySqlInstallPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "mysql");
        public static string LogFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log.dll");
        public static string MySqlTemp = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "temp");
        public static string MySqlMD5 = "c966d5d9c01996f4cacb865c744fbead";
        public static string CertPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cert");
    }
}
