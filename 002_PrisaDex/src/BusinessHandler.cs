/*
 * Serves per-customer business documents under the configured business root through the shared
 * FileSaveNodeHandler.Handle pipeline, where the action name picks list, upload, download or
 * delete. Every path from the request is resolved with GetInnerPath, so it must stay inside the
 * root. Listing also looks up customer rows for any folder or path segment whose name is an
 * integer. Deletion goes through MessageManage using the backslash-prefixed client path.
 */
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Entity;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace PrisaDex
{
    /// <summary>
    /// 业务文档：SettingHelper.GetRealBusinessPath()下的文件，客户的文件夹以CusID命名。
    /// 文件以ClientPath表示："\" + 相对业务文档目录的路径（与删除记录中业务文件的ClientPath相同）
    /// </summary>
    public class BusinessHandler : IZHandler
    {
        public BusinessHandler() { }

        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            FileSaveNodeHandler.Handle(reqeust, response, DoAction);
        }

        private static object DoAction(string action, JObject jarr)
        {
            string root = SettingHelper.GetRealBusinessPath();
            string path = FileSaveNodeHandler.GetInnerPath(root, ConType.ToStr(jarr["path"]));
            switch (action)
            {
                case "list":
                    {
                        // 列出的文件夹和当前路径中以CusID命名的文件夹，附上对应的客户数据
                        DirectoryInfo dir = new DirectoryInfo(path);
                        string clientPath = GetClientPath(root, path);
                        List<ShowFileInfo> list = dir.Exists ? dir.GetFileSystemInfos().Select(x => FileSaveNodeHandler.GetShowFileInfo(x, 0, GetClientPath(root, x.FullName))).ToList() : new List<ShowFileInfo>();
                        // Customer IDs come from two places: the names of listed folders (docType
                        // 5) and the segments of the current client path. Only strings that parse
                        // as int are kept. For example, listing \1203\合同 when it holds a folder
                        // named 88 gives the ids 88 and 1203.
                        List<string> ids = list.Where(x => x.docType == 5).Select(x => x.fName).Concat(clientPath.Split('\\')).Where(x => int.TryParse(x, out _)).ToList();
                        DataTable customers = CustomersDAO.GetTable(string.Join(",", ids));
                        return new u<List<ShowFileInfo>, DataTable, string>(list, customers, clientPath);
                    }
                case "upload":
                    {
                        // The name is combined with the folder before resolving, so a name
                        // containing .. is checked against the root as well.
                        FileInfo file = new FileInfo(FileSaveNodeHandler.GetInnerPath(root, Path.Combine(ConType.ToStr(jarr["path"]), ConType.ToStr(jarr["name"]))));
                        Utils.CreateFolder(file.DirectoryName);
                        File.WriteAllBytes(file.FullName, Convert.FromBase64String(ConType.ToStr(jarr["base64"])));
                        // Refresh reloads size and write time after the write; without it the
                        // returned info would describe the file as it was before.
                        file.Refresh();
                        return FileSaveNodeHandler.GetShowFileInfo(file, 0, GetClientPath(root, file.FullName));
                    }
                case "download":
                    if (!File.Exists(path))
                    {
                        throw new ArgumentException("文件不存在");
                    }
                    return Convert.ToBase64String(File.ReadAllBytes(path));
                case "delete":
                    {
                        string error = MessageManage.DeleteBusinessFile(GetClientPath(root, path));
                        if (!string.IsNullOrEmpty(error))
                        {
                            // The marker string nofound becomes the not-found message; any other
                            // non-empty text is passed through unchanged as the error.
                            throw new ArgumentException(error == "nofound" ? "文件不存在" : error);
                        }
                        return null;
                    }
                default:
                    throw new ArgumentException("未知的操作：" + action);
            }
        }

        private static string GetClientPath(string root, string fullPath)
        {
            return "\\" + FileSaveNodeHandler.GetRelativePath(root, fullPath);
        }
    }
}
