/*
 * Takes a phone number and a JSON weight record, checks the user, and inserts one row into a
 * database table over ODBC, returning a Result. UploadWtData validates input, lets
 * Process.CheckUser fill the userObj field, deserializes the JSON, then calls
 * SaveWtDataOnSolvalio, which reads userObj.Cust_ID and so must run only after a successful check.
 * Errors travel as strings and are turned into the final Result by Process.GetResult.
 */
using System;
using System.Data.Odbc;
using WcfSolvalioLibrary;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.weight
{
    public class WtPro
    {
        /// <summary>
        /// Set by CheckUser in UploadWtData and read during the insert, so it holds the customer
        /// from the most recent check on this instance.
        /// </summary>
        private BasicUserInfo userObj;
        public Result UploadWtData(string cellno, string data)
        {
            Result rss = null;

            if (string.IsNullOrEmpty(cellno) || string.IsNullOrEmpty(data))
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                Process pro = new Process();
                rss = pro.CheckUser(cellno, out userObj);
                // A non-null Result from CheckUser means the user was rejected; it is returned
                // unchanged.
                if (rss != null)
                {
                    return rss;
                }

                // "OK" is passed to GetResult whether or not an error message is set.
                string mErr = null, outData = "OK";

                try
                {
                    rss = new Result();
                    JavaScriptSerializer serializer = new JavaScriptSerializer();
                    // Malformed JSON throws here and is caught below, reported with the upload
                    // error prefix.
                    WtData wtdata = serializer.Deserialize<WtData>(data);

                    mErr = SaveWtDataOnSolvalio(cellno, wtdata, data);
                }
                catch (Exception ex)
                {
                    mErr = "Upload Weight Data Error: " + ex.Message;
                }

                rss = pro.GetResult(mErr, outData);
            }
            return rss;
        }

        private string SaveWtDataOnSolvalio(string cellno, WtData obj, string data)
        {
            string mErr = null;
            DateTime dateNow = DateTime.Now;
            // Date and time are stored as separate strings; a time of 2:05:09 PM, for example,
            // becomes "140509".
            string dtStr = dateNow.ToString("yyyyMMdd");
            string tmStr = dateNow.ToString("HHmmss");
            string sql = "INSERT INTO Brims.dbo.WtData (Cust_ID, WT_Phone, WT_Guid, WT_ProNo, WT_Pcs, WT_Skid, WT_Wgt, WT_Terminal, WT_User, WT_Status, WT_AddDate, WT_AddTime) VALUES (?,?,?,?,?,?,?,?,?,?,?,?)";
            // The order must match the twelve placeholders because ODBC binds parameters by
            // position. Each value is sent as a string, and a null becomes an empty string.
            object[] values = { userObj.Cust_ID, cellno, obj.uuid, obj.prono, obj.pcs, obj.skid, obj.weight, obj.trmNo, obj.user, obj.status, dtStr, tmStr };
            OdbcConnection solvalio_conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con);

            using (solvalio_conn)
            {
                try
                {
                    solvalio_conn.Open();
                }
                catch (Exception ex)
                {
                    Log.WriteLog("Error: " + ex.Message);
                    Log.WriteLog(sql);
                    Log.WriteLog(data);
                    // The caller gets a fixed message, while the exception, the SQL and the raw
                    // payload go only to the log.
                    return "SOLVALIO Database Connection Error.";
                }
                OdbcCommand solvalio_cmd = null;
                try
                {
                    solvalio_cmd = new OdbcCommand(sql, solvalio_conn);
                    foreach (object value in values)
                        solvalio_cmd.Parameters.AddWithValue("?", Convert.ToString(value));
                    solvalio_cmd.ExecuteNonQuery();
                }
                catch (Exception ex)
                {
                    Log.WriteLog("Error: " + ex.Message);
                    Log.WriteLog(sql);
                    Log.WriteLog(data);
                    // Insert failures are likewise reduced to a generic message, with details
                    // logged.
                    mErr = "Error for SOLVALIO Database Set Data Operation.";
                }
                finally
                {
                    if (solvalio_cmd != null)
                        solvalio_cmd.Dispose();
                }
            }

            // Null means the row was inserted.
            return mErr;
        }
    }
}
