/*
 * Stores a document image sent by a device and records it as a row in the DocCapture table. There
 * are two public entry points: one takes base64 text and one takes a stream. Both send validation
 * and the user lookup through the private DocCapture helper, which then runs an upload delegate.
 * The delegate saves the image under a year, month and day folder tree, and only a successful save
 * leads to an insert of a row holding the saved file path. The userObj field is set by the user
 * check and read by the save, SQL and email steps, so those steps depend on that check having run
 * earlier in the same call.
 */
using System;
using System.Text;
using System.Data.Odbc;
using System.Drawing;
using System.IO;


namespace WcfSolvalioLibrary.doccapture
{
    public class DocCapturePro
    {
        /// <summary>
        /// Filled by Process.CheckUser inside DocCapture. The file name, the inserted Asset_ID and
        /// the error email all read it, so it holds the user of the most recent call on this
        /// instance.
        /// </summary>
        private BasicUserInfo userObj;

        /// <summary>
        /// The base64 upload is wrapped in a lambda so that the shared input check and user check
        /// run before any decoding or file writing.
        /// </summary>
        public Result UploadData(string cellno, string type, string unit, string note, string data)
        {
            return DocCapture(cellno, type, unit, note, () => this.UploadDataToDB(type, unit, note, data));
        }

        /// <summary>
        /// Returns "OK" only when both the file save and the insert succeed; otherwise it returns
        /// the save's error text or "Error: " plus the database message. A failed save skips the
        /// database step, so no row is written for a file that was not saved.
        /// </summary>
        private string UploadDataToDB(string type, string unit, string note, string data)
        {
            string sError = "OK";
            string strFn;

            sError = this.SaveImage(data, out strFn);
            if (sError == "OK")
            {
                OdbcConnection conn = null;
                OdbcCommand cmd = null;
                try
                {
                    conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con);
                    conn.Open();

                    // The insert uses the path produced by SaveImage, so the row stores where the
                    // image was written rather than the image bytes.
                    string sql = GetInsertImgAsFileSql(type, unit, note, strFn);
                    cmd = new OdbcCommand(sql, conn);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                catch (Exception ex)
                {
                    WcfSolvalioLibrary.order.Constant.msg = ex.Message;
                    sError = "Error: " + ex.Message;
                    // A database failure also sets the shared Constant.msg and sends an email
                    // tagged with the user's asset id before the error text is returned.
                    EmailNotice.Send(userObj.Asset_ID, "Fatal Error(DocCapturePro): " + ex.Message);
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                    if (cmd != null)
                        cmd.Dispose();
                }
            }
            return sError;
        }

        /// <summary>
        /// The id is the current UTC file time in 100-nanosecond ticks. Two uploads for one asset
        /// on the same day therefore get different names unless they fall on the same tick.
        /// </summary>
        private string SaveImage(string data, out string fileName)
        {
            string sError = "OK";
            string id = DateTime.Now.ToFileTimeUtc().ToString();
            int iYear = DateTime.Now.Year;
            int iMonth = DateTime.Now.Month;
            int iDay = DateTime.Now.Day;

            // Each folder level is created in turn, so the day folder exists before the file is
            // written. Month and day are not zero-padded: month 3, day 7 give folders "3" and "7".
            string sPathName = string.Concat(this.GetDocumentCapturePath(), @"\", iYear);
            this.CheckPath(sPathName);
            sPathName = string.Concat(sPathName, @"\", iMonth);
            this.CheckPath(sPathName);
            sPathName = string.Concat(sPathName, @"\", iDay);
            this.CheckPath(sPathName);

            fileName = sPathName + @"\" + userObj.Asset_ID + "_" + id + ".jpg";

            try
            {
                // The bytes are decoded from base64 and re-encoded through Bitmap as JPEG, so any
                // format Image.FromStream can read is stored as JPEG. Bad base64 or an unreadable
                // image gives "Error: " with no detail.
                byte[] bytes = Convert.FromBase64String(data);
                using (MemoryStream ms = new MemoryStream(bytes))
                using (Bitmap b = (Bitmap)Image.FromStream(ms))
                    b.Save(fileName, System.Drawing.Imaging.ImageFormat.Jpeg);
            }
            catch
            {
                sError = "Error: ";
            }
            return sError;
        }

        /// <summary>
        /// Builds the root drive plus three fixed subfolders, creating each one as it goes. Returns
        /// that folder path, or "Error: " if anything throws. Because path1 to path3 start as null,
        /// every if block runs on each call.
        /// </summary>
        public string GetDocumentCapturePath()
        {
            string sError = "OK";
            string path = @"E:";
            string path1 = null;
            string path2 = null;
            string path3 = null;

            try
            {
                // Uses the C: root when the E: root does not exist.
                if (!Directory.Exists(path))
                    path = @"C:";
                if (path1 == null)
                {
                    path1 = path + @"\brimswebservice";
                    this.CheckPath(path1);
                }
                if (path2 == null)
                {
                    path2 = path1 + @"\server";
                    this.CheckPath(path2);
                }
                if (path3 == null)
                {
                    path3 = path2 + @"\dc";
                    this.CheckPath(path3);
                }
                sError = path3;
            }
            catch
            {
                sError = "Error: ";
            }
            return sError;
        }

        /// <summary>
        /// Creates the folder only when it is missing and ignores any failure. A folder that cannot
        /// be created shows up later, when the file write fails.
        /// </summary>
        private void CheckPath(string mPath)
        {
            if (!Directory.Exists(mPath))
            {
                try { Directory.CreateDirectory(mPath); }
                catch { }
            }
        }

        private string GetInsertImgAsFileSql(string type, string unit, string note, string strFn)
        {
            // Unit and note are cut to their first 99 characters before quotes are doubled. A
            // 120-character note keeps 99 characters, and it's becomes it''s inside the SQL
            // literal. Type and unit are known to be non-empty because DocCapture checks them
            // first.
            string qNote = note ?? ""; // the note is optional
            string qUnit = unit;
            if (qNote.Length > 99) qNote = qNote.Substring(0, 99);
            if (qUnit.Length > 99) qUnit = qUnit.Substring(0, 99);

            qNote = qNote.Replace("'", "''");
            qUnit = qUnit.Replace("'", "''");
            string qType = type.Replace("'", "''");

            StringBuilder sbSql = new StringBuilder(13);
            sbSql.Append("insert into brims.dbo.DocCapture (Asset_ID, DC_Date, DC_Type, DC_Url, DC_Note, DC_Unit) values ('");
            sbSql.Append(userObj.Asset_ID);
            sbSql.Append("', '");
            // DC_Date is the current UTC time in a fixed yyyy-MM-dd HH:mm:ss form.
            sbSql.Append(DateTime.Now.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss"));
            sbSql.Append("', '");
            sbSql.Append(qType);
            sbSql.Append("', '");
            sbSql.Append(strFn);
            sbSql.Append("', '");
            sbSql.Append(qNote);
            sbSql.Append("', '");
            sbSql.Append(qUnit);
            sbSql.Append("')");
            return sbSql.ToString();
        }


        /// <summary>
        /// Stream variant. The stream is read later inside the delegate, and only after the input
        /// check and user check pass.
        /// </summary>
        public Result DocCapture(string cellno, string type, string unit, string note, Stream image)
        {
            return DocCapture(cellno, type, unit, note, () => this.UploadDataToDB(type, unit, note, image));
        }

        /// <summary>
        /// Rejects an empty type, unit or cell number before the user lookup, and returns any
        /// non-null CheckUser result as it stands. An exception thrown by the upload becomes
        /// "Upload Device Data Error: " text. The title is "OK" only when the upload returned
        /// exactly "OK", and Detail always gets one entry.
        /// </summary>
        private Result DocCapture(string cellno, string type, string unit, string note, Func<string> upload)
        {
            Result rst;
            if (string.IsNullOrEmpty(type) || string.IsNullOrEmpty(unit) || string.IsNullOrEmpty(cellno))
            {
                rst = new Result();
                rst.Title = "Error";
                rst.Detail.Add("Input Data contain null or empty.");
                return rst;
            }

            Process pro = new Process();
            rst = pro.CheckUser(cellno, out userObj);
            if (rst != null)
            {
                return rst;
            }

            string err = null;
            try
            {
                err = upload();
            }
            catch (Exception ex)
            {
                err = "Upload Device Data Error: " + ex.Message;
            }
            rst = new Result();
            if (err == "OK")
            {
                rst.Title = "OK";
                rst.Detail.Add(err);
            }
            else
            {
                rst.Title = "Error";
                rst.Detail.Add(err);
            }
            return rst;
        }

        /// <summary>
        /// Follows the same save-then-insert order as the base64 overload; only the save step
        /// differs.
        /// </summary>
        private string UploadDataToDB(string type, string unit, string note, Stream data)
        {
            string sError = "OK";
            string strFn;

            sError = this.SaveImage(data, out strFn);
            if (sError == "OK")
            {
                OdbcConnection conn = null;
                OdbcCommand cmd = null;
                try
                {
                    conn = new OdbcConnection(WcfSolvalioLibrary.order.Constant.db_con);
                    conn.Open();

                    string sql = GetInsertImgAsFileSql(type, unit, note, strFn);
                    cmd = new OdbcCommand(sql, conn);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
                catch (Exception ex)
                {
                    WcfSolvalioLibrary.order.Constant.msg = ex.Message;
                    sError = "Error: " + ex.Message;
                    EmailNotice.Send(userObj.Asset_ID, "Fatal Error(DocCapturePro): " + ex.Message);
                }
                finally
                {
                    if (conn != null)
                        conn.Close();
                    if (cmd != null)
                        cmd.Dispose();
                }
            }
            return sError;
        }

        /// <summary>
        /// Copies the stream to the file without decoding it, so the bytes are stored as sent under
        /// a .jpg name whatever their format.
        /// </summary>
        private string SaveImage(Stream data, out string fileName)
        {
            string sError = "OK";
            string id = DateTime.Now.ToFileTimeUtc().ToString();
            int iYear = DateTime.Now.Year;
            int iMonth = DateTime.Now.Month;
            int iDay = DateTime.Now.Day;

            string sPathName = string.Concat(this.GetDocumentCapturePath(), @"\", iYear);
            this.CheckPath(sPathName);
            sPathName = string.Concat(sPathName, @"\", iMonth);
            this.CheckPath(sPathName);
            sPathName = string.Concat(sPathName, @"\", iDay);
            this.CheckPath(sPathName);

            fileName = sPathName + @"\" + userObj.Asset_ID + "_" + id + ".jpg";

            try
            {
                byte[] bytes = new byte[1024];
                int count = 0;
                using (FileStream files = File.Create(fileName))
                {
                    // Read returns 0 at the end of the stream, which ends the loop. Writing only
                    // count bytes means a short final read writes just the bytes received.
                    while ((count = data.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        files.Write(bytes, 0, count);
                    }
                }
            }
            catch
            {
                sError = "Error: ";
            }
            return sError;
        }
    }
}
