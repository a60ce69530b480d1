/*
 * Looks up Customers rows by a comma-separated list of CusID values, binding each id as its own
 * numbered parameter inside an IN list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PrisaDex.Helper;
using MySql.Data.MySqlClient;

namespace PrisaDex.DAO
{
    public static class CustomersDAO
    {
        public static string TableName = "Renbetor_Team.Customers";
        public static DataTable GetTable(string ids)
        {
            if(string.IsNullOrEmpty(ids))
            {
                return new DataTable();
            }
            // Empty entries are dropped and each id is trimmed. For example, "5, 7" gives @id0 =
            // "5" and @id1 = "7", producing IN (@id0,@id1).
            string[] idList = ids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> paramNames = new List<string>(idList.Length);
            List<MySqlParameter> parms = new List<MySqlParameter>(idList.Length);
            for (int i = 0; i < idList.Length; i++)
            {
                paramNames.Add("@id" + i);
                parms.Add(new MySqlParameter("@id" + i, idList[i].Trim()));
            }
            // Reached when ids holds only commas, such as ",,". An empty DataTable is returned
            // instead of sending "IN ()".
            if (paramNames.Count == 0)
            {
                return new DataTable();
            }
            return SqlHelper.ReturnDataTable("SELECT * FROM " + TableName + " WHERE CusID IN (" + string.Join(",", paramNames) + ")", parms.ToArray());
        }
    }
}
