using PrisaDex.Entity;
using System;
using System.Collections.Generic;
using System.Net;

namespace PrisaDex
{
    public class Utils
    {
        public static void WriteResponse(string content, HttpListenerResponse response) { throw new NotImplementedException(); }
        public static void WriteFile(string path, HttpListenerResponse response) { throw new NotImplementedException(); }
        public static string CheckSign(HttpListenerRequest request) { throw new NotImplementedException(); }
        public static void DeleteFolder(string path) { throw new NotImplementedException(); }
        public static void DeleteFile(string path) { throw new NotImplementedException(); }
        public static void CreateFolder(string path) { throw new NotImplementedException(); }
        public static bool IsEmptyFolder(string path) { throw new NotImplementedException(); }
        public static bool ExistFile(string path) { throw new NotImplementedException(); }
        public static bool IsEquals(string path1, string path2) { throw new NotImplementedException(); }
        public static string ReadTxtContent(string path) { throw new NotImplementedException(); }
        public static void MakeFile(string fileName, string fileContent) { throw new NotImplementedException(); }
        public static string GetMD5File(string file) { throw new NotImplementedException(); }
        public static long GetTimeStamp(DateTime time, int length) { throw new NotImplementedException(); }
        public static string GetBindID() { throw new NotImplementedException(); }
        public static List<FolderInfo> GetDiskInfo(string path) { throw new NotImplementedException(); }
        public static string GetIpAddress(out string certip, out string certPwd) { throw new NotImplementedException(); }
        public static bool IsLocalDisk(UsersInfo usersInfo) { throw new NotImplementedException(); }
        public static string DelSQLStr(string str) { throw new NotImplementedException(); }
        public static ResponseUrlInfo GetResponseUrl(string errormsg, object data) { throw new NotImplementedException(); }
    }
}
