/*
 * Looks up extra service items by pin or by cell number and returns each row as a JSON string in
 * the Result detail list. Both public methods take the same path: reject an empty key, get SQL
 * from DataSql, run it through DataProMs.GetData, then map each row to an OrdExtrSvcItemObject and
 * serialize it. A database error and an empty result both give an "Error" title with one message,
 * so callers see "OK" only when at least one item was found.
 */
using System;
using System.Data;

namespace WcfSolvalioLibrary.order
{
    public class OrdExtrSvcItemProcess
    {
        public Result GetOrdExtraSvcItem(string Pin)
        {
            Result rst = new Result();
            if (string.IsNullOrEmpty(Pin))
            {
                rst.Title = "Error";
                rst.Detail.Add("The Pin is null or empty.");
                return rst;
            }

            DataSql ds = new DataSql();
            string SQL = ds.GetOrdExtraSvcItemSql(Pin);

            DataProMs pro = new DataProMs();
            DataTable data = null;
            string err = pro.GetData(Constant.db_con, SQL, out data);

            // GetData reports failure as a non-null string. Only the fact of failure is passed on,
            // not the message.
            if (err != null)
            {
                rst.Title = "Error";
                rst.Detail.Add("The DB operation error.");
                return rst;
            }

            if (data == null || data.Rows.Count == 0)
            {
                rst.Title = "Error";
                rst.Detail.Add("No Extra Service Item Data for Pin.");
                return rst;
            }

            rst.Title = "OK";
            OrdExtrSvcItemObject item;
            string str;
            // Adds one Detail entry per row, in row order; three rows give three JSON strings.
            foreach(DataRow dr in data.Rows)
            {
                item = GetExtrSvcItem(dr);
                str = OrdExtrSvcItem(item);
                rst.Detail.Add(str);
            }

            return rst;
        }

        /// <summary>
        /// Reads each column as text and trims trailing spaces, which removes the padding from
        /// fixed-width columns. A DBNull value becomes an empty string.
        /// </summary>
        private OrdExtrSvcItemObject GetExtrSvcItem(DataRow dr)
        {
            OrdExtrSvcItemObject obj = new OrdExtrSvcItemObject();
            obj.Oesi_Id = dr["OESI_ID"].ToString().TrimEnd();
            obj.Oesi_Name = dr["OESI_Name"].ToString().TrimEnd();
            obj.Oesi_Name_Fr = dr["OESI_Name_Fr"].ToString().TrimEnd();
            obj.Oesi_Type = dr["OESI_Type"].ToString().TrimEnd();
            obj.Oesi_Addday = dr["OESI_AddDay"].ToString().TrimEnd();
            obj.Oesi_Note = dr["OESI_Note"].ToString().TrimEnd();
            obj.Cust_Id = dr["Cust_ID"].ToString().TrimEnd();
            obj.Oesi_Item = dr["OESI_Item"].ToString().TrimEnd();
            obj.Oesi_Unit = dr["OESI_Unit"].ToString().TrimEnd();
            return obj;
        }

        /// <summary>
        /// Uses JavaScriptSerializer, so property names appear in the JSON as declared on the
        /// object.
        /// </summary>
        private string OrdExtrSvcItem(OrdExtrSvcItemObject obj)
        {
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            string sRet = jss.Serialize(obj);
            return sRet;
        }

        /// <summary>
        /// Follows the same path as GetOrdExtraSvcItem, but the query is keyed by cell number. The
        /// no-data message still says Pin.
        /// </summary>
        public Result GetMockupExtrSvcItem(string CellNo)
        {
            Result rst = new Result();
            if (string.IsNullOrEmpty(CellNo))
            {
                rst.Title = "Error";
                rst.Detail.Add("The Cell No is null or empty.");
                return rst;
            }

            DataSql ds = new DataSql();
            string SQL = ds.GetMockupExtraSvcItemSql(CellNo);

            DataProMs pro = new DataProMs();
            DataTable data = null;
            string err = pro.GetData(Constant.db_con, SQL, out data);

            if (err != null)
            {
                rst.Title = "Error";
                rst.Detail.Add("The DB operation error.");
                return rst;
            }

            if (data == null || data.Rows.Count == 0)
            {
                rst.Title = "Error";
                rst.Detail.Add("No Extra Service Item Data for Pin.");
                return rst;
            }

            rst.Title = "OK";
            OrdExtrSvcItemObject item;
            string str;
            foreach (DataRow dr in data.Rows)
            {
                item = GetExtrSvcItem(dr);
                str = OrdExtrSvcItem(item);
                rst.Detail.Add(str);
            }

            return rst;
        }

    }
}
