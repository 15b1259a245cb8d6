/*
 * Looks up a device record by pin and returns it as a JSON string inside a Result. The public
 * GetDeviceInfo checks the pin, builds a query with DataSql and runs it through DataProMs against
 * Constant.db_con. It then maps the first returned row into a DeviceInfoObj and serializes that
 * object with the private overload. Every failure returns early with Title "Error" and one
 * plain-text message in Detail.
 */
using System;
using System.Data;
using Encryption.Keys;
using WcfSolvalioLibrary.order;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.order
{    
    public class DeviceInfoPro
    {
        public Result GetDeviceInfo(string Pin)
        {
            Result rlt = new Result();

            if (string.IsNullOrEmpty(Pin))
            {
                rlt.Title = "Error";
                rlt.Detail.Add("The Pin is null or empty.");
                return rlt;
            }
            
            DataSql sql = new DataSql();
            string cmd = sql.GetDeviceInfoSql(Pin);
            
            // To get data
            DataProMs ms = new DataProMs();
            DataTable dt;
            // A non-null string from GetData is treated as a database failure, and dt is then not
            // read.
            string err = ms.GetData(Constant.db_con, cmd, out dt);
            if (err != null)
            {
                rlt.Title = "Error";
                rlt.Detail.Add("The DB operation error.");
                return rlt;   
            }
            // A null or empty table means no record matches the pin, which is reported separately
            // from a database error.
            if (dt == null || dt.Rows.Count == 0)
            {
                rlt.Title = "Error";
                rlt.Detail.Add("Pin is not existing in system.");
                return rlt;
            }
            // Organize data
            DeviceInfoObj obj = GetObj(dt);
          
            string query_info = GetDeviceInfo(obj);

            rlt.Title = "OK";
            rlt.Detail.Add(query_info);
            return rlt;
        }

        private DeviceInfoObj GetObj(DataTable dt)
        {
            DeviceInfoObj obj = new DeviceInfoObj();
            // Only the first row is read; any further rows for the same pin are ignored.
            DataRow row = dt.Rows[0];
            // Every column is converted with ToString and has trailing whitespace trimmed, so the
            // JSON holds string values only.
            obj.cid = row["Cust_ID"].ToString().TrimEnd();
            obj.cname = row["Cust_Name"].ToString().TrimEnd();
            obj.cprolen = row["Cust_Pro_Len"].ToString().TrimEnd();
            obj.assetid = row["Asset_ID"].ToString().TrimEnd();
            obj.bbid = row["Asset_BBID"].ToString().TrimEnd();
            return obj;
        }
        /// <summary>
        /// Private overload selected by its DeviceInfoObj parameter; it returns the object's public
        /// members as a JSON string.
        /// </summary>
        private string GetDeviceInfo(DeviceInfoObj obj)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            string str = js.Serialize(obj);
            return str;
        }
    }
}
