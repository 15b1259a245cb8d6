/*
 * Sends one stored message text by email to a list of phone numbers, each turned into an address
 * at a fixed gateway domain. Process builds the recipients, loads the SMTP host, sender and body
 * from the ShortMessageMng row chosen by para, and then sends. A lookup or send failure returns an
 * Error result carrying the message text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Net.Mail;

namespace WcfSolvalioLibrary.shortmsg
{
    public class SmsMngSend
    {
        private string DB_CONSTR = WcfSolvalioLibrary.order.Constant.db_con;

        /// <summary>
        /// Starting values only: GetMessageInfo overwrites all three from the table row, and
        /// Process reaches SendEmail only after that lookup succeeded.
        /// </summary>
        string Url = "smtp.example";
        string FromEmail = "sender@mail.example";
        string Body = "Test";

        public Result Process(string phones, string para)
        {
            Result rltObj = new Result();

            List<string> toList = GetToList(phones);

            string err = GetMessageInfo(para);
            if (err != null)
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("The DB operation error.");
                rltObj.Detail.Add(err);
                return rltObj;
            }

            bool flg = SendEmail(toList, FromEmail, "Message", Body,  out err);
            if (err != null)
            {
                rltObj.Title = "Error";
                rltObj.Detail.Add("The Send Email error.");
                rltObj.Detail.Add(err);
                return rltObj;
            }

            rltObj.Detail.Add("OK");
            return rltObj;
        }

        /// <summary>
        /// Keeps the last ten characters of each comma-separated entry and appends the gateway
        /// domain, so "15550001111" becomes "5550001111" at that domain; shorter entries are kept
        /// whole, spaces included.
        /// </summary>
        private List<string> GetToList(string phones) 
        { 
            List<string> toList = new List<string>(); 
            string[] strs = phones.Split(new Char[] { ',' }); 
            foreach (string s in strs) 
            { 
                string phone = s; 
                if (s.Length > 10) 
                    phone = s.Substring(s.Length-10); 
                phone = phone + "@txt.bell.ca";
                toList.Add(phone); 
            } 
            return toList;
        }

        private string GetMessageInfo(string para)
        {
            string err = null;

            // para is turned into a long by getLong, or 0 when it does not parse, and only that
            // number goes into the WHERE clause.
            string strSql = "SELECT Url, Email, Body FROM Brims.dbo.ShortMessageMng WHERE ID=" + Utilities.getLong(para);
            DataProMs db = new DataProMs();
            System.Data.DataTable dt;
            err = db.GetData(DB_CONSTR, strSql, out dt);
            if (err != null)
                return err;

            if (dt == null || dt.Rows.Count == 0)
            {
                err = "No registered message.";
            }
            else
            {
                Url = dt.Rows[0]["Url"].ToString().TrimEnd();
                FromEmail = dt.Rows[0]["Email"].ToString().TrimEnd();
                Body = dt.Rows[0]["Body"].ToString().TrimEnd();
            }
            return err;
        }

        /// <summary>
        /// Adds every recipient and a fixed Bcc address; an address MailAddress rejects throws
        /// before anything is sent. Failure is reported in mErr, and the message is disposed in
        /// finally either way.
        /// </summary>
        private bool SendEmail(List<string> toList, string from, string strSubject, string strBody, out string mErr)
        {
            bool rlt = false;
            mErr = null;
            MailMessage msg = null;
            try
            {
                msg = new MailMessage();
                msg.From = new MailAddress(from);
                foreach (string to in toList)
                {
                    msg.To.Add(new MailAddress(to));
                }
                msg.Bcc.Add(new MailAddress("sender@mail.example"));
                msg.Subject = strSubject;
                msg.Body = strBody;
                using (SmtpClient smtp = new SmtpClient(Url))
                    smtp.Send(msg);
                System.Threading.Thread.Sleep(200);
                rlt = true;
            }
            catch (Exception ex)
            {
                mErr = "Error - Send Email with Attach File : " + ex.Message;
            }
            finally
            {
                if (msg != null)
                    msg.Dispose();
            }
            return rlt;
        }
    }
}
