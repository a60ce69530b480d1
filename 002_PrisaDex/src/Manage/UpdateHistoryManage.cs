using System;
using System.Data;

namespace PrisaDex.Manage
{
    public class UpdateHistoryManage
    {
        public static DataTable Search(string tableName, string pkFieldName, string fieldList, string strSqlWhere, int pageSize, int pageIndex, DateTime minDate, out int count) { throw new NotImplementedException(); }
    }
}
