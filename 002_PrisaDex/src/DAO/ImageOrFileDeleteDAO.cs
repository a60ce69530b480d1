/*
 * Inserts the rows of a caller-built DataTable into Renbetor_Common.ImageOrFileDelete through
 * SqlHelper.Insert.
 */
using System.Data;
using PrisaDex.Helper;
using MySql.Data.MySqlClient;


namespace PrisaDex.DAO
{
    public class ImageOrFileDeleteDAO
    {

        public static string TableName = "Renbetor_Common.ImageOrFileDelete";

        public static void Add(DataTable dt)
        {
            SqlHelper.Insert(TableName, dt);

        }
    }
}
