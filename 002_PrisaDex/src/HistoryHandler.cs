/*
 * Answers paged searches over backed-up table history. After the signature check it parses an
 * ApiRequestInfo and, for action "search", reads the JSON body, looks up the table's backup
 * settings through UpdateDataInfoManage, builds a field list and a WHERE clause, and passes them
 * to UpdateHistoryManage.Search. The resulting DataTable and total count are wrapped by
 * Utils.GetResponseUrl and written as JSON, and failures return the exception message in errormsg.
 */
using melmeRex;
using PrisaDex.Common;
using PrisaDex.Entity;
using PrisaDex.Manage;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PrisaDex
{
    public class HistoryHandler : IZHandler
    {
        public void HandleRequest(HttpListenerRequest reqeust, HttpListenerResponse response)
        {
            try
            {
                var error = Utils.CheckSign(reqeust);
                if (!string.IsNullOrEmpty(error))
                {
                    Utils.WriteResponse(error, response);
                    return;
                }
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
                var htmlInfo = JsonConvert.DeserializeObject<ApiRequestInfo>(Encoding.UTF8.GetString(bytes));
                // ToLower makes the action match regardless of case; only the search action is
                // handled.
                if (htmlInfo.action.ToLower() == "search")
                {
                    var jarr = JsonConvert.DeserializeObject<JObject>(htmlInfo.body);
                    DateTime minDate = ConType.ToDateTime(jarr["date"]);
                    int tableid = ConType.ToInt32(jarr["tableid"]);
                    // A null result means backup is not set up for that table id, so the client
                    // gets an empty list, a zero count and a message.
                    UpdateDataInfo updateDataInfo = UpdateDataInfoManage.Get(tableid);
                    if (updateDataInfo == null)
                    {
                        var data1 = new u<object[], int, string>(new object[] { }, 0, "数据备份功能未开启");
                        Utils.WriteResponse(JsonConvert.SerializeObject(Utils.GetResponseUrl(string.Empty, data1)), response);
                        return;
                    }
                    // Dates are compared by day only; a request for a day before the backup start
                    // gets an empty result that names the start date.
                    if (minDate.Date < updateDataInfo.GetDataTime.Date)
                    {
                        var data1 = new u<object[], int, string>(new object[] { }, 0, "暂无数据，从" + updateDataInfo.GetDataTime.ToString("yyyy年MM月dd号") + "之后开始备份");
                        Utils.WriteResponse(JsonConvert.SerializeObject(Utils.GetResponseUrl(string.Empty, data1)), response);
                        return;
                    }
                    // The table id is cast to the TableName enum to get both the table name and
                    // its primary-key column.
                    string tableName = ConType.ToStr((TableName)tableid);
                    string pkFieldName = DataBaseClusters.GetPKFieldName((TableName)tableid);
                    string fieldList = jarr["fieldList"].ToString();
                    // Field names are trimmed, and only those made solely of letters, digits and
                    // underscores are kept; the primary key is added if missing. Example: "Name,
                    // Bad-Field" with key Id becomes "Name,Id".
                    List<string> fieldLists = fieldList.Split(',').Select(x => x.Trim()).Where(x => Regex.IsMatch(x, "^[A-Za-z0-9_]+$")).ToList();
                    if (!fieldLists.Contains(pkFieldName))
                    {
                        fieldLists.Add(pkFieldName);
                    }
                    fieldList = string.Join(",", fieldLists);
                    // Starting with "where 1=1" lets every filter be appended with a leading AND,
                    // whether or not any filter came before it.
                    string strSqlWhere = "where 1=1";
                    int pageZie = ConType.ToInt32(jarr["pageSize"]);
                    int pageIndex = ConType.ToInt32(jarr["pageIndex"]);
                    JArray searchList = (JArray)jarr["searchList"];
                    if (searchList.Count > 0)
                    {
                        foreach (JToken searchInfo in searchList)
                        {
                            string searchField = Utils.DelSQLStr(searchInfo["searchField"].ToString());
                            string searchText = Utils.DelSQLStr(searchInfo["searchText"].ToString());
                            // Search fields that fail the same name pattern are skipped rather
                            // than rejected.
                            if (!Regex.IsMatch(searchField, "^[A-Za-z0-9_]+$"))
                            {
                                continue;
                            }
                            if (searchField == "CreateTime")
                            {
                                // A CreateTime filter matches a whole day: from midnight of the
                                // given date up to, but not including, midnight of the next day.
                                DateTime searchTime = ConType.ToDateTime(searchText);
                                strSqlWhere += " AND (A.CreateTime >= '" + searchTime.ToString("yyyy-MM-dd") + "' AND  A.CreateTime < '" + searchTime.AddDays(1).ToString("yyyy-MM-dd") + "')";
                            }
                            else
                            {
                                // Backslashes and single quotes are doubled before the text is
                                // placed inside LIKE '%...%', so the text matches anywhere in the
                                // column.
                                searchText = searchText.Replace("\\", "\\\\").Replace("'", "''");
                                strSqlWhere += " AND A." + searchField + " like '%" + searchText + "%'";
                            }
                        }
                    }
                    int count = 0;
                    DataTable dt = UpdateHistoryManage.Search(tableName, pkFieldName, fieldList, strSqlWhere, pageZie, pageIndex, minDate, out count);
                    foreach (DataColumn dc in dt.Columns)
                    {
                        if (dc.DataType == typeof(DateTime))
                        {
                            // DateTime columns are switched to UnspecifiedLocal before the table
                            // is serialized into the response.
                            dc.DateTimeMode = DataSetDateTime.UnspecifiedLocal;
                        }
                    }
                    var data = new u<DataTable, int, string>(dt, count, "");
                    Utils.WriteResponse(JsonConvert.SerializeObject(Utils.GetResponseUrl(string.Empty, data)), response);
                }
            }
            catch (Exception exp)
            {
                // Any exception, including a missing JSON property or a bad cast, is reported
                // through errormsg with its message only.
                Utils.WriteResponse(JsonConvert.SerializeObject(new ResponseUrlInfo { errormsg = exp.Message }), response);
            }
        }
    }
}
