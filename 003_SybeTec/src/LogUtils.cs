/*
 * Appends timestamped lines to the shared log file. Program's caught exceptions, its raw argument
 * and the output of the child processes it runs are all written here.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;

namespace SybeTec
{
    public class LogUtils
    {
        /// <summary>
        /// 保存日志
        /// </summary>
        /// <param name="message"></param>
        public static void SaveErrorLog(string message)
        {
            string content = $"[{DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")}]--{message}\r\n";

            // FileMode.Append creates the file when it is missing and writes at its end.
            using (FileStream fs = new FileStream(Constant.LogFile, FileMode.Append))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(content);
                fs.Write(bytes, 0, bytes.Length);
            }
        }
    }
}
