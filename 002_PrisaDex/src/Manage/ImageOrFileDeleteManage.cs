using System.Data;

namespace PrisaDex.Manage
{
    public class ImageOrFileDeleteManage
    {
        public static void Add(DataTable dt) { throw new System.NotImplementedException(); }
    }
}
