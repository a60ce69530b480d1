/*
 * Serves files inside the configured storage nodes and records them in the NetDisk tables. Handle
 * is the shared entry point, also used by BusinessHandler: it checks the signature, unpacks the
 * action and the JSON body, runs the action delegate, and wraps the result or the exception
 * message in a ResponseUrlInfo. Files are addressed either by node ID plus a path, which
 * GetInnerPath resolves and keeps inside the node folder, or by an FID whose stored ClientPath
 * leads back to the node and path. Listing and first uploads register files through GetFID, edits
 * add history versions, and uploads and deletions write operate logs.
 */
using PrisaDex.Common;
using PrisaDex.DAO;
using PrisaDex.Entity;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace PrisaDex
{
    /// <summary>
    /// 文件存储节点的文件：列表、文件信息、上传（编辑时记历史版本）、下载、编辑历史、操作日志、删除到回收站
    /// 节点中的文件在NetDisk中的ClientPath为：节点ID\节点内的相对路径
    /// </summary>
    public class FileSaveNodeHandler : IZHandler
    {
        /// <summary>
        /// 操作类型的显示名称，下标为OperateType
        /// </summary>
        private static readonly string[] OperateTypeTexts = { string.Empty, "上传", "修改", "另存为", "分享", "历史版本", "删除", "回收站删除" };

        /// <summary>
        /// Keys match regardless of case, so .PNG finds image/png. An unlisted extension falls back
        /// to application/octet-stream in GetShowFileInfo, which makes it docType 4.
        /// </summary>
        private static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".gif", "image/gif" }, { ".bmp", "image/bmp" },
            { ".mp4", "video/mp4" }, { ".avi", "video/x-msvideo" }, { ".mov", "video/quicktime" },
            { ".mp3", "audio/mpeg" }, { ".wav", "audio/wav" }, { ".amr", "audio/amr" },
            { ".txt", "text/plain" }, { ".pdf", "application/pdf" }, { ".zip", "application/zip" }, { ".rar", "application/x-rar-compressed" },
            { ".doc", "application/msword" }, { ".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
            { ".xls", "application/vnd.ms-excel" }, { ".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
            { ".ppt", "application/vnd.ms-powerpoint" }, { ".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" }
        };

        public FileSaveNodeHandler() { }

        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            Handle(reqeust, response, DoAction);
        }

        /// <summary>
        /// fid is read up front for the actions that address a file by ID; it is 0 when absent or
        /// not a number.
        /// </summary>
        private static object DoAction(string action, JObject jarr)
        {
            int fid = ConType.ToInt32(jarr["fid"]);
            switch (action)
            {
                case "list":
                    {
                        FileSaveNodeInfo node = GetNode(ConType.ToStr(jarr["nodeid"]));
                        // The requested path is resolved under the node folder, so an empty path
                        // lists the node root. A folder that does not exist makes GetDirectories
                        // throw, and Handle returns that message.
                        DirectoryInfo dir = new DirectoryInfo(GetInnerPath(node.Path, ConType.ToStr(jarr["path"])));
                        string nodePath = GetRelativePath(node.Path, dir.FullName);
                        // Folders come first, with fid 0. Every file is then hashed and passed to
                        // GetFID, so listing a folder adds a NetDisk record for any file that has
                        // none for its current content and path.
                        List<ShowFileInfo> list = dir.GetDirectories().Select(x => GetShowFileInfo(x, 0, nodePath)).ToList();
                        foreach (FileInfo file in dir.GetFiles())
                        {
                            list.Add(GetShowFileInfo(file, GetFID(node, file, Utils.GetMD5File(file.FullName), jarr), nodePath));
                        }
                        return list;
                    }
                case "info":
                    {
                        // The FID is mapped back through its ClientPath to the node and the file.
                        // The returned nodePath is the file's folder relative to the node.
                        FileInfo file = new FileInfo(GetFilePath(fid, out FileSaveNodeInfo node));
                        if (!file.Exists)
                        {
                            throw new ArgumentException("文件不存在");
                        }
                        return GetShowFileInfo(file, fid, GetRelativePath(node.Path, file.DirectoryName));
                    }
                case "upload":
                    {
                        FileSaveNodeInfo node = GetNode(ConType.ToStr(jarr["nodeid"]));
                        FileInfo file = new FileInfo(GetInnerPath(node.Path, Path.Combine(ConType.ToStr(jarr["path"]), ConType.ToStr(jarr["name"]))));
                        // The old hash must be taken before the bytes are overwritten, because the
                        // existing record is found by content hash, client path and bind ID.
                        string oldMd5 = Utils.GetMD5File(file.FullName);
                        // oldInfo stays null for a new file. It is also null for an existing file
                        // whose current content has no matching record. Both cases take the
                        // first-upload branch below.
                        NetDiskInfo oldInfo = file.Exists ? NetDiskDAO.GetFileInfo(oldMd5, GetClientPath(node, file.FullName), Utils.GetBindID()) : null;
                        Utils.CreateFolder(file.DirectoryName);
                        File.WriteAllBytes(file.FullName, Convert.FromBase64String(ConType.ToStr(jarr["base64"])));
                        file.Refresh();
                        string md5 = Utils.GetMD5File(file.FullName);
                        if (oldInfo == null)
                        {
                            // GetFID finds or adds the record for the new content, and the upload
                            // is logged as type 1, shown as 上传.
                            fid = GetFID(node, file, md5, jarr);
                            AddLog(fid, 1, jarr);
                        }
                        else
                        {
                            // 编辑已有文件：记一个历史版本，NetDisk中的md5改为新内容的md5
                            fid = oldInfo.FID;
                            // Editing keeps the same FID. The new hash and size go into an edit
                            // history row, and the record's hash moves to the new content so later
                            // lookups still find it. The log type is 2.
                            NetDiskEditHistoryDAO.Add(new NetDiskEditHistoryInfo
                            {
                                FID = fid,
                                UserID = ConType.ToInt32(jarr["userid"]),
                                UserName = ConType.ToStr(jarr["username"]),
                                CompanyID = ConType.ToInt32(jarr["companyid"]),
                                FileSize = file.Length,
                                FileMD5 = md5,
                                Remark = file.Name
                            });
                            NetDiskDAO.UpdateMd5(fid, md5);
                            AddLog(fid, 2, jarr);
                        }
                        return GetShowFileInfo(file, fid, GetRelativePath(node.Path, file.DirectoryName));
                    }
                case "download":
                    {
                        string filePath = GetFilePath(fid, out _);
                        if (!File.Exists(filePath))
                        {
                            throw new ArgumentException("文件不存在");
                        }
                        return Convert.ToBase64String(File.ReadAllBytes(filePath));
                    }
                case "history":
                    {
                        List<NetDiskEditHistoryInfo> list = NetDiskEditHistoryDAO.GetList(fid);
                        list.ForEach(x => x.ShowCreateTime = x.CreateTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm));
                        return list;
                    }
                case "deletehistory":
                    {
                        NetDiskEditHistoryInfo info = NetDiskEditHistoryDAO.GetModel(ConType.ToInt32(jarr["eid"]));
                        if (info == null)
                        {
                            throw new ArgumentException("历史版本不存在");
                        }
                        NetDiskEditHistoryDAO.Delete(info.EID, info.FID);
                        return null;
                    }
                case "log":
                    {
                        List<NetDiskOperateLogInfo> list = NetDiskOperateLogDAO.GetList(fid);
                        foreach (NetDiskOperateLogInfo item in list)
                        {
                            item.ShowCreateTime = item.CreateTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm);
                            // OperateType indexes OperateTypeTexts, so 1 reads 上传, 2 修改 and 6 删除.
                            // A value of 0, a negative value or an out-of-range value gives an
                            // empty text.
                            item.OperateTypeText = OperateTypeTexts.ElementAtOrDefault(item.OperateType) ?? string.Empty;
                        }
                        return list;
                    }
                case "delete":
                    {
                        string filePath = GetFilePath(fid, out _);
                        if (!File.Exists(filePath))
                        {
                            throw new ArgumentException("文件不存在");
                        }
                        // 回收站中按删除日期分目录，文件名为：FID_文件名
                        string recycleDir = Path.Combine(SettingHelper.GetRecyclePath(), DateTime.Now.ToString("yyyyMMdd"));
                        // Deleted files move under the recycle root into a folder named by the
                        // current date as yyyyMMdd, with the name FID_original name. For example,
                        // fid 42 and 报告.docx become 42_报告.docx in that folder.
                        string recyclePath = Path.Combine(recycleDir, fid + "_" + Path.GetFileName(filePath));
                        Utils.CreateFolder(recycleDir);
                        // Any earlier file with the same target name is removed first, because
                        // File.Move fails when the destination exists. Deleting the same FID and
                        // name twice in one day keeps only the latest copy.
                        Utils.DeleteFile(recyclePath);
                        File.Move(filePath, recyclePath);
                        // Log type 6 marks the deletion; the recycle listing later reads its time
                        // from this entry.
                        AddLog(fid, 6, jarr);
                        return null;
                    }
                case "recycle":
                    {
                        List<DeleteFileInfo> list = new List<DeleteFileInfo>();
                        DirectoryInfo dir = new DirectoryInfo(SettingHelper.GetRecyclePath());
                        if (!dir.Exists)
                        {
                            return list;
                        }
                        // Every file with an underscore in its name anywhere below the recycle
                        // root is a candidate. The name is split at the first underscore only, so
                        // 42_a_b.txt gives FID 42 and the name a_b.txt.
                        foreach (FileInfo file in dir.GetFiles("*_*", SearchOption.AllDirectories))
                        {
                            string[] names = file.Name.Split(new[] { '_' }, 2);
                            NetDiskInfo info = int.TryParse(names[0], out int id) ? NetDiskDAO.GetFileInfo(id) : null;
                            // A candidate is skipped when its prefix is not a number, when the FID
                            // has no record, or when the record's ClientPath does not end in a
                            // backslash plus the name. That last test ties the file to its record.
                            if (info == null || !info.ClientPath.EndsWith("\\" + names[1]))
                            {
                                continue;
                            }
                            // The delete time comes from the first type-6 entry GetList returns
                            // for the FID, or is empty when there is none.
                            NetDiskOperateLogInfo log = NetDiskOperateLogDAO.GetList(id).FirstOrDefault(x => x.OperateType == 6);
                            ShowFileInfo show = GetShowFileInfo(file, id, string.Empty);
                            list.Add(new DeleteFileInfo
                            {
                                fid = id,
                                fName = names[1],
                                fileType = show.fileType,
                                fSize = show.fSize,
                                deleteTime = log == null ? string.Empty : log.CreateTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm),
                                lastUpdateTime = show.lastUpdateTime,
                                docType = show.docType,
                                clientKey = show.clientKey,
                                clientPath = info.ClientPath,
                                mimeType = show.mimeType
                            });
                        }
                        return list;
                    }
                default:
                    throw new ArgumentException("未知的操作：" + action);
            }
        }

        /// <summary>
        /// 校验签名，读取ApiRequestInfo（body为JSON）交给doAction执行，结果放在ResponseUrlInfo的data中返回；出错时返回错误信息
        /// </summary>
        internal static void Handle(HttpListenerRequest reqeust, HttpListenerResponse response, Func<string, JObject, object> doAction)
        {
            try
            {
                // The signature is checked before the body is read. A non-empty error is written
                // as plain text, not as the JSON envelope.
                var error = Utils.CheckSign(reqeust);
                if (!string.IsNullOrEmpty(error))
                {
                    Utils.WriteResponse(error, response);
                    return;
                }
                string content;
                using (var reader = new StreamReader(reqeust.InputStream, Encoding.UTF8))
                {
                    content = reader.ReadToEnd();
                }
                var htmlInfo = JsonConvert.DeserializeObject<ApiRequestInfo>(content);
                // The request JSON carries the action and a body that is itself a JSON string, so
                // the body is parsed a second time here. A body that parses to null becomes an
                // empty object, so every field lookup returns null and the ConType conversions
                // give their defaults.
                var jarr = JsonConvert.DeserializeObject<JObject>(htmlInfo.body) ?? new JObject();
                // The action is lowercased, so List and LIST both match list.
                var data = doAction(htmlInfo.action.ToLower(), jarr);
                Utils.WriteResponse(JsonConvert.SerializeObject(Utils.GetResponseUrl(string.Empty, data)), response);
            }
            catch (Exception exp)
            {
                // Every exception, including the ArgumentExceptions that actions throw for missing
                // files or bad paths, is reported only through errormsg.
                Utils.WriteResponse(JsonConvert.SerializeObject(new ResponseUrlInfo { errormsg = exp.Message }), response);
            }
        }

        /// <summary>
        /// 根目录下的实际路径（path以\或/分隔），跳出根目录时报错
        /// </summary>
        internal static string GetInnerPath(string root, string path)
        {
            if (string.IsNullOrEmpty(root))
            {
                throw new ArgumentException("路径未设置");
            }
            // Trailing separators are dropped so rootPath has one form whether or not the setting
            // ends in a slash.
            string rootPath = Path.GetFullPath(root).TrimEnd('\\', '/');
            // Leading separators are trimmed because Path.Combine would discard the root if the
            // second part were rooted. For example, root D:\docs with \a\b.txt becomes
            // D:\docs\a\b.txt, and GetFullPath then collapses any .. segments.
            string fullPath = Path.GetFullPath(Path.Combine(rootPath, path.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar, '/')));
            // A result equal to the root, as for an empty path, is allowed; anything else must lie
            // under it, so ..\x from the root throws.
            if (!Utils.IsEquals(rootPath, fullPath) && !MessageManage.IsUnder(rootPath, fullPath))
            {
                throw new ArgumentException("路径错误");
            }
            return fullPath;
        }

        /// <summary>
        /// 相对根目录的路径，以\分隔，根目录本身为空字符串
        /// </summary>
        internal static string GetRelativePath(string root, string fullPath)
        {
            string path = Path.GetRelativePath(root, fullPath);
            // Path.GetRelativePath returns . for the root itself, which is mapped to empty. For
            // example, root D:\docs with D:\docs\a\b gives a\b.
            return path == "." ? string.Empty : path.Replace(Path.DirectorySeparatorChar, '\\');
        }

        /// <summary>
        /// 文件或文件夹的显示信息，文件夹的docType为5
        /// </summary>
        internal static ShowFileInfo GetShowFileInfo(FileSystemInfo item, int fid, string nodePath)
        {
            FileInfo file = item as FileInfo;
            // Folders get no MIME type, extension or size, and they get docType 5 instead of a
            // value from GetDocType. For example, a file report.PDF gets fileType pdf, mimeType
            // application/pdf and docType 4.
            string mimeType = file == null ? string.Empty : MimeTypes.GetValueOrDefault(file.Extension, "application/octet-stream");
            return new ShowFileInfo
            {
                fid = fid,
                fName = item.Name,
                fileType = file == null ? string.Empty : file.Extension.TrimStart('.').ToLower(),
                fSize = file == null ? string.Empty : file.Length.ToString(),
                lastUpdateTime = item.LastWriteTime.ToString(Constant.TimeFormat.yyyy_MM_dd_HH_mm),
                docType = file == null ? 5 : GetDocType(mimeType),
                clientKey = Utils.GetBindID(),
                nodePath = nodePath,
                mimeType = mimeType
            };
        }

        /// <summary>
        /// 文件类型 1.图片 2.视频 3.语音 4.文件
        /// </summary>
        private static int GetDocType(string mimeType)
        {
            // Only the MIME prefix matters: image/ gives 1, video/ 2 and audio/ 3, and everything
            // else, including application/octet-stream, gives 4.
            return mimeType.StartsWith("image/") ? 1 : mimeType.StartsWith("video/") ? 2 : mimeType.StartsWith("audio/") ? 3 : 4;
        }

        private static FileSaveNodeInfo GetNode(string nodeId)
        {
            // The node is looked up by exact ID in the node list of the current setting, and an
            // unknown ID throws.
            FileSaveNodeInfo node = SettingHelper.GetSetting().FileSaveNodeList.FirstOrDefault(x => x.ID == nodeId);
            if (node == null)
            {
                throw new ArgumentException("存储节点不存在");
            }
            return node;
        }

        private static string GetClientPath(FileSaveNodeInfo node, string fullPath)
        {
            // ClientPath is the node ID, a backslash and the path relative to the node folder;
            // GetFilePath splits it back apart.
            return node.ID + "\\" + GetRelativePath(node.Path, fullPath);
        }

        /// <summary>
        /// 按FID取节点中文件的实际路径
        /// </summary>
        private static string GetFilePath(int fid, out FileSaveNodeInfo node)
        {
            NetDiskInfo info = NetDiskDAO.GetFileInfo(fid);
            if (info == null)
            {
                throw new ArgumentException("文件不存在");
            }
            // Splitting at the first backslash only gives the node ID and the rest of the path. A
            // ClientPath with no backslash resolves to the node folder itself. The rest is kept
            // inside the node by GetInnerPath again.
            string[] paths = info.ClientPath.Split(new[] { '\\' }, 2);
            node = GetNode(paths[0]);
            return GetInnerPath(node.Path, paths.Length > 1 ? paths[1] : string.Empty);
        }

        /// <summary>
        /// 文件在NetDisk中的FID，没有记录时添加
        /// </summary>
        private static int GetFID(FileSaveNodeInfo node, FileInfo file, string md5, JObject jarr)
        {
            string clientPath = GetClientPath(node, file.FullName);
            // A record matches on content hash, client path and bind ID together, so a file whose
            // content changed outside an upload gets a new FID here.
            NetDiskInfo info = NetDiskDAO.GetFileInfo(md5, clientPath, Utils.GetBindID());
            if (info != null)
            {
                return info.FID;
            }
            // The show info is built only to reuse its client key, file type, MIME type and
            // docType for the new record.
            ShowFileInfo show = GetShowFileInfo(file, 0, string.Empty);
            return NetDiskDAO.Add(new NetDiskInfo
            {
                FName = file.Name,
                ClientKey = show.clientKey,
                ClientPath = clientPath,
                FSize = (int)file.Length,
                FileType = show.fileType,
                FileExt = file.Extension,
                MimeType = show.mimeType,
                DocType = show.docType,
                FileMD5 = md5,
                LastUpdateTime = file.LastWriteTime,
                IsLocal = true,
                UserID = ConType.ToInt32(jarr["userid"]),
                UserName = ConType.ToStr(jarr["username"]),
                CompanyID = ConType.ToInt32(jarr["companyid"])
            });
        }

        /// <summary>
        /// Writes one operate-log row for the FID and the requesting user; operateType indexes
        /// OperateTypeTexts when the log is shown.
        /// </summary>
        private static void AddLog(int fid, int operateType, JObject jarr)
        {
            NetDiskOperateLogDAO.Add(new NetDiskOperateLogInfo
            {
                FID = fid,
                OperateType = operateType,
                UserID = ConType.ToInt32(jarr["userid"]),
                UserName = ConType.ToStr(jarr["username"]),
                CompanyID = ConType.ToInt32(jarr["companyid"])
            });
        }
    }
}
