/*
 * Returns the inspection item list and stores uploaded inspection and inspection history records
 * through ODBC. Each public method first passes cellno to Process.CheckUser, which also fills
 * userObj, and hands back CheckUser's Result unchanged when it is not null. Reading turns every
 * InspectionItem row into one JSON string per Result detail. The upload methods deserialise the
 * JSON text into InspectionInfo or InspHx and open one connection. They then insert one row per
 * list entry with a positional-parameter command from the matching GetSql overload; a failed row
 * adds a message and the next row is still tried.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.Odbc;
using System.Web.Script.Serialization;

using WcfSolvalioLibrary.order;

namespace WcfSolvalioLibrary.inspection
{
    public class InspectionPro
    {
        /// <summary>
        /// Read from Constant.db_con when the instance is created; used for the DataProMs read and
        /// the OdbcConnection writes alike.
        /// </summary>
        private string DB_CONSTR = Constant.db_con;

        /// <summary>
        /// Overwritten through CheckUser's out parameter on each public call.
        /// </summary>
        private BasicUserInfo userObj = null;

        public Result GetInspectionItem(string cellno)
        {
            Result rltObj;
            Process mPro = new Process();
            rltObj = mPro.CheckUser(cellno, out userObj);
            if (rltObj != null)
                return rltObj;

            rltObj = new Result();

            string strSql = "SELECT * FROM Brims.dbo.InspectionItem";
            DataProMs db = new DataProMs();
            DataTable dt;
            string err = db.GetData(DB_CONSTR, strSql, out dt);
            // The text in err is not passed back; callers only get the generic message.
            if (err != null)
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("The DB operation error.");
                return rltObj;
            }
            // An empty table counts as an error, not as OK with no details.
            if (dt == null || dt.Rows.Count == 0)
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("No Inspection Item Data.");
                return rltObj;
            }

            rltObj.Title = "OK";
            foreach (DataRow dr in dt.Rows)
            {
                InspectionItem mObj = GetInspectionItem(dr);
                string str = GetDataString(mObj);
                rltObj.Detail.Add(str);
            }
            return rltObj;
        }

        /// <summary>
        /// Reads columns by name through ToString, so a DBNull InspItem_ID becomes "" and
        /// long.Parse throws; the calling loop does not catch it. IncludeTrailer must read back as
        /// text bool.Parse accepts, such as "True", and ItemName loses trailing spaces.
        /// </summary>
        private InspectionItem GetInspectionItem(DataRow dr)
        {
            InspectionItem mObj = new InspectionItem 
            { 
                InspItem_ID = long.Parse(dr["InspItem_ID"].ToString()),
                ItemName = dr["ItemName"].ToString().TrimEnd(),
                IncludeTrailer = bool.Parse(dr["IncludeTrailer"].ToString())
            };
            return mObj;
        }

        /// <summary>
        /// Serialises the item's public properties into one JSON object string.
        /// </summary>
        private string GetDataString(InspectionItem obj)
        {
            JavaScriptSerializer ser = new JavaScriptSerializer();
            string result = ser.Serialize(obj);
            return result;
        }

        public Result UploadInspectionData(string cellno, string data)
        {
            Result rltObj;
            // Empty data is turned away before the user check is made.
            if (String.IsNullOrEmpty(data))
            {
                rltObj = new Result();
                rltObj.Title = "Error";
                rltObj.Detail.Add("Input Inspection Data is null or empty.");
                return rltObj;
            }

            Process mPro = new Process();
            rltObj = mPro.CheckUser(cellno, out userObj);
            if (rltObj != null)
                return rltObj;

            rltObj = new Result();
            string errMsg = null;
            string sMsg = "OK";
            try
            {
                // Per-row failures come back in err_list and go out through the list overload of
                // GetResult; only an exception escaping UploadData sets errMsg.
                List<string> err_list = UploadData(data);
                if (err_list.Count > 0)
                    return mPro.GetResult(err_list);
            }
            catch (Exception ex)
            {
                errMsg = "Upload Inspection Data Error: " + ex.Message;
            }
            // errMsg stays null when every row was stored and holds the exception text otherwise.
            rltObj = mPro.GetResult(errMsg, sMsg);
            return rltObj;
        }

        /// <summary>
        /// Returns an empty list when every entry was inserted, otherwise one message per problem.
        /// </summary>
        private List<string> UploadData(string data)
        {
            List<string> errMsg = new List<string>();
            InspectionInfo mObj = GetUploadInspectionData(data);
            // Malformed JSON is swallowed in GetUploadInspectionData and arrives here as null.
            if (mObj == null)
            {
                errMsg.Add("Input Data Fromat Error.");
                return errMsg;
            }

            try
            {
                using (OdbcConnection condb = new OdbcConnection(DB_CONSTR))
                {
                    try
                    {
                        condb.Open();
                    }
                    catch (Exception ex)
                    {
                        errMsg.Add("DB Connection Error: " + ex.Message);
                        return errMsg;
                    }

                    // No transaction wraps the loop, so rows already inserted stay stored when a
                    // later one fails. A null InspDataList throws at this foreach, outside the
                    // per-row try, and is reported by the outer catch.
                    foreach (InspectionData idata in mObj.InspDataList)
                    {
                        OdbcCommand snCmd = null;
                        try
                        {
                            List<string> values = new List<string>();
                            // A null InspPara throws inside GetSql and is reported as a DB
                            // operation error for that row.
                            string mSql = GetSql(mObj.InspPara, idata, values);
                            snCmd = new OdbcCommand(mSql, condb);
                            // ODBC binds the ? markers by position and ignores the @p names, so
                            // values must stay in the order GetSql built them.
                            for (int k = 0; k < values.Count; k++)
                                snCmd.Parameters.AddWithValue("@p" + k, values[k]);
                            snCmd.ExecuteNonQuery();

                        }
                        catch (Exception ex)
                        {
                            errMsg.Add("DB Operation Error: " + ex.Message);
                        }
                        finally
                        {
                            if (snCmd != null)
                                snCmd.Dispose();
                        }
                    }
                }
            }
            catch
            {
                errMsg.Add("Upload Device Data Fomat Error.");
            }
            return errMsg;
        }

        /// <summary>
        /// Returns null instead of throwing when the text is not valid JSON for InspectionInfo.
        /// </summary>
        private InspectionInfo GetUploadInspectionData(string data)
        {
            InspectionInfo mObj = null;
            try
            {
                JavaScriptSerializer ser = new JavaScriptSerializer();
                mObj = ser.Deserialize<InspectionInfo>(data);
            }
            catch (Exception)
            {
            }
            return mObj;
        }

        /// <summary>
        /// Null becomes an empty string, so a missing value is stored as "" rather than as a
        /// database NULL.
        /// </summary>
        private static string ToText(object value)
        {
            return value == null ? "" : value.ToString();
        }

        /// <summary>
        /// Builds an INSERT with twelve fixed columns and up to six optional trailer columns, each
        /// included only when its value is non-empty, and adds to values in the same order as the ?
        /// markers. Example: with only Trailer1_Plate and Defect_Trailer1 set, the statement has
        /// fourteen columns, fourteen markers and fourteen values.
        /// </summary>
        private string GetSql(InspectionPara para, InspectionData obj, List<string> values)
        {
            string result = "INSERT INTO Brims.dbo.InspectionData (InspItem_ID,Asset_ID,Record_UtcTime,Record_DateTime,Location,Loc_Lat,Loc_Long,Truck_Maker,Truck_Plate,Odometer_Read,Defect_Truck,Repair_Truck";
            if (!String.IsNullOrEmpty(para.Trailer1_Plate))
                result += ",Trailer1_Plate";
            if (!String.IsNullOrEmpty(para.Trailer2_Plate))
                result += ",Trailer2_Plate";
            if (!String.IsNullOrEmpty(obj.Defect_Trailer1))
                result += ",Defect_Trailer1";
            if (!String.IsNullOrEmpty(obj.Repair_Trailer1))
                result += ",Repair_Trailer1";
            if (!String.IsNullOrEmpty(obj.Defect_Trailer2))
                result += ",Defect_Trailer2";
            if (!String.IsNullOrEmpty(obj.Repair_Trailer2))
                result += ",Repair_Trailer2";
            result += ") VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?";
            values.Add(ToText(obj.InspItem_ID));
            values.Add(ToText(para.Asset_ID));
            values.Add(ToText(para.Record_UtcTime));
            values.Add(ToText(para.Record_DateTime));
            values.Add(ToText(para.Location));
            values.Add(ToText(para.Loc_Lat));
            values.Add(ToText(para.Loc_Long));
            values.Add(ToText(para.Truck_Maker));
            values.Add(ToText(para.Truck_Plate));
            values.Add(ToText(para.Odometer_Read));
            values.Add(ToText(obj.Defect_Truck));
            values.Add(ToText(obj.Repair_Truck));
            // These six tests must match the column tests above one for one and in the same order,
            // or values would land in the wrong columns.
            if (!String.IsNullOrEmpty(para.Trailer1_Plate))
            {
                result += ", ?";
                values.Add(para.Trailer1_Plate);
            }
            if (!String.IsNullOrEmpty(para.Trailer2_Plate))
            {
                result += ", ?";
                values.Add(para.Trailer2_Plate);
            }
            if (!String.IsNullOrEmpty(obj.Defect_Trailer1))
            {
                result += ", ?";
                values.Add(obj.Defect_Trailer1);
            }
            if (!String.IsNullOrEmpty(obj.Repair_Trailer1))
            {
                result += ", ?";
                values.Add(obj.Repair_Trailer1);
            }
            if (!String.IsNullOrEmpty(obj.Defect_Trailer2))
            {
                result += ", ?";
                values.Add(obj.Defect_Trailer2);
            }
            if (!String.IsNullOrEmpty(obj.Repair_Trailer2))
            {
                result += ", ?";
                values.Add(obj.Repair_Trailer2);
            }
            result += ")";
            return result;
        }


        /// <summary>
        /// Same flow as UploadInspectionData, for inspection history.
        /// </summary>
        public Result UploadInspHx(string cellno, string data)
        {
            Result rltObj;
            if (String.IsNullOrEmpty(data))
            {
                rltObj = new Result();
                rltObj.Title = "Error";
                rltObj.Detail.Add("Input Inspection History Data is null or empty.");
                return rltObj;
            }

            Process mPro = new Process();
            rltObj = mPro.CheckUser(cellno, out userObj);
            if (rltObj != null)
                return rltObj;

            rltObj = new Result();
            string errMsg = null;
            string sMsg = "OK";
            try
            {
                List<string> err_list = UploadHxData(data);
                if (err_list.Count > 0)
                    return mPro.GetResult(err_list);
            }
            catch (Exception ex)
            {
                errMsg = "Upload Inspection Data Error: " + ex.Message;
            }
            rltObj = mPro.GetResult(errMsg, sMsg);
            return rltObj;
        }

        /// <summary>
        /// Same steps as UploadData: one shared InspHxHead and one InspectionHx row per entry in
        /// InspHxDataList, built by the InspHx overload of GetSql.
        /// </summary>
        private List<string> UploadHxData(string data)
        {
            List<string> errMsg = new List<string>();
            InspHx mObj = GetUploadInspHxData(data);
            if (mObj == null)
            {
                errMsg.Add("Input Data Fromat Error.");
                return errMsg;
            }

            try
            {
                using (OdbcConnection condb = new OdbcConnection(DB_CONSTR))
                {
                    try
                    {
                        condb.Open();
                    }
                    catch (Exception ex)
                    {
                        errMsg.Add("DB Connection Error: " + ex.Message);
                        return errMsg;
                    }

                    foreach (InspHxData idata in mObj.InspHxDataList)
                    {
                        OdbcCommand snCmd = null;
                        try
                        {
                            List<string> values = new List<string>();
                            string mSql = GetSql(mObj.InspHxHead, idata, values);
                            snCmd = new OdbcCommand(mSql, condb);
                            for (int k = 0; k < values.Count; k++)
                                snCmd.Parameters.AddWithValue("@p" + k, values[k]);
                            snCmd.ExecuteNonQuery();

                        }
                        catch (Exception ex)
                        {
                            errMsg.Add("DB Operation Error: " + ex.Message);
                        }
                        finally
                        {
                            if (snCmd != null)
                                snCmd.Dispose();
                        }
                    }
                }
            }
            catch
            {
                errMsg.Add("Upload Device Data Fomat Error.");
            }
            return errMsg;
        }

        /// <summary>
        /// Returns null for text that does not deserialise into InspHx.
        /// </summary>
        private InspHx GetUploadInspHxData(string data)
        {
            InspHx mObj = null;
            try
            {
                JavaScriptSerializer ser = new JavaScriptSerializer();
                mObj = ser.Deserialize<InspHx>(data);
            }
            catch (Exception)
            {
            }
            return mObj;
        }

        /// <summary>
        /// Binds ten values to ten positional markers. The head's InspHx_UtcTime is stored twice:
        /// once as sent, and once as InspHx_LocTime after Utilities.getLong and
        /// DateTimeConvert.ConvertJavaMiliSecondToLocalDateTime, formatted yyyy-MM-dd HH:mm:ss. A
        /// non-numeric InspHx_UtcTime reaches that converter as 0 rather than failing the row.
        /// </summary>
        private string GetSql(InspHxHead inspHxHead, InspHxData inspHxData, List<string> values)
        {
            DateTime dt = DateTimeConvert.ConvertJavaMiliSecondToLocalDateTime(Utilities.getLong(inspHxHead.InspHx_UtcTime));
            string inTime = dt.ToString("yyyy-MM-dd HH:mm:ss");
            string result = "INSERT INTO Brims.dbo.InspectionHx (InspItem_ID,Asset_ID,InspHx_Type,InspHx_UtcTime,InspHx_LocTime,Loc_Lat,Loc_Long,Trailer_No,Insp_Status,Insp_Note) VALUES (";
            result += "?, ?, ?, ?, ?, ?, ?, ?, ?, ?";
            values.Add(ToText(inspHxData.InspItem_ID));
            values.Add(ToText(inspHxHead.Asset_ID));
            values.Add(ToText(inspHxHead.InspHx_Type));
            values.Add(ToText(inspHxHead.InspHx_UtcTime));
            values.Add(inTime);
            values.Add(ToText(inspHxHead.Loc_Lat));
            values.Add(ToText(inspHxHead.Loc_Long));
            values.Add(ToText(inspHxHead.Trailer_No));
            values.Add(ToText(inspHxData.Insp_Status));
            values.Add(ToText(inspHxData.Insp_Note));
            result += ")";
            return result;
        }
    }

    /// <summary>
    /// JSON shape read by UploadInspectionData: one InspPara applied to every entry of
    /// InspDataList.
    /// </summary>
    public class InspectionInfo
    {
        private InspectionPara inspPara;
        private List<InspectionData> inspDataList;

        public InspectionPara InspPara { get => inspPara; set => inspPara = value; }
        public List<InspectionData> InspDataList { get => inspDataList; set => inspDataList = value; }
    }

    /// <summary>
    /// One history entry; InspItem_ID is kept as a string and bound as text.
    /// </summary>
    public class InspHxData
    {
        private string inspItemId;
        private string inspStatus;
        private string inspNote;

        public string InspItem_ID { get => inspItemId; set => inspItemId = value; }
        public string Insp_Status { get => inspStatus; set => inspStatus = value; }
        public string Insp_Note { get => inspNote; set => inspNote = value; }
    }
}
