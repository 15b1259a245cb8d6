/*
 * Emails an error notice about an asset to a fixed support address through a fixed SMTP host,
 * swallowing any failure so callers never see an exception.
 */
using System.Net.Mail;
using System.Threading;

namespace WcfSolvalioLibrary.doccapture
{
    class EmailNotice
    {
        private const string URL = "mx2.corp.example";
        private const string FAX = "@rcfax.com";
        private const string FROM = "alerts@transport.example";
        private const string DISPLAY = "SOLVALIO Wcf Error";

        public static void Send(string assetId, string strBody)
        {
            MailMessage message = null;
            try
            {
                message = new MailMessage();
                message.From = new MailAddress(FROM, DISPLAY);

                message.To.Add(new MailAddress("support@itsolutions.example"));

                message.Subject = "SOLVALIO Wcf Error (AssetId: " + assetId + ")";

                message.Body = strBody + "\n";

                using (SmtpClient client = new SmtpClient(URL))
                    client.Send(message);
                // Pauses the calling thread for 200 ms after each successful send.
                Thread.Sleep(200);
            }
            catch
            { }
            finally
            {
                // The message is disposed whether or not sending succeeded.
                if (message != null)
                    message.Dispose();
            }
        }
    }
}
