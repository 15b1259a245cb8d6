/*
 * Exposes the service's WCF operations. Most operations create a fresh helper object from a
 * sub-namespace and hand its Result straight back to the caller. The few that do their own work
 * first reject null or empty input. They then authenticate the caller's cell number through
 * CheckUser, which returns null when the user exists and a ready-made error Result otherwise.
 * Upload operations then parse the payload with DataPro, store it through DataProMs, and fold any
 * error text into a Result through GetResult, whose Title is "OK" or "Error" and whose Detail list
 * carries the messages. The class has no fields, so nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace WcfSolvalioLibrary
{
    /// <summary>
    /// The attribute is on a class rather than an interface, so WCF reads the contract straight
    /// from the public methods marked OperationContract. Methods without that mark, such as
    /// CheckUser and GetResult, are not exposed to clients.
    /// </summary>
    [ServiceContract]
    public class Process
    {
        /// <summary>
        /// Runs a combined user and pro-number lookup in one database call, then reports the first
        /// failing case in a fixed order: lookup errors from retList, then a missing user, then cnt
        /// above zero, which is reported as an already submitted pro number. It returns null only
        /// when all three checks pass. Example: retList empty, userObj set, cnt 1 gives Title
        /// "Error" with the single detail "Pro# is submitted.".
        /// </summary>
        public Result CheckUserAndProExist(string cellno, string prono, out BasicUserInfo userObj)
        {
            int cnt = 0;
            DataProMs db = new DataProMs();
            userObj = null;
            // A non-empty retList is treated as query errors whose messages are copied into the
            // response in list order.
            List<string> retList = db.CheckUserAndProExist(cellno, prono, out userObj, out cnt);
            Result rss;
            if (retList.Count > 0)
            {
                rss = new Result();
                rss.Title = "Error";
                foreach(string mErr in retList)
                rss.Detail.Add(mErr);
                return rss;
            }
            if (userObj == null)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add("Permission Denied.");
                return rss;
            }
            if (cnt > 0)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add("Pro# is submitted.");
                return rss;
            }
            return null;
        }

        /// <summary>
        /// Looks up the user by cell number. On success it returns null with userObj filled.
        /// Otherwise it returns an error Result: the lookup's own message comes first, and
        /// "Permission Denied." is used when no user came back. Callers test for null to continue
        /// and then read userObj.
        /// </summary>
        public Result CheckUser(string cellno, out BasicUserInfo userObj)
        {
            string mErr = null;
            DataProMs db = new DataProMs();
            userObj = null;
            mErr = db.GetUserInfo(cellno, out userObj);
            Result rss;
            if (mErr != null)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add(mErr);
                return rss;
            }
            if (userObj == null)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add("Permission Denied.");
                return rss;
            }
            return null;
        }

        /// <summary>
        /// Pass-through operation: the Pin goes unchanged to DeviceInfoPro, which builds the whole
        /// Result; nothing is checked at this level.
        /// </summary>
        [OperationContract]
        public Result GetDeviceInfo(string Pin)
        {
            WcfSolvalioLibrary.order.DeviceInfoPro dPro = new WcfSolvalioLibrary.order.DeviceInfoPro();
            Result rss = dPro.GetDeviceInfo(Pin);

            return rss;
        }

        /// <summary>
        /// Pass-through with no checks here; the name on this side differs from the helper's
        /// GetOrdExtraSvcItem.
        /// </summary>
        [OperationContract]
        public Result GetOrdExtrSvcItem(string Pin)
        {
            WcfSolvalioLibrary.order.OrdExtrSvcItemProcess dPro = new WcfSolvalioLibrary.order.OrdExtrSvcItemProcess();
            Result rss = dPro.GetOrdExtraSvcItem(Pin);

            return rss;
        }

        /// <summary>
        /// Pass-through with no checks here, like GetDeviceInfo.
        /// </summary>
        [OperationContract]
        public Result GetDailyLogType(string Pin)
        {
            WcfSolvalioLibrary.order.DailyLogTypeProcess dPro = new WcfSolvalioLibrary.order.DailyLogTypeProcess();
            Result rss = dPro.GetDailyLogType(Pin);

            return rss;
        }

        /// <summary>
        /// Validates data and authenticates cellno, then parses data into daily-log records and
        /// inserts them one at a time. The whole batch gets a single OK or Error result.
        /// </summary>
        [OperationContract]
        public Result UploadDailyLog(string cellno, string data)
        {
            // This first Result is only returned for empty data. On the other path it is replaced
            // by CheckUser's outcome and then by GetResult's.
            Result rss = new Result();

            if (string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                BasicUserInfo userObj;
                // Null means the user was found; any non-null Result is the error to send back
                // unchanged.
                rss = CheckUser(cellno, out userObj);
                if (rss != null)
                {
                    return rss;
                }

                // outData is the only detail text sent back on success.
                string mErr = null, outData = "OK";

                try
                {
                    DataPro dPro = new DataPro();
                    List<DailyLogObject> logList = dPro.GetDailyLogData(data);
                    DataProMs dproms = new DataProMs();
                    // Records are inserted in list order. Example with three records where only
                    // the second returns a message: mErr ends up holding that message, the caller
                    // gets Error, and the first and third inserts still ran. If two records fail,
                    // the later message is the one kept.
                    foreach (DailyLogObject log in logList)
                    {
                        mErr =  dproms.InsertDailyLogPro(log) ?? mErr; // a failed record's error stays
                    }
                }
                catch (Exception ex)
                {
                    // An exception in parsing or in any insert stops the loop and replaces
                    // whatever message had been collected with this prefixed one.
                    mErr = "Upload Daily Log Error: " + ex.Message;
                }

                // With no recorded message this yields Title OK and the single detail "OK".
                rss = GetResult(mErr, outData);
            }
            return rss;
        }

        /// <summary>
        /// Uses the same validate, authenticate, parse and store sequence as UploadDailyLog, but
        /// for a single order saved in one call.
        /// </summary>
        [OperationContract]
        public Result UploadOrdData(string cellno, string data)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                BasicUserInfo userObj;
                rss = CheckUser(cellno, out userObj);
                if (rss != null)
                {
                    return rss;
                }

                string mErr = null, outData = "OK";

                try
                {
                    DataPro dPro = new DataPro();
                    // data is parsed into exactly one order object here, unlike the list produced
                    // for daily logs.
                    OrdDataObject ordObj = dPro.GetOrdDataObj(data);

                    DataProMs dproms = new DataProMs();
                    mErr = dproms.SaveOrderPickupScanPro(ordObj);
                }
                catch (Exception ex)
                {
                    // Parse or save exceptions become the returned error text instead of escaping
                    // to the WCF fault path.
                    mErr = "OrderPickupScan Error: " + ex.Message;
                }

                rss = GetResult(mErr, outData);
            }
            return rss;
        }

        [OperationContract]
        public Result GetBarcode(string code, string type, string data)
        {
            Result rss = new Result();

            // All three inputs must be non-empty. code doubles as the cell number for the user
            // check before the barcode is built from type and data.
            if (string.IsNullOrEmpty(code) || string.IsNullOrEmpty(type) || string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                BasicUserInfo userObj;
                rss = CheckUser(code, out userObj);
                if (rss != null)
                {
                    return rss;
                }

                ScanCode scanCode = new ScanCode();
                rss = scanCode.GetBarCode(type, data);
            }

            return rss;
        }

        /// <summary>
        /// REST-style POST endpoint taking the raw request body. WrappedResponse wraps the returned
        /// Result in an outer response element.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "GetCode", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Result GetCode(System.IO.Stream stream)
        {
            ScanCode code = new ScanCode();
            Result rss = code.GetBarCodeQ(stream);
            return rss;
        }

        /// <summary>
        /// Turns a single error string into a Result. Null or empty means success, with outData as
        /// the only detail; anything else becomes Title Error with that text. Example:
        /// GetResult(null, "OK") gives Title OK and Detail [OK], while GetResult("DB down", "OK")
        /// gives Title Error and Detail [DB down].
        /// </summary>
        public Result GetResult(string mErr, string outData)
        {
            Result rss = new Result();
            if (string.IsNullOrEmpty(mErr))
            {
                rss.Title = "OK";
                rss.Detail.Add(outData);
            }
            else
            {
                rss.Title = "Error";
                rss.Detail.Add(mErr);
            }
            return rss;
        }

        /// <summary>
        /// List overload for helpers that collect many error messages. An empty list means success
        /// with detail "OK"; otherwise each message becomes one Detail entry in the same order. The
        /// list must not be null, because Count is read directly.
        /// </summary>
        public Result GetResult(List<string> list)
        {
            Result rss = new Result();
            if (list.Count == 0)
            {
                rss.Title = "OK";
                rss.Detail.Add("OK");
            }
            else
            {
                rss.Title = "Error";
                foreach(string str in list)
                    rss.Detail.Add(str);
            }
            return rss;
        }

        /// <summary>
        /// Only checks that data is present; no cell-number check happens before ScanCode receives
        /// it.
        /// </summary>
        [OperationContract]
        public Result UploadImage(string data)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                ScanCode scanCode = new ScanCode();
                rss = scanCode.UploadImage(data);
            }

            return rss;
        }

        /// <summary>
        /// Raw-body POST counterpart of UploadImage; the stream is passed to ScanCode without any
        /// checks here.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "SendFile", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Result SendFile(System.IO.Stream stream)
        {
            ScanCode scanCode = new ScanCode();
            Result rss = scanCode.SendFile(stream);

            return rss;
        }

        /// <summary>
        /// Updates the PIN on the caller's SOLVALIO app rows. All three arguments arrive encrypted:
        /// app decrypts to the cell number, para to a checksum and data to the PIN. The request
        /// proceeds only when Utilities.CheckSum accepts the decrypted cell number against the
        /// integer parsed from the decrypted para.
        /// </summary>
        [OperationContract]
        public Result SolvalioApps(string app, string para, string data)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(app) || string.IsNullOrEmpty(para) || string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                Encryption.Keys.Key key = new Encryption.Keys.Key();
                string cellno = key.Decryption(256, app);
                string sum = key.Decryption(128, para);
                string pin = key.Decryption(256, data);
                // A failed checksum is reported as a format error without any database access.
                if (Utilities.CheckSum(cellno, Utilities.getInteger(sum)))
                {
                    //Check Solvalio User
                    string mErr = null;
                    DataProMs dpros = new DataProMs();
                    // This overload returns the matching rows as a DataTable rather than a
                    // BasicUserInfo, so every asset tied to one cell number can be visited.
                    mErr =  dpros.GetUserInfo(cellno, out DataTable dtu);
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
                    // Each row is handled on its own. An exception on one row adds an extra Detail
                    // entry and the loop moves on, so several errors can pile up in one response.
                    foreach (DataRow dr in dtu.Rows)
                    {
                        try
                        {
                            String Asset_ID = dr["Asset_ID"].ToString();
                            // TrimEnd lets a padded stored value such as "SOLVALIO   " still match
                            // the exact comparison below.
                            String Asset_AppName = dr["Asset_AppName"].ToString().TrimEnd();
                            if (Asset_AppName == "SOLVALIO")
                            {
                                // The return value is not inspected, so only an exception marks a
                                // row as failed.
                                dpros.UpdateSolvalioAppsPin(Asset_ID, pin);
                            }
                        }
                        catch (Exception ex)
                        {
                            rss.Title = "Error";
                            rss.Detail.Add("Solvalio Apps Error: " + ex.Message);
                        }
                    }
                    // The closing OK detail is added only while the Title still equals OK, that
                    // is, when no row handler has switched it to Error.
                    if (rss.Title == "OK")
                        rss.Detail.Add("OK");
                }
                else
                {
                    rss.Title = "Error";
                    rss.Detail.Add("Input Data is wrong format.");
                }
            }

            return rss;
        }

        /// <summary>
        /// Mirror of SolvalioApps with the row filter inverted: the PIN goes to every asset row
        /// whose trimmed app name is not SOLVALIO, and per-row errors carry a different prefix.
        /// </summary>
        [OperationContract]
        public Result AndroidApps(string app, string para, string data)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(app) || string.IsNullOrEmpty(para) || string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                Encryption.Keys.Key key = new Encryption.Keys.Key();
                string cellno = key.Decryption(256, app);
                string sum = key.Decryption(128, para);
                string pin = key.Decryption(256, data);
                if (Utilities.CheckSum(cellno, Utilities.getInteger(sum)))
                {
                    //Check Solvalio User
                    string mErr = null;
                    DataProMs dpros = new DataProMs();
                    mErr =  dpros.GetUserInfo(cellno, out DataTable dtu);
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
                    foreach (DataRow dr in dtu.Rows)
                    {
                        try
                        {
                            String Asset_ID = dr["Asset_ID"].ToString();
                            String Asset_AppName = dr["Asset_AppName"].ToString().TrimEnd();
                            if (Asset_AppName != "SOLVALIO")
                            {
                                dpros.UpdateSolvalioAppsPin(Asset_ID, pin);
                            }
                        }
                        catch (Exception ex)
                        {
                            rss.Title = "Error";
                            rss.Detail.Add("None Solvalio Apps Error: " + ex.Message);
                        }
                    }
                    if (rss.Title == "OK")
                        rss.Detail.Add("OK");
                }
                else
                {
                    rss.Title = "Error";
                    rss.Detail.Add("Input Data is wrong format.");
                }
            }
            return rss;
        }

        /// <summary>
        /// GET endpoint that returns the barcode for code as a TIFF image stream rather than a
        /// Result. Its name differs only in letter case from GetBarcode above, which takes three
        /// arguments and returns a Result.
        /// </summary>
        [OperationContract]
        [WebGet(UriTemplate = "GetBarCode?code={code}")]
        public System.IO.Stream GetBarCode(string code)
        {
            ScanCode scanCode = new ScanCode();
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            // The image is disposed right after it is written, so the memory stream holds the only
            // copy of the bytes sent to the client.
            using (System.Drawing.Image bt = scanCode.GetBarCode(code))
                bt.Save(stream, System.Drawing.Imaging.ImageFormat.Tiff);//保存在内存流中。
            // Without rewinding, reading would start at the end of the stream and the response
            // body would be empty.
            stream.Position = 0; //设置内存流中的位置
            // WebOperationContext.Current is null outside a web HTTP binding, so the content type
            // is only set when that context exists.
            if (WebOperationContext.Current != null)
                WebOperationContext.Current.OutgoingResponse.ContentType = "image/tiff";
            return stream;
        }

        /// <summary>
        /// Authenticates by cell number, user name and PIN, each decrypted with JsEncryptHelper. It
        /// then returns the customer id from the first matching row.
        /// </summary>
        [OperationContract]
        public Result User(string phone, string user, string pswd)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(phone) || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pswd))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                WcfSolvalioLibrary.cryption.JsEncryptHelper jsEncrypt = new WcfSolvalioLibrary.cryption.JsEncryptHelper("", "");
                string cellno = jsEncrypt.Decrypt(phone);
                string userName = jsEncrypt.Decrypt(user);
                string pin = jsEncrypt.Decrypt(pswd);
                //Check Solvalio User
                string mErr = null;
                DataProMs dpros = new DataProMs();
                mErr = dpros.GetUserInfo(cellno, userName, pin, out DataTable dtu);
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
                // When several rows match, only the first row's Cust_ID is returned, and only if
                // the Title still equals OK at this point.
                if (rss.Title == "OK")
                {
                    string Cust_ID = dtu.Rows[0]["Cust_ID"].ToString();
                    rss.Detail.Add(Cust_ID);
                }
            }
            return rss;
        }

        /// <summary>
        /// Reads one fixed image file from local disk and returns it base64-encoded. user and pswd
        /// are only checked for being non-empty.
        /// </summary>
        [OperationContract]
        public Result GetImageByte(string user, string pswd)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(pswd))
            {
                rss.Title = "Error";
                rss.Detail.Add("Input Data is null or empty.");
            }
            else
            {
                string imagePath = "C:\\work\\2019\\docs\\images\\playingcard\\PNG\\honor_diamond.png"; 
                byte[] buffer;
                using (System.IO.FileStream fs = new System.IO.FileStream(imagePath, System.IO.FileMode.Open, System.IO.FileAccess.Read))
                {
                    // The buffer is sized to the file's length at open time, so the whole image is
                    // held in memory before encoding.
                    buffer = new byte[fs.Length];
                    fs.Read(buffer, 0, buffer.Length);
                }
                // Base64 lets the binary image travel as one entry in the string Detail list.
                string s = Convert.ToBase64String(buffer);
                if(rss.Title == "OK")
                    rss.Detail.Add(s);
            }
            return rss;

        }

        /// <summary>
        /// Checks data and para separately, so the caller learns which one is missing, then
        /// authenticates the cell number. The found user is handed to OrdExtrSvcDProcess, whose
        /// Uoload returns a list of error messages that GetResult turns into OK or Error.
        /// </summary>
        [OperationContract]
        public Result UploadOrdExtrSvcData(string cellno, string data, string para)
        {
            Result rss = new Result();

            if (string.IsNullOrEmpty(data))
            {
                rss.Title = "Error";
                rss.Detail.Add("The Data is null or empty.");
            }
            else if (string.IsNullOrEmpty(para))
            {
                rss.Title = "Error";
                rss.Detail.Add("The Para is null or empty.");
            }
            else
            {
                BasicUserInfo userObj;
                rss = CheckUser(cellno, out userObj);
                if (rss != null)
                {
                    return rss;
                }

                // userObj is guaranteed non-null here, because CheckUser returned null.
                WcfSolvalioLibrary.order.OrdExtrSvcDProcess ordPro = new WcfSolvalioLibrary.order.OrdExtrSvcDProcess(userObj);
                rss = GetResult(ordPro.Uoload(data, para));
            }
            return rss;
        }

        /// <summary>
        /// Pass-through: the cell number goes unchanged to OrdExtrSvcItemProcess.
        /// </summary>
        [OperationContract]
        public Result GetMockupExtrSvcItem(string CellNo)
        {
            WcfSolvalioLibrary.order.OrdExtrSvcItemProcess dPro = new WcfSolvalioLibrary.order.OrdExtrSvcItemProcess();
            Result rss = dPro.GetMockupExtrSvcItem(CellNo);

            return rss;
        }

        /// <summary>
        /// The three inspection operations each create their own InspectionPro and pass their
        /// arguments through unchanged.
        /// </summary>
        [OperationContract]
        public Result GetInspectionItem(string cellno)
        {
            WcfSolvalioLibrary.inspection.InspectionPro dPro = new WcfSolvalioLibrary.inspection.InspectionPro();
            Result rss = dPro.GetInspectionItem(cellno);

            return rss;
        }

        [OperationContract]
        public Result UploadInspectionData(string cellno, string data)
        {
            WcfSolvalioLibrary.inspection.InspectionPro dPro = new WcfSolvalioLibrary.inspection.InspectionPro();
            Result rss = dPro.UploadInspectionData(cellno, data);

            return rss;
        }

        [OperationContract]
        public Result UploadInspHx(string cellno, string data)
        {
            WcfSolvalioLibrary.inspection.InspectionPro dPro = new WcfSolvalioLibrary.inspection.InspectionPro();
            Result rss = dPro.UploadInspHx(cellno, data);

            return rss;
        }

        /// <summary>
        /// len arrives as text and is converted to an int by Utilities.getInteger before SmsCode
        /// sees it. SendSmsRecord and GetSmsRecord do the same conversion.
        /// </summary>
        [OperationContract]
        public Result AddSmsRecord(string code, string tid, string info, string len)
        {
            int n =  Utilities.getInteger(len);
            WcfSolvalioLibrary.shortmsg.SmsCode smspro = new WcfSolvalioLibrary.shortmsg.SmsCode();
            Result rss = smspro.InsertRecord(code, tid, info, n);

            return rss;
        }

        [OperationContract]
        public Result SendSmsRecord(string code, string len)
        {
            int n = Utilities.getInteger(len);
            WcfSolvalioLibrary.shortmsg.SmsCode smspro = new WcfSolvalioLibrary.shortmsg.SmsCode();
            Result rss = smspro.SendRecord(code, n);

            return rss;
        }

        /// <summary>
        /// The code and len pair is decoded and checked inside SmsInfo.GetRecord, which also looks
        /// up the user.
        /// </summary>
        [OperationContract]
        public Result GetSmsRecord(string code, string len)
        {
            int n = Utilities.getInteger(len);
            WcfSolvalioLibrary.shortmsg.SmsInfo smspro = new WcfSolvalioLibrary.shortmsg.SmsInfo();
            Result rss = smspro.GetRecord(code, n);

            return rss;
        }

        /// <summary>
        /// All five arguments pass unchanged to OrderProcess.UploadData.
        /// </summary>
        [OperationContract]
        public Result UploadOrderUpdate(string app, string para, string method, string data1, string data2)
        {
            WcfSolvalioLibrary.orderupdate.OrderProcess dPro = new WcfSolvalioLibrary.orderupdate.OrderProcess();
            Result rss = dPro.UploadData(app, para, method, data1, data2);

            return rss;
        }

        [OperationContract]
        public Result UploadScanData(string app, string para, string data)
        {
            WcfSolvalioLibrary.orderscan.ScanDataPro dPro = new WcfSolvalioLibrary.orderscan.ScanDataPro();
            Result rss = dPro.UploadData(app, para, data);

            return rss;
        }

        /// <summary>
        /// Pass-through: the credentials and data go unchanged to LoginProcess.
        /// </summary>
        [OperationContract]
        public Result Login(string user, string pswd, string data)
        {
            WcfSolvalioLibrary.devicedata.LoginProcess dPro = new WcfSolvalioLibrary.devicedata.LoginProcess();
            Result rss = dPro.Login(user, pswd, data);

            return rss;
        }

        [OperationContract]
        public Result GetParaData(string CellNo)
        {
            WcfSolvalioLibrary.para.ParaObjProcess dPro = new WcfSolvalioLibrary.para.ParaObjProcess();
            Result rss = dPro.GetParaData(CellNo);

            return rss;
        }

        [OperationContract]
        public Result GetSmsMng(string data, string para)
        {
            WcfSolvalioLibrary.shortmsg.SmsMngPro dPro = new WcfSolvalioLibrary.shortmsg.SmsMngPro();
            Result rss = dPro.GetSmsMng(data, para);

            return rss;
        }

        [OperationContract]
        public Result SendSmsMng(string phones, string para)
        {
            WcfSolvalioLibrary.shortmsg.SmsMngSend dPro = new WcfSolvalioLibrary.shortmsg.SmsMngSend();
            Result rss = dPro.Process(phones, para);

            return rss;
        }

        [OperationContract]
        public Result UploadDeviceData(string cellno, string data)
        {
            WcfSolvalioLibrary.devicedata.DataProcess dPro = new WcfSolvalioLibrary.devicedata.DataProcess();
            Result rss = dPro.UploadData(cellno, data);

            return rss;
        }

        /// <summary>
        /// REST POST endpoint whose four text values come from the query string, while the request
        /// body arrives as the image stream.
        /// </summary>
        [OperationContract]
        [WebInvoke(UriTemplate = "DocCapture?cellno={cellno}&type={type}&unit={unit}&note={note}", BodyStyle = WebMessageBodyStyle.WrappedResponse)]
        public Result DocCapture(string cellno, string type, string unit, string note, System.IO.Stream image)
        {
            WcfSolvalioLibrary.doccapture.DocCapturePro dPro = new WcfSolvalioLibrary.doccapture.DocCapturePro();
            Result rss = dPro.DocCapture(cellno, type, unit, note, image);

            return rss;
        }

        /// <summary>
        /// Takes the same four text values as DocCapture, but the payload arrives as the data
        /// string instead of a raw request body.
        /// </summary>
        [OperationContract]
        public Result UploadDocCapture(string cellno, string type, string unit, string note, string data)
        {
            WcfSolvalioLibrary.doccapture.DocCapturePro dPro = new WcfSolvalioLibrary.doccapture.DocCapturePro();
            Result rss = dPro.UploadData(cellno, type, unit, note, data);

            return rss;
        }

        [OperationContract]
        public Result CheckPermission(string data)
        {
            WcfSolvalioLibrary.doccapture.CheckPermission dPro = new WcfSolvalioLibrary.doccapture.CheckPermission();
            Result rss = dPro.Check(data);

            return rss;
        }

        [OperationContract]
        public Result GetTnt(string CellNo, string ProNo)
        {
            WcfSolvalioLibrary.cytefen.CfTntPro dPro = new WcfSolvalioLibrary.cytefen.CfTntPro();
            Result rss = dPro.GetTnt(CellNo, ProNo);

            return rss;
        }

        /// <summary>
        /// The four file operations below each create a fresh FileUploadPro, so no instance is
        /// shared between list and data uploads.
        /// </summary>
        [OperationContract]
        public Result UploadFileList(string cellno, string type, string data)
        {
            WcfSolvalioLibrary.devicedata.FileUploadPro dPro = new WcfSolvalioLibrary.devicedata.FileUploadPro();
            Result rss = dPro.UploadFileList(cellno, type, data);

            return rss;
        }

        [OperationContract]
        public Result UploadFileData(string cellno, string type, string fname, string data)
        {
            WcfSolvalioLibrary.devicedata.FileUploadPro dPro = new WcfSolvalioLibrary.devicedata.FileUploadPro();
            Result rss = dPro.UploadFileData(cellno, type, fname, data);

            return rss;
        }

        [OperationContract]
        public Result GetFileListNotcie(string code, string len)
        {
            WcfSolvalioLibrary.devicedata.FileUploadPro dPro = new WcfSolvalioLibrary.devicedata.FileUploadPro();
            Result rss = dPro.GetFileListNotcie(code, len);

            return rss;
        }

        [OperationContract]
        public Result GetFileDataNotcie(string code, string len)
        {
            WcfSolvalioLibrary.devicedata.FileUploadPro dPro = new WcfSolvalioLibrary.devicedata.FileUploadPro();
            Result rss = dPro.GetFileDataNotcie(code, len);

            return rss;
        }

        [OperationContract]
        public Result GetOrdSubmitItem(string Pin)
        {
            WcfSolvalioLibrary.ordersubmit.SubmitItemObjProcess dPro = new WcfSolvalioLibrary.ordersubmit.SubmitItemObjProcess();
            Result rss = dPro.GetOrdSubmitItem(Pin);

            return rss;
        }

        [OperationContract]
        public Result GetSelectItemData(string data, string para)
        {
            WcfSolvalioLibrary.selectitem.SelectItemPro dPro = new WcfSolvalioLibrary.selectitem.SelectItemPro();
            Result rss = dPro.GetSelectItemData(data, para);

            return rss;
        }

        /// <summary>
        /// Pass-through: the cell number and data go unchanged to WtPro.
        /// </summary>
        [OperationContract]
        public Result UploadWtData(string cellno, string data)
        {
            WcfSolvalioLibrary.weight.WtPro dPro = new WcfSolvalioLibrary.weight.WtPro();
            Result rss = dPro.UploadWtData(cellno, data);

            return rss;
        }
    }
}
