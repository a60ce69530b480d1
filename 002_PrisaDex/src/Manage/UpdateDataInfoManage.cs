using PrisaDex.Entity;

namespace PrisaDex.Manage
{
    public class UpdateDataInfoManage
    {
        public static UpdateDataInfo Get(int tableID) { throw new System.NotImplementedException(); }
    }
}
