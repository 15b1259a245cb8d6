/*
 * Returns the app parameters for one cell number as JSON. GetParaData builds a query through
 * DataSql and runs it with DataProMs. From the first row only, it takes eleven fixed PM_ columns
 * as name/value ParaObj items. These are serialized in column order into one JSON array, which
 * goes into Detail with Title "OK".
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Data;
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary.para
{
    public class ParaObjProcess
    {
        // get paras for one CellNo.
        public Result GetParaData(string CellNo)
        {
            Result result = new Result();

            if (string.IsNullOrEmpty(CellNo))
            {
                result.Title = "Error";
                result.Detail.Add("The CellNo is null or empty.");
                return result;
            }

            DataSql ds = new DataSql();
            string sql = ds.GetParaObjSql(CellNo);
            DataProMs db = new DataProMs();
            DataTable dt = null;

            // The database error text is replaced by a generic message.
            string error = db.GetData(Constant.db_con, sql, out dt);
            if (error != null)
            {
                result.Title = "Error";
                result.Detail.Add("The DB operation error.");
                return result;
            }
            else if (dt == null || dt.Rows.Count == 0)
            {
                result.Title = "Error";
                result.Detail.Add("No Paramater Data for CellNo.");
                return result;
            }
            else
            {
                result.Title = "OK";
                List<ParaObj> list = GetParaDataList(dt.Rows[0]);
                string json = GetListJson(list);
                result.Detail.Add(json);
                return result;
            }

        }

        private List<ParaObj> GetParaDataList(DataRow dr)
        {
            // Each listed column must be present in the query result. This array sets both which
            // values are sent and their order.
            string[] array = new string[]{"PM_GPSSendTime","PM_GPSCaptureTime","PM_Push_Service","PM_SendDataWithGPS",
                                            "PM_History_Ord","PM_History_Msg","PM_History_Log","PM_Pic_Num",
                                            "PM_OrdUp_Mth","PM_OrdScanCube","PM_OrdScanCubeData"};

            List<ParaObj> list = new List<ParaObj>();
            for (int i = 0; i < array.Length; i++)
            {
                string name = array[i];
                ParaObj obj = getParaDataObj(dr, name);
                if (obj != null) list.Add(obj);
            }
            return list;
        }

        private ParaObj getParaDataObj(DataRow dr, string name)
        {
            ParaObj pd = null;
            if (dr[name] != null)
            {
                pd = new ParaObj();
                pd.Name = name;
                // A DBNull value gives an empty string. TrimEnd(null) strips trailing white space,
                // so "5   " becomes "5".
                pd.Data = dr[name].ToString().TrimEnd(null);
            }
            return pd;
        }

        private string GetListJson(List<ParaObj> list)
        {
            string json = "";
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            // Each item is serialized with its Name and Data, one array element per column, in
            // list order.
            json = serializer.Serialize(list);
            return json;
        }
        
    }
}
