using PrisaDex.Entity;
using System;
using System.Collections.Generic;

namespace PrisaDex
{
    public class MessageManage
    {
        public static PathInfo GetSavePath(out bool isnew) { throw new NotImplementedException(); }
        public static string SavePath(string path, string type, PathInfo pathInfo, out bool isnew) { throw new NotImplementedException(); }
        public static string SaveFile(byte[] bytes, string filename, string filetype, string fromusername, PathInfo pathInfo, out string savepath) { throw new NotImplementedException(); }
        public static MessageInfo UploadMerge(byte[] filebyte, MessageInfo messageInfo, string fromusername, Start windowObj) { throw new NotImplementedException(); }
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetDiskInfo(MessageInfo messageInfo, Start windowObj) { throw new NotImplementedException(); }
        public static MessageInfo GetClientBaseInfo(PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetFolderInfo(string path) { throw new NotImplementedException(); }
        public static MessageInfo GetFileInfo(string path, string filetype, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo GetFileInfo(string path, string basePath, string filetype) { throw new NotImplementedException(); }
        public static List<string> GetLogDate() { throw new NotImplementedException(); }
        public static List<LogInfo> GetLog(string date) { throw new NotImplementedException(); }
        public static MessageInfo SaveClientBaseInfo(MessageInfo messageInfo, PathInfo pathInfo) { throw new NotImplementedException(); }
        public static MessageInfo SaveAutoDownLoad(PathInfo pathInfo) { throw new NotImplementedException(); }
        public static string DeleteFile(string filekey, string path) { throw new NotImplementedException(); }
        public static List<string> GetDeleteDate() { throw new NotImplementedException(); }
        public static List<FileManageInfo> GetDeleteFile(string path) { throw new NotImplementedException(); }
        public static string DeleteBusinessFile(string clientPath) { throw new NotImplementedException(); }
        public static void SaveLocalDiskPath(UsersInfo usersInfo, string deviceNo, string path, string type, int haveFile) { throw new NotImplementedException(); }
        public static void StartDownLoadCallRecord(UsersInfo usersInfo) { throw new NotImplementedException(); }

        #region 数据备份

        public static void StartUpdateHistory(UsersInfo usersInfo) { throw new NotImplementedException(); }

        #endregion
    }
}
