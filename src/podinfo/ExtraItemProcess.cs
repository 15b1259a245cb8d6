/*
 * Saves an extra-data record for a shipment keyed by ProNo, inserting a new row or updating the
 * existing one. The public UploadData opens a connection and checks whether a row with that ProNo
 * exists. It then passes mode 1 (update) or 0 (insert) to the private overload, which takes a
 * command from SetOdbcCommand, runs it and disposes it. Every failure comes back as a message
 * string, with null meaning success.
 */
using System;
using System.Data.Odbc;
using System.Data;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.podinfo 
{
    class ExtraItemProcess
    {
        public string UploadData(string cellno, ExtraDataObj obj)
        {
            string errMsg = null;
            string connString = WcfSolvalioLibrary.order.Constant.db_con;

            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    // If opening fails, the method returns at once, and the using block still
                    // disposes the connection.
                    conn.Open();

                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                    return errMsg;
                }

                OdbcCommand cmd = null;
                OdbcDataReader rdr = null;
                try
                {
                    cmd = new OdbcCommand("SELECT * FROM Brims.dbo.MockupExtraData WHERE ProNo=?", conn);
                    cmd.Parameters.Add("@ProNo", OdbcType.VarChar, 16).Value = obj.ProNo;
                    rdr = cmd.ExecuteReader();
                    DataTable dt = new DataTable();
                    dt.Load(rdr);

                    // The row count picks the mode: an existing ProNo means update, none means
                    // insert. Any number of matching rows leads to the update, which then changes
                    // all of them.
                    if (dt.Rows != null && dt.Rows.Count > 0)
                    {
                        errMsg = UploadData(cellno, 1, conn, obj);
                    }
                    else
                    {
                        errMsg = UploadData(cellno, 0, conn, obj);
                    }
                }
                catch (Exception ex)
                {
                    errMsg = ex.Message;
                }
                finally
                {
                    if (rdr != null)
                        rdr.Close();
                    if (cmd != null)
                        cmd.Dispose();
                }
            }

            return errMsg;

        }

        /// <summary>
        /// Returns null when the statement succeeds, otherwise the exception message.
        /// </summary>
        private string UploadData(string cellno, int mode, OdbcConnection conn, ExtraDataObj obj)
        {
            string errMSg = null;
            OdbcCommand odbcCmd = this.SetOdbcCommand(cellno, mode, conn, obj);

            try
            {
                odbcCmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                errMSg = ex.Message;
            }
            finally
            {
                if (odbcCmd != null)
                    odbcCmd.Dispose();
            }

            return errMSg;
        }

        private OdbcCommand SetOdbcCommand(string cellno, int mode, OdbcConnection conn, ExtraDataObj obj)
        {
            OdbcCommand odbcCmd = null;
            // Date and time both come from this one DateTime.Now reading, so they can't fall on
            // different seconds; a local time of 14:05:09 gives AddTime "140509".
            DateTime dt = DateTime.Now;

            JavaScriptSerializer serializer = new JavaScriptSerializer();

            // ExtraData is stored as JSON text in a parameter declared as 200 characters.
            string strExtraData = serializer.Serialize(obj.ExtraData);

            // Mode 0 builds the INSERT, and any other value builds the UPDATE. Parameters are
            // positional, so their Add order must match the ? placeholders in each SQL text.
            if (mode == 0)
            {
                odbcCmd = new OdbcCommand("INSERT INTO Brims.dbo.MockupExtraData (ProNo,CellNo,ExtraData,AddDate,AddTime) VALUES (?,?,?,?,?)", conn);
                odbcCmd.Parameters.Add("@ProNo", OdbcType.NVarChar, 16).Value = obj.ProNo;
                odbcCmd.Parameters.Add("@CellNo", OdbcType.NVarChar, 16).Value = cellno;
                odbcCmd.Parameters.Add("@ExtraData", OdbcType.NVarChar, 200).Value = strExtraData;
                odbcCmd.Parameters.Add("@AddDate", OdbcType.NVarChar, 8).Value = dt.ToString("yyyyMMdd");
                odbcCmd.Parameters.Add("@AddTime", OdbcType.NVarChar, 6).Value = dt.ToString("HHmmss");
            }
            else
            {
                odbcCmd = new OdbcCommand("UPDATE Brims.dbo.MockupExtraData SET CellNo=?,ExtraData=?,AddDate=?,AddTime=? WHERE ProNo=?", conn);
                odbcCmd.Parameters.Add("@CellNo", OdbcType.NVarChar, 16).Value = cellno;
                odbcCmd.Parameters.Add("@ExtraData", OdbcType.NVarChar, 200).Value = strExtraData;
                odbcCmd.Parameters.Add("@AddDate", OdbcType.NVarChar, 8).Value = dt.ToString("yyyyMMdd");
                odbcCmd.Parameters.Add("@AddTime", OdbcType.NVarChar, 6).Value = dt.ToString("HHmmss");
                // ProNo is added last here because it fills the WHERE placeholder.
                odbcCmd.Parameters.Add("@ProNo", OdbcType.NVarChar, 16).Value = obj.ProNo;
            }

            return odbcCmd;
        }
    }
}
