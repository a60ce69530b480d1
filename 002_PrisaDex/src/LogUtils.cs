/*
 * Appends log records to files. Error messages become timestamped text lines in the file named by
 * Constant.LogFile. File operations become one JSON object per line in a per-day file under the
 * application's log folder. Each call opens, appends to and closes its file.
 */
using PrisaDex.Entity;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace PrisaDex
{
    public class LogUtils
    {
        public static void SaveErrorLog(string message)
        {
            // Prefixes the message with the local time to the second, followed by "--", and ends
            // the line with CRLF.
            string s = "[" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "]--" + message + "\r\n";


            using (FileStream fs = new FileStream(Constant.LogFile, FileMode.Append))
            {
                byte[] dataArray = Encoding.UTF8.GetBytes(s);
                fs.Write(dataArray, 0, dataArray.Length);
            }
        }
        public static void SaveLog(string application, string operationtype, string filename, string filekey, string filetype, string externalPath)
        {
            LogInfo logInfo = new LogInfo
            {
                time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"),
                realtime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"),
                user = application,
                action = operationtype,
                filename = filename,
                key = filekey,
                extension = Path.GetExtension(filename).Trim(new char[]{'.'}),
                type = filetype,
                path = externalPath
            };
           
            // The day folder (log/yyyyMMdd under the base directory) is created when missing,
            // because FileMode.Append creates a missing file but not a missing directory.
            string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", DateTime.Today.ToString("yyyyMMdd"));
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            using (FileStream fs = new FileStream(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", DateTime.Today.ToString("yyyyMMdd"), "log"), FileMode.Append))
            {
                byte[] dataArray = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(logInfo) + "\r\n");
                fs.Write(dataArray, 0, dataArray.Length);
            }
        }
    }
}
