/*
 * Accepts a batch of scan records and stores each one as a JSON text row in UptoScanOrdAS400.
 * UploadData rejects empty arguments and decrypts app and para. It then requires the digit sum of
 * the decrypted app to equal the decrypted para as a number, and checks the user through
 * OrderProcess.CheckUser before anything is written. The data text is deserialised into
 * ScanDataObj entries, and each is serialised again and inserted with the user's Cust_ID and the
 * upload time. Every error is a small JSON string with Key, Id and Msg.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.Odbc;
using System.Web.Script.Serialization;

using WcfSolvalioLibrary.orderupdate;

namespace WcfSolvalioLibrary.orderscan
{
    public class ScanDataPro
    {
        /// <summary>
        /// Set by CheckUser in UploadData and read in SaveOrderUpdateInBrims for Cust_ID, so the
        /// save path must only run after that check.
        /// </summary>
        private BasicUserInfo userObj = null;

        public Result UploadData(string app, string para, string data)
        {
            Result rltObj = new Result();
            OrderProcess op = new OrderProcess();

            if (String.IsNullOrEmpty(app))
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"App is null or empty.\"}");
                return rltObj;
            }
            if (String.IsNullOrEmpty(para))
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Para is null or empty.\"}");
                return rltObj;
            }
            if (String.IsNullOrEmpty(data))
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Data is null or empty.\"}");
                return rltObj;
            }
            string mApp = "";
            string para2 = "0";
            try
            {
                Encryption.Keys.Key key = new Encryption.Keys.Key();
                mApp = key.Decryption(256, app);
                para2 = key.Decryption(128, para);
            }
            catch
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}");
                return rltObj;
            }
            // The decrypted para must equal the digit sum of the decrypted app; for example, app
            // "X1Y25" needs para "8". A para that does not parse counts as 0, which matches only
            // an app with no digits other than zeros.
            if (!Utilities.CheckSum(mApp, Utilities.getInteger(para2)))
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}");
                return rltObj;
            }

            List<string> err_list = op.CheckUser(mApp, out userObj);
            if (err_list.Count > 0)
            {
                rltObj = op.GetResult(err_list, "OK");
                return rltObj;
            }
            err_list = UploadScanData(data);
            // An empty err_list here means every scan record was inserted.
            rltObj = op.GetResult(err_list, "OK");
            return rltObj;
        }

        public string GetScanData(ScanDataObj obj)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            string result = ser.Serialize(obj);
            return result;
        }

        public ScanDataObj GetScanDataObj(string data)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            ScanDataObj obj = ser.Deserialize<ScanDataObj>(data);
            return obj;
        }

        /// <summary>
        /// Throws on malformed JSON; UploadScanData catches that.
        /// </summary>
        public List<ScanDataObj> GetScanData(string data)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            List<ScanDataObj> result = ser.Deserialize<List<ScanDataObj>>(data);
            return result;
        }

        private List<string> UploadScanData(string data)
        {
            List<ScanDataObj> list = null;
            try
            {
                list = GetScanData(data);
            }
            catch
            {
            }
            // Malformed JSON and a literal JSON null both leave list null and give one
            // wrong-format message.
            if (list == null)
            {
                return new List<string> { "{\"Key\":\"DATA\",\"Id\":\"0\",\"Msg\":\"Input Data is wrong format.\"}" };
            }
            List<string> err_list = SaveOrderUpdateInBrims(list);
            return err_list;
        }

        /// <summary>
        /// One connection serves the whole batch, without a transaction; a failing record adds an
        /// error with its Qsaord, and the loop goes on to the next record.
        /// </summary>
        private List<string> SaveOrderUpdateInBrims(List<ScanDataObj> list)
        {
            List<string> err_list = new List<string>();
            string errMsg = null;
            string conString = WcfSolvalioLibrary.order.Constant.db_con;
            using (OdbcConnection condb = new OdbcConnection(conString))
            {
                try
                {
                    condb.Open();
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    err_list.Add("{\"Key\":\"DB\",\"Id\":\"0\",\"Msg\":\"SOLVALIO Database Connection Error.\"}");
                    return err_list;
                }

                CustomerPro cusPro = new CustomerPro();
                string cid = userObj.Cust_ID;

                for (int i = 0; i < list.Count; i++)
                {
                    OdbcCommand snCmd = null;
                    try
                    {
                        ScanDataObj scanObj = list[i];
                        // The stored UA_Data is the record serialised again, not the original
                        // input text.
                        snCmd = GetSaveScanDataCommand(cid, GetScanData(scanObj), condb);
                        snCmd.ExecuteNonQuery();
                        snCmd.Dispose();
                    }
                    catch (Exception ex)
                    {
                        errMsg = ex.Message;
                        // JavaScriptStringEncode escapes quotes and backslashes in the exception
                        // text so the detail stays valid JSON.
                        err_list.Add("{\"Key\":\"DB\",\"Id\":\"" + list[i].Qsaord + "\",\"Msg\":\"" + HttpUtility.JavaScriptStringEncode(errMsg) + "\"}");
                    }
                    finally
                    {
                        if (snCmd != null)
                            snCmd.Dispose();
                    }
                }
            }
            return err_list;
        }

        /// <summary>
        /// Stamps each record with the current UTC time as text. A null cid or data is bound as an
        /// empty string, and the three values fill the ? markers by position.
        /// </summary>
        private OdbcCommand GetSaveScanDataCommand(string cid, string data, OdbcConnection condb)
        {
            DateTime mUploadTime = DateTime.Now.ToUniversalTime();
            string strSql = "insert into Brims.dbo.UptoScanOrdAS400 (UA_TYPE, UA_Data, UA_DATE) values (?, ?, ?)";
            OdbcCommand cmd = new OdbcCommand(strSql, condb);
            cmd.Parameters.AddWithValue("@p0", cid ?? "");
            cmd.Parameters.AddWithValue("@p1", data ?? "");
            cmd.Parameters.AddWithValue("@p2", mUploadTime.ToString("yyyy-MM-dd HH:mm:ss"));
            return cmd;
        }

    }
}
