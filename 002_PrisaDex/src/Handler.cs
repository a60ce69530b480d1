/*
 * Serves signed JSON requests for file storage: chunked upload and merge, downloads, temporary
 * links, disk and folder info, logs, settings and downloads of deleted files. Each request is
 * checked by Utils.CheckSign, its body is read in full and parsed into HttpMessageInfo, and
 * messagetype picks a branch that mostly delegates to MessageManage and writes its JSON result.
 * Uploads arrive as base64 chunks kept under ChunkTemp/<filename>, and a later UploadMerge call
 * joins them in numeric order and hands the bytes to MessageManage.SaveFile. Paths built from
 * client values are checked with IsUnder before any file is touched, and any exception is logged
 * and answered with an empty body.
 */
using melmeRex;
using PrisaDex.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using static PrisaDex.Entity.Enum;

namespace PrisaDex
{
    /// <summary>
    /// Created once per request by Router for URLs ending in /webserver.
    /// </summary>
    public class Handler : IZHandler
    {
        private object _param;
        public Handler(object param)
        {
            _param = param;
        }
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            try
            {
                // A non-empty string from CheckSign is the rejection message; it is returned as
                // the body and nothing else runs.
                var error = Utils.CheckSign(reqeust);
                if (!string.IsNullOrEmpty(error))
                {
                    Utils.WriteResponse(error, response);
                    return;
                }
                // The buffer is sized from the Content-Length header and then filled in slices of
                // at most 2000 bytes, with ReadExactly waiting until each slice is complete.
                // Example: a 4500-byte body is read as 2000 bytes at 0, 2000 at 2000, then 500 at
                // 4000.
                byte[] bytes = new byte[reqeust.ContentLength64];
                for (int i = 0; i < bytes.Length; i = i + 2000)
                {
                    if (i + 2000 > bytes.Length)
                    {
                        reqeust.InputStream.ReadExactly(bytes, i, bytes.Length - i);
                    }
                    else
                    {
                        reqeust.InputStream.ReadExactly(bytes, i, 2000);
                    }
                }
                var htmlInfo = JsonConvert.DeserializeObject<Entity.HttpMessageInfo>(Encoding.UTF8.GetString(bytes));
                switch (htmlInfo.messagetype)
                {
                    case MessageType.UploadStart:
                        // The query value count becomes the chunk's file name, so each chunk index
                        // is stored as its own file inside the chunk folder.
                        string c = reqeust.QueryString["count"];
                        string chunkroot = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChunkTemp");
                        string chunkdir = System.IO.Path.Combine(chunkroot, htmlInfo.filename);
                        string filetemppath = Path.Combine(chunkdir, c);
                        // Both checks are needed: the first rejects a file name that resolves
                        // outside ChunkTemp, the second a count value that resolves outside the
                        // chunk folder.
                        if (!IsUnder(chunkroot, chunkdir) || !IsUnder(chunkdir, filetemppath))
                        {
                            throw new ArgumentException("Invalid file name");
                        }
                        if (!Directory.Exists(chunkdir))
                        {
                            Directory.CreateDirectory(chunkdir);
                        }
                        // Deleting first lets a resent chunk with the same index replace the old
                        // one; File.Delete does nothing when the file is absent. The chunk is
                        // stored as base64 text and is only decoded at merge time.
                        File.Delete(filetemppath);
                        File.WriteAllText(filetemppath, htmlInfo.base64);
                        Utils.WriteResponse("success", response);
                        break;
                    case MessageType.UploadMerge:
                        // GetSavePath supplies the configured image and file roots used in the
                        // response below.
                        var pathInfo = MessageManage.GetSavePath(out bool b);
                        // int.Parse throws on a missing or non-numeric total, which ends in the
                        // catch block's empty response.
                        int total = int.Parse(reqeust.QueryString["total"]);
                        var mergeroot = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ChunkTemp");
                        var filedir = System.IO.Path.Combine(mergeroot, htmlInfo.filename);
                        if (!IsUnder(mergeroot, filedir))
                        {
                            throw new ArgumentException("Invalid file name");
                        }
                        // Sorting by name length and then by name gives numeric order for index
                        // names: "0", "1", "10", "2" become "0", "1", "2", "10". A missing chunk
                        // folder makes GetFiles throw, which also ends in the empty response.
                        List<FileInfo> fs = new DirectoryInfo(filedir).GetFiles().OrderBy(x => x.Name.Length).ThenBy(x => x.Name).ToList();
                        // A count mismatch means a chunk is missing or extra; the client gets an
                        // error result and the chunk folder is kept, so UploadStart can still add
                        // to it.
                        if (fs.Count != total)
                        {
                            Utils.WriteResponse(JsonConvert.SerializeObject(new r<string>("文件上传时发生损坏，请重新上传")), response);
                        }
                        else
                        {
                            List<byte> l = new List<byte>();
                            foreach (FileInfo file in fs)
                            {
                                using (FileStream fileStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                                {
                                    using (var streamReader = new StreamReader(fileStream))
                                    {
                                        // Each chunk file holds base64 text, which is decoded and
                                        // appended in order, so the whole file sits in memory
                                        // before it is saved.
                                        List<byte> array = Convert.FromBase64String(streamReader.ReadToEnd().ToString()).ToList();
                                        l.AddRange(array);
                                    }
                                }
                            }
                            // SaveFile writes the joined bytes and reports through savepath where
                            // they went; the response carries its result, the file name, the image
                            // or file root chosen by filetype, and that save path.
                            Utils.WriteResponse(JsonConvert.SerializeObject(new t<string, string, string, string>(MessageManage.SaveFile(l.ToArray(), htmlInfo.filename,
                                htmlInfo.filetype, htmlInfo.fromusername, pathInfo, out string savepath), htmlInfo.filename,
                                htmlInfo.filetype == "img" ? pathInfo.ImgPath : pathInfo.FilePath, savepath)), response);
                            response.Close();
                            // The chunks are removed only after the save response is written; the
                            // buffer is cleared and a collection is forced to release the large
                            // arrays.
                            Utils.DeleteFolder(filedir);
                            l.Clear();
                            GC.Collect();
                        }
                        break;
                    case MessageType.DownLoad:
                        string dir = string.Empty;
                        string filepath = string.Empty;
                        string filetemppath1 = string.Empty;
                        // For "call" the key is a relative path: "a/b/c.wav" gives filename
                        // "c.wav", and the file read is path joined with the whole key.
                        if (htmlInfo.filetype == "call")
                        {
                            List<string> names = htmlInfo.filekey.Split('/').ToList();
                            htmlInfo.filename = names.Last();
                            names.RemoveAt(names.Count - 1);
                            dir = string.Join("/", names);
                            filepath = Path.Combine(htmlInfo.path, htmlInfo.filekey);
                            filetemppath1 = Path.Combine(htmlInfo.path, htmlInfo.filekey + "_temp");
                        }
                        else
                        {
                            // Other keys name their subfolder by their first eight characters: key
                            // "ABCDEFGH123" is read from path/ABCDEFGH/ABCDEFGH123. A key shorter
                            // than eight characters throws and ends in the empty response.
                            dir = htmlInfo.filekey.Substring(0, 8);
                            filepath = Path.Combine(htmlInfo.path, dir, htmlInfo.filekey);
                            filetemppath1 = Path.Combine(htmlInfo.path, dir, htmlInfo.filekey + "_temp");
                        }
                        // Rejects keys whose resolved path falls outside htmlInfo.path.
                        if (!IsUnder(htmlInfo.path, filepath))
                        {
                            throw new ArgumentException("Invalid file key");
                        }
                        if (File.Exists(filepath))
                        {
                            // Keys ending in _small are not logged; other reads are logged as a
                            // download or a view, according to viewtype.
                            if (!htmlInfo.filekey.EndsWith("_small"))
                            {
                                LogUtils.SaveLog(application: htmlInfo.fromusername, operationtype: htmlInfo.viewtype == "download" ? "下载" : "查看", filename: htmlInfo.filename,
                                    filekey: htmlInfo.filekey, filetype: htmlInfo.filetype, externalPath: htmlInfo.path);
                            }
                            // The first 10 bytes of the stored file are dropped before sending.
                            // With getbyte 1 the rest is written to a _temp file beside the
                            // original, streamed as a file and then deleted; otherwise it is sent
                            // as base64 text.
                            if (htmlInfo.getbyte == 1)
                            {
                                var fileBytes1 = File.ReadAllBytes(filepath).Skip(10).ToArray();
                                File.WriteAllBytes(filetemppath1, fileBytes1);
                                Utils.WriteFile(filetemppath1, response);
                                Utils.DeleteFile(filetemppath1);
                            }
                            else
                            {
                                var fileBytes1 = File.ReadAllBytes(filepath).Skip(10).ToArray();
                                Utils.WriteResponse(Convert.ToBase64String(fileBytes1), response);
                                fileBytes1 = null;
                                response.Close();
                                GC.Collect();
                            }
                        }
                        else
                        {
                            // A missing file is answered with the literal text 404 in the body,
                            // not with a 404 status code.
                            Utils.WriteResponse("404", response);
                        }
                        break;
                    case MessageType.GetFileUrl:
                        // GetFileUrl uses the same eight-character folder rule as DownLoad.
                        string dir1 = htmlInfo.filekey.Substring(0, 8);
                        string filepath1 = Path.Combine(htmlInfo.path, dir1, htmlInfo.filekey);
                        if (!IsUnder(htmlInfo.path, filepath1))
                        {
                            throw new ArgumentException("Invalid file key");
                        }
                        if (File.Exists(filepath1))
                        {
                            string filetemppath2 = Path.Combine(htmlInfo.path, dir1, htmlInfo.filekey + "_temp");
                            // A copy without the first 10 bytes is posted to the FileTempAPI
                            // upload endpoint under the file key, the temp copy is deleted right
                            // after, and the upload's reply text is returned to the client as is.
                            var fileBytes2 = File.ReadAllBytes(filepath1).Skip(10).ToArray();
                            File.WriteAllBytes(filetemppath2, fileBytes2);
                            string error2 = HttpUtils.PostFile(Constant.FileTempAPI + "/api/file/upload", filetemppath2, htmlInfo.filekey);
                            Utils.DeleteFile(filetemppath2);
                            if (!htmlInfo.filekey.EndsWith("_small"))
                            {
                                LogUtils.SaveLog(application: htmlInfo.fromusername, operationtype: htmlInfo.viewtype == "download" ? "下载" : "查看", filename: htmlInfo.filename,
                                    filekey: htmlInfo.filekey, filetype: htmlInfo.filetype, externalPath: htmlInfo.path);
                            }
                            Utils.WriteResponse(error2, response);
                        }
                        else
                        {
                            // A missing file gives an empty body here, unlike the 404 text used by
                            // DownLoad.
                            Utils.WriteResponse(string.Empty, response);
                        }
                        break;
                    case MessageType.GetDiskInfo:
                        var pathInfo5 = MessageManage.GetSavePath(out bool b2);
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.GetDiskInfo((Entity.MessageInfo)htmlInfo, pathInfo5)), response);
                        break;
                    case MessageType.GetClientBaseInfo:
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.GetClientBaseInfo(MessageManage.GetSavePath(out bool b3))), response);
                        break;
                    case MessageType.GetFolderInfo:
                        MessageManage.GetSavePath(out bool b4);
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.GetFolderInfo(htmlInfo.path)), response);
                        break;
                    case MessageType.GetFileInfo:
                        var pathInfo6 = MessageManage.GetSavePath(out bool b5);
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.GetFileInfo(htmlInfo.path, htmlInfo.filetype, pathInfo6)), response);
                        break;
                    case MessageType.GetLogDate:
                        Utils.WriteResponse(JsonConvert.SerializeObject(new Entity.MessageInfo
                        {
                            messagetype = MessageType.GetLogDate,
                            backinfo = MessageManage.GetLogDate()
                        }), response);
                        break;
                    case MessageType.GetLog:
                        Utils.WriteResponse(JsonConvert.SerializeObject(new Entity.MessageInfo()
                        {
                            messagetype = MessageType.GetLog,
                            backinfo = MessageManage.GetLog(htmlInfo.path)
                        }), response);
                        break;
                    case MessageType.SaveClientBaseInfo:
                        var pathInfo7 = MessageManage.GetSavePath(out bool bb);
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.SaveClientBaseInfo(htmlInfo, pathInfo7)), response);
                        break;
                    case MessageType.SaveAutoDownLoad:
                        var autoDownLoadPathInfo = MessageManage.GetSavePath(out bool autoDownLoadPathInfobb);
                        // AutoDownLoad is set only when data's text is exactly "1"; any other
                        // value turns it off. The changed settings object is then passed to
                        // SaveAutoDownLoad.
                        autoDownLoadPathInfo.AutoDownLoad = htmlInfo.data.ToString() == "1";
                        Utils.WriteResponse(JsonConvert.SerializeObject(MessageManage.SaveAutoDownLoad(autoDownLoadPathInfo)), response);
                        break;
                    case MessageType.DeleteFile:
                        Utils.WriteResponse(JsonConvert.SerializeObject(new Entity.MessageInfo()
                        {
                            messagetype = MessageType.DeleteFile,
                            errormsg = MessageManage.DeleteFile(htmlInfo.filekey, htmlInfo.path)
                        }), response);
                        break;
                    case MessageType.GetDeleteDate:
                        Utils.WriteResponse(JsonConvert.SerializeObject(new Entity.MessageInfo()
                        {
                            messagetype = MessageType.GetDeleteDate,
                            backinfo = MessageManage.GetDeleteDate()
                        }), response);
                        break;
                    case MessageType.GetDeleteFile:
                        Utils.WriteResponse(JsonConvert.SerializeObject(new Entity.MessageInfo()
                        {
                            messagetype = MessageType.GetDeleteFile,
                            backinfo = MessageManage.GetDeleteFile(htmlInfo.path)
                        }), response);
                        break;
                    case MessageType.DownLoadDeleteFile:
                        // Here filename, not filekey, names the file inside path, while the temp
                        // name still comes from filekey, so both are checked against path.
                        string filepath3 = Path.Combine(htmlInfo.path, htmlInfo.filename);
                        string filetemppath3 = Path.Combine(htmlInfo.path, htmlInfo.filekey + "_temp");
                        if (!IsUnder(htmlInfo.path, filepath3) || !IsUnder(htmlInfo.path, filetemppath3))
                        {
                            throw new ArgumentException("Invalid file name");
                        }
                        if (File.Exists(filepath3))
                        {
                            var fileBytes2 = File.ReadAllBytes(filepath3);
                            // The 10-byte prefix is removed only when the file is longer than 10
                            // bytes and those bytes are all zero; other files are sent unchanged.
                            if (fileBytes2.Length > 10 && fileBytes2.Take(10).SequenceEqual(new byte[10]))
                            {
                                fileBytes2 = fileBytes2.Skip(10).ToArray();
                            }
                            if (htmlInfo.getbyte == 1)
                            {
                                File.WriteAllBytes(filetemppath3, fileBytes2);
                                Utils.WriteFile(filetemppath3, response);
                                Utils.DeleteFile(filetemppath3);
                            }
                            else
                            {
                                Utils.WriteResponse(Convert.ToBase64String(fileBytes2), response);
                                fileBytes2 = null;
                                response.Close();
                                GC.Collect();
                            }
                        }
                        else
                        {
                            Utils.WriteResponse("404", response);
                        }
                        break;
                    default:
                        Utils.WriteResponse(string.Empty, response);
                        break;
                }
            }
            catch (Exception exp)
            {
                // Any failure, including a failed path check, is logged in full and answered with
                // an empty body, the same reply the default branch gives.
                LogUtils.SaveErrorLog(exp.ToString());
                Utils.WriteResponse(string.Empty, response);
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks that path starts with baseDir plus one
        /// separator, ignoring case. The added separator stops prefix matches: with base C:\data,
        /// C:\data\a passes but C:\data2\a fails, and the base itself fails. An empty or null
        /// baseDir stands for the current directory.
        /// </summary>
        private static bool IsUnder(string baseDir, string path)
        {
            string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "." : baseDir)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(path).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
