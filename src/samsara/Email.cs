/*
 * Sends plain-text notices through the SMTP host in URL, always from the FROM address and DISPLAY
 * name and with a fixed archive address as blind copy. Process builds a message from the caller's
 * To and CC lists and reports failure through its return value and mErr. BadProcessNotice sends a
 * fixed-format notice about a corrupted capture file to a fixed support address and only logs
 * errors. Both methods log progress and dispose the message in finally.
 */
using System;
using System.Collections.Generic;

namespace WcfSolvalioLibrary.samsara
{
    public class Email
    {
        private const string URL = "mail.example";
        private const string FAX = "@rcfax.com";
        private const string FROM = "notice@company.example";
        private const string DISPLAY = "COMPANY NOTICE";

        public bool Process(List<string> toList, List<string> ccList, string strSubject, string strBody, out string mErr)
        {
            bool success = false;
            mErr = null;
            System.Net.Mail.MailMessage message = null;
            try
            {
                message = new System.Net.Mail.MailMessage();
                message.From = new System.Net.Mail.MailAddress(FROM, DISPLAY);
                Log.WriteLog("Email Address List:");
                // A malformed address makes MailAddress throw FormatException, which cancels the
                // whole send; a null toList or ccList ends in the same catch.
                foreach (string strTo in toList)
                {
                    message.To.Add(new System.Net.Mail.MailAddress(strTo));
                    Log.WriteLog(strTo);
                }


                foreach (string strTemp in ccList)
                {
                    message.CC.Add(new System.Net.Mail.MailAddress(strTemp));
                }

                message.Bcc.Add(new System.Net.Mail.MailAddress("archive@company.example"));

                message.Subject = strSubject;
                // Every body gets a newline appended.
                message.Body = strBody + "\n";
                // Send blocks until the message has been handed to the server, and the client is
                // disposed right after.
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(URL))
                    client.Send(message);

                System.Threading.Thread.Sleep(200);
                Log.WriteLog("Sending Eamil is OK.");
                success = true;

            }
            catch (Exception ex)
            {
                // mErr carries the exception text while success stays false.
                mErr = "Error - Send Email with Attach File : " + ex.Message;

                Log.WriteLog("Sending Eamil is NG.");
                Log.WriteLog(mErr);

            }
            finally
            {
                if (message != null) message.Dispose();
            }

            return success;
        }

        /// <summary>
        /// The method is static and returns nothing, so failures reach only the log. proNo and
        /// srcFile go into the subject and body as given.
        /// </summary>
        public static void BadProcessNotice(string proNo, string srcFile)
        {
            string sendTo = "itsupport@company.example";
            string Subject = "Image Capture Error (PRO # " + proNo + ") - File corrupted.";
            string strBody = "File Path: " + srcFile;

            System.Net.Mail.MailMessage message = null;
            try
            {
                message = new System.Net.Mail.MailMessage();
                message.From = new System.Net.Mail.MailAddress(FROM, DISPLAY);
                Log.WriteLog("Email Address List:");

                message.To.Add(new System.Net.Mail.MailAddress(sendTo));
                Log.WriteLog(sendTo);

                message.Bcc.Add(new System.Net.Mail.MailAddress("archive@company.example"));

                message.Subject = Subject;
                message.Body = strBody + "\n";
                using (System.Net.Mail.SmtpClient client = new System.Net.Mail.SmtpClient(URL))
                    client.Send(message);

                System.Threading.Thread.Sleep(200);
                Log.WriteLog("Eamil is sent to itsupport@company.example.");

            }
            catch (Exception ex)
            {

                Log.WriteLog("Error - Send Email to IT : " + ex.Message);

            }
            finally
            {
                if (message != null) message.Dispose();
            }
        }
    }
}
