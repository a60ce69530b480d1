/*
 * Plain data shapes with no behavior of their own: user and server identity, signaling payloads
 * with session-description and candidate fields, file, folder, log and disk listings, message
 * envelopes, API replies and app version records. Some classes start their strings as empty
 * strings so readers need no null check, while others, such as SignalModel, FileManageInfo and
 * LogInfo, leave them null until set. SqlHelper reads UsersInfo's ServerID and UserIDSec to build
 * its table-schema request and deserializes that request's reply into ResponseUrlInfo.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace PrisaDex.Entity
{
    class Entity
    {
    }

    /// <summary>
    /// Holds numeric IDs alongside string forms of them. SqlHelper.CheckAndCreateTable formats
    /// ServerID into its API address and sends UserIDSec as the uids query value, so both must be
    /// set before a table can be created from a remote schema.
    /// </summary>
    public class UsersInfo
    {
        public int CompanyID { get; set; }

        public string CompanyIDSec { get; set; } = string.Empty;

        public int UserID { get; set; }
        public string UserIDSec { get; set; } = string.Empty;

        public string UserName { get; set; } = string.Empty;

        public int ServerID { get; set; }
        public string ServerIDSec { get; set; } = string.Empty;

        public string ClientUserIDSec { get; set; } = string.Empty;

        public string VipVersionStr { get; set; } = string.Empty;

        public string Token { get; set; } = string.Empty;

        /// <summary>
        /// Defaults to 1 when the creator doesn't set it.
        /// </summary>
        public int ClientType { get; set; } = 1;
        /// <summary>
        /// A public field rather than a property, so code that reflects over properties alone does
        /// not see it; it starts as an empty list.
        /// </summary>
        public List<LocalDiskInfo> ClientList = new List<LocalDiskInfo>();
    }

    /// <summary>
    /// Names are lowercase so JSON keys map onto them one to one. The class has both an offer slot
    /// and candidate fields, and nothing here enforces which of them are filled for a given type.
    /// </summary>
    public class SignalModel
    {
        public string pcid { get; set; }
        public bool fromapp { get; set; }
        public string clientkey { get; set; }
        public string fromuser { get; set; }
        public string fromusername { get; set; }
        public string touser { get; set; }
        public string type { get; set; }
        public OfferModel offer { get; set; }

        public string candidate { get; set; }
        public string sdpMid { get; set; }
        /// <summary>
        /// An unsigned 16-bit value, so a JSON number below zero or above 65535 fails to convert
        /// when deserializing.
        /// </summary>
        public ushort sdpMLineIndex { get; set; }
    }
    public class OfferModel
    {
        public string sdp { get; set; }
        public string type { get; set; }
    }

    public class ImageOrFileDeleteResponseInfo
    {
        /// <summary>
        /// Both collections start empty and non-null, so readers can iterate them without a check.
        /// </summary>
        public DataTable dt { get; set; } = new DataTable();
        public List<ImageOrFileDeleteInfo> list { get; set; } = new List<ImageOrFileDeleteInfo>();
    }

    public class ImageOrFileDeleteInfo
    {
        public int ImageOrFileID { get; set; }
        public int CompanyID { get; set; }
        public string MimeType { get; set; } = string.Empty;
        public string FileKey { get; set; } = string.Empty;
        public string ClientKey { get; set; } = string.Empty;
        public string ClientPath { get; set; } = string.Empty;
        /// <summary>
        /// Defaults to the local clock at the moment the object is constructed, not when the delete
        /// happens, unless it is set explicitly.
        /// </summary>
        public DateTime DeleteTime { get; set; } = DateTime.Now;
        public int State { get; set; }
    }

    public class ResponseUrlInfo
    {
        /// <summary>
        /// Success flag; SqlHelper reads errormsg only when this is false and reads data only when
        /// it is true.
        /// </summary>
        public bool st { get; set; }
        public string errormsg { get; set; } = string.Empty;

        /// <summary>
        /// Declared as object, so after Newtonsoft deserialization it holds a JSON token rather
        /// than a typed value; SqlHelper serializes it back to text and parses it again as a list
        /// of TableInfo.
        /// </summary>
        public object data { get; set; }
    }

    public class PathInfo
    {
        public string ImgPath { get; set; } = string.Empty;
        public string FilePath { get; set; } = string.Empty;
        public string CallPath { get; set; } = string.Empty;

        public bool AutoDownLoad { get; set; }
    }

    public class FileManageInfo
    {
        public string name { get; set; }
        public string time { get; set; }
        public string extensionstr { get; set; }
        public string size { get; set; }
        public string extension { get; set; }
        public string fullpath { get; set; }
        public string filekey { get; set; }
        public string filetype { get; set; }
    }

    public class LogInfo
    {
        public string time { get; set; }
        public string realtime { get; set; }
        public string key { get; set; }
        public string user { get; set; }
        public string action { get; set; }
        public string filename { get; set; }
        public string extension { get; set; }
        public string type { get; set; }
        public string path { get; set; }
    }

    public class LocalDiskInfo
    {
        public string key { get; set; } = string.Empty;
        public string name { get; set; } = string.Empty;
        public bool isbind { get; set; }
        public bool connect { get; set; }
        public int userid { get; set; }
        public string useridsec { get; set; } = string.Empty;
    }

    public class MessageInfo
    {
        public Enum.MessageType messagetype { get; set; }
        public string filetype { get; set; }
        public string filename { get; set; }
        public string filekey { get; set; }
        public string path { get; set; }
        public string viewtype { get; set; }
        public object data { get; set; }
        
        public string errormsg { get; set; }
        public object backinfo { get; set; } 
    }

    /// <summary>
    /// Inherits every MessageInfo member and adds the fields below.
    /// </summary>
    public class HttpMessageInfo : MessageInfo
    {
        public string fromusername { get; set; }
        public string base64 { get; set; }
        public int total { get; set; }
        public int count { get; set; }

        public int getbyte { get; set; }
    }

    public class FolderInfo
    {
        public string name { get; set; }
        public string fullname { get; set; }
        public bool islast { get; set; }
    }

    public class AppInfo
    {
        public string AppName { get; set; } = string.Empty;
        public int Version { get; set; }
        public int Test { get; set; }
    }

    public class UpdateInfo
    {
        /// <summary>
        /// Starts as an empty list rather than null.
        /// </summary>
        public List<string> KillProcess { get; set; } = new List<string>();
        public string AppName { get; set; } = string.Empty;
        public string MainPath { get; set; } = string.Empty;
        public int Version { get; set; }
        public int Test { get; set; }
    }

}
