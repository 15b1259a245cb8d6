/*
 * Handles SMS notice requests whose parameters arrive inside an encrypted code. Both public
 * methods decrypt the code and check its field count and checksum against len. They then confirm
 * the phone's user through DataProMs before acting. InsertRecord adds a row to the SmsRecord
 * table, and SendRecord returns a fresh encrypted code with its digit sum. Failures come back as a
 * Result with Title "Error".
 */
using System;
using System.Linq;
using System.Text;
using WcfSolvalioLibrary.devicedata;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.shortmsg
{
    public class SmsCode
    {
        /// <summary>
        /// Expects a code with two fields: a phone and a check value. The final call resolves to
        /// the private four-string overload, which takes the asset ID from the user record.
        /// </summary>
        public Result InsertRecord(string code, string tid, string info, int len)
        {
            Result result = null;

            string err = "OK";
            string aphone;
            err = Decode(code, len, out aphone);
            if (err != "OK")
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(err);
                return result;
            }

            BasicUserInfo userObj;
            result = CheckUser(aphone, out userObj);
            if (result != null) return result;

            result = InsertRecord(aphone, userObj.Asset_ID, tid, info);
            return result;
        }

        /// <summary>
        /// Expects a code with a phone, a record ID and a check value. On success Detail holds the
        /// new code first and its sum second, and Title is left unset.
        /// </summary>
        public Result SendRecord(string code, int len)
        {
            Result result;

            string err = "OK";
            string aphone, rid;
            err = Decode(code, len, out aphone, out rid);
            if (err != "OK")
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(err);
                return result;
            }

            BasicUserInfo userObj;
            result = CheckUser(aphone, out userObj);
            if (result != null) return result;

            int sum;
            string newCode = GetSendCode(aphone, rid, out sum);
            if (err != "OK")
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(err);
                return result;
            }
            else
            {
                result = new Result();
                result.Detail.Add(newCode);
                result.Detail.Add(sum.ToString());
                return result;
            }
        }

        /// <summary>
        /// The decrypted text must split into exactly two comma-separated fields, and the second
        /// must pass Utilities.CheckSum with len. Otherwise aphone stays "0" and the error text is
        /// returned.
        /// </summary>
        private string Decode(string code, int len, out string aphone)
        {
            string Res = "OK";
            aphone = "0";
            Encryption.Keys.Key Key = new Encryption.Keys.Key();

            string Code = Key.Decryption(512, code);
            if (Code.IndexOf(",") == -1)
            {
                Res = "Error: wrong code";
                return Res;
            }

            string[] codeArray = Code.Split(',');
            if (codeArray.Length != 2)
            {
                Res = "Error: wrong code";
                return Res;
            }

            if (!Utilities.CheckSum(codeArray[1], len))
            {
                Res = "Error: wrong code";
                return Res;
            }

            aphone = codeArray[0];
            return Res;
        }

        /// <summary>
        /// Three-field variant of Decode: phone, record ID and check value. On failure rid is left
        /// as "0" as well.
        /// </summary>
        private string Decode(string code, int len, out string aphone, out string rid)
        {
            string Res = "OK";
            aphone = "0";
            rid = "0";
            Encryption.Keys.Key Key = new Encryption.Keys.Key();

            string Code = Key.Decryption(512, code);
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

            if (!Utilities.CheckSum(codeArray[2], len))
            {
                Res = "Error: wrong code";
                return Res;
            }

            aphone = codeArray[0];
            rid = codeArray[1];
            return Res;
        }

        /// <summary>
        /// Encrypts phone,rid,digits, where digits is a random string from RandomNumber, and
        /// returns the digit total from Utilities.GetSum through sum. The capacity given to
        /// StringBuilder is only a starting size and grows as needed.
        /// </summary>
        private string GetSendCode(string aphone, string rid, out int sum)
        {
            string code = "";
            RandomNumber rnObj = new RandomNumber();
            string snum = rnObj.GetLessTenNumsString(5);
            sum = Utilities.GetSum(snum);
            System.Text.StringBuilder mtr = new System.Text.StringBuilder(5);
            mtr.Append(aphone);
            mtr.Append(",");
            mtr.Append(rid);
            mtr.Append(",");
            mtr.Append(snum);
            string scode = mtr.ToString();
            Encryption.Keys.Key Key = new Encryption.Keys.Key();
            code = Key.Encryption(512, scode);
            return code;
        }

        /// <summary>
        /// Returns null, with userObj set, when the phone belongs to a user. A lookup error or an
        /// unknown phone gives an error Result.
        /// </summary>
        private Result CheckUser(string cellno, out BasicUserInfo userObj)
        {
            string err = null;
            DataProMs dp = new DataProMs();
            userObj = null;
            err = dp.GetUserInfo(cellno, out userObj);

            Result result;
            if (err != null)
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(err);
                return result;
            }

            if (userObj == null)
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add("Permission Denied.");
                return result;
            }
            return null;
        }

        /// <summary>
        /// Inserts one row with NoticeCnt 0, stamped with the local time as yyyy-MM-dd HH:mm:ss,
        /// with quotes doubled by SqlText. A zero code from InsertData counts as failure. Otherwise
        /// Detail holds the code as text and Title is unset.
        /// </summary>
        private Result InsertRecord(string aphone, string aid, string tid, string info)
        { 
            Result result = null;
            string m = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            string sql = "INSERT INTO Brims.dbo.SmsRecord (Asset_ID, Asset_Phone, NoticeCnt, NoticeType, NoticeInfo, AddDate) VALUES ('" +
               SqlText(aid) + "', '" + SqlText(aphone) + "', '" + 0 + "', '" + SqlText(tid) + "', '" + SqlText(info) + "', '" + m + "')";

            string err = null;
            DataProMs dpObj = new DataProMs();
            long code;
            err = dpObj.InsertData(WcfSolvalioLibrary.order.Constant.db_con, sql, out code);

            if (err != null)
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add(err);
                return result;
            }

            if (code == 0)
            {
                result = new Result();
                result.Title = "Error";
                result.Detail.Add("Cannot Insert Data into DB.");
                return result;
            }
            string order_id = "" + code;
            result = new Result();
            result.Detail.Add(order_id);
            return result;
        }

        /// <summary>
        /// Doubles single quotes, so it's becomes it''s; null stays null.
        /// </summary>
        private string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
