/*
 * Returns the order submit items for a pin as JSON, with one array per order type. The public
 * GetOrdSubmitItem builds the query through DataSql and runs it with DataProMs. It maps each row
 * with the DataRow overload and serializes each group with GetListJson. Errors come back as Title
 * "Error" with a fixed message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using WcfSolvalioLibrary.order;
using System.Net.Mime;
using System.Net.Mail;
using System.Web.Script.Serialization;
using System.Web;
using Aspose.BarCode;
using ZXing;
using System.Drawing.Imaging;
using System.Net.Sockets;

namespace WcfSolvalioLibrary.ordersubmit
{
    public class SubmitItemObjProcess
    {
        public Result GetOrdSubmitItem(string Pin)
        {
            Result result = new Result();
            if (string.IsNullOrEmpty(Pin))
            {
                result.Title = "Error";
                result.Detail.Add("The Pin is null or empty.");
                return result;
            }

            DataSql mSql = new DataSql();
            string sql = mSql.GetOrdSubmitItemSql(Pin);

            DataProMs db = new DataProMs();
            DataTable dt;
            // A non-null err means the query failed; the message itself is not passed on.
            string err = db.GetData(
                Constant.db_con, sql, out dt);
            if (err != null)
            {
                result.Title = "Error";
                result.Detail.Add("The DB operation error.");
                return result;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                result.Title = "Error";
                result.Detail.Add("No Order Submit Item Data for Pin.");
                return result;
            }

            result.Title = "OK";
            string typeStr = "";
            List<List<SubmitItemObj>> mList = new List<List<SubmitItemObj>>();
            List<SubmitItemObj> smList = new List<SubmitItemObj>();
            // Rows are grouped by runs of the same OSI_OrderType in query order, and a new list
            // starts whenever the type differs from the previous row's. Types A, A, B, A therefore
            // give three groups: [A, A], [B], [A].
            foreach (DataRow dr in dt.Rows)
            {
                SubmitItemObj omObj = GetOrdSubmitItem(dr);
                if (omObj.OSI_OrderType != typeStr)
                {
                    typeStr = omObj.OSI_OrderType;
                    smList = new List<SubmitItemObj>();
                    mList.Add(smList);
                }
                smList.Add(omObj);
            }

            // Each group becomes one Detail entry, in the order the groups were first met.
            foreach (List<SubmitItemObj> list in mList)
            {
                string str = GetListJson(list);
                result.Detail.Add(str);
            } 

            return result;
        }

        /// <summary>
        /// Copies every column as text with trailing spaces removed. A DBNull becomes an empty
        /// string, and a missing column makes the DataRow indexer throw ArgumentException.
        /// </summary>
        private SubmitItemObj GetOrdSubmitItem(DataRow dr)
        {
            SubmitItemObj ddObj = new SubmitItemObj();
            ddObj.OSI_ID = dr["OSI_ID"].ToString().TrimEnd();
            ddObj.OSI_Tag = dr["OSI_Tag"].ToString().TrimEnd();
            ddObj.OSI_DisplayName = dr["OSI_DisplayName"].ToString().TrimEnd();
            ddObj.OSI_OrderType = dr["OSI_OrderType"].ToString().TrimEnd();
            ddObj.OSI_DisplayValue = dr["OSI_DisplayValue"].ToString().TrimEnd();
            ddObj.OSI_SeqNo = dr["OSI_SeqNo"].ToString().TrimEnd();
            ddObj.OSI_Mandatory = dr["OSI_Mandatory"].ToString().TrimEnd();
            ddObj.OSI_ItemType = dr["OSI_ItemType"].ToString().TrimEnd();
            ddObj.OSI_ItemList = dr["OSI_ItemList"].ToString().TrimEnd();
            return ddObj;
        }

        private string GetListJson(List<SubmitItemObj> list)
        {
            string str = "";
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            str = serializer.Serialize(list);
            return str;
        }
    }
}
