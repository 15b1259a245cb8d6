/*
 * Stores files uploaded by devices and sends notice emails. Each upload first confirms the cell
 * number through Process.CheckUser. It then builds a path of the form
 * root\subfolder\year\month\day\asset, where the root depends on whether drive E: exists and the
 * subfolder comes from the upload type. Lists are saved as text, data arrives as base64, and
 * images are re-encoded as JPEG. The notice calls decrypt a code into a phone and a type, check
 * the user, and mail an encrypted body to addresses built from the phone numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Web.Script.Serialization;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Threading;

namespace WcfSolvalioLibrary.devicedata
{
    public class FileUploadPro
    {
        /// <summary>
        /// Upload type codes. GetSubPathName maps each one to a subfolder, and any other value,
        /// ALL_ALL included, goes to the shared fallback folder.
        /// </summary>
        public const string LOG_ZIP = "LOG_ZIP";
        public const string ORD_DTL = "ORD_DTL";
        public const string ORD_IMG = "ORD_IMG";
        public const string DOC_PAR = "DOC_PAR";
        public const string DOC_IMG = "DOC_IMG";
        public const string EXT_RSL = "EXT_RSL";
        public const string SMI_RSL = "SMI_RSL";
        public const string ALL_ALL = "ALL_ALL";

        /// <summary>
        /// Mode markers that GetMailBody puts first in the encrypted notice body.
        /// </summary>
        private const string FILE_LIST = "FILE_LIST";
        private const string FILE_DATA = "FILE_DATA";
        /// <summary>
        /// Roots used when drive E: exists; otherwise GetFileListPath and GetFileDataPath use the
        /// same layout under C:.
        /// </summary>
        private const string FILE_LIST_PATH = @"E:\brimswebservice\server\uploadfilelist";
        private const string FILE_DATA_PATH = @"E:\brimswebservice\server\uploadfiles";

        /// <summary>
        /// Writes data as text to the asset's list file for this type and day. The name is fixed
        /// per asset, type and day, so a second upload on the same day replaces the first. On
        /// success the Result has no Title and no details.
        /// </summary>
        public Result UploadFileList(string cellno, string type, string data)
        {
            Result result;
            Process mProcess = new Process();
            BasicUserInfo userObj;
            result = mProcess.CheckUser(cellno, out userObj);
            if (result != null)
            {
                return result;
            }
            result = new Result();
            // The path is built before the try block, so an exception while building it reaches
            // the caller instead of the Result.
            string mPath = GetListFileName(userObj, type);
            try
            {
                System.IO.File.WriteAllText(mPath, data);
            }
            catch (System.Exception e)
            {
                result.Title = "Error";
                result.Detail.Add(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Decodes base64 data and writes it to a new file in the asset's dated folder. An existing
        /// file is never overwritten, because GetDataFileName picks a numbered name when needed.
        /// </summary>
        public Result UploadFileData(string cellno, string type, string fname, string data)
        {
            Result result;
            Process mProcess = new Process();
            BasicUserInfo userObj;
            result = mProcess.CheckUser(cellno, out userObj);
            if (result != null)
            {
                return result;
            }
            result = new Result();
            string mPath = GetDataFileName(userObj, type, fname);
            try
            {
                // Invalid base64 throws FormatException, and the catch below turns it into an
                // error Result.
                byte[] imageBytes = Convert.FromBase64String(data);
                // Image types are decoded and saved again as JPEG, whatever extension fname has;
                // other types are written byte for byte.
                if (type == ORD_IMG || type == DOC_IMG)
                {
                    using (MemoryStream ms = new MemoryStream(imageBytes))
                    using (Bitmap image = (Bitmap)Image.FromStream(ms))
                        image.Save(mPath, System.Drawing.Imaging.ImageFormat.Jpeg);
                }
                else
                {
                    System.IO.File.WriteAllBytes(mPath, imageBytes);
                }
            }
            catch (System.Exception e)
            {
                result.Title = "Error";
                result.Detail.Add(e.Message);
            }
            return result;
        }

        /// <summary>
        /// For asset A7 and type ORD_DTL in month 3, day 5, the result is
        /// root\orderdata\&lt;year&gt;\3\5\A7\A7_ORD_DTL.txt. Month and day are not zero-padded.
        /// </summary>
        private string GetListFileName(BasicUserInfo userObj, string type)
        {
            string fname = userObj.Asset_ID + "_" + type + ".txt";
            string mPathName = "";
            string mPath = GetFileListPath(type);
            CheckPath(mPath);
            string mTime = DateTime.Now.ToFileTimeUtc().ToString();

            //Year
            int yInt = DateTime.Now.Year;

            //Month
            int mInt = DateTime.Now.Month;

            //Day
            int dInt = DateTime.Now.Day;
            string mTemp = mPath + @"\" + yInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\" + mInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\" + dInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\"+userObj.Asset_ID;
            CheckPath(mTemp);
            mPathName = System.IO.Path.Combine(mTemp, fname);
            return mPathName;
        }

        private string GetDataFileName(BasicUserInfo userObj, string type, string fname)
        {
            string mPathName = "";
            // For example, a\b\c.jpg becomes c.jpg.
            fname = System.IO.Path.GetFileName(fname); // kept inside the asset's folder
            string mPath = GetFileDataPath(type);
            CheckPath(mPath);
            string mTime = DateTime.Now.ToFileTimeUtc().ToString();

            //Year
            int yInt = DateTime.Now.Year;
            //Month
            int mInt = DateTime.Now.Month;
            //Day
            int dInt = DateTime.Now.Day;
            string mTemp = mPath + @"\" + yInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\" + mInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\" + dInt;
            CheckPath(mTemp);
            mTemp = mTemp + @"\" + userObj.Asset_ID;
            CheckPath(mTemp);
            mPathName = System.IO.Path.Combine(mTemp, fname);


            // if file existed,  rename the name by appending number
            int k = 1;
            while (System.IO.File.Exists(mPathName))
            {
                k++;
                string nName = String.Format("{0}({1}){2}", System.IO.Path.GetFileNameWithoutExtension(fname), k, System.IO.Path.GetExtension(mPathName));
                mPathName = System.IO.Path.Combine(mTemp, nName);
            } 

            return mPathName;
        }

        /// <summary>
        /// Creates the folder when it is missing and ignores any failure. A folder that could not
        /// be created then surfaces as an exception when the file is written.
        /// </summary>
        private void CheckPath(String mPath)
        {
            if (!System.IO.Directory.Exists(mPath))
            {
                try
                {
                    System.IO.Directory.CreateDirectory(mPath);
                }
                catch
                {
                }
            }
        }

        private string GetFileListPath(string type)
        {
            string mPath = "";
            string subName = GetSubPathName(type);
            if (System.IO.Directory.Exists("E:")) mPath = System.IO.Path.Combine(FILE_LIST_PATH, subName);
            else mPath = System.IO.Path.Combine(@"C:\brimswebservice\server\uploadfilelist", subName);
            return mPath;
        }

        private string GetFileDataPath(string type)
        {
            string mPath = "";
            string subName = GetSubPathName(type);
            if (System.IO.Directory.Exists("E:")) mPath = System.IO.Path.Combine(FILE_DATA_PATH, subName);
            else mPath = System.IO.Path.Combine(@"C:\brimswebservice\server\uploadfiles", subName);
            return mPath;
        }

        /// <summary>
        /// Maps a type code to its subfolder by exact, case-sensitive comparison; codes that match
        /// none share a fallback folder.
        /// </summary>
        private string GetSubPathName(string type)
        {
            string subName = "unknow";
            if (type == ORD_DTL)
            {
                subName = "orderdata";
            }
            else if (type == ORD_IMG)
            {
                subName = "orderimage";
            }
            else if (type == DOC_PAR)
            {
                subName = "docdata";
            }
            else if (type == DOC_IMG)
            {
                subName = "docimage";
            }
            else if (type == EXT_RSL)
            {
                subName = "extraservice";
            }
            else if (type == SMI_RSL)
            {
                subName = "submitdata";
            }
            else if (type == LOG_ZIP)
            {
                subName = "logzip";
            }

            return subName;
        }

        /// <summary>
        /// Sends an HTML mail through the authenticated SMTP host in Url, using the FromEmail and
        /// Pswd fields, with a blind copy to a fixed monitor address. Returns true on success.
        /// Otherwise it returns false and puts the message in mErr; an invalid address also throws
        /// inside the try and is reported this way.
        /// </summary>
        private bool SendEmail(List<string> toList, string from, string strSubject, string strBody, out string mErr)
        {
            bool flag = false;
            mErr = null;
            
            MailMessage mailMsg = null;
            try
            {
                // Instantiate a new instance of MailMessage
                mailMsg = new MailMessage();
                // Set the sender address of the mail message
                mailMsg.From = new MailAddress(from);
                // Set the recepient address of the mail message
                foreach(string to in toList){
                    mailMsg.To.Add(new MailAddress(to));
                }
                //bcc to monitor
                mailMsg.Bcc.Add(new MailAddress("monitor@company.example"));
                // Set the subject of the mail message
                mailMsg.Subject = strSubject;
                // Set the body of the mail message
                mailMsg.Body = strBody;
                // Set the format of the mail message body as HTML
                mailMsg.IsBodyHtml = true;
                using (SmtpClient s = new SmtpClient())
                {
                    s.UseDefaultCredentials = false;
                    s.Credentials = new NetworkCredential(FromEmail, Pswd);
                    s.Port = 587;
                    s.Host = Url;
                    s.DeliveryMethod = SmtpDeliveryMethod.Network;
                    s.EnableSsl = true;
                    s.Send(mailMsg);
                }
                Thread.Sleep(200);

                flag = true;
            }
            catch (Exception e)
            {
                mErr = "Error - Send Email from office365 to cell phone : " + e.Message;
            }
            finally
            {
                // The message is disposed in finally, whether or not the send worked.
                if (mailMsg != null) mailMsg.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Sends plain text through a fixed SMTP host with the client's default settings. The
        /// sender is a fixed address, and the from argument is not read. mErr stays null on
        /// success.
        /// </summary>
        private bool SendEmail2(List<string> toList, string from, string strSubject, string strBody, out string mErr)
        {
            bool flag = false;
            mErr = null;

            MailMessage mailMsg = null;
            try
            {
                // Instantiate a new instance of MailMessage
                mailMsg = new MailMessage();
                // Set the sender address of the mail message
                mailMsg.From = new MailAddress("services@company.example");
                // Set the recepient address of the mail message
                foreach (string to in toList)
                {
                    mailMsg.To.Add(new MailAddress(to));
                }
                //bcc to monitor
                mailMsg.Bcc.Add(new MailAddress("monitor@company.example"));
                // Set the subject of the mail message
                mailMsg.Subject = strSubject;
                // Set the body of the mail message
                mailMsg.Body = strBody;

                // Instantiate a new instance of SmtpClient
                using (SmtpClient smtpClient = new SmtpClient("smtp.company.example"))
                    // Send the mail message
                    smtpClient.Send(mailMsg);
                Thread.Sleep(200);

                flag = true;
            }
            catch (Exception e)
            {
                mErr = "Error - Send Email from office365 to cell phone : " + e.Message;
            }
            finally
            {
                if (mailMsg != null) mailMsg.Dispose();
            }
            return flag;
        }

        /// <summary>
        /// Decrypts code into a phone and a type, confirms the user, then mails an encrypted
        /// FILE_LIST body to addresses built from the phone. A Result with no Title and no details
        /// means the mail was sent.
        /// </summary>
        public Result GetFileListNotcie(string code, string len)
        {
            Result result;

            string mErr = "OK";
            string aphone, ptype;
            mErr = Decode(code, len, out aphone, out ptype);
            if (mErr != "OK")
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(mErr);
                return result;
            }

            BasicUserInfo userObj;
            Process mProcess = new Process();
            result = mProcess.CheckUser(aphone, out userObj);
            if (result != null) return result;

            List<string> toList = GetToList(aphone);
            string mBody = GetMailBody(FILE_LIST, ptype);
            // SendEmail2 leaves mErr null only on success, so any non-null value below is the send
            // error.
            SendEmail2(toList, FromEmail, "Notice", mBody, out mErr);
            result = new Result();
            if (mErr != null)
            {
                result.Title = "Error";
                result.Detail.Add(mErr);
                return result;
            }

            return result;
        }

        /// <summary>
        /// Follows the same flow as GetFileListNotcie, but the body carries FILE_DATA as its mode.
        /// </summary>
        public Result GetFileDataNotcie(string code, string len)
        {
            Result result;

            string mErr = "OK";
            string aphone, ptype;
            mErr = Decode(code, len, out aphone, out ptype);
            if (mErr != "OK")
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(mErr);
                return result;
            }

            BasicUserInfo userObj;
            Process mProcess = new Process();
            result = mProcess.CheckUser(aphone, out userObj);
            if (result != null) return result;

            List<string> toList = GetToList(aphone);
            string mBody = GetMailBody(FILE_DATA, ptype);
            SendEmail2(toList, FromEmail, "Notice", mBody, out mErr);
            result = new Result();
            if (mErr != null)
            {
                result.Title = "Error";
                result.Detail.Add(mErr);
                return result;
            }

            return result;
        }

        /// <summary>
        /// The decrypted text must hold exactly three comma-separated fields: phone, type and a
        /// check value. len must parse as an integer and pass Utilities.CheckSum together with the
        /// third field. Every failure returns the same error text and leaves aphone as "0" and type
        /// empty.
        /// </summary>
        private string Decode(string code, string len, out string aphone, out string type)
        {
            string Res = "OK";
            aphone = "0";
            type = "";
            Encryption.Keys.Key Key = new Encryption.Keys.Key();

            string Code = Key.Decryption(512, code);
            // Text without a comma is rejected before splitting; text such as x,y passes this
            // check but fails the field count.
            if (Code.IndexOf(",") == -1)
            {
                Res = "Error: wrong code";
                return Res;
            }

            string[] codeArray = Code.Split(',');
            if (codeArray.Length != 3)
            {
                Res = "Error: wrong code";
                return Res;
            }

            int sum;
            if (!int.TryParse(len, out sum) || !Utilities.CheckSum(codeArray[2], sum))
            {
                Res = "Error: wrong code";
                return Res;
            }

            aphone = codeArray[0];
            type = codeArray[1];
            return Res;
        }

        /// <summary>
        /// Each comma-separated phone keeps only its last ten characters, so 11234567890 becomes
        /// 1234567890. A fixed mail domain is then appended to make one address.
        /// </summary>
        private List<string> GetToList(string phones)
        {
            List<string> mList = new List<string>();
            string[] phoneArray = phones.Split(',');
            foreach (string phone in phoneArray)
            {
                string sPhone = phone;
                if (phone.Length > 10)
                {
                    sPhone = phone.Substring(phone.Length - 10);
                }
                sPhone = sPhone + "@txt.bell.ca";
                mList.Add(sPhone);
            }
            return mList;
        }

        /// <summary>
        /// Builds mode,type,sum, the same three-field layout that Decode splits, and encrypts it.
        /// The sum comes from RandomNumber and is not returned.
        /// </summary>
        private string GetMailBody(string mode, string type)
        { 
            RandomNumber rnObj = new RandomNumber();
            string sum = rnObj.GetLessTenNumsWithSum(5);
            string code = mode + "," + type + "," + sum;
            Encryption.Keys.Key Key = new Encryption.Keys.Key();
            string pcode = Key.Encryption(256, code);

            return pcode;
        }

        /// <summary>
        /// SMTP host, sender and credentials read by SendEmail.
        /// </summary>
        string Url = "smtp.office365.com";
        string FromEmail = "services@company.example"; 
        string Pswd = "<SMTP_PASSWORD>";
        string Body = "Test";
    }
}
