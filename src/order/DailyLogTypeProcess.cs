/*
 * Looks up the daily log types for a Pin through DataSql and DataProMs and returns them in a
 * Result whose Title is "OK" or "Error". On success each row becomes a DailyLogTypeObject
 * serialized to its own JSON string in Result.Detail, so callers get one JSON object per entry
 * rather than one array.
 */
using System;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.order
{
    public class DailyLogTypeProcess
    {
        public Result GetDailyLogType(string Pin)
        {
            Result result = new Result();
            if (string.IsNullOrEmpty(Pin))
            {
                result.Title = "Error";
                result.Detail.Add("The Pin is null or empty.");
                return result;
            }

            DataSql sql = new DataSql();
            string data = sql.GetDailyLogTypeSql(Pin);

            DataProMs proMs = new DataProMs();
            System.Data.DataTable dt;
            // GetData returns null on success and an error text otherwise; that text is not passed
            // on, only a generic message.
            string error = proMs.GetData(Constant.db_con, data, out dt);
            if (error != null)
            {
                result.Title = "Error";
                result.Detail.Add("The DB operation error.");
                return result;
            }
            else if (dt == null || dt.Rows.Count == 0)
            {
                // A query that returns no rows is reported as an error, not as an empty OK result.
                result.Title = "Error";
                result.Detail.Add("No Daily Log Type Data for Pin.");
                return result;
            }

            // Title is set before the loop; a row missing one of the named columns throws out of
            // this method.
            result.Title = "OK";
            foreach (System.Data.DataRow dr in dt.Rows)
            {
                DailyLogTypeObject obj = GetDailyLogType(dr);
                string json = DailyLogType(obj);
                result.Detail.Add(json);
            }
            return result;
        }

        private DailyLogTypeObject GetDailyLogType(System.Data.DataRow dr)
        {
            DailyLogTypeObject obj = new DailyLogTypeObject();
            // Each value is turned to a string and its trailing spaces trimmed; a DBNull becomes
            // an empty string.
            obj.Dlt_Id = dr["DLT_ID"].ToString().TrimEnd();
            obj.Dlt_Name = dr["DLT_Name"].ToString().TrimEnd();
            obj.Dlt_Name_Fr = dr["DLT_Name_Fr"].ToString().TrimEnd();
            obj.Dlt_Status = dr["DLT_Status"].ToString().TrimEnd();
            obj.Dlt_Note = dr["DLT_Note"].ToString().TrimEnd();
            obj.Cust_Id = dr["Cust_ID"].ToString().TrimEnd();
            return obj;
        }

        private string DailyLogType(DailyLogTypeObject obj)
        {
            JavaScriptSerializer jsonClass = new JavaScriptSerializer();
            string strRet = jsonClass.Serialize(obj);
            return strRet;
        }
    }

    /// <summary>
    /// Plain holder whose property names, such as Dlt_Id and Cust_Id, become the JSON keys when
    /// serialized by JavaScriptSerializer.
    /// </summary>
    public class DailyLogTypeObject
    {
        private string id;
        private string name;
        private string status;
        private string note;
        private string custid;
        private string namefr;

        public string Dlt_Id
        {
            get { return id; }
            set { this.id = value; }
        }

        public string Dlt_Name
        {
            get { return name; }
            set { this.name = value; }
        }

        public string Dlt_Status
        {
            get { return status; }
            set { this.status = value; }
        }

        public string Dlt_Note
        {
            get { return note; }
            set { this.note = value; }
        }

        public string Cust_Id
        {
            get { return custid; }
            set { this.custid = value; }
        }

        public string Dlt_Name_Fr
        {
            get { return namefr; }
            set { this.namefr = value; }
        }
    }
}
