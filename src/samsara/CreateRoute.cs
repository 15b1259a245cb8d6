/*
 * Works with a remote HTTP API and a database table of per-order info. NewRoute and RestWsPost
 * post JSON and return the response body. GetInfoObject reads the first matching row through
 * GetInfoData, and SetInfoFlag marks rows as sent. The other methods convert route objects to and
 * from JSON or read a JSON file into one line. Most methods report failure as a returned error
 * string, where null means success.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Data;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.samsara
{
    public class CreateRoute
    {
        public string CREATE_ROUTE_URL = "https://api.samsara.com/v1/fleet/dispatch/routes?access_token=<SAMSARA_ACCESS_TOKEN>";
        public string ROUTE_URL = "https://api.samsara.com/v1/fleet/drivers/408214/hos_daily_logs?access_token=<SAMSARA_ACCESS_TOKEN>";
        /// <summary>
        /// Posts jsonContent to the routes endpoint and stores the reply text in responseJson. Only
        /// WebException is caught: its message is returned, responseJson stays null, and any error
        /// response is closed. Other exceptions reach the caller.
        /// </summary>
        public string NewRoute(string jsonContent, out string responseJson)
        {
            string mErr = null;
            responseJson = null;
            try
            {
                var request = WebRequest.Create(@"https://api.samsara.com/v1/fleet/dispatch/routes") as HttpWebRequest;
                request.Method = "POST";
                request.Accept = "application/json";
                request.ContentType = "application/json";
                request.Headers.Add("access_token", "<SAMSARA_ACCESS_TOKEN>");
                using (var streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(jsonContent);
                    streamWriter.Flush();
                }

                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseJson = reader.ReadToEnd(); // the resulting JSON
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                mErr = e.Message;
                if (e.Response != null) e.Response.Close();
            }

            return mErr;
        }

        /// <summary>
        /// Works like NewRoute, but posts to any url and adds no extra headers.
        /// </summary>
        public string RestWsPost(string url, string jsonContent, out string responseJson)
        {
            string mErr = null;
            responseJson = null;
            // The request is created outside the try, so a malformed url throws to the caller.
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "POST";
            request.ContentType = "application/json";
            // By default StreamWriter writes UTF-8 without a byte order mark, so this byte count
            // matches what is sent. A writer with another encoding would not match the declared
            // length.
            request.ContentLength = System.Text.Encoding.UTF8.GetByteCount(jsonContent);

            try
            {
                using (StreamWriter streamWriter = new StreamWriter(request.GetRequestStream()))
                {
                    streamWriter.Write(jsonContent);
                    streamWriter.Flush();
                }
                using (var response = request.GetResponse() as HttpWebResponse)
                {
                    using (var reader = new StreamReader(response.GetResponseStream()))
                    {
                        responseJson = reader.ReadToEnd(); // the resulting JSON
                    }
                }
            }
            catch (System.Net.WebException e)
            {
                mErr = e.Message;
                if (e.Response != null) e.Response.Close();
            }
            return mErr;
        }

        /// <summary>
        /// Only the first row is mapped. When the query succeeds but finds nothing, both the return
        /// value and mInfo are null, so callers must check mInfo as well.
        /// </summary>
        public string GetInfoObject(string company, string order, out InfoObject mInfo)
        {
            string mErr = null;
            mInfo = null;
            DataTable dt;
            mErr = GetInfoData(company, order, out dt);
            if (mErr == null)
            {
                if (dt != null && dt.Rows.Count > 0)
                {
                    DataRow row = dt.Rows[0];
                    mInfo = new InfoObject();
                    mInfo.ID = row["ID"].ToString();
                    mInfo.Company = row["Company"].ToString();
                    mInfo.Order = row["Order"].ToString();
                    mInfo.Type = row["Type"].ToString();
                    mInfo.Contact = row["Contact"].ToString().TrimEnd();
                    mInfo.Samsara_ID = row["Samsara_ID"].ToString().TrimEnd();
                    mInfo.CreateDatetime = row["CreateDatetime"].ToString().TrimEnd();
                    mInfo.UpdateDatetime = row["UpdateDatetime"].ToString().TrimEnd();
                    mInfo.Sent = row["Sent"].ToString().TrimEnd();
                }
            }
            return mErr;
        }

        public string GetInfoData(
        	string company, 
            string order, 
            out DataTable dt)
        {
            string mErr = null;
            dt = null;
            string sql;
            
            // SqlText doubles single quotes, so it's is sent as it''s. Order is bracketed because
            // it is a reserved word in SQL.
            sql = "SELECT * FROM Brims.dbo.SamsaraInfo WHERE Company='" + SqlText(company) + "' AND [Order]='" + SqlText(order) + "'";

                 DataProMs db = new DataProMs();
                 mErr = db.GetData(
                        WcfSolvalioLibrary.order.Constant.db_con, sql, out dt);
            return mErr;
        }

        public string SetInfoFlag(InfoObject mInfo)
        {
            string mErr = null;
            string sql;
            
            // Every row matching both company and order is set to Sent=1.
            sql = "UPDATE Brims.dbo.SamsaraInfo SET Sent=1 WHERE Company='" + SqlText(mInfo.Company) + "' AND [Order]='" + SqlText(mInfo.Order) + "'";

                DataProMs db = new DataProMs();
                 mErr = db.SetData(
                        WcfSolvalioLibrary.order.Constant.db_con, sql);
            return mErr;
        }

        public Route_Apply GetRouteApply(string data)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Route_Apply obj = serializer.Deserialize<Route_Apply>(data);
            return obj;
        }

        public string GetRouteProveString(Route_Prove obj)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string str = serializer.Serialize(obj);
            return str;
        }

        public Route_Prove GetRouteProve(string data)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            Route_Prove obj = serializer.Deserialize<Route_Prove>(data);
            return obj;
        }

        public string GetRouteApplyString(Route_Apply obj)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string str = serializer.Serialize(obj);
            return str;
        }

        /// <summary>
        /// Each line is trimmed at both ends and appended, so the lines {, "a": 1 and } give {"a":
        /// 1}. A read failure is swallowed, and both that case and an empty file return null.
        /// </summary>
        public string GetJsonString(string file)
        {
            string mJson = null;
            try
            {
                string[] lines = File.ReadAllLines(file);
                foreach (string line in lines)
                {
                    string str = line.Replace(Environment.NewLine, "");
                    mJson += str.TrimStart().TrimEnd();
                }
            }
            catch
            {
            }
            return mJson;
        }

        /// <summary>
        /// Doubles single quotes for use inside a quoted SQL literal; null passes through as null.
        /// </summary>
        private string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
