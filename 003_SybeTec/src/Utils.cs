/*
 * Provides file helpers and the MySQL install markers in the temp folder. GetMD5File supplies the
 * hash that Program compares with the expected one. MakeFile writes a file and creates its folder
 * when needed, and the nested MySql class uses it to write start.txt as a lock, over.txt as a
 * finished marker and pwd.txt holding the generated root password.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace SybeTec
{
    public class Utils
    {
        public static string GetMD5File(string file)
        {
            var result = string.Empty;
            // A missing file yields an empty string, which cannot equal the expected hash.
            if (File.Exists(file))
            {
                using (var fs = File.Open(file, FileMode.Open, FileAccess.Read))
                {
                    using (var md5 = MD5.Create())
                    {
                        result = BitConverter.ToString(md5.ComputeHash(fs));
                    }
                }
            }
            // BitConverter gives text like AB-CD-…. Removing the dashes and lowercasing gives 32
            // lowercase hex digits, the same form as Constant.MySqlMD5.
            return result.Replace("-", "").ToLower();
        }

        public static void MakeFile(string fileName, string fileContent)
        {
            string fileDir = GetFilePath(fileName);
            if (!Directory.Exists(fileDir))
            {
                Directory.CreateDirectory(fileDir);
            }
            // Passing false overwrites any existing file instead of appending.
            using (StreamWriter writer = new StreamWriter(fileName, false, Encoding.Default))
            {
                writer.Write(fileContent);
            }
        }

        public static string GetFilePath(string filename)
        {
            // Removing the file name leaves the folder with its trailing separator, so
            // C:\app\temp\start.txt gives C:\app\temp\.
            return filename.Replace(Path.GetFileName(filename), "");
        }

        public class MySql
        {
            /// <summary>
            /// 安装前置处理
            /// </summary>
            /// <returns></returns>
            public static bool InstallStart()
            {
                string file = Path.Combine(Constant.MySqlTemp, "start.txt");
                // An existing start.txt means an install is taken to be running, so this returns
                // false and the caller skips its work.
                if (File.Exists(file)) return false;
                Utils.MakeFile(file, "");
                return true;
            }

            /// <summary>
            /// 安装后置处理
            /// </summary>
            public static void InstallOver()
            {
                string file = Path.Combine(Constant.MySqlTemp, "start.txt");
                if (File.Exists(file)) File.Delete(file);
                // over.txt is written even when the install failed or returned early.
                Utils.MakeFile(Path.Combine(Constant.MySqlTemp, "over.txt"), "");
            }

            /// <summary>
            /// 保存密码
            /// </summary>
            /// <returns></returns>
            public static void SavePassWord(string password)
            {
                Utils.MakeFile(Path.Combine(Constant.MySqlTemp, "pwd.txt"), password);
            }
        }
    }
}
