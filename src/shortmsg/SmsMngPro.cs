/*
 * Looks up one short-message record on behalf of a caller. The public GetSmsMng decrypts the first
 * argument into a user ID and confirms through DataProMs that the user exists. It then passes the
 * second argument to the private overload, which parses it as a numeric ID and reads Phone, Email
 * and Body. Each matching row goes into Result.Detail as a JSON string, with Title set to "OK".
 * Failure paths instead set Title to "Error" and add one message.
 */
using System;
using System.Data;

namespace WcfSolvalioLibrary.shortmsg
{
    public class SmsMngPro
    {
        public Result GetSmsMng(string data,string para)
        {
            Result retObj = new Result();
            // Either argument being null or empty stops the call before any decryption or database
            // lookup.
            if (String.IsNullOrEmpty(data) || String.IsNullOrEmpty(para))
            {
                retObj.Title = "Error";
                retObj.Detail.Add("Input Data is null or empty.");

            }
            else
            {
                //Check User permission.
                Encryption.Keys.Key objKey = new Encryption.Keys.Key();
                string userID = objKey.Decryption(256, data);
                string retStr = null;
                DataProMs obj = new DataProMs();
                DataTable userInfoTable;
                retStr = obj.GetUserInfo(userID, out userInfoTable);
                // A non-null string from GetUserInfo signals a lookup failure, and that text is
                // returned as the detail.
                if (retStr != null)
                {
                    retObj.Title = "Error";
                    retObj.Detail.Add(retStr);
                    return retObj;
                }
                // A lookup that succeeds but finds no rows counts as an unknown user and is
                // reported as a permission failure.
                if (userInfoTable == null || userInfoTable.Rows.Count == 0)
                {
                    retObj.Title = "Error";
                    retObj.Detail.Add("Permission Denied.");
                    return retObj;
                }
                retObj = GetSmsMng(para);
                
            }
            return retObj;

         }
        /// <summary>
        /// Get Select Data
        /// </summary>
        /// <param name="para"></param>
        /// <returns></returns>
        private Result GetSmsMng(string para)
        {
            Result retObj = new Result();
            long id;
            // Only text that parses as a long reaches the query. For example, "42" gives WHERE
            // ID=42, while "abc" returns the DB error message without querying.
            if (!long.TryParse(para, out id))
            {
                retObj.Title = "Error";
                retObj.Detail.Add("The DB operation error.");
                return retObj;
            }
            string sql = "SELECT Phone, Email, Body FROM Brims.dbo.ShortMessageMng WHERE ID=" + id;
            DataProMs obj = new DataProMs();
            DataTable retTable;

            string retStr = obj.GetData(WcfSolvalioLibrary.order.Constant.db_con, sql, out retTable);
            // The error text from GetData is not passed on, so callers see only the generic
            // message.
            if (retStr != null)
            {
                retObj.Title = "Error";
                retObj.Detail.Add("The DB operation error.");
                return retObj;
            }
            if (retTable == null || retTable.Rows.Count == 0)
            {
                retObj.Title = "Error";
                retObj.Detail.Add("No Select Data for paramerter.");
                return retObj;
            }
            retObj.Title = "OK";
            // Each row becomes its own JSON string, so Detail holds one entry per matching row.
            foreach (DataRow dr in retTable.Rows)
            {
                SmsMngObj selItem = GetSelectItem(dr);
                string jsonStr = getJsonData(selItem);
                retObj.Detail.Add(jsonStr);

            }
            return retObj;
        }
        private SmsMngObj GetSelectItem(DataRow dr)
        {
            // DBNull values become empty strings through ToString, and TrimEnd strips trailing
            // padding such as that of fixed-width columns.
            SmsMngObj obj = new SmsMngObj
            {
                Phone=dr["Phone"].ToString().TrimEnd(),
                Email = dr["Email"].ToString().TrimEnd(),
                Body=dr["Body"].ToString().TrimEnd()
            };
            return obj;
        }
        #region "Deal the Json String"
        /// <summary>
        /// Convert the Object to Json String.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private string getJsonData(SmsMngObj obj)
        {
            System.Web.Script.Serialization.JavaScriptSerializer jss = new System.Web.Script.Serialization.JavaScriptSerializer();
            // Yields a JSON object carrying Phone, Email and Body.
            string jsonStr = jss.Serialize(obj);
            return jsonStr;
        }
        #endregion
    }
}
