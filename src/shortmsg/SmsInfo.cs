/*
 * Lets a phone fetch one stored SMS notice. GetRecord decodes the encrypted code into a phone and
 * a record id, verifying a checksum against len. It then confirms the phone belongs to a known
 * user and reads the SmsRecord row matching that id, the user's Asset_ID and the phone. The notice
 * type and text come back as one JSON string built from SmsRecord. Every outcome of the row
 * lookup, found or not, is written back to the row's NoticeStatus with a timestamp.
 */
using System;
using WcfSolvalioLibrary;
using System.Data;
using System.Web.Script.Serialization;

namespace WcfSolvalioLibrary.shortmsg
{
    public class SmsRecord
    {
        private string noticeType;
        private string noticeInfo;
        public string NoticeType { get => noticeType; set => noticeType = value; }
        public string NoticeInfo { get => noticeInfo; set => noticeInfo = value; }
    }

    public class SmsInfo
    {
        /// <summary>
        /// Each stage returns early with its own error, so a failed decode never reaches the
        /// database and a failed user check never touches the SmsRecord table.
        /// </summary>
        public Result GetRecord(string code, int len)
        {
            Result rss;
            string mErr = "OK";
            mErr =  Decode(code, len, out string aphone, out string rid);
            if (mErr != "OK")
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add(mErr);
                return rss;
            }
            // userObj is only read after CheckUser returns null, which means it was set.
            rss = CheckUser(aphone, out BasicUserInfo userObj);
            if (rss != null) return rss;

            rss = GetSmsRecord(rid, userObj.Asset_ID, aphone);
            return rss;
        }

        /// <summary>
        /// Expects the decrypted code to have exactly three comma-separated parts: phone, record
        /// id, and a value checked by Utilities.CheckSum against len. Example: "P,R,S" splits into
        /// three parts and succeeds if CheckSum accepts S, while "P,R" or "P,R,S,T" return the
        /// wrong-code error. The out values stay "0" on failure, but GetRecord stops before using
        /// them.
        /// </summary>
        private string Decode(string code, int len, out string aphone, out string rid)
        {
            string ret = "OK";
            aphone = "0";
            rid = "0";
            var key = new Encryption.Keys.Key();
            string mData = key.Decryption(512, code);
            if (mData.IndexOf(",") == -1)
            {
                ret = "Error: wrong code";
                return ret;
            }
            string[] mArray = mData.Split(',');
            if (mArray.Length != 3)
            {
                ret = "Error: wrong code";
                return ret;
            }
            if (!Utilities.CheckSum(mArray[2], len))
            {
                ret = "Error: wrong code";
                return ret;
            }
            aphone = mArray[0];
            rid = mArray[1];

            return ret;
        }

        private Result CheckUser(string cellno, out BasicUserInfo userObj)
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

        private Result GetSmsRecord(string rid, string aid, string aphone)
        {
            Result rss = null;
            // Matching on Asset_ID and phone as well as ID restricts the fetch to records stored
            // for this caller. Single quotes are doubled so each value stays inside its SQL string
            // literal.
            string queryString = "SELECT NoticeType, NoticeInfo FROM Brims.dbo.SmsRecord WHERE ID='" + (rid ?? "").Replace("'", "''") + "' AND Asset_ID='" + (aid ?? "").Replace("'", "''") + "' AND Asset_Phone='" + (aphone ?? "").Replace("'", "''") + "'";
            string mErr = null;
            DataTable dt;
            DataProMs db = new DataProMs();
            mErr = db.GetData(WcfSolvalioLibrary.order.Constant.db_con, queryString, out dt);
            if (mErr != null)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add(mErr);
                // Query errors are also written to the row's status, so each fetch attempt leaves
                // a trace.
                UpdateStatus(rid, mErr);
                return rss;
            }
            if (dt == null || dt.Rows.Count == 0)
            {
                rss = new Result();
                rss.Title = "Error";
                rss.Detail.Add("Wrong Notice.");
                UpdateStatus(rid, "Wrong Notice.");
                return rss;
            }
            SmsRecord record = new SmsRecord();
            // Only the first matching row is used.
            record.NoticeType = dt.Rows[0]["NoticeType"].ToString();
            record.NoticeInfo = dt.Rows[0]["NoticeInfo"].ToString().TrimEnd();
            JavaScriptSerializer jSearializer = new JavaScriptSerializer();
            String jData = jSearializer.Serialize(record);

            rss = new Result();
            rss.Detail.Add(jData);
            // The status update runs after the response is built, and its outcome is not checked,
            // so the notice is returned whether or not the update succeeds.
            UpdateStatus(rid, "fetched by phone");
            return rss;
        }

        /// <summary>
        /// Writes info as the row's NoticeStatus, cut to its first 50 characters, and the current
        /// local time as UpdateDate. Example: a 72-character database error is stored as its first
        /// 50 characters.
        /// </summary>
        private void UpdateStatus(string rid, string info)
        {
            string dateStr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");//2018-02-22 22:10:23
            string NoticeStatus = info;
            if (info.Length > 50) NoticeStatus = info.Substring(0, 50);
            string sql = "UPDATE Brims.dbo.SmsRecord SET NoticeStatus='" + NoticeStatus.Replace("'", "''") + "', UpdateDate='" + dateStr + "' WHERE ID='" + (rid ?? "").Replace("'", "''") + "'";

            DataProMs db = new DataProMs();
            db.SetData(WcfSolvalioLibrary.order.Constant.db_con, sql);
        }
    }


}
