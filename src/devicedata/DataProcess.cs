/*
 * Checks the caller with Process.CheckUser, deserializes the uploaded JSON into DataObject items
 * and upserts each one into the DeviceData table, keyed by Type and DataId. The user check must
 * come first, because it fills the userObj field that AddParameters reads for Asset_ID. Item
 * failures are collected as messages and turned into a Result by Process.GetResult.
 */
using System;
using System.Collections.Generic;
using System.Web.Script.Serialization;
using System.Data.Odbc;

namespace WcfSolvalioLibrary.devicedata
{
    public class DataProcess
    {
        /// <summary>
        /// Set by CheckUser in each public UploadData call and read by AddParameters for the insert
        /// branch; it is instance state, so each call overwrites it.
        /// </summary>
        private BasicUserInfo userObj;

        #region Upload Device Data
        public Result UploadData(string cellno, string data)
        {
            Result result;
            if (string.IsNullOrEmpty(data))
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add("Input Data is null or empty.");
                return result;
            }

            Process p = new Process();
            result = p.CheckUser(cellno, out userObj);
            // A non-null result from CheckUser is the rejection and is returned as is.
            if (result != null)
            {
                return result;
            }

            string err = null;
            string ok = "OK";
            try
            {
                List<string> listResult = UploadData(data);
                if (listResult.Count > 0)
                {
                    return p.GetResult(listResult);
                }
            }
            catch (Exception ex)
            {
                err = "Upload Device Data Error: " + ex.Message;
            }
            // err stays null when every item succeeded; it only holds text if UploadData itself
            // threw.
            result = p.GetResult(err, ok);
            return result;
        }

        private List<string> UploadData(string data)
        {
            List<string> listResult = new List<string>();
            try
            {
                List<DataObject> listData = GetDataList(data);
                string strConn = WcfSolvalioLibrary.order.Constant.db_con;
                using (OdbcConnection conn = new OdbcConnection(strConn))
                {
                    // A failed open ends the upload with one message and no items written.
                    try
                    {
                        conn.Open();
                    }
                    catch (Exception e)
                    {
                        listResult.Add("DB Connection Error: " + e.Message);
                        return listResult;
                    }

                    foreach (DataObject obj in listData)
                    {
                        OdbcCommand cmd = null;
                        OdbcDataReader dr = null;
                        // Each item has its own try, so one failing row adds a message and the
                        // loop moves on to the next.
                        try
                        {
                            string strSql = GetSql(obj);
                            cmd = new OdbcCommand(strSql, conn);
                            AddParameters(cmd, obj);
                            cmd.ExecuteNonQuery();
                        }
                        catch (Exception e)
                        {
                            listResult.Add("DB Operation Error: " + e.Message);
                        }
                        finally
                        {
                            if (dr != null)
                                dr.Close();
                            if (cmd != null)
                                cmd.Dispose();
                        }
                    }
                }
            }
            catch
            {
                // Reached mainly when the JSON can't be deserialized into DataObject items, which
                // happens before the connection is opened.
                listResult.Add("Upload Device Data Fomat Error.");
            }
            return listResult;
        }

        private List<DataObject> GetDataList(string data)
        {
            JavaScriptSerializer jsonData = new JavaScriptSerializer();
            List<DataObject> mPList = jsonData.Deserialize<List<DataObject>>(data);
            return mPList;
        }

        private string GetSql(DataObject obj)
        {
            // Placeholders are positional: two for the EXISTS check, four for the UPDATE and five
            // for the INSERT, eleven in all, matching the order of values in AddParameters.
            string strSql = "IF EXISTS (SELECT * FROM Brims.dbo.DeviceData WHERE Type=? AND DataId=?) " +
                            "UPDATE Brims.dbo.DeviceData SET AddDate=?, DataVal=? " +
                            "WHERE Type=? AND DataId=? ELSE " +
                            "INSERT INTO Brims.dbo.DeviceData (Asset_ID,Type,DataId,AddDate,DataVal) " +
                            "VALUES (?, ?, ?, ?, ?)";
            return strSql;
        }

        private void AddParameters(OdbcCommand cmd, DataObject obj)
        {
            // One local-time timestamp fills both AddDate placeholders.
            string strDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string data = obj.Data;
            // DataVal keeps at most the first 500 characters, e.g. a 620-character Data keeps 500;
            // a null Data throws here and is reported as a DB Operation Error for that item.
            if (data.Length > 500)
                data = data.Substring(0, 500);

            object[] values = { obj.Type, obj.Id, strDate, data, obj.Type, obj.Id,
                                userObj.Asset_ID, obj.Type, obj.Id, strDate, data };
            // ODBC binds by position, so the "?" names carry no meaning; null values are sent as
            // empty strings.
            foreach (object value in values)
                cmd.Parameters.AddWithValue("?", value ?? string.Empty);
        }
        #endregion
    }
}
