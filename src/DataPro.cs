/*
 * Converts between JSON text and in-memory objects with JavaScriptSerializer. A DataTable becomes
 * a JSON array of row objects, and order, daily-log and device-info objects are serialized or
 * deserialized directly. Each method builds its own serializer, so the class keeps no state and
 * calls can come in any order.
 */
using System.Collections.Generic;
using System.Data;
using System.Web.Script.Serialization;
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary
{
    public class DataPro
    {
        /// <summary>
        /// Each row becomes a dictionary from column name to cell value. A table with columns Id
        /// and Name and two rows gives [{"Id":1,"Name":"a"},{"Id":2,"Name":"b"}], and a table with
        /// no rows gives [].
        /// </summary>
        public string GetString(DataTable dt)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> row;
            foreach (DataRow dr in dt.Rows)
            {
                row = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    // Column names within one DataTable are distinct, so Add never meets a
                    // duplicate key here.
                    row.Add(col.ColumnName, dr[col]);
                }
                rows.Add(row);
            }
            string JSON = serializer.Serialize(rows);
           return JSON;
        }

        /// <summary>
        /// Malformed JSON makes Deserialize throw, and nothing here catches it, so the caller gets
        /// the exception.
        /// </summary>
        public OrdDataObject GetOrdDataObj(string data)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            OrdDataObject obj = serializer.Deserialize<OrdDataObject>(data);
            return obj;
        }

        public string GetOrdDataString(OrdDataObject obj)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string str = serializer.Serialize(obj);
            return str;
        }

        public List<DailyLogObject> GetDailyLogData(string data)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            List<DailyLogObject> obj = serializer.Deserialize<List<DailyLogObject>>(data);
            return obj;
        }

        public string GetDeviceInfoString(DeviceInfoObj obj)
        {
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            string str = serializer.Serialize(obj);
            return str;
        }

    }
}
