/*
 * Groups numeric message codes and edition values as nested enums. MessageType starts at 1 and
 * counts up by one in declaration order, so DeleteFile is 21 and DownLoadDeleteFile is 24.
 * UpdateMessageType stands apart at 9000. VipVersion maps Free to 0 and Vip to 1.
 */
namespace PrisaDex.Entity
{
    public class Enum
    {
        //1.上传开始 2.上传完成 3.文件信息块组织完成消息 4.下载文件请求消息（开始） 5.下载开始
        //6.下载文件完成 7.后台文件信息块组织完成消息
        //8.服务器端返回组织文件信息块对应的下载地址
        //9.客户端请求传输文件信息块视频下载地址 10.返回磁盘信息 11.返回客户端磁盘信息
        //12.获取客户端账号信息  13.获取文件信息 14.获取日志时间 15.获取日志数据 16.获取文件夹信息 17.保存账户信息
        //18.文件不存在 19.客户端退出进程
        public enum MessageType
        {

            UploadStart = 1,
            UploadMerge,
            UploadOver,
            DownLoad,
            DownLoadStart,
            DownLoadMerge,
            ChunkOver,
            GetFileUrl,
            SendFileUrl,
            GetDiskInfo,
            SendDiskInfo,
            GetClientBaseInfo,
            GetFileInfo,
            GetLogDate,
            GetLog,
            GetFolderInfo,
            SaveClientBaseInfo,
            NoFound,
            Close,
            /// <summary>
            /// Values from here on, 20 through 24, have no entry in the numbered list above.
            /// </summary>
            SaveAutoDownLoad,
            DeleteFile,
            GetDeleteDate,
            GetDeleteFile,
            DownLoadDeleteFile
        }
        public enum UpdateMessageType
        {
            CheckUpdate = 9000
        }

        public enum VipVersion
        {
            Free,
            Vip
        }

    }
}
