/*
 * Returns the entries of one selection list as JSON strings, after confirming that the encrypted
 * data value decrypts to a known user's cell number. GetSelectItemData does the decryption and
 * user lookup. GetSelectItem then parses para as an integer list id, reads the matching rows and
 * serializes each row separately, so the result holds one JSON object per Detail entry.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Web.Script.Serialization;
using Encryption.Keys;
using WcfSolvalioLibrary;

namespace WcfSolvalioLibrary.selectitem
{
    public class SelectItemPro
    {
        public Result GetSelectItemData(string data, string para)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(data) || string.IsNullOrEmpty(para))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                Key key = new Key();
                // The decrypted text is used directly as the cell number for the user lookup.
                string mData = key.Decryption(256, data);
                //Check Solvalio User
                string mErr = null;
                DataProMs db = new DataProMs();
                mErr =  db.GetUserInfo(mData, out DataTable dtu);
                if (mErr != null)
                {
                    rss.Title = "Error";
                    rss.Detail.Add(mErr);
                    return rss;
                }
                if (dtu == null || dtu.Rows.Count == 0)
                {
                    rss.Title = "Error";
                    rss.Detail.Add("Permission Denied.");
                    return rss;
                }
                // A passed check discards this Result; the list query builds a new one.
                rss = GetSelectItem(para);
            }

            return rss;
        }

        /// <summary>
        /// Integer parsing guards the SQL text, because only a value that parses as int is
        /// appended. Example: para "7" yields List_Id=7, while "7a" fails here and returns the
        /// generic DB error message.
        /// </summary>
        private Result GetSelectItem(string para)
        {
            Result rss = new Result();

            int listId;
            if (!int.TryParse(para, out listId))
            {
                rss.Title = "Error";
                rss.Detail.Add("The DB operation error.");
                return rss;
            }
            string mySql = "SELECT Data_Nm, Name_En,Name_Fr FROM Brims.dbo.SelectItemMng WHERE List_Id=" + listId;

            DataProMs db = new DataProMs();
            string mErr = db.GetData(WcfSolvalioLibrary.order.Constant.db_con, mySql, out DataTable dt);
            if (mErr != null)
            {
                rss.Title = "Error";
                rss.Detail.Add("The DB operation error.");
                return rss;
            }
            // An empty list is reported as an error, not as an empty OK result.
            if (dt == null || dt.Rows.Count == 0)
            {
                rss.Title = "Error";
                rss.Detail.Add("No Select Data for paramerter.");
                return rss;
            }

            rss.Title = "OK";
            foreach (DataRow dr in dt.Rows)
            {
                // Rows are serialized one by one, so the Detail entries follow the order in which
                // the rows come back.
                SelectItemObj sdata = GetSelectItem(dr);
                String retStr = getJsonData(sdata);
                rss.Detail.Add(retStr);
            }

            return rss;
        }


        private SelectItemObj GetSelectItem(DataRow dr)
        {
            // TrimEnd strips trailing padding from each stored text value before serialization.
            SelectItemObj obj = new SelectItemObj()
            {
                DataName = dr["Data_Nm"].ToString().TrimEnd(),
                NameEn = dr["Name_En"].ToString().TrimEnd(),
                NameFr = dr["Name_Fr"].ToString().TrimEnd()
            };
            return obj;
        }

        /// <summary>
        /// JavaScriptSerializer emits the object's public members by name, so renaming
        /// SelectItemObj members changes the JSON keys the client reads.
        /// </summary>
        private String getJsonData(SelectItemObj obj)
        {
            JavaScriptSerializer jSearializer = new JavaScriptSerializer();
            String jData = jSearializer.Serialize(obj);
            return jData;
        }

    }
}
