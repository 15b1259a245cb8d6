/*
 * Reads and writes proof-of-delivery data over ODBC. GetPortalData calls the PodInfoPro stored
 * procedure on the TrackAndTrace connection and returns each result set as its own DataTable.
 * UploadMockup looks up a Mockup row by ProNo on Constant.db_con. On the same open connection it
 * then updates that row if one exists, or inserts a new one, with SetOdbcCommand building the
 * parameterized command. GetPortalData and the public UploadMockup report success as null and
 * failure as the exception message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;
using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary.podinfo
{
    // Get pod data
    public class PodProMs
    {
        //  get brims pod data 

        public string GetData(string porno, out List<DataTable> list)
        {
            string res = null;
            list = new List<DataTable>();

            return res;
        }

        // Get solvalio portal pod data
        string connstrp = System.Configuration.ConfigurationManager.ConnectionStrings["TrackAndTrace"]?.ConnectionString;
        /// <summary>
        /// connstrp is read from configuration when the object is created, and a missing
        /// TrackAndTrace entry leaves it null through ?. operator. An open failure returns before
        /// any table is added, so list stays empty.
        /// </summary>
        public string GetPortalData(string porno, out List<DataTable> list)
        {
            string res = null;
            list = new List<DataTable>();
            using (OdbcConnection conn = new OdbcConnection(connstrp))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    res = ex.Message;
                    return res;
                }

                OdbcCommand cmd = null;
                OdbcDataReader odr = null;

                try
                {
                    cmd = new OdbcCommand("{call PodInfoPro(?)}", conn);
                    // The ? in the call escape is filled by position, with the probill value sent
                    // as VarChar of size 15.
                    cmd.Parameters.Add("@probill", OdbcType.VarChar, 15).Value = porno;

                    odr = cmd.ExecuteReader();
                    // The first table holds the first result set, and the loop below adds one more
                    // table for each further set.
                    DataTable dtpod = new DataTable();
                    dtpod.Load(odr);
                    list.Add(dtpod);
                    while (!odr.IsClosed) // Load has moved on to the next result set, or closed the reader after the last
                    {
                        DataTable dtimages = new DataTable();
                        dtimages.Load(odr);
                        list.Add(dtimages);
                    }
                }
                catch (Exception e)
                {
                    // If reading fails partway, list keeps the tables already loaded and res
                    // carries the message.
                    res = e.Message;
                }
                finally
                {
                    // release
                    if (odr != null) odr.Close();
                    if (cmd != null) cmd.Dispose();
                }
            }
            return res;
        }

        /// <summary>
        /// upload mockup of sign and image
        /// </summary>
        public string UploadMockup(MockupObject obj, BasicUserInfo userObj, string extra)
        {
            string res = null;
            string connString = Constant.db_con;
            using (OdbcConnection conn = new OdbcConnection(connString))
            {
                try
                {
                    conn.Open();
                }
                catch (Exception ex)
                {
                    res = ex.Message;
                    return res;
                }

                OdbcCommand cmd = null;
                OdbcDataReader odr = null;

                try
                {
                    cmd = new OdbcCommand("SELECT * FROM Brims.dbo.Mockup WHERE ProNo=?", conn);
                    cmd.Parameters.Add("@ProNo", OdbcType.VarChar, 16).Value = obj.ProNo;
                    odr = cmd.ExecuteReader();
                    DataTable dtpod = new DataTable();
                    // Loading to the end closes the reader, which frees the connection for the
                    // command that follows. The rows are only counted.
                    dtpod.Load(odr);
                    // Any matching row selects mode 1, an update; no match selects mode 0, an
                    // insert.
                    if (dtpod.Rows != null && dtpod.Rows.Count > 0)
                    {
                        res = UploadMockup(1, conn, obj, userObj, extra);
                    }
                    else
                    {
                        res = UploadMockup(0, conn, obj, userObj, extra);
                    }
                }
                catch (Exception e)
                {
                    res = e.Message;
                }
                finally
                {
                    // release
                    if (odr != null) odr.Close();
                    if (cmd != null) cmd.Dispose();
                }
            }
            return res;
        }

        /// <summary>
        /// Runs the command that SetOdbcCommand builds. An execution failure becomes the returned
        /// message, while a failure in building the command reaches the catch of the public
        /// overload.
        /// </summary>
        private string UploadMockup(int mode, OdbcConnection conn, MockupObject obj, BasicUserInfo userObj, string extra)
        {
            string res = null;
            OdbcCommand cmd = SetOdbcCommand(mode, conn, obj, userObj, extra);
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                res = ex.Message;
            }
            finally
            {
                if (cmd != null) cmd.Dispose();
            }
            return res;
        }

        private OdbcCommand SetOdbcCommand(int mode, OdbcConnection conn, MockupObject obj, BasicUserInfo userObj, string extra)
        {
            OdbcCommand cmd = null;
            // One local timestamp feeds both AddDate (yyyyMMdd) and AddTime (HHmmss); for example
            // 14:05:09 gives AddTime "140509".
            DateTime cdate = DateTime.Now;
            string extraData = extra;
            // A null extra is stored as an empty string.
            if (extra == null) extraData = "";
            
            if (mode == 0)
            {
                // ODBC binds ? markers by position, not by name, so these Add calls must stay in
                // the column order of the statement. CId and CellNo come from userObj, not from
                // obj.
                cmd = new OdbcCommand("INSERT INTO Brims.dbo.Mockup (ProNo,Exception,Notes,Receiver,AddDate,AddTime,SignPath,CId,CellNo,ExtraData,ArriveTime,DepartTime) VALUES (?,?,?,?,?,?,?,?,?,?,?,?)", conn);
                cmd.Parameters.Add("@ProNo", OdbcType.NVarChar, 16).Value = obj.ProNo;
                cmd.Parameters.Add("@Exception", OdbcType.NVarChar, 10).Value = obj.Exception;
                cmd.Parameters.Add("@Notes", OdbcType.NVarChar, 200).Value = obj.Note;
                cmd.Parameters.Add("@Receiver", OdbcType.NVarChar, 30).Value = obj.Receiver;
                cmd.Parameters.Add("@AddDate", OdbcType.NVarChar, 8).Value = cdate.ToString("yyyyMMdd");
                cmd.Parameters.Add("@AddTime", OdbcType.NVarChar, 6).Value = cdate.ToString("HHmmss");
                cmd.Parameters.Add("@SignPath", OdbcType.NVarChar, 150).Value = obj.SignPath;
                cmd.Parameters.Add("@CId", OdbcType.NVarChar, 16).Value = userObj.Cust_ID;
                cmd.Parameters.Add("@CellNo", OdbcType.NVarChar, 16).Value = userObj.Asset_Phone;
                cmd.Parameters.Add("@ExtraData", OdbcType.NVarChar, 300).Value = extraData;
                cmd.Parameters.Add("@ArriveTime", OdbcType.NVarChar, 6).Value = obj.ArriveTime;
                cmd.Parameters.Add("@DepartTime", OdbcType.NVarChar, 6).Value = obj.DepartTime;
            }
            else
            {
                // ProNo is added last to match the WHERE clause that follows the eleven SET
                // columns.
                cmd = new OdbcCommand("UPDATE Brims.dbo.Mockup SET Exception=?,Notes=?,Receiver=?,AddDate=?,AddTime=?,SignPath=?,CId=?,CellNo=?,ExtraData=?,ArriveTime=?,DepartTime=? WHERE ProNo=?", conn);
                cmd.Parameters.Add("@Exception", OdbcType.NVarChar, 10).Value = obj.Exception;
                cmd.Parameters.Add("@Notes", OdbcType.NVarChar, 200).Value = obj.Note;
                cmd.Parameters.Add("@Receiver", OdbcType.NVarChar, 30).Value = obj.Receiver;
                cmd.Parameters.Add("@AddDate", OdbcType.NVarChar, 8).Value = cdate.ToString("yyyyMMdd");
                cmd.Parameters.Add("@AddTime", OdbcType.NVarChar, 6).Value = cdate.ToString("HHmmss");
                cmd.Parameters.Add("@SignPath", OdbcType.NVarChar, 150).Value = obj.SignPath;
                cmd.Parameters.Add("@CId", OdbcType.NVarChar, 16).Value = userObj.Cust_ID;
                cmd.Parameters.Add("@CellNo", OdbcType.NVarChar, 16).Value = userObj.Asset_Phone;
                cmd.Parameters.Add("@ExtraData", OdbcType.NVarChar, 300).Value = extraData;
                cmd.Parameters.Add("@ArriveTime", OdbcType.NVarChar, 6).Value = obj.ArriveTime;
                cmd.Parameters.Add("@DepartTime", OdbcType.NVarChar, 6).Value = obj.DepartTime;
                cmd.Parameters.Add("@ProNo", OdbcType.NVarChar, 16).Value = obj.ProNo;
            }
            return cmd;
        }
    }

    /// <summary>
    /// Pairs an order number with its list of extra item values. Both are null until set.
    /// </summary>
    public class ExtraDataObj
    {
        // order number
        private string proNo;
        public string ProNo
        {
            get { return proNo; }
            set { proNo = value; }
        }

        // paras of order
        private List<ExtraItemDataObj> extraData;
        public List<ExtraItemDataObj> ExtraData
        {
            get { return extraData; }
            set { extraData = value; }
        }
    }
}
