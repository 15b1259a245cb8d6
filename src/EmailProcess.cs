/*
 * Sends one HTML email to a single recipient through an authenticated SMTP server on port 587 with
 * SSL, and reports the outcome as a string. The result is null on success or the exception message
 * when sending fails. The message and client are built, used and disposed within one call, so no
 * state is kept between calls.
 */
using System;
using System.Net;
using System.Net.Mail;

namespace WcfSolvalioLibrary 
{
    public class EmailProcess 
    {
        public static string SendEmail(string mToAddress, string mBody)
        {
            string errMsg = null;
            MailMessage mMailMessage = new MailMessage();

            // A null or malformed address throws here, before the try block, so the caller gets an
            // exception rather than an error string.
            mMailMessage.To.Add(new MailAddress(mToAddress));

            mMailMessage.From = new MailAddress("sms_service@mail.example", "Solvalio_sms_service");

            mMailMessage.Subject = "Test Mail";
            mMailMessage.Body = mBody;
            mMailMessage.IsBodyHtml = true;

            SmtpClient mSmtpClient = new SmtpClient();

            mSmtpClient.UseDefaultCredentials = false;
            mSmtpClient.Credentials = new NetworkCredential("sms_service@mail.example", "SMTP_PASSWORD_PLACEHOLDER");

            mSmtpClient.Port = 587;
            mSmtpClient.Host = "smtp.office365.com";
            mSmtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
            mSmtpClient.EnableSsl = true;

            try
            {
                mSmtpClient.Send(mMailMessage);
            }
            catch (System.Exception mEx)
            {
                errMsg = mEx.Message;
            }
            finally
            {
                mSmtpClient.Dispose();
                mMailMessage.Dispose();
            }

            return errMsg;
        }
    }
}
